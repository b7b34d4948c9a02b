/*
 * A single shared instance loads all language dictionaries from an embedded JSON resource, keyed
 * first by language code and then by entry key, and throws InvalidOperationException if the
 * resource is absent. Translate maps French display text to another language. Apply publishes a
 * whole dictionary into the application resources and then raises Changed.
 */
using System.IO; using System.Reflection; using System.Text.Json; using System.Windows; namespace DALTATIA.Services; public sealed class LanguageService{public static LanguageService Current{get;}=new(); readonly Dictionary<string,Dictionary<string,string>>dictionaries; public string Code{get;private set;}="fr"; public event Action? Changed; LanguageService(){using var stream=Assembly.GetExecutingAssembly().GetManifestResourceStream("DALTATIA.Data.languages.json")??throw new InvalidOperationException("Language resources missing.");dictionaries=JsonSerializer.Deserialize<Dictionary<string,Dictionary<string,string>>>(stream)!;}
/// <summary>
/// Lookup is reverse: it finds the first key whose French value equals the text, then reads that
/// key from the requested language, or from Code if the code is null or unknown. Text with no
/// French match comes back unchanged. The target dictionary must contain every matched key, or the
/// indexer throws.
/// </summary>
public string Translate(string text,string? code=null){var key=dictionaries["fr"].FirstOrDefault(pair=>pair.Value==text).Key;var target=code is not null&&dictionaries.ContainsKey(code)?code:Code;return key is null?text:dictionaries[target][key];}
/// <summary>
/// Any unknown code falls back to "fr". Resources are written before Changed fires, so listeners
/// that re-read translated values already see the new language.
/// </summary>
public void Apply(string code){Code=dictionaries.ContainsKey(code)?code:"fr";foreach(var pair in dictionaries[Code])Application.Current.Resources[pair.Key]=pair.Value;Changed?.Invoke();}}
