/*
 * Code-behind for the view that adds monitor items: it stores which tab to open, and once loaded
 * it passes that index to its AddMonitorItemViewModel data context and moves focus to the variable
 * tab or the register text box. Key handlers toggle check-box items in a list box and jump to the
 * search control on Ctrl+Alt+F. OnSelectTreeNode expands and selects a top-level tree item, using
 * the two depth-first visual-tree search helpers further down. The handlers that need the view
 * model do nothing when the DataContext is not an AddMonitorItemViewModel.
 */
using DevExpress.Xpf.Core;
using PelreLin.DranoVel.Programming.Monitor.Model;
using DevExpress.Xpf.Editors.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PelreLin.DranoVel.Programming.Monitor.GUI
{
    /// <summary>
    /// AddMonitorItemView.xaml 的交互逻辑
    /// </summary>
    public partial class AddMonitorItemView : UserControl
    {
        /// <summary>
        /// Tab to show on load: 0 focuses the variable tab, and any other value focuses the
        /// register text box.
        /// </summary>
        int tableIndex;
        public AddMonitorItemView(int tableIndex)
        {
            InitializeComponent();
            this.tableIndex = tableIndex;

            // The work waits for Loaded, so it uses the DataContext the control has when it is
            // loaded rather than at construction.
            this.Loaded += AddMonitorItemView_Loaded;
        }

        private void AddMonitorItemView_Loaded(object sender, RoutedEventArgs e)
        {
            var viewModel = DataContext as AddMonitorItemViewModel;
            if (viewModel == null)
                return;
            // The index is set before OnViewLoaded runs, so that call already sees the chosen tab.
            viewModel.TabSelectedIndex = tableIndex;
            viewModel.OnViewLoaded();
            if (tableIndex == 0)
            {
                VariableTabItem.Focus();
                return;
            }
            // Puts the caret after the first character, with nothing selected, before giving the
            // register box focus.
            regTextBox.SelectionStart = 1;
            regTextBox.SelectionLength = 0;
            regTextBox.Focus();
        }

        private void listBox_KeyDown(object sender, KeyEventArgs e)
        {
            var viewModel = DataContext as AddMonitorItemViewModel;
            if (viewModel == null)
                return;
            if (e.Key == Key.Return || e.Key == Key.Space)
            {
                // SelectedIndex is -1 when nothing is selected. The index is used directly in
                // CheckBoxItemList, so the list box rows must match that list in order.
                if (listBox.SelectedIndex >= 0)
                {
                    viewModel.CheckBoxItemList[listBox.SelectedIndex].IsSelected = !viewModel.CheckBoxItemList[listBox.SelectedIndex].IsSelected;
                }
            }
        }

        /// <summary>
        /// Moves the caret to the end of the text with an empty selection, then marks the event
        /// handled so it does not bubble further.
        /// </summary>
        private void SelectAllText(object sender, RoutedEventArgs e)
        {
            var tb = e.OriginalSource as TextBox;
            if (tb == null)
                return;
            tb.SelectionStart = tb.Text.Length;
            tb.SelectionLength = 0;
            e.Handled = true;
        }

        public void OnSelectTreeNode(VariableCollectionTreeNodeItem treeNode)
        {
            if (treeNode == null)
            {
                return;
            }

            TreeViewItem parentItem;
            // For a "Pou" node this takes the first tree item whose header has DataType "Pou". For
            // any other node it takes the first tree item in depth-first order. No other field of
            // treeNode is read.
            if (treeNode.DataType == "Pou")
                parentItem = FindVisualChildren<TreeViewItem>(TreeView).FirstOrDefault(x => (x.Header as VariableCollectionTreeNodeItem)?.DataType == "Pou");
            else 
                parentItem = FindVisualChildren<TreeViewItem>(TreeView).FirstOrDefault();
            if (parentItem != null && !parentItem.IsExpanded)
            {
                parentItem.SetValue(TreeViewItem.IsExpandedProperty, true);
            }

            if (parentItem != null && !parentItem.IsSelected)
            {
               parentItem.SetValue(TreeViewItem.IsSelectedProperty, true);
            }
            if (parentItem == null)
                return;
            // Applying the templates, and failing that running a layout pass, makes the expanded
            // item build its items host so its child rows exist in the visual tree.
            parentItem.ApplyTemplate();
           
            ItemsPresenter itemsPresenter = (ItemsPresenter)parentItem.Template.FindName("ItemsHost", parentItem);
            if (itemsPresenter != null)
            {
                itemsPresenter.ApplyTemplate();
            }
            else
            {
                itemsPresenter = FindVisualChild<ItemsPresenter>(parentItem);
                if (itemsPresenter == null)
                {
                    parentItem.UpdateLayout();
                    itemsPresenter = FindVisualChild<ItemsPresenter>(parentItem);
                }
            }
        }

        /// <summary>
        /// Searches depth-first, testing each child before its own subtree. It returns the first
        /// match, or null when there is none.
        /// </summary>
        private T FindVisualChild<T>(Visual visual) where T : Visual
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(visual); i++)
            {
                Visual child = (Visual)VisualTreeHelper.GetChild(visual, i);
                if (child != null)
                {
                    T correctlyTyped = child as T;
                    if (correctlyTyped != null)
                    {
                        return correctlyTyped;
                    }

                    T descendent = FindVisualChild<T>(child);
                    if (descendent != null)
                    {
                        return descendent;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Lazily yields every descendant of type T in depth-first pre-order. Matches are also
        /// searched inside, so child TreeViewItems follow their parent. A null root yields nothing.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null)
            {
                yield break;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var ithChild = VisualTreeHelper.GetChild(depObj, i);
                if (ithChild == null) continue;
                if (ithChild is T t)
                {
                    yield return t;
                }

                foreach (var childOfChild in FindVisualChildren<T>(ithChild))
                {
                    yield return childOfChild;
                }
            }
        }

        /// <summary>
        /// The shortcut is caught on the tunnelling Preview event, before controls inside the tab
        /// see it. Focus is cleared first and then given to the search control.
        /// </summary>
        private void VariableTabItem_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.F && ModifierKeysHelper.IsCtrlPressed(ModifierKeysHelper.GetKeyboardModifiers(e)) && ModifierKeysHelper.IsAltPressed(ModifierKeysHelper.GetKeyboardModifiers(e)))
            {
                Keyboard.ClearFocus();
                searchcontrol.Focus();
            }
        }
    }
}
