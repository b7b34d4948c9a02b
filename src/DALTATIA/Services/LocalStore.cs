/*
 * Persists user preferences and terms-acceptance state as indented JSON in a folder under local
 * application data, with an error log beside it. Load falls back to a default state when the file
 * is missing, unreadable or malformed, logging the failure. Save writes a temporary file and then
 * moves it over the state file.
 */
using System.IO;
using System.Text.Json;

namespace DALTATIA.Services;

public sealed record UserState
{
    public string Language { get; set; } = "fr";
    public bool IsDark { get; set; } = true;
    public string Accent { get; set; } = "Blue";
    public string TermsVersion { get; set; } = "";
    public DateTimeOffset? AcceptedAt { get; set; }
    public Dictionary<string, DateTimeOffset> StartedAt { get; set; } = [];
    public Dictionary<string, DateTimeOffset> CompletedAt { get; set; } = [];
    public Dictionary<string, string> Progress { get; set; } = [];
}

public sealed class LocalStore
{
    public const string CurrentTerms = "2026-10-09";
    public string DirectoryPath { get; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DALTATIA");
    private string StatePath => Path.Combine(DirectoryPath, "state.json");
    public UserState Load()
    {
        // A file that deserializes to null, such as the literal null, also yields the defaults.
        try { return File.Exists(StatePath) ? JsonSerializer.Deserialize<UserState>(File.ReadAllText(StatePath)) ?? new() : new(); }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException or JsonException) { Log(ex); return new(); }
    }
    /// <summary>
    /// Unlike Load, Save catches nothing, so IO errors reach the caller.
    /// </summary>
    public void Save(UserState state)
    {
        Directory.CreateDirectory(DirectoryPath);
        var temp = StatePath + ".tmp";
        File.WriteAllText(temp, JsonSerializer.Serialize(state, new JsonSerializerOptions { WriteIndented = true }));
        // If the write fails, the previous state.json is left intact rather than half-written.
        File.Move(temp, StatePath, true);
    }
    public void Log(Exception ex)
    {
        // Failures here are swallowed, so when Load calls this it still returns the defaults.
        try { Directory.CreateDirectory(DirectoryPath); File.AppendAllText(Path.Combine(DirectoryPath, "errors.log"), $"{DateTimeOffset.UtcNow:O} {ex}\n"); }
        catch (Exception e) when (e is IOException or UnauthorizedAccessException) { }
    }
}
