/*
 * Builds and rearranges this node's racks. Parser creates a default rack, puts the main module in
 * its first free slot, fills the power slots and adds the rack through AddRackInfo.
 * CreateModuleInfo loads a module's hardware configuration and hooks Compile to its change
 * notifications; a non-main device with no DDF is swapped for a fallback device looked up by
 * machine code. ReplaceRack moves the modules of an existing rack into a new rack, keeps the old
 * rack id and the rack's position in RackInfoList, and rebuilds the power modules. Every rack
 * added or replaced here gets Compile subscribed to its module added and removed notifications.
 */
using SolsaVel.Common.Communication;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DeviceRule.DeviceRangeInterface;
using System;
using System.Linq;
using SolsaVel.Network.DeviceBase;
using ProtocolType = SolsaVel.Define.Enum.ProtocolType;
using SolsaVel.Common.Interface;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;
using SolsaVel.Define;
using System.Windows.Forms;

namespace SolsaVel.Network.Structure
{
    public partial class NodeInfo_AH : NodeInfoBase
    {
        /**
   * 創建硬體配置的模組資訊
   * @method CreateModuleInfo
   * @date 2024/8/29
   * @param {int} deviceId 裝置id
   * @param {bool} isMainModule 是否為主模組
   * @param {bool} isGroupMaster 是否為群組主站
   * @param {bool} isMasterNode 是否為主站
   * @return {ModuleInfo} DdfModuleInfo
   */
        private ModuleInfo CreateModuleInfo(int deviceId, bool isMainModule, bool isGroupMaster, bool isMasterNode, string deviceName = "")
        {
            // Local helper that reads isMasterNode, isMainModule and isGroupMaster from the
            // enclosing call. If the module has no hardware configuration, it is returned without
            // any DDF version reset or event wiring.
            ModuleInfo GetModuleInfo(int localDeviceId)
            {
                var moduleInfo = new ModuleInfo(localDeviceId, isMasterNode, isMainModule, isGroupMaster, HostDevice);
                moduleInfo.LoadFieldBus(ProtocolType.ObledexConfig);

                //20201007 只有補齊模組資訊時才要顯示
                if (moduleInfo.Modulebase.FieldBus.HardwareConfiguration != null)
                {
                    ResetModuleDdfVersionByConvention(moduleInfo);
                    moduleInfo.Modulebase.FieldBus.HardwareConfiguration.NotifyEvent.SubscribeSlotChangedNotify(this, Compile);
                    // Redundancy events are wired only for a main module whose hardware
                    // configuration implements IRedundant. One subscription is keyed by UniqueName
                    // and goes to ChangeRedundantModeEvent; the other goes to Compile.
                    if (isMainModule && moduleInfo.Modulebase.FieldBus.HardwareConfiguration is IRedundant)
                    {
                        moduleInfo.Modulebase.FieldBus.HardwareConfiguration.NotifyEvent.ChangeRedundancyEventNotify.Subscribe(UniqueName, ChangeRedundantModeEvent);
                        moduleInfo.Modulebase.FieldBus.HardwareConfiguration.NotifyEvent.ChangeRedundancyEventNotify.Subscribe(this, Compile);
                    }
                }
                return moduleInfo;
            }

            // The fallback applies only to a non-main module with no DDF, and only when the main
            // module already has a hardware configuration. Short-circuiting means
            // GetMainModuleBase is called only after the first two checks pass.
            if (!isMainModule && !DiaReader.HasDdf(deviceId) && GetMainModuleBase().FieldBus.HardwareConfiguration != null)
            {
                // The warning names the device when a name was passed in; otherwise it reports an
                // unknown device type.
                if (string.IsNullOrWhiteSpace(deviceName))
                {
                    Log.Write(Level.Warning, string.Format(Message.UnknownDeviceType));
                }
                else
                {
                    Log.Write(Level.Warning, string.Format(Message.NotSupportDevice, deviceName));
                }
                // The requested deviceId is discarded, so the returned module describes the
                // fallback device instead.
                deviceId = DiaReader.GetDiaDeviceIdByMachineCode("0000", "AH");
                return GetModuleInfo(deviceId);
            }
            else
            {
                return GetModuleInfo(deviceId);
            }
        }
        /// <summary>
        /// 建立子節點資料
        /// </summary>
        /// <param name="diaDeviceId"></param>
        private void Parser(int diaDeviceId)
        {
            // Resets the shared sync counter before the new rack is built, because EntityRack
            // receives this same object.
            _AutoSyncId.Value = -1;
            DiaReader.GetDefaultSupportRackId(diaDeviceId, out int defaultRackId);

            EntityRack entityRack = new EntityRack(defaultRackId, _AutoSyncId);
            var module = CreateModuleInfo(diaDeviceId, true, false, IsMaster);

            // If no slot accepts the main module, nothing is added: the rack is dropped, no power
            // modules are created and no rack notification is raised.
            if (entityRack.GetAvailableSlotList(module).Any())
            {
                var index = entityRack.GetAvailableSlotList(module).First();
                entityRack.AddModuleToSlot(module, index);
                InitPowerModule(entityRack);
                AddRackInfo(entityRack);
            }
        }

