/*
 * Prepares and starts an external configuration program for communication modules whose names
 * contain "SCM". RunSoftwareFlow checks the product series, parameter settings, registry
 * installation and connection driver, then calls LaunchSCMFlow, after confirming and killing any
 * running instance. LaunchSCMFlow rebuilds a per-device INI file under the project's device
 * folder: it reads the project name, the sync ID counter and the per-module sync IDs from the old
 * file before deleting it, then writes driver details and one slot section per matching module. It
 * then starts the program with the INI path and disables the hardware configuration view until the
 * base class's exit handler re-enables it. The fields iniParser, usedSyncID,
 * scmModuleMappingSyncID, seriesType, deviceNum and deviceSlot are set by earlier steps and read
 * by later ones, so this call order is required.
 */
using CommgrDriverType = PelreLin.DranoVel.Communication.Commgr.CommgrDriverType;
using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;

using PelreLin.DranoVel.Plc.Product;

using PelreLin.DranoVel.Core.IniFile;
using PelreLin.DIAStudio.RegInfo;
using PelreLin.DranoVel.WinOS;
using PelreLin.DranoVel.Communication.Setup.Commgr;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.Communication.Driver;
using PelreLin.DranoVel.BribeLor.Modules.Solution;
using PelreLin.DIAStudio.AppInfo;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;


namespace PelreLin.DranoVel.Plc.Function.HWConfig.ThirdParty
{
    using IniParser = PelreLin.DranoVel.Core.IniFile.IniParser;
    /// <summary>
    /// Set up by the base constructor; all work starts from RunSoftwareFlow.
    /// </summary>
    public class ScmSoft : ThirdPartySoftwareBase
    {

        private const string REGIST_PATH = @"Software\Microsoft\Windows\CurrentVersion\App Paths\DCISoft.exe";
        private const string SCM_FOLDER_NAME = "SCM";
        private const string SOFT_APP_NAME = "SCMSoft";

        private IniParser iniParser;
        private Process _scmProcess;

        /// <summary>
        /// Maps a module's unique ID, as text, to the sync ID found in the previous INI file, so
        /// that a module keeps its sync ID when the file is regenerated.
        /// </summary>
        private readonly Dictionary<string, int> scmModuleMappingSyncID = new Dictionary<string, int>();
        /// <summary>
        /// Holds the last sync ID handed out. A value of -1 means none has been used yet, so the
        /// first new module gets 0.
        /// </summary>
        private int usedSyncID = -1;

        private readonly string ProductSeries_DVP = "DVP";
        private readonly List<string> ProductSeries_AS = new List<string>() { "AS300", "AS200", "AS100", "AS" };
        /// <summary>
        /// Chosen in RunSoftwareFlow and passed to the program as a launch argument: 5 for a DVP
        /// main device, 2 for an AS-series selected module, otherwise -1.
        /// </summary>
        private int seriesType = -1;

        private string deviceNum = string.Empty;

        private int deviceSlot = -1;

        public ScmSoft(IPlcResource resource, HWModuleManager hWModuleManager, ModuleSettingManager moduleSettingManager, ThirdPartyItem thirdPartyItem)
            : base(resource, hWModuleManager, moduleSettingManager, thirdPartyItem)
        { }

