// Stand-in for WPF's elements (PresentationCore), which Mono does not ship: an element keeps whether
// it is shown, so the models that hold a chart can be built and run; nothing is drawn.
namespace System.Windows
{
    public enum Visibility
    {
        Visible = 0,
        Hidden = 1,
        Collapsed = 2,
    }

    public class UIElement
    {
        public Visibility Visibility { get; set; }

        public double Opacity { get; set; } = 1;

        public bool IsHitTestVisible { get; set; } = true;

        public void InvalidateVisual()
        {
        }

        protected virtual void OnRender(System.Windows.Media.DrawingContext drawingContext)
        {
        }

        protected virtual void OnPreviewMouseDown(System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        protected virtual void OnPreviewMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        protected virtual void OnMouseEnter(System.Windows.Input.MouseEventArgs e)
        {
        }

        protected virtual void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
        }

        protected virtual void OnPreviewDrop(DragEventArgs e)
        {
        }

        protected virtual void OnPreviewKeyDown(System.Windows.Input.KeyEventArgs e)
        {
        }

        protected virtual void OnGotKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
        }

        protected virtual void OnLostKeyboardFocus(System.Windows.Input.KeyboardFocusChangedEventArgs e)
        {
        }
    }
}
