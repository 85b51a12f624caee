// Stand-in for DevExpress Xpf.Bars: an item that bars show through item links.
using System.Windows;
using System.Windows.Media;

namespace DevExpress.Xpf.Bars
{
    public class BarItem : FrameworkContentElement, IBarManagerControllerAction
    {
        public string BarItemName { get; set; }
        public static readonly DependencyProperty ContentProperty = DependencyProperty.Register(nameof(Content), typeof(object), typeof(BarItem));
        public static readonly DependencyProperty GlyphProperty = DependencyProperty.Register(nameof(Glyph), typeof(ImageSource), typeof(BarItem));
        public static readonly DependencyProperty KeyGestureProperty = DependencyProperty.Register(nameof(KeyGesture), typeof(System.Windows.Input.KeyGesture), typeof(BarItem));
        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(nameof(CommandParameter), typeof(object), typeof(BarItem));
        public static readonly DependencyProperty IsVisibleProperty = DependencyProperty.Register(nameof(IsVisible), typeof(bool), typeof(BarItem), new PropertyMetadata(true));

        public object Content { get => GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public ImageSource Glyph { get => (ImageSource)GetValue(GlyphProperty); set => SetValue(GlyphProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public GlyphSize GlyphSize { get; set; }
        public Thickness Padding { get; set; }
        public Brush Foreground { get; set; }
        public System.Windows.Input.ICommand Command { get; set; }
        public System.Windows.Input.KeyGesture KeyGesture { get => (System.Windows.Input.KeyGesture)GetValue(KeyGestureProperty); set => SetValue(KeyGestureProperty, value); }
        public BarItemDisplayMode BarItemDisplayMode { get; set; }

        public event ItemClickEventHandler ItemClick;

        /// <summary>Raised before the item's Command runs.</summary>
        public event ItemClickEventHandler BeforeCommandExecute;
    }

    public class BarButtonItem : BarItem
    {
        /// <summary>Whether the item's screen tip shows on hover; the stand-in shows none.</summary>
        public bool ShowScreenTip { get; set; }
    }

    /// <summary>A button with a drop-down part.</summary>
    public class BarSplitButtonItem : BarButtonItem
    {
        /// <summary>The drop-down part (a PopupMenu or other popup).</summary>
        public object PopupControl { get; set; }
    }

    public class BarItemSeparator : BarItem
    {
    }
}
