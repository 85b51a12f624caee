using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace SolsaVel.Common.CustomUI
{
    /// <summary>
    /// Questions the configurator asks about a list of items (tags with their handle and comment):
    /// the message with the items beneath it, answered Yes or No.
    /// </summary>
    public sealed partial class MessageBoxService
    {
        public static MessageBoxService Instance { get; } = new MessageBoxService();

        private MessageBoxService() { }

        /// <summary>True when the answer is Yes.</summary>
        public bool AskYesNo(string text, IEnumerable<(string Tag, string Handle, string CommentText)> items, string caption)
        {
            var lines = items.Select(x => string.Join("  ", new[] { x.Tag, x.Handle, x.CommentText }.Where(s => !string.IsNullOrEmpty(s))));
            string message = text + "\n\n" + string.Join("\n", lines);
            return MyRestrictMessageBox.ShowDialog(message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
        }
    }
}
