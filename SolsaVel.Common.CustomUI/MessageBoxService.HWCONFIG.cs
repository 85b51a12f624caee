using System;
using System.Windows.Forms;
using SolsaVel.Common.Utility;

namespace SolsaVel.Common.CustomUI
{
    // The message box service is the one the network operators (IMessageBoxService) ask through.
    public sealed partial class MessageBoxService : IMessageBoxService
    {
        public bool AskYesNo(string text, string caption)
        {
            return MessageBox.Show(text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        public MyDialogResult ShowDialog(string text, string caption, MyMessageBoxButtons buttons, MyMessageBoxIcon icon, MyMessageBoxDefaultButton defaultButton)
        {
            DialogResult result = MessageBox.Show(text, caption,
                (MessageBoxButtons)Enum.Parse(typeof(MessageBoxButtons), buttons.ToString()),
                (MessageBoxIcon)Enum.Parse(typeof(MessageBoxIcon), icon.ToString()),
                (MessageBoxDefaultButton)Enum.Parse(typeof(MessageBoxDefaultButton), defaultButton.ToString()));
            return (MyDialogResult)Enum.Parse(typeof(MyDialogResult), result.ToString());
        }
    }
}
