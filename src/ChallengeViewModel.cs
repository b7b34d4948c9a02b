using DALTATIA.Models; using DALTATIA.Services; namespace DALTATIA.ViewModels; public sealed class ChallengeViewModel:Observable{ readonly UserState state; string status; public ChallengeViewModel(Challenge data,string status,Action<string,string> save,IDialogService dialogs,UserState state,IExerciseService exercises,Action<Exception> log){Data=data;this.status=status;this.state=state;
// A first launch goes through save, which stamps StartedAt; a failed save leaves the status as it was.
LaunchCommand=new AsyncRelayCommand(async _=>{if(Status=="Non commencé"){save(Data.Id,"En cours");Status="En cours";}if(IsWeb)await exercises.OpenWebAsync(dialogs);if(HasResource)exercises.OpenResource(Data);RefreshClock();},ex=>{log(ex);dialogs.Show("Erreur",ex.Message);});
HintCommand=new RelayCommand(_=>dialogs.Show("Indice",Data.Hint)); SolutionCommand=new RelayCommand(_=>dialogs.Show("Solution",Data.Solution),_=>IsCompleted);}
public Challenge Data{get;} public string Status{get=>status;private set{status=value;Changed(nameof(Status));Changed(nameof(IsCompleted));}}
public bool HasResource=>!string.IsNullOrEmpty(Data.Resource); public bool IsWeb=>Data.Web; public bool IsCompleted=>Status=="Terminé";
public AsyncRelayCommand LaunchCommand{get;} public RelayCommand HintCommand{get;} public RelayCommand SolutionCommand{get;}
/// <summary>
/// The translated status, then, once started, the time from StartedAt to CompletedAt (to now while
/// running) as hh:mm:ss.
/// </summary>
public string Clock{get{var text=LanguageService.Current.Translate(Status);if(!state.StartedAt.TryGetValue(Data.Id,out var start))return text;var time=(state.CompletedAt.TryGetValue(Data.Id,out var end)?end:DateTimeOffset.UtcNow)-start;return $"{text} • {(int)time.TotalHours:00}:{time:mm\\:ss}";}}
public void RefreshClock()=>Changed(nameof(Clock));
public void Complete(Action<string,string> save){save(Data.Id,"Terminé");Status="Terminé";RefreshClock();}}
