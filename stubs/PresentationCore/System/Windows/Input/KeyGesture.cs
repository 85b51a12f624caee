// Stand-in for WPF's key gestures (PresentationCore), which Mono does not ship: the type only, so
// the command models that hold one can be loaded and show its text; no key is bound.
namespace System.Windows.Input
{
    public abstract class InputGesture
    {
    }

    public class KeyGesture : InputGesture
    {
        public KeyGesture(Key key) : this(key, ModifierKeys.None)
        {
        }

        public KeyGesture(Key key, ModifierKeys modifiers)
        {
            Key = key;
            Modifiers = modifiers;
        }

        public Key Key { get; }

        public ModifierKeys Modifiers { get; }

        /// <summary>The gesture as WPF shows it, e.g. "Alt+Up" (key names are not localised here).</summary>
        public string GetDisplayStringForCulture(System.Globalization.CultureInfo culture)
        {
            var text = string.Empty;
            if ((Modifiers & ModifierKeys.Control) != 0) text += "Ctrl+";
            if ((Modifiers & ModifierKeys.Alt) != 0) text += "Alt+";
            if ((Modifiers & ModifierKeys.Windows) != 0) text += "Windows+";
            if ((Modifiers & ModifierKeys.Shift) != 0) text += "Shift+";
            return text + Key;
        }
    }
}
