/*
 * Two pieces of hardware-configuration logic live here. The first scans the main rack and then the
 * remote racks for the first module whose status is MISMATCH, records a description of it, and
 * turns off online IO mapping for every module after it. The second is a blocking upload of one
 * rack's EIP RTU parameters. It looks up the module and IP for the rack, reconnects if needed, and
 * subscribes a handler to the process manager's finish event. It then starts the upload and waits
 * for that handler to run before unsubscribing. The handler converts each returned value according
 * to its parameter's type and writes it to the matching parameter on the UI dispatcher.
 */
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.Plc.Devices;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using Timer = System.Timers.Timer;
using System.Diagnostics.Eventing.Reader;
using PelreLin.DranoVel.Product;
using System.Text;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Plc.Function.HWConfig;

namespace PelreLin.DranoVel.Plc.Function.HWConfig
{
    internal partial class ASHWCommunicationManager : HWCommunicationManager
    {
        #region Util
        /// <summary>
        /// Walks the main rack's modules in order, then every module of each remote rack on the
        /// selected network. Modules before the first MISMATCH are left alone. The mismatching
        /// module sets the description but keeps its own IsOnline_IOMappingEnable, and every later
        /// module gets false. Example: main rack A, B (mismatch), C leaves A untouched, describes
        /// B, and disables C and every remote module. With no mismatch, nothing is written and the
        /// old description stays.
        /// </summary>
        private void UpdateDisMatchModule()
        {
            // The format string receives the module's ExtensionNo as {0} and the rack name as {1}.
            string stationErorr = UIFrameworkManager.LanguageManager.GetString("AS_IOMAPPING_BTN_WARNING");

            bool conflict = false;
            // The explicit cast throws InvalidCastException if MainRack is not a VirtualRackBase.
            foreach (IControllerModuleBase module in ((VirtualRackBase)ModuleSettingManager.VirtualRackList.MainRack).ModuleLists)
            {
                if (conflict)
                {
                    module.IsOnline_IOMappingEnable = false;
                    continue;
                }

                var state = module.StatusIndicator.StatusMatch;
                if (state == StatusIndicator.STATUS_MATCH.MISMATCH)
                {
                    ModuleSettingManager.Str_HWOnlineDisMatchDesc = string.Format(stationErorr, module.ExtensionNo, ((VirtualRackBase)ModuleSettingManager.VirtualRackList.MainRack).Name);
                    // as soon as there is conflict, no need to check all the other modules
                    conflict = true;
                    continue;
                }

            }

            bool hasremote = false;
            // Remote racks are looked up for the currently selected network; both the out flag and
            // a non-null collection are required before scanning.
            ObservableCollection<IVirtualRack> remote = ModuleSettingManager.VirtualRackList.RetRemoteRackInstaceByType(ModuleSettingManager.ModuleRemoteNetwork.SelectedNetwork, out hasremote);
            if (hasremote && remote != null)
            {
                foreach (IVirtualRack rack in remote)
                {
                    foreach (IControllerModuleBase module in rack.ModuleLists)
                    {
                        // The flag carries over from the main-rack loop, so a mismatch there
                        // disables every module in every remote rack.
                        if (conflict)
                        {
                            module.IsOnline_IOMappingEnable = false;
                            continue;
                        }

                        var state = module.StatusIndicator.StatusMatch;
                        if (state == StatusIndicator.STATUS_MATCH.MISMATCH)
                        {
                            ModuleSettingManager.Str_HWOnlineDisMatchDesc = string.Format(stationErorr, module.ExtensionNo, rack.Name);
                            conflict = true;
                            continue;
                        }

                    }

                }

            }

        }

        #endregion


        enum ON_LINE_PROCESS_STATE
        {
            CONV_DATA_START = 0,
            CONV_DATA_DONE = 1,
            SYNC_DATA_START = 2,
            SYNC_DATA_DONE_WAIT_NEW_PKT = 3
        }

