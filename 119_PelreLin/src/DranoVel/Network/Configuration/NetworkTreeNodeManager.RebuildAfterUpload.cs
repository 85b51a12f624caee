/*
 * Rebuilds the network topology and data-exchange tables after an upload, using upload state held
 * in fields shared by this partial class: the CPU master device id, a map from upload keys to the
 * uploaded slave lists, a count of exchange tables, and warning messages gathered along the way.
 * IsUploadProducingAndConsumingDataAreSame compares the EtherNet/IP producing and consuming ids in
 * the open data-exchange tables against a CPU QIP code. RecoverNetworkCfgAfterUploadSuccessed runs
 * in passes. First it matches devices already on each master's line to uploaded slaves and removes
 * what did not match. It then adds the uploaded slaves that are still missing and clears the
 * per-device recovery flags. Last it replaces the data-exchange tables of the CPU master and of
 * each NIO master, then reports the merge warnings.
 */
using PelreLin.DranoVel.Communication;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData.DeviceData;
using PelreLin.DranoVel.Configuration.CommonModel.Network.DataExTable;
using PelreLin.DranoVel.Configuration.DataExchangeTable;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer;
using PelreLin.DranoVel.PLC;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Plc;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Utility;
using PelreLin.DranoVel.Common.Utility;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.Vfd.Function.HWConfig;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using ProductClassCode = PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode;

