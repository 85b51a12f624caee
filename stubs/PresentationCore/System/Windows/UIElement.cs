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

        public string Uid { get; set; }

        public double Opacity { get; set; } = 1;

        public bool IsHitTestVisible { get; set; } = true;

        public void InvalidateVisual()
        {
        }

        /// <summary>Raised by no input under Mono; the handlers are kept.</summary>
        public event System.Windows.Input.MouseEventHandler MouseEnter;

        public event System.Windows.Input.MouseEventHandler MouseLeave;

        public event System.Windows.Input.MouseButtonEventHandler MouseUp;

        public event System.Windows.Input.MouseButtonEventHandler MouseDown;

        public event System.Windows.Input.MouseEventHandler MouseMove;

        public event System.Windows.Input.KeyEventHandler KeyDown;

        public event System.Windows.Input.KeyEventHandler PreviewKeyDown;

        public event DragEventHandler Drop;

        public event DragEventHandler DragOver;

        public event DragEventHandler DragLeave;

        public bool IsEnabled { get; set; } = true;

        public bool IsVisible => Visibility == Visibility.Visible;

        public bool AllowDrop { get; set; }

        /// <summary>No element takes the keyboard under Mono.</summary>
        public bool Focus() => false;

        protected virtual System.Windows.Automation.Peers.AutomationPeer OnCreateAutomationPeer()
        {
            return null;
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

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class UIPropertyMetadata : PropertyMetadata
    {
        public UIPropertyMetadata() { }

        public UIPropertyMetadata(object defaultValue) : base(defaultValue) { }
    }
}

namespace System.Windows.Input
{
    public delegate void KeyEventHandler(object sender, KeyEventArgs e);
}
