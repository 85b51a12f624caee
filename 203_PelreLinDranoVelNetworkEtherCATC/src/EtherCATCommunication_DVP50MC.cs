// 203's version of 039's EtherCATCommunication_DVP50MC (which works on 038's network), on 120's network types; its callers are 203's factory (157's station).
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Interface.Communication;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.Communication.AsSeries;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Define.Project;
using SolsaVel.Language;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace PelreLin.DranoVel.Network.EtherCAT.Communication {
    public partial class EtherCATCommunication_DVP50MC : IEtherCATCommunication {
        #region Variables

        private const string COMM_HEADER_HWCONFIG4_ECAT_PROJECT_NAME = "ECATPROJ_HW4";
        private const string ECAT_ZIP_PROJECT_NAME = "j.json";
        private const string ECAT_ZIP_METADATA_NAME = "m.json";

        private static readonly string PROJECT_TEMP_PATH = Path.Combine(ProjectInfo.PROJECT_DATA_PATH, "ECATTEMP", "ECAT_PROJECT");
        private readonly Network_LimitedMaster _network;
        private readonly Func<IConnector> _getConnector;
        private readonly Func<bool> _isConnectorSettingVaild;

        #endregion
        public EtherCATCommunication_DVP50MC(short slaveId, Func<IConnector> getConnector, Network_LimitedMaster network, Func<bool> isConnectorSettingVaild) {
            this.SlaveID = slaveId;
            _getConnector = getConnector;
            _network = network;
            _isConnectorSettingVaild = isConnectorSettingVaild;
        }

        #region IEtherCATCommunication Members

        public short SlaveID { get; private set; }

        #endregion

        #region Helper
        /// <summary>
        /// Builds one request item per eligible object-dictionary entry of the slave, keeping the
        /// order of the parameter list, with each parent before its sub-entries.
        /// </summary>
        private MyResult<List<AsEcatParameterDataItem>> AsEcatParameterDataPackage(NodeInfo_ECAT_DeviceBase slave, bool isRead) {
            List<AsEcatParameterDataItem> dataPackage = new List<AsEcatParameterDataItem>();
            foreach (ParameterInfo p in slave.Parameter.ParameterList) {
                if (isRead) {
                    // Reads skip write-only and array objects. STRING objects are still read.
                    if (p.IsEnabled && p.FlagAccess != AccessType.WO && !p.Type.Contains("ARRAY")) {
                        var result = AsEcatParameterDataItemPackage(p, slave.Information.StationAddress, isRead);
                        // The first item that fails aborts the whole package, and no partial list
                        // is returned.
                        if (!result.Result) {
                            return MyResult<List<AsEcatParameterDataItem>>.Failure(result.ErrorMessage);
                        }
                        dataPackage.Add(result.ReturnValue);
                    }
                    // Sub-entries are checked on their own flags, so they are packaged even when
                    // their parent entry is disabled or excluded.
                    foreach (ParameterInfo s in p.ParameterSubInfo) {
                        if (s.IsEnabled && s.FlagAccess != AccessType.WO && !s.Type.Contains("ARRAY")) {
                            var result = AsEcatParameterDataItemPackage(s, slave.Information.StationAddress, isRead);
                            if (!result.Result) {
                                return MyResult<List<AsEcatParameterDataItem>>.Failure(result.ErrorMessage);
                            }
                            dataPackage.Add(result.ReturnValue);
                        }
                    }
                } else {
                    // Writes skip read-only, array and string objects, and objects with no value,
                    // so unset entries are never sent.
                    if (p.IsEnabled && p.FlagAccess != AccessType.RO && !p.Type.Contains("ARRAY") && !p.Type.Contains("STRING") && !string.IsNullOrEmpty(p.Value)) {
                        var result = AsEcatParameterDataItemPackage(p, slave.Information.StationAddress, isRead);
                        if (!result.Result) {
                            return MyResult<List<AsEcatParameterDataItem>>.Failure(result.ErrorMessage);
                        }
                        dataPackage.Add(result.ReturnValue);
                    }
                    foreach (ParameterInfo s in p.ParameterSubInfo) {
                        if (s.IsEnabled && s.FlagAccess != AccessType.RO && !s.Type.Contains("ARRAY") && !s.Type.Contains("STRING") && !string.IsNullOrEmpty(s.Value)) {
                            var result = AsEcatParameterDataItemPackage(s, slave.Information.StationAddress, isRead);
                            if (!result.Result) {
                                return MyResult<List<AsEcatParameterDataItem>>.Failure(result.ErrorMessage);
                            }
                            dataPackage.Add(result.ReturnValue);
                        }
                    }
                }
            }
            return MyResult<List<AsEcatParameterDataItem>>.OK(dataPackage);
        }
        private MyResult<AsEcatParameterDataItem> AsEcatParameterDataItemPackage(ParameterInfo parameterInfo, uint stationAddress, bool isRead) {
            var parameter = new AsEcatParameterDataItem();
            parameter.NodeId = stationAddress;
            parameter.ObjectIndex = parameterInfo.Index;
            parameter.ObjectSubindex = parameterInfo.SubIndex;

            var data = new byte[16];
            if (!isRead) {
                var getValueResult = parameterInfo.GetCommunicationValue(parameterInfo.Value, true);
                if (!getValueResult.Result) {
                    // A plain object gives only its index, such as "0x6040". A sub-entry, or any
                    // object with sub-entries, adds a three-digit decimal subindex, such as
                    // "0x1A00:001".
                    string indexErrorMsg = parameterInfo.SubIndex == 0 && parameterInfo.ParameterSubInfo.Count == 0 ? "0x" + parameterInfo.Index.ToString("X") : "0x" + parameterInfo.Index.ToString("X") + ":" + parameterInfo.SubIndex.ToString("000");
                    return MyResult<AsEcatParameterDataItem>.Failure(string.Format(Message.GetValueOfCoEObjectDictionaryFailed, stationAddress.ToString(), indexErrorMsg));
                }
                data = getValueResult.ReturnValue;
            }
            // Every item carries exactly 16 data bytes. Read requests send 16 zero bytes. A write
            // value is zero-padded, or cut to its first 16 bytes if it is longer.
            Array.Resize(ref data, 16);
            parameter.Data = data;
            var getTypeResult = parameterInfo.GetCommunicationDataType();
            if (!getTypeResult.Result) {
                string indexErrorMsg = parameterInfo.SubIndex == 0 && parameterInfo.ParameterSubInfo.Count == 0 ? "0x" + parameterInfo.Index.ToString("X") : "0x" + parameterInfo.Index.ToString("X") + ":" + parameterInfo.SubIndex.ToString("000");
                return MyResult<AsEcatParameterDataItem>.Failure(string.Format(Message.GetTypeOfCoEObjectDictionaryFailed, stationAddress.ToString(), indexErrorMsg));
            }
            parameter.BaseDataTypes = getTypeResult.ReturnValue;
            // The command is 1 for a read and 2 for a write. The status is set to 1 in both cases.
            parameter.ReadWriteCommand = isRead ? (ushort)1 : (ushort)2;
            parameter.ReadWriteStatue = (ushort)1;
            return MyResult<AsEcatParameterDataItem>.OK(parameter);
        }

        /// <summary>
        /// 取得當前已連線的機種。
        /// </summary>
        private AsStructureGetDeviceDataAndCheck GetDataForModuleMatching() {
            // Only an ECAT master module carries the hardware configuration needed for matching.
            // Any other reference module throws.
            var localMasterModule = _network.MasterNode.ReferenceModule as ECATMasterModuleInfo;
            if (localMasterModule == null) {
                throw new InvalidOperationException();
            }

            var moduleBase = localMasterModule.ModuleBase;
            var ddfHwConfig = moduleBase.FieldBus.HardwareConfiguration;
            var checkInfo = new AsStructureGetDeviceDataAndCheck(
                ddfHwConfig.DdfInfo.UserDefine.PLC.MachineCode.CpuCode,
                ddfHwConfig.ProductInfo.Name,
                ddfHwConfig.CurrentDdfVersion,
                ddfHwConfig.ProductInfo.GetModuleLabelName(),
                ddfHwConfig.ParameterBehavior.GetPLCLabelParamN(),
                ddfHwConfig.DdfInfo.Parameter.ParameterList.FirstOrDefault(x => x.Id == ddfHwConfig.ParameterBehavior.GetPLCLabelParamN()),
                ddfHwConfig.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x => x.Param_N == ddfHwConfig.ParameterBehavior.GetPLCLabelParamN())
            );
            // Only a module that is not the main module falls back to the module code when no CPU
            // code is defined. A main module keeps a null CPU code.
            if (checkInfo.CpuCode == null && !moduleBase.IsMainModule) {
                checkInfo.CpuCode = ddfHwConfig.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode;
            }
            return checkInfo;
        }

        private MyResult GetAsBusinessLogic(IConnector connector, Func<bool> isSettingValid,
                    out AsSeriesBusinessLogic businessLogic) {
            // The setting is checked before anything is created. On failure the out value is null,
            // so callers must test the result before using it.
            if (isSettingValid.Invoke() == false) {
                businessLogic = null;
                return MyResult.Failure(Message.InvalidCommunicationSetting);
            }

            businessLogic = AsSeriesBusinessLogic.Create(AsSeriesBusinessLogic.BusinessLogicType.ProgramAndParameterAndIO, connector);
            return MyResult.OK();
        }

        internal static UInt32 sum(byte[] data) {
            UInt32 sum = 0;
            for (int i = 0; i < data.Length; i++) {
                // Overflow wraps silently in the default unchecked context. Each byte adds at most
                // 255, so the total only wraps on inputs of about 16.8 million bytes or more.
                sum += data[i];
            }
            // Two's-complement negation, so adding the result to the byte total wraps to 0 modulo
            // 2^32. For bytes {0x01, 0x02} the total is 3 and the result is 0xFFFFFFFD. An empty
            // array gives 0, because ~0 + 1 wraps to 0.
            sum = (~sum) + 1;
            return sum;
        }
        internal static UInt32 sum1(byte[] data) {
            UInt32 sum = 0;
            for (int i = 0; i < data.Length; i++) {
                sum += data[i];
            }
            // Same negated sum as sum: the byte total plus this result is 0 modulo 2^32, and an
            // empty array gives 0.
            sum = (~sum) + 1;
            return sum;
        }

        /// <summary>
        /// Clears the out delegate so a failed path never leaves a stale implementation behind,
        /// then returns the failure message.
        /// </summary>
        private MyResult ReturnFalse(string msg, out Func<MyResult> implResult) {
            implResult = null;
            return MyResult.Failure(msg);
        }
        #endregion
    }
}
