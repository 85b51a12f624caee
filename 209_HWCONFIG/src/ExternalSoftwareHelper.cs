/*
 * Opens configuration, diagnostic and network tools for the module that has focus in the hardware
 * configuration view. Most Open methods follow the same order. They check that .NET 4 is detected
 * and the tool is installed, reject simulator connectors, save the project through the injected
 * delegate, and confirm that the node uses a COMMGR connector. They then build a command-line
 * string from the node, rack, slot and project paths, lower the UI through the injected setter,
 * write the station INI, and start the tool with EnableUi as the callback that raises the UI
 * again. The ping, IP manager and DHCP launchers skip the project and UI steps.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Obledex.Diagram.Shared;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using FirmwareUpdateTool;
using ExternalExecute = SolsaVel.Common.Utility.ExternalExecute;

namespace HWCONFIG
{
    /// <summary>
    /// Holds no state of its own apart from the two delegates given by the owner, so every call
    /// reads the current project through the static Project.UserProject.
    /// </summary>
    internal class ExternalSoftwareHelper : IExternalSoftwareHelper
    {
        /// <summary>
        /// Called by NecessaryCheckBeforeOpenExternalSoftware only when saveProject is true. A
        /// false result stops the launch before any arguments are built.
        /// </summary>
        private readonly Func<bool> _saveBeforeOpenSoftware;
        /// <summary>
        /// Receives Down just before a tool starts and Up through EnableUi, so it must be safe to
        /// call again from whatever callback ExternalExecute.Run uses.
        /// </summary>
        private readonly Action<UiState> _setUiState;

        public ExternalSoftwareHelper(Func<bool> saveBeforeOpenSoftware, Action<UiState> setUiState)
        {
            _saveBeforeOpenSoftware = saveBeforeOpenSoftware;
            _setUiState = setUiState;
        }

        public void OpenEcatBuilder(BuildingBlock currentFocus)
        {
            // A missing .NET 4 ends the call quietly. No message is logged here, unlike the
            // not-installed case below.
            if (!ExternalExecute.IsDotNet4Installed())
            {
                return;
            }

            if (!ExternalExecute.IsInstalled(ExternalExecute.Soft.Ecat))
            {
                // Passing the same tool as target and bundle selects the plain "not installed"
                // message rather than the bundled one.
                WriteBuilderNotInstalledMessage(ExternalExecute.Soft.Ecat, ExternalExecute.Soft.Ecat);
                return;
            }

            // The || short-circuits, so the COMMGR check runs only after the simulator check has
            // passed and the project has been saved. A project can therefore be saved even when
            // the COMMGR check then rejects the launch.
            if (!NecessaryCheckBeforeOpenExternalSoftware(currentFocus) || !CheckIfConnectorIsCommgr(currentFocus.NodeId, ExternalExecute.Soft.Ecat))
            {
                return;
            }

            var node = Project.UserProject.Node.GetNodeOperator(currentFocus.NodeId);
            var device = node.GetModuleBase(currentFocus.RackId, currentFocus.ModuleId);

            // Device types outside the three cases leave motionType empty, which leaves an empty
            // token between two spaces in the argument string.
            var motionType = string.Empty;
            switch (device.FieldBus.HardwareConfiguration.ProductInfo.DeviceType)
            {
                case DeviceType.SummitMaster:
                    motionType = ((int)ExternalExecute.SummitModeMode.SummitMaster).ToString();
                    break;
                case DeviceType.AhPlc:
                    motionType = ((int)ExternalExecute.SummitModeMode.AHMaster).ToString();
                    break;
                case DeviceType.MotionPre:
                case DeviceType.MotionAxc:
                    motionType = ((int)ExternalExecute.SummitModeMode.MotionSlave).ToString();
                    break;
                default:
                    break;
            }
            var moduleId = string.Empty;
            var moduleIndex = string.Empty;
            // The module token is rack and zero-based slot joined with no separator: a main module
            // gives "00", and a module at rack 1, slot 3 gives "1" + "2" = "12".
            if (device.IsMainModule)
            {
                moduleId = "0";
                moduleIndex = "0";
            }
            else
            {
                node.GetModuleLocation(device, out var rackId, out var slotId);
                moduleId = rackId.ToString();
                moduleIndex = (slotId - 1).ToString();
            }
            // The first argument is the numeric LCID of the UI culture, for example 1033 for
            // en-US, so the tool can match the host language.
            var progID = Thread.CurrentThread.CurrentUICulture.LCID.ToString();
            var mode = ((int)ExternalExecute.Mode.Summit).ToString();
            // The returned directory goes into the quoted last argument, and the out value is
            // placed just before it.
            var projectName = Project.UserProject.Node.GetDedicatedStationDirectoryForNode(currentFocus.NodeId, out var ip);
            // Produces, for example, "1033 <mode> <motionType> 00 <ip> '<dir>'". The path is
            // wrapped in single quotes, not double quotes.
            var args = $"{progID} {mode} {motionType} {moduleId}{moduleIndex} {ip} '{projectName}'";
            // The UI goes down before the INI is written and the tool starts. EnableUi is handed
            // to Run so the UI comes back up through that callback.
            _setUiState(UiState.Down);
            SaveIspIni(currentFocus);
            ExternalExecute.Run(ExternalExecute.Soft.Ecat, args, EnableUi);
        }

        public void OpenDeviceNetBuilder(BuildingBlock currentFocus)
        {
            if (!ExternalExecute.IsDotNet4Installed())
            {
                return;
            }

            if (!ExternalExecute.IsInstalled(ExternalExecute.Soft.Dnet))
            {
                WriteBuilderNotInstalledMessage(ExternalExecute.Soft.Dnet, ExternalExecute.Soft.Dnet);
                return;
            }

            if (!NecessaryCheckBeforeOpenExternalSoftware(currentFocus) || !CheckIfConnectorIsCommgr(currentFocus.NodeId, ExternalExecute.Soft.Dnet))
            {
                return;
            }

            var node = Project.UserProject.Node.GetNodeOperator(currentFocus.NodeId);
            var device = node.GetModuleBase(currentFocus.RackId, currentFocus.ModuleId);
            var moduleId = string.Empty;
            var moduleIndex = string.Empty;
            if (device.IsMainModule)
            {
                moduleId = "0";
                moduleIndex = "0";
            }
            else
            {
                node.GetModuleLocation(device, out var rackId, out var slotId);
                moduleId = rackId.ToString();
                moduleIndex = (slotId - 1).ToString();
            }

            var progID = Thread.CurrentThread.CurrentUICulture.LCID.ToString();
            var strModuleId = moduleId + moduleIndex;
            var projectPath = Project.UserProject.Node.GetDedicatedStationDirectoryForNode(currentFocus.NodeId, out var projectName);
            // The station directory is the node directory plus "<projectName>_<module token>", for
            // example "Station_12" for rack 1, slot 3.
            var stationDirectory = Path.Combine(projectPath, $"{projectName}_{strModuleId}");
            // The third argument is always the constant "1" in both DeviceNet branches.
            var justRunIspMasterLink = "1";

            // The branch depends on the main module's device type, not the focused module's.
            // Unsupported types return before the UI is lowered, so nothing needs restoring.
            var mainModuleType = node.GetMainModuleBase().FieldBus.HardwareConfiguration.ProductInfo.DeviceType;
            string args;
            switch (mainModuleType)
            {
                case DeviceType.SummitMaster:
                    {
                        // Get the order when it's the relative module.
                        var nioOrder = GetNioOrder(node, device.Id);
                        // Nullable.Value throws if the module has no SyncId, so a SyncId is a
                        // precondition for this branch.
                        var slaveNodeId = device.SyncId.Value;
                        // Each external device gets a 400-wide window with 100 input and 100
                        // output words. Order 0 gives input 26000 and output 26100, and order 2
                        // gives 26800 and 26900.
                        var inputStartAddress = 26000 + (400 * nioOrder);
                        var inputSize = 100;
                        var outputStartAddress = 26100 + (400 * nioOrder);
                        var outputSize = 100;

                        // This format string, including the double space after {2}, is repeated in
                        // the AhPlc branch, so both branches produce the same layout.
                        args = string.Format(
                            "{0} '{1}' {2}  {3} {4} {5} {6} {7}",
                            progID,
                            stationDirectory,
                            justRunIspMasterLink,
                            slaveNodeId,
                            inputStartAddress,
                            inputSize,
                            outputStartAddress,
                            outputSize);
                        break;
                    }

                case DeviceType.AhPlc:
                    {
                        // Only AhDnet configurations carry the DDF parameters read below. Any
                        // other configuration returns quietly with the UI untouched.
                        if (!(device.FieldBus.HardwareConfiguration is AhDnet ah))
                        {
                            return;
                        }

                        // Parameters 0 to 3 supply input start, input size, output start and
                        // output size. FirstOrDefault yields null when one is absent, and the null
                        // check aborts the launch.
                        var inputStartAdrParameter = ah.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 0);
                        var inputSizeParameter = ah.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 1);
                        var outputStartAdrParameter = ah.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 2);
                        var outputSizeParameter = ah.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 3);
                        if (inputStartAdrParameter == null || inputSizeParameter == null || outputStartAdrParameter == null || outputSizeParameter == null)
                        {
                            return;
                        }

                        var slaveNodeId = device.SyncId.Value;
                        // Each stored Value string is converted with ConvertHexStringToUInt16
                        // before formatting, so the tool receives the converted numbers, not the
                        // raw strings.
                        var inputStartAddress = inputStartAdrParameter.Value.ConvertHexStringToUInt16();
                        var inputSize = inputSizeParameter.Value.ConvertHexStringToUInt16();
                        var outputStartAddress = outputStartAdrParameter.Value.ConvertHexStringToUInt16();
                        var outputSize = outputSizeParameter.Value.ConvertHexStringToUInt16();
                        args = string.Format(
                            "{0} '{1}' {2}  {3} {4} {5} {6} {7}",
                            progID,
                            stationDirectory,
                            justRunIspMasterLink,
                            slaveNodeId,
                            inputStartAddress,
                            inputSize,
                            outputStartAddress,
                            outputSize);
                        break;
                    }

                default:
                    return;
            }

            _setUiState(UiState.Down);
            SaveIspIni(currentFocus);
            ExternalExecute.Run(ExternalExecute.Soft.Dnet, args, EnableUi);
        }

        public void OpenCanopenBuilder(BuildingBlock currentFocus)
        {
            if (!ExternalExecute.IsDotNet4Installed())
            {
                return;
            }

            if (!ExternalExecute.IsInstalled(ExternalExecute.Soft.Canopen))
            {
                // CANopen is checked under its own entry, but the message names it as bundled in
                // Coww because the two arguments differ.
                WriteBuilderNotInstalledMessage(ExternalExecute.Soft.Canopen, ExternalExecute.Soft.Coww);
                return;
            }

            if (!NecessaryCheckBeforeOpenExternalSoftware(currentFocus) || !CheckIfConnectorIsCommgr(currentFocus.NodeId, ExternalExecute.Soft.Canopen))
            {
                return;
            }

            var node = Project.UserProject.Node.GetNodeOperator(currentFocus.NodeId);
            var nodeId = node.ConnectorSetting;
            var device = node.GetModuleBase(currentFocus.RackId, currentFocus.ModuleId);
            var moduleId = string.Empty;
            var moduleIndex = string.Empty;
            // The main-module flag is sent as "1" in every case, whatever device.IsMainModule
            // reports.
            var isMainModule = "1";
            // The handle argument is the module's SyncId. Nullable.Value throws when it is unset.
            var handle = device.SyncId.Value.ToString();
            // These fixed start numbers and lengths are used only for the main module. Other
            // modules take theirs from GetAsDeviceRange below.
            var mainRangeDINSN = "24032";
            var mainRangeDINLen = "947";
            var mainRangeDOUTSN = "25032";
            var mainRangeDOUTLen = "947";
            var dINSN = "";
            var dINLen = "";
            var dOUTSN = "";
            var dOUTLen = "";
            if (device.IsMainModule)
            {
                moduleId = "0";
                moduleIndex = "0";

                dINSN = mainRangeDINSN;
                dINLen = mainRangeDINLen;
                dOUTSN = mainRangeDOUTSN;
                dOUTLen = mainRangeDOUTLen;
            }
            else
            {
                node.GetModuleLocation(device, out var rackId, out var slotId);
                moduleId = rackId.ToString();
                moduleIndex = (slotId - 1).ToString();
                // GetAsDeviceRange is called once per field, so all four values come from separate
                // calls on the same device.
                dINSN = device.GetAsDeviceRange().DInStartNo.ToString();
                dINLen = device.GetAsDeviceRange().DInLength.ToString();
                dOUTSN = device.GetAsDeviceRange().DOutStartNo.ToString();
                dOUTLen = device.GetAsDeviceRange().DOutLength.ToString();
            }
            var progID = Thread.CurrentThread.CurrentUICulture.LCID.ToString();
            var strModuleId = moduleId + moduleIndex;
            var projectPath = Project.UserProject.Node.GetDedicatedStationDirectoryForNode(currentFocus.NodeId, out var projectName);
            var stationDirectory = Path.Combine(projectPath, $"{projectName}_{strModuleId}");
            // The result keeps a double space after the flag and a trailing space, for example
            // "1033 '<dir>\Station_12' 1  5 ...".
            var args = $"{progID} " + $"'{stationDirectory}' " + $"{isMainModule}  " + $"{handle} " + $"{dINSN} " + $"{dINLen} " + $"{dOUTSN} " + $"{dOUTLen} ";

            _setUiState(UiState.Down);
            SaveIspIni(currentFocus);
            ExternalExecute.Run(ExternalExecute.Soft.Canopen, args, EnableUi);
        }

        public void OpenEipBuilder(BuildingBlock currentFocus, bool isFromFEN02)
        {
            if (!ExternalExecute.IsDotNet4Installed())
            {
                return;
            }

            if (!ExternalExecute.IsInstalled(ExternalExecute.Soft.EipBuilder))
            {
                WriteBuilderNotInstalledMessage(ExternalExecute.Soft.EipBuilder, ExternalExecute.Soft.EipBuilder);
                return;
            }

            // The data-exchange prompt comes before the save and COMMGR checks, so choosing No
            // leaves the project unsaved.
            if (IsNeedPromptMessageForEnablingDataExchangeFunction(currentFocus.RackId, currentFocus.NodeId, currentFocus.ModuleId))
            {
                if (MyRestrictMessageBox.ShowDialog(Message.IsNeedPromptMessageForEnableDataExchange, SolsaVel.Language.Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                {
                    return;
                }
            }

            if (!NecessaryCheckBeforeOpenExternalSoftware(currentFocus) || !CheckIfConnectorIsCommgr(currentFocus.NodeId, ExternalExecute.Soft.EipBuilder))
            {
                return;
            }

            var node = Project.UserProject.Node.GetNodeOperator(currentFocus.NodeId);
            var device = node.GetModuleBase(currentFocus.RackId, currentFocus.ModuleId);
            // CheckIfConnectorIsCommgr tests only the connector Type. This cast also requires the
            // data source to be a CommgrConnectorSource, because its DriverName is read next.
            var nodeId = node.ConnectorSetting.DataSource as CommgrConnectorSource;
            if (nodeId == null)
            {
                Log.Write(SolsaVel.Define.Enum.Level.Error, $"{ExternalExecute.Soft.EipBuilder.GetDisplayName()} requires COMMGR to communicate with device");
                return;
            }

            // A non-Ethernet driver logs a warning and, when the project state allows it, opens
            // the communication settings dialog. The method then returns in every case, so the
            // user must start the builder again after changing the driver.
            if (!CommgrSetInfo.IsEthernetDriver(nodeId.DriverName))
            {
                Log.Write(SolsaVel.Define.Enum.Level.Warning, Message.SelectEthernetDriver);
                if (Project.UserProject.State.CanChangeConnectionSetting)
                {
                    View.GetForms.GetForm_CommunicationSetting(currentFocus.NodeId).ShowDialog();
                }

                return;
            }

            var motionType = string.Empty;
            switch (device.FieldBus.HardwareConfiguration.ProductInfo.DeviceType)
            {
                case DeviceType.SummitMaster:
                    motionType = ((int)ExternalExecute.SummitModeMode.SummitMaster).ToString();
                    break;
                case DeviceType.AhPlc:
                    motionType = ((int)ExternalExecute.SummitModeMode.AHMaster).ToString();
                    break;
                case DeviceType.MotionPre:
                case DeviceType.MotionAxc:
                    motionType = ((int)ExternalExecute.SummitModeMode.MotionSlave).ToString();
                    break;
                default:
                    break;
            }

            var moduleId = string.Empty;
            var moduleIndex = string.Empty;
            if (device.IsMainModule)
            {
                moduleId = "0";
                moduleIndex = "0";
            }
            else
            {
                node.GetModuleLocation(device, out var rackId, out var slotId);
                moduleId = rackId.ToString();
                moduleIndex = (slotId - 1).ToString();
            }

            var progID = Thread.CurrentThread.CurrentUICulture.LCID.ToString();
            var mode = ((int)ExternalExecute.Mode.EtherNet).ToString();
            // Here the returned path is used as the station directory, and the out value names
            // both the INI file and an argument.
            var stationDirectory = Project.UserProject.Node.GetDedicatedStationDirectoryForNode(currentFocus.NodeId, out var projectName);
            var iniFilepath = Path.Combine(stationDirectory, $@"{projectName}.ini");
            // CALL_BY_FEN02 in section SLOT00 is set to 1 or 0 only when the INI already exists
            // and loads. Otherwise the flag is not written. SaveIspIni later writes the same INI
            // path.
            if (File.Exists(iniFilepath))
            {
                var iniDoc = new SolsaVel.Common.Utility.IO.Ini(iniFilepath);
                if (iniDoc.IsFileLoaded)
                {
                    var callByFen02Value = isFromFEN02
                        ? 1
                        : 0;
                    iniDoc.WriteInteger("SLOT00", "CALL_BY_FEN02", callByFen02Value);
                    iniDoc.SaveToFile();
                }
            }

            // Produces, for example, "1033 <mode> <motionType> 12 <projectName> '<dir>'". The
            // project name and directory swap places compared with the EtherCAT arguments.
            var args = $"{progID} {mode} {motionType} {moduleId}{moduleIndex} {projectName} '{stationDirectory}'";
            _setUiState(UiState.Down);
            SaveIspIni(currentFocus);
            ExternalExecute.Run(ExternalExecute.Soft.EipBuilder, args, EnableUi);
        }

        public void OpenAsLcWizard(BuildingBlock currentFocus)
        {
            // Passing false skips the project save, and there is no .NET or install check because
            // the wizard is an in-process form.
            if (!NecessaryCheckBeforeOpenExternalSoftware(currentFocus, false) || !CheckIfConnectorIsCommgr(currentFocus.NodeId, ExternalExecute.Soft.AsLcWizard))
            {
                return;
            }

            // Uses the AS-specific node operator. Its RTU subtype selects a different coding value
            // below.
            var node = Project.UserProject.Node.GetNodeOperatorAS(currentFocus.NodeId);
            var device = node.GetModuleBase(currentFocus.RackId, currentFocus.ModuleId);
            node.GetModuleLocation(device, out var rackId, out var slotId);
            // The ModuleCode text is parsed as base 16, so "1A" becomes 26.
            var moduleId = Convert.ToInt32(device.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode, 16);
            var connector = node.ConnectorSetting.GetConnector();

            _setUiState(UiState.Down);

            // SlaveID is narrowed to short for the wizard constructor.
            var slaveId = (short)node.ConnectorSetting.SlaveID;
            var coding = 0;
            // Coding is 3 for NodeOperatorAsRtu nodes and 0 otherwise.
            if (node is NodeOperatorAsRtu)
            {
                coding = 3;
            }

            // EnableUi is handed to the wizard rather than called after ShowDialog, so raising the
            // UI again depends on the form invoking that callback.
            var form = new SolsaVel.Tools.LCWizard.View.MainUI.MainForm(EnvironmentSettingInfo.Instance.GeneralInfo.Skin, moduleId, rackId, slotId, connector, EnableUi, device, node, null, coding, slaveId);
            SaveIspIni(currentFocus);
            form.ShowDialog();
        }

        /// <summary>
        /// Runs without the install, simulator, save or COMMGR checks. It acts only on the main
        /// module.
        /// </summary>
        public void OpenFirmwareUpdateTool(BuildingBlock currentFocus)
        {
            var node = Project.UserProject.Node.GetNodeOperator(currentFocus.NodeId);
            var device = node.GetModuleBase(currentFocus.RackId, currentFocus.ModuleId);
            // Non-main modules return before the UI is lowered.
            if (!device.IsMainModule)
            {
                return;
            }

            var slaveId = (short)node.ConnectorSetting.SlaveID;

            // CpuCode goes through ConvertHexStringToUInt16 and ProdType is passed as stored,
            // together with the connector and slave ID.
            var cpuCode = device.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.CpuCode.ConvertHexStringToUInt16();
            var prodType = device.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation.ProdType;
            var model = new FirmwareUpdateModel(node.ConnectorSetting.GetConnector(), slaveId, cpuCode, prodType, 0, null);

            _setUiState(UiState.Down);
            var form = new Form_FirmwareUpdateTool("Firmware Update Tool", model);
            SaveIspIni(currentFocus);
            form.ShowDialog();
            // Because the dialog is modal, the UI is raised again only after the firmware window
            // closes.
            EnableUi();
        }

        public void OpenDciSoft(BuildingBlock currentFocus)
        {
            if (!ExternalExecute.IsDotNet4Installed())
            {
                return;
            }

            if (!ExternalExecute.IsInstalled(ExternalExecute.Soft.DCI))
            {
                WriteBuilderNotInstalledMessage(ExternalExecute.Soft.DCI, ExternalExecute.Soft.DCI);
                return;
            }

            if (!NecessaryCheckBeforeOpenExternalSoftware(currentFocus) || !CheckIfConnectorIsCommgr(currentFocus.NodeId, ExternalExecute.Soft.DCI))
            {
                return;
            }

            var node = Project.UserProject.Node.GetNodeOperator(currentFocus.NodeId);
            var connector = node.ConnectorSetting;

            // The tool starts with an empty argument string, so it receives no project or module
            // context.
            var args = string.Empty;
            _setUiState(UiState.Down);
            SaveIspIni(currentFocus);
            ExternalExecute.Run(ExternalExecute.Soft.DCI, args, EnableUi);
        }

        public void OpenScmsoft(BuildingBlock currentFocus)
        {
            if (!ExternalExecute.IsDotNet4Installed())
            {
                return;
            }

            if (!ExternalExecute.IsInstalled(ExternalExecute.Soft.SCMsoft))
            {
                // The not-installed message reports SCMsoft as bundled in DCI.
                WriteBuilderNotInstalledMessage(ExternalExecute.Soft.SCMsoft, ExternalExecute.Soft.DCI);
                return;
            }

            if (!NecessaryCheckBeforeOpenExternalSoftware(currentFocus) || !CheckIfConnectorIsCommgr(currentFocus.NodeId, ExternalExecute.Soft.SCMsoft))
            {
                return;
            }

            var node = Project.UserProject.Node.GetNodeOperator(currentFocus.NodeId);
            var nodeDataSource = node.ConnectorSetting.DataSource as CommgrConnectorSource;
            // Logs an error and stops if the data source is not a CommgrConnectorSource, because
            // its DriverName is needed to look up the driver.
            if (nodeDataSource == null)
            {
                Log.Write(SolsaVel.Define.Enum.Level.Error, $"{ExternalExecute.Soft.SCMsoft.GetDisplayName()} requires COMMGR to communicate with device");
                return;
            }

            var protocolStackIndex = string.Empty;
            // driverId starts at -1 and is filled by the name lookup. The driver type is then read
            // from that ID.
            var driverId = -1;
            CommgrSetInfo.GetDriverIdByDriverName(nodeDataSource.DriverName, ref driverId);
            CommgrSetInfo.GetDriverType(driverId, out var driverInterface);
            // Only IP-type and EtherNet/IP driver interfaces map to a protocol stack index. Any
            // other interface leaves the argument empty.
            if (driverInterface == CommgrSetInfo.DriverInterface.IPType)
            {
                protocolStackIndex = ((int)ExternalExecute.ProtocolStackIndex.SR2XBACS5Ethernet).ToString();
            }
            else if (driverInterface == CommgrSetInfo.DriverInterface.ETHERNETIP)
            {
                protocolStackIndex = ((int)ExternalExecute.ProtocolStackIndex.SR2XBEIPClient).ToString();
            }

            var mode = string.Empty;
            var device = node.GetModuleBase(currentFocus.RackId, currentFocus.ModuleId);
            // The warning depends on the main module's power-on IO allocation mode, Manual or
            // AssignTheMaximumValueInAllocatedArea. The dialog offers only OK, so the launch
            // always continues.
            var mainModule = node.GetMainModuleBase().FieldBus.HardwareConfiguration as IModuleEnable;
            if (mainModule != null)
            {
                if (mainModule.GetIoAllocationSettingWhenPowerOnMode() == IoAllocationSettingWhenPowerOnMode.Manual || mainModule.GetIoAllocationSettingWhenPowerOnMode() == IoAllocationSettingWhenPowerOnMode.AssignTheMaximumValueInAllocatedArea)
                {
                    MyRestrictMessageBox.ShowDialog(Message.DownloadWhenManualFlags, SolsaVel.Language.Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                }
            }

            // Uses the same device-type mapping as the EtherCAT and EtherNet/IP launchers. Other
            // types leave mode empty.
            if (device.FieldBus.HardwareConfiguration.ProductInfo.DeviceType == DeviceType.SummitMaster)
            {
                mode = ((int)ExternalExecute.SummitModeMode.SummitMaster).ToString();
            }
            else if (device.FieldBus.HardwareConfiguration.ProductInfo.DeviceType == DeviceType.AhPlc)
            {
                mode = ((int)ExternalExecute.SummitModeMode.AHMaster).ToString();
            }
            else if (device.FieldBus.HardwareConfiguration.ProductInfo.DeviceType == DeviceType.MotionPre || device.FieldBus.HardwareConfiguration.ProductInfo.DeviceType == DeviceType.MotionAxc)
            {
                mode = ((int)ExternalExecute.SummitModeMode.MotionSlave).ToString();
            }

            var progID = Thread.CurrentThread.CurrentUICulture.LCID.ToString();
            var projectPath = Project.UserProject.Node.GetDedicatedStationDirectoryForNode(currentFocus.NodeId, out var projectName);
            // The project file path is the station directory plus the bare project name, with no
            // extension.
            var projectFilePath = Path.Combine(projectPath, $@"{projectName}");
            // Produces, for example, "1033 <mode> <stack> '<dir>\<projectName>'".
            var args = $"{progID} {mode} {protocolStackIndex} '{projectFilePath}'";
            _setUiState(UiState.Down);
            SaveIspIni(currentFocus);
            ExternalExecute.Run(ExternalExecute.Soft.SCMsoft, args, EnableUi);
        }

        public void OpenEnConfig(BuildingBlock currentFocus)
        {
            if (!ExternalExecute.IsDotNet4Installed())
            {
                return;
            }

            // Unlike the EtherNet/IP launcher, the data-exchange prompt here comes before the
            // install check, so it can appear even when EnConfig is missing.
            if (IsNeedPromptMessageForEnablingDataExchangeFunction(currentFocus.RackId, currentFocus.NodeId, currentFocus.ModuleId))
            {
                if (MyRestrictMessageBox.ShowDialog(Message.IsNeedPromptMessageForEnableDataExchange, SolsaVel.Language.Common.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                {
                    return;
                }
            }
            if (!ExternalExecute.IsInstalled(ExternalExecute.Soft.EnConfig))
            {
                WriteBuilderNotInstalledMessage(ExternalExecute.Soft.EnConfig, ExternalExecute.Soft.EnConfig);
                return;
            }

            if (!NecessaryCheckBeforeOpenExternalSoftware(currentFocus) || !CheckIfConnectorIsCommgr(currentFocus.NodeId, ExternalExecute.Soft.EnConfig))
            {
                return;
            }

            var node = Project.UserProject.Node.GetNodeOperator(currentFocus.NodeId);
            var connector = node.ConnectorSetting;
            var device = node.GetModuleBase(currentFocus.RackId, currentFocus.ModuleId);
            // Only AhXxEn configurations continue. They provide the DDF parameters read next.
            if (!(device.FieldBus.HardwareConfiguration is AhXxEn ah2))
            {
                return;
            }

            // Parameters 53 and 55 give the start addresses. Their Max fields are used below, not
            // their Value strings.
            var inputStartAdrParameter = ah2.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 53);
            var outputStartAdrParameter = ah2.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 55);

            // 自動識別BlockNumber演算法
            string GetBlockNumber(ModulePosition positionSide, int rackNo, int slotIndex, string rackName)
            {
                // InRack always yields an empty block number. Left yields "00" only for rack 0.
                // Right joins rackNo + 1 with slotIndex - offset - 1 as text, where offset is 2
                // when the rack name contains "R1-" and 1 otherwise. For rack 0, slot 4 with no
                // "R1-", that gives "1" + "2" = "12".
                if (positionSide == ModulePosition.InRack)
                {
                    return string.Empty;
                }

                if (positionSide == ModulePosition.Left)
                {
                    if (rackNo == 0)
                    {
                        return "00";
                    }

                    return string.Empty;
                }

                if (positionSide == ModulePosition.Right)
                {
                    var offset = rackName.Contains("R1-") ? 2 : 1;
                    // The int on the left is concatenated with the string on the right, not added
                    // to it, because the right operand is already a string.
                    return (rackNo + 1) + (slotIndex - offset - 1).ToString();
                }

                return string.Empty;
            }

            // The missing-parameter check runs after the local function is declared but before any
            // value is used.
            if (inputStartAdrParameter == null || outputStartAdrParameter == null)
            {
                return;
            }

            var inputStartAdr = inputStartAdrParameter.Max;
            var outputStartAdr = outputStartAdrParameter.Max;
            var projectPath = Project.UserProject.Node.GetDedicatedStationDirectoryForNode(currentFocus.NodeId, out var projectName);

            var rack = node.GetRackInfo(currentFocus.RackId) as EntityRack;
            var rackIndex = node.GetRackIndexByRackId(currentFocus.RackId);
            // Every call passes ModulePosition.Right, so only the Right branch of GetBlockNumber
            // is reached from here.
            var blockNumber = GetBlockNumber(ModulePosition.Right, rackIndex, currentFocus.SlotIndex.Value, rack.Name);

            var progID = Thread.CurrentThread.CurrentUICulture.LCID.ToString();
            // The verbatim string turns "" into a literal double quote, giving
            // "\"<projectPath>\<projectName>\" 12 1033 <in> <out>".
            var args = $@"""{projectPath}\{projectName}"" {blockNumber} {progID} {inputStartAdr} {outputStartAdr}";
            _setUiState(UiState.Down);
            SaveIspIni(currentFocus);
            ExternalExecute.Run(ExternalExecute.Soft.EnConfig, args, EnableUi);
        }

        public void OpenSyconNet(BuildingBlock currentFocus)
        {
            if (!ExternalExecute.IsDotNet4Installed())
            {
                return;
            }

            if (!ExternalExecute.IsInstalled(ExternalExecute.Soft.Sysnet))
            {
                WriteBuilderNotInstalledMessage(ExternalExecute.Soft.Sysnet, ExternalExecute.Soft.Sysnet);
                return;
            }

            if (!NecessaryCheckBeforeOpenExternalSoftware(currentFocus) || !CheckIfConnectorIsCommgr(currentFocus.NodeId, ExternalExecute.Soft.Sysnet))
            {
                return;
            }

            var node = Project.UserProject.Node.GetNodeOperator(currentFocus.NodeId);
            var connector = node.ConnectorSetting;

            // Like DCI, SyCon.net starts with an empty argument string.
            var args = string.Empty;
            _setUiState(UiState.Down);
            SaveIspIni(currentFocus);
            ExternalExecute.Run(ExternalExecute.Soft.Sysnet, args, EnableUi);
        }

        public void OpenPingTestTool()
        {
            if (!ExternalExecute.IsDotNet4Installed())
            {
                return;
            }

            // Passes the culture name, such as "en-US", rather than the numeric LCID. The UI stays
            // active and no callback is given.
            var langId = Thread.CurrentThread.CurrentUICulture.Name;
            ExternalExecute.Run(ExternalExecute.Soft.PingTester, langId);
        }

        public void OpenIpManager()
        {
            if (!ExternalExecute.IsDotNet4Installed())
            {
                return;
            }

            string style = string.Empty;
            // Any skin other than Light selects the dark style.
            if (EnvironmentSettingInfo.Instance.GeneralInfo.Skin == EnvironmentSettingThemeStyle.Light)
            {
                style = "Visual Studio 2013 Blue";
            }
            else
            {
                style = "Visual Studio 2013 Dark";
            }

            // Produces, for example, "Lang=en-US,Style=Visual Studio 2013 Dark".
            string paramter = "Lang=" + Thread.CurrentThread.CurrentUICulture.Name + ",Style=" + style;
            ExternalExecute.Run(ExternalExecute.Soft.IpManager, paramter);
        }

        public void OpenDhcpServer()
        {
            if (!ExternalExecute.IsDotNet4Installed())
            {
                return;
            }

            // Passes the culture name only, as the ping tester does, without saving or lowering
            // the UI.
            var langId = Thread.CurrentThread.CurrentUICulture.Name;
            ExternalExecute.Run(ExternalExecute.Soft.DhcpServer, langId);
        }

        /// <summary>
        /// Raises the UI again. It is passed to ExternalExecute.Run and to the LC wizard as the
        /// completion callback, and called directly after the firmware dialog.
        /// </summary>
        private void EnableUi()
        {
            _setUiState(UiState.Up);
        }

        /// <summary>
        /// Returns false when the node is not found or its connector is a simulator (with an error
        /// logged). Otherwise it returns true when no save is wanted, or the result of the save
        /// delegate.
        /// </summary>
        private bool NecessaryCheckBeforeOpenExternalSoftware(BuildingBlock currentFocus, bool saveProject = true)
        {
            var nodeOperator = Project.UserProject.Node.GetNodeOperator(currentFocus.NodeId);
            if (nodeOperator == null)
            {
                return false;
            }

            if (nodeOperator.ConnectorSetting.IsSimulator)
            {
                Log.Write(SolsaVel.Define.Enum.Level.Error, Message.OperationNotSupportedByCommgrSimulator);
                return false;
            }

            return !saveProject || _saveBeforeOpenSoftware();
        }

        /// <summary>
        /// Chooses between the plain and the bundled message by comparing the two values, then logs
        /// either one at Error level without showing a dialog.
        /// </summary>
        private void WriteBuilderNotInstalledMessage(ExternalExecute.Soft target, ExternalExecute.Soft bundledIn)
        {
            string message;
            if (target == bundledIn)
            {
                message = string.Format(Message.ExternalSoftwareNotInstalled, target.GetDisplayName());
            }
            else
            {
                message = string.Format(Message.ExternalBundledSoftwareNotInstalled, target.GetDisplayName(), bundledIn.GetDisplayName());
            }

            Log.Write(SolsaVel.Define.Enum.Level.Error, message);
        }

        private bool CheckIfConnectorIsCommgr(Guid nodeId, ExternalExecute.Soft soft)
        {
            var connector = Project.UserProject.Node.GetNodeOperator(nodeId).ConnectorSetting;

            // Compares only the connector's declared Type, and the message names the tool that was
            // asked for.
            if (connector.DataSource.Type != ConnectorType.COMMGR)
            {
                var message = string.Format(Message.ExternalSoftRequiresCommgrSetting, soft.GetDisplayName());
                Log.Write(Level.Error, message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true only when the hardware supports the EnConfig builder, is an AhXxEn, and has
        /// DDF parameter 24 with Value exactly "0000". Any earlier failing test returns false.
        /// </summary>
        private bool IsNeedPromptMessageForEnablingDataExchangeFunction(Guid rackId, Guid nodeId, Guid moduleId)
        {
            var node = Project.UserProject.Node.GetNodeOperator(nodeId);
            var device = node.GetModuleBase(rackId, moduleId);
            var isSupport = device.FieldBus.HardwareConfiguration as IExternalBuilderSupport;
            if (isSupport == null)
            {
                return false;
            }

            // SupportBuilder is copied to a list and searched for an entry whose ExternalBuilder
            // is EnConfig.
            var isSupportEnConfig = isSupport.SupportBuilder.ToList().Any(x => x.ExternalBuilder == ExternalExecute.Soft.EnConfig);
            if (isSupportEnConfig == false)
            {
                return false;
            }

            var isAhXxEn = device.FieldBus.HardwareConfiguration is AhXxEn;
            if (!isAhXxEn)
            {
                return false;
            }

            var inputStartAdrParameter = device.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == 24);
            if (inputStartAdrParameter.Value == "0000")
            {
                return true;
            }

            return false;
        }

        // 同Master底下Module Order
        private int GetNioOrder(NodeOperator nodeOperator, Guid moduleId)
        {
            // Racks are visited by index from 0 to the rack count, so the order follows rack
            // index, not the order of GetAllRackId.
            var rackCount = nodeOperator.GetAllRackId().ToList().Count;
            var nioNo = 0;
            for (int i = 0; i < rackCount; i++)
            {
                var rackId = nodeOperator.GetRackIdByRackIndex(i);
                foreach (var module in nodeOperator.GetRackInfo(rackId).GetModuleBaseList())
                {
                    // Group masters, main modules and anything whose DetailModuleType is not
                    // ExternalDevice are skipped and do not advance the counter.
                    if (module.IsGroupMaster || module.IsMainModule || module.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.ExternalDevice)
                    {
                        continue;
                    }

                    if (module.Id == moduleId)
                    {
                        // The result is the zero-based position among counted modules. With
                        // external devices A, B and C in that order, C returns 2.
                        return nioNo;
                    }

                    nioNo++;
                }
            }

            // A module that is never found also returns 0, the same value as the first external
            // device.
            return 0;
        }

        private void SaveIspIni(BuildingBlock currentFocus)
        {
            // Builds the same "<dir>\<projectName>.ini" path that the EtherNet/IP launcher edits.
            // Every launcher except the ping, IP manager and DHCP tools calls this just before
            // starting its tool.
            var projectPath = Project.UserProject.Node.GetDedicatedStationDirectoryForNode(currentFocus.NodeId, out var projectName);
            var iniFile = Path.Combine(projectPath, $@"{projectName}.ini");
            var nodeOperator = Project.UserProject.Node.GetNodeOperator(currentFocus.NodeId);
            // If the node operator is not found, the null-conditional call skips the write
            // silently.
            nodeOperator?.SaveIniFile(iniFile);
        }
    }
}