namespace PelreLin.DranoVel.Network.Configuration
{
    public partial class NetworkTreeNodeManager : IDisposable, INetworkTreeNodeManager, IDataExTableInfo
    {
        #region IUploadDataExInfoEvent
        /// <summary>
        /// Answers from the CPU QIP code and the EtherNet/IP rows of each data-exchange table grid.
        /// Code 0 is accepted at once. Code 1 needs equal producing and consuming ids, and a pair
        /// with both ids equal to 1 settles it as true. For any other code, each pair must have a 3
        /// on at least one side. After the scan only code 3 yields true. Example: code 3 with pairs
        /// (3,5) and (2,3) returns true, but a pair (4,5) returns false at that row.
        /// </summary>
        public bool IsUploadProducingAndConsumingDataAreSame(int cpuQipCode)
        {
            // The CPU master is found by the id kept in cpuMasterDevId, so that field has to be
            // set before this call; the next line dereferences the result.
            NetworkNodeInfo cpuMaster = this.NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices.FirstOrDefault(dev => string.Equals(dev.DeviceId, this.cpuMasterDevId));
            if (cpuMaster.ConnectionStatus.Connections.Count == 0) return false;
            // Code 0 is decided before any table is read, but only when the CPU master has at
            // least one connection; with none, every code yields false.
            if (cpuQipCode == (int)CPUProducingAndConsumintType.Node0)
            {
                return true;
            }

            // The loop runs over its own copy of the instance list, so the Remove call inside does
            // not change the collection being enumerated.
            List<KeyValuePair<string, DataExchangeTableViewModel>> dataExInstanceList = new List<KeyValuePair<string, DataExchangeTableViewModel>>(this.DataExInstanceList);
            foreach (var item in dataExInstanceList)
            {
                NetworkNodeInfo nwInfo = this.NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices.FirstOrDefault(dev => string.Equals(dev.DeviceId, item.Key));

                // A table whose device id no longer matches any device in the topology is passed
                // over and adds nothing to the result.
                if (nwInfo == null)
                {
                    this.DataExInstanceList.Remove(item);
                    continue;
                }

                // Only tables that have both producing and consuming lists are compared; a null
                // view model or an empty list on either side skips that table.
                if (item.Value == null || item.Value.productingTableList.Count == 0 || item.Value.consumingTableList.Count == 0)
                {
                    continue;
                }

                DataGrid dataGrid = item.Value.GetDataGrid();
                // Only grid rows of type DataExchangeDataProfile whose protocol is EtherNet/IP are
                // checked, so rows for other fieldbuses never affect the answer.
                var temps = dataGrid.Items.OfType<DataExchangeDataProfile>().Where(p => p.ProtocolType == (int)FieldbusType.EtherNetIP);

                if (temps != null)
                {
                    foreach (var tempValue in temps)
                    {
                        // A row with no CommInfo entries has nothing to compare and is skipped.
                        if (tempValue.CommInfo == null || tempValue.CommInfo.Length == 0)
                            continue;

                        foreach (var commInfo in tempValue.CommInfo)
                        {
                            int producingID = commInfo.ProducingID;
                            int consumingID = commInfo.ConsumingID;

                            if (cpuQipCode == (int)CPUProducingAndConsumintType.Node1)
                            {
                                // For code 1 the first pair with different ids ends the whole
                                // check with false. Pairs such as (2,2) have equal ids other than
                                // 1, so they decide nothing and the scan goes on. Example: (2,2)
                                // then (1,1) gives true; (2,2) then (1,3) gives false.
                                if (producingID != consumingID)
                                {
                                    return false;
                                }
                                else if (producingID == 1 && consumingID == 1)
                                {
                                    return true;
                                }
                            }
                            else
                            {
                                // This branch covers code 3 and any code other than 0 and 1. A
                                // pair fails only when neither side is 3, so (3,7) and (7,3) both
                                // pass.
                                if (producingID != 3 && consumingID != 3)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }

            // The loop ended without an early false, so only code 3 counts as a match; code 1 with
            // no (1,1) pair and codes such as 2 fall to false.
            if (cpuQipCode == (int)CPUProducingAndConsumintType.Node3)
            {
                return true;
            }

            return false;
        }

        #endregion
    }

    public partial class NetworkTreeNodeManager
    {
        // QIP codes of the CPU's EIP producing/consuming rule read by IsUploadProducingAndConsumingDataAreSame.
        private enum CPUProducingAndConsumintType { Node0 = 0, Node1 = 1, Node3 = 3 }

        // Upload state kept by RecoverNetworkConfigAfterUpload for RecoverNetworkCfgAfterUploadSuccessed.
        private string cpuMasterDevId;
        /// <summary>
        /// Keyed by upload key: master port id, fieldbus type, and whether the master is the CPU or
        /// an NIO. Each value holds the uploaded slave models for that master port. Every pass of
        /// the recovery method walks this map.
        /// </summary>
        private Dictionary<UploadKeyModel, UploadInfoModel> dataExLists = new Dictionary<UploadKeyModel, UploadInfoModel>();
        /// <summary>
        /// Handed to CheckAndCreateExtraDefaultLines before the slave-adding pass.
        /// </summary>
        private int dataExCounts;
        /// <summary>
        /// Each tuple holds a line label and a localized merge message. The recovery method adds
        /// one for each line where matched slaves were kept and none were deleted, and reports
        /// every non-null tuple as a warning at the end.
        /// </summary>
        private List<Tuple<string, string>> matchInfoMessageList = new List<Tuple<string, string>>();

        // The data-exchange table view models paired with the device id of their key.
        private List<KeyValuePair<string, DataExchangeTableViewModel>> DataExInstanceList
            => this.DicDataExchangeInstances.Select(p => new KeyValuePair<string, DataExchangeTableViewModel>(p.Key.deviceId, p.Value)).ToList();

        /// <summary>
        /// Returns the id of the first connection on the CPU master, and a number read from that
        /// connection's line. It reads the first two entries of the line's DeviceIndexDictionary
        /// and returns the value paired with the entry that is not the CPU master. If neither of
        /// the two keys is the CPU master, the number stays 0.
        /// </summary>
        private (string cpuMasterId, int cpuMasterPortId) _GetCPUMasterIdAndPortId()
        {
            // The CPU master must be in NetworkDevices with at least one connection, or this line
            // throws; the connection id also serves as the network line id.
            string cpuMasterId = this.NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices.FirstOrDefault(p => string.Equals(p.DeviceId, this.cpuMasterDevId)).ConnectionStatus.Connections.First().ID;
            NetworkLineInfo cpuMasterLine = this.NetworkTopologyView.NetworkTopologyViewModel.NetworkLines.FirstOrDefault(p => string.Equals(p.NetworkLineID, cpuMasterId));
            // The index map is copied into a list so the two entries can be read by position; the
            // line needs at least two entries, or temps[1] throws.
            List<KeyValuePair<string, int>> temps = cpuMasterLine.DeviceIndexDictionary.ToList<KeyValuePair<string, int>>();

            int cpuPortId = 0;

            // Example: entries ("cpu", 1) and ("dev", 2) with "cpu" as the master give 2. With the
            // order reversed, the result is still the value next to "dev", here 2.
            if (string.Equals(temps[0].Key, this.cpuMasterDevId))
            {
                cpuPortId = temps[1].Value;
            }
            else if (string.Equals(temps[1].Key, this.cpuMasterDevId))
            {
                cpuPortId = temps[0].Value;
            }

            return (cpuMasterId, cpuPortId);
        }

        /// <summary>
        /// Needs the upload state fields to be filled before the call. Pass one walks dataExLists
        /// and reconciles each existing master line with the uploaded slaves: matches are flagged,
        /// and unmatched stand-alone slaves are deleted. Pass two adds the uploaded slaves that
        /// carry no flag and hands them to the view model. After that, the device flags are cleared
        /// and data-exchange tables are rebuilt, first for the CPU master and then for each NIO
        /// master. Collected warnings are reported last.
        /// </summary>
        public void RecoverNetworkCfgAfterUploadSuccessed()
        {
            // Without a CPU master id nothing is recovered; the return comes before the loading
            // indicator starts, so no Stop call is owed.
            if (this.cpuMasterDevId == null)
            {
                return;
            }

            // The loading indicator is stopped only by the call at the very end of this method.
            UIFrameworkManager.LoadingDecoratorManager.Start();
            // These three are declared outside the loop and set again on each upload entry: by a
            // direct lookup for a CPU key, or through the out parameters of the NIO lookup. Pass
            // three reuses masterConnInfo and nioMasterDevId as out targets.
            NetworkNodeInfo cpuMasterModel = null;
            IConnectionInfo masterConnInfo = null;
            string nioMasterDevId = string.Empty;

            foreach (var uploadPair in this.dataExLists)
            {
                NetworkLineInfo nwLineModel;

                // For a CPU key the master connection is the CPU master's connection whose PortID
                // equals the key's MasterPortId; Find yields null if no port matches.
                if (uploadPair.Key.isCPUorNIO)
                {
                    cpuMasterModel = this.NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices.FirstOrDefault(dev => string.Equals(dev.DeviceId, this.cpuMasterDevId));
                    masterConnInfo = cpuMasterModel.ConnectionStatus.Connections.Find((conn) => conn.PortID == uploadPair.Key.MasterPortId);
                }
                else
                {
                    // For an NIO key the view model resolves the master node, its connection and
                    // the NIO device id from the CPU master id and the upload key.
                    this.NetworkTopologyView.NetworkTopologyViewModel.Find_NIO_NetwworkNodeInfosFromUploadModel
                        (this.cpuMasterDevId, uploadPair.Key, out cpuMasterModel, out masterConnInfo, out nioMasterDevId);
                }

                // An upload entry whose master port has no connection in the topology is ignored
                // in this pass; its slaves are still handled in the adding pass.
                if (masterConnInfo != null)
                {
                    // The lookup key uses the CPU master id for both CPU and NIO entries, together
                    // with the master port and fieldbus type.
                    var dicKey = (this.cpuMasterDevId, uploadPair.Key.MasterPortId, uploadPair.Key.FieldbusType);
                    // The existing line is the one whose NetworkLineID equals the master
                    // connection's ID; connection ids and line ids share one id space.
                    nwLineModel = this.NetworkTopologyView.NetworkTopologyViewModel.NetworkLines.FirstOrDefault(line => line.NetworkLineID == masterConnInfo.ID);

                    // Set when the master port already has a data-exchange instance, a created
                    // exchange view, or a line. When it stays false, the else branch below decides
                    // whether to delete the master's own connector instead.
                    bool isNeedToDeleteVerticalConnector = false;

                    if (this.DicDataExchangeInstances.ContainsKey(dicKey))
                    {
                        isNeedToDeleteVerticalConnector = true;
                    }
                    else if (this.DicDataExchangeViewCreated.ContainsKey(dicKey))
                    {
                        isNeedToDeleteVerticalConnector = true;
                    }
                    else if (nwLineModel != null)
                    {
                        isNeedToDeleteVerticalConnector = true;
                    }

                    if (isNeedToDeleteVerticalConnector)
                    {
                        Dictionary<NetworkNodeInfo, IConnectionInfo> needToDeleteDevices = new Dictionary<NetworkNodeInfo, IConnectionInfo>();
                        string overwriteDevInfoStr = string.Empty;
                        string overwriteTopologyInfoStr;

                        // A master known only through the instance or view maps has no line to
                        // walk, so the whole upload entry is skipped here.
                        if (nwLineModel == null)
                        {
                            continue;
                        }

                        // This loop runs when the line is known through the data-exchange
                        // instance, the created-view map or the line model itself, but it reads
                        // nwLineModel directly, so an entry without a line model is skipped.
                        foreach (var slavePair in nwLineModel.DeviceIndexDictionary)
                        {
                            // The master on this line is the CPU master for a CPU key, or the NIO
                            // device id returned by the lookup above for an NIO key; its own entry
                            // in the line map is skipped.
                            string masterDevId = uploadPair.Key.isCPUorNIO ? this.cpuMasterDevId : nioMasterDevId;

                            if (slavePair.Key == masterDevId)
                            {
                                continue;
                            }
                            NetworkNodeInfo slaveModel = this.NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices
                                .FirstOrDefault(dev => string.Equals(dev.DeviceId, slavePair.Key));
                            // This is the slave's connection on this same line; its PortID and
                            // ConnectedPortInfoCollection are what each uploaded slave model is
                            // compared against.
                            IConnectionInfo slaveConnInfo = slaveModel.ConnectionStatus.Connections.Find((conn) => conn.ID == nwLineModel.NetworkLineID);
                            UploadSlaveDevModel uploadSlaveDevModel = null;

                            // An uploaded slave matches when its QIP code equals the slave's
                            // identifier and its ConnectedPortId maps to this connection's port.
                            // Except for RTU slaves, its network info must also equal an IP
                            // address or station info on the connection. FirstOrDefault takes the
                            // first uploaded model that passes.
                            if (uploadPair.Key.FieldbusType == FieldbusType.EtherNetIP)
                            {
                                if (slaveModel.DeviceDescription != null)
                                {
                                    // An RTU slave is matched by EDS name and port only; no
                                    // address is compared.
                                    if (NetworkDataAPI.IsCurrentNetworkNodeInfoRTU(slaveModel))
                                    {
                                        uploadSlaveDevModel = uploadPair.Value.UploadSlaveDevModels.FirstOrDefault(
                                            delegate (UploadSlaveDevModel model)
                                            {
                                                if (model.SlaveQIPCode != slaveModel.EDSNetworkNodeInfo?.EdsName)
                                                {
                                                    return false;
                                                }

                                                // GetPortIdByPortIndex turns the uploaded port index
                                                // into a port id for this slave. A failed lookup
                                                // rejects the model, and so does a port id that
                                                // differs from the connection's port.
                                                MyResult<int> portResult = NetworkDataAPI.GetPortIdByPortIndex(slaveModel, model.ConnectedPortId, model.FieldbusType.Value);

                                                if (!portResult)
                                                {
                                                    return false;
                                                }

                                                if (slaveConnInfo.PortID != portResult.ReturnValue)
                                                {
                                                    return false;
                                                }

                                                return true;
                                            });
                                    }
                                    else
                                    {
                                        // A motor with a VFD communication card is identified
                                        // through the card's description, and any other device
                                        // through its own. Only the first EDS document title is
                                        // compared with the uploaded QIP code.
                                        var fullDDF = slaveModel.ProductClass == ProductClassCode.Motor && slaveModel.HasVfdCommCard ?
                                            slaveModel.VfdCard.DDF : slaveModel.DeviceDescription;
                                        var edsNameList = fullDDF.Product.GetDocumentTitles(ExtFileProtocolType.EDS);

                                        uploadSlaveDevModel = uploadPair.Value.UploadSlaveDevModels.FirstOrDefault(
                                            delegate (UploadSlaveDevModel model)
                                            {
                                                if (model.SlaveQIPCode != edsNameList.FirstOrDefault())
                                                {
                                                    return false;
                                                }

                                                MyResult<int> portResult = NetworkDataAPI.GetPortIdByPortIndex(slaveModel, model.ConnectedPortId, model.FieldbusType.Value);
                                                if (!portResult)
                                                {
                                                    return false;
                                                }

                                                if (slaveConnInfo.PortID != portResult.ReturnValue)
                                                {
                                                    return false;
                                                }

                                                // The last condition compares the uploaded network
                                                // info with the IP address of any connected port
                                                // entry, so one matching address on the connection
                                                // is enough.
                                                return slaveConnInfo.ConnectedPortInfoCollection.Any(
                                                    delegate (NetworkInfo nwInfo)
                                                    {
                                                        return nwInfo.IPAddress == model.NetworkInfo;
                                                    });
                                            });
                                    }
                                }
                                else
                                {
                                    // A slave without a device description is identified by the
                                    // EDS name in its EDS node info. The null-conditional means a
                                    // slave without that info matches only an uploaded model whose
                                    // QIP code is null.
                                    uploadSlaveDevModel = uploadPair.Value.UploadSlaveDevModels.FirstOrDefault(
                                            delegate (UploadSlaveDevModel model)
                                            {
                                                if (model.SlaveQIPCode != slaveModel.EDSNetworkNodeInfo?.EdsName)
                                                {
                                                    return false;
                                                }

                                                MyResult<int> portResult = NetworkDataAPI.GetPortIdByPortIndex(slaveModel, model.ConnectedPortId, model.FieldbusType.Value);
                                                if (!portResult)
                                                {
                                                    return false;
                                                }

                                                if (slaveConnInfo.PortID != portResult.ReturnValue)
                                                {
                                                    return false;
                                                }

                                                return slaveConnInfo.ConnectedPortInfoCollection.Any(
                                                    delegate (NetworkInfo nwInfo)
                                                    {
                                                        return nwInfo.IPAddress == model.NetworkInfo;
                                                    });
                                            });
                                }
                            }
                            else if (uploadPair.Key.FieldbusType == FieldbusType.EtherNetIP)
                            {
                                if (slaveModel.DeviceDescription != null)
                                {
                                    string compareQIPCode = $"{slaveModel.ProductClassCode}{slaveModel.ProductCode.Split('x')[1]}";

                                    uploadSlaveDevModel = uploadPair.Value.UploadSlaveDevModels.FirstOrDefault(
                                            delegate (UploadSlaveDevModel model)
                                            {
                                                if (model.SlaveQIPCode != compareQIPCode)
                                                {
                                                    return false;
                                                }

                                                MyResult<int> portResult = NetworkDataAPI.GetPortIdByPortIndex(slaveModel, model.ConnectedPortId, model.FieldbusType.Value);
                                                if (!portResult)
                                                {
                                                    return false;
                                                }

                                                if (slaveConnInfo.PortID != portResult.ReturnValue)
                                                {
                                                    return false;
                                                }

                                                return slaveConnInfo.ConnectedPortInfoCollection.Any(
                                                    delegate (NetworkInfo nwInfo)
                                                    {
                                                        return nwInfo.IPAddress == model.NetworkInfo;
                                                    });
                                            });
                                }
                            }
                            else
                            {
                                // For the other fieldbuses the code built from the slave is
                                // ProductClassCode followed by the text after the first 'x' in
                                // ProductCode. Example: class "ABCD" with code "0x12" gives
                                // "ABCD12". A product code with no 'x' throws here.
                                string compareQIPCode = $"{slaveModel.ProductClassCode}{slaveModel.ProductCode.Split('x')[1]}";

                                uploadSlaveDevModel = uploadPair.Value.UploadSlaveDevModels.FirstOrDefault(
                                    delegate (UploadSlaveDevModel model)
                                    {
                                        if (model.SlaveQIPCode != compareQIPCode)
                                        {
                                            return false;
                                        }

                                        MyResult<int> portResult = NetworkDataAPI.GetPortIdByPortIndex(slaveModel, model.ConnectedPortId, model.FieldbusType.Value);
                                        if (!portResult)
                                        {
                                            return false;
                                        }

                                        if (slaveConnInfo.PortID != portResult.ReturnValue)
                                        {
                                            return false;
                                        }

                                        return slaveConnInfo.ConnectedPortInfoCollection.Any(
                                            delegate (NetworkInfo nwInfo)
                                            {
                                                // On these fieldbuses the address compared is the
                                                // station info of the connected port, not an IP
                                                // address.
                                                return nwInfo.StationInfo == model.NetworkInfo;
                                            });
                                    });
                            }

                            if (uploadSlaveDevModel != null)
                            {
                                // The flag makes the adding pass skip this uploaded model, because
                                // the device is already on the line.
                                uploadSlaveDevModel.IsAddByUploadRecovered = true;

                                // Builds a comma-separated list of the kept device names, such as
                                // "A, B", for the merge warning of this line.
                                if (string.IsNullOrEmpty(overwriteDevInfoStr))
                                {
                                    overwriteDevInfoStr += slaveModel?.DeviceName;
                                }
                                else
                                {
                                    overwriteDevInfoStr += COMMA + SPACE + slaveModel?.DeviceName;
                                }
                            }
                            else
                            {
                                // An unmatched slave is kept when it is an RTU or when it still
                                // has connections besides this line. Only a slave with no other
                                // connection is queued for deletion.
                                if (NetworkDataAPI.IsCurrentNetworkNodeInfoRTU(slaveModel) || slaveModel.ConnectionStatus.Connections.Any(conn => conn.ID != nwLineModel.NetworkLineID))
                                {
                                    continue;
                                }

                                needToDeleteDevices.Add(slaveModel, slaveConnInfo);
                            }
                        }

                        // Deleting and warning exclude each other. If any slave on the line was
                        // queued, only the deletions happen. A line with nothing to delete records
                        // one merge warning, which may carry an empty device list when no slave
                        // matched.
                        if (needToDeleteDevices.Count > 0)
                        {
                            foreach (var deleteDev in needToDeleteDevices)
                            {
                                // Each queued slave loses its connector on this line through the
                                // view model, which also updates the model.
                                this.NetworkTopologyView.NetworkTopologyViewModel.DeleteSingleVerticalConnectorAndUpdateModel(deleteDev.Key, deleteDev.Value);
                            }
                        }
                        else
                        {
                            // The label is the localized word for line, then the line name, then
                            // the fieldbus description in parentheses.
                            overwriteTopologyInfoStr = UIFrameworkManager.LanguageManager.GetString("NWC_Line") + SPACE + 
                                nwLineModel?.NetworkLineName + LEFT_PARENTHESES + EnumHelper.GetDescription(uploadPair.Key.FieldbusType) + RIGHT_PARENTHESES;

                            Tuple<string, string> tuple;

                            // EtherNet/IP and Modbus TCP use the IP-address wording of the
                            // message, and every other fieldbus uses the station wording; both
                            // take the joined device names.
                            if (uploadPair.Key?.FieldbusType == FieldbusType.EtherNetIP || uploadPair.Key?.FieldbusType == FieldbusType.ModbusTcp)
                            {
                                tuple = Tuple.Create(overwriteTopologyInfoStr, string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_UPLOAD_DEVICE_MERGE_INFO_IPADDRESS"), overwriteDevInfoStr));
                            }
                            else
                            {
                                tuple = Tuple.Create(overwriteTopologyInfoStr, string.Format(UIFrameworkManager.LanguageManager.GetString("NWC_UPLOAD_DEVICE_MERGE_INFO_STATION"), overwriteDevInfoStr));
                            }
                                
                            matchInfoMessageList.Add(tuple);
                        }

                        needToDeleteDevices.Clear();
                    }
                    else
                    {
                        // Nothing exists yet for this master port. This branch decides whether the
                        // master connection found above is removed from the topology.
                        bool needReCreateMaster = false;

                        // An AS00COM entry always deletes the master connector.
                        if (uploadPair.Key.FieldbusType == FieldbusType.AS00COM)
                        {
                            needReCreateMaster = true;
                        }
                        else
                        {
                            Dictionary<string, string> rtuMasterDict = this.NetworkTopologyView.NetworkTopologyViewModel.RTUMasterRelationDict;

                            // Picks the RTU relations whose master is the CPU master; the map is
                            // keyed by RTU device id with the master id as value.
                            var rtuForDeleteIds = rtuMasterDict?
                                .Where(pair => pair.Value == this.cpuMasterDevId);

                            // When RTUs hang off the CPU master, only the first one found decides.
                            // Its device must be in NetworkDevices, and the connector is deleted
                            // only if that device has CANopen EDS info; with no such RTU it is
                            // always deleted.
                            if (rtuForDeleteIds.Any())
                            {
                                string firstRTUId = rtuForDeleteIds.ToDictionary(p => p.Key, p => p.Value).Keys.FirstOrDefault();
                                needReCreateMaster = this.NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices.FirstOrDefault(dev => string.Equals(dev.DeviceId, firstRTUId)).EDSNetworkNodeCANopenInfo != null;
                            }
                            else
                            {
                                needReCreateMaster = true;
                            }
                        }

                        if (needReCreateMaster)
                        {
                            // cpuMasterModel and masterConnInfo come from this loop entry, so for
                            // an NIO key this deletes the NIO master's connection on that port.
                            this.NetworkTopologyView.NetworkTopologyViewModel.DeleteSingleVerticalConnectorAndUpdateModel(cpuMasterModel, masterConnInfo);
                        }
                    }
                }
            }

            //Add slave device
            this.NetworkTopologyView.NetworkTopologyViewModel.CheckAndCreateExtraDefaultLines(this.dataExCounts);

            // Pass two adds what pass one did not match. For each upload entry it collects the
            // uploaded models and the topology nodes chosen for them, then hands the map to
            // RecoverTopologyAfterUploadSuccessed with that entry's key.
            foreach (var uploadPair in dataExLists)
            {
                //update Topology
                Dictionary<UploadSlaveDevModel, NetworkNodeInfo> updateSlaveModelDict = new Dictionary<UploadSlaveDevModel, NetworkNodeInfo>();

                foreach (var uploadModel in uploadPair.Value.UploadSlaveDevModels)
                {
                    // Uploaded models flagged in pass one already match a device on the line and
                    // are not added again.
                    if (uploadModel.IsAddByUploadRecovered)
                    {
                        continue;
                    }

                    bool isCurrentPLCIsWithRedundant = false;
                    NetworkNodeInfo needToRecoverSlave = null;

                    // A slave whose EDS is reported as unsupported for data exchange gets only a
                    // message in the build-result list and is left out of the map.
                    if (NetworkDataAPI.IsEDSNotSupportDataExchange(uploadModel.SlaveQIPCode))
                    {
                        string message = string.Format(UIFrameworkManager.LanguageManager.GetString("EIP_CPU_NOT_SUPPORT_SLAVE"), uploadModel.LabelName);
                        string topologyInfo = UIFrameworkManager.LanguageManager.GetString("NWC_DataExTable");

                        UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.BuildResult, ErrorListItemType.Message, message, topologyInfo, string.Empty, string.Empty);
                        UIFrameworkManager.ErrorListManager.ShowLayout();
                    }
                    else
                    {
                        if (uploadPair.Key.FieldbusType == FieldbusType.EtherNetIP)
                        {
                            // Device descriptions are searched by the uploaded EDS name. Exactly
                            // one hit takes the product-specific path below; zero or several hits
                            // fall to the generic EDS add in the else branch.
                            var slaveDDFList = DdfManager.GetDevices(ExtFileProtocolType.EDS, uploadModel.SlaveQIPCode, out _, out _).ToList();

                            #region 唯一對應時添加

                            if (slaveDDFList.Count == 1)
                            {
                                DeviceModel deviceModel = slaveDDFList.FirstOrDefault();
                                MyResult<DeviceXmlDataModel> ddfResult = NetworkDataAPI.GetDeviceXmlModelByQipCode(deviceModel.ProdClassCode, deviceModel.ProdCode);

                                if (ddfResult)
                                {
                                    DeviceXmlDataModel devXmlModel = ddfResult.ReturnValue;

                                    // A PLC function sets isCurrentPLCIsWithRedundant, which keeps
                                    // this model out of the map; needToRecoverSlave stays null for
                                    // it.
                                    if (string.Equals(devXmlModel.ProdFunction, HWProductFunction.PLC.ToString(), StringComparison.OrdinalIgnoreCase))
                                    {
                                        isCurrentPLCIsWithRedundant = true;
                                    }
                                    else if (string.Equals(devXmlModel.ProdFunction, HWProductFunction.Motor.ToString(), StringComparison.OrdinalIgnoreCase))
                                    {
                                        // For a motor, the description is built from the product
                                        // class, product code and latest version. The card's class
                                        // and product codes are then compared with the VFD card of
                                        // devices already added in this recovery.
                                        IDeviceDescription cardDDF = DeviceDescription.CreateDDFByFullProductCode(
                                            devXmlModel.ProductClassCode, devXmlModel.ProductCode, devXmlModel.LatestVersion);

                                        // Devices flagged IsAddByUploadRecovered earlier in this
                                        // pass are reused, so two uploaded entries with the same
                                        // card end up on one device rather than two.
                                        var vfdModel = this.NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices
                                            .FirstOrDefault(dev => dev.IsAddByUploadRecovered                                   //get from uploadData
                                            && dev.HasVfdCommCard
                                            && dev.VfdCard.DDF.Product.ProdClassCode == cardDDF.Product.ProdClassCode
                                            && dev.VfdCard.DDF.Product.ProdCode == cardDDF.Product.ProdCode);

                                        if (vfdModel != null)
                                        {
                                            needToRecoverSlave = vfdModel;
                                        }
                                        else
                                        {
                                            // When the handler returns device data, the device is
                                            // added as a scanned device carrying one module at
                                            // address 0 and the uploaded address. A null result
                                            // adds it by EDS name instead.
                                            var ddfTuple = this.NetworkTopologyViewModel_GetVfdDevInfoEvent(cardDDF as DeviceDescription, uploadModel.NetworkInfo);

                                            if (ddfTuple != null)
                                            {
                                                List<AddModuleInfo> addModuleInfos = new List<AddModuleInfo>();
                                                addModuleInfos.Add(new AddModuleInfo
                                                {
                                                    ProductClass = devXmlModel.ProductClassCode,
                                                    ProductCode = devXmlModel.ProductCode,
                                                    FirmwareVersion = devXmlModel.LatestVersion,
                                                    Address = 0,
                                                });
                                                AddScannedDevModel scannedDevModel = new AddScannedDevModel
                                                {
                                                    AddDeviceFirmwareVersion = ddfTuple.Item1,
                                                    AddDeviceInfo = ddfTuple.Item2,
                                                    AddModuleInfos = addModuleInfos,
                                                    EdsName = uploadModel.SlaveQIPCode,
                                                    FieldbusType = uploadModel.FieldbusType.Value,
                                                    ScannedAddress = uploadModel.NetworkInfo
                                                };
                                                MyResult<DeviceXmlDataModel> deviceXmlResult = NetworkDataAPI.GetDeviceXmlModelByQipCode(scannedDevModel.AddDeviceInfo.ProdClassCode, scannedDevModel.AddDeviceInfo.ProdCode);

                                                if (deviceXmlResult)
                                                {
                                                    DeviceXmlDataModel deviceXmlData = deviceXmlResult.ReturnValue;
                                                    deviceXmlData.ProdCatalog = ProductListManager.SimplifyVfdDefaultName(deviceXmlData.ProdCatalog);
                                                    this.NetworkTopologyViewModel_AddScannedDeviceEvent(scannedDevModel, deviceXmlData.ProdCatalog);
                                                }
                                            }
                                            else
                                            {
                                                this.NetworkTopologyView.NetworkTopologyViewModel.SetEDSDeviceNameAndAddIntoTopology(
                                                    uploadModel.SlaveQIPCode, null, false, null, uploadModel.LabelName, -1);
                                            }

                                            // The last entry of NetworkDevices is taken as the
                                            // device just added and flagged, so later uploaded
                                            // models with the same product can reuse it.
                                            needToRecoverSlave = this.NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices.LastOrDefault();
                                            needToRecoverSlave.IsAddByUploadRecovered = true;
                                        }
                                    }
                                    else
                                    {
                                        // Any other function reuses a device already added in this
                                        // recovery with the same class and product code, and adds
                                        // a new one through the toolbox event only when none is
                                        // found.
                                        NetworkNodeInfo existingDevice = this.NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices.FirstOrDefault(
                                            dev => dev.IsAddByUploadRecovered                                   //get from uploadData
                                            && dev.ProductClassCode == devXmlModel.ProductClassCode
                                            && dev.ProductCode == devXmlModel.ProductCode);

                                        if (existingDevice != null)
                                        {
                                            needToRecoverSlave = existingDevice;
                                        }
                                        else
                                        {
                                            devXmlModel.ProdCatalog = ProductListManager.SimplifyVfdDefaultName(devXmlModel.ProdCatalog);
                                            ProdListToolBoxItem toolBoxItem = new ProdListToolBoxItem()
                                            {
                                                ProductCatelog = devXmlModel.ProdCatalog,
                                                ProductClassCode = devXmlModel.ProductClassCode,
                                                ProductCode = devXmlModel.ProductCode,
                                                LastestVersion = devXmlModel.LatestVersion
                                            };

                                            // After the add event the code again treats the last
                                            // device in NetworkDevices as the new one; a handler
                                            // that adds nothing leaves the previous last device in
                                            // that role.
                                            AddDeviceTriggerEvent?.Invoke(null, new ProductListEventArgs(toolBoxItem));
                                            needToRecoverSlave = this.NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices.LastOrDefault();
                                            needToRecoverSlave.IsAddByUploadRecovered = true;
                                        }

                                        // Only a device with a mapped IDevice gets further setup.
                                        // For a PLC, the step runs when the uploaded port index
                                        // does not resolve to a port on it.
                                        if (this.NetworkTopologyView.NetworkTopologyViewModel.NetworkModelMappedIDeviceDic
                                            .TryGetValue(needToRecoverSlave, out IDevice deviceDescription))
                                        {
                                            MyResult<int> portResult = NetworkDataAPI.GetPortIdByPortIndex(needToRecoverSlave,
                                                uploadModel.ConnectedPortId, uploadModel.FieldbusType.Value);

                                            if (needToRecoverSlave.ProductClass == ProductClassCode.Plc && !portResult.Result)
                                            {
                                                IDevice plcDevice = this._projectDevices.Find(x => string.Equals(x.ID.ToString(), needToRecoverSlave.DeviceId));

                                                if (plcDevice == null)
                                                {
                                                    // When no project device matches the PLC's id, no
                                                    // card or operating mode is set for it.
                                                }
                                                else if (plcDevice is AS)
                                                {
                                                    // An AS PLC gets the card module "AS-FEN02" set in
                                                    // slot 1 of its hardware configuration, with no card
                                                    // named for slot 0; the success and support flags
                                                    // are not read.
                                                    HardwareConfiguration hwConfig = deviceDescription.FunctionNode["HWCONFIG"] as HardwareConfiguration;
                                                    bool isSuccess = false;
                                                    bool isCommandSluesSupported = false;
                                                    hwConfig.SetFunctionCardBySlotIdx(slot0_CardModuleName: null, out isSuccess, slot1_CardModuleName: "AS-FEN02",
                                                        out isCommandSluesSupported);

                                                }
                                                else if (plcDevice is DVP dvp && dvp.Ethernet2OpMode == Ethernet2_OperatingMode.Standard)
                                                {
                                                    // A DVP PLC still in Standard Ethernet mode is
                                                    // switched to EC mode, and only when it has
                                                    // parameter settings.
                                                    dvp.ParameterSetting?.SetEIPOperatingMode(Ethernet2_OperatingMode.EC);
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            #endregion

                            else
                            {
                                // The EDS device is added by name with the uploaded label; when
                                // the returned node reports no data-exchange support, the model is
                                // left out of the map.
                                NetworkNodeInfo nwInfo = this.NetworkTopologyView.NetworkTopologyViewModel.SetEDSDeviceNameAndAddIntoTopology(
                                    uploadModel.SlaveQIPCode, null, false, null, uploadModel.LabelName, -1);

                                if (nwInfo != null && !nwInfo.EDSNetworkNodeInfo.IsSupportInDataExchange)
                                {
                                    continue;
                                }

                                // When the add returns null, the last device in NetworkDevices is
                                // still taken and added to the map.
                                needToRecoverSlave = this.NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices.LastOrDefault();
                            }
                        }
                        else if (uploadPair.Key.FieldbusType == FieldbusType.EtherNetIP)
                        {
                            MyResult<DeviceXmlDataModel> ddfResult = NetworkDataAPI.GetDeviceXmlModelByQipCode(uploadModel.SlaveQIPCode.Substring(0,4), uploadModel.SlaveQIPCode.Substring(4)); ;

                            if (!ddfResult)
                            {
                                continue;
                            }

                            DeviceXmlDataModel devXmlModel = ddfResult.ReturnValue;

                            NetworkNodeInfo deviceModel = this.NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices.FirstOrDefault(
                                dev => dev.IsAddByUploadRecovered                                   //get from uploadData
                                && dev.ProductClassCode == devXmlModel.ProductClassCode
                                && dev.ProductCode == devXmlModel.ProductCode);

                            bool isExistingPlcReused = false;

                            if (deviceModel != null && deviceModel.ProductClass == ProductClassCode.Plc)
                            {
                                if (!(bool)NetworkDataAPI.GetPortIdByPortIndex(deviceModel, uploadModel.ConnectedPortId, uploadModel.FieldbusType.Value))
                                {

                                    needToRecoverSlave = deviceModel;
                                    isExistingPlcReused = true;
                                }
                            }

                            if (!isExistingPlcReused)
                            {
                                devXmlModel.ProdCatalog = ProductListManager.SimplifyVfdDefaultName(devXmlModel.ProdCatalog);
                                ProdListToolBoxItem toolBoxItem = new ProdListToolBoxItem()
                                {
                                    ProductCatelog = devXmlModel.ProdCatalog,
                                    ProductClassCode = devXmlModel.ProductClassCode,
                                    ProductCode = devXmlModel.ProductCode,
                                    LastestVersion = devXmlModel.LatestVersion
                                };

                                AddDeviceTriggerEvent?.Invoke(null, new ProductListEventArgs(toolBoxItem));
                                needToRecoverSlave = this.NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices.LastOrDefault();
                                needToRecoverSlave.IsAddByUploadRecovered = true;
                            }

                            if (this.NetworkTopologyView.NetworkTopologyViewModel.NetworkModelMappedIDeviceDic
                                .TryGetValue(needToRecoverSlave, out IDevice deviceDescription))
                            {
                                MyResult<int> portResult = NetworkDataAPI.GetPortIdByPortIndex(needToRecoverSlave,
                                    uploadModel.ConnectedPortId, uploadModel.FieldbusType.Value);

                                if (needToRecoverSlave.ProductClass == ProductClassCode.Motor)
                                {
                                    if (deviceDescription.FunctionNode.TryGetValue("HWCONFIG",
                                        out IToolNode toolNode))
                                    {
                                        (toolNode as VfdHardwareConfig)
                                            .SetCommunicationUsingCardByFieldbus(FieldbusType.EtherNetIP);
                                    }

                                    var scannedDevModel = new AddScannedDevModel 
                                    {
                                         FieldbusType = FieldbusType.EtherNetIP,
                                         ScannedAddress = uploadModel.NetworkInfo,
                                    };

                                    this.NetworkTopologyView.NetworkTopologyViewModel.SetScannedInfoToNewDevModel(scannedDevModel, ref needToRecoverSlave);
                                }
                                else if (needToRecoverSlave.ProductClass == ProductClassCode.Plc && !portResult.Result)
                                {
                                    IDevice plcDevice = this._projectDevices.Find(x => string.Equals(x.ID.ToString(), needToRecoverSlave.DeviceId));

                                    if (plcDevice == null)
                                    {
                                        // No card or operating mode is set for it.
                                    }
                                    else if (plcDevice is AS)
                                    {
                                        HardwareConfiguration hwConfig = deviceDescription.FunctionNode["HWCONFIG"] as HardwareConfiguration;
                                        bool isSuccess = false;
                                        bool isCommandSluesSupported = false;
                                        hwConfig.SetFunctionCardBySlotIdx(slot0_CardModuleName: null, out isSuccess, slot1_CardModuleName: "AS-FEN02",
                                            out isCommandSluesSupported);

                                    }
                                    else if (plcDevice is DVP dvp && dvp.Ethernet2OpMode == Ethernet2_OperatingMode.Standard)
                                    {
                                        dvp.ParameterSetting?.SetEIPOperatingMode(Ethernet2_OperatingMode.EC);
                                    }
                                    
                                }
                            }
                        }
                        else if (uploadPair.Key.FieldbusType == FieldbusType.AS00COM)
                        {
                            // On AS00COM the QIP code is split into its first four characters,
                            // used as the product class, and the rest, used as the product code.
                            // Example: "ABCD12" gives "ABCD" and "12". If no XML model is found,
                            // the uploaded model is skipped.
                            MyResult<DeviceXmlDataModel> ddfResult = NetworkDataAPI.GetDeviceXmlModelByQipCode(uploadModel.SlaveQIPCode.Substring(0,4), uploadModel.SlaveQIPCode.Substring(4)); ;

                            if (!ddfResult)
                            {
                                continue;
                            }

                            DeviceXmlDataModel devXmlModel = ddfResult.ReturnValue;

                            devXmlModel.ProdCatalog = ProductListManager.SimplifyVfdDefaultName(devXmlModel.ProdCatalog);
                            ProdListToolBoxItem toolBoxItem = new ProdListToolBoxItem()
                            {
                                ProductCatelog = devXmlModel.ProdCatalog,
                                ProductClassCode = devXmlModel.ProductClassCode,
                                ProductCode = devXmlModel.ProductCode,
                                LastestVersion = devXmlModel.LatestVersion
                            };

                            // AS00COM slaves are always added as new devices, with no reuse of
                            // devices added earlier in this recovery.
                            AddDeviceTriggerEvent?.Invoke(null, new ProductListEventArgs(toolBoxItem));
                            needToRecoverSlave = this.NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices.LastOrDefault();
                            needToRecoverSlave.IsAddByUploadRecovered = true;

                            // A new PLC with no network info for the uploaded port gets the card
                            // module "AS-F485" set in slot 1.
                            if (this.NetworkTopologyView.NetworkTopologyViewModel.NetworkModelMappedIDeviceDic
                                .ContainsKey(needToRecoverSlave)
                                && needToRecoverSlave.ProductClass == ProductClassCode.Plc
                                && (!needToRecoverSlave.NetworkInfoCollectionDict.ContainsKey(uploadModel.ConnectedPortId)))
                            {
                                HardwareConfiguration hwConfig = this.NetworkTopologyView.NetworkTopologyViewModel
                                .NetworkModelMappedIDeviceDic[needToRecoverSlave].FunctionNode["HWCONFIG"] as HardwareConfiguration;
                                bool isSuccess = false;
                                bool isCommandSluesSupported = false;

                                hwConfig.SetFunctionCardBySlotIdx(slot0_CardModuleName: null, out isSuccess, slot1_CardModuleName: "AS-F485",
                                    out isCommandSluesSupported);
                            }
                        }
                        else
                        {
                            // Any fieldbus other than EtherNet/IP and AS00COM throws here, which
                            // leaves the loading indicator running.
                            throw new NotSupportedException();
                        }

                        // Every chosen node goes into the map unless it was flagged as a PLC. The
                        // node can still be null in some paths, and the view model receives it as
                        // is.
                        if (!isCurrentPLCIsWithRedundant)
                        {
                            updateSlaveModelDict.Add(uploadModel, needToRecoverSlave);
                        }
                    }
                }

                // Called once per upload entry, even when its map is empty.
                this.NetworkTopologyView.NetworkTopologyViewModel.RecoverTopologyAfterUploadSuccessed(this.cpuMasterDevId, uploadPair.Key, updateSlaveModelDict);
            }

            // Clear 標記
            foreach (var devModel in this.NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices)
            {
                // The flags only serve to reuse devices across upload entries during pass two.
                // They are cleared once all entries are done, so the next upload starts clean.
                devModel.IsAddByUploadRecovered = false;
            }

            NetworkNodeInfo cpuMaster = this.NetworkTopologyView.NetworkTopologyViewModel.NetworkDevices.FirstOrDefault(dev => string.Equals(dev.DeviceId, this.cpuMasterDevId));

            // The CPU master's old exchange tables are deleted before new ones are built from
            // dataExLists, and this happens after the topology rebuild so the new tables see the
            // rebuilt devices.
            this.DeleteOldDataExchangeTablesOfCurrentMasterBeforeRestore(this.cpuMasterDevId, cpuMaster);

            //recover RTU slave
            List<UploadSlaveDevModel> eipRTUUploadDatas = new List<UploadSlaveDevModel>();

            // Gathers the uploaded EtherNet/IP slaves whose QIP code marks an AS00SCM RTU module,
            // from every EtherNet/IP entry, into one list.
            foreach (var pair in this.dataExLists)
            {
                if (pair.Key.FieldbusType != FieldbusType.EtherNetIP)
                {
                    continue;
                }

                foreach (var slaveModel in pair.Value.UploadSlaveDevModels)
                {
                    if (NetworkDataAPI.IsAS00SCM_RTU_Module(slaveModel.SlaveQIPCode))
                    {
                        eipRTUUploadDatas.Add(slaveModel);
                    }
                }
            }

            // The RTU slaves are recovered before the CPU master's tables are added.
            this.NetworkTopologyView.NetworkTopologyViewModel.RecoverEIPRTUAfterUploadSucceed(this.cpuMasterDevId, eipRTUUploadDatas);

            // The CPU master id is passed as both the CPU id and the master id, together with the
            // full upload map.
            this.AddNewDataExchangeTablesToRestoreDataExchangeInstance(this.cpuMasterDevId, this.cpuMasterDevId, cpuMaster, this.dataExLists);

            foreach (var pair in this.dataExLists)
            {
                // Each upload entry keyed to an NIO master has its master looked up again, because
                // the topology changed in the passes above; its tables are then deleted and
                // rebuilt the same way.
                if (pair.Key.isCPUorNIO == false)
                {
                    NetworkNodeInfo nioMasterModel = null;
                    this.NetworkTopologyView.NetworkTopologyViewModel.Find_NIO_NetwworkNodeInfosFromUploadModel
                        (this.cpuMasterDevId, pair.Key, out nioMasterModel, out masterConnInfo, out nioMasterDevId);
                    this.DeleteOldDataExchangeTablesOfCurrentMasterBeforeRestore(nioMasterDevId, nioMasterModel);
                    this.AddNewDataExchangeTablesToRestoreDataExchangeInstance(this.cpuMasterDevId, nioMasterDevId, nioMasterModel, this.dataExLists);
                }
            }

            // Each non-null merge tuple becomes a warning in the build-result list, filed under
            // the localized topology title with the line label as its location.
            foreach (Tuple<string, string> tuple in matchInfoMessageList)
            {
                if (tuple != null)
                {
                    UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.BuildResult, ErrorListItemType.Warning, tuple.Item2, UIFrameworkManager.LanguageManager.GetString("NWC_NetworkConfiguration_Topology"), tuple.Item1, string.Empty);
                    UIFrameworkManager.ErrorListManager.ShowLayout();
                }
            }

            // Ends the loading indicator started near the top of the method.
            UIFrameworkManager.LoadingDecoratorManager.Stop();
        }
    }
}
