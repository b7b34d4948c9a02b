/*
 * Checks LanguageService's translation into English, its fallbacks for unknown text and codes, and
 * how LanguageSettings handles a failed save.
 */
using DALTATIA.Services;

namespace DALTATIA.Tests;

public class LanguageTests
{
    [Fact]
    public void TranslateGivesTheEnglishOfEachFrenchTextTheCodeTranslates()
    {
        // The arrays pair by position, so each French entry's English is at the same index.
        string[] french = ["Dashboard", "Malware Lab", "CTF", "Outils", "Documentation", "Paramètres", "pratiques", "textuels", "fiches Malware Lab", "Prêt • exercices inertes • hors ligne", "☀ Mode clair", "☾ Mode sombre", "Non commencé", "En cours", "Terminé"];
        string[] english = ["Dashboard", "Malware Lab", "CTF", "Tools", "Documentation", "Settings", "practical", "textual", "Malware Lab sheets", "Ready • inert exercises • offline", "☀ Light mode", "☾ Dark mode", "Not started", "In progress", "Completed"];
        Assert.Equal(english, french.Select(text => LanguageService.Current.Translate(text, "en")));
    }

    [Fact]
    public void UnknownTextStaysAndAnUnknownCodeFallsBackToTheCurrentLanguage()
    {
        // Text missing from the table comes back untouched.
        Assert.Equal("Texte inconnu", LanguageService.Current.Translate("Texte inconnu", "en"));
        Assert.Equal("fr", LanguageService.Current.Code);
        // The code "de" is unknown, so the current language, French, is used and the text is
        // returned as is.
        Assert.Equal("Paramètres", LanguageService.Current.Translate("Paramètres", "de"));
    }

    [Fact]
    public void ChoosingALanguageIgnoresTheCurrentOneAndUndoesAFailedSave()
    {
        // A store whose folder is a file: every save fails.
        var root = Directory.CreateTempSubdirectory("daltatia-").FullName;
        File.WriteAllText(Path.Combine(root, "DALTATIA"), "");
        var home = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
        // XDG_DATA_HOME points at this root only while the store is built, then it is restored so
        // later tests keep the Sandbox folder.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", root);
        var store = new LocalStore();
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
        var state = new UserState();
        var settings = new LanguageSettings(store, state);

        // Setting the current code returns before saving, so this throws nothing even though saves
        // fail.
        settings.Code = "fr";
        // The save fails, so the language is put back to fr and never applied.
        Assert.ThrowsAny<IOException>(() => settings.Code = "en");
        Assert.Equal("fr", state.Language);
        Assert.Equal("fr", settings.Code);
    }
}
