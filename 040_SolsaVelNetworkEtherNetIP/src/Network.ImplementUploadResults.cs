/*
 * Restores an EtherNetIP network's project state from data uploaded from a controller. One method
 * maps a firmware data-exchange packet onto a data-exchange entry: connection choice, instances,
 * RPI, timeout, trigger, port, electronic key, config data, local row addresses, sizes and tag
 * name. A second rebuilds an AS RTU node's rack modules and device-range start values from
 * uploaded slot records. A third applies uploaded SCM parameters. Each method returns false on
 * failures it cannot recover from and writes warnings to the log, so a caller can continue with
 * other nodes or entries.
 */
using System;
using System.Linq;
using System.Text;
using MoreLinq.Extensions;
using SolsaVel.Language;
using SolsaVel.ProjectFile.V0008;
using DataExchangeInfoRowTypeOptions = SolsaVel.ProjectFile.V0008.DataExchangeInfoRowTypeOptions;
using SolsaVel.Define.Enum;
using DataType = SolsaVel.Define.Enum.DataType;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Logger;
using SolsaVel.Network.EtherNetIP.Node;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.EtherNetIP.Structure;
using SolsaVel.Network.Structure;
using SolsaVel.Common.Communication;
using SolsaVel.Network.Operator;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.Network.EtherNetIP
{
    public partial class Network : NetworkBusType
    {
        /// <summary>
        /// Fills info from dataExFwPacket and returns true when the entry could be rebuilt. First
        /// it picks the connection, which may return early. Then it copies the scalar settings,
        /// validates both master address types and sets every row's local address and size. A null
        /// info returns false before the packet is read.
        /// </summary>
        private bool ImplementDataExchangeInfo(IDataExchangeTable table,
                                               IDataExchangeInfo info,
                                               Communication.AsSeries.DataExFwPacketAS dataExFwPacket)
        {
            if (info == null)
            {
                return false;
            }            
            IConnectionNBase selectConnection = null;
            // Holds the currently supported local address types; the old-project address types in
            // the packet are accepted only if their primary keyword matches one of these.
            var localAddressTypes = EnumExtension.GetEnumList<EthernetIPLocalAddressType>();
            // Any ConnectionMode other than 1 takes the instance-based branch below.
            if (dataExFwPacket.ConnectionMode == 1) //Tag connection
            {
                selectConnection = EdsReader.GetTagConnectionBase(info.EdsInfo);
                // No tag connection is defined in the EDS. The entry falls back to the first
                // connection the reader lists (queried with true here) and continues, and it fails
                // only when that list is empty.
                if (selectConnection == null)
                {
                    string msg = string.Format(Message.DataExchangeNotSupportEipTag, info.AdapterUserDefineName, info.AdapterIpAddress.ToIpAddressString());
                    Log.Write(Level.Warn, msg);
                    var connections = EdsReader.GetAllConnection(info.EdsInfo, true);
                    if (connections.Any())
                    {
                        info.ChangeConnection(connections.First().Number);
                        msg = Message.CannotFindEIPTagFromIsp;
                        Log.Write(Level.Warning, msg);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    #region Old project only allow one tag, compare with info, T to O Master Device/T to O Master Instance 
                    // A tag connection is kept only when the packet's single T-to-O master address
                    // exists in this network's tag list; otherwise the entry falls back like the
                    // branch above, but with the list queried with false.
                    var tagList = GetTagList();
                    var oldTagAddressType = dataExFwPacket.T2oMasterDevice.ChangeToEnum<EthernetIPOldProjectLocalAddressType>();
                    if (!localAddressTypes.Any(x => x.GetPrimaryKeyword().Equals(oldTagAddressType.GetPrimaryKeyword())))
                    {
                        string msg = string.Format(Message.EipLocalAddressTypeNotSupport, ProtocolType.EtherNetIp.GetDisplayName(), oldTagAddressType.GetDisplayName(),
                                                   info.AdapterUserDefineName, info.AdapterIpAddress.ToIpAddressString());
                        Log.Write(Level.Warn, msg);
                        return false;
                    }
                    // The tag address is built as the address type's display name followed by the
                    // instance number; for example, a type displayed as D with instance 100 gives
                    // D100, which must equal a tag's TotalAddress exactly.
                    var addressType = dataExFwPacket.T2oMasterDevice.ChangeToEnum<EthernetIPLocalAddressType>();
                    string address = addressType.GetDisplayName() + dataExFwPacket.T2oMasterInstOther;                    
                    if (tagList.Any(x => x.TotalAddress.Equals(address)))
                    {
                        // Passes the whole tag list, the tag connection number and the table's
                        // name check, so the entry can link to the matching tag.
                        info.ChangeToTagConnection(tagList, selectConnection.Number, table.CheckEipTagNamelegal);
                    }
                    else
                    {
                        var connections = EdsReader.GetAllConnection(info.EdsInfo, false);
                        if (connections.Any())
                        {
                            info.ChangeConnection(connections.First().Number);
                            string msg = Message.CannotFindEIPTagFromIsp;
                            Log.Write(Level.Warning, msg);
                        }
                        else
                        {
                            return false;
                        }
                    }
                    #endregion
                }
            }
            else // Generalyic connection
            {
                // Looks up the EDS connection whose output, input and config instances match the
                // three values in the packet.
                selectConnection = EdsReader.GetConnectionFromInst(info.EdsInfo, dataExFwPacket.O2tInst, dataExFwPacket.T2oInst, dataExFwPacket.ConfigInst);
                if (selectConnection == null)
                {
                    // When no connection matches, the user decides. Yes selects the first listed
                    // connection, and No cancels with false. On success this branch returns true
                    // at once, so enable, RPI, timeout, rows and tag name below are not applied.
                    if (MyRestrictMessageBox.ShowDialog(string.Format(Message.EipCannotFindCorrespondConnection, info.EdsInfo.Device.ProdName, info.AdapterIpAddress.ToIpAddressString(), info.AdapterUserDefineName, dataExFwPacket.O2tInst, dataExFwPacket.T2oInst, dataExFwPacket.ConfigInst),
                                                        Language.Common.Confirm,
                                                        System.Windows.Forms.MessageBoxButtons.YesNo,
                                                        System.Windows.Forms.MessageBoxIcon.Question,
                                                        System.Windows.Forms.MessageBoxDefaultButton.Button1) == System.Windows.Forms.DialogResult.Yes)
                    {
                        var connections = EdsReader.GetAllConnection(info.EdsInfo, false);                        
                        if (connections.Any())
                        {
                            selectConnection = connections.First();
                            info.ChangeConnection(selectConnection.Number);
                            return true;
                        }
                        return false;
                    }
                    else
                    {
                        return false;
                    }                    
                }
                else
                {
                    // A matching connection that is a tag connection is replaced by the first
                    // listed connection, and again the method returns right away without applying
                    // the remaining packet fields.
                    if (EdsReader.IsTagConnection(selectConnection))
                    {
                        var connections = EdsReader.GetAllConnection(info.EdsInfo, false);                        
                        if (connections.Any())
                        {
                            selectConnection = connections.First();
                            info.ChangeConnection(selectConnection.Number);
                            return true;
                        }
                        return false;
                    }
                    else
                    {
                        info.ChangeConnection(selectConnection.Number);
                    }
                }
            }
            // Only an Enable value of exactly 1 enables the entry; 0 or any other value disables
            // it.
            if (dataExFwPacket.Enable == 1)
            {
                info.IsEnabled = true;
            }
            else
            {
                info.IsEnabled = false;
            }

            // For Selection rows the packet's instance numbers are not used. Each instance takes
            // its value, minimum, maximum and default from the selected connection's path in the
            // EDS, resolved against the EDS parameter list.
            if (info.RemoteRowType == DataExchangeRemoteRowType.Selection)
            {
                var value = EdsReader.GetLogicSegmentValue(info.SelectConnection.Path, Common.Interface.DescriptionFile.EDS.LogicalType.ConnectionPoint, info.EdsInfo.Params.ParameterList, 2);
                info.InputInstance.UpdateValueAndRange(value.ReturnValue.min, value.ReturnValue.max, value.ReturnValue.pirDefaultValue);

                value = EdsReader.GetLogicSegmentValue(info.SelectConnection.Path, Common.Interface.DescriptionFile.EDS.LogicalType.ConnectionPoint, info.EdsInfo.Params.ParameterList, 1);
                info.OutputInstance.UpdateValueAndRange(value.ReturnValue.min, value.ReturnValue.max, value.ReturnValue.pirDefaultValue);

                value = EdsReader.GetLogicSegmentValue(info.SelectConnection.Path, Common.Interface.DescriptionFile.EDS.LogicalType.ClassID, info.EdsInfo.Params.ParameterList, 1);
                info.ConfigInstance.UpdateValueAndRange(value.ReturnValue.min, value.ReturnValue.max, value.ReturnValue.pirDefaultValue);
            }
            else
            {
                // For other row types, the raw instance numbers from the packet are stored as they
                // are.
                info.ConfigInstance.Value = dataExFwPacket.ConfigInst;
                info.InputInstance.Value = dataExFwPacket.T2oInst;
                info.OutputInstance.Value = dataExFwPacket.O2tInst;
            }
            // The RPI is taken from the O-to-T value in microseconds; the packet's T-to-O RPI is
            // not read here.
            info.Rpi.Value = dataExFwPacket.O2tRpiUsec;
            info.ConfigSize.Value = dataExFwPacket.ConfigSize;

            // Only a T-to-O connection type of exactly 64 maps to point-to-point; every other
            // value maps to multicast.
            if (dataExFwPacket.T2oCnxnType == 64)
            {
                info.Multicast = Multicast.PointToPointOnly;
            }
            else
            {
                info.Multicast = Multicast.MulticastOnly;
            }

            // Codes 0 to 7 select timeouts that double from 4 to 512 seconds (code 3 gives 32
            // seconds); any other code falls back to 4 seconds.
            switch (dataExFwPacket.RpiTimeout)
            {
                case 0: info.Timeout = Timeout.Timeout4Second; break;
                case 1: info.Timeout = Timeout.Timeout8Second; break;
                case 2: info.Timeout = Timeout.Timeout16Second; break;
                case 3: info.Timeout = Timeout.Timeout32Second; break;
                case 4: info.Timeout = Timeout.Timeout64Second; break;
                case 5: info.Timeout = Timeout.Timeout128Second; break;
                case 6: info.Timeout = Timeout.Timeout256Second; break;
                case 7: info.Timeout = Timeout.Timeout512Second; break;
                default: info.Timeout = Timeout.Timeout4Second; break;
            }

            // Codes 0, 1 and 2 select cyclic, change-based and state-change triggering; an unknown
            // code falls back to cyclic.
            switch (dataExFwPacket.TriggerMode)
            {
                case 0: info.TriggerMode = TriggerMode.CyclicTransfer; break;
                case 1: info.TriggerMode = TriggerMode.ChangeBaseTheDataTransmission; break;
                case 2: info.TriggerMode = TriggerMode.StateChange; break;
                default: info.TriggerMode = TriggerMode.CyclicTransfer; ; break;
            }

            info.PortSegmentEnable = dataExFwPacket.PortUsed.ChangeToEnum<PortSegementEnable>();
            info.PortNumber = dataExFwPacket.PortPort;
            info.LinkAddress = dataExFwPacket.PortAddress;

            // TUNID entries always disable the EDS comparison, whatever electronic key the packet
            // carries.
            if (info.RemoteRowType == DataExchangeRemoteRowType.TUNID)
            {
                info.EdsCompareRule = EdsCompareRule.Disable;
            }
            else
            {
                info.EdsCompareRule = dataExFwPacket.ElectronicKey.ChangeToEnum<EdsCompareRule>();
            }
           
            // Config data from the packet is applied to every entry except AssemblyObject ones.
            if (info.RemoteRowType != DataExchangeRemoteRowType.AssemblyObject)
            {
                info.ImplementConfigData(dataExFwPacket.ConfigData.ToList());
            }

            #region compare T to O Master Device/T to O Master Instance
            // Both master address checks run after info has been changed above, so a false result
            // here still leaves those assignments on info.
            var oldAddressType = dataExFwPacket.T2oMasterDevice.ChangeToEnum<EthernetIPOldProjectLocalAddressType>();
            if (!localAddressTypes.Any(x => x.GetPrimaryKeyword().Equals(oldAddressType.GetPrimaryKeyword())))
            {
                string msg = string.Format(Message.EipLocalAddressTypeNotSupport, ProtocolType.EtherNetIp.GetDisplayName(), oldAddressType.GetDisplayName(),
                                           info.AdapterUserDefineName, info.AdapterIpAddress.ToIpAddressString());
                Log.Write(Level.Warn, msg);
                return false;
            }
            #endregion

            #region compare O to T Master Device/O to T Master Instance
            oldAddressType = dataExFwPacket.O2tMasterDevice.ChangeToEnum<EthernetIPOldProjectLocalAddressType>();
            if (!localAddressTypes.Any(x => x.GetPrimaryKeyword().Equals(oldAddressType.GetPrimaryKeyword())))
            {
                string msg = string.Format(Message.EipLocalAddressTypeNotSupport, ProtocolType.EtherNetIp.GetDisplayName(), oldAddressType.GetDisplayName(),
                                           info.AdapterUserDefineName, info.AdapterIpAddress.ToIpAddressString());
                Log.Write(Level.Warn, msg);
                return false;
            }
            #endregion

            // Input rows take their local start address from the T-to-O master fields and every
            // other row type from the O-to-T master fields. The address type is converted straight
            // to the current enum, which relies on the checks above.
            foreach (var row in info.Rows)
            {
                if (row.RowType == DataExchangeInfoRowTypeOptions.Input)
                {
                    row.LocalStartAddressType = dataExFwPacket.T2oMasterDevice.ChangeToEnum<EthernetIPLocalAddressType>();
                    row.LocalStartAddressInteger = dataExFwPacket.T2oMasterInstOther;
                }
                else
                {
                    row.LocalStartAddressType = dataExFwPacket.O2tMasterDevice.ChangeToEnum<EthernetIPLocalAddressType>();
                    row.LocalStartAddressInteger = dataExFwPacket.O2tMasterInstOther;
                }

                // Selection rows keep the quantity set by their connection.
                switch (info.RemoteRowType)
                {
                    case DataExchangeRemoteRowType.Selection: //Do nothing
                        break;
                    // AssemblyObject rows pin the quantity by setting value, minimum and maximum
                    // all to the packet size, so that size cannot later be changed within a range.
                    case DataExchangeRemoteRowType.AssemblyObject:
                        {
                            if (row.RowType == DataExchangeInfoRowTypeOptions.Input)
                            {
                                row.Quantity.UpdateValueAndRange(dataExFwPacket.T2oSize,dataExFwPacket.T2oSize, dataExFwPacket.T2oSize);
                            }
                            else
                            {
                                row.Quantity.UpdateValueAndRange(dataExFwPacket.O2tSize, dataExFwPacket.O2tSize, dataExFwPacket.O2tSize);
                            }
                        }
                        break;
                    // Other row types pass the size through CheckAndSetValue, which applies it
                    // against the quantity's existing range.
                    default:
                        {
                            if (row.RowType == DataExchangeInfoRowTypeOptions.Input)
                            {
                                row.Quantity.CheckAndSetValue(dataExFwPacket.T2oSize);
                            }
                            else
                            {
                                row.Quantity.CheckAndSetValue(dataExFwPacket.O2tSize);
                            }
                        }
                        break;
                }
            }
            // The tag name is stored only on the first Input row, which is cast to the tag row
            // interface. The bytes are decoded with the system default encoding, and NUL padding
            // and then whitespace are trimmed, so "Tag1\0\0" becomes "Tag1".
            if (info.RemoteRowType == DataExchangeRemoteRowType.Selection)
            {
                var row = info.Rows.FirstOrDefault(x => x.RowType == DataExchangeInfoRowTypeOptions.Input) as IDataExchangeInfoRow_TAG;
                string name = Encoding.Default.GetString(dataExFwPacket.TagName);
                name = name.Trim("\0".ToCharArray());
                row.UserDefineTagName = name.Trim();
            }
            return true;
        }

        /// <summary>
        /// Rebuilds the modules on an AS RTU node's first rack from uploaded slot records. It
        /// returns false for a null node or when a module cannot be added, and true otherwise,
        /// including when there is no rack or no slot data.
        /// </summary>
        private bool ImplementResult_AsRtuHwconfigFromAsCpu(NodeInfo_EIP_AsRtu node, AsSeriesInfo asSeriesUploadInfo)
        {
            if (node == null)
            {
                Log.Write(Level.Warn, "Cannot restore hardware configuration of a AS RTU node");
                return false;
            }
            var mgr = GetNodeOperatorAsRtu(node);
            // Every existing module is cleared before the upload is read, so the rack is rebuilt
            // from scratch and earlier modules are not kept.
            mgr.ClearAllModule(true);
            uint? mainModuleStartXCoordinate = null;
            uint? mainModuleStartYCoordinate = null;
            uint? mainModuleStartSCoordinate = null;
            int mainDDFDeviceId = 0;

            // Returns true without adding modules when no rack has bid 1; the clear above still
            // took effect.
            Guid railId = mgr.GetRackIdByBid(1);
            if (railId == Guid.Empty)
            {
                return true;
            }
            // Only the first rack in the upload is read, and only when it has at least one slot
            // record.
            if (asSeriesUploadInfo.RackInfoList.Any() &&
                asSeriesUploadInfo.RackInfoList[0] != null &&
                asSeriesUploadInfo.RackInfoList[0].SlotInfoList != null &&
                asSeriesUploadInfo.RackInfoList[0].SlotInfoList.Any())
            {
                var rack = asSeriesUploadInfo.RackInfoList[0];
                bool isXNotified = false;
                bool isYNotified = false;
                for (int j = 0; j < rack.SlotInfoList.Count; j++)
                {
                    var slot = rack.SlotInfoList[j];
                    if (slot != null)
                    {
                        // A module id of 0 only logs a warning; the slot is still processed below.
                        if (slot.AsSlotConfigData.ModuleId == 0)
                        {
                            Log.Write(Level.Warning, Language.Message.UnknownDeviceType);
                        }
                        // The slot with SID 0 is the main module. It is not added as a module; it
                        // supplies the D start value and the DDF version of the rack's existing
                        // main module, then the loop moves on.
                        if (slot.SID == 0) //Main Module
                        {                            
                            mainModuleStartSCoordinate = slot.AsSlotConfigData.DInStartNo;
                            // The DDF version string is built from the slot's Version value by
                            // DataConvert; the same conversion is used for each added module
                            // below.
                            string asVersion = DataConvert.GetDdfVersionFromLast2Bytes((int)slot.AsSlotConfigData.Version);                            
                            mgr.GetRackMainModuleBase(railId).FieldBus.HardwareConfiguration.ChangeDdfVersion(asVersion);
                            continue;
                        }
                        
                        // The module id becomes a four-digit uppercase hex machine code, for
                        // example 0x1A2 gives "01A2", which is looked up as an AS device id.
                        string machineCode = slot.AsSlotConfigData.ModuleId.ToString("X4");
                        mainDDFDeviceId = DiaReader.GetDiaDeviceIdByMachineCode(machineCode, "AS");
                        
                        // Modules are appended in slot-list order, so their positions on the rail
                        // follow the order of the upload. A failed add clears all modules and
                        // returns false, so the node is never left half-built.
                        var addResult = mgr.AddModuleToTail(railId, mainDDFDeviceId, true);
                        if (!addResult.Result)
                        {
                            mgr.ClearAllModule(true);
                            Log.Write(Level.Warn, addResult.ErrorMessage);
                            return false;
                        }
                        else
                        {
                            // An unknown device id still gets added; the rack name, slot SID and
                            // machine code are logged for it.
                            if (DiaReader.IsDdfUnknownDevice(mainDDFDeviceId))
                            {
                                Log.Write(Level.Warning, string.Format(Language.Message.UnknownDeviceInfo, mgr.GetRackName(railId), slot.SID, machineCode));
                            }
                        }
                        var module = mgr.GetModuleBase(railId, addResult.ReturnValue);
                        string asVersionOfAdd = DataConvert.GetDdfVersionFromLast2Bytes((int)slot.AsSlotConfigData.Version);
                        // The parameters are applied with the upload action from the slot's raw
                        // config data.
                        module.FieldBus.HardwareConfiguration.ChangeDdfVersion(asVersionOfAdd); //Must ChangeAsVersion before parameter behavior

                        var result = module.FieldBus.HardwareConfiguration.ParameterBehavior.SetModuleParameter(CommunicationAction.UploadFromModuleBase, slot.ConfigData, true);//also update DIn/DOut start No
                        // X and Y starts are taken from the first added module reporting a value
                        // above 0; later modules cannot change them, and 0 counts as not reported.
                        if (!isXNotified && slot.AsSlotConfigData.XStartNo > 0)
                        {
                            mainModuleStartXCoordinate = slot.AsSlotConfigData.XStartNo;
                            isXNotified = true;
                        }
                        if (!isYNotified && slot.AsSlotConfigData.YStartNo > 0)
                        {
                            mainModuleStartYCoordinate = slot.AsSlotConfigData.YStartNo;
                            isYNotified = true;
                        }
                    }
                }

                //Set offboard area start from the largest main module coordinate
                if (mainModuleStartSCoordinate != null)
                {
                    // D start comes only from the main module slot. If the reset fails the error
                    // is logged, and the method still returns true.
                    var sresult = mgr.DeviceRange.ResetDeviceRangeStartValue(railId, DataType.D, mainModuleStartSCoordinate.Value, DeviceRangeInOut.External);
                    if (!sresult.Result)
                    {
                        Log.Write(Level.Warn, sresult.ErrorMessage);
                    }
                }
                if (mainModuleStartXCoordinate != null)
                {
                    // X and D are reset on the external range and Y on the internal range; each
                    // failure is only logged.
                    var result = mgr.DeviceRange.ResetDeviceRangeStartValue(railId, DataType.X, mainModuleStartXCoordinate.Value, DeviceRangeInOut.External);
                    if (!result.Result)
                    {
                        Log.Write(Level.Warn, result.ErrorMessage);
                    }
                }
                if (mainModuleStartYCoordinate != null)
                {
                    var result = mgr.DeviceRange.ResetDeviceRangeStartValue(railId, DataType.Y, mainModuleStartYCoordinate.Value, DeviceRangeInOut.Internal);
                    if (!result.Result)
                    {
                        Log.Write(Level.Warn, result.ErrorMessage);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Hands the whole upload to the node's operator to set SCM parameters, logs any error
        /// message and returns the operator's result.
        /// </summary>
        private bool ImplementResult_AsRtuScmParameter(NodeInfo_EIP_AsRtu node, AsSeriesInfo asSeriesUploadInfo)
        {
            var result = GetNodeOperatorAsRtu(node).SetAsRtuScmParameterFrom(asSeriesUploadInfo);
            if (!result.Result)
            {
                Log.Write(Level.Warn, result.ErrorMessage);
            }
            return result.Result;
        }
    }
}
