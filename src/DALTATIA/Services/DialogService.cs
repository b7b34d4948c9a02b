/*
 * Shows modal message boxes: Show with only OK, and Confirm with Yes and No, true only on Yes.
 */
using System.Windows;

namespace DALTATIA.Services;

public sealed class DialogService : IDialogService
{
    public void Show(string title, string message) => MessageBox.Show(message, title, MessageBoxButton.OK);
    public bool Confirm(string title, string message) => MessageBox.Show(message, title, MessageBoxButton.YesNo) == MessageBoxResult.Yes;
}
