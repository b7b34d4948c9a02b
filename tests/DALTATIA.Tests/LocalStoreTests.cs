/*
 * Checks that LocalStore saves state and loads it back, and that an unreadable state file gives
 * defaults and a log entry.
 */
using DALTATIA.Services;

namespace DALTATIA.Tests;

public class LocalStoreTests
{
    [Fact]
    public void SavedStateLoadsBack()
    {
        var store = new LocalStore();
        store.Save(new UserState { Language = "en", IsDark = false, Progress = { ["smb-port"] = "Terminé" } });
        var loaded = store.Load();
        Assert.Equal("en", loaded.Language);
        Assert.False(loaded.IsDark);
        Assert.Equal("Terminé", loaded.Progress["smb-port"]);
    }

    [Fact]
    public void UnreadableStateGivesDefaultsAndIsLogged()
    {
        var store = new LocalStore();
        Directory.CreateDirectory(store.DirectoryPath);
        // Malformed JSON makes Load fall back to the defaults (fr, dark, no progress) and write
        // the exception type to errors.log.
        File.WriteAllText(Path.Combine(store.DirectoryPath, "state.json"), "{not json");
        var loaded = store.Load();
        Assert.Equal("fr", loaded.Language);
        Assert.True(loaded.IsDark);
        Assert.Empty(loaded.Progress);
        Assert.Contains("JsonException", File.ReadAllText(Path.Combine(store.DirectoryPath, "errors.log")));
    }
}
