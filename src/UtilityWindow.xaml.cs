using System.Windows;
using DALTATIA.Models;
using DALTATIA.Services;
using DALTATIA.ViewModels;

namespace DALTATIA;

public partial class UtilityWindow : Window
{
    public UtilityWindow() => InitializeComponent();
}

/// <summary>Opens a utility in a modal window owned by the main window.</summary>
public sealed class ToolDialogService : IToolDialogService
{
    public void OpenUtility(ToolDefinition tool) => new UtilityWindow { DataContext = new UtilityViewModel(tool), Owner = Application.Current.MainWindow }.ShowDialog();
}
