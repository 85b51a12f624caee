namespace SolsaVel.Common.Utility
{
    /// <summary>
    /// Asks the user through the host program's message boxes; the program that creates the
    /// networks and nodes hands its implementation in.
    /// </summary>
    public interface IMessageBoxService
    {
        /// <summary>
        /// Shows the text with Yes and No buttons; true when the user answers Yes.
        /// </summary>
        bool AskYesNo(string text, string caption);

        /// <summary>
        /// Shows the text with the given buttons and icon; returns the button the user chose.
        /// </summary>
        MyDialogResult ShowDialog(string text, string caption, MyMessageBoxButtons buttons, MyMessageBoxIcon icon, MyMessageBoxDefaultButton defaultButton);
    }
}