        /// <summary>
        /// 插入RackInfo到設定ID的後方或末尾
        /// </summary>
        /// <param name="rackInfo"></param>
        /// <param name="insertIntoRackId"></param>
        /// <returns></returns>
        private Guid AddRackInfo(EntityRack rackInfo, Guid insertIntoRackId = default)
        {
            rackInfo.AddedFirstModuleNotify.Subscribe(this, Compile);
            rackInfo.AddedModuleNotify.Subscribe(this, Compile);
            rackInfo.RemoveModuleNotify.Subscribe(this, Compile);
            // A default Guid means append to the end of the list.
            if (insertIntoRackId == default)
            {
                RackInfoList.Add(rackInfo);
                AddedRackNotify.Invoke(new AddedRackEventArgs { RackId = rackInfo.Id });
            }
            else
            {
                // The new rack goes right after the target rack. With 3 racks and the target at
                // index 1, it is inserted at 2 and RackIndex is 2. With the target at index 2,
                // index 3 is not below 3, so it is appended and RackIndex is not set.
                var index = GetRackIndexByRackId(insertIntoRackId) + 1;
                if (index < RackInfoList.Count())
                {
                    RackInfoList.Insert(index, rackInfo);
                    AddedRackNotify.Invoke(new AddedRackEventArgs { RackId = rackInfo.Id, RackIndex = index });
                }
                else
                {
                    RackInfoList.Add(rackInfo);
                    AddedRackNotify.Invoke(new AddedRackEventArgs { RackId = rackInfo.Id });
                }
            }
            return rackInfo.Id;
        }
        private void InitPowerModule(EntityRack rackInfo)
        {
            // Each slot whose supported types include PowerNode gets the module found by the
            // product code "0x" plus the slot's DefaultModuleId.
            for (int i = 0; i < rackInfo.SlotInfoList.Count(); i++)
            {
                SlotInfo slotInfo = rackInfo.GetSlotInfo(i);
                if (slotInfo.SupportModuleTypeList.Any(x => x == DetailModuleType.PowerNode))
                {
                    var deviceId = DiaReader.GetDiaDeviceIdByProdCode("0x" + slotInfo.DefaultModuleId);
                    AddPowerModuleToSlot(rackInfo, i, deviceId.ReturnValue);
                }
            }
        }

        /// <summary>
        /// 添加電源機架至指定機架槽位
        /// </summary>
        /// <param name="rackInfo">機架資訊</param>
        /// <param name="slotIndex">槽位索引</param>
        /// <param name="deviceId">電源設備ID</param>
        /// <returns></returns>
        private MyResult<Guid> AddPowerModuleToSlot(EntityRack rackInfo, int slotIndex, int deviceId)
        {
            // The product type of the first DDF entry is passed as the device name, so a fallback
            // warning can name the device. It is null when there is no DDF entry.
            var devicePpdType = DiaReader.GetDdfInfos(deviceId, true).FirstOrDefault()?.Product.ProductInformation.ProdType;
            var module = CreateModuleInfo(deviceId, false, false, IsMaster, devicePpdType);
            return rackInfo.AddModuleToSlot(module, slotIndex);
        }

