/*
 * Shows the IO-Link process-data address table (port, input/output address and length, process
 * data ID) above an embedded process-data panel. A nested controller builds the table's row list
 * either for every device of a module's master or for one device, and the UpdateFocus overloads
 * bind that list to the tree and pass the same focus on to the embedded panel. Only the master
 * form subscribes to master notifications, so each rebinding disposes the previous controller
 * first to detach its handlers. Tree events limit editing to the ProcessDataID cell, offering a
 * drop-down when the row has choices.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;

using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;

namespace Obledex.Diagram.AS.DeviceView.EditAreaPage.IOLink
{
    public partial class UserControl_ProcessData_Offline : UserControl
    {
        /// <summary>
        /// Holds the rows bound to the tree and, in master form, keeps them current from the
        /// master's update and device-change notifications until disposed.
        /// </summary>
        internal sealed class ViewController : IDisposable
        {
            private IOLinkMaster _iOLinkMaster;
            private IOLinkDeviceBase _iOLinkDevice;

            private ViewController(ModuleBase moduleBase)
            {
                // When the module has no master, the list is never created and stays null, so the
                // tree is bound to null.
                _iOLinkMaster = moduleBase.GetIOLinkMaster();
                if (_iOLinkMaster != null)
                {
                    AddressViewModelList = new BindingList<ViewModel_Address>();

                    _iOLinkMaster.ProcessDataUpdateNotify += UpdateViewModel;
                    _iOLinkMaster.DeviceChangedNotify += DeviceChanged;
                    // Rows are added in DeviceList order, and later updates find a row by
                    // PortIndex, so the device at list position n must have PortIndex n.
                    foreach (IOLinkDeviceBase iOLinkDevice in _iOLinkMaster.DeviceList)
                    {
                        ViewModel_Address viewModel = new ViewModel_Address(iOLinkDevice);
                        AddressViewModelList.Add(viewModel);
                    }
                }
            }

            /// <summary>
            /// Device form: a single row, no event subscription, so this controller never refreshes
            /// and its Dispose does nothing.
            /// </summary>
            private ViewController(IOLinkDeviceBase iOLinkDevice)
            {
                _iOLinkDevice = iOLinkDevice;
                ViewModel_Address viewModel = new ViewModel_Address(iOLinkDevice);
                AddressViewModelList = new BindingList<ViewModel_Address>()
                {
                     viewModel
                };
            }

            public BindingList<ViewModel_Address> AddressViewModelList { get; private set; }

            public static ViewController GetMasterViewController(ModuleBase moduleBase)
            {
                return new ViewController(moduleBase);
            }

            public static ViewController GetDeviceViewController(IOLinkDeviceBase iOLinkDevice)
            {
                return new ViewController(iOLinkDevice);
            }

            /// <summary>
            /// Only detaches from the master; the row list is left as is.
            /// </summary>
            public void Dispose()
            {
                if (_iOLinkMaster != null)
                {
                    _iOLinkMaster.ProcessDataUpdateNotify -= UpdateViewModel;
                    _iOLinkMaster.DeviceChangedNotify -= DeviceChanged;
                }
            }

            /// <summary>
            /// A process-data notification refreshes every row, not just changed ones.
            /// </summary>
            private void UpdateViewModel()
            {
                foreach (IOLinkDeviceBase iOLinkDevice in _iOLinkMaster.DeviceList)
                {
                    UpdateViewModel(iOLinkDevice);
                }
            }

            private void DeviceChanged(IOLinkDeviceBase iOLinkDeviceBase)
            {
                UpdateViewModel(iOLinkDeviceBase);
            }

            /// <summary>
            /// Replaces the row at the device's PortIndex in place; for example, a device on port 2
            /// updates the third row.
            /// </summary>
            private void UpdateViewModel(IOLinkDeviceBase iOLinkDevice)
            {
                _iOLinkDevice = iOLinkDevice;
                AddressViewModelList[iOLinkDevice.PortIndex].Update(iOLinkDevice);
            }
        }

        private UserControl_ProcessData _userControlProcess;

        /// <summary>
        /// One read-only editor shared by every ProcessDataID cell that has no choices.
        /// </summary>
        private RepositoryItemTextEdit _readOnlyTextEdit;

        private ViewController _viewController;

        public UserControl_ProcessData_Offline(IOLinkType iOLinkType)
        {
            this.InitializeComponent();
            _userControlProcess = new UserControl_ProcessData(iOLinkType)
            {
                Visible = true,
                Dock = DockStyle.Fill
            };
            groupControlPd.Controls.Add(_userControlProcess);
            _readOnlyTextEdit = new RepositoryItemTextEdit()
            {
                ReadOnly=true
            };
            // Node-based layout gives the address table row a fixed 60 logical units scaled to the
            // screen DPI and leaves the rest to the process-data group; other types keep the
            // resource layout.
            if (iOLinkType == IOLinkType.NodeBased)
            {
                tableLayoutPanel.RowStyles.Clear();
                tableLayoutPanel.RowStyles.Add(
                    new RowStyle(SizeType.Absolute, DPI.LogicalToDeviceUnits(60))
                );
                tableLayoutPanel.RowStyles.Add(
                    new RowStyle(SizeType.Percent, DPI.LogicalToDeviceUnits(100))
                );
            }
        }

        public void UpdateFocus(NodeInfoShell nodeInfoShell, ModuleBase moduleBase, Guid nodeId)
        {
            // Dispose before replacing, or the old controller would keep receiving master
            // notifications alongside the new one.
            if (_viewController != null)
            {
                _viewController.Dispose();
            }
            _viewController = ViewController.GetMasterViewController(moduleBase);
            this.treeListAddress.DataSource = _viewController.AddressViewModelList;
            this.treeListAddress.RefreshDataSource();

            _userControlProcess.UpdateFocus(nodeInfoShell, moduleBase, nodeId, false);
        }

        public void UpdateFocus(NodeInfoShell nodeInfoShell, ModuleBase moduleBase, Byte portIndex, Guid nodeId)
        {
            // For a port whose device lacks process data, nothing changes: the previous
            // controller, binding and panel focus stay.
            IOLinkDeviceBase iOLinkDeviceBase = moduleBase.GetIOLinkDeviceBase(portIndex);
            if (iOLinkDeviceBase is IIOLinkDeviceProcessData)
            {
                if (_viewController != null)
                {
                    _viewController.Dispose();
                }
                _viewController = ViewController.GetDeviceViewController(iOLinkDeviceBase);
                this.treeListAddress.DataSource = _viewController.AddressViewModelList;
                this.treeListAddress.RefreshDataSource();

                _userControlProcess.UpdateFocus(nodeInfoShell, moduleBase, portIndex, nodeId, false);
            }
        }

        private void TreeListAddress_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            ViewModel_Address viewModel = this.treeListAddress.GetDataRecordByNode(e.Node) as ViewModel_Address;
            if (viewModel == null)
            {
                return;
            }

            // Only the ProcessDataID column gets a custom editor; other columns use the default.
            if (e.Column.FieldName != "ProcessDataID")
            {
                return;
            }

            if (viewModel.ComboboxInfo.Any())
            {
                // A new combo box is built each time the cell asks for an editor, filled with that
                // row's choices and typing disabled, so only listed values can be picked.
                RepositoryItemComboBox comboBox = new RepositoryItemComboBox()
                {
                    ShowDropDown = ShowDropDown.SingleClick,
                    TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor
                };
                comboBox.Items.AddRange(viewModel.ComboboxInfo);
                comboBox.EditValueChanged += EditValueChanged;
                e.RepositoryItem = comboBox;
            }
            else
            {
                e.RepositoryItem = _readOnlyTextEdit;
            }
        }

        /// <summary>
        /// Posting and ending the edit writes a picked value into the row at once instead of when
        /// focus leaves the cell.
        /// </summary>
        private void EditValueChanged(object sender, EventArgs e)
        {
            this.treeListAddress.PostEditor();
            this.treeListAddress.EndCurrentEdit();
        }

        private void TreeListAddress_ShowingEditor(object sender, CancelEventArgs e)
        {
            // A missing row leaves the event's default unchanged.
            ViewModel_Address viewModel = this.treeListAddress.GetDataRecordByNode(this.treeListAddress.FocusedNode) as ViewModel_Address;
            if (viewModel == null)
            {
                return;
            }

            // The editor opens only on ProcessDataID of a row that is not read-only; every other
            // cell is display-only.
            if (!viewModel.IsReadOnly && this.treeListAddress.FocusedColumn.FieldName.Equals("ProcessDataID"))
            {
                e.Cancel = false;
            }
            else
            {
                e.Cancel = true;
            }
        }

        private void TreeListAddress_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            ViewModel_Address viewModel = this.treeListAddress.GetDataRecordByNode(e.Node) as ViewModel_Address;
            if (viewModel == null)
            {
                return;
            }

            if (e.Column.FieldName != "ProcessDataID")
            {
                return;
            }

            // Read-only rows get the no-edit background only when they carry an ID; an empty ID
            // keeps the normal background.
            if (viewModel.IsReadOnly && !viewModel.ProcessDataID.Equals(string.Empty))
            {
                e.Appearance.BackColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.CANNOT_EDIT_BACK;
            }
        }

        private void TreeListAddress_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            // Every cell of the focused row gets the selection color.
            if (e.Node.Focused)
            {
                e.Appearance.BackColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.SELECTED;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            // Detaches the controller from master notifications once the control itself is
            // disposed.
            _viewController?.Dispose();
        }
    }
}
