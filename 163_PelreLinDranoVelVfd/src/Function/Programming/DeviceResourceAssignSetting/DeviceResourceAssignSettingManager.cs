/*
 * Adds a project tree node that, when double-clicked, opens a modal window for editing an
 * allocation resource. InitialDeviceResourceAssignNode creates the node and wires the
 * double-click. SetAllocationResource stores the AllocationResourceManager that each opening of
 * the window passes to a new view model and view. The handler reads the field when the click
 * happens, so it must be set beforehand, and a later SetAllocationResource takes effect at the
 * next opening.
 */
using PelreLin.DranoVel.Programming.Compilation.Function.Allocation;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.IspProgramming.Project;
using System;
using System.Text;

namespace PelreLin.DranoVel.Vfd.Function.Programming.DeviceResourceAssignSetting
{
    /// <summary>
    /// 元件位置指定設定函式庫
    /// </summary>
    public class DeviceResourceAssignSettingManager : IDisposable
    {
        /// <summary>
        /// 暫存指定的元件編號
        /// </summary>
        AllocationResourceManager allocationResource = null;

        public DeviceResourceAssignSettingManager()
        {

        }

        /// <summary>
        /// 添加DoubleClick動作
        /// </summary>
        /// <param name="sourceNode">項目切換節點</param>
        public void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            // Assigns the handler rather than adding to it, so any earlier DoubleClick action on
            // this node is replaced.
            sourceNode.DoubleClick = this.OnShowDeviceResourceAssignSettingView;

        }

        /// <summary>
        /// 編譯時需要元件位置資訊
        /// </summary>
        /// <param name="allocationResource">元件位置資訊</param>
        public void SetAllocationResource(AllocationResourceManager allocationResource)
        {
            this.allocationResource = allocationResource;
        }

        /// <summary>
        /// 顯示指定元件編號視窗
        /// </summary>
        protected void OnShowDeviceResourceAssignSettingView()
        {
            try
            {
                
                // The same allocationResource object goes to the view model and to
                // SetSpinEditRange. Any exception from here until the dialog closes is caught
                // below and discarded, with nothing shown to the user.
                DeviceResourceAssignSettingViewModel viewModel = new DeviceResourceAssignSettingViewModel(allocationResource);
                DeviceResourceAssignSettingView view = new DeviceResourceAssignSettingView();
                view.DataContext = viewModel;
                view.SetSpinEditRange(allocationResource);

                PopupWindowView popupWindow = new PopupWindowView();
                popupWindow.Title = UIFrameworkManager.LanguageManager.GetString("DRA_TITLENAME");
                popupWindow.CustomContent = view;
                popupWindow.SizeToContent = System.Windows.SizeToContent.WidthAndHeight;
                popupWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                popupWindow.ShowIcon = false;
                popupWindow.ResizeMode = System.Windows.ResizeMode.NoResize;

                //------關閉時釋放資源
                viewModel.Confirmed += (s, e) =>
                {
                    // Confirmed and Cancel end the same way: dispose the view model, then close
                    // the window so ShowDialog returns. Setting view to null only clears the
                    // captured local.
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

                // Blocks until the window closes.
                popupWindow.ShowDialog();

            }
            catch (Exception) { }
        }

        /// <summary>
        ///  初始化節點
        /// </summary>
        /// <returns>指定元件編號節點</returns>
        public ITreeNodeItem InitialDeviceResourceAssignNode()
        {

            ITreeNodeItem deviceResourceAssignNode = TreeNodeItem.Create("DRAS",  @" /PelreLin.DranoVel.PI;component/Resources/Images/Network/ProductList/NWC_ Resource.ico", null, null, null);
            // This key is the same language-resource name used for the popup title.
            deviceResourceAssignNode.Key = "DRA_TITLENAME";
            AppendTreeNode(deviceResourceAssignNode);

            return deviceResourceAssignNode;
        }


        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                
                // Nothing is released here. The flag only turns a repeat call into a no-op, and
                // allocationResource is left as it was.
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        private bool disposedValue;

    }
    #endregion
}
