/*
 * Models one node: a CPU module plus left and right module slots, and builds the node's
 * protocol-specific NodeBase. Slots are kept two independent ways. Fixed 96-entry arrays, where
 * empty positions hold a shared placeholder module, serve the Ary methods; lists holding only
 * added modules, keyed by IndexOfNode, serve the List methods, and a module added through one set
 * does not appear in the other. Each new module copies the node's Protocol when it is added, so
 * later changes to Protocol do not update existing modules.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Network.ProjectConverter.EIP
{
    [Serializable]
    internal class NodeInfo
    {
        #region 建構子
        public NodeInfo()
        {
            IsDrag = true;
            // _unusedModule comes from a field initializer, so it is already built when the loops
            // below fill the slots with it.
            RightModualAry = new ModuleInfo[SLOT_RIGHT_MAX];
            LeftModualAry = new ModuleInfo[SLOT_LEFT_MAX];
            RightModualList = new List<ModuleInfo>();
            LeftModualList = new List<ModuleInfo>();
            // CpuModule gets a protocol only when SetNodeBaseInstance runs; until then its
            // ModuleBase is null.
            CpuModule = new ModuleInfo()
            {
                Type = ModuleType.CPU
            };
            // All 96 right and 96 left entries point at the same _unusedModule object, not at
            // copies.
            for (int rightIndex = 0; rightIndex < SLOT_RIGHT_MAX; rightIndex++)
            {
                RightModualAry[rightIndex] = _unusedModule;
            }
            for (int leftIndex = 0; leftIndex < SLOT_LEFT_MAX; leftIndex++)
            {
                LeftModualAry[leftIndex] = _unusedModule;
            }
        }
        #endregion

        #region Constant Memeber
        public const int SLOT_RIGHT_MAX = 96;
        public const int SLOT_LEFT_MAX = 96;
        /// <summary>
        /// One placeholder shared by every empty slot and by a removed CPU; a change made through
        /// any of them shows in all, so it has to stay unmodified. GetModule recognises empty slots
        /// by its UNUSED type.
        /// </summary>
        private ModuleInfo _unusedModule = new ModuleInfo()
        {
            Type = ModuleType.UNUSED,
            IsConnect = false,
            IsEnable = false,
            Name = string.Empty,
            PortNum = 0,
            Protocol = NodeProtocol.BASE
        };
        #endregion

        #region 屬性
        /// <summary>
        /// 是否為主站
        /// </summary>
        public bool IsMaster { get; set; }
        /// <summary>
        /// 節點是否可拖拉.
        /// </summary>
        public bool IsDrag { get; set; }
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
        /// 節點的通訊協議型態
        /// </summary>
        public NodeProtocol Protocol { get; set; }
        /// <summary>
        /// 節點的CPU Module
        /// </summary>
        public ModuleInfo CpuModule { get; set; }
        /// <summary>
        /// 右槽模組陣列
        /// </summary>
        public ModuleInfo[] RightModualAry { get; set; }
        /// <summary>
        /// 左槽模組陣列
        /// </summary>
        public ModuleInfo[] LeftModualAry { get; set; }
        /// <summary>
        /// 依據Protocol型態來決定設定
        /// </summary>
        public NodeBase NodeBase { get; set; }
        /// <summary>
        /// 右槽模組集合
        /// </summary>
        private List<ModuleInfo> RightModualList { get; set; }
        /// <summary>
        /// 左槽模組集合
        /// </summary>
        private List<ModuleInfo> LeftModualList { get; set; }

        /// <summary>
        /// The Port of Owner.
        /// </summary>
        public ConnRtuPort Owner { get; set; }
        #endregion

        #region Method
        /// <summary>
        /// 依Protocol型態來設定NodeBase的實體
        /// </summary>
        public void SetNodeBaseInstance()
        {
            // NodeEIP for EIP and a plain NodeBase otherwise; calling this again replaces NodeBase
            // and discards earlier EIP settings, and CpuModule is given the same protocol.
            switch (Protocol)
            {
                case NodeProtocol.BASE:
                    NodeBase = new NodeBase();
                    break;
                case NodeProtocol.EIP:
                    NodeBase = new NodeEIP();
                    break;

                default:
                    NodeBase = new NodeBase();
                    break;
            }
            CpuModule.SetModuleBaseInstance(Protocol);
        }

        public void RemoveCpuModule()
        {
            // The CPU becomes the shared placeholder, so GetAllModuleAry still has an entry at the
            // CPU position and the old CPU settings are dropped.
            CpuModule = _unusedModule;
        }
        /// <summary>
        /// 設定模組名稱
        /// </summary>
        /// <param name="moduleInfo">模組類別</param>
        /// <param name="name">模組名稱</param>
        /// <returns>true:成功,false:失敗</returns>
        public bool SetModuleName(ModuleInfo moduleInfo, string name)
        {
            // These four setters refuse only a null module; they do not check that the module
            // belongs to this node.
            if (moduleInfo == null)
            {
                return false;
            }
            else
            {
                moduleInfo.Name = name;
                return true;
            }
        }
        /// <summary>
        /// 設定模組路徑
        /// </summary>
        /// <param name="moduleInfo">模組類別</param>
        /// <param name="path">模組路徑</param>
        /// <returns>true:成功,false:失敗</returns>
        public bool SetModuleDescFilePath(ModuleInfo moduleInfo, string path)
        {
            if (moduleInfo == null)
            {
                return false;
            }
            else
            {
                moduleInfo.DescFilePath = path;
                return true;
            }
        }
        /// <summary>
        /// 變更Rack號碼
        /// </summary>
        /// <param name="moduleInfo">模組類別</param>
        /// <param name="rack">Rack號碼</param>
        /// <returns>true:成功,false:失敗</returns>
        public bool SetModuleRack(ModuleInfo moduleInfo, int rack)
        {
            if (moduleInfo == null)
            {
                return false;
            }
            else
            {
                moduleInfo.Rack = rack;
                return true;
            }
        }
        /// <summary>
        /// 變更slot號碼
        /// </summary>
        /// <param name="moduleInfo">模組類別</param>
        /// <param name="slot">slot號碼</param>
        /// <returns>true:成功,false:失敗</returns>
        public bool SetModuleSlot(ModuleInfo moduleInfo, int slot)
        {
            if (moduleInfo == null)
            {
                return false;
            }
            else
            {
                moduleInfo.Slot = slot;
                return true;
            }
        }

        #region Array
        /// <summary>
        /// 取得所有模組
        /// </summary>
        /// <returns>所有模組的陣列，包含Unused</returns>
        public ModuleInfo[] GetAllModuleAry(bool isIncludeCPU)
        {
            // Order is left slots 0 to 95, then the CPU if requested, then right slots 0 to 95:
            // 193 entries with the CPU at index 96, or 192 without. Empty slots appear as the
            // placeholder.
            ModuleInfo[] temp = new ModuleInfo[1];
            temp[0] = CpuModule;
            IEnumerable<ModuleInfo> combined;
            if (!isIncludeCPU)
            {
                combined = LeftModualAry.Concat(RightModualAry);
            }
            else
            {
                combined = LeftModualAry.Concat(temp).Concat(RightModualAry);
            }
            return combined.ToArray();
        }
        /// <summary>
        /// 夾拉模組
        /// </summary>
        /// <param name="isRight">false為左槽，true為右槽</param>
        /// <param name="slotIndex">插槽索引值</param>
        /// <param name="modulePortNum">模組Port數</param>
        /// <returns>false為失敗，否則成功</returns>
        public bool AddModule(bool isRight, int slotIndex, int modulePortNum)
        {
            // Valid indexes are 0 to 95 on either side; 96 or a negative value returns false.
            if (slotIndex < 0 || (isRight && slotIndex >= SLOT_RIGHT_MAX) || (!isRight && slotIndex >= SLOT_LEFT_MAX))
            {
                return false;
            }
            if (isRight)
            {
                // Any module already in the slot is replaced without a check. IndexOfNode stays 0
                // here, because the array index itself is the slot position.
                RightModualAry[slotIndex] = new ModuleInfo()
                {
                    Type = ModuleType.NORMAL,
                    PortNum = modulePortNum
                };
                RightModualAry[slotIndex].SetModuleBaseInstance(Protocol);
            }
            else
            {
                LeftModualAry[slotIndex] = new ModuleInfo()
                {
                    Type = ModuleType.NORMAL,
                    PortNum = modulePortNum
                };
                LeftModualAry[slotIndex].SetModuleBaseInstance(Protocol);
            }
            return true;
        }
        /// <summary>
        /// 移除模組
        /// </summary>
        /// <param name="isRight">false為左槽，true為右槽</param>
        /// <param name="slotIndex">插槽索引值</param>
        /// <returns>false為失敗，否則成功</returns>
        public bool RemoveModule(bool isRight, int slotIndex)
        {
            if (slotIndex < 0 || (isRight && slotIndex >= SLOT_RIGHT_MAX) || (!isRight && slotIndex >= SLOT_LEFT_MAX))
            {
                return false;
            }
            if (isRight)
            {
                // Removal puts the placeholder back rather than null, so the arrays keep a module
                // in every slot.
                RightModualAry[slotIndex] = _unusedModule;
            }
            else
            {
                LeftModualAry[slotIndex] = _unusedModule;
            }
            return true;
        }

        /// <summary>
        /// 取得模組
        /// </summary>
        /// <param name="isRight">false為左槽，true為右槽</param>
        /// <param name="slotIndex">插槽索引值</param>
        /// <returns>null為失敗，否則為模組類別</returns>
        public ModuleInfo GetModule(bool isRight, int slotIndex)
        {
            if (slotIndex < 0 || (isRight && slotIndex >= SLOT_RIGHT_MAX) || (!isRight && slotIndex >= SLOT_LEFT_MAX))
            {
                return null;
            }
            // An empty slot returns null just as an out-of-range index does, so callers cannot
            // tell the two apart.
            if ((isRight && RightModualAry[slotIndex].Type == ModuleType.UNUSED) || (!isRight && LeftModualAry[slotIndex].Type == ModuleType.UNUSED))
            {
                return null;
            }
            else
            {
                if (isRight)
                {
                    return RightModualAry[slotIndex];
                }
                else
                {
                    return LeftModualAry[slotIndex];
                }
            }
        }
        #endregion

        #region List
        /// <summary>
        /// 取得所有模組
        /// </summary>
        /// <returns>所有模組的陣列，包含Unused</returns>
        public List<ModuleInfo> GetAllModuleList(bool isIncludeCPU)
        {
            // Unlike GetAllModuleAry, only added modules appear, in the order they were added,
            // with the CPU between left and right when requested; a node with no added modules
            // gives an empty list or just the CPU.
            List<ModuleInfo> temp = new List<ModuleInfo>();
            temp.Add(CpuModule);
            IEnumerable<ModuleInfo> combined;
            if (!isIncludeCPU)
            {
                combined = LeftModualList.Concat(RightModualList);
            }
            else
            {
                combined = LeftModualList.Concat(temp).Concat(RightModualList);
            }

            return combined.ToList();
        }
        /// <summary>
        /// 夾拉模組
        /// </summary>
        /// <param name="isRight">false為左槽，true為右槽</param>
        /// <param name="slotIndex">插槽索引值</param>
        /// <param name="modulePortNum">模組Port數</param>
        /// <returns>false為失敗，否則成功</returns>
        public bool AddModuleList(bool isRight, int slotIndex, int modulePortNum)
        {
            // The 0 to 95 range is enforced only for EIP nodes; for other protocols any slotIndex,
            // even a negative one, is accepted.
            if (Protocol == NodeProtocol.EIP)
            {
                if (slotIndex < 0 || (isRight && slotIndex >= SLOT_RIGHT_MAX) || (!isRight && slotIndex >= SLOT_LEFT_MAX))
                {
                    return false;
                }
            }

            // slotIndex is kept in IndexOfNode, which the list lookups match on. Nothing stops two
            // modules from sharing an index; the lookups then find the one added first.
            ModuleInfo module = new ModuleInfo()
            {
                Type = ModuleType.NORMAL,
                PortNum = modulePortNum,

                IndexOfNode = slotIndex
            };
            module.SetModuleBaseInstance(Protocol);
            if (isRight)
            {
                RightModualList.Add(module);
            }
            else
            {
                LeftModualList.Add(module);
            }

            return true;
        }
        /// <summary>
        /// 移除模組
        /// </summary>
        /// <param name="isRight">false為左槽，true為右槽</param>
        /// <param name="slotIndex">插槽索引值</param>
        /// <returns>false為失敗，否則成功</returns>
        public bool RemoveModuleList(bool isRight, int slotIndex)
        {
            if (Protocol == NodeProtocol.EIP)
            {
                if (slotIndex < 0 || (isRight && slotIndex >= SLOT_RIGHT_MAX) || (!isRight && slotIndex >= SLOT_LEFT_MAX))
                {
                    return false;
                }
            }

            bool success = false;
            if (isRight)
            {
                // Only the first module with this index is removed; a second one with the same
                // index stays in the list.
                ModuleInfo temp = RightModualList.FirstOrDefault(x => x.IndexOfNode == slotIndex);
                if (temp == null)
                {
                    return false;
                }
                success = RightModualList.Remove(temp);
            }
            else
            {
                ModuleInfo temp = LeftModualList.FirstOrDefault(x => x.IndexOfNode == slotIndex);
                if (temp == null)
                {
                    return false;
                }
                success = LeftModualList.Remove(temp);
            }

            return success;
        }

        /// <summary>
        /// 取得模組
        /// </summary>
        /// <param name="isRight">false為左槽，true為右槽</param>
        /// <param name="slotIndex">插槽索引值</param>
        /// <returns>null為失敗，否則為模組類別</returns>
        public ModuleInfo GetModuleList(bool isRight, int slotIndex)
        {
            // Same range rule as AddModuleList, applied only to EIP nodes.
            if (Protocol == NodeProtocol.EIP)
            {
                if (slotIndex < 0 || (isRight && slotIndex >= SLOT_RIGHT_MAX) || (!isRight && slotIndex >= SLOT_LEFT_MAX))
                {
                    return null;
                }
            }
            if (isRight)
            {
                // Returns the first module added with this index, or null when none matches.
                ModuleInfo module = RightModualList.FirstOrDefault(x => x.IndexOfNode == slotIndex);
                if (module == null)
                {
                    return null;
                }
                return module;
            }
            else
            {
                ModuleInfo module = LeftModualList.FirstOrDefault(x => x.IndexOfNode == slotIndex);
                if (module == null)
                {
                    return null;
                }
                return module;
            }
        }

        /// <summary>
        /// Returns one past the highest IndexOfNode on that side, or -1 when the side has no
        /// modules. Example: indexes 0, 3 and 1 give 4.
        /// </summary>
        public int GetLastIndexOfNode(bool isRight)
        {
            int index = -1;
            if (isRight)
            {
                ModuleInfo module = RightModualList.OrderByDescending(x => x.IndexOfNode).FirstOrDefault();
                if (module == null)
                {
                    return -1;
                }
                index = module.IndexOfNode + 1;
            }
            else
            {
                ModuleInfo module = LeftModualList.OrderByDescending(x => x.IndexOfNode).FirstOrDefault();
                if (module == null)
                {
                    return -1;
                }
                index = module.IndexOfNode + 1;
            }
            return index;
        }
        #endregion
        public bool SetModuleBase(bool isRight, int slotIndex, ModuleBase obj)
        {
            // Searches only the lists, so modules placed in the arrays with AddModule are never
            // found here.
            ModuleInfo module = null;
            if (isRight)
            {
                module = RightModualList.FirstOrDefault(x => x.IndexOfNode == slotIndex);
            }
            else
            {
                module = LeftModualList.FirstOrDefault(x => x.IndexOfNode == slotIndex);
            }
            if (module == null)
            {
                return false;
            }
            // Succeeds only when the module's protocol is EIP and obj is a ModuleEIP; a null or
            // plain ModuleBase obj, or a non-EIP module, returns false and leaves ModuleBase
            // unchanged.
            if (module.Protocol == NodeProtocol.EIP)
            {
                ModuleEIP moduleEIP = obj as ModuleEIP;
                if (moduleEIP == null)
                {
                    return false;
                }
                module.ModuleBase = moduleEIP;
            }
            else
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
