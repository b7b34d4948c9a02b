namespace DALTATIA.Services;

public sealed class LanguageSettings(LocalStore store, UserState state)
{
    public string[] Codes { get; } = ["fr", "en"];
    /// <summary>
    /// Null and the current code are ignored. The choice is saved before it is applied; a failed
    /// save puts the old value back and rethrows.
    /// </summary>
    public string Code
    {
        get => LanguageService.Current.Code;
        set
        {
            if (value is null || value == Code) return;
            var old = state.Language;
            state.Language = value;
            try { store.Save(state); } catch { state.Language = old; throw; }
            LanguageService.Current.Apply(value);
        }
    }
}
