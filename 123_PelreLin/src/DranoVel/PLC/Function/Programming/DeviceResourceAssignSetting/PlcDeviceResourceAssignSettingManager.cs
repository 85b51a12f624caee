/*
 * Adds a device-resource-assignment node to a tree and opens a modal settings dialog when the node
 * is double-clicked. InitialDeviceResourceAssignNode builds the node and wires its DoubleClick,
 * and SetAllocationResource supplies the allocation manager that the dialog edits.
 * OnShowDeviceResourceAssignSettingView builds the view model, the view and the popup window
 * around that manager.
 */
using static PelreLin.DranoVel.UIFramework.UIFrameworkManager;
using PelreLin.DranoVel.IspProgramming.Project;
using PelreLin.DranoVel.Programming.Compilation.Function.Allocation;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using DevExpress.Xpf.Core;
using System;
using System.Windows;

namespace PelreLin.DranoVel.Plc.Function.Programming.DeviceResourceAssignSetting
{
    public class PlcDeviceResourceAssignSettingManager : IDisposable
    {
        /// <summary>
        /// Handed to each dialog's view model and used for its spin-edit ranges; it stays null
        /// until SetAllocationResource is called.
        /// </summary>
        AllocationResourceManager allocationResource = null;

        public PlcDeviceResourceAssignSettingManager()
        { }

        public void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            // Assignment replaces any handler already on the node rather than adding a second one.
            sourceNode.DoubleClick = OnShowDeviceResourceAssignSettingView;
        }

        public void SetAllocationResource(AllocationResourceManager allocationResource)
        {
            this.allocationResource = allocationResource;
        }

        protected void OnShowDeviceResourceAssignSettingView()
        {
            // Any exception while building or showing the dialog is discarded, so a failure here
            // shows nothing to the user.
            try
            {
                DeviceResourceAssignSettingViewModel viewModel = new DeviceResourceAssignSettingViewModel(allocationResource);
                DeviceResourceAssignSettingView view = new DeviceResourceAssignSettingView();
                view.DataContext = viewModel;

                // The spin-edit limits come from the same allocation manager that the view model
                // edits.
                view.SetSpinEditRange(allocationResource);

                PopupWindowView popupWindow = new PopupWindowView();
                popupWindow.Title = LanguageManager.GetString("DRA_TITLENAME");
                popupWindow.CustomContent = view;
                popupWindow.SizeToContent = SizeToContent.WidthAndHeight;
                popupWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                popupWindow.ShowIcon = false;
                popupWindow.ResizeMode = ResizeMode.NoResize;

                // Confirm and Cancel both dispose the view model and close the window, which lets
                // ShowDialog return.
                viewModel.Confirmed += (s, e) =>
                {
                    viewModel.Dispose();
                    view = null;
                    popupWindow.Close();
                };
                viewModel.Cancel += (s, e) =>
                {
                    viewModel.Dispose();
                    view = null;
                    popupWindow.Close();
                };

                popupWindow.ShowDialog();
            }
            catch (Exception)
            { }
        }

        public ITreeNodeItem InitialDeviceResourceAssignNode()
        {
            ITreeNodeItem node = TreeNodeItem.Create("DRAS", " /PelreLin.DIAStudio.PI;component/Resources/Images/Network/ProductList/NWC_ Resource.ico", null);
            // Uses the same resource key as the popup title.
            node.Key = "DRA_TITLENAME";
            AppendTreeNode(node);
            return node;
        }

        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Only a flag is set; later calls see it and do nothing.
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
