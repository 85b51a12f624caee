/*
 * Lets the user scan a physical EtherCAT chain, review the devices and their modules in a tree,
 * and replace the configured network with the scan result. The Scan button runs Form_DiaProgress
 * and passes its result to the nested ViewController. The ViewController fixes aliases, fills the
 * ScannedDevices list the tree is bound to, and reports missing ESI files and wiring errors
 * through UpdateInformationDispaly. The OK button is enabled only after a successful scan; it asks
 * the ViewController to validate the list and rebuild _network depth-first, starting at the device
 * attached to the master. Notify_CloseForm is raised on Cancel and after a successful OK.
 */
using SolsaVel.Common.Utility;
using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.Network.EtherCAT.Communication;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using static PelreLin.DranoVel.Network.EtherCAT.Network;
using DevExpress.Utils;
using DevExpress.Utils.Extensions;
using SolsaVel.Common.Communication;
using SolsaVel.Common.CustomUI;
using SolsaVel.DescriptionFile.Structure;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.DescriptionFile.Manager;
using DevExpress.XtraEditors;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.Forms
{
	public class UserControl_DiaScan : XtraUserControl
	{
		/// <summary>
		/// Raised by the Cancel button, and by OK once ImplementResult returns true. It is invoked
		/// directly, so a handler must be attached before either button is used.
		/// </summary>
		public event Action Notify_CloseForm;

		/// <summary>
		/// Shared with the ViewController: it supplies the communication object for the scan and is
		/// the network rebuilt on OK.
		/// </summary>
		private PelreLin.DranoVel.Network.EtherCAT.Network _network;
		private ViewController _viewController;
		public UserControl_DiaScan(PelreLin.DranoVel.Network.EtherCAT.Network network)
		{
			InitializeComponent();
            _network = network;
			// Init must run after InitializeComponent, because it overrides tree options set there
			// and needs the designer-created controls.
			Init();
        }

        private void SimpleButtonScan_Click(object sender, EventArgs e)
        {

            _viewController.ScannedDevices.Clear();
            Form_DiaProgress form_DiaProgress = new Form_DiaProgress(_network.EtherCATCommunication);
            // Only a DialogResult.OK carries a scan result. Any other result counts as cancelled,
            // disables OK and replaces the panel text with ScanCancel.
            if (form_DiaProgress.ShowDialog() == DialogResult.OK)
            {
                var resultInfo = form_DiaProgress.GetResult();
                // InitViewModel clears and refills ScannedDevices even when the scan failed, so
                // the tree is empty after a failure.
                _viewController.InitViewModel(resultInfo);
                
                // The same ScannedDevices instance is bound every time; it is only cleared and
                // refilled, never replaced.
                myRestrictTreeListTask.DataSource = _viewController.ScannedDevices;
                // OK is enabled on any successful scan, even one with zero devices. In that case
                // PutDeviceToNetwork returns true without touching the network and the form
                // closes.
                if (resultInfo.Result)
                {
					simpleButtonOk.Enabled = true;

				}
                else
                {
                    simpleButtonOk.Enabled = false;
                }
            }
            else
            {
                simpleButtonOk.Enabled = false;
				UpdateInformationDispaly(SolsaVel.Common.Communication.Language.ScanCancel, false);
			}
            // ShowDialog does not dispose the form, so it is disposed here on both paths.
            form_DiaProgress.Dispose();
        }
        private void SimpleButtonCancel_Click(object sender, EventArgs e)
        {
            Notify_CloseForm();
        }
		private void SimpleButtonOk_Click(object sender, EventArgs e)
		{
            // Every false path except a declined confirmation already shows its own message box,
            // so nothing is reported here. The control stays open for a rescan or cancel.
            if (_viewController.ImplementResult())
            {
                
                Notify_CloseForm();
            }
        }


        #region Method

        private void Init()
        {
            // Finishes the tree's initialization so BestFitColumns can size the designer columns
            // before any data is bound.
            myRestrictTreeListTask.ForceInitialize();
            myRestrictTreeListTask.BestFitColumns();

            // Both options override the values InitializeComponent set, so the node menu with
            // expand and collapse items is available.
            myRestrictTreeListTask.OptionsMenu.EnableNodeMenu = true;
            myRestrictTreeListTask.OptionsMenu.ShowExpandCollapseItems = true;
            // Each Scan_VM's Modules collection becomes its child nodes: device rows with module
            // rows beneath them.
            myRestrictTreeListTask.ChildListFieldName = nameof(Scan_VM.Modules);

            // The callback lets the ViewController write to memoEditInformation without holding a
            // reference to the control.
            _viewController = new ViewController(_network, UpdateInformationDispaly);
            simpleButtonOk.Enabled = false;
		}


        #endregion

        #region Event

        /// <summary>
        /// Device and module rows share the AliasAddr column. For module records the cell gets a
        /// new read-only editor whose display text is always empty, so modules show a blank alias.
        /// </summary>
        private void MyRestrictTreeListTask_CustomNodeCellEdit(object sender, DevExpress.XtraTreeList.GetCustomNodeCellEditEventArgs e)
        {
            if (myRestrictTreeListTask.GetDataRecordByNode(e.Node) is Scan_VM_Module && e.Column.FieldName == nameof(Scan_VM_Module.AliasAddr))
            {
                var rep = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
                rep.ReadOnly = true;
                rep.CustomDisplayText += (s, ee) =>
                {
                    ee.DisplayText = string.Empty;
                };
                e.RepositoryItem = rep;
            }
        }

        /// <summary>
        /// Cancelling every editor keeps the whole tree view-only, on top of the
        /// OptionsBehavior.ReadOnly set in InitializeComponent.
        /// </summary>
        private void MyRestrictTreeListTask_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = true;
        }



        #endregion
        /// <summary>
        /// isAppend true adds to the current text and false replaces it. InitViewModel uses replace
        /// to start each report with an empty panel.
        /// </summary>
        private void UpdateInformationDispaly(string text,bool isAppend)
        {
            if (isAppend)
            {
				memoEditInformation.Text += text;
				return;
			}
			memoEditInformation.Text = text;
        }


        #region ViewController
        //===========================================================================================================

        #region ViewController
        private class ViewController
        {
            /// <summary>
            /// A PortSlave_A equal to this value marks the device whose port A is wired to the
            /// master. The wiring check and the network rebuild start from that device, and
            /// FindConnectedPreciousOne maps it to the master node.
            /// </summary>
            private static readonly UInt32 AH_MASTER_SLAVE_ID = 0xFFFFFFFF;
            private readonly PelreLin.DranoVel.Network.EtherCAT.Network _network;
            /// <summary>
            /// Points to UpdateInformationDispaly; the bool selects append (true) or replace
            /// (false).
            /// </summary>
            private System.Action<string,bool> _showInfo;

            public ViewController(PelreLin.DranoVel.Network.EtherCAT.Network network, Action<string, bool> showInfo)
            {
                _network = network;
                ScannedDevices = new BindingListEx<Scan_VM>();
                _showInfo = showInfo;
            }

            /// <summary>
            /// Set only in the constructor; the tree binding relies on this instance staying the
            /// same.
            /// </summary>
            public BindingListEx<Scan_VM> ScannedDevices { get; private set; }

            /// <summary>
            /// 當有掃描到設備時
            /// 初始化下方 ViewModel
            /// </summary>
            public void InitViewModel(MyResult<IEnumerable<Scan_VM>> scanResult)
            {
                ScannedDevices.Clear();
                // The panel is emptied first. The failure and no-device messages below replace it,
                // while the success-path reports append.
                _showInfo(string.Empty,false);

                if (!scanResult.Result)
                {
                    if (!string.IsNullOrEmpty(scanResult.ErrorMessage))
                    {
                        _showInfo(scanResult.ErrorMessage + Environment.NewLine,false);
                    }
                    else
                    {
						_showInfo(SolsaVel.Language.Message.UnknownError + Environment.NewLine,false);
					}
                    return;
                }
                // ReturnValue is read only when Result is true. A null value yields an empty list
                // and the no-device message.
                var datas = scanResult.ReturnValue;
                var tempScanInfo = new BindingListEx<Scan_VM>();
                if (datas != null)
                {
                    foreach (var item in datas)
                    {
                        tempScanInfo.Add(item);
                    }

                    // Alias 0 is turned into 1 before the duplicate pass. Zero-alias devices
                    // therefore count as duplicates of each other and of any device already at 1.
                    foreach (var info in tempScanInfo.Where(x => x.AliasAddr == 0))
                    {
                        info.AliasAddr = 1;
                    }
                    // Walking from the end renumbers later devices and leaves the first holder of
                    // an alias unchanged. Example: aliases 0, 0, 3 become 1, 1, 3. The reverse
                    // pass keeps 3, finds the second 1 shared and sets it to max 3 + 1 = 4, then
                    // finds the first 1 unique, giving 1, 4, 3.
                    foreach (var scanData in tempScanInfo.Reverse())
                    {
                        // 如果有重複的設定起來
                        if (tempScanInfo.Any(x => x != scanData && x.AliasAddr == scanData.AliasAddr))
                        {
                            scanData.AliasAddr = (ushort)(tempScanInfo.Max(x => x.AliasAddr) + 1);
                        }
                    }

                }

                // Devices reach the bound list only after their aliases were adjusted.
                tempScanInfo.ForEach(x => ScannedDevices.Add(x));
                // An empty result replaces the panel text and skips the ESI and wiring reports.
                if (!ScannedDevices.Any())
                {
					_showInfo(SolsaVel.Common.Communication.Language.ScanNoDevice + Environment.NewLine,false);
                    return;
                }
                // The ESI report and the wiring report are appended in turn, and the finished line
                // is always appended last on this path.
                string missedEsiInfo = LogNoEsiDevice();
                if (!string.IsNullOrEmpty(missedEsiInfo))
                {
					_showInfo(SolsaVel.Language.Message.CannotRestoreECATAndRetryCommunication + missedEsiInfo + Environment.NewLine, true);
				}

                string connectToWrongPortInfo = LogConnectToWrongPortDevice();
                if(!string.IsNullOrEmpty(connectToWrongPortInfo))
                {
                    _showInfo(connectToWrongPortInfo,true);
                }
                _showInfo(string.Format(SolsaVel.Language.Common.TaskFinished_Format_WithoutColon, SolsaVel.Language.UserInterface.Scan),true);
            }

            public bool ImplementResult()
            {
                return PutDeviceToNetwork();
            }

            private string LogConnectToWrongPortDevice()
            {
                // Filled by CheckNetworkConnectRule. Each pair holds the device being checked and
                // a device whose links to it disagree.
                List<Tuple<Scan_VM, Scan_VM>> errorConnectSlaves = new List<Tuple<Scan_VM, Scan_VM>>();
                // CheckNetworkConnectRule reads previousScanInfo.SlaveId without a null check, so
                // it is only called when a device on the master is present.
                Scan_VM startScanInfo = ScannedDevices.FirstOrDefault(x => x.PortSlave_A == AH_MASTER_SLAVE_ID);
                if (startScanInfo != null && !CheckNetworkConnectRule(startScanInfo, ref errorConnectSlaves))
                {
                    string errorMessage = string.Empty;
                    foreach (Tuple<Scan_VM, Scan_VM> item in errorConnectSlaves)
                    {
                        var wrongConnectScanInfo = item.Item1;
                        var previousConnectScanInfo = item.Item2;
                        // One line per pair: the checked device's SlaveId and name, then the
                        // conflicting device's name.
                        errorMessage += string.Format(SolsaVel.Common.Communication.Language.WiringError,
                            wrongConnectScanInfo.SlaveId, wrongConnectScanInfo.DeviceName, previousConnectScanInfo.DeviceName);
                        errorMessage += Environment.NewLine;
                    }

                    // Lines are returned only when the check failed. Without a device on the
                    // master the result is empty.
                    return errorMessage;
                }

                return string.Empty;
            }

			/// <summary>
			/// Builds one line per distinct identity lacking an ESI file. Devices are keyed by
			/// vendor, product and revision, and modules also by ModuleIdent, so repeated identical
			/// hardware is listed once. Each line starts with a newline and shows upper-case hex
			/// with 0x, e.g. vendor 26 as 0x1A.
			/// </summary>
			private string LogNoEsiDevice()
			{
				string missedEsiInfo = string.Empty;
				List<(UInt32, UInt32, UInt32)> missedDeviceInfo = new List<(UInt32, UInt32, UInt32)>();
				List<(UInt32, UInt32, UInt32, UInt32)> missedModuleInfo = new List<(UInt32, UInt32, UInt32, UInt32)>();
				foreach (var device in ScannedDevices)
				{
					if(!device.HasEsiFile)
					{
						if(!missedDeviceInfo.Any(x=> x.Item1 == device.VendorId && x.Item2 == device.ProductCode && x.Item3 == device.RevisionNo))
						{
							missedDeviceInfo.Add((device.VendorId, device.ProductCode, device.RevisionNo));
							missedEsiInfo += Environment.NewLine + string.Format(SolsaVel.Language.Message.ESIIdentifications, "0x"+device.VendorId.ToString("X") , "0x" + device.ProductCode.ToString("X"), "0x" + device.RevisionNo.ToString("X"));
						}
					}

					foreach(var module in device.Modules)
					{
						if(!module.HasEsiFile)
						{
							if(!missedModuleInfo.Any(x=> x.Item1 == device.VendorId && x.Item2 == device.ProductCode && x.Item3 == device.RevisionNo && x.Item4 == module.ModuleIdent))
							{
								missedModuleInfo.Add((device.VendorId, device.ProductCode, device.RevisionNo, module.ModuleIdent));
								missedEsiInfo += Environment.NewLine + string.Format(SolsaVel.Language.Message.ESIModuleIdentifications,"0x" + device.VendorId.ToString("X"), "0x" + device.ProductCode.ToString("X"), "0x" + device.RevisionNo.ToString("X"), "0x" + module.ModuleIdent.ToString("X"));
							}
						}
					}
				}
				return missedEsiInfo;
			}

            /// <summary>
            /// 1.判斷 Port A - B 順序
            /// 2.確認 掃到的 Port A 是否是 AH 的 Master
            /// </summary>
            /// <returns></returns>
            private bool CheckNetworkConnectRule(Scan_VM previousScanInfo, ref List<Tuple<Scan_VM, Scan_VM>> errorConnectSlaves)
            {
                // Candidates are devices whose port A names this device. Each is matched by
                // SlaveId against this device's ports B, C and D.
                var connectPortB_Slaves = ScannedDevices.ToList().FindAll(x => x.PortSlave_A == previousScanInfo.SlaveId).ToList();
                var connectA_Device = connectPortB_Slaves.FirstOrDefault(y => y.SlaveId == previousScanInfo.PortSlave_B);
                var connectB_Device = connectPortB_Slaves.FirstOrDefault(y => y.SlaveId == previousScanInfo.PortSlave_C);
                var connectC_Device = connectPortB_Slaves.FirstOrDefault(y => y.SlaveId == previousScanInfo.PortSlave_D);

                // Removing the matches (removing a null match changes nothing) leaves devices that
                // claim this one upstream but sit on none of its ports. Each of these becomes an
                // error pair.
                connectPortB_Slaves.Remove(connectA_Device);
                connectPortB_Slaves.Remove(connectB_Device);
                connectPortB_Slaves.Remove(connectC_Device);

                foreach (var slave in connectPortB_Slaves)
				{
					errorConnectSlaves.Add(new Tuple<Scan_VM, Scan_VM>(previousScanInfo, slave));
				}
                // Reverse check: a device that lists this one on its port B, C or D while this
                // device's port A names another device. Only the first such device per port is
                // recorded.
                var portAError = ScannedDevices.FirstOrDefault(y => y.PortSlave_B == previousScanInfo.SlaveId && previousScanInfo.PortSlave_A != y.SlaveId);
                var portBError = ScannedDevices.FirstOrDefault(y => y.PortSlave_C == previousScanInfo.SlaveId && previousScanInfo.PortSlave_A != y.SlaveId);
                var portCError = ScannedDevices.FirstOrDefault(y => y.PortSlave_D == previousScanInfo.SlaveId && previousScanInfo.PortSlave_A != y.SlaveId);
                
                if (portAError != null)
                {
					errorConnectSlaves.Add(new Tuple<Scan_VM, Scan_VM>(previousScanInfo, portAError));
				}
				if (portBError != null)
				{
					errorConnectSlaves.Add(new Tuple<Scan_VM, Scan_VM>(previousScanInfo, portBError));
				}
				if (portCError != null)
				{
					errorConnectSlaves.Add(new Tuple<Scan_VM, Scan_VM>(previousScanInfo, portCError));
				}

				// Recursion follows only matched children, depth-first, and every level shares the
				// same list by ref.
				if (connectA_Device != null)
				{
					CheckNetworkConnectRule(connectA_Device, ref errorConnectSlaves);
				}
				if (connectB_Device != null)
				{
					CheckNetworkConnectRule(connectB_Device, ref errorConnectSlaves);
				}
				if (connectC_Device != null)
				{
					CheckNetworkConnectRule(connectC_Device, ref errorConnectSlaves);
				}

				// Reflects every error gathered so far in the shared list. At the top call it is
				// false if any device reached from the master failed.
				return !errorConnectSlaves.Any();
            }

            /// <summary>
            /// Checks in order: an empty list returns true with nothing to do, then duplicate
            /// aliases, missing device or module ESI, no master-attached device, wiring errors and
            /// the user's confirmation. The network is cleared and rebuilt only after all of them
            /// pass.
            /// </summary>
            private bool PutDeviceToNetwork()
            {
                if (ScannedDevices.Any() == false)
                {
                    return true;
                }

                // Aliases must be unique because the rebuild and FindConnectedPreciousOne locate
                // network slaves by alias.
                if (ScannedDevices.GroupBy(x => x.AliasAddr).Any(x => x.Count() > 1))
                {
                    MyRestrictMessageBox.ShowDialog(SolsaVel.Common.Communication.Language.StationConflict, SolsaVel.Common.Communication.Language.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                // Check Info Complete
                foreach (var slave in ScannedDevices)
                {
                    if (slave.HasEsiFile == false)
                    {
                        MyRestrictMessageBox.ShowDialog(SolsaVel.Common.Communication.Language.SomeDeviceDoNotHaveEsi, SolsaVel.Common.Communication.Language.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    foreach (var module in slave.Modules)
                    {
                        if (module.HasEsiFile == false)
                        {
                            MyRestrictMessageBox.ShowDialog(SolsaVel.Common.Communication.Language.SomeDeviceDoNotHaveEsi, SolsaVel.Common.Communication.Language.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                    }
                }


                Scan_VM startScanInfo = ScannedDevices.FirstOrDefault(x => x.PortSlave_A == AH_MASTER_SLAVE_ID);
                if (startScanInfo == null)
                {
                    MyRestrictMessageBox.ShowDialog(SolsaVel.Common.Communication.Language.NotFoundFirstSlave, SolsaVel.Common.Communication.Language.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                List<Tuple<Scan_VM, Scan_VM>> errorConnectSlaves = new List<Tuple<Scan_VM, Scan_VM>>();
                if (!CheckNetworkConnectRule(startScanInfo, ref errorConnectSlaves))
                {
                    MyRestrictMessageBox.ShowDialog(SolsaVel.Common.Communication.Language.DevicesWiringError, SolsaVel.Common.Communication.Language.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }
                // Answering No leaves the network untouched, and no state event has been raised
                // yet.
                if (MyRestrictMessageBox.ShowDialog(SolsaVel.Common.Communication.Language.ReplaceNetwork, SolsaVel.Language.UserInterface.Scan,
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                {
                    return false;
                }

				// Raised before the network is cleared.
				_network.StateChanged?.Invoke(PelreLin.DranoVel.Network.EtherCAT.Network.StateType.Scan_Start);

                // Captured before Clear so AddFromScanInfo can reinsert existing slave objects
                // whose identity matches the scan at the same position.
                var oldSlaves = _network.GetAllSlaveConnectedToSpecificPort(_network.MasterNode.PortB, 0); // 暫存掃描前連線 Slave資訊
                _network.Clear();
                // 寫入 第一Slave 到 port B
                bool onWork = AddFromScanInfo(startScanInfo, Port.B, oldSlaves);
				// The && skips the recursive walk when the first device could not be added.
				onWork = onWork && ScanInfoIntoEcatNetwork(startScanInfo, oldSlaves);

                if (!onWork)
                {
                    MyRestrictMessageBox.ShowDialog(SolsaVel.Common.Communication.Language.ErrorOccur, SolsaVel.Common.Communication.Language.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                // Looks slaves up by alias address equal to the scanned alias. Newly inserted and
                // reused slaves both get the scanned alias, while reused slaves keep their station
                // address.
                foreach (var scanInfo in ScannedDevices)
                {
                    var network = _network.Slaves.FirstOrDefault(x => x.Information.AliasAddress == scanInfo.AliasAddr);
                    foreach (var module in scanInfo.Modules)
                    {
                        // Modules are added only after the whole slave tree exists, one call per
                        // scanned module at its SlotIndex.
                        network.AddModuleToSlot((uint)module.SlotIndex, module.ModuleIdent, false);
                    }
                }

                return true;
            }

            /// <summary>
            /// Adds the children on ports B, C and D depth-first. A failed add in any subtree
            /// stops the walk and false is returned.
            /// </summary>
            private bool ScanInfoIntoEcatNetwork(Scan_VM previousScanInfo,List<NodeInfo_ECAT_DeviceBase> oldSlaves)
            {
                //Contruction
                var _portB_Slave = ScannedDevices.ToList().FindAll(x => x.PortSlave_A == previousScanInfo.SlaveId).ToList().FirstOrDefault(y => y.SlaveId == previousScanInfo.PortSlave_B);
                // As with _portB_Slave, a child is taken only if both sides agree: it names this
                // device on its port A, and this device names it on port C (port D below).
                var _portC_Slave = ScannedDevices.ToList().FindAll(x => x.PortSlave_A == previousScanInfo.SlaveId).ToList().FirstOrDefault(y => y.SlaveId == previousScanInfo.PortSlave_C);
                var _portD_Slave = ScannedDevices.ToList().FindAll(x => x.PortSlave_A == previousScanInfo.SlaveId).ToList().FirstOrDefault(y => y.SlaveId == previousScanInfo.PortSlave_D);

                //Action
                bool isAdd = true;
                // Each child is added before its own subtree, so FindConnectedPreciousOne can find
                // it by alias when its children are added. The B, C, D order also decides which
                // oldSlaves index each device is compared with.
                if (_portB_Slave != null)
                {
                    isAdd = AddFromScanInfo(_portB_Slave, Port.B, oldSlaves);
                    if (!isAdd)
                    {
                        return false;
                    }
                    if (!ScanInfoIntoEcatNetwork(_portB_Slave, oldSlaves)) return false;

                }
                if (_portC_Slave != null)
                {
                    isAdd = AddFromScanInfo(_portC_Slave, Port.C, oldSlaves);
                    if (!isAdd)
                    {
                        return false;
                    }
                    if (!ScanInfoIntoEcatNetwork(_portC_Slave, oldSlaves)) return false;

                }
                if (_portD_Slave != null)
                {
                    isAdd = AddFromScanInfo(_portD_Slave, Port.D,oldSlaves);
                    if (!isAdd)
                    {
                        return false;
                    }
                    isAdd = ScanInfoIntoEcatNetwork(_portD_Slave, oldSlaves);
                }
                // Stays true when this device has no children.
                return isAdd;
            }

            private bool AddFromScanInfo(Scan_VM connectedScanInfo, Port port, List<NodeInfo_ECAT_DeviceBase> oldSlaves)
            {
				// The scanned identity, compared below with the old slave at the same position
				// using EsiDevice.Equals.
				var esi = new EsiDevice
                {
                    VendorId = connectedScanInfo.VendorId,
                    ProductCode = connectedScanInfo.ProductCode,
                    RevisionNo = connectedScanInfo.RevisionNo
                };
				//Find Node
				var previousNodeId = FindConnectedPreciousOne();
				// previousNode stays null if no NodeInfo_ECAT_Base node has that id.
				var previousNode = _network.Nodes.OfType<NodeInfo_ECAT_Base>().FirstOrDefault(x => x.Id == previousNodeId);

				//大於原本的長度應為掃出新的否則為使用之前掃到的
				bool isScanAdd = (_network.Slaves.Count + 1) <= oldSlaves.Count && esi.Equals(oldSlaves[_network.Slaves.Count].DeviceInfo.EsiDevice);
				// isScanAdd compares against oldSlaves at index Slaves.Count, the position this
				// device takes. Example: with 2 slaves added and 3 old ones it checks
				// oldSlaves[2]; with 3 added and 3 old the bound test fails first, so no
				// out-of-range index is read. This branch handles a parent port already linked to
				// a sub-device node. No insert is made; that node gets the scanned alias, and also
				// the station address when isScanAdd is false.
				if (previousNode != null && previousNode.Ports.FirstOrDefault(x => x.Port == port).ConnectTo != null
                    && previousNode.Ports.FirstOrDefault(x => x.Port == port).ConnectTo.Node is NodeInfo_ECAT_SubDevice)
                {

					if(isScanAdd)//掃描到被使用的就不用AddSlave
					{
						(previousNode.Ports.FirstOrDefault(x => x.Port == port).ConnectTo.Node as NodeInfo_ECAT_DeviceBase).Information.AliasAddress = (UInt32)connectedScanInfo.AliasAddr;
						return true;
					}
					var oldAliasSourceDevice = previousNode.Ports.FirstOrDefault(x => x.Port == port).ConnectTo.Node  as NodeInfo_ECAT_DeviceBase;
					oldAliasSourceDevice.Information.StationAddress = (UInt32)connectedScanInfo.AliasAddr;
					oldAliasSourceDevice.Information.AliasAddress = (UInt32)connectedScanInfo.AliasAddr;
					return true;
				}
                else
                {

					if(isScanAdd)
					{
						//掃描成功 配置 Slave ID
                    //Recovery
						var result = _network.InsertSlave(oldSlaves[_network.Slaves.Count] as NodeInfo_ECAT_Device, previousNode, port);
						if (result.Result)
						{
							var conncetedSlave = _network.Slaves.FirstOrDefault(x => x.Id == result.ReturnValue);
							conncetedSlave.Information.AliasAddress = (UInt32)connectedScanInfo.AliasAddr;
						}
						return result.Result;
					}
					// New device: its definition id comes from the ESI lookup by vendor, product
					// and revision. Both station and alias addresses are then set to the scanned
					// alias.
					var deviceId = DiaReader.GetDiaDeviceIdByIDevice(SolsaVel.Define.Enum.FileTypeCode.ESI, esi).ReturnValue;
					var resultInsert = _network.InsertSlave(previousNodeId, deviceId, port);
					if (resultInsert.Result)
					{
						var conncetedSlave = _network.Slaves.FirstOrDefault(x => x.Id == resultInsert.ReturnValue);
						conncetedSlave.Information.StationAddress = (UInt32)connectedScanInfo.AliasAddr;
						conncetedSlave.Information.AliasAddress = (UInt32)connectedScanInfo.AliasAddr;
					}
					return resultInsert.Result;
				}

				#region Helper
				//----------------
				Guid FindConnectedPreciousOne()
                {
                    // The parent is resolved in two steps: the scanned device with this SlaveId,
                    // then the network slave with that device's alias. The parent must already be
                    // inserted under its scanned alias, which the parent-first walk in
                    // ScanInfoIntoEcatNetwork provides.
                    var previousSlaveId = connectedScanInfo.PortSlave_A;
                    if (previousSlaveId == AH_MASTER_SLAVE_ID)
                    {
                        return _network.MasterNode.Id;
                    }
                    var previousScannedDevices = ScannedDevices.FirstOrDefault(x => x.SlaveId == previousSlaveId);
                    return _network.Slaves.FirstOrDefault(x => x.Information.AliasAddress == previousScannedDevices.AliasAddr).Id;
                }
                #endregion
            }
        }
        #endregion



        #endregion

        #region designer generated code

        /// <summary>
        /// Disposes the designer components container when disposing, then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Layout and texts come from the resource file. The three columns bind DeviceName,
		/// DeviceType and AliasAddr, and the tree is made read-only with column menu, filter, sort
		/// and find panel turned off. Init later re-enables the node menu.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(UserControl_DiaScan));
			tableLayoutPanelMain = new TableLayoutPanel();
			myRestrictTreeListTask = new MyRestrictTreeList();
			treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			treeListColumn3 = new DevExpress.XtraTreeList.Columns.TreeListColumn();

			groupControlInformation = new DevExpress.XtraEditors.GroupControl();
			memoEditInformation = new DevExpress.XtraEditors.MemoEdit();
			tableLayoutPanel2 = new TableLayoutPanel();
			simpleButtonScan = new DevExpress.XtraEditors.SimpleButton();
			simpleButtonCancel = new DevExpress.XtraEditors.SimpleButton();
			simpleButtonOk = new DevExpress.XtraEditors.SimpleButton();

			tableLayoutPanelMain.SuspendLayout();
			((ISupportInitialize)myRestrictTreeListTask).BeginInit();
			((ISupportInitialize)groupControlInformation).BeginInit();
			groupControlInformation.SuspendLayout();
			((ISupportInitialize)memoEditInformation.Properties).BeginInit();
			tableLayoutPanel2.SuspendLayout();
			SuspendLayout();
			// 
			// tableLayoutPanelMain
			// 
			resources.ApplyResources(tableLayoutPanelMain, "tableLayoutPanelMain");
			tableLayoutPanelMain.Controls.Add(myRestrictTreeListTask, 0, 0);
			tableLayoutPanelMain.Controls.Add(groupControlInformation, 0, 1);
			tableLayoutPanelMain.Controls.Add(tableLayoutPanel2, 0, 2);
			tableLayoutPanelMain.Name = "tableLayoutPanelMain";
			// 
			// myRestrictTreeListTask
			// 
			resources.ApplyResources(myRestrictTreeListTask, "myRestrictTreeListTask");
			myRestrictTreeListTask.AlwaysExpanded = false;
			myRestrictTreeListTask.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] { treeListColumn1, treeListColumn2, treeListColumn3 });
			myRestrictTreeListTask.Name = "myRestrictTreeListTask";
			myRestrictTreeListTask.OptionsBehavior.ReadOnly = true;
			myRestrictTreeListTask.OptionsBehavior.SmartMouseHover = false;
			myRestrictTreeListTask.OptionsCustomization.AllowColumnMoving = false;
			myRestrictTreeListTask.OptionsCustomization.AllowFilter = false;
			myRestrictTreeListTask.OptionsCustomization.AllowSort = false;
			myRestrictTreeListTask.OptionsFind.AllowFindPanel = false;
			myRestrictTreeListTask.OptionsMenu.EnableColumnMenu = false;
			myRestrictTreeListTask.OptionsMenu.ShowAutoFilterRowItem = false;
			myRestrictTreeListTask.OptionsMenu.ShowExpandCollapseItems = false;
			myRestrictTreeListTask.OptionsSelection.EnableAppearanceHotTrackedRow = DevExpress.Utils.DefaultBoolean.True;
			myRestrictTreeListTask.OptionsSelection.SelectNodesOnRightClick = true;
			myRestrictTreeListTask.OptionsView.ShowIndicator = false;
			myRestrictTreeListTask.UseDirectXPaint = DevExpress.Utils.DefaultBoolean.False;
			myRestrictTreeListTask.CustomNodeCellEdit += MyRestrictTreeListTask_CustomNodeCellEdit;
			myRestrictTreeListTask.ShowingEditor += MyRestrictTreeListTask_ShowingEditor;
			// 
			// treeListColumn1
			// 
			resources.ApplyResources(treeListColumn1, "treeListColumn1");
			treeListColumn1.AppearanceCell.Options.UseTextOptions = true;
			treeListColumn1.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			treeListColumn1.AppearanceHeader.Options.UseTextOptions = true;
			treeListColumn1.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			treeListColumn1.FieldName = nameof(Scan_VM.DeviceName);
			treeListColumn1.Name = "treeListColumn1";
			// 
			// treeListColumn2
			// 
			resources.ApplyResources(treeListColumn2, "treeListColumn2");
			treeListColumn2.AppearanceCell.Options.UseTextOptions = true;
			treeListColumn2.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			treeListColumn2.AppearanceHeader.Options.UseTextOptions = true;
			treeListColumn2.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			treeListColumn2.FieldName = nameof(Scan_VM.DeviceType);
			treeListColumn2.Name = "treeListColumn2";
			// 
			// treeListColumn3
			// 
			resources.ApplyResources(treeListColumn3, "treeListColumn3");
			treeListColumn3.AppearanceCell.Options.UseTextOptions = true;
			treeListColumn3.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
			treeListColumn3.AppearanceHeader.Options.UseTextOptions = true;
			treeListColumn3.AppearanceHeader.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			treeListColumn3.FieldName = nameof(Scan_VM.AliasAddr);
			treeListColumn3.Name = "treeListColumn3";
			// 
			// groupControlInformation
			// 
			resources.ApplyResources(groupControlInformation, "groupControlInformation");
			groupControlInformation.Controls.Add(memoEditInformation);
			groupControlInformation.Name = "groupControlInformation";
			groupControlInformation.Tag = "訊息";
			// 
			// memoEditInformation
			// 
			resources.ApplyResources(memoEditInformation, "memoEditInformation");
			memoEditInformation.Name = "memoEditInformation";
			memoEditInformation.Properties.AllowFocused = false;
			memoEditInformation.Properties.NullValuePrompt = resources.GetString("memoEditInformation.Properties.NullValuePrompt");
			memoEditInformation.Properties.ReadOnly = true;
			// 
			// tableLayoutPanel2
			// 
			resources.ApplyResources(tableLayoutPanel2, "tableLayoutPanel2");
			tableLayoutPanel2.Controls.Add(simpleButtonScan, 1, 0);
			tableLayoutPanel2.Controls.Add(simpleButtonCancel, 3, 0);
			tableLayoutPanel2.Controls.Add(simpleButtonOk, 2, 0);
			tableLayoutPanel2.Name = "tableLayoutPanel2";
			// 
			// simpleButtonScan
			// 
			resources.ApplyResources(simpleButtonScan, "simpleButtonScan");
			simpleButtonScan.Name = "simpleButtonScan";
			simpleButtonScan.Click += SimpleButtonScan_Click;
			// 
			// simpleButtonCancel
			// 
			resources.ApplyResources(simpleButtonCancel, "simpleButtonCancel");
			simpleButtonCancel.Name = "simpleButtonCancel";
			simpleButtonCancel.Click += SimpleButtonCancel_Click;
			// 
			// simpleButtonOk
			// 
			resources.ApplyResources(simpleButtonOk, "simpleButtonOk");
			simpleButtonOk.Name = "simpleButtonOk";
			simpleButtonOk.Click += SimpleButtonOk_Click;
			// 
			// UserControl_DiaScan
			// 
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(tableLayoutPanelMain);
			Name = "UserControl_DiaScan";
			tableLayoutPanelMain.ResumeLayout(false);
			((ISupportInitialize)myRestrictTreeListTask).EndInit();
			((ISupportInitialize)groupControlInformation).EndInit();
			groupControlInformation.ResumeLayout(false);
			((ISupportInitialize)memoEditInformation.Properties).EndInit();
			tableLayoutPanel2.ResumeLayout(false);
			ResumeLayout(false);
		}

		#endregion

		private IContainer components;
		private TableLayoutPanel tableLayoutPanelMain;
		private TableLayoutPanel tableLayoutPanel2;
		private DevExpress.XtraEditors.SimpleButton simpleButtonScan;
		private DevExpress.XtraEditors.SimpleButton simpleButtonCancel;
		private DevExpress.XtraEditors.SimpleButton simpleButtonOk;
		/// <summary>
		/// Bound to the ViewController's ScannedDevices after each completed scan.
		/// </summary>
		private MyRestrictTreeList myRestrictTreeListTask;
		private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
		private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;
		private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn3;
		private DevExpress.XtraEditors.GroupControl groupControlInformation;
		private DevExpress.XtraEditors.MemoEdit memoEditInformation;


        //=========================================================================================
    }

}
