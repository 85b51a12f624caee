/*
 * Runs an EtherCAT scan, shows the scanned slaves and their modules in a read-only tree, and on
 * confirmation rebuilds the network from the scan. The Scan button opens a progress dialog on the
 * network's communication object, and its result goes to the nested ViewController. The controller
 * fixes up alias addresses, fills the list the tree is bound to, and writes status text to the
 * memo through a callback. The OK button asks the controller to validate the scan and rewrite the
 * network. Notify_CloseForm is raised on Cancel, or when that rewrite succeeds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Extensions;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using SolsaVel.Common.Communication;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;
using SolsaVel.Network.EtherCAT;
using SolsaVel.Network.EtherCAT.Communication;
using SolsaVel.ProjectFile.V0008;

namespace Obledex.Diagram.ECAT.NetworkView.Forms
{
    public partial class UserControl_DiaScan : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// The same network object supplies the communication channel for scanning and is the
        /// target that PutDeviceToNetwork clears and rebuilds.
        /// </summary>
        readonly SolsaVel.Network.EtherCAT.Network _network;
        /// <summary>
        /// Created in Init and kept for the life of the control, so ScannedDevices, which the tree
        /// is bound to, is one shared instance across scans.
        /// </summary>
        ViewController _viewController;

        /// <summary>
        /// 常數，代表Master的Serial ID
        /// </summary>
        private static readonly uint AH_MASTER_SLAVE_ID = uint.MaxValue;

        /// <summary>
        /// 建構子
        /// </summary>
        /// <param name="network"></param>
        public UserControl_DiaScan(SolsaVel.Network.EtherCAT.Network network)
        {
            this.InitializeComponent();
            this._network = network;
            // Init must run after _network is assigned, because it passes the network to the
            // ViewController constructor.
            this.Init();
        }

        /// <summary>
        /// 關閉事件
        /// </summary>
        public event Action? Notify_CloseForm;

        #region FormEvent

        /// <summary>
        /// 點擊掃描按鈕事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SimpleButtonScan_Click(object? sender, EventArgs e)
        {
            // Emptying the bound list first means that if the user cancels the progress dialog,
            // the tree shows nothing instead of the previous scan, matching the disabled OK
            // button.
            this._viewController.ScannedDevices.Clear();
            // The scan itself runs inside the modal dialog, and its result is read only when the
            // dialog closes with OK.
            var scanProgressDialog = new Form_DiaProgress(this._network.EtherCATCommunication);
            var dialogResult = scanProgressDialog.ShowDialog();
            if (dialogResult == DialogResult.OK)
            {
                MyResult<IEnumerable<Scan_VM>> scanResult = scanProgressDialog.GetResult();
                this._viewController.InitViewModel(scanResult);
                // The data source is the same list instance every time; reassigning it makes the
                // tree show the refilled contents.
                this.myRestrictTreeListTask.DataSource = this._viewController.ScannedDevices;

                // A successful scan enables OK even if it found no devices, devices without ESI,
                // or wiring problems; PutDeviceToNetwork checks all of these again when OK is
                // clicked.
                if (scanResult.Result)
                {
                    this.simpleButtonOk.Enabled = true;
                }
                else
                {
                    this.simpleButtonOk.Enabled = false;
                }
                
            }
            else
            {
                this.simpleButtonOk.Enabled = false;
                // Passing false replaces any earlier memo text instead of appending to it.
                this.UpdateInformationDispaly(Language.ScanCancel, false);
            }

            // Forms shown with ShowDialog are not disposed on close, so the dialog is disposed
            // here after its result has been read.
            scanProgressDialog.Dispose();
        }

        /// <summary>
        /// 取消按鈕點擊事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SimpleButtonCancel_Click(object? sender, EventArgs e)
        {
            // The host must subscribe to Notify_CloseForm before this can be clicked; the
            // null-forgiving operator only silences the compiler, and with no subscriber the call
            // throws.
            this.Notify_CloseForm!.Invoke();
        }

        /// <summary>
        /// 確定按鈕點擊事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SimpleButtonOk_Click(object? sender, EventArgs e)
        {
            // On false the controller has already shown why (or the user answered No), and the
            // control stays open so the user can scan again or cancel.
            bool result = this._viewController.ImplementResult();
            if (result)
            {
                this.Notify_CloseForm!.Invoke();
            }
        }
        #endregion FormEvent

        #region AdvancedMethodOrAction

        /// <summary>
        /// 初始化設定
        /// </summary>
        private void Init()
        {
            // Initialization is forced before the columns are fitted and the menu options set, so
            // these settings take effect before any data is bound.
            this.myRestrictTreeListTask.ForceInitialize();
            this.myRestrictTreeListTask.BestFitColumns();
            this.myRestrictTreeListTask.OptionsMenu.EnableNodeMenu = true;
            this.myRestrictTreeListTask.OptionsMenu.ShowExpandCollapseItems = true;
            // Each Scan_VM's Modules collection becomes its child nodes, so module rows appear in
            // the same tree. This is why CustomNodeCellEdit has to tell module rows apart from
            // device rows.
            this.myRestrictTreeListTask.ChildListFieldName = "Modules";

            // UpdateInformationDispaly becomes the controller's showInfo callback, so every scan
            // and validation message ends up in the memo.
            this._viewController = new ViewController(this._network, this.UpdateInformationDispaly);
            // OK stays disabled until a scan completes successfully.
            this.simpleButtonOk.Enabled = false;

        }

        /// <summary>
        /// 設定treeList的Cell相關事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyRestrictTreeListTask_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            // Module rows share the device columns, but they have no alias of their own. Their
            // AliasAddr cell gets a read-only editor that displays an empty string, so the
            // module's value is not shown there.
            if (this.myRestrictTreeListTask.GetDataRecordByNode(e.Node) is Scan_VM_Module && e.Column.FieldName == "AliasAddr")
            {
                var e3 = new RepositoryItemTextEdit
                {
                    ReadOnly = true
                };
                e3.CustomDisplayText += (s, ee) => ee.DisplayText = string.Empty;
                e.RepositoryItem = e3;
            }
        }

        /// <summary>
        /// 設定treeList的Cell相關事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MyRestrictTreeListTask_ShowingEditor(object? sender, CancelEventArgs e)
        {
            // Every editor is cancelled, so no cell can be edited, on top of the tree's read-only
            // option.
            e.Cancel = true;
        }

        /// <summary>
        /// 更新資訊顯示窗口資訊
        /// </summary>
        /// <param name="text"></param>
        /// <param name="isAppend"></param>
        private void UpdateInformationDispaly(string text, bool isAppend)
        {
            // Appending adds no separator; callers put Environment.NewLine into the text
            // themselves when they need line breaks.
            if (isAppend)
            {
                this.memoEditInformation.Text += text;
            }
            else
            {
                this.memoEditInformation.Text = text;
            }
        }
        #endregion AdvancedMethodOrAction

        #region ViewController
        /// <summary>
        /// Holds the scanned devices and all the logic that checks them and writes them into the
        /// network. It reports to the user only through the showInfo callback and message boxes.
        /// </summary>
        private class ViewController
        {
            private readonly SolsaVel.Network.EtherCAT.Network _network;
            private Action<string, bool> _showInfo;
            public ViewController(SolsaVel.Network.EtherCAT.Network network, Action<string, bool> showInfo)
            {
                this._network = network;
                // Assigned only here and never replaced, so the tree can stay bound to this one
                // instance.
                this.ScannedDevices = new BindingListEx<Scan_VM>();
                this._showInfo = showInfo;

            }

            public BindingListEx<Scan_VM> ScannedDevices { get; private set; }

            /// <summary>
            /// 將掃描結果包裝成顯示陣列
            /// </summary>
            /// <param name="scanResult"></param>
            public void InitViewModel(MyResult<IEnumerable<Scan_VM>> scanResult)
            {
                this.ScannedDevices.Clear();
                // Clearing the memo first means each InitViewModel call starts a fresh message
                // log; later messages either replace it (false) or add to it (true).
                this._showInfo(string.Empty, false);

                // A failed scan leaves the list empty and stops before any alias work. The error
                // text replaces the memo, and UnknownError is used when the result carries no
                // message.
                if (scanResult.Result == false)
                {
                    if (!string.IsNullOrEmpty(scanResult.ErrorMessage))
                    {
                        this._showInfo(scanResult.ErrorMessage + Environment.NewLine, false);
                    }
                    else
                    {
                        this._showInfo(Message.UnknownError + Environment.NewLine, false);
                    }
                    return;
                }

                // A null ReturnValue on a successful result leaves the list empty, which leads to
                // the no-device message below.
                var scanResults = scanResult.ReturnValue!;
                var sortedDevices = new BindingListEx<Scan_VM>();
                if (scanResults is not null)
                {
                    foreach (var device in scanResults)
                    {
                        sortedDevices.Add(device);
                    }

                    // An alias of 0 is treated as unset and becomes 1 before duplicates are
                    // resolved. So three devices that all report 0 start this step as 1, 1, 1.
                    foreach (var deviceWithoutAlias in sortedDevices.Where(x => x.AliasAddr == 0))
                    {
                        deviceWithoutAlias.AliasAddr = 1;
                    }

                    // Duplicates are resolved from the last device toward the first, so the
                    // earliest device keeps its alias and later ones get the current maximum plus
                    // one. For 1, 1, 1: the third becomes 2, the second becomes 3, and the first
                    // stays 1, giving 1, 3, 2.
                    var reversedList = sortedDevices.Reverse();
                    foreach (var scanData in reversedList)
                    {
                        if (sortedDevices.Any(x => x != scanData && x.AliasAddr == scanData.AliasAddr))
                        {
                            scanData.AliasAddr = (ushort)(sortedDevices.Max(x => x.AliasAddr) + 1);
                        }
                    }
                }

                // Devices are added to the existing bound list rather than assigning a new list,
                // because the tree and the rest of the controller share this instance.
                sortedDevices.ForEach(x => this.ScannedDevices.Add(x));



                // From here on, every message is appended, so a warning and the final finished
                // message can appear together.
                if (!this.ScannedDevices.Any())
                {
                    this._showInfo(Language.ScanNoDevice + Environment.NewLine, false);
                    return;
                }

                // A missing ESI file is reported but does not stop the scan; PutDeviceToNetwork
                // later refuses to apply such a result.
                var infoEsiDeviceNotSet = this.LogNoEsiDevice();
                if (!string.IsNullOrEmpty(infoEsiDeviceNotSet))
                {
                    this._showInfo(Message.CannotRestoreECATAndRetryCommunication + infoEsiDeviceNotSet + Environment.NewLine, true);
                }

                // Wiring problems are appended as one line per faulty pair.
                var infoConnectToWrongPort = this.LogConnectToWrongPortDevice();
                if (!string.IsNullOrEmpty(infoConnectToWrongPort))
                {
                    this._showInfo(infoConnectToWrongPort, true);
                }

                // The finished message is appended whenever at least one device was found, even
                // after warnings.
                this._showInfo(string.Format(Common.TaskFinished_Format_WithoutColon, UserInterface.Scan), true);
            }


            /// <summary>
            /// 將掃描結果更新至EcatNetwork
            /// </summary>
            public bool ImplementResult()
            {
                bool result = this.PutDeviceToNetwork();
                return result;
            }

            /// <summary>
            /// 將連線有問題的slave資訊Log下來
            /// </summary>
            /// <returns></returns>
            private string LogConnectToWrongPortDevice()
            {
                var errorConnectSlaves = new List<Tuple<Scan_VM, Scan_VM>>();
                // The first slave is the device whose port A points at the master. If no device
                // does, the wiring check is skipped here and nothing is reported, although
                // PutDeviceToNetwork rejects that case.
                var firstSlave = this.ScannedDevices.FirstOrDefault(x => x.PortSlave_A == AH_MASTER_SLAVE_ID);
                bool connectIsCorrect = firstSlave is null || this.CheckNetworkConnectRule(firstSlave, ref errorConnectSlaves);
                if (!connectIsCorrect)
                {
                    string infoWrongPortDevice = string.Empty;
                    foreach (var error in errorConnectSlaves)
                    {
                        var slavePrevious = error.Item1;
                        var slaveCurrent = error.Item2;
                        // Each line names the upstream slave by SlaveId and name, and the wrongly
                        // connected slave by name only.
                        infoWrongPortDevice += string.Format(Language.WiringError, slavePrevious.SlaveId, slavePrevious.DeviceName, slaveCurrent.DeviceName);
                        infoWrongPortDevice += Environment.NewLine;
                    }

                    return infoWrongPortDevice;
                }

                return string.Empty;
            }

            /// <summary>
            /// 將連線上僅模式資訊但是無ESI檔的Slave和Module Log下來
            /// </summary>
            /// <returns></returns>
            private string LogNoEsiDevice()
            {
                var infoEsiDeviceNotSet = string.Empty;
                // Devices are deduplicated by vendor, product and revision, and modules by their
                // parent's identity plus ModuleIdent. So ten identical drives without ESI produce
                // a single line.
                var deviceSN = new List<(uint, uint, uint)>();
                var moduleSN = new List<(uint, uint, uint, uint)>();
                foreach (var device in this.ScannedDevices)
                {
                    if (!device.HasEsiFile && !deviceSN.Any(x => x.Item1 == device.VendorId && x.Item2 == device.ProductCode && x.Item3 == device.RevisionNo))
                    {
                        deviceSN.Add((device.VendorId, device.ProductCode, device.RevisionNo));
                        // Values are printed in uppercase hex without padding, so a vendor ID of
                        // 255 appears as 0xFF.
                        infoEsiDeviceNotSet += Environment.NewLine + string.Format(Message.ESIIdentifications, "0x" + device.VendorId.ToString("X"), "0x" + device.ProductCode.ToString("X"), "0x" + device.RevisionNo.ToString("X"));
                    }

                    foreach (var module in device.Modules)
                    {
                        if (!module.HasEsiFile && !moduleSN.Any(x => x.Item1 == device.VendorId && x.Item2 == device.ProductCode && x.Item3 == device.RevisionNo && x.Item4 == module.ModuleIdent))
                        {
                            moduleSN.Add((device.VendorId, device.ProductCode, device.RevisionNo, module.ModuleIdent));
                            infoEsiDeviceNotSet += Environment.NewLine + string.Format(Message.ESIModuleIdentifications, "0x" + device.VendorId.ToString("X"), "0x" + device.ProductCode.ToString("X"), "0x" + device.RevisionNo.ToString("X"), "0x" + module.ModuleIdent.ToString("X"));
                        }
                    }
                }

                return infoEsiDeviceNotSet;
            }

            /// <summary>
            /// 檢查device的port之間的連線是否規矩，是否有錯誤連線
            /// </summary>
            /// <param name="previousScanInfo"></param>
            /// <param name="errorConnectSlaves"></param>
            /// <returns></returns>
            private bool CheckNetworkConnectRule(Scan_VM previousScanInfo, ref List<Tuple<Scan_VM, Scan_VM>> errorConnectSlaves)
            {
                // Candidate children are all devices whose port A points back at this slave. Only
                // those that this slave also names on port B, C or D count as correctly wired.
                var connectedSlaves = this.ScannedDevices.ToList().FindAll(x => x.PortSlave_A == previousScanInfo.SlaveId).ToList();
                var connectedSlaveB = connectedSlaves.FirstOrDefault(y => y.SlaveId == previousScanInfo.PortSlave_B);
                var connectedSlaveC = connectedSlaves.FirstOrDefault(y => y.SlaveId == previousScanInfo.PortSlave_C);
                var connectedSlaveD = connectedSlaves.FirstOrDefault(y => y.SlaveId == previousScanInfo.PortSlave_D);

                // Removing the three matched children leaves only devices that claim this slave as
                // upstream but are not on any of its ports; each of those is recorded as an error.
                // A null match removes nothing.
                connectedSlaves.Remove(connectedSlaveB!);
                connectedSlaves.Remove(connectedSlaveC!);
                connectedSlaves.Remove(connectedSlaveD!);
                foreach (var slaveUnknownPort in connectedSlaves)
                {
                    errorConnectSlaves.Add(new Tuple<Scan_VM, Scan_VM>(previousScanInfo, slaveUnknownPort));
                }

                // A device that links to this slave through its own B, C or D port is wired
                // backwards, unless it is this slave's upstream neighbour. Only the first such
                // device per port is recorded.
                var connectedSlaveBSlave = this.ScannedDevices.FirstOrDefault(y => y.PortSlave_B == previousScanInfo.SlaveId && previousScanInfo.PortSlave_A != y.SlaveId);
                var connectedSlaveCSlave = this.ScannedDevices.FirstOrDefault(y => y.PortSlave_C == previousScanInfo.SlaveId && previousScanInfo.PortSlave_A != y.SlaveId);
                var connectedSlaveDSlave = this.ScannedDevices.FirstOrDefault(y => y.PortSlave_D == previousScanInfo.SlaveId && previousScanInfo.PortSlave_A != y.SlaveId);
                if (connectedSlaveBSlave is not null)
                {
                    errorConnectSlaves.Add(new Tuple<Scan_VM, Scan_VM>(previousScanInfo, connectedSlaveBSlave));
                }

                if (connectedSlaveCSlave is not null)
                {
                    errorConnectSlaves.Add(new Tuple<Scan_VM, Scan_VM>(previousScanInfo, connectedSlaveCSlave));
                }

                if (connectedSlaveDSlave is not null)
                {
                    errorConnectSlaves.Add(new Tuple<Scan_VM, Scan_VM>(previousScanInfo, connectedSlaveDSlave));
                }


                // The walk is depth-first in port order B, C, D and shares one error list. The
                // returned value therefore reflects every error found so far in the whole
                // traversal, not only in this subtree.
                if (connectedSlaveB is not null)
                {
                    this.CheckNetworkConnectRule(connectedSlaveB, ref errorConnectSlaves);
                }

                if (connectedSlaveC is not null)
                {
                    this.CheckNetworkConnectRule(connectedSlaveC, ref errorConnectSlaves);
                }

                if (connectedSlaveD is not null)
                {
                    this.CheckNetworkConnectRule(connectedSlaveD, ref errorConnectSlaves);
                }

                return !errorConnectSlaves.Any();
            }


            /// <summary>
            /// 將掃描的Device資訊放入Ethernet網路中
            /// </summary>
            /// <returns></returns>
            private bool PutDeviceToNetwork()
            {
                // An empty scan counts as success without touching the network, so clicking OK
                // simply closes the form.
                if (!this.ScannedDevices.Any())
                {
                    return true;
                }

                // Any alias used by more than one device blocks the update, because slaves and
                // their upstream nodes are later found by alias.
                var hasSameAliasAddr = this.ScannedDevices.GroupBy(x => x.AliasAddr).Any(x => x.Count() > 1);

                if (hasSameAliasAddr)
                {
                    MyRestrictMessageBox.ShowDialog(Language.StationConflict, Language.Warning, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    return false;
                }


                // A single device or module without an ESI file aborts the update before anything
                // is changed.
                foreach (var scanInfo in this.ScannedDevices)
                {
                    if (!scanInfo.HasEsiFile)
                    {
                        MyRestrictMessageBox.ShowDialog(Language.SomeDeviceDoNotHaveEsi, Language.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                        return false;
                    }

                    foreach (var module in scanInfo.Modules)
                    {
                        if (!module.HasEsiFile)
                        {
                            MyRestrictMessageBox.ShowDialog(Language.SomeDeviceDoNotHaveEsi, Language.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                            return false;
                        }
                    }
                }


                // Unlike the logging path, a missing first slave is an error here, because the
                // rebuild starts from it.
                var firstSlave = this.ScannedDevices.FirstOrDefault(x => x.PortSlave_A == AH_MASTER_SLAVE_ID);
                if (firstSlave is null)
                {
                    MyRestrictMessageBox.ShowDialog(Language.NotFoundFirstSlave, Language.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    return false;
                }

                var errorConnectSlaves = new List<Tuple<Scan_VM, Scan_VM>>();
                // This runs the same traversal as the wiring log, with a fresh error list.
                bool connectIsCorrect = this.CheckNetworkConnectRule(firstSlave, ref errorConnectSlaves);
                if (!connectIsCorrect)
                {
                    MyRestrictMessageBox.ShowDialog(Language.DevicesWiringError, Language.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    return false;
                }

                // The old network is untouched until the user confirms here.
                var dialogResult = MyRestrictMessageBox.ShowDialog(Language.ReplaceNetwork, UserInterface.Scan, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (dialogResult == DialogResult.No)
                {
                    return false;
                }

                #region 清空原本的Network網路
                // Listeners are told the network is entering edit state before it is cleared.
                this._network.StateChanged?.Invoke(SolsaVel.Network.EtherCAT.Network.StateType.Edit);
                // The current slaves hanging from the master's port B are collected before Clear,
                // so AddFromScanInfo can reuse them by position.
                var oldSlaves = this._network.GetAllSlaveConnectedToSpecificPort(this._network.MasterNode!.PortB, 0);
                this._network.Clear();
                #endregion 清空原本的Network網路

                // The first slave goes on the master's port B, and then its subtree is added; the
                // && skips the subtree if the first insertion fails.
                var isAddedSlave = this.AddFromScanInfo(firstSlave, Port.B, oldSlaves)
                                   && this.ScanInfoIntoEcatNetwork(firstSlave, oldSlaves);

                if (!isAddedSlave)
                {
                    // By now the old network has been cleared, so a false return leaves only the
                    // slaves added before the failure.
                    MyRestrictMessageBox.ShowDialog(Language.ErrorOccur, Language.Error, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    return false;
                }

                // Modules are placed only after every slave exists, and each slave is found by an
                // alias address equal to its scanned alias (a reused slave keeps its station address).
                foreach (var scanInfo in this.ScannedDevices)
                {
                    var device = this._network.Slaves.FirstOrDefault(x => x.Information.AliasAddress == scanInfo.AliasAddr);
                    foreach (var module in scanInfo.Modules)
                    {
                        device!.AddModuleToSlot((uint)module.SlotIndex, module.ModuleIdent);
                    }

                }

                return true;
            }

            /// <summary>
            /// 遍歷DevicesScanInfo，將Device資訊放進Ethernet網路中
            /// </summary>
            /// <param name="previousScanInfo"></param>
            /// <param name="oldSlaves">原本的Slave裝置</param>
            /// <returns></returns>
            private bool ScanInfoIntoEcatNetwork(Scan_VM previousScanInfo, List<NodeInfo_ECAT_DeviceBase> oldSlaves)
            {
                // This follows the same B, C, D depth-first order as CheckNetworkConnectRule. That
                // order decides how many slaves exist when each one is inserted, which is what
                // AddFromScanInfo uses to pair it with an old slave.
                var slaveB = this.ScannedDevices.ToList().FindAll(x => x.PortSlave_A == previousScanInfo.SlaveId).ToList();
                var connectedSlaveB = slaveB.FirstOrDefault(y => y.SlaveId == previousScanInfo.PortSlave_B);
                var connectedSlaveC = slaveB.FirstOrDefault(y => y.SlaveId == previousScanInfo.PortSlave_C);
                var connectedSlaveD = slaveB.FirstOrDefault(y => y.SlaveId == previousScanInfo.PortSlave_D);

                bool isAddedSlave = true;
                // Each branch stops the whole rebuild at the first failed insertion, whether it
                // happens in this slave or deeper in its subtree.
                if (connectedSlaveB is not null)
                {
                    isAddedSlave = this.AddFromScanInfo(connectedSlaveB, Port.B, oldSlaves);

                    if (!isAddedSlave)
                    {
                        return false;
                    }

                    if (!this.ScanInfoIntoEcatNetwork(connectedSlaveB, oldSlaves))
                    {
                        return false;
                    }
                }


                if (connectedSlaveC is not null)
                {
                    isAddedSlave = this.AddFromScanInfo(connectedSlaveC, Port.C, oldSlaves);

                    if (!isAddedSlave)
                    {
                        return false;
                    }

                    if (!this.ScanInfoIntoEcatNetwork(connectedSlaveC, oldSlaves))
                    {
                        return false;
                    }
                }

                if (connectedSlaveD is not null)
                {
                    isAddedSlave = this.AddFromScanInfo(connectedSlaveD, Port.D, oldSlaves);

                    if (!isAddedSlave)
                    {
                        return false;
                    }

                    isAddedSlave = this.ScanInfoIntoEcatNetwork(connectedSlaveD, oldSlaves);
                }

                return isAddedSlave;
            }



            /// <summary>
            /// 將Slave Info連線到Network中
            /// </summary>
            /// <param name="connectedScanInfo"></param>
            /// <param name="port"></param>
            /// <param name="oldSlaves">原本的Slave裝置</param>
            private bool AddFromScanInfo(Scan_VM connectedScanInfo, Port port, List<NodeInfo_ECAT_DeviceBase> oldSlaves)
            {
                // Only vendor, product and revision identify the device, both when comparing it
                // with an old slave and when looking up its ESI entry.
                var esiDevice = new EsiDevice
                {
                    VendorId = connectedScanInfo.VendorId,
                    ProductCode = connectedScanInfo.ProductCode,
                    RevisionNo = connectedScanInfo.RevisionNo,
                };

                // The upstream node must already be in the network. The depth-first insertion
                // order guarantees this, because a parent is always added before its children.
                var previousNodeId = GetPreviousNodeId();

                var previousNode = this._network.Nodes.OfType<NodeInfo_ECAT_Base>().FirstOrDefault(x => x.Id == previousNodeId);

                // The k-th slave being added, where k is the current slave count, is compared with
                // old slave k. For example, with 2 slaves already present and 5 old slaves, it is
                // compared with oldSlaves[2]; with only 2 old slaves, 3 <= 2 fails and no reuse
                // happens.
                bool isSameAsOldSlave = this._network.Slaves.Count + 1 <= oldSlaves.Count && esiDevice.Equals(oldSlaves[this._network.Slaves.Count].DeviceInfo.EsiDevice);

                // If the previous node's port already leads to a sub-device node, that node is
                // kept and only its addresses are updated.
                if (previousNode is not null && previousNode.Ports.FirstOrDefault(x => x.Port == port)!.ConnectTo is not null && previousNode.Ports.FirstOrDefault(x => x.Port == port)!.ConnectTo!.Node is NodeInfo_ECAT_SubDevice)
                {
                    var seletedPort = previousNode.Ports.FirstOrDefault(x => x.Port == port);
                    // A matching old slave keeps its station address and only takes the scanned
                    // alias. Any other node gets both its station and alias addresses set to the
                    // scanned alias.
                    if (isSameAsOldSlave)
                    {
                        if (seletedPort!.ConnectTo!.Node is NodeInfo_ECAT_DeviceBase device)
                            device.Information.AliasAddress = (uint)connectedScanInfo.AliasAddr;

                        return true;
                    }

                    var seletedDevice = seletedPort!.ConnectTo!.Node as NodeInfo_ECAT_DeviceBase;
                    seletedDevice!.Information.StationAddress = (uint)connectedScanInfo.AliasAddr;
                    seletedDevice.Information.AliasAddress = (uint)connectedScanInfo.AliasAddr;

                    return true;
                }
                else
                {
                    if (isSameAsOldSlave)
                    {
                        // The old slave object is inserted again, keeping its own configuration
                        // and station address, and only its alias is set to the scanned one.
                        var oldSlave = oldSlaves[this._network.Slaves.Count] as NodeInfo_ECAT_Device;
                        var result = this._network.InsertSlave(oldSlave!, previousNode!, port);
                        if (result.Result)
                        {
                            var slave = this._network.Slaves.FirstOrDefault(x => x.Id == result.ReturnValue);
                            slave!.Information.AliasAddress = (uint)connectedScanInfo.AliasAddr;
                        }
                        return result.Result;
                    }
                    else
                    {
                        // For a new slave, the ESI device ID is looked up from the scanned
                        // identity, and the slave's station and alias addresses both become the
                        // scanned alias.
                        var esiId = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.ESI, esiDevice).ReturnValue;
                        var result = this._network.InsertSlave(previousNodeId, esiId, port);
                        if (result.Result)
                        {
                            var slave = this._network.Slaves.FirstOrDefault(x => x.Id == result.ReturnValue);
                            slave!.Information.StationAddress = (uint)connectedScanInfo.AliasAddr;
                            slave.Information.AliasAddress = (uint)connectedScanInfo.AliasAddr;
                        }
                        return result.Result;
                    }
                }

                //取連線裝置的previousNodeId
                Guid GetPreviousNodeId()
                {
                    var previousSlaveId = connectedScanInfo.PortSlave_A;
                    // A port-A link to the master's ID means the device hangs directly off the
                    // master node.
                    if (previousSlaveId == AH_MASTER_SLAVE_ID)
                    {
                        return this._network.MasterNode!.Id;
                    }

                    var previousScannedDevices = this.ScannedDevices.FirstOrDefault(x => x.SlaveId == previousSlaveId);
                    // The network slave is found through the upstream scanned device's alias. This
                    // works only because aliases are unique and every inserted or reused slave had
                    // its alias set to the scanned value.
                    var previousSlave = this._network.Slaves.FirstOrDefault(x => x.Information.AliasAddress == previousScannedDevices!.AliasAddr)!;
                    return previousSlave.Id;
                }
            }
        }
        #endregion ViewController
    }
}
