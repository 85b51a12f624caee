// Stand-in for DevExpress XtraBars: an item about to be clicked by its shortcut; Cancel stops the click.
using System.ComponentModel;

namespace DevExpress.XtraBars
{
    public class ShortcutItemClickEventArgs : CancelEventArgs
    {
        public ShortcutItemClickEventArgs(BarItem item, BarShortcut shortcut)
        {
            Item = item;
            Shortcut = shortcut;
        }

        public BarItem Item { get; }
        public BarShortcut Shortcut { get; }
    }

    public delegate void ShortcutItemClickEventHandler(object sender, ShortcutItemClickEventArgs e);
}
