/*
 * Models one node as a CPU module plus modules to its left and right. Each side list holds
 * ModuleInfo objects addressed either by their Id or by IndexOfNode, their slot position. Adding a
 * module assigns the next Id on that side and builds its protocol-specific ModuleBase from the
 * node's Protocol, so Protocol should be set before modules are added. Slot indexes are
 * range-checked against 96 per side only when Protocol is EIP. Lookups and removals by slot or by
 * id act on the first matching module in list order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Network.ProjectConverter.ECAT.Struct
{
    [Serializable()]
    public class NodeInfo
    {
        // 右手邊最大槽位數量
        public const int SLOT_RIGHT_MAX = 96;

        // 左手邊最大槽位數量
        public const int SLOT_LEFT_MAX = 96;

        // 未使用的節點
        private ModuleInfo _unusedModule = new ModuleInfo() { Type = ModuleType.UNUSED, IsConnect = false, IsEnable = false, Name = string.Empty, PortNum = 0, Protocol = NodeProtocol.BASE };

        /// <summary>
        /// A new node is draggable and has empty side lists and a CPU module with id -1 and type
        /// CPU. Its NodeBase and the CPU's ModuleBase stay null until SetNodeBaseInstance runs.
        /// </summary>
        public NodeInfo()
        {
            this.IsDrag = true;
            this.RightModuleList = new List<ModuleInfo>();
            this.LeftModuleList = new List<ModuleInfo>();
            this.CpuModule = new ModuleInfo()
            {
                Id = ModuleInfo.CPU_MOUDLE_ID,
                Type = ModuleType.CPU
            };
        }

        /// <summary>
        /// 是否為主機
        /// </summary>
        public bool IsMaster { get; set; }

        /// <summary>
        /// 是否可被拖曳
        /// </summary>
        public bool IsDrag { get; set; }

        /// <summary>
        /// 節點 ID
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 節點名稱
        /// </summary>
        public string NodeName { get; set; }

        /// <summary>
        /// 備註
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 節點通訊協定
        /// </summary>
        public NodeProtocol Protocol { get; set; }

        /// <summary>
        /// 所支援的 CPU 模組
        /// </summary>
        public ModuleInfo CpuModule { get; set; }

        /// <summary>
        /// 支援通訊協定的Node資料
        /// </summary>
        public NodeBase NodeBase { get; set; }

        /// <summary>
        /// 右手邊被使用的卡槽
        /// </summary>
        public List<ModuleInfo> RightModuleList { get; set; }

        /// <summary>
        /// 左手邊被使用的卡槽
        /// </summary>
        public List<ModuleInfo> LeftModuleList { get; set; }

        /// <summary>
        /// 將模組裝置(EtherCat、Modbus)實體化
        /// </summary>
        public void SetNodeBaseInstance()
        {
            // Chooses the NodeBase subtype from Protocol: ECAT gets NodeECAT, while BASE and every
            // other value, EIP included, get a plain NodeBase.
            switch (this.Protocol)
            {
                case NodeProtocol.BASE:
                    this.NodeBase = new NodeBase();
                    break;

                case NodeProtocol.ECAT:
                    this.NodeBase = new NodeECAT();
                    break;

                default:
                    this.NodeBase = new NodeBase();
                    break;
            }

            // 同時將Module(slave)實體化
            this.CpuModule.SetModuleBaseInstance(this.Protocol);
        }

        /// <summary>
        /// 將CPU模組去除，變成未使用狀態
        /// </summary>
        public void RemoveCpuModule()
        {
            // Swaps in this node's single unused-module object, which is disabled, unconnected and
            // typed UNUSED. Every call reuses that same object, so later edits through CpuModule,
            // such as SetModuleName or SetNodeBaseInstance, change it.
            this.CpuModule = _unusedModule;
        }

        /// <summary>
        /// 設定模組名稱
        /// </summary>
        /// <param name="moduleInfo"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool SetModuleName(ModuleInfo moduleInfo, string name)
        {
            // All four setters share one pattern: a null module returns false and changes nothing;
            // otherwise the field is written as given, with no check on the value, and true is
            // returned.
            if (moduleInfo == null)
            {
                return false;
            }

            moduleInfo.Name = name;

            return true;
        }

        /// <summary>
        /// 設定模組讀進來的DESC路徑
        /// </summary>
        /// <param name="moduleInfo"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool SetModuleDescFilePath(ModuleInfo moduleInfo, string path)
        {
            if (moduleInfo == null)
            {
                return false;
            }

            moduleInfo.DescFilePath = path;

            return true;
        }

        /// <summary>
        /// 設定模組Rack位置
        /// </summary>
        /// <param name="moduleInfo"></param>
        /// <param name="rack"></param>
        /// <returns></returns>
        public bool SetModuleRack(ModuleInfo moduleInfo, int rack)
        {
            if (moduleInfo == null)
            {
                return false;
            }

            moduleInfo.Rack = rack;

            return true;
        }

        /// <summary>
        /// 設定模組Slot位置
        /// </summary>
        /// <param name="moduleInfo"></param>
        /// <param name="slot"></param>
        /// <returns></returns>
        public bool SetModuleSlot(ModuleInfo moduleInfo, int slot)
        {
            if (moduleInfo == null)
            {
                return false;
            }

            moduleInfo.Slot = slot;

            return true;
        }

        /// <summary>
        /// 取出這個節點的所有下線模組數量
        /// </summary>
        /// <param name="isIncludeCPU"></param>
        /// <returns></returns>
        public List<ModuleInfo> GetAllModuleList(bool isIncludeCPU)
        {
            // The result puts left modules first, then the CPU module when requested, then right
            // modules. With one left and two right modules and the CPU included, it is [L0, CPU,
            // R0, R1]. ToList builds a new list, so adding to or removing from it leaves the
            // node's lists alone, though the ModuleInfo objects are shared.
            List<ModuleInfo> cpuNode = new List<ModuleInfo>();
            cpuNode.Add(this.CpuModule);

            var result = isIncludeCPU ? this.LeftModuleList.Concat(cpuNode).Concat(this.RightModuleList) : this.LeftModuleList.Concat(this.RightModuleList);

            return result.ToList<ModuleInfo>();
        }

        /// <summary>
        /// 取出這個節點的所有下線模組數量(Rack)
        /// </summary>
        /// <param name="isRightModule"></param>
        /// <returns></returns>
        public List<ModuleInfo> GetAllModuleList(bool isRightModule, bool isIncludeCPU)
        {
            List<ModuleInfo> cpuNode = new List<ModuleInfo>();
            cpuNode.Add(this.CpuModule);

            // Only one side is returned, with the CPU module first when requested. ToList gives a
            // new list even when the CPU is left out, so callers can't change the side list
            // through it.
            List<ModuleInfo> result = isRightModule ?  this.RightModuleList : this.LeftModuleList ;

            var result2 = isIncludeCPU ? cpuNode.Concat(result) : result;

            return result2.ToList<ModuleInfo>();
        }

        /// <summary>
        /// 在節點中新增模組
        /// </summary>
        /// <returns></returns>
        public bool AddModuleList(bool isRight, int slotIndex, int modulePortNum)
        {
            // 判斷節點類別
            if (this.Protocol == NodeProtocol.EIP)
            {
                // For EIP nodes, valid slots are 0 to 95 on either side. Other protocols skip this
                // check, so any index is accepted, negative ones included.
                if (slotIndex < 0 || (isRight && slotIndex >= SLOT_RIGHT_MAX) || (!isRight && slotIndex >= SLOT_LEFT_MAX))
                {
                    return false;
                }
            }

            int autoModuleId = -1;

            var moduleList = isRight ? this.RightModuleList : this.LeftModuleList;

            // The new Id is one above the highest Id on that side, not the first gap: ids 0, 2 and
            // 5 give 6, and an empty side gives 0. Ids are counted per side, so the left and right
            // lists can each hold an Id 0.
            if (moduleList.Count > 0)
            {
                // 取得自動配到的 Id
                autoModuleId = moduleList.Max(x => x.Id) + 1;

                // 如果已經有相同的 Module Id 就不加入
                if (moduleList.Exists(y => y.Id == autoModuleId) == true)
                {
                    return false;
                }
            }
            else
            {
                autoModuleId = 0;
            }

            // 判斷模組類型
            ModuleInfo moduleInfo = new ModuleInfo()
            {
                Id = autoModuleId,
                Type = ModuleType.NORMAL,        //default normal,invoke method will change it
                PortNum = modulePortNum,
                IndexOfNode = slotIndex,
            };

            // The module's protocol and ModuleBase come from the node's current Protocol, so each
            // module on an ECAT node gets a ModuleECAT, and a module on an EIP node keeps a null
            // ModuleBase.
            moduleInfo.SetModuleBaseInstance(this.Protocol);

            // The module is appended without checking whether its IndexOfNode is already taken, so
            // two modules can share a slot index; slot lookups and removals then act on the
            // earlier one.
            if (isRight)
            {
                this.RightModuleList.Add(moduleInfo);
            }
            else
            {
                this.LeftModuleList.Add(moduleInfo);
            }

            return true;
        }

        /// <summary>
        /// 依 Node 的 Slot 位號碼移除模組
        /// </summary>
        /// <param name="slotIndex"></param>
        /// <returns></returns>
        public bool RemoveModuleListBySlotIndex(bool isRight, int slotIndex)
        {
            // 判斷節點類別
            if (this.Protocol == NodeProtocol.EIP)
            {
                // Same EIP-only range check as AddModuleList, returning false for slots outside 0
                // to 95.
                if (slotIndex < 0 || (isRight && slotIndex >= SLOT_RIGHT_MAX) || (!isRight && slotIndex >= SLOT_LEFT_MAX))
                {
                    return false;
                }
            }

            var moduleList = isRight ? this.RightModuleList : this.LeftModuleList;

            // Only the first module with that slot index is removed.
            var module = moduleList.FirstOrDefault(x => x.IndexOfNode == slotIndex);

            if (module == null)
            {
                return false;
            }

            return moduleList.Remove(module);
        }

        /// <summary>
        /// 依模組的唯一 Id 號碼移除模組
        /// </summary>
        /// <param name="moduleId"></param>
        /// <returns></returns>
        public bool RemoveModuleListByModuleId(bool isRight, int moduleId)
        {
            var moduleList = isRight ? this.RightModuleList : this.LeftModuleList;

            // Removes the first module with that Id on the chosen side; the other side and the CPU
            // module are not searched.
            var module = moduleList.FirstOrDefault(x => x.Id == moduleId);

            if (module == null)
            {
                return false;
            }

            return moduleList.Remove(module);
        }

        /// <summary>
        /// 依 Node 的 Slot 位號碼取得模組
        /// </summary>
        /// <param name="slotIndex"></param>
        /// <returns></returns>
        public ModuleInfo GetModuleFromSlotIndex(bool isRight, int slotIndex)
        {
            // 判斷節點類別
            if (this.Protocol == NodeProtocol.EIP)
            {
                // Out-of-range slots on an EIP node yield null.
                if (slotIndex < 0 || (isRight && slotIndex >= SLOT_RIGHT_MAX) || (!isRight && slotIndex >= SLOT_LEFT_MAX))
                {
                    return null;
                }
            }

            var moduleList = isRight ? this.RightModuleList : this.LeftModuleList;

            // Returns the first module at that slot index, or null when none sits there.
            var module = moduleList.FirstOrDefault(x => x.IndexOfNode == slotIndex);

            if (module == null)
            {
                return null;
            }

            return module;
        }

        /// <summary>
        /// 依模組的唯一 Id 號碼取得模組
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public ModuleInfo GetModuleFromModuleId(bool isRight, int id)
        {
            var moduleList = isRight ? this.RightModuleList : this.LeftModuleList;

            // Searches only the chosen side, so the CPU module, which sits in neither list, is
            // never found here.
            var module = moduleList.FirstOrDefault(x => x.Id == id);

            if (module == null)
            {
                return null;
            }

            return module;
        }

        /// <summary>
        /// 取得節點中最後面的 IndexOfNode 號碼，順便遞增 1
        /// </summary>
        /// <returns></returns>
        public int GetLastIndexOfNode(bool isRight)
        {
            var module = isRight ? this.RightModuleList : this.LeftModuleList;

            // Returns the highest IndexOfNode plus one, not the lowest free slot: indexes 0, 3 and
            // 1 give 4, and an empty side gives 0.
            if (module.Count > 0)
            {
                return module.OrderByDescending(x => x.IndexOfNode).First().IndexOfNode + 1;
            }

            return 0;
        }

        /// <summary>
        /// 以客戶端讀進來的 BASE 為 Input 去更新 SlaveModuleList 裡同位置的
        /// </summary>
        /// <param name="isRight"></param>
        /// <param name="slotIndex"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool SetModuleBase(bool isRight, int slotIndex, ModuleBase obj)
        {
            ModuleInfo module = null;

            if (isRight)
            {
                module = this.RightModuleList.FirstOrDefault(x => x.IndexOfNode == slotIndex);
            }
            else
            {
                module = this.LeftModuleList.FirstOrDefault(x => x.IndexOfNode == slotIndex);
            }


            if (module == null)
            {
                return false;
            }

            // Only an ECAT module accepts a replacement, and only a ModuleECAT. A BASE or EIP
            // module, or an object of another type, returns false and leaves the module unchanged.
            // The given object is stored by reference, so later edits by the caller show through
            // this module.
            if (module.Protocol == NodeProtocol.ECAT)
            {
                ModuleECAT temp = obj as ModuleECAT;

                if (temp == null)
                {
                    return false;
                }

                module.ModuleBase = temp;
            }
            else
            {
                return false;
            }

            return true;
        }
    }
}
