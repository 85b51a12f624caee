// Stand-in for DevExpress XtraBars: the key combination of a bar item; equal when the keys are equal.
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public class BarShortcut
    {
        public BarShortcut(Keys key)
        {
            Key = key;
        }

        public BarShortcut(Shortcut shortcut) : this((Keys)shortcut) { }

        public Keys Key { get; }

        public override bool Equals(object obj) => (obj as BarShortcut)?.Key == Key;

        public override int GetHashCode() => Key.GetHashCode();

        public static bool operator ==(BarShortcut a, BarShortcut b) => ReferenceEquals(a, b) || (!ReferenceEquals(a, null) && a.Equals(b));

        public static bool operator !=(BarShortcut a, BarShortcut b) => !(a == b);
    }
}
