// Stand-in for WPF's input events (PresentationCore), at run time under Mono only: the event
// argument types that the ladder model's shapes override handlers for. No input arrives.
namespace System.Windows.Input
{
    public partial class MouseEventArgs : InputEventArgs
    {
    }

    public partial class MouseButtonEventArgs : MouseEventArgs
    {
    }

    public partial class KeyEventArgs : InputEventArgs
    {
    }

    public class KeyboardFocusChangedEventArgs : EventArgs
    {
    }
}
