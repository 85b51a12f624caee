using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using PelreLin.DranoVel.Communication.Tunnel.AS;

namespace PelreLin.DranoVel.Communication.AsCommProcessMgr
{
    // The setters the manager fills the scanned I/O table with, and the module groups that
    // HasMPUModule and HasRemoteModule look at.
    public partial class ASIOModuleDataInfo
    {
        /// <summary>
        /// A list that answers whether any entry matches.
        /// </summary>
        public class ModuleGroup<T> : List<T>
        {
            public bool Get(Func<T, bool> predicate) => this.Any(predicate);
        }

        /// <summary>
        /// A module of the CPU rack, with its type (UnDefine for an empty module ID).
        /// </summary>
        public class MPUModuleEntry
        {
            public ModuleType ModuleType { get; set; }

            public PhysicalModule Module { get; set; }
        }

        /// <summary>
        /// The modules of one remote rack.
        /// </summary>
        public class RemoteIOEntry
        {
            public int RackNo { get; set; }

            public List<PhysicalModule> Data { get; } = new List<PhysicalModule>();
        }

        /// <summary>
        /// The modules of the CPU rack last scanned.
        /// </summary>
        public ModuleGroup<MPUModuleEntry> CurMPUModuleGrp { get; } = new ModuleGroup<MPUModuleEntry>();

        /// <summary>
        /// The remote racks last scanned.
        /// </summary>
        public ModuleGroup<RemoteIOEntry> RemoteIOModuleGrp { get; } = new ModuleGroup<RemoteIOEntry>();

        /// <summary>
        /// The CPU rack's modules from a 0x4252 table read, in slot order.
        /// </summary>
        internal void SetCPUConfigData(ushort powerModuleId, List<ReadLocalIOTableDataResponse0x4252.SlotConfigData> slotConfigDataList)
            => SetCPUConfigData(slotConfigDataList.Cast<object>());

        /// <summary>
        /// The CPU rack's modules from a 0x4258 table read, in slot order.
        /// </summary>
        internal void SetCPUConfigData(ushort powerModuleId, List<ReadLocalIOTableDataResponse0x4258.SlotConfigData> slotConfigDataList)
            => SetCPUConfigData(slotConfigDataList.Cast<object>());

        private void SetCPUConfigData(IEnumerable<object> slotConfigDataList)
        {
            CPUModuleList = new ObservableCollection<PhysicalModule>(slotConfigDataList.Select(ToModule));
            CurMPUModuleGrp.Clear();
            CurMPUModuleGrp.AddRange(CPUModuleList.Select(m => new MPUModuleEntry
            {
                Module = m,
                ModuleType = m.ConfigData.moduleID == 0 ? ModuleType.UnDefine : ModuleType.Defined,
            }));
        }

        /// <summary>
        /// A remote rack's modules from a 0x4252 table read; the group is added to RTUGroupList.
        /// </summary>
        internal RTUGroup SetRTUConfigData(ushort powerModuleId, List<ReadLocalIOTableDataResponse0x4252.SlotConfigData> slotConfigDataList)
            => SetRTUConfigData(slotConfigDataList.Cast<object>());

        internal RTUGroup SetRTUConfigData(ushort powerModuleId, List<ReadLocalIOTableDataResponse0x4258.SlotConfigData> slotConfigDataList)
            => SetRTUConfigData(slotConfigDataList.Cast<object>());

        private RTUGroup SetRTUConfigData(IEnumerable<object> slotConfigDataList)
        {
            var group = new RTUGroup { RTUModuleList = new ObservableCollection<PhysicalModule>(slotConfigDataList.Select(ToModule)) };
            if (RTUGroupList == null)
            {
                RTUGroupList = new ObservableCollection<RTUGroup>();
            }
            RTUGroupList.Add(group);
            var entry = new RemoteIOEntry();
            entry.Data.AddRange(group.RTUModuleList);
            RemoteIOModuleGrp.Add(entry);
            return group;
        }

