/*
 * Main window; App sets its data context to the main view model.
 */
using System.Windows;

namespace DALTATIA;

public partial class MainWindow : Window
{
    public MainWindow() => InitializeComponent();
}
