/*
 * Provides the MVVM plumbing that the view models build on. Observable raises PropertyChanged, and
 * the property name defaults to the calling member. RelayCommand wraps a synchronous delegate.
 * AsyncRelayCommand awaits a task, refuses to start again while one is running, and hands any
 * exception to its onError callback. Both command types route CanExecuteChanged to WPF's
 * CommandManager.RequerySuggested, so bound controls re-check CanExecute whenever WPF requeries.
 */
using System.ComponentModel; using System.Runtime.CompilerServices; using System.Windows.Input; namespace DALTATIA.ViewModels; public abstract class Observable:INotifyPropertyChanged{public event PropertyChangedEventHandler? PropertyChanged;protected void Changed([CallerMemberName]string? name=null)=>PropertyChanged?.Invoke(this,new(name));}
public sealed class RelayCommand(Action<object?>execute,Predicate<object?>?canExecute=null):ICommand{public bool CanExecute(object?parameter)=>canExecute?.Invoke(parameter)??true;public void Execute(object?parameter)=>execute(parameter);public event EventHandler? CanExecuteChanged{add=>CommandManager.RequerySuggested+=value;remove=>CommandManager.RequerySuggested-=value;}}
/// <summary>
/// The running flag makes CanExecute false for the whole await, so a second click does nothing. The
/// requery is invalidated before and after the await so that bound buttons disable and then
/// re-enable. Because Execute is async void, the catch is what keeps a failed task from escaping to
/// the dispatcher; onError receives it instead.
/// </summary>
public sealed class AsyncRelayCommand:ICommand{readonly Func<object?,Task>execute;readonly Action<Exception>onError;readonly Predicate<object?>?canExecute;bool running;public AsyncRelayCommand(Func<object?,Task>execute,Action<Exception>onError,Predicate<object?>?canExecute=null){this.execute=execute;this.onError=onError;this.canExecute=canExecute;}public bool CanExecute(object?parameter)=>!running&&(canExecute?.Invoke(parameter)??true);public async void Execute(object?parameter){if(!CanExecute(parameter))return;running=true;CommandManager.InvalidateRequerySuggested();try{await execute(parameter);}catch(Exception ex){onError(ex);}finally{running=false;CommandManager.InvalidateRequerySuggested();}}public event EventHandler? CanExecuteChanged{add=>CommandManager.RequerySuggested+=value;remove=>CommandManager.RequerySuggested-=value;}}