        /// <summary>
        /// 添加電源機架至指定機架槽位
        /// </summary>
        /// <param name="rackInfo">機架資訊</param>
        /// <param name="slotIndex">槽位索引</param>
        /// <param name="moduleInfo">模組資訊</param>
        /// <returns></returns>
        private MyResult<Guid> AddPowerModuleToSlot(EntityRack rackInfo, int slotIndex, ModuleInfo moduleInfo)
        {
            // This overload places an already built ModuleInfo and does not create a new module.
            return rackInfo.AddModuleToSlot(moduleInfo, slotIndex);
        }

        /// <summary>
        /// 依照新的機架位置數量進行轉換機架
        /// </summary>
        /// <param name="replaceRackId"></param>
        /// <param name="replaceDeviceId"></param>
        private void ReplaceRack(Guid replaceRackId, int replaceDeviceId)
        {
            // The new rack shares _AutoSyncId with the other racks. Its id is replaced by the old
            // rack's id further down.
            var newRack = new EntityRack(replaceDeviceId, _AutoSyncId);
            var oldRack = GetEntityRackByRackId(replaceRackId);
            var oldModuleInfos = oldRack.GetModuleInfoList();
            var replaceIndex = RackInfoList.FindIndex(x => x.Id == replaceRackId);

            for (int i = 0; i < oldModuleInfos.Count; i++)
            {
                var oldModule = oldModuleInfos[i];
                // CPU modules go to the new rack's first slot that supports CPU. If the new rack
                // has no such slot, the CPU is skipped and not carried over.
                if (oldModule.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType == DetailModuleType.CPU)
                {
                    var newCpuSlot = newRack.SlotInfoList.FirstOrDefault(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.CPU));
                    if (newCpuSlot == null) continue;
                    var slotIndex = newRack.SlotInfoList.ToList().FindIndex(x => x == newCpuSlot);
                    // If any placement fails, the loop stops and the remaining old modules are not
                    // moved.
                    bool isCompleted = newRack.AddModuleToSlot(oldModule, slotIndex).Result;
                    if (isCompleted == false)
                    {
                        break;
                    }
                }

                else if (oldModule.Modulebase.FieldBus.HardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.PowerNode)
                {
                    // Other modules are shifted by the difference in power slot counts. For
                    // example, with 2 power slots in the new rack and 1 in the old rack, indexSub
                    // is 1, so a module in old slot 3 goes to new slot 4.
                    var newPowerIndexStart = newRack.SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.PowerNode)).Count();
                    var oldPowerIndexStart = oldRack.SlotInfoList.Where(x => x.SupportModuleTypeList.Any(y => y == DetailModuleType.PowerNode)).Count();
                    var indexSub = newPowerIndexStart - oldPowerIndexStart;
                    // RackInfoList[replaceIndex] still holds the old rack here, because the swap
                    // happens only after the loop.
                    var oldSlotIndex = RackInfoList[replaceIndex].GetSlotIndex(oldModule.Id);
                    bool isCompleted = newRack.AddModuleToSlot(oldModule, oldSlotIndex + indexSub).Result;
                    if (isCompleted == false)
                    {
                        break;
                    }
                }
            }
            // Keeping the old id means code that looks the rack up by id still finds it. It also
            // makes SrcRackId and DstRackId equal in the replaced event.
            newRack.Id = oldRack.Id;
            InitPowerModule(newRack);
            // Replacing the entry in place keeps the rack's position in the list.
            RackInfoList[replaceIndex] = newRack;
            // These are the same subscriptions that AddRackInfo makes. The replacement raises
            // ReplacedRackNotify instead of AddedRackNotify.
            newRack.AddedFirstModuleNotify.Subscribe(this, Compile);
            newRack.AddedModuleNotify.Subscribe(this, Compile);
            newRack.RemoveModuleNotify.Subscribe(this, Compile);
            ReplacedRackNotify.Invoke(new ReplacedRackEventArgs() { SrcRackId = replaceRackId, DstRackId = newRack.Id });
        }
    }
}
