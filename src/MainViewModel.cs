/*
 * Backs the main window. It builds the tool, lab and challenge collections from the injected
 * services and exposes a filtered default view over each one. All three filters share the Search,
 * Difficulty, Category and Format fields, and every setter of those fields re-runs Refresh.
 * Changing Page resets every filter. Progress and theme changes are written through LocalStore,
 * and the in-memory state is rolled back if that write throws.
 */
using System.Collections.ObjectModel; using System.ComponentModel; using System.Diagnostics; using System.Windows.Data; using System.Windows; using DALTATIA.Models; using DALTATIA.Services; namespace DALTATIA.ViewModels; public sealed class MainViewModel:Observable{ readonly IThemeService theme; public string[] Pages { get; } = ["Dashboard","Malware Lab","CTF","Outils","Documentation","Paramètres"]; public string[] Formats { get; } = ["Tous", "Pratiques", "Textuels"]; string format = "Tous"; public string[] Difficulties { get; } = ["Toutes","Easy","Medium","Hard","Insane"]; string page="Dashboard", search="", difficulty="Toutes", category="Toutes", answer=""; public MainViewModel(ICatalogService catalogService, LocalStore store, UserState state, IDialogService dialogs, IThemeService theme, IToolDialogService toolDialogs, IExerciseService exercises, LanguageSettings languages){
// The language handler re-raises every property built from Translate or from application
// resources, and refreshes each challenge clock so any translated time text updates. If stopping
// the web server fails, the error is logged and shown instead of propagating.
Languages=languages; LanguageService.Current.Changed+=()=>{Changed(nameof(SelectedLanguage));Changed(nameof(PageTitle));Changed(nameof(ToggleThemeLabel));Changed(nameof(FormatSummary));Changed(nameof(LabState));Changed(nameof(LabCountLabel));Changed(nameof(Info));foreach(var c in Challenges)c.RefreshClock();}; this.theme=theme;ToggleThemeCommand=new RelayCommand(_=>IsDark=!IsDark);this.store=store;this.state=state;this.dialogs=dialogs; StopWebCommand=new AsyncRelayCommand(async _=>{await exercises.StopWebAsync();dialogs.Show("Site local","Le serveur CTF local est arrêté.");},ex=>{store.Log(ex);dialogs.Show("Erreur",ex.Message);});
// The tool filter ignores Difficulty and Format. An empty Search matches everything, because
// Contains("") is true.
var toolService=new ToolService(); Tools=new(toolService.Load());FilteredTools=CollectionViewSource.GetDefaultView(Tools);FilteredTools.Filter=o=>o is ToolDefinition t&&(Category=="Toutes"||Category==t.Category)&&(t.Name.Contains(Search,StringComparison.OrdinalIgnoreCase)||t.Description.Contains(Search,StringComparison.OrdinalIgnoreCase));OpenToolCommand=new RelayCommand(o=>{if(o is ToolDefinition t)toolService.Open(t,dialogs,toolDialogs.OpenUtility);});
// A challenge with no saved progress starts as "Non commencé". Save and store.Log are passed in so
// each challenge can persist its own status changes.
var catalog=catalogService.Load(); Labs=new(catalog.Labs); Challenges=new(catalog.Challenges.Select(c=>new ChallengeViewModel(c,state.Progress.GetValueOrDefault(c.Id,"Non commencé"),Save,dialogs,state,exercises,store.Log)));
// GetDefaultView returns the collection's shared view, so any control bound directly to Labs or
// Challenges sees the same filtering.
FilteredLabs=CollectionViewSource.GetDefaultView(Labs); FilteredChallenges=CollectionViewSource.GetDefaultView(Challenges);
FilteredLabs.Filter=o=>o is Lab l&&Match(l.Name,l.Description,l.Difficulty,l.Category);
// "Pratiques" keeps challenges that have a resource or are web-based, and "Textuels" keeps the
// rest. For example, a web challenge with no resource counts as Pratiques.
FilteredChallenges.Filter=o=>o is ChallengeViewModel c&&Match(c.Data.Name,c.Data.Description,c.Data.Difficulty,c.Data.Category)&&(Format=="Tous"||(Format=="Pratiques"&&(c.HasResource||c.IsWeb))||(Format=="Textuels"&&!c.HasResource&&!c.IsWeb));
LabDocumentationCommand=new RelayCommand(o=>{if(o is Lab l)dialogs.Show($"Documentation — {l.Name}",$"DÉFINITION\n{l.Description}\nPlateformes : {l.Platforms}\nIdentifiant MITRE : {l.MitreId}\n\nMÉCANISME\n{l.Theory}\n\nANALYSE DÉFENSIVE\n{l.Detection}\n\nPRÉVENTION\n{l.Prevention}\n\nLIMITES\nCes catégories se recoupent. Les techniques MITRE décrivent des comportements associés, pas une équivalence complète avec une famille. Les IOC de DALTATIA sont fictifs et ne constituent pas une liste de blocage réelle.\n\nRÉFÉRENCES CONSULTÉES LE {l.DocumentationDate}\n{string.Join("\n",l.References.Select(r=>r.Title+"\n"+r.Url))}");});
LabCorrectionCommand=new RelayCommand(o=>{if(o is Lab l)dialogs.Show($"Correction — {l.Name}",l.Correction);});
OpenReferenceCommand=new RelayCommand(o=>{if(o is DocumentationReference r)toolService.Open(new ToolDefinition{Name=r.Title,Kind="Link",Target=r.Url,Source="Documentation officielle • lien externe"},dialogs,toolDialogs.OpenUtility);});
OpenLabCommand=new RelayCommand(o=>{if(o is Lab l&&dialogs.Confirm("Laboratoire pédagogique","Cet exercice contient uniquement des traces fictives. Aucun programme n’est exécuté. Ouvrir ?"))dialogs.Show(l.Name,l.Exercise);});
// CanExecute only requires a selection; the status check then blocks challenges that were never
// started. The answer is trimmed and compared exactly and case-sensitively, so " FLAG{x} " matches
// "FLAG{x}" but "flag{x}" does not.
SubmitCommand=new RelayCommand(_=>{var c=SelectedChallenge;if(c is null)return;if(c.Status=="Non commencé"){dialogs.Show("Challenge","Lancez d’abord ce challenge.");return;}if(Answer.Trim()==c.Data.Answer){c.Complete(Save);dialogs.Show("Bravo","Challenge terminé. La solution est disponible.");}else dialogs.Show("Réponse","Flag incorrect. Consultez l’indice et réessayez.");},_=>SelectedChallenge is not null);}
/// <summary>
/// All three conditions must hold, and the value "Toutes" switches off the difficulty or category
/// test.
/// </summary>
bool Match(string name,string description,string level,string cat)=>(Difficulty=="Toutes"||Difficulty==level)&&(Category=="Toutes"||Category==cat)&&(name.Contains(Search,StringComparison.OrdinalIgnoreCase)||description.Contains(Search,StringComparison.OrdinalIgnoreCase));
/// <summary>
/// All three views are refreshed, including those not on the current page, so each one is already
/// up to date when shown.
/// </summary>
void Refresh(){FilteredLabs.Refresh();FilteredChallenges.Refresh();FilteredTools.Refresh();}
/// <summary>
/// Snapshots the old status and timestamps, then stamps StartedAt on the first "En cours" and
/// CompletedAt on the first "Terminé"; later transitions keep the first time. If the store write
/// throws, all three entries return to their prior values and the exception is rethrown.
/// </summary>
void Save(string id,string status){var old=state.Progress.GetValueOrDefault(id);var hadStart=state.StartedAt.TryGetValue(id,out var start);var hadEnd=state.CompletedAt.TryGetValue(id,out var end);state.Progress[id]=status;if(status=="En cours"&&!hadStart)state.StartedAt[id]=DateTimeOffset.UtcNow;if(status=="Terminé"&&!hadEnd)state.CompletedAt[id]=DateTimeOffset.UtcNow;try{store.Save(state);}catch{if(old is null)state.Progress.Remove(id);else state.Progress[id]=old;if(hadStart)state.StartedAt[id]=start;else state.StartedAt.Remove(id);if(hadEnd)state.CompletedAt[id]=end;else state.CompletedAt.Remove(id);throw;}}
public ObservableCollection<ToolDefinition> Tools { get; } public ICollectionView FilteredTools { get; }
public bool IsTools=>Page=="Outils";
public ObservableCollection<Lab>Labs{get;}
public ObservableCollection<ChallengeViewModel>Challenges{get;} public ICollectionView FilteredLabs{get;} public ICollectionView FilteredChallenges{get;}public string Format { get => format; set { if (value is null) return; format = value; Changed(nameof(Format)); Refresh(); } }
/// <summary>
/// TextCount is derived as the remainder, which matches the Textuels filter; for example, 10
/// challenges with 4 practical gives 6 textual.
/// </summary>
public int PracticalCount => Challenges.Count(c => c.HasResource || c.IsWeb);
public int TextCount => Challenges.Count - PracticalCount;
public string FormatSummary => $"{PracticalCount} {LanguageService.Current.Translate("pratiques")} • {TextCount} {LanguageService.Current.Translate("textuels")}";
/// <summary>
/// The list depends on the current page. It holds distinct, sorted category names with "Toutes"
/// always first.
/// </summary>
public string[] Categories => (IsLabs ? Labs.Select(l=>l.Category) : IsTools ? Tools.Select(t=>t.Category) : Challenges.Select(c=>c.Data.Category)).Distinct().Order().Prepend("Toutes").ToArray();
/// <summary>
/// The setter writes the backing fields directly rather than going through their setters, so
/// Refresh runs only once before the notifications are raised.
/// </summary>
public string Page{get=>page;set{if(value is null)return;page=value;search="";difficulty="Toutes";category="Toutes";format="Tous";Changed(nameof(Search));Changed(nameof(Difficulty));Changed(nameof(Category));Changed(nameof(Format));Changed(nameof(Categories));Changed(nameof(ShowDifficulty));Refresh();Changed(nameof(Page));Changed(nameof(PageTitle));Changed(nameof(ShowFilters));Changed(nameof(IsDashboard));Changed(nameof(IsLabs));Changed(nameof(IsCtf));Changed(nameof(IsInfo));Changed(nameof(IsSettings));Changed(nameof(IsTools));Changed(nameof(Info));}}
public string PageTitle => LanguageService.Current.Translate(Page);
public bool ShowDifficulty => IsCtf || IsLabs;
public bool ShowFilters => IsCtf || IsLabs || IsTools;
/// <summary>
/// IsInfo is true for any page outside the named ones, which in Pages is only "Documentation".
/// </summary>
public bool IsDashboard=>Page=="Dashboard";public bool IsLabs=>Page=="Malware Lab";public bool IsCtf=>Page=="CTF";public bool IsSettings=>Page=="Paramètres";public bool IsInfo=>!IsDashboard&&!IsLabs&&!IsCtf&&!IsSettings&&!IsTools;
public bool IsDark { get => state.IsDark; set { if (state.IsDark == value) return; UpdateTheme(value, SelectedTheme); } }
public string[] Themes { get; } = ["Blue", "Pink", "Purple"];
/// <summary>
/// An unknown stored accent reads as "Blue", and the setter ignores names outside Themes.
/// </summary>
public string SelectedTheme { get => Themes.Contains(state.Accent) ? state.Accent : "Blue"; set { if (!Themes.Contains(value) || SelectedTheme == value) return; UpdateTheme(IsDark, value); } }
public LanguageSettings Languages { get; } public string SelectedLanguage => Languages.Code;
public string ToggleThemeLabel => LanguageService.Current.Translate(IsDark ? "☀ Mode clair" : "☾ Mode sombre");
public RelayCommand ToggleThemeCommand { get; } public AsyncRelayCommand StopWebCommand { get; }
/// <summary>
/// The theme is applied only after the save succeeds. On failure, the old values are restored and
/// re-announced so bound controls snap back, and the exception is then rethrown.
/// </summary>
void UpdateTheme(bool dark, string accent) { var oldDark = state.IsDark; var oldAccent = state.Accent; state.IsDark = dark; state.Accent = accent; try { store.Save(state); } catch { state.IsDark = oldDark; state.Accent = oldAccent; Changed(nameof(IsDark)); Changed(nameof(SelectedTheme)); throw; } theme.Apply(dark, accent); Changed(nameof(IsDark)); Changed(nameof(SelectedTheme)); Changed(nameof(ToggleThemeLabel)); }
public string Search{get=>search;set{search=value;Changed(nameof(Search));Refresh();}}
public string Difficulty{get=>difficulty;set{if(value is null)return;difficulty=value;Changed(nameof(Difficulty));Refresh();}}
public string Category{get=>category;set{if(value is null)return;category=value;Changed(nameof(Category));Refresh();}}
public string Answer{get=>answer;set{answer=value;Changed(nameof(Answer));}}
public RelayCommand LabDocumentationCommand{get;}public RelayCommand LabCorrectionCommand{get;}public RelayCommand OpenReferenceCommand{get;}public RelayCommand OpenToolCommand { get; }public RelayCommand OpenLabCommand{get;}public RelayCommand SubmitCommand{get;}
/// <summary>
/// Changing the selection clears any answer typed for the previous challenge.
/// </summary>
public ChallengeViewModel? SelectedChallenge{get=>selected;set{selected=value;Answer="";Changed(nameof(SelectedChallenge));}}
ChallengeViewModel? selected; readonly LocalStore store; readonly UserState state; readonly IDialogService dialogs;
public void RefreshTimers() { foreach (var c in Challenges) c.RefreshClock(); }
public int ChallengeCount=>Challenges.Count;public string CategorySummary=>string.Join(" · ",Challenges.Select(c=>c.Data.Category).Distinct());
/// <summary>
/// "Toutes" is skipped, and each remaining level is counted, giving text such as "Easy : 3 · Medium
/// : 2".
/// </summary>
public string DifficultySummary=>string.Join(" · ",Difficulties.Skip(1).Select(d=>$"{d} : {Challenges.Count(c=>c.Data.Difficulty==d)}"));
/// <summary>
/// Returns the three most recently added challenges, newest first.
/// </summary>
public IEnumerable<ChallengeViewModel>Latest=>Challenges.OrderByDescending(c=>c.Data.Added).Take(3);
public int LabCount=>Labs.Count;public string LabCountLabel=>$"{LabCount} {LanguageService.Current.Translate("fiches Malware Lab")}";
public string LabState=>LanguageService.Current.Translate("Prêt • exercices inertes • hors ligne");
/// <summary>
/// Any non-Documentation page formats InfoSettings with AcceptedAt as argument 0 and the store
/// directory as argument 1.
/// </summary>
public string Info=>Page=="Documentation"?ApplicationText("InfoDocs"):string.Format(System.Globalization.CultureInfo.CurrentCulture,ApplicationText("InfoSettings"),state.AcceptedAt,store.DirectoryPath);
/// <summary>
/// A missing resource shows its key instead of null.
/// </summary>
string ApplicationText(string key)=>Application.Current.Resources[key]?.ToString()??key;}
