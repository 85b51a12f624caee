// Stand-in for DevExpress Xpf.Docking: a dockable panel; activating a tab of a document group selects it.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Docking
{
    public class LayoutPanel : ContentControl
    {
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register(nameof(IsActive), typeof(bool), typeof(LayoutPanel), new PropertyMetadata(false, OnIsActiveChanged));

        public static readonly DependencyProperty IsSelectedItemProperty =
            DependencyProperty.Register(nameof(IsSelectedItem), typeof(bool), typeof(LayoutPanel), new PropertyMetadata(false, OnIsSelectedItemChanged));

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        public bool IsSelectedItem
        {
            get { return (bool)GetValue(IsSelectedItemProperty); }
            set { SetValue(IsSelectedItemProperty, value); }
        }

        /// <summary>What closing the panel does with it.</summary>
        public ClosingBehavior ClosingBehavior { get; set; }

        protected virtual void OnIsSelectedItemChanged()
        {
        }

        private static void OnIsActiveChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var panel = (LayoutPanel)d;
            if ((bool)e.NewValue)
            {
                (panel.Parent as DocumentGroup)?.SelectItem(panel);
            }
        }

        private static void OnIsSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((LayoutPanel)d).OnIsSelectedItemChanged();
        }
    }

    public enum ClosingBehavior
    {
        HideToClosedPanelsCollection
    }
}
