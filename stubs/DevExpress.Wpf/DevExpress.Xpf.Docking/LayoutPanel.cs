// Stand-in for DevExpress Xpf.Docking: a dockable panel; activating a tab of a document group selects it.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Docking
{
    public class LayoutPanel : BaseLayoutItem
    {
        public static readonly DependencyProperty IsSelectedItemProperty =
            DependencyProperty.Register(nameof(IsSelectedItem), typeof(bool), typeof(LayoutPanel), new PropertyMetadata(false, OnIsSelectedItemChanged));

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

        protected override void OnIsActiveChanged(bool isActive)
        {
            if (isActive)
            {
                (Parent as DocumentGroup)?.SelectItem(this);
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
