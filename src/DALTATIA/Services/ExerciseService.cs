using System.Diagnostics;
using System.IO;
using DALTATIA.Models;

namespace DALTATIA.Services;

public sealed class ExerciseService(LocalStore store, LocalWebLabService web) : IExerciseService
{
    public Task OpenWebAsync(IDialogService dialogs) => web.OpenAsync(dialogs);
    public Task StopWebAsync() => web.StopAsync();
    public void OpenResource(Challenge challenge)
    {
        // The artefact is written to the data folder and opened with the system's default
        // program, as the lab opens its page in the browser.
        var folder = Path.Combine(store.DirectoryPath, "exercices");
        Directory.CreateDirectory(folder);
        var file = Path.Combine(folder, challenge.Id + ".txt");
        File.WriteAllText(file, challenge.Resource);
        Process.Start(new ProcessStartInfo(file) { UseShellExecute = true });
    }
}