        /// <summary>
        /// Numbers the CPU rack's modules: the rack, and the slots from firstSlot on; the upper
        /// layers see the CPU rack as device rackNo.
        /// </summary>
        internal void SetCPUAddressMapping(ushort? rackNo, ushort? firstSlot)
        {
            int slot = firstSlot ?? 0;
            foreach (var module in CPUModuleList ?? new ObservableCollection<PhysicalModule>())
            {
                module.RackNo = rackNo ?? 0;
                module.SlotNo = slot++;
            }
        }

        /// <summary>
        /// Numbers a remote rack's modules: rack rtuId, slots from firstSlot on.
        /// </summary>
        internal void SetRTUAddressMapping(ref RTUGroup rtuGroup, int rtuId, byte firstSlot)
        {
            if (rtuGroup == null)
            {
                return;
            }
            rtuGroup.RackNo = rtuId;
            int slot = firstSlot;
            foreach (var module in rtuGroup.RTUModuleList)
            {
                module.RackNo = rtuId;
                module.SlotNo = slot++;
            }
            var modules = rtuGroup.RTUModuleList;
            var entry = RemoteIOModuleGrp.FirstOrDefault(e => e.Data.Intersect(modules).Any());
            if (entry != null)
            {
                entry.RackNo = rtuId;
            }
        }

        /// <summary>
        /// The parameter (I/O configuration) words of a module of the CPU rack; moduleIndex is the module number the
        /// callers request, from 1.
        /// </summary>
        internal void SetCPUParaData(int moduleIndex, byte[] paraData)
        {
            if (CPUModuleList != null && moduleIndex >= 1 && moduleIndex <= CPUModuleList.Count)
            {
                CPUModuleList[moduleIndex - 1].ParameterData = new ParameterData { Raw = paraData };
            }
        }

        /// <summary>
        /// The parameter words of a module of remote rack rtuId.
        /// </summary>
        internal void SetRTUParaData(int rtuId, int moduleIndex, byte[] paraData)
        {
            var group = RTUGroupList?.FirstOrDefault(g => g.RackNo == rtuId);
            if (group != null && moduleIndex >= 0 && moduleIndex < group.RTUModuleList.Count)
            {
                group.RTUModuleList[moduleIndex].ParameterData = new ParameterData { Raw = paraData };
            }
        }

        /// <summary>
        /// The function cards the CPU reports (card slot 1 or 2, the card's code).
        /// </summary>
        internal void SetCPUFunctionCard(FunctionCard card, ushort value)
        {
            if (card == FunctionCard.CARD1)
            {
                ManualSelectFunctionCard.Card1 = value;
            }
            else
            {
                ManualSelectFunctionCard.Card2 = value;
            }
        }

        /// <summary>
        /// The function card in card slot 1 or 2 of the CPU-rack module at rack and slot.
        /// </summary>
        internal void SetCPUModuleFunctionCard(FunctionCard card, int rackNo, int slotNo, int value)
            => SetModuleFunctionCard(CPUModuleList, card, rackNo, slotNo, value);

        /// <summary>
        /// The function card in card slot 1 or 2 of the remote module at rack and slot.
        /// </summary>
        internal void SetRTUModuleFunctionCard(FunctionCard card, int rackNo, int slotNo, int value)
            => SetModuleFunctionCard(RTUGroupList?.SelectMany(g => g.RTUModuleList), card, rackNo, slotNo, value);

        private static void SetModuleFunctionCard(IEnumerable<PhysicalModule> modules, FunctionCard card, int rackNo, int slotNo, int value)
        {
            var module = modules?.FirstOrDefault(m => m.RackNo == rackNo && m.SlotNo == slotNo);
            if (module == null)
            {
                return;
            }
            module.IsSupportFunctionCard = true;
            if (card == FunctionCard.CARD1)
            {
                module.FunctionCardType.Card1 = value;
            }
            else
            {
                module.FunctionCardType.Card2 = value;
            }
        }

        internal void SetSystemInformation(ASSystemInformation info)
        {
            SystemInformation = info;
        }

        private static PhysicalModule ToModule(object slotConfigData)
        {
            object configData = new ConfigData();
            CommProcessUtilies.ShallowCopy(ref configData, slotConfigData);
            return new PhysicalModule { ConfigData = (ConfigData)configData };
        }
    }
}