        /// <summary>
        /// Blocking upload for a single rack; dummy racks are skipped. The rack's first module is
        /// used as the key to find the module that owns the communication instance and the RTU IP.
        /// </summary>
        private void Upload_EIP_RTU_Parameters(IVirtualRack rack)
        {
            if (rack.IsDummyRack)
            {
                return;
            }

            IControllerModuleBase master_module = rack.ModuleLists?.FirstOrDefault();
            ASModule scmModule;
            String RTU_COMM_IP;
            IVirtualRack RTU_rack;
            string err;
            Get_EIP_RTU_InfoByModuleID(master_module.ID, out scmModule, out RTU_rack, out err, out RTU_COMM_IP);

            // Both a communication instance and a non-empty IP are needed; otherwise the else
            // branch only logs which of the three values was missing.
            if ((scmModule?.scmCommunicationInstance != null) && (!string.IsNullOrEmpty(RTU_COMM_IP)))
            {
                if (scmModule.scmCommunicationInstance.IsConnected == false)
                {
                    // RE-CONNECT TO REMOTE IP IF NOT CONNECTED
                    scmModule.scmCommunicationInstance.SetIpAddress(RTU_COMM_IP);
                    // If reconnecting fails, an error-list entry naming the module and IP is added
                    // and the method returns without uploading.
                    if (scmModule.scmCommunicationInstance.Connect() == false)
                    {
                        string message = UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_REMOTE") + ": " + scmModule.UIModuleInstane.ModuleName + "  " + UIFrameworkManager.LanguageManager.GetString("NWC_IP") + ": " + RTU_COMM_IP + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_UPLOAD_FAIL_CONNECT_IP_EIP_RTU");
                        HWMsg.MessageToErrorList(PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListItemType.Error, message, UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), ModuleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName + " - " + RTU_rack.Name);
                        return;
                    }
                }

                //--Get Upload Parameter Datalist
                ParameterDataInfo paramInfo;
                // Fills paramInfo with the parameter list that is passed to the upload call below.
                scmModule.ParameterSetting.SetRTU_UploadParameterDataInfo(out paramInfo);

                //--Get Upload instance
                CommProcessManager pm = scmModule.scmCommunicationInstance.ProcessManager;

