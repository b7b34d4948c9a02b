/*
 * Checks ChallengeViewModel and ExerciseService on the catalogue's note-b64 challenge, using
 * dialogs that record what is shown and save and log callbacks that do nothing.
 */
using DALTATIA.Models;
using DALTATIA.Services;
using DALTATIA.ViewModels;

namespace DALTATIA.Tests;

public class ChallengeTests
{
    /// <summary>
    /// Single throws if the shipped catalogue loses this challenge or holds it twice.
    /// </summary>
    static readonly Challenge Note = new EmbeddedCatalogService().Load().Challenges.Single(c => c.Id == "note-b64");

    static ChallengeViewModel Create(string status, UserState state, IDialogService dialogs) =>
        new(Note, status, (_, _) => { }, dialogs, state, new ExerciseService(new LocalStore(), new LocalWebLabService()), _ => { });

    [Fact]
    public void CompleteSavesTerminéAndMakesTheSolutionAvailable()
    {
        var dialogs = new Dialogs();
        var challenge = Create("En cours", new UserState(), dialogs);
        // The solution is not offered before completion.
        Assert.False(challenge.SolutionCommand.CanExecute(null));
        var saved = new List<string>();
        challenge.Complete((id, status) => saved.Add(id + "=" + status));
        Assert.Equal(["note-b64=Terminé"], saved);
        Assert.True(challenge.SolutionCommand.CanExecute(null));
        challenge.SolutionCommand.Execute(null);
        Assert.Equal(["Solution: " + Note.Solution], dialogs.Shown);
    }

    [Fact]
    public void ClockShowsTheStatusThenTheTimeFromStartToCompletion()
    {
        var state = new UserState();
        var challenge = Create("Non commencé", state, new Dialogs());
        // With no StartedAt entry, the clock is only the status text.
        Assert.Equal("Non commencé", challenge.Clock);
        var start = DateTimeOffset.UtcNow.AddDays(-2);
        state.StartedAt[Note.Id] = start;
        // Worked example: completion 25 h 2 min 3 s after the start prints as 25:02:03, because
        // total hours are used and do not wrap to 01.
        state.CompletedAt[Note.Id] = start.AddHours(25).AddMinutes(2).AddSeconds(3);
        challenge.Complete((_, _) => { });
        Assert.Equal("Terminé • 25:02:03", challenge.Clock);
    }

    [Fact]
    public void OpenResourceWritesTheArtefactIntoTheDataFolderAndOpensIt()
    {
        var store = new LocalStore();
        new ExerciseService(store, new LocalWebLabService()).OpenResource(Note);
        // Sandbox.Opened returns the path that the app asked the system to open.
        var path = Sandbox.Opened();
        Assert.Equal(Path.Combine(store.DirectoryPath, "exercices", "note-b64.txt"), path);
        Assert.Equal(Note.Resource, File.ReadAllText(path));
    }
}
