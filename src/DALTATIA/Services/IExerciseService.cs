/*
 * Launches a challenge's local SQL lab or artefact, and stops the lab.
 */
using DALTATIA.Models;

namespace DALTATIA.Services;

public interface IExerciseService
{
    Task OpenWebAsync(IDialogService dialogs);
    Task StopWebAsync();
    void OpenResource(Challenge challenge);
}
