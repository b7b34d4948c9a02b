using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.Json;
using DALTATIA.Models;

namespace DALTATIA.Services;

public sealed class ToolService
{
    public List<ToolDefinition> Load()
    {
        using var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("DALTATIA.Data.tools.json") ?? throw new InvalidDataException("Outils absents.");
        return JsonSerializer.Deserialize<List<ToolDefinition>>(stream) ?? throw new InvalidDataException("Outils vides.");
    }
    /// <summary>
    /// A link opens in the browser only after the user has seen its source and URL and said yes;
    /// every other tool goes to openUtility.
    /// </summary>
    public void Open(ToolDefinition tool, IDialogService dialogs, Action<ToolDefinition> openUtility)
    {
        if (tool.Kind != "Link") { openUtility(tool); return; }
        if (dialogs.Confirm(tool.Name, $"{tool.Source}\n{tool.Target}\n\nOuvrir ce lien dans le navigateur ?"))
            Process.Start(new ProcessStartInfo(tool.Target) { UseShellExecute = true });
    }
}
