// Stand-in for WPF's panels and plain controls (PresentationFramework), at run time under Mono only:
// the types that views hold fields of, so classes holding such a view (the drive's oscilloscope) load.
// Nothing is drawn.
namespace System.Windows.Controls
{
    public class Grid : Panel { }
    public class StackPanel : Panel { public static readonly DependencyProperty OrientationProperty = DependencyProperty.Register(nameof(Orientation), typeof(Orientation), typeof(StackPanel)); }
    public class ScrollViewer : ContentControl { }
    public class HeaderedContentControl : ContentControl { }
    public class GroupBox : HeaderedContentControl { }
    public partial class ItemsControl : Control
    {
        public System.Collections.IEnumerable ItemsSource { get; set; }

        public ItemsPanelTemplate ItemsPanel { get; set; }
    }

    public class ItemsPanelTemplate
    {
        public ItemsPanelTemplate(FrameworkElementFactory root) { VisualTree = root; }

        public FrameworkElementFactory VisualTree { get; }
    }
    public class ComboBox : Primitives.Selector { }
}

namespace System.Windows.Controls.Primitives
{
    public class Selector : ItemsControl { }
    public class ButtonBase : ContentControl { }
    public class ToggleButton : ButtonBase { }
}

namespace System.Windows.Controls
{
    public class Button : Primitives.ButtonBase { }
    public class CheckBox : Primitives.ToggleButton { }
    public class RadioButton : Primitives.ToggleButton { }
}
