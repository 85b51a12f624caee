namespace PelreLin.DranoVel.Security.UI.Views
{
    /// <summary>
    /// The password dialog used where a password is set for a file (library export, 123): the same password box,
    /// message and OK / Cancel on a PasswordDialogViewModel, whose PasswordVM carries the length range and type.
    /// </summary>
    public class PasswordDialogExtView : PasswordDialogView
    {
    }
}
