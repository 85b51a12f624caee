/*
 * Extends the diagram content item with three things. It carries its SFC kind, which the connector
 * rules read. It holds a popup menu that is registered as its context menu. It also has a flag
 * whose change copies the item's selection state into its view model.
 */
using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using DevExpress.Diagram.Core;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Diagram;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class SFCDiagramItem : DiagramContentItem
    {
        /// <summary>
        /// Registered without metadata, so the default is the enum's default value.
        /// </summary>
        public static readonly DependencyProperty ItemTypeProperty =
                                             DependencyProperty.Register("ItemType", typeof(ItemType), typeof(SFCDiagramItem), null);

        public ItemType ItemType
        {
            get { return (ItemType)GetValue(ItemTypeProperty); }
            set { SetValue(ItemTypeProperty, value); }
        }

        /// <summary>
        /// Declared as attached but read and written through the CustomerMenu instance wrapper.
        /// </summary>
        public static readonly DependencyProperty CustomerMenuProperty =
                DependencyProperty.RegisterAttached("CustomerMenu", typeof(DevExpress.Xpf.Bars.PopupMenu),
                typeof(SFCDiagramItem), new PropertyMetadata(OnMenuChanged));

        /// <summary>
        /// Registered under the name SFCIsSelectItem, which matches the wrapper property; the
        /// default is false.
        /// </summary>
        public static readonly DependencyProperty IsSelectItemProperty =
                DependencyProperty.Register("SFCIsSelectItem", typeof(bool),
                typeof(SFCDiagramItem), new PropertyMetadata(false, PropertyChanged));

        /// <summary>
        /// On any change, copies the item's diagram IsSelected state into an SFCItemViewModelBase
        /// DataContext. It copies IsSelected, not the flag's new value. Other objects or data
        /// contexts are ignored.
        /// </summary>
        private static void PropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            if (obj is IDiagramItem)
            {
                IDiagramItem diagramItem = obj as IDiagramItem;
                if (diagramItem.DataContext is SFCItemViewModelBase)
                {
                    (diagramItem.DataContext as SFCItemViewModelBase).IsSelectItem = diagramItem.IsSelected;
                }
            }
        }

        public bool SFCIsSelectItem
        {
            get { return (bool)GetValue(IsSelectItemProperty); }
            set { SetValue(IsSelectItemProperty, value); }
        }

        public PopupMenu CustomerMenu
        {
            get { return (PopupMenu)GetValue(CustomerMenuProperty); }
            set
            {
                SetValue(CustomerMenuProperty, value);
            }
        }

        /// <summary>
        /// Only a PopupMenu is set as the item's DevExpress context menu; null or any other value
        /// is ignored.
        /// </summary>
        private static void OnMenuChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue is DevExpress.Xpf.Bars.PopupMenu)
            {
                BarManager.SetDXContextMenu((UIElement)d, (DevExpress.Xpf.Bars.IPopupControl)e.NewValue);
            }
        }
    }
}
