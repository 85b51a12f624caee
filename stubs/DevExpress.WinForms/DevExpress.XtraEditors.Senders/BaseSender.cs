// Stand-in for DevExpress XtraEditors.Senders: looks at window messages for the keyboard input that opens an in-place editor.
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Senders
{
    public static class BaseSender
    {
        const int WM_KEYFIRST = 0x100, WM_CHAR = 0x102, WM_KEYLAST = 0x109;

        /// <summary>Returns the message when it is keyboard input, else the one saved before.</summary>
        public static Message SaveMessage(ref Message m, Message lastMessage)
        {
            return m.Msg >= WM_KEYFIRST && m.Msg <= WM_KEYLAST ? m : lastMessage;
        }

        /// <summary>A typed printable character opens the editor of the focused cell.</summary>
        public static bool RequireShowEditor(ref Message m)
        {
            return m.Msg == WM_CHAR && (long)m.WParam >= 32;
        }
    }
}
