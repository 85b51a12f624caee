// Stand-in for WPF's tree view and its templates (PresentationFramework), at run time under Mono only:
// the view a tree view model (the programming node's DIATreeView) makes of itself. Nothing is drawn;
// the bindings and the template are kept as they are set.
namespace System.Windows
{
    public class FrameworkTemplate
    {
        public FrameworkElementFactory VisualTree { get; set; }
    }

    public class DataTemplate : FrameworkTemplate
    {
    }

    public class HierarchicalDataTemplate : DataTemplate
    {
        public Data.BindingBase ItemsSource { get; set; }
    }

    public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs
    {
        public RoutedPropertyChangedEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; }

        public T NewValue { get; }
    }

    public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);

    public partial class FrameworkElement
    {
        /// <summary>The bindings set on the element, by property.</summary>
        public Collections.Generic.Dictionary<DependencyProperty, Data.BindingBase> Bindings { get; } = new Collections.Generic.Dictionary<DependencyProperty, Data.BindingBase>();

        public Data.BindingExpressionBase SetBinding(DependencyProperty dp, Data.BindingBase binding)
        {
            Bindings[dp] = binding;
            return new Data.BindingExpressionBase();
        }
    }

    public partial class FrameworkElementFactory
    {
        public void SetBinding(DependencyProperty dp, Data.BindingBase binding) => Values[dp] = binding;
    }
}

namespace System.Windows.Controls
{
    public partial class ItemsControl
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(nameof(ItemsSource), typeof(Collections.IEnumerable), typeof(ItemsControl));

        public DataTemplate ItemTemplate { get; set; }
    }

    public partial class TextBlock
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string), typeof(TextBlock));
    }

    public class TreeView : ItemsControl
    {
        /// <summary>Raised when an item is selected (by no input under Mono).</summary>
        public event RoutedPropertyChangedEventHandler<object> SelectedItemChanged;
    }
}

namespace System.Windows.Data
{
    public class BindingBase
    {
    }

    public class Binding : BindingBase
    {
        public Binding()
        {
        }

        public Binding(string path)
        {
            Path = new PropertyPath(path);
        }

        public PropertyPath Path { get; set; }
    }

    public class BindingExpressionBase
    {
    }
}

namespace System.Windows
{
    public sealed class PropertyPath
    {
        public PropertyPath(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }
}
