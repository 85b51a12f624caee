/*
 * Scans the IO-Link ports of one module and adds the devices it finds to that module's IO-Link
 * master. The constructor refuses modules whose hardware lacks IO-Link support or an IO-Link
 * master. FormShownTask finds the module's bus ID, slot and slave ID and builds one port entry for
 * each master port. It then runs the scan, passing callbacks for progress text, progress value and
 * cancellation. On success, each port result becomes a device object that is added to the master,
 * with a warning for each unknown device. Failures are only logged, and the dialog result is OK in
 * every case.
 */
using SolsaVel.Communication.AsSeries;
using SolsaVel.Common.Communication.Protocol.IO_Link;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using System;
using System.Globalization;
using System.Windows.Forms;
using SolsaVel.Language;

using Message = SolsaVel.Language.Message;

namespace Obledex.Diagram.AS.DeviceView.EditAreaPage.IOLink
{
    public class Form_ScanSensor : Form_Progress
    {
        readonly NodeInfoShell _nodeInfoShell;
        Guid _nodeId;
        ModuleBase _moduleBase;
        IOLinkMaster _ioLinkMaster;

        public Form_ScanSensor(NodeInfoShell nodeInfoShell,Guid nodeId,ModuleBase moduleBase)
        {
            Text = "IO-Link " + UserInterface.Scan;
            Icon = System.Drawing.Icon.FromHandle(Properties.Resources.ioLink_32x32.GetHicon());

            _nodeInfoShell = nodeInfoShell;
            _nodeId = nodeId;
            _moduleBase = moduleBase;
            // Each of the three checks throws InvalidOperationException without a message. Callers
            // must create this form only for modules that support IO-Link and expose a non-null
            // master.
            if (!moduleBase.FieldBus.HardwareConfiguration.SupportInfo.IsSupportIOLink)
            {
                throw new InvalidOperationException();
            }

            // The as-cast gives null rather than throwing when the hardware configuration does not
            // implement IIoLinkInfo, and the next check turns that null into the same exception.
            var ioLinkMasterInfo = moduleBase.FieldBus.HardwareConfiguration as IIoLinkInfo; // RackConfiguration RTU to main & sub
            if (ioLinkMasterInfo == null)
            {
                throw new InvalidOperationException();
            }

            _ioLinkMaster = ioLinkMasterInfo.IoLinkMaster;
            if (_ioLinkMaster == null)
            {
                throw new InvalidOperationException();
            }
        }

        public override void FormShownTask()
        {
            try
            {
                var nodeOperator = Shared.Operator.GetNodeOperatorAS(_nodeInfoShell);
                nodeOperator.GetModuleLocation(_moduleBase, out int BID, out int SLOT);
                var slaveId = (Int16)nodeOperator.ConnectorSetting.SlaveID;
                var asStructureDeviceDataAndCheck = nodeOperator.GetAsStructureDeviceDataAndCheck(nodeOperator.GetMainModuleBase());
                AsSeriesBusinessLogic asSeriesBusinessLogic = nodeOperator.GetAsSeriesBusinessLogic();
                // remind: PortId use byte(0~255)
                // BID & SlotId & SlaveId use int
                ScanMasterInfo scanMasterInfo = new ScanMasterInfo(BID, SLOT, slaveId, (int)_ioLinkMaster.PortCount);
                // Ports are numbered from 0 to PortCount-1, so a 4-port master gets entries 0, 1,
                // 2 and 3. The scan fills in these entries through the ref argument.
                for (int i = 0; i < _ioLinkMaster.PortCount; i++)
                {
                    ScanPortInfo scanPortInfo = new ScanPortInfo((byte)i);
                    scanMasterInfo.ScanPortInfoList.Add(scanPortInfo);
                }

                //RackConfiguration & main & sub
                ushort moduleCode = ushort.Parse(_moduleBase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode,NumberStyles.HexNumber);
                // The module code was parsed as hex, so "1A2F" becomes 0x1A2F, and a non-hex
                // string throws into the catch block. The port list is read from scanMasterInfo
                // after this call returns.
                MyResult scanResult = asSeriesBusinessLogic.IOLinkScan(asStructureDeviceDataAndCheck, slaveId, moduleCode, ref scanMasterInfo, str => SetDescription(str), i => UpdateProgressBar(i), IsTaskCanceled);
                // confirm scan Result
                if (scanResult.Result == false)
                {
                    // When the scan fails, the error is logged at Alert level and no devices are
                    // added to the master.
                    Log.Write(Level.Alert, scanResult.ErrorMessage);
                }
                else
                {
                    // update project structure
                    SetDescription(UserInterface.AddIoLinkDevice);

                    this.SafeInvoke(() =>
                    {
                        // Every scanned port gets a device object added to the master, including
                        // ports whose device could not be matched.
                        foreach (var scanPortInfo in scanMasterInfo.ScanPortInfoList)
                        {
                            var ioLinkBase = IOLinkFactory.GetIOLinkDeviceBaseByScanPortInfo(scanPortInfo);
                            _ioLinkMaster.AddIOLinkDevice(ioLinkBase);
                            IOLinkDeviceIsUnknown unknown = ioLinkBase as IOLinkDeviceIsUnknown;
                            if (unknown != null)
                            {
                                Guid rackId = nodeOperator.GetRackIdByBid((int)scanMasterInfo.BID);
                                int rackIndex = nodeOperator.GetRackIndexByRackId(rackId);

                                // Rack index 0 uses the main-port message. Any other index uses
                                // the RTU message, which also reports the rack index.
                                if (rackIndex == 0)
                                {
                                    Log.Write(Level.Warning, string.Format(Message.MainPortNotMappingIoddFile, scanMasterInfo.SID, unknown.PortId, unknown.ProductId, unknown.Version, unknown.VendorId, unknown.DeviceId));
                                }
                                else
                                {
                                    Log.Write(Level.Warning, string.Format(Message.RTUPortNotMappingIoddFile, rackIndex, scanMasterInfo.SID, unknown.PortId, unknown.ProductId, unknown.Version, unknown.VendorId, unknown.DeviceId));
                                }
                            }
                        }
                    });

                }
            }
            catch (Exception ex)
            {
                // Exceptions from the lookup, the hex parse, the scan or the device adding are
                // only logged with their full text.
                Log.Write(Level.Alert, ex.ToString());
            }
            finally
            {
                // The result is OK even after a failure or exception, so callers cannot tell from
                // it whether any devices were added.
                DialogResult = DialogResult.OK;
            }
        }

    }
}
