namespace DALTATIA.Services;

public interface IDialogService
{
    void Show(string title, string message);
    /// <summary>True when the user answers yes.</summary>
    bool Confirm(string title, string message);
}
