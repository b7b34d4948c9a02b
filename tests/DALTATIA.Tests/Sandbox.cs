using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using DALTATIA.Services;

// The tests share the environment below and the file that the stand-in xdg-open writes.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DALTATIA.Tests;

/// <summary>
/// Points LocalApplicationData (XDG_DATA_HOME) at a temporary folder, and puts first on PATH a
/// stand-in xdg-open that records what the app asks the system to open.
/// </summary>
static class Sandbox
{
    static readonly string Root = Directory.CreateTempSubdirectory("daltatia-").FullName;
    static string Record => Path.Combine(Root, "opened");

    [ModuleInitializer]
    [UnsupportedOSPlatform("windows")]
    internal static void Init()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Root);
        var bin = Directory.CreateDirectory(Path.Combine(Root, "bin")).FullName;
        var script = Path.Combine(bin, "xdg-open");
        File.WriteAllText(script, $"#!/bin/sh\nprintf %s \"$1\" > '{Record}.tmp' && mv '{Record}.tmp' '{Record}'\n");
        File.SetUnixFileMode(script, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
    }

    /// <summary>The argument of the next xdg-open call, waited for up to five seconds.</summary>
    public static string Opened()
    {
        for (var i = 0; i < 100 && !File.Exists(Record); i++) Thread.Sleep(50);
        var text = File.ReadAllText(Record);
        File.Delete(Record);
        return text;
    }

    public static bool NothingOpened() => !File.Exists(Record);
}

/// <summary>Answers every confirmation with the given answer and records what is shown.</summary>
sealed class Dialogs(bool answer = true) : IDialogService
{
    public List<string> Shown { get; } = [];
    public void Show(string title, string message) => Shown.Add(title + ": " + message);
    public bool Confirm(string title, string message) => answer;
}
