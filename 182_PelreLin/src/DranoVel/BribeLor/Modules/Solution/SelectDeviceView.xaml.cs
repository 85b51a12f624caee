/*
 * Hosts device selection for a project by building a SelectDeviceViewModel and re-raising its
 * Created and Canceled events as its own. When the device tree gets keyboard focus with nothing
 * selected, its first item is selected. Double-clicking a selected tree item raises DoubleClick if
 * it has subscribers; otherwise it calls the view model's OnDoubleClick.
 */
using PelreLin.DIAStudio.BribeLor.Modules.Solution;
using PelreLin.DranoVel.Project;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.BribeLor.Resources;
using DevExpress.Xpf.Grid;
using DevExpress.Xpf.Editors;
using PelreLin.DranoVel.UIFramework.Modules;
using System.Windows.Threading;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Product;

namespace PelreLin.DranoVel.BribeLor.Modules.Solution
{
    /// <summary>
    /// SelectDeviceView.xaml
    /// </summary>
    public partial class SelectDeviceView : UserControl
    {
        public SelectDeviceView(IProject project)
        {
            InitializeComponent();
            SelectDeviceViewModel vm = new SelectDeviceViewModel(project);
            this.DataContext = vm;
            vm.Created += SelectDeviceViewModel_Created;
            vm.Canceled += SelectDeviceViewModel_Canceled;
        }

        private void SelectDeviceViewModel_Canceled(object sender, EventArgs e)
        {
            // The sender passed on is the view model, not this view.
            Canceled?.Invoke(sender, e);
        }

        private void SelectDeviceViewModel_Created(object sender, EventArgs e)
        {
            Created?.Invoke(sender, e);
        }

        public event EventHandler Created;
        public event EventHandler Canceled;
        public event EventHandler DoubleClick;

        private void tvDevices_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            //forBopInput041 guide select device item when tab to control.
            if (this.tvDevices.SelectedItem == null && this.tvDevices.Items.Count > 0)
            {
                // ContainerFromItem returns null when the first item's container has not been
                // generated yet, in which case nothing is selected.
                TreeViewItem vti = this.tvDevices.ItemContainerGenerator.
                             ContainerFromItem((sender as TreeView).Items[0]) as TreeViewItem;
                if (vti != null)
                    vti.IsSelected = true;
            }
        }

        private void OnItemMouseDoubleClick(object sender, MouseEventArgs args)
        {
            if (!(sender is TreeViewItem)) return;
            TreeViewItem treeViewItem = sender as TreeViewItem;
            // An unselected item, such as an ancestor of the one clicked, ignores the
            // double-click.
            if (!treeViewItem.IsSelected)
                return;
            // A subscriber to DoubleClick takes precedence, and the view model's OnDoubleClick is
            // then skipped.
            if (DoubleClick != null)
            {
                DoubleClick(sender, new EventArgs());
                return;
            }
            (DataContext as SelectDeviceViewModel).OnDoubleClick();
        }



        /// <summary>
        /// Sets no validation error, so every entered value is accepted.
        /// </summary>
        private void TextEdit_Validate(object sender, DevExpress.Xpf.Editors.ValidationEventArgs e)
        {
        }
    }
}
