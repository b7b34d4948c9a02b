/*
 * Opens the window in which a utility tool is used.
 */
using DALTATIA.Models;

namespace DALTATIA.Services;

public interface IToolDialogService
{
    void OpenUtility(ToolDefinition tool);
}
