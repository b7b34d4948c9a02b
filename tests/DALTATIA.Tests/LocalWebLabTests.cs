/*
 * Runs the local SQL lab through ExerciseService and checks its pages over HTTP until it is
 * stopped.
 */
using System.Net;
using System.Text.RegularExpressions;
using DALTATIA.Services;

namespace DALTATIA.Tests;

public class LocalWebLabTests
{
    [Fact]
    public async Task LabServesTheInjectableLoginUntilStopped()
    {
        var exercises = new ExerciseService(new LocalStore(), new LocalWebLabService());
        await exercises.OpenWebAsync(new Dialogs());
        var url = Sandbox.Opened();
        Assert.StartsWith("http://127.0.0.1:", url);
        using var http = new HttpClient();
        // The page's hidden token must go with every post, and a wrong one gets Forbidden.
        var token = Regex.Match(await http.GetStringAsync(url), "name=\"token\" value=\"(\\w+)\"").Groups[1].Value;
        async Task<string> Post(string route, string username, string secret)
        {
            var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["token"] = secret, ["username"] = username, ["password"] = "x" });
            var response = await http.PostAsync(url + route, form);
            return response.StatusCode == HttpStatusCode.OK ? await response.Content.ReadAsStringAsync() : response.StatusCode.ToString();
        }
        // The input admin' -- logs in on /login and reveals the flag, while /secure refuses the
        // same input.
        Assert.Contains("DALTATIA{local_sql_gate}", await Post("/login", "admin' --", token));
        var secure = await Post("/secure", "admin' --", token);
        Assert.Contains("Acc&#232;s refus&#233;.", secure);
        Assert.DoesNotContain("local_sql_gate", secure);
        // A lone quote gives a SQL syntax error page, while a semicolon is refused as out of
        // scope.
        Assert.Contains("Erreur de syntaxe SQL", await Post("/login", "admin'", token));
        Assert.Contains("hors du p&#233;rim&#232;tre", await Post("/login", "admin;", token));
        Assert.Equal("Forbidden", await Post("/login", "admin' --", "wrong"));

        await exercises.StopWebAsync();
        // Once the lab has stopped, nothing listens on its port, so the request fails.
        await Assert.ThrowsAsync<HttpRequestException>(() => http.GetAsync(url));
    }
}
