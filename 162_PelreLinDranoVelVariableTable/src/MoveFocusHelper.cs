using System.Windows;
using System.Windows.Input;

namespace PelreLin.DranoVel.VariableTable
{
    /// <summary>
    /// Moves keyboard focus from an element to the next (or previous) element in tab order, so
    /// that Tab can leave a control that would otherwise keep it.
    /// </summary>
    public static class MoveFocusHelper
    {
        public static bool MoveFocus(UIElement element, bool backward)
        {
            var direction = backward ? FocusNavigationDirection.Previous : FocusNavigationDirection.Next;
            return element.MoveFocus(new TraversalRequest(direction));
        }
    }
}
