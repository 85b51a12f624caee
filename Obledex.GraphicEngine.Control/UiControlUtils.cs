using System.Windows.Forms;

namespace Obledex.GraphicEngine.Control
{
    /// <summary>
    /// Marks an editor whose text is wrong: the error icon beside it shows the message as its tip;
    /// an empty message clears the mark.
    /// </summary>
    public static class UiControlUtils
    {
        private static readonly ErrorProvider ErrorProvider = new ErrorProvider { BlinkStyle = ErrorBlinkStyle.NeverBlink };

        public static void SetError(System.Windows.Forms.Control control, string message)
        {
            if (control == null)
            {
                return;
            }

            ErrorProvider.SetError(control, message ?? string.Empty);
        }

        public static string GetError(System.Windows.Forms.Control control) => control == null ? string.Empty : ErrorProvider.GetError(control);
    }
}
