/*
 * Runs a throwaway web server on the loopback interface with an OS-chosen port, serving a login
 * form that posts to two handlers. Each post builds a fresh in-memory SQLite database and checks
 * the credentials either by splicing the input into the SQL text or by binding it as parameters.
 * OpenAsync builds and starts the server once, caches it and its address, and opens the browser on
 * every call. StopAsync tears the server down. Both take the same gate, so application and address
 * change together. The secret forms both the URL path and a hidden form token that Handle checks.
 */
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.Sqlite;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace DALTATIA.Services;

/// <summary>Local-only vulnerable HTML and controlled real SQL lab, closed when the user clicks Stop.</summary>
public sealed class LocalWebLabService : IAsyncDisposable
{
    /// <summary>
    /// Held by OpenAsync and StopAsync so that checking, starting and stopping the server never
    /// interleave.
    /// </summary>
    private readonly SemaphoreSlim gate = new(1, 1);
    /// <summary>
    /// Created once per instance as 32 hex characters, so a stop followed by a reopen serves the
    /// same URL path and token.
    /// </summary>
    private readonly string secret = Guid.NewGuid().ToString("N");
    private WebApplication? application;
    private string? address;
    public async Task OpenAsync(IDialogService dialogs)
    {
        // Declining returns before the gate is taken, so nothing is started.
        if(!dialogs.Confirm("Laboratoire SQL local","Démarrer le faux site sur 127.0.0.1 uniquement et l’ouvrir dans votre navigateur ? Le formulaire est volontairement vulnérable, avec un compte fictif et une base en mémoire. Aucun site externe n’est visé. Vous pouvez arrêter le site depuis la page CTF.")) return;
        await gate.WaitAsync().ConfigureAwait(false);
        try
        {
            // Only the first call, or a call after StopAsync, builds a server; other calls just
            // reopen the browser at the cached address.
            if (application is null)
            {
            var b=WebApplication.CreateSlimBuilder(new WebApplicationOptions{Args=Array.Empty<string>(),EnvironmentName="Production",ContentRootPath=AppContext.BaseDirectory});
            // With the configuration sources cleared, no settings file or environment variable can
            // override the listen setup.
            b.Configuration.Sources.Clear();
            b.Logging.ClearProviders();
            // Port 0 makes the OS pick a free port, and request bodies are capped at 4096 bytes.
            b.WebHost.ConfigureKestrel(o=>{ o.Listen(IPAddress.Loopback,0); o.Limits.MaxRequestBodySize=4096; });
            var a=b.Build();
            string path="/lab/"+secret;
            a.Use(async(HttpContext c,RequestDelegate next)=>{if(c.Connection.RemoteIpAddress is not {} ip||!IPAddress.IsLoopback(ip)||c.Request.Host.Host is not "127.0.0.1"){c.Response.StatusCode=403;return;}
            if(c.Request.Method=="POST"){string origin=c.Request.Headers["Origin"].ToString();if(origin.Length>0&&origin!=$"http://{c.Request.Host}"){c.Response.StatusCode=403;return;}}
            c.Response.Headers["Cache-Control"]="no-store";c.Response.Headers["Content-Security-Policy"]="default-src 'none'; style-src 'unsafe-inline'; form-action 'self'; frame-ancestors 'none'; base-uri 'none'";c.Response.Headers["X-Content-Type-Options"]="nosniff";await next(c);});
            a.MapGet(path,()=>Results.Content(Page(path,"",false),"text/html; charset=utf-8"));
            // The false pass maps "/login" and the true pass maps "/secure"; each lambda captures
            // its own per-iteration isSecure.
            foreach(bool isSecure in new[]{false,true})
            {
                a.MapPost(path+(isSecure?"/secure":"/login"),(Delegate)((HttpContext c)=>Handle(c,path,isSecure)));
            }
            // If start fails, the app is disposed and the error rethrown, and application stays
            // null so the next call tries again.
            try { await a.StartAsync().ConfigureAwait(false); }
            catch { await a.DisposeAsync().ConfigureAwait(false); throw; }
            var server=a.Services.GetRequiredService<IServer>();
            address=server.Features.Get<IServerAddressesFeature>()!.Addresses.Single()+path;
            application=a;
            }
            // UseShellExecute hands the URL to the system's default browser.
            Process.Start(new ProcessStartInfo(address!){UseShellExecute=true});
        }
        finally { gate.Release(); }
    }
    private async Task<IResult> Handle(HttpContext c,string path,bool isSecure)
    {
        // Anchored with \A and \z, so 1–120 characters from the set must fill the whole value, and
        // a trailing newline fails.
        const string allowed="\\A[A-Za-z0-9 _'\\-=]{1,120}\\z";
        if(!c.Request.HasFormContentType) return Results.BadRequest();
        var f=await c.Request.ReadFormAsync();
        // Wrong or missing token gives 403 before any SQL runs.
        if(f["token"].ToString()!=secret) return Results.StatusCode(403);
        string u=f["username"].ToString(),p=f["password"].ToString();
        if(!Regex.IsMatch(u,allowed)||!Regex.IsMatch(p,allowed))
            return Results.Content(Page(path,"Entrée hors du périmètre de ce laboratoire : lettres, chiffres, espaces, apostrophes, tirets, underscore et signe égal uniquement.",isSecure),"text/html; charset=utf-8");
        bool ok=false;
        try
        {
            // Each request gets its own database, which is discarded when the connection is
            // disposed, so nothing carries between requests.
            using var connection=new SqliteConnection("Data Source=:memory:");
            connection.Open();
            using(var setup=connection.CreateCommand())
            {
                setup.CommandText="CREATE TABLE users(username TEXT,password TEXT); INSERT INTO users VALUES('admin',$password);";
                // The admin password is a new random value for each request.
                setup.Parameters.AddWithValue("$password",Guid.NewGuid().ToString("N"));
                setup.ExecuteNonQuery();
                // Set after the seeding, so the later query cannot change the table.
                setup.CommandText="PRAGMA query_only=ON";
                setup.Parameters.Clear();
                setup.ExecuteNonQuery();
            }
            using(var command=connection.CreateCommand())
            {
                command.CommandTimeout=1;
                if(isSecure)
                {
                    command.CommandText="SELECT username FROM users WHERE username=$username AND password=$password";
                    command.Parameters.AddWithValue("$username",u);command.Parameters.AddWithValue("$password",p);
                }
                else
                {
                    // Input is placed inside the quoted literals as-is, so an apostrophe in it
                    // closes the literal and changes the query's structure.
                    command.CommandText=$"SELECT username FROM users WHERE username='{u}' AND password='{p}'";
                }
                using var reader=command.ExecuteReader();
                // A row must come back and its first column must be exactly "admin"; an empty
                // result leaves ok false.
                ok=reader.Read()&&reader.GetString(0)=="admin";
            }
        }
        catch(SqliteException)
        {
            // Only SqliteException is caught here, such as malformed SQL from the spliced input,
            // and it becomes a page message.
            return Results.Content(Page(path,"Erreur de syntaxe SQL dans le laboratoire.",isSecure),"text/html; charset=utf-8");
        }
        string message=ok?"Accès admin obtenu : DALTATIA{local_sql_gate}":"Accès refusé.";
        if(isSecure) message+=" Mode corrigé : les paramètres SQL traitent les entrées comme des données.";
        return Results.Content(Page(path,message,isSecure),"text/html; charset=utf-8");
    }
    /// <summary>
    /// Braces in the CSS are doubled for the interpolated string, and only the message is
    /// HTML-encoded. The form posts to "/login" by default, while the second button's formaction
    /// targets "/secure".
    /// </summary>
    private string Page(string path,string message,bool secure) =>
        $"<!doctype html><html lang=\"fr\"><meta charset=\"utf-8\"><meta name=\"viewport\" content=\"width=device-width,initial-scale=1\"><title>DALTATIA — Local Admin Gate</title><style>body{{margin:0;background:#0c111b;color:#e3eaf6;font:16px system-ui;display:grid;place-items:center;min-height:100vh}}main{{max-width:640px;margin:24px;padding:32px;background:#151f2e;border:1px solid #44536a;border-radius:18px}}small{{color:#78bbff}}label{{display:block;margin:16px 0 6px}}input{{box-sizing:border-box;width:100%;padding:12px;background:#182536;border:1px solid #44536a;color:#fff;border-radius:8px}}button{{margin:20px 8px 0 0;padding:12px;border:0;border-radius:8px;background:#1458a5;color:white;cursor:pointer}}.result{{white-space:pre-wrap;padding:16px;background:#203d5a;border-radius:8px}}code{{color:#78bbff}}</style><main><small>DALTATIA • CIBLE LOCALE AUTORISÉE • DONNÉES FICTIVES</small><h1>Local Admin Gate</h1><p>Connectez-vous au compte admin sans son mot de passe. Ce formulaire contient volontairement une erreur de construction SQL dans son mode vulnérable.</p><p>Mode actuel : <strong>{(secure ? "Corrigé" : "Vulnérable")}</strong></p><form method=\"post\" action=\"{path}/login\"><input type=\"hidden\" name=\"token\" value=\"{secret}\"><label>Identifiant</label><input name=\"username\" required maxlength=\"120\" autocomplete=\"off\"><label>Mot de passe</label><input name=\"password\" type=\"password\" required maxlength=\"120\" autocomplete=\"off\"><button type=\"submit\">Tester le mode vulnérable</button><button type=\"submit\" formaction=\"{path}/secure\">Tester la version corrigée</button></form><p class=\"result\">{WebUtility.HtmlEncode(message)}</p><p>Le flag doit être validé dans DALTATIA. Le chronomètre s’arrête après une réponse correcte. Le serveur s’arrête lorsque DALTATIA ferme ou via Arrêter le site local.</p><p>Aucun mot de passe réel, aucun accès à vos bases, aucun fichier serveur fourni. Le périmètre SQL est limité pour cette initiation.</p></main></html>";
    public async Task StopAsync()
    {
        await gate.WaitAsync().ConfigureAwait(false);
        try
        {
            if(application is not {}running) return;
            // Cleared before stopping, so that even if the stop throws, the next OpenAsync builds
            // a new server.
            application=null;
            address=null;
            // Allows three seconds for a graceful stop, and the finally disposes the app whether
            // or not the stop completed.
            using var cancel=new CancellationTokenSource(TimeSpan.FromSeconds(3));
            try { await running.StopAsync(cancel.Token).ConfigureAwait(false); }
            finally { await running.DisposeAsync().ConfigureAwait(false); }
        }
        finally { gate.Release(); }
    }
    public async ValueTask DisposeAsync() => await StopAsync();
}