                // Bridges the event-based completion back to this synchronous method: the handler
                // completes it and the caller waits on it.
                TaskCompletionSource<bool> isFinishTcs = new TaskCompletionSource<bool>();
                // Raised by the process manager with the returned parameters and a status. Every
                // property write goes through Dispatcher.Invoke, so values are set on the UI
                // thread.
                Action<List<ParameterDataInfo.CPUParameter>, object, string, ResultStatus> act =
                    (paramList, scmID, commMsg, resultStatus) =>
                    {
                        if (resultStatus == ResultStatus.Success)
                        {
                            foreach (ParameterDataInfo.CPUParameter cpuParam in paramList)
                            {
                                // Returned values are matched to parameters by Modbus address. A
                                // value is skipped if no PlcParameter matches, if ParamRW_Item is
                                // negative, or if the Id is "Param-44".
                                PlcParameter plcParameter = scmModule.ParameterSetting.GetParameterByAddress(cpuParam.ModbusAddress) as PlcParameter;
                                object tmpCPUParamData = cpuParam.GetValue();
                                if (plcParameter != null && plcParameter.ParamRW_Item >= 0 && plcParameter.Id != "Param-44")
                                {
                                    // An exception while converting one value, such as invalid
                                    // Base64 or a null parent lookup, is caught here, so only that
                                    // parameter is skipped and the loop continues.
                                    try
                                    {
                                        if (cpuParam.ValueType.ToString() == "System.String")
                                        {
                                            if (plcParameter.FieldType == PelreLin.DranoVel.Product.DescriptionFile.FieldType.RegisterStateComboBox)
                                            {
                                                Application.Current.Dispatcher.Invoke(() => { plcParameter.ValueText = Convert.ToString(tmpCPUParamData); plcParameter.BufferValueText = Convert.ToString(tmpCPUParamData); });
                                            }
                                            else
                                            {
                                                byte[] tmpBytes;
                                                tmpBytes = cpuParam.RawData;
                                                // String values are decoded from the raw bytes as
                                                // UTF-8 with NUL padding removed, e.g. bytes
                                                // "ab\0\0" become "ab".
                                                var text = Encoding.UTF8.GetString(tmpBytes).Replace("\0", string.Empty); ;
                                                Application.Current.Dispatcher.Invoke(() => { plcParameter.ValueText = text; plcParameter.BufferValueText = text; });

                                                // Password fields hold Base64 text, so the values
                                                // set just above are overwritten. Example: "YWJj"
                                                // decodes to "abc", ValueText becomes "***" (one
                                                // star per character) and BufferValueText keeps
                                                // "abc". Empty text decodes to no bytes and leaves
                                                // both as empty strings.
                                                if (plcParameter.Configure.IsFieldTypePassword == true)
                                                {
                                                    byte[] valueBytes = Convert.FromBase64String(text);

                                                    var strPwd = string.Empty;
                                                    if (valueBytes.Length != 0)
                                                    {
                                                        strPwd = Encoding.UTF8.GetString(valueBytes).Replace("\0", string.Empty);
                                                    }

                                                    var hiddenPwd = string.Empty;
                                                    foreach (char item in strPwd)
                                                    {
                                                        hiddenPwd += "*";
                                                    }

                                                    Application.Current.Dispatcher.Invoke(() => { plcParameter.ValueText = hiddenPwd; plcParameter.BufferValueText = strPwd; });
                                                }
                                            }
                                        }
                                        else if (plcParameter.Id.Contains('.'))
                                        {
                                            //Uint bit parameter 
                                            var dotSplit = plcParameter.Id.Split('.');
                                            // A dotted Id names a bit of a parent word, e.g.
                                            // "P1.3" maps to parent "P1". The whole uploaded value
                                            // is written to the parent rather than to the bit
                                            // parameter.
                                            plcParameter = scmModule.ParameterSetting.GetParameterById(dotSplit[0], false) as PlcParameter;
                                            Application.Current.Dispatcher.Invoke(() => { plcParameter.Value = Convert.ToDouble(tmpCPUParamData); plcParameter.BufferValue = Convert.ToDouble(tmpCPUParamData); });
                                            GetAllUploadBitParamFromParentParamData(plcParameter, scmModule.ParameterSetting);
                                            // Visits bit children "P1.0", "P1.1", and so on,
                                            // copying each BufferValue into Value. The walk stops
                                            // at the first index with no parameter, so a gap ends
                                            // it. It runs after the call above.
                                            int bitIndex = 0;
                                            var bitPlcParameter = scmModule.ParameterSetting.GetParameterById($"{plcParameter.Id}.{bitIndex}", false) as PlcParameter;
                                            while (bitPlcParameter != null)
                                            {
                                                Application.Current.Dispatcher.Invoke(() => { bitPlcParameter.Value = bitPlcParameter.BufferValue; });

                                                bitIndex++;
                                                bitPlcParameter = scmModule.ParameterSetting.GetParameterById($"{plcParameter.Id}.{bitIndex}", false) as PlcParameter;
                                            }
                                        }
                                        else if ((plcParameter.ParameterType == PelreLin.DranoVel.Product.DescriptionFile.ParameterType.Double_Precision_Unsigned
                                                  && !plcParameter.Configure.IsFieldTypeIPAddress
                                                  && !plcParameter.Configure.IsFieldTypeRegisterComboBox
                                                  && !plcParameter.Configure.IsFieldTypeRegisterStateComboBox)
                                                 || plcParameter.ParameterType == PelreLin.DranoVel.Product.DescriptionFile.ParameterType.Double_Precision_Integer)
                                        {
                                            // 32-bit values: the two bytes of each 16-bit word are
                                            // swapped in place while word order is kept. Example:
                                            // raw 12 34 56 78 becomes 34 12 78 56, which ToUInt32
                                            // reads on a little-endian host as 0x56781234, so the
                                            // first word is the low word.
                                            var tmpBytes = cpuParam.RawData;
                                            var tmpU16Byte2 = tmpBytes.Skip(0).Take(2).ToArray();
                                            var tmpU16Byte2Swap = tmpBytes.Skip(2).Take(2).ToArray();
                                            Array.Reverse(tmpU16Byte2);
                                            Array.Reverse(tmpU16Byte2Swap);
                                            Array.Copy(tmpU16Byte2, 0, tmpBytes, 0, 2);
                                            Array.Copy(tmpU16Byte2Swap, 0, tmpBytes, 2, 2);

                                            double transValue = 0d;
                                            // Unsigned parameters whose field is an IP address or
                                            // a register combo box never reach this branch; they
                                            // fall through to the plain conversion below.
                                            if (plcParameter.ParameterType == PelreLin.DranoVel.Product.DescriptionFile.ParameterType.Double_Precision_Unsigned)
                                            {
                                                transValue = BitConverter.ToUInt32(tmpBytes, 0);
                                            }
                                            else
                                            {
                                                // Signed reading of the same bytes, so FF FF FF FF
                                                // gives -1 here but 4294967295 in the unsigned
                                                // branch.
                                                transValue = BitConverter.ToInt32(tmpBytes, 0);
                                            }
                                            Application.Current.Dispatcher.Invoke(() => { plcParameter.Value = transValue; plcParameter.BufferValue = transValue; });
                                        }
                                        else
                                        {
                                            // All remaining types are converted straight to
                                            // double.
                                            Application.Current.Dispatcher.Invoke(() => { plcParameter.Value = Convert.ToDouble(tmpCPUParamData); plcParameter.BufferValue = Convert.ToDouble(tmpCPUParamData); });
                                        }
                                    }
                                    catch (Exception)
                                    {

                                    }
                                }
                            }

                        }
                        else
                        {
                            // On a failed status, no parameter is touched; an error-list entry
                            // with the module name and IP is added instead.
                            HWMsg.MessageToErrorList(PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListItemType.Error,
                                Language.COM_EIP_DEVICE_UPLOAD_ERROR + ", "
                                + Language.HWC_MODULE_REMOTE + ": " + scmModule.UIModuleInstane.ModuleName + " " + Language.NWC_IP + ": " + RTU_COMM_IP + Environment.NewLine + Language.HWC_MSG_FAIL_CONNECT_IP,
                                Language.BOP_HWconfig,
                                ModuleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName + " - " + RTU_rack.Name);
                        }
                        // TrySetResult lets a repeated raise of the event pass without throwing;
                        // only the first raise completes the wait.
                        isFinishTcs.TrySetResult(resultStatus == ResultStatus.Success);
                    };
                // Subscribing before the upload starts means a completion raised right away is not
                // missed. The finally block removes the handler even if the start call or the wait
                // throws.
                pm.OnFinishEipRtuParameterUploadEvent += act;
                try
                {
                    pm.ExeEIPRtuUploadParameter(paramInfo);
                    // Wait has no timeout, so the calling thread stays blocked until the handler
                    // runs.
                    isFinishTcs.Task.Wait();
                }
                finally
                {
                    pm.OnFinishEipRtuParameterUploadEvent -= act;
                }
            }
            else
            {
                // Records which of the module, its communication instance or the IP was missing;
                // this path writes only to the log, not to the error list.
                var scmNull = (scmModule == null);
                var scmCommunicationNull = (scmModule?.scmCommunicationInstance == null);
                var ipNull = (string.IsNullOrEmpty(RTU_COMM_IP));
                HWMsg.WriteToLog(string.Format("Get_EIP_RTU_InfoByModuleID fail! scmNull = {0}, scmCommunicationNull = {1}, ipNull = {2}", scmNull, scmCommunicationNull, ipNull), null);
            }
        }
    }
}
