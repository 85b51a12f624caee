// Stand-in for WPF's key gestures (PresentationCore), which Mono does not ship: the type only, so
// the command models that hold one can be loaded and show its text; no key is bound.
namespace System.Windows.Input
{
    public abstract class InputGesture
    {
        public abstract bool Matches(object targetElement, InputEventArgs inputEventArgs);
    }

    /// <summary>No input reaches the application under Mono; the type lets gestures be declared.</summary>
    public class InputEventArgs : RoutedEventArgs
    {
    }

    public class KeyGesture : InputGesture
    {
        public KeyGesture(Key key) : this(key, ModifierKeys.None)
        {
        }

        public KeyGesture(Key key, ModifierKeys modifiers)
            : this(key, modifiers, string.Empty)
        {
        }

        public KeyGesture(Key key, ModifierKeys modifiers, string displayString)
        {
            Key = key;
            Modifiers = modifiers;
            DisplayString = displayString;
        }

        public string DisplayString { get; }

        /// <summary>No key event is raised under Mono, so no input matches.</summary>
        public override bool Matches(object targetElement, InputEventArgs inputEventArgs) => false;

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

namespace System.Windows
{
    /// <summary>The base of WPF's event arguments; no routed event is raised under Mono.</summary>
    public class RoutedEventArgs : EventArgs
    {
        public bool Handled { get; set; }

        public object Source { get; set; }
    }
}
