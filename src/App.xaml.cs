/*
 * Starts the app: loads the saved state, applies its language and theme, makes the user accept the
 * current terms, then builds the main view model from the services and shows the window. A
 * one-second timer then drives the model's timers. The store and dialog service created here also
 * serve the global error handler. The local web lab is kept in a field so that exit can stop it.
 */
using System.IO;
using System.Windows;
using System.Windows.Threading;
using DALTATIA.Services;
using DALTATIA.ViewModels;

namespace DALTATIA;

public partial class App : Application
{
    private LocalWebLabService? web;

    protected override void OnStartup(StartupEventArgs e)
    {
        base.OnStartup(e);
        var store = new LocalStore();
        var state = store.Load();
        var dialogs = new DialogService();
        // MainViewModel rethrows failed saves; they end here, logged and shown.
        DispatcherUnhandledException += (_, args) => { store.Log(args.Exception); dialogs.Show("Erreur", args.Exception.Message); args.Handled = true; };
        LanguageService.Current.Apply(state.Language);
        var theme = new ThemeService();
        theme.Apply(state.IsDark, state.Accent);
        // A saved terms version other than the current one asks again, and a refusal ends the app
        // before any lab or window exists.
        if (state.TermsVersion != LocalStore.CurrentTerms)
        {
            if (!dialogs.Confirm("Conditions d’utilisation", "DALTATIA est un entraînement hors ligne à la cybersécurité. Tout reste local et inerte : aucun programme des fiches n’est exécuté et toutes les données sont fictives. Le laboratoire SQL écoute uniquement sur 127.0.0.1 et ne vise aucun site externe. Accepter ces conditions ?")) { Shutdown(); return; }
            state.TermsVersion = LocalStore.CurrentTerms;
            state.AcceptedAt = DateTimeOffset.Now;
            store.Save(state);
        }
        web = new LocalWebLabService();
        MainViewModel model;
        try { model = new MainViewModel(new EmbeddedCatalogService(), store, state, dialogs, theme, new ToolDialogService(), new ExerciseService(store, web), new LanguageSettings(store, state)); }
        catch (InvalidDataException ex) { store.Log(ex); dialogs.Show("Erreur", ex.Message); Shutdown(); return; }
        MainWindow = new MainWindow { DataContext = model };
        MainWindow.Show();
        var timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
        timer.Tick += (_, _) => model.RefreshTimers();
        timer.Start();
    }

    protected override void OnExit(ExitEventArgs e)
    {
        // Waits synchronously for the lab to stop; web is still null when startup ended before it
        // was created.
        web?.StopAsync().GetAwaiter().GetResult();
        base.OnExit(e);
    }
}
