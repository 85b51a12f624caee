// Stand-in for WPF's key gestures (PresentationCore), which Mono does not ship: the type only, so
// the command models that hold one can be loaded; no key is bound.
namespace System.Windows.Input
{
    public abstract class InputGesture
    {
    }

    public class KeyGesture : InputGesture
    {
    }
}
