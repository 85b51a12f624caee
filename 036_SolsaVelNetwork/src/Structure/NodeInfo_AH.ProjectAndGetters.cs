/*
 * Converts a PLC node's rack, slot and module setup to and from the project-file model, and builds
 * the tables and lookups the rest of the program reads from it. GetAh5x0DataExchangeList turns the
 * main module's Modbus data exchange configuration into fixed-length Ah5x0DataExchange tables, and
 * OverwriteCpuParameterWithDlhw resets the main module's parameters to defaults and then applies a
 * matching block from a sibling .dlhw file. LoadNodeProjectAndReturnMessage rebuilds racks and
 * modules from a ProjectNode, and GetProjectNode/GetProjectEntityRackInfoList produce that model
 * again from RackInfoList. Rack naming, module location and block numbers all derive positions
 * from rack order and slot indexes. Redundant-mode answers come from whether the main module's
 * hardware configuration implements IRedundant, and that answer also gates the final
 * install-restriction check.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Interface.ProjectConverter;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Protocol.HWCONFIG.Ddf;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Common.Communication.Protocol.AH;
using SolsaVel.Network.ProjectConverter.HWCONFIG;
using SolsaVel.ProjectFile.V0008;
using DataExchangeInfoRowTypeOptions = SolsaVel.ProjectFile.V0008.DataExchangeInfoRowTypeOptions;

#endregion

namespace SolsaVel.Network.Structure
{
    /// <summary>
    /// PLC 架構
    /// </summary>
    public partial class NodeInfo_AH : NodeInfoBase
    {
        #region DataExchange

        /// <summary>
        /// 取得DataExchange 字串資料
        /// </summary>
        /// <returns>DataExchange 字串資料</returns>
        public List<Ah5x0DataExchange> GetAh5x0DataExchangeList(DeviceType deviceType)
        {
            // Takes the product code from the main module's DDF machine code, parsed as hex: "1A"
            // gives 26. A non-hex string throws FormatException, and a value above FFFF throws
            // OverflowException.
            var main = GetMainModuleBase();
            var productCode = ushort.Parse(main.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode, System.Globalization.NumberStyles.HexNumber);
            DdfMappingTable.GetDeviceType(deviceType, productCode);

            var returnValue = new List<Ah5x0DataExchange>(); 
            // Each Modbus data exchange table becomes one Ah5x0DataExchange, but only when the
            // data exchange menu has an entry with the same Id. Tables with no such entry are
            // skipped without any log.
            foreach (var dataExchangeTable in main.FieldBus.HardwareConfiguration.DataExchangeBehavior.ModbusDataExchangeList)
            {
                var tempTable = new Ah5x0DataExchange();
                // The table Id goes through Convert.ToByte, so an Id above 255 throws
                // OverflowException before the menu lookup.
                var dataExchangeMenu = main.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault(x => x.Id == Convert.ToByte(dataExchangeTable.Id));
                if (dataExchangeMenu != null)
                {
                    tempTable.ProtocolType = main.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault(x => x.Id == Convert.ToByte(dataExchangeTable.Id)).DataExchange.ProtocolType;
                    tempTable.Id = Convert.ToByte(dataExchangeTable.Id);
                    tempTable.Name = dataExchangeTable.Name;
                    // OpMode is the numeric value of the DataExchangeMode enum, cast to ushort.
                    tempTable.OpMode = (ushort)dataExchangeTable.DataExchangeMode;
                    // Connections comes from the menu entry's MaxConnections and sets the final
                    // length of DataExchangeItemList through the padding loop below.
                    tempTable.Connections = Convert.ToUInt16(main.FieldBus.HardwareConfiguration.DataExchangeBehavior.GetDataExchangeMenu().FirstOrDefault(x => x.Id == Convert.ToByte(dataExchangeTable.Id))?.DataExchange.MaxConnections);
                    // Count holds the number of configured entries, not the padded list length.
                    tempTable.Count = (ushort)dataExchangeTable.DdfDataExchangeInfoList.Count;
                    // AreaCode is stored in the menu as a hex string; it is converted to UInt32
                    // and then cast to ushort, which keeps only the low 16 bits.
                    tempTable.AreaCode = (ushort)dataExchangeMenu.DataExchange.AreaCode.ConvertHexStringToUInt32();
                    foreach (var dataExchangeListTable in dataExchangeTable.DdfDataExchangeInfoList)
                    {
                        // Enable is 1 when the entry supports read/write synchronization and 0
                        // otherwise. RemoteIp is the dotted IP string turned into big-endian
                        // bytes.
                        var itemTable = new Ah5x0DataExchangeItem
                        {
                            Flag = dataExchangeListTable.IsEnabled ? (ushort)3 : (ushort)1, // 啟用(2) +　讀取(1) = 3  ;  禁用(2) +　讀取(1) - 2 = 1
                            StationAddress = (ushort)dataExchangeListTable.SlaveAddress,
                            RemoteIp = dataExchangeListTable.IpAddress.IpStringToByteArray(ByteOrder.BigEndian),
                            RefreshCycle = (ushort)dataExchangeListTable.UpdateCycle,
                            Enable = Convert.ToUInt16(dataExchangeListTable.IsSupportReadWriteSynchronization),
                            Timeout = (ushort)dataExchangeListTable.ConnectionTimeout,
                            Device = (ushort)dataExchangeListTable.RemoteDeviceType,
                            MaxDataSize = 100 //清單中不會賦值，只在處理綁定對象時，把值設正確
                        };

                        // 設定Master參數
                        var masterParam = dataExchangeListTable.Rows.FirstOrDefault(x => x.RowType == SolsaVel.Define.Enum.DataExchangeInfoRowTypeOptions.Read);
                        // The Read row supplies every read-side field and the Write row every
                        // write-side field. If either row is missing, FirstOrDefault returns null
                        // and the property reads below throw NullReferenceException.
                        var slaveParam = dataExchangeListTable.Rows.FirstOrDefault(x => x.RowType == SolsaVel.Define.Enum.DataExchangeInfoRowTypeOptions.Write);
                        // The local start address is cast to ushort, so values above 65535 wrap.
                        itemTable.InAddress = (ushort)masterParam.LocalStartAddressInteger;
                        itemTable.ReadQuantity = masterParam.Quantity;
                        // Maps the remote device type, address type, integer part and decimal
                        // point to a single Ah5x0 read address. Any mapping failure throws
                        // InvalidOperationException with no message and aborts the whole list.
                        if (!DdfMappingTable.GetAddressForAh5x0(dataExchangeListTable.RemoteDeviceType, masterParam.RemoteStartAddressType, masterParam.RemoteStartAddressInteger, masterParam.RemoteStartAddressDecimalPoint, out var readAddress))
                        {
                            throw new InvalidOperationException();
                        }
                        itemTable.ReadAddress = readAddress;
                        // ReadDataType keeps the numeric value of the remote address type enum.
                        itemTable.ReadDataType = (ushort)masterParam.RemoteStartAddressType;
                        itemTable.ReadFunctionCode = masterParam.FunctionCode;
                        // The same read range is also expressed as two Modbus address/quantity
                        // pairs, stored in ReadAddress1/ReadQuantity1 and
                        // ReadAddress2/ReadQuantity2. This call also fails with
                        // InvalidOperationException.
                        if (!DdfMappingTable.GetModbusAddressAndQuantityForAh5x0(dataExchangeListTable.RemoteDeviceType, masterParam.RemoteStartAddressType, masterParam.RemoteStartAddressInteger, masterParam.RemoteStartAddressDecimalPoint, masterParam.Quantity, out var readAddress1, out var readQuantity1, out var readAddress2, out var readQuantity2))
                        {
                            throw new InvalidOperationException();
                        }
                        itemTable.ReadQuantity1 = readQuantity1;
                        itemTable.ReadAddress1 = readAddress1;
                        itemTable.ReadQuantity2 = readQuantity2;
                        itemTable.ReadAddress2 = readAddress2;

                        // The write side repeats the read-side steps using the Write row: local
                        // address, quantity, mapped address, data type, function code and the two
                        // Modbus pairs.
                        itemTable.OutAddress = (ushort)slaveParam.LocalStartAddressInteger;
                        itemTable.WriteQuantity = slaveParam.Quantity;
                        var remoteStartAddressType = slaveParam.RemoteStartAddressType;
                        if (!DdfMappingTable.GetAddressForAh5x0(dataExchangeListTable.RemoteDeviceType, remoteStartAddressType, slaveParam.RemoteStartAddressInteger, slaveParam.RemoteStartAddressDecimalPoint, out var writeAddress))
                        {
                            throw new InvalidOperationException();
                        }
                        itemTable.WriteAddress = writeAddress;
                        itemTable.WriteDataType = (ushort)slaveParam.RemoteStartAddressType;
                        itemTable.WriteFunctionCode = slaveParam.FunctionCode;
                        if (!DdfMappingTable.GetModbusAddressAndQuantityForAh5x0(dataExchangeListTable.RemoteDeviceType, slaveParam.RemoteStartAddressType, slaveParam.RemoteStartAddressInteger, slaveParam.RemoteStartAddressDecimalPoint, slaveParam.Quantity, out var writeAddress1, out var writeQuantity1, out var writeAddress2, out var writeQuantity2))
                        {
                            throw new InvalidOperationException();
                        }
                        // 重新計算modbus 寫入Quantity值
                        itemTable.WriteQuantity1 = writeQuantity1;
                        itemTable.WriteAddress1 = writeAddress1;
                        itemTable.WriteQuantity2 = writeQuantity2;
                        itemTable.WriteAddress2 = writeAddress2;
                        
                        // Real entries keep the order of DdfDataExchangeInfoList, ahead of any
                        // padding.
                        tempTable.DataExchangeItemList.Add(itemTable);
                    }

                    // 不足的項目補滿
                    var emptyItemList = new List<Ah5x0DataExchangeItem>();
                    // Pads with empty items up to Connections. With Connections 8 and 3 entries, 5
                    // zeroed items are added and the list has 8. If entries exceed Connections,
                    // the difference is negative, no padding is added, and the list stays longer
                    // than Connections.
                    for (var i = 0; i < tempTable.Connections - dataExchangeTable.DdfDataExchangeInfoList.Count; i++)
                    {
                        // Padding items set Flag to 0, unlike the 1 or 3 given to real entries.
                        // RemoteIp is left at the type's default.
                        var item = new Ah5x0DataExchangeItem
                        {
                            Flag = 0,
                            StationAddress = 0,
                            RefreshCycle = 0,
                            Timeout = 0,
                            Enable = 0,
                            MaxDataSize = 0,
                            InAddress = 0,
                            ReadQuantity = 0,
                            ReadAddress = 0,
                            ReadDataType = 0,
                            ReadFunctionCode = 0,
                            ReadQuantity1 = 0,
                            ReadAddress1 = 0,
                            ReadQuantity2 = 0,
                            ReadAddress2 = 0,
                            OutAddress = 0,
                            WriteQuantity = 0,
                            WriteAddress = 0,
                            WriteDataType = 0,
                            WriteFunctionCode = 0,
                            WriteQuantity1 = 0,
                            WriteAddress1 = 0,
                            WriteQuantity2 = 0,
                            WriteAddress2 = 0
                        };
                        emptyItemList.Add(item);
                    }

                    tempTable.DataExchangeItemList.AddRange(emptyItemList);
                    // Only tables that matched a menu entry reach the result.
                    returnValue.Add(tempTable); // 有效格式存回table
                }
            }

            // Result order follows ModbusDataExchangeList, minus any skipped tables.
            return returnValue;
        }

        #endregion

        #region OverwriteCpuParameter

        /// <summary>
        /// 覆寫 CPU parameter
        /// </summary>
        /// <param name="filePath">File path</param>
        public void OverwriteCpuParameterWithDlhw(string filePath)
        {
            var main = GetMainModuleBase();
            var folderPath = System.IO.Path.GetDirectoryName(filePath);
            var fileName = System.IO.Path.GetFileNameWithoutExtension(filePath);
            // Builds the .dlhw path from the same folder and base name, so a/b/proj.ext gives
            // a/b/proj.dlhw.
            var dlhwFilePath = System.IO.Path.Combine(folderPath, fileName + ".dlhw");

            var ddfDeviceType = main.FieldBus.HardwareConfiguration.ProductInfo.DeviceType;
            var productCode = ushort.Parse(main.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.MachineCode.ModuleCode, System.Globalization.NumberStyles.HexNumber);
            // The DDF device type is remapped with the product code before loading, so the .dlhw
            // is read for this specific model.
            var newDdfDeviceType = DdfMappingTable.GetDeviceType(ddfDeviceType, productCode);

            HwDlhwInfo dlhwInfo = null;
            var loadDlhwResult = HwConfigConverter.LoadHwDlhw(newDdfDeviceType, dlhwFilePath);
            // A load failure is only logged at Info. dlhwInfo stays null, and defaults are still
            // applied below.
            if (!loadDlhwResult.Result)
            {
                Log.Write(Level.Info, loadDlhwResult.ErrorMessage);
            }
            else
            {
                dlhwInfo = loadDlhwResult.ReturnValue;
            }

            // 要先呼叫SetDefaultParameter初始化參數，否則資料不對會出問題
            main.FieldBus.HardwareConfiguration.ParameterBehavior.SetDefaultParameter();

            // For a module whose IsMainModule is true, GetBlockNumber returns "00". That value is
            // matched against the BlockNumber strings in the .dlhw.
            var index = GetBlockNumber(main);

            // A null dlhwInfo or no matching block leaves blockInfo null, so only the defaults set
            // above remain.
            var blockInfo = dlhwInfo?.ModuleBlockList.FirstOrDefault(x => x.BlockNumber.Equals(index));
            // A failed parameter load is logged at Info and is not reported to the caller.
            if (blockInfo != null && !LoadDdfParameterValue(main, blockInfo))
            {
                Log.Write(Level.Info, Message.FailedToLoadCpuParameters);
            }
        }
        #endregion

        #region CRUD

        /// <summary>
        /// Sets Id and Remark, then walks the project's racks by position. Positions past the
        /// current rack count get a new rack, and existing positions are updated in place. Modules
        /// are then applied slot by slot, and confirmLoadModuleParam is passed through to
        /// SetParameter for every module.
        /// </summary>
        public override List<string> LoadNodeProjectAndReturnMessage(SolsaVel.ProjectFile.V0008.ProjectNode nodeProject, string originalProjectStructVersion, Func<IDdfParameterValue, bool> confirmLoadModuleParam)
        {
            Id = nodeProject.Guid;
            Remark = nodeProject.Remark;
            var modulebase = new List<string>();

            foreach (var projectEntityRackInfo in nodeProject.EntityRackInfoList)
            {
                // rackIndex is the rack's position in the project list and selects the existing
                // rack at the same position.
                var rackIndex = nodeProject.EntityRackInfoList.IndexOf(projectEntityRackInfo);

                if (rackIndex >= RackInfoList.Count)
                {
                    var newRackDevice = new DdfDevice
                    {
                        ProdClass = projectEntityRackInfo.ProdClass,
                        ProdCode = projectEntityRackInfo.ProdCode
                    };

                    // Resolves the DDF device id from the project rack's ProdClass and ProdCode.
                    // On failure the method returns at once, leaving racks and modules loaded so
                    // far in place.
                    var newRackIdResult = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.DDF, newRackDevice);
                    if (!newRackIdResult.Result)
                    {
                        Log.Write(Level.Error, newRackIdResult.ErrorMessage);
                        return modulebase;
                    }

                    // When no further rack may be added, this rack and all its modules are
                    // skipped, and the log message gives a 1-based position.
                    if (!CanAddRack())
                    {
                        Log.Write(Level.Info, string.Format(Message.FailedToLoadAhRack, rackIndex + 1));
                        continue;
                    }

                    // The new rack takes the project rack's Guid. rackIndex is reset to the last
                    // rack, so later lookups target the rack just added even if earlier positions
                    // were skipped.
                    AddRackInfoWithExistedRackId(newRackIdResult.ReturnValue, projectEntityRackInfo.Guid);
                    rackIndex = RackInfoList.Count - 1;
                }
                else
                {
                    // Each existing position updates the rack at the same index.
                    var rackInfo = RackInfoList[rackIndex];
                    // The project Guid is assigned before any replacement, so ReplaceRackInfo
                    // below is called with the project's id.
                    rackInfo.Id = projectEntityRackInfo.Guid;

                    // The rack type is only replaced when the existing rack's Name differs from
                    // the project's.
                    if (rackInfo.Name != projectEntityRackInfo.Name)
                    {
                        var dev = new DdfDevice
                        {
                            ProdClass = projectEntityRackInfo.ProdClass,
                            ProdCode = projectEntityRackInfo.ProdCode
                        };

                        var rackIdResult = DiaReader.GetDiaDeviceIdByIDevice(FileTypeCode.DDF, dev);
                        if (!rackIdResult.Result)
                        {
                            Log.Write(Level.Error, rackIdResult.ErrorMessage);
                            return modulebase;
                        }
                        var dDiaRackId = rackIdResult.ReturnValue;

                        ReplaceRackInfo(rackInfo.Id, dDiaRackId);
                    }
                }

                // The id is read back from RackInfoList after any add or replace, so the slot
                // lookup uses the rack now at that position.
                var rackInfoId = RackInfoList[rackIndex].Id;

                var slot = GetEntityRackByRackId(rackInfoId);
                // The project's device range start addresses for D, Y and X are copied onto the
                // rack.
                slot.DeviceRangeStartAddressTypeD = projectEntityRackInfo.DeviveRangeStartAddressTypeD;
                slot.DeviceRangeStartAddressTypeY = projectEntityRackInfo.DeviveRangeStartAddressTypeY;
                slot.DeviceRangeStartAddressTypeX = projectEntityRackInfo.DeviveRangeStartAddressTypeX;

                foreach (var slotInfo in projectEntityRackInfo.SlotInfoList)
                {
                    // Empty project slots are skipped.
                    if (slotInfo.ModuleInfo != null)
                    {
                        // The main module is not added to a slot; the existing one is updated in
                        // place, and the method does nothing here if there is none.
                        if (slotInfo.ModuleInfo.ProjectHardwareConfiguration.IsMainModule)
                        {
                            var mainModule = GetMainModuleBase();
                            if (mainModule == null)
                                continue;

                            SetDeviceRange(slotInfo.ModuleInfo, mainModule);

                            mainModule.FieldBus.HardwareConfiguration.ProductInfo.Comment = slotInfo.ModuleInfo.ProjectHardwareConfiguration.Comment;
                            // The DDF version is switched before SetParameter and SetDataExchange,
                            // so both run while the module carries the project's DDF version.
                            mainModule.FieldBus.HardwareConfiguration.ChangeDdfVersion(slotInfo.ModuleInfo.ProjectHardwareConfiguration.DdfVersion);

                            SetParameter(slotInfo.ModuleInfo, mainModule, confirmLoadModuleParam);

                            SetDataExchange(slotInfo.ModuleInfo, mainModule);

                            // Id and SyncId are copied last, after all configuration has been
                            // applied.
                            mainModule.Id = slotInfo.ModuleInfo.Guid;
                            mainModule.SyncId.Value = slotInfo.ModuleInfo.SyncId.Value;
                        }

                        // Group master modules match neither branch and are not loaded.
                        if (!slotInfo.ModuleInfo.ProjectHardwareConfiguration.IsMainModule && !slotInfo.ModuleInfo.ProjectHardwareConfiguration.IsGroupMaster)
                        {
                            // Stays -1 when the product code cannot be resolved, and is still
                            // passed to AddModuleToSlot.
                            var diaDeviceId = -1;

                            var deviceIdResult = DiaReader.GetDiaDeviceIdByProdCode(slotInfo.ModuleInfo.ProjectHardwareConfiguration.ProdCode);
                            if (deviceIdResult.Result)
                            {
                                diaDeviceId = deviceIdResult.ReturnValue;
                            }

                            // A failed add is logged at Error, and loading continues with the next
                            // slot.
                            var addModuleResult = AddModuleToSlot(rackInfoId, slotInfo.SlotIndex, diaDeviceId, true, true);
                            if (!addModuleResult.Result)
                            {
                                Log.Write(Level.Error, addModuleResult.ErrorMessage);
                            }
                            else
                            {
                                var p = GetModuleInfo(addModuleResult.ReturnValue);
                                // The added module gets the same steps as the main module, plus
                                // the Enabled flag, in the same order.
                                if (!p.IsMainModule)
                                {
                                    SetDeviceRange(slotInfo.ModuleInfo, p.Modulebase);
                                    p.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Comment = slotInfo.ModuleInfo.ProjectHardwareConfiguration.Comment;
                                    p.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.Enabled = slotInfo.ModuleInfo.ProjectHardwareConfiguration.Enable;

                                    p.Modulebase.FieldBus.HardwareConfiguration.ChangeDdfVersion(slotInfo.ModuleInfo.ProjectHardwareConfiguration.DdfVersion);

                                    SetParameter(slotInfo.ModuleInfo, p.Modulebase, confirmLoadModuleParam);

                                    SetDataExchange(slotInfo.ModuleInfo, p.Modulebase);

                                    p.Modulebase.Id = slotInfo.ModuleInfo.Guid;
                                    p.Modulebase.SyncId.Value = slotInfo.ModuleInfo.SyncId.Value;
                                }
                            }
                        }
                    }
                }
            }
            return modulebase;
        }

        #endregion

        #region Get Information

        /// <summary>
        /// 取得封包格式的架構資訊
        /// </summary>
        /// <returns>Pack資訊</returns>
        public override ProjectNode GetProjectNode()
        {
            // IsNeedRack is always true for this node type.
            List<ProjectEntityRack> rackInfoList = GetProjectEntityRackInfoList();

            return new ProjectNode
            {
                Guid = Id,
                IsMaster = IsMaster,
                IsNeedRack = true,
                Name = Name,
                Remark = Remark,
                HostDevice = HostDevice,
                EntityRackInfoList = rackInfoList
            };
        }

        #endregion

        #region Redundant Mode

        public bool IsSupportRedundantMode()
        {
            // Redundancy support is decided only by whether the main module's hardware
            // configuration implements IRedundant.
            return GetMainModuleInfo().Modulebase.FieldBus.HardwareConfiguration is IRedundant;
        }

        /// <summary>
        /// Returns null when redundancy is unsupported, otherwise the current IsRedundant setting.
        /// </summary>
        public bool? IsRedundantModeEnabled()
        {
            if (GetMainModuleInfo().Modulebase.FieldBus.HardwareConfiguration is IRedundant redundant)
            {
                return redundant.IsRedundant;
            }

            return null;
        }

        #endregion

        #region GetterSetter

        #region IsInRedundantRack

        /// <summary>
        /// Returns true only when redundant mode is enabled and the module is found in
        /// RedundantRackInfo. Unsupported or disabled modes both give false.
        /// </summary>
        public bool IsInRedundantRack(Guid moduleId)
        {
            // redundant模式關閉時return false
            var isRedundantMode = IsRedundantModeEnabled();
            if (!isRedundantMode.HasValue)
            {
                return false;
            }

            if (isRedundantMode.Value && RedundantRackInfo.GetModuleInfoById(moduleId) != null)
            {
                return true;
            }

            return false;
        }

        #endregion

        #region GetProjectEntityRackInfo
        /// <summary>
        /// Yields one ProjectEntityRack per rack, in RackInfoList order, and leaves out empty
        /// slots. The device range start addresses read by LoadNodeProjectAndReturnMessage are not
        /// set here.
        /// </summary>
        public List<ProjectEntityRack> GetProjectEntityRackInfoList()
        {
            List<ProjectEntityRack> rackList = new List<ProjectEntityRack>();
            foreach (EntityRack entityRackInfo in RackInfoList)
            {
                var moduleList = new List<ProjectSlot>();
                foreach (SlotInfo slotInfo in entityRackInfo.SlotInfoList)
                {
                    if (slotInfo.ModuleInfo != null)
                    {
                        ProjectModule projectModule = slotInfo.ModuleInfo.Modulebase.GetProjectModule();
                        // The slot index is looked up by the module's Guid within this rack.
                        int? slotIndex = entityRackInfo.GetSlotIndex(projectModule.Guid);
                        ProjectSlot projectSlot = new ProjectSlot
                        {
                            ModuleInfo = projectModule,
                            SlotIndex = slotIndex
                        };
                        moduleList.Add(projectSlot);
                    }
                }
                ProjectEntityRack item = new ProjectEntityRack
                {
                    Guid = entityRackInfo.Id,
                    Name = entityRackInfo.Name,
                    SlotInfoList = moduleList,
                    ProdClass = entityRackInfo.DdfInfo.Basic.Device.ProdClass,
                    ProdCode = entityRackInfo.DdfInfo.Basic.Device.ProdCode
                };
                rackList.Add(item);
            }
            return rackList;
        }
        #endregion

        #region GetRackName
        /// <summary>
        /// Returns an empty string for an unknown rack and a fixed localized label for the
        /// redundant rack. Any other rack gets its ShowName plus a 1-based position among
        /// GetAllRackId, so the third id gives "ShowName 3".
        /// </summary>
        public override string GetRackName(Guid rackId)
        {
            var rack = GetEntityRackByRackId(rackId);
            if (rack == null)
            {
                return string.Empty;
            }

            if (ReferenceEquals(rack, this.RedundantRackInfo))
            {
                return UserInterface.RedundantRack;
            }

            var rackIndex = GetAllRackId().ToList().IndexOf(rackId);
            return $"{rack.ShowName} {rackIndex + 1}";
        }
        #endregion

        #region GetNodeName

        /// <summary>
        /// Unlike GetRackName, there is no null check, so the id must belong to a rack of this
        /// node. The position comes from RackInfoList, giving for example "ShowName 2 (Name)".
        /// </summary>
        public override string GetNodeName(Guid rackId)
        {
            var rack = GetEntityRackByRackId(rackId);
            var rackIndex = RackInfoList.IndexOf(rack)+1;
            return $"{rack.ShowName} {rackIndex} ({rack.Name})";
        }
        #endregion

        #region 取得模組位置
        /// <summary>
        /// 取得Module的Rack與Slot位置
        /// </summary>
        /// <param name="moduleBase">指定的Module</param>
        /// <param name="bid">Rack Index</param>
        /// <param name="sid">Slot Index</param>
        /// <returns>成功返回True, 反之False</returns>
        public override bool GetModuleLocation(ModuleBase moduleBase, out int bid, out int sid)
        {
            // Both outputs stay -1 when the module or its rack cannot be found.
            bid = -1;
            sid = -1;

            var buildingBlock = GetBuildingBlockByModuleBase(moduleBase);
            if (buildingBlock == null)
            {
                return false;
            }

            var entityRack = GetEntityRackByRackId(buildingBlock.RackId);
            if (entityRack == null)
            {
                return false;
            }

            // bid is the 1-based position of the rack among GetAllRackId.
            bid = GetAllRackId().ToList().IndexOf(buildingBlock.RackId) + 1;
            // The module must sit in this rack's slots; a null slot index makes .Value throw
            // InvalidOperationException.
            int? slotIndex = entityRack.GetSlotIndex(moduleBase.Id);
            // 因為 NC  Module 和 Mater  Module 互相搶插槽 （這兩連者本來為１：１ 關係）
            var ncCount = entityRack.SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.NClink)).Count();
            // Slots supporting NClink are subtracted, and racks after the first add 1. With slot
            // index 5 and one NClink slot, bid 1 gives sid 4 and bid 2 gives sid 5.
            sid = slotIndex.Value - ncCount;
            if (bid > 1)
            {
                sid = sid + 1;
            }
            return true;
        }
        #endregion

        #region GetMasterRack
        /// <summary>
        /// The first rack holding a main module, or null if none does.
        /// </summary>
        public EntityRack GetMasterRack()
        {
            return RackInfoList.FirstOrDefault(x => x.GetModuleBaseList().Any(y => y.IsMainModule));
        }

        #endregion

        #region SkipRackSameTypeCheck

        /// <summary>
        /// Always returns false, so the same-type rack check is never skipped for this node.
        /// </summary>
        internal bool IsSkipRackSameTypeCheck()
        {
            return false;
        }
        #endregion

        #endregion

        #region 複製貼上
        /// <summary>
        /// Each rack is cloned with _AutoSyncId, and the clone's first-add, add and remove
        /// notifications are subscribed to Compile. T must be EntityRack, since the as-cast yields
        /// null otherwise.
        /// </summary>
        protected override void CopyRackInfoList<T>(List<T> srcList, List<T> dstList)
        {
            foreach (var rack in srcList)
            {
                var tempRack = rack.Clone<T>(_AutoSyncId);

                (tempRack as EntityRack).AddedFirstModuleNotify.Subscribe(this, Compile);
                (tempRack as EntityRack).AddedModuleNotify.Subscribe(this, Compile);
                (tempRack as EntityRack).RemoveModuleNotify.Subscribe(this, Compile);
                dstList.Add(tempRack);
            }
        }
        #endregion
    }

    #region PrivateFunction

    public partial class NodeInfo_AH
    {
        #region CheckLock
        /// <summary>
        /// Runs the checks in order: install restrictions, EMC rule, NIO rule, then redundant mode.
        /// It returns the first failure's message, or OK when every check passes.
        /// </summary>
        private MyResult CheckModuleIntallRestriction(EntityRack rackInfo, ModuleInfo moduleInfo, string deviceName = null)
        {
            // 1.Module限制先檢查
            var moduletResult = rackInfo.CanAppendModuleByInstallRestriction(moduleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.UserDefine.PLC.InstallRestrictions,deviceName);
            if (!moduletResult.Result)
            {
                return MyResult.Failure(moduletResult.ErrorMessage);
            }

            // 2. 基於EMC限制
            var emcResult = rackInfo.CanAppendModuleByEmcRuleRestriction(moduleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device.ProdCode);
            if (!emcResult.Result)
            {
                return MyResult.Failure(emcResult.ErrorMessage);
            }

            //3.NIO Rule 檢查
            var nioResult = rackInfo.CanAppendModuleByNioRuleRestriction(moduleInfo.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType, moduleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device.ProdCode);
            if (!nioResult.Result)
            {
                return MyResult.Failure(nioResult.ErrorMessage);
            }

            // The redundant check runs whenever redundancy is supported, even when it is disabled,
            // because the enabled flag is passed along. It applies only to the master rack, and a
            // supported configuration with no master rack throws on .Id.
            var isRedundantMode = IsRedundantModeEnabled();
            if (isRedundantMode.HasValue &&
                GetMasterRack().Id == rackInfo.Id)
            {
                var redundantResult = rackInfo.CanAppendModuleInEnableRedundantMode(
                    moduleInfo.Modulebase.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device.ProdCode,
                    isRedundantMode.Value);
                if (!redundantResult.Result)
                {
                    return MyResult.Failure(redundantResult.ErrorMessage);
                }
            }

            return MyResult.OK();
        }
        #endregion
        #region GetBlockNumber
        /// <summary>
        /// The main module gives "00". Any other module gives bid and sid joined as text, so bid 2
        /// and sid 5 give "25". The location result is not checked, so a module that isn't found
        /// gives "-1-1".
        /// </summary>
        private string GetBlockNumber(ModuleBase moduleBase)
        {
            int bid;
            int sid;
            GetModuleLocation(moduleBase, out bid, out sid);

            if (moduleBase.IsMainModule)
            {
                return "00";
            }
            else
            {
                return $"{bid}{sid}";
            }
        }
        #endregion
    }


    #endregion
}