        internal override void RunSoftwareFlow(IVirtualRack virtualRack)
        {
            var selectedModule = virtualRack.SelectedModule;

            // Because && binds tighter than ||, a DVP main device passes without any parameter
            // check. An AS-series selected module passes only if IsParameterSettingCorrect also
            // succeeds.
            if (virtualRack.MainDeviceModule.DDF.Product.ProdSeries == ProductSeries_DVP ||
                ProductSeries_AS.Contains(selectedModule.DDF.Product.ProdSeries) && IsParameterSettingCorrect(selectedModule))
            {
                if (virtualRack.MainDeviceModule.DDF.Product.ProdSeries == ProductSeries_DVP)
                    seriesType = 5;
                else if (ProductSeries_AS.Contains(selectedModule.DDF.Product.ProdSeries) && IsParameterSettingCorrect(selectedModule))
                    seriesType = 2;

                // Strips the hex prefix, so a serial number of "0x1234" is passed as "1234".
                deviceNum = virtualRack.SelectedModule.DDF.Product.SerialNumber.Replace("0x", "");
                // Uses the absolute value, so an index of -3 gives slot 3.
                deviceSlot = Math.Abs(selectedModule.Index);

                if (RegitryInfo.IsAppInstall(REGIST_PATH, out RegeditInfo regeditInfo))
                {
                    // Both values are null when Communication is not a PlcCommunication, and null
                    // counts as not connected.
                    bool? isConnectToResource = (plcResource.Communication as PelreLin.DranoVel.PLC.Function.Communication.PlcCommunication)?.IsConnected;
                    var commgrSetup = (plcResource.Communication as PelreLin.DranoVel.PLC.Function.Communication.PlcCommunication)?.CommgrSetup;
                    // When connected, the full communication manager pre-check runs before the
                    // driver type check. When not connected, only the driver type is checked.
                    if (isConnectToResource.HasValue && isConnectToResource.Value)
                    {
                        if (!IsPreCheckCommgrSuccess(commgrSetup))
                        {
                            return;
                        }
                        else
                        {
                            if (!IsConnectionSupport(commgrSetup))
                            {
                                MessageBoxService.Show(GetMultilanguage("HWC_COMMUNICATION_MODULE_SCM_CONNECT_SUPPORT"),
                                 GetMultilanguage("BOP_Error"), System.Windows.MessageBoxImage.Hand);
                                return;
                            }
                        }
                    }
                    else
                    {
                        if (!IsConnectionSupport(commgrSetup))
                        {
                            MessageBoxService.Show(GetMultilanguage("HWC_COMMUNICATION_MODULE_SCM_CONNECT_SUPPORT"),
                             GetMultilanguage("BOP_Error"), System.Windows.MessageBoxImage.Hand);
                            return;
                        }
                    }

                    // If no process with this name is running, the program is launched directly.
                    // Otherwise the user must confirm before the running instance is killed and
                    // relaunched.
                    if (ProcessHelper.GetProcess(SOFT_APP_NAME) == null)
                    {
                        LaunchSCMFlow(virtualRack, regeditInfo, commgrSetup);
                    }
                    else
                    {
                        if (MessageBoxService.Show(GetMultilanguage("HWC_COMMUNICATION_MODULE_SCM_REOPEN"),
                            GetMultilanguage("BOP_Confirmation"), "", System.Windows.MessageBoxButton.OKCancel, System.Windows.MessageBoxImage.Question, ButtonType.Default) == System.Windows.MessageBoxResult.OK)
                        {
                            ProcessHelper.Kill(SOFT_APP_NAME);
                            LaunchSCMFlow(virtualRack, regeditInfo, commgrSetup);
                        }
                    }
                }
                else
                {
                    MessageBoxService.Show(GetMultilanguage("HWC_COMMUNICATION_CARD_DCI_NOT_INSTALL"),
                        GetMultilanguage("BOP_Error"), System.Windows.MessageBoxImage.Hand);
                }
            }
            else
            {
                MessageBoxService.Show(GetMultilanguage("HWC_COMMUNICATION_MODULE_SCM_PARAMETER_INVALID"),
                      GetMultilanguage("BOP_Error"), System.Windows.MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// The INI file must be written before launch because the program receives its path. The
        /// view is disabled only if both earlier steps finish without throwing. Any exception shows
        /// a combined failure message and is written to the error log.
        /// </summary>
        private void LaunchSCMFlow(IVirtualRack virtualRack, RegeditInfo regeditInfo, IModbusCommgrSetup commgrSetup)
        {
            try
            {
                GenerateINIFile(virtualRack, commgrSetup);
                LaunchSCMSoft(regeditInfo, commgrSetup);
                DisableHWConfigView();
            }
            catch (Exception ex)
            {
                MessageBoxService.Show(GetMultilanguage("HWC_COMMUNICATION_MODULE_SCM_LAUNCH_FAIL") + "\n" +
                    GetMultilanguage("HWC_COMMUNICATION_CARD_DCI_NOT_INSTALL"),
                    GetMultilanguage("BOP_Error"), System.Windows.MessageBoxImage.Hand);
                PelreLin.DranoVel.Delta.ErrorDump.WriteErrorLogMessage(true, true, "Launch SCM Fail", "Parse ini file may go wrong !!", ex);
            }
        }

        /// <summary>
        /// Accepts only serial, virtual COM and Ethernet drivers. Returns false if the driver named
        /// in the setup cannot be found.
        /// </summary>
        private bool IsConnectionSupport(IModbusCommgrSetup commgrSetup)
        {
            if (commgrSetup.CommgrHelper.GetDriver(commgrSetup.SetupData.DriverName, out CommgrDriver driver))
            {
                if (driver.DriverType == CommgrDriverType.Serial || driver.DriverType == CommgrDriverType.VirtualCOM ||
                    driver.DriverType == CommgrDriverType.Ethernet)
                {
                    return true;
                }
            }

            return false;
        }

        private string GetSCMFolder()
        {
            // Builds ProjectDirectory/DeviceName/SCM and creates the folder if it does not exist.
            string path = Path.Combine(Path.Combine(plcResource.ProjectDirectory, plcResource.DeviceName), SCM_FOLDER_NAME);
            if (!Directory.Exists(path)) Directory.CreateDirectory(path);

            return path;
        }

        private void GenerateINIFile(IVirtualRack virtualRack, IModbusCommgrSetup commgrSetup)
        {
            // If the configured driver is not found, nothing is written and the INI file is left
            // as it was.
            if (commgrSetup.CommgrHelper.GetDriver(commgrSetup.SetupData.DriverName, out CommgrDriver driver))
            {
                // One INI file per device, named after the device ID.
                var iniFileName = (plcResource.Device.ID).ToString() + ".ini";

                iniParser = new IniParser(Path.Combine(GetSCMFolder(), iniFileName));

                // Both reads must happen before DeleteINIFile, because they take the stored
                // counter and module sync IDs from the old file.
                ReadUsedSyncID();

                ReadINIModuleSyncID();

                // Keeps the project name across regenerations. A timestamp-based name is used only
                // when the file or key does not exist yet.
                string projectName = iniParser.ReadIniFile("PRJ_DATA", "PROJECT_NAME", ProduceSCMFileNameByDate());
                // Deleting the file drops slot sections of modules that are no longer in the rack
                // before everything is rewritten.
                DeleteINIFile();

                iniParser.WriteIniFile("PRJ_DATA", "PROJECT_NAME", projectName);

                SetCommgrInfo(commgrSetup, driver);

                // Only communication-type modules whose name contains "SCM" get a slot section.
                foreach (var module in virtualRack.ModuleLists)
                {
                    if (module.ModuleType == HWProductFunction.Communication &&
                        module.ModuleName.Contains(SCM_FOLDER_NAME))
                    {
                        GenerateModuleInfoINI(module);
                    }
                }

                // Written last, after GenerateModuleInfoINI has advanced the counter for each
                // newly numbered module.
                iniParser.WriteIniFile("HW_CFG", "USED_SYNC_ID", usedSyncID);
            }
        }

        private void SetCommgrInfo(IModbusCommgrSetup commgrSetup, CommgrDriver commgr)
        {
            var mSetupData = commgrSetup.SetupData;

            iniParser.WriteIniFile("COM_MAN", "DRIVER_ID", commgr.DriverId);
            iniParser.WriteIniFile("COM_MAN", "DRIVER_NAME", commgr.DriverName);
            iniParser.WriteIniFile("COM_MAN", "CON_INTERFACE", (int)commgr.DriverType);
            // The rack ID is always written as 1.
            iniParser.WriteIniFile("HW_CFG", "RACK_ID1", 1);

            // 網路
            iniParser.WriteIniFile("COM_MAN", "TARGET_IP", string.Empty);
            iniParser.WriteIniFile("COM_MAN", "TARGET_PORT", string.Empty);

            // GateWay
            iniParser.WriteIniFile("COM_MAN", "TARGET_STATION", string.Empty);
            iniParser.WriteIniFile("COM_MAN", "COM_NUM", string.Empty);

            if (commgr.DriverType == CommgrDriverType.Ethernet)
            {
                iniParser.WriteIniFile("COM_MAN", "TARGET_IP", mSetupData.IP);
                iniParser.WriteIniFile("COM_MAN", "TARGET_PORT", mSetupData.Port);
            }
            else if (commgr.DriverType == CommgrDriverType.Serial)
            {
                iniParser.WriteIniFile("COM_MAN", "TARGET_STATION", mSetupData.StationNumber);
                // Drops the first three characters of the port name, so "COM5" becomes "5".
                var comValue = commgr.ComPortInfo.PortName.Substring(3);
                iniParser.WriteIniFile("COM_MAN", "COM_NUM", comValue);
            }
        }

        private void ReadUsedSyncID()
        {
            // TryParse sets usedSyncID to 0 on failure, which is why the else branch resets it to
            // -1.
            if (int.TryParse(iniParser.ReadIniFile("HW_CFG", "USED_SYNC_ID", string.Empty), out usedSyncID))
            {
                // Wraps values above 0xFFFF into 16 bits. For example, 70000 becomes 70000 - 65536
                // = 4464.
                if (usedSyncID > 0xFFFF) usedSyncID %= 0x10000;
            }
            else
            {
                usedSyncID = -1;
            }
        }

        private void ReadINIModuleSyncID()
        {
            // Cleared first so that no entries remain from an earlier launch on this instance.
            scmModuleMappingSyncID.Clear();
            if (File.Exists(iniParser.Path))
            {
                string uniqueID = string.Empty;
                string syncID = string.Empty;
                foreach (var line in File.ReadAllLines(iniParser.Path))
                {
                    // Sections are named "SLOT1" plus a zero-based index: SLOT10, SLOT11, and so
                    // on. Every such section in the file is read, so gaps between slots are
                    // skipped.
                    var trimmed = line.Trim();
                    if (!trimmed.StartsWith("[SLOT1") || !trimmed.EndsWith("]")) continue;
                    // Removes the surrounding brackets, so "[SLOT10]" gives the section name
                    // "SLOT10".
                    var slotSection = trimmed.Substring(1, trimmed.Length - 2);
                    uniqueID = iniParser.ReadIniFile(slotSection, "UNIQE_ID", string.Empty);
                    syncID = iniParser.ReadIniFile(slotSection, "SYNCH_ID", string.Empty);

                    // The first section that holds a given unique ID wins, and entries with an
                    // empty or non-integer sync ID are ignored.
                    if (!string.IsNullOrEmpty(uniqueID) && !string.IsNullOrEmpty(syncID) && !scmModuleMappingSyncID.ContainsKey(uniqueID))
                    {
                        if (int.TryParse(syncID, out int result))
                        {
                            scmModuleMappingSyncID.Add(uniqueID, result);
                        }
                    }
                }
            }
        }

        private void GenerateModuleInfoINI(IControllerModuleBase module)
        {
            // Uses module.Index - 1, the zero-based index of the SLOT1 sections that
            // ReadINIModuleSyncID reads.
            var sectionName = $"{"SLOT"}1{module.Index - 1}";

            // The module ID is "0x" followed by the QIPCode from character index 9 onward.
            iniParser.WriteIniFile(sectionName, "MODULE_ID", $"0x{module.DDF.QIPCode.Substring(9)}");

            int syncID;
            // A module found in the old file reuses its stored sync ID. Any other module takes the
            // next value of the counter, so with the counter at -1 the first new module gets 0.
            // The counter is not wrapped here.
            if (scmModuleMappingSyncID.ContainsKey(module.ID.ToString()))
            {
                syncID = scmModuleMappingSyncID[module.ID.ToString()];
            }
            else
            {
                syncID = ++usedSyncID;
            }

            iniParser.WriteIniFile(sectionName, "SYNCH_ID", syncID);
            iniParser.WriteIniFile(sectionName, "UNIQE_ID", module.ID);

            // Param 1
            int RS485 = 1, RS232 = 2, MPI = 3;

            // Reads the combo box index of parameter 0x0001. Indexes 1 to 3 are written zero-based
            // as 0 to 2, and any other value, including -1 when the parameter cannot be resolved,
            // is written as empty.
            int param1Value = GetParameterComboBoxIndex(module, 0x0001);
            if (param1Value == RS485 || param1Value == RS232 || param1Value == MPI)
                iniParser.WriteIniFile(sectionName, "PROTOCOL1", param1Value - 1);
            else
                iniParser.WriteIniFile(sectionName, "PROTOCOL1", string.Empty);

            // Same mapping for parameter 0x0015, written as the second protocol.
            int param21Value = GetParameterComboBoxIndex(module, 0x0015);
            if (param21Value == RS485 || param21Value == RS232 || param21Value == MPI)
                iniParser.WriteIniFile(sectionName, "PROTOCOL2", param21Value - 1);
            else
                iniParser.WriteIniFile(sectionName, "PROTOCOL2", string.Empty);

            // Ext1 and Ext2
            var AFC = module.FCCardBaseList?.First();
            var BFC = module.FCCardBaseList?.Last();

            if (AFC != null)
            {
                iniParser.WriteIniFile(sectionName, "EXT1_INPUT_ADDR", AFC.RegInputAddressStart);
                iniParser.WriteIniFile(sectionName, "EXT1_OUTPUT_ADDR", AFC.RegOutputAddressStart);
            }
            if (BFC != null)
            {
                iniParser.WriteIniFile(sectionName, "EXT2_INPUT_ADDR", BFC.RegInputAddressStart);
                iniParser.WriteIniFile(sectionName, "EXT2_OUTPUT_ADDR", BFC.RegOutputAddressStart);
            }
            // Written as the packed integer produced by TransformVersion.
            iniParser.WriteIniFile(sectionName, "CURRENT_FW_VERSION", TransformVersion(module.DDFversion));
        }

        private void LaunchSCMSoft(RegeditInfo regeditInfo, IModbusCommgrSetup commgrSetup)
        {
            // Nothing is launched when the registry entry has no path, or when the driver is
            // missing or of another type.
            if (!string.IsNullOrEmpty(regeditInfo.Path))
            {
                if (commgrSetup.CommgrHelper.GetDriver(commgrSetup.SetupData.DriverName, out CommgrDriver driver))
                {
                    int mInterface;
                    if (driver.DriverType == CommgrDriverType.Serial || driver.DriverType == CommgrDriverType.VirtualCOM)
                    {
                        mInterface = 0; // 設備透過GateWay(WiFi、BlueTooth)連線直連方式
                    }
                    else if (driver.DriverType == CommgrDriverType.Ethernet)
                    {
                        mInterface = 1; //透過內建網卡連線複合式
                    }
                    else
                    {
                        return;
                    }

                    _scmProcess = new Process();

                    // The executable name is appended directly to the registry path with no
                    // separator inserted between them.
                    ProcessStartInfo info = new ProcessStartInfo(regeditInfo.Path + @"SCMSoft.exe");

                    var lcid = UIFrameworkManager.LanguageManager.CurrentCulture.LCID;
                    // The whole argument list is wrapped in double quotes. The INI path is given
                    // with its last four characters (".ini") removed and wrapped in single quotes.
                    // For an AS module over Ethernet with LCID 1033, the list starts "1033 2 1".
                    // If seriesType is neither 2 nor 5, no arguments are set.
                    if (seriesType == 2)
                        info.Arguments = $"\"{lcid} {seriesType} {mInterface} '{iniParser.Path.Substring(0, iniParser.Path.Length - 4)}\'\"";
                    else if (seriesType == 5)
                        info.Arguments = $"\"{lcid} {seriesType} {deviceNum} {deviceSlot} '{iniParser.Path.Substring(0, iniParser.Path.Length - 4)}\'\"";

                    _scmProcess.StartInfo = info;

                    // Exited is raised only with EnableRaisingEvents set. The handler clears
                    // IsAppRunning and re-enables the hardware configuration view.
                    _scmProcess.EnableRaisingEvents = true;
                    _scmProcess.Exited += new EventHandler(Process_Exited);

                    // Set before the message box and Start, so the flag is already true while the
                    // program is being started.
                    IsAppRunning = true;

                    var okContent = UIFrameworkManager.LanguageManager.GetString("BOP_NTCWIZARD_DownloadParaThroughWizardTakeEffect");
                    var title = UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION");
                    MessageBoxService.Show(okContent, title, null, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk, System.Windows.MessageBoxResult.OK, ButtonType.Default);

                    _scmProcess.Start();

                    if (_scmProcess != null)
                    {
                        // Queued on the UI dispatcher: it enables the main window, adds the launch
                        // message to the output list, then disables the window again.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            System.Windows.Application.Current.MainWindow.IsEnabled = true;
                            UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.OutputMessages,
                            ErrorListItemType.Information, GetMultilanguage("HWC_COMMUNICATION_MODULE_SCM_LAUNCH"),
                            GetMultilanguage("HWC_HWconfig"), _deviceName, string.Empty));

                            System.Windows.Application.Current.MainWindow.IsEnabled = false;
                        }));


                        _scmProcess.EnableRaisingEvents = true;
                    }
                }
            }
        }

        private bool IsParameterSettingCorrect(IControllerModuleBase module)
        {
            IPlcParameterSetting pmSetting = hwModuleManager.GetParameterByModule(module);

            if (pmSetting != null)
            {
                // True when either pair is set: the card at 0x0000 with the protocol at 0x0001, or
                // the card at 0x0014 with the protocol at 0x0015. In each pair the card index must
                // be 1 to 3 and the protocol index must be 3.
                if ((IsRSFunctionCard(pmSetting, 0x0000) && IsUDLinkProtocol(pmSetting, 0x0001)) ||
                    (IsRSFunctionCard(pmSetting, 0x0014) && IsUDLinkProtocol(pmSetting, 0x0015)))
                    return true;
            }
            return false;
        }

        private bool IsUDLinkProtocol(IPlcParameterSetting parameterSetting, int address)
        {
            int ShowUDLinkValue = 3;
            // Looks up the displayed text in the parameter's combo box items and parses the mapped
            // value as an index. Any step that fails returns false.
            var param = parameterSetting.GetParameterByAddress(address);
            if (param?.ComboboxItem != null)
            {
                if (param.ComboboxItem.TryGetValue(param.BufferValueText, out object value))
                {
                    if (int.TryParse(value.ToString(), out int comboxIndex))
                    {
                        if (comboxIndex == ShowUDLinkValue)
                            return true;
                    }
                }
            }
            return false;
        }

        private bool IsRSFunctionCard(IPlcParameterSetting parameterSetting, int address)
        {
            int RS485 = 1, RS232 = 2, MPI = 3;
            // Uses the same lookup as IsUDLinkProtocol, but accepts indexes 1, 2 or 3.
            var param = parameterSetting.GetParameterByAddress(address);
            if (param?.ComboboxItem != null)
            {
                if (param.ComboboxItem.TryGetValue(param.BufferValueText, out object value))
                {
                    if (int.TryParse(value.ToString(), out int comboxIndex))
                    {
                        if (comboxIndex == RS485 || comboxIndex == RS232 || comboxIndex == MPI)
                            return true;
                    }
                }
            }
            return false;
        }

        private int GetParameterComboBoxIndex(IControllerModuleBase module, int address)
        {
            // Stays -1 when there are no settings for the module, the parameter or its combo box
            // items are missing, the text is not a key, or the value is not an integer.
            int result = -1;
            var pmSetting = hwModuleManager.GetParameterByModule(module);

            if (pmSetting != null)
            {
                var param = pmSetting.GetParameterByAddress(address);

                if (param?.ComboboxItem != null)
                {
                    if (param.ComboboxItem.TryGetValue(param.BufferValueText, out object value))
                    {
                        if (int.TryParse(value.ToString(), out int comboxIndex))
                        {
                            result = comboxIndex;
                        }
                    }
                }
            }
            return result;
        }

        private void DeleteINIFile()
        {
            if (File.Exists(iniParser.Path))
            {
                File.Delete(iniParser.Path);
            }
        }

        private int TransformVersion(string ddfVersion)
        {
            // Only a version with exactly three numeric parts is converted, and any other version
            // gives 0.
            string[] strArray = ddfVersion.Split('.');

            int result = 0;

            if (strArray.Length == 3 && int.TryParse(strArray[0], out var num1) &&
                int.TryParse(strArray[1], out var num2) &&
                int.TryParse(strArray[2], out var num3))
            {
                // The parts are joined, with the middle part padded to two digits, and the result
                // is read as hex. For example, "1.2.3" becomes "1023", which gives 0x1023 = 4131.
                result = Convert.ToInt32($"{num1}{strArray[1].PadLeft(2, '0')}{num3}", 16);
            }

            return result;
        }

        private string ProduceSCMFileNameByDate()
        {
            // Each date and time component is written without zero padding, and DateTime.Now is
            // read once per component.
            return $"SCMCFG_{DateTime.Now.Year}{DateTime.Now.Month}{DateTime.Now.Day}{DateTime.Now.Hour}{DateTime.Now.Minute}{DateTime.Now.Second}";
        }
    }
}
