/*
 * Holds the EtherCAT-specific state of one slave module: vendor, group and device records, the
 * slot layout, the attached parsed ESI description, and a monitor list of object entries keyed by
 * index and subindex. AttachEsi must succeed before GetModuleType or PlugModule is called, since
 * both read Esi, which stays null until then. Parsed ESI objects are cached in a static dictionary
 * keyed by path and shared by every instance. Plugging writes a module ident into a SlotInfo found
 * in Slots.SlotList; unplugging clears it and drops the monitor entries tagged with that slot's
 * index.
 */
namespace SolsaVel.Network.ProjectConverter.ECAT.Struct
{
    using SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [Serializable]
    public class ModuleECAT : ModuleBase
    {
        /// <summary>
        /// Starts every sub-record and list as an empty instance, so callers can add to them
        /// without null checks; Esi, EsiPath, PreviousInfo and StationAddress stay null.
        /// </summary>
        public ModuleECAT()
        {
            this.Vendor = new VendorInfo();
            this.Group = new GroupInfo();
            this.Device = new DeviceInfo();
            this.Slots = new Slots();
            this.ObjectMonitorList = new List<ObjParameter>();
            this.StartupChecking = new StartupChecking();
        }

        /// <summary>
        /// 設備資訊
        /// </summary>
        public ESIPaser.VendorInfo Vendor { get; set; }

        /// <summary>
        /// 設備群組資訊
        /// </summary>
        public ESIPaser.GroupInfo Group { get; set; }

        /// <summary>
        /// 設備詳細資訊
        /// </summary>
        public ESIPaser.DeviceInfo Device { get; set; }

        /// <summary>
        /// 槽位資訊
        /// </summary>
        public Slots Slots { get; set; }

        /// <summary>
        /// ESI 檔路徑
        /// </summary>
        public string EsiPath { get; set; }

        /// <summary>
        /// ESI 檔案解析後的實例
        /// </summary>
        public ESIPaser.ESI Esi { get; private set; }

        /// <summary>
        /// 前次循環節點
        /// </summary>
        public EcatPreviousNodeInfo PreviousInfo { get; set; }

        /// <summary>
        /// ESC 位置位址
        /// </summary>
        public uint? StationAddress { get; set; }

        /// <summary>
        /// Object 監視列表
        /// </summary>
        public List<ObjParameter> ObjectMonitorList { get; set; }

        /// <summary>
        /// 啟動時檢查參數
        /// </summary>
        public StartupChecking StartupChecking { get; set; }
        /// <summary>
        /// One monitored object entry, identified by the pair Index and SunIndex; Value stays null
        /// until InsertValue sets it, and the default SlotIndex of -1 ties the entry to no slot.
        /// </summary>
        [Serializable]
        public class ObjParameter
        {
            public uint Index { get; set; }       // 主索引

            public uint SunIndex { get; set; }         // 子索引

            public string DataType { get; set; }    // 數據類型

            public string Value { get; set; }     // 數值

            public string Name { get; set; }    // 名稱

            public string Flags { get; set; }    // RST權限


            // 對應到Slot陣列的索引值
            public int SlotIndex { get; set; } = -1;    // 給Client端UI更新時
                                                        // 判斷是否有包含於SlotIndex裡
        }

        /// <summary>
        /// Parsed ESI objects shared by every ModuleECAT in the process, keyed by the exact path
        /// string given to AttachEsi, so two spellings of one file are parsed and stored
        /// separately.
        /// </summary>
        [NonSerialized]
        private static Dictionary<string, ESI> _dicEsi = new Dictionary<string, ESI>();

        /// <summary>
        /// Replaces the cache with a new empty one; modules already attached keep their Esi, and
        /// the next AttachEsi for any path parses the file again.
        /// </summary>
        public static void ClearCache()
        {
            _dicEsi = new Dictionary<string, ESI>();
        }

        public List<ObjParameter> GetObjectMonitorList()
        {
            if (ObjectMonitorList == null)
            {
                return null;
            }

            // Builds a new list of new ObjParameter copies, so edits to the result don't reach
            // this module; null entries stay null, and a null list gives null rather than an empty
            // list.
            return ObjectMonitorList.Select(x => x == null ? null : new ObjParameter
            {
                Index = x.Index,
                SunIndex = x.SunIndex,
                DataType = x.DataType,
                Value = x.Value,
                Name = x.Name,
                Flags = x.Flags,
                SlotIndex = x.SlotIndex,
            }).ToList();
        }

        /// <summary>
        /// 取得監視列表指定索引之物件
        /// </summary>
        /// <param name="index"></param>
        /// <param name="subindex"></param>
        /// <returns></returns>
        public ObjParameter GetSpecificObject(uint index, uint subindex)
        {
            // Returns the first entry matching both Index and SunIndex, or null when none does.
            if (!ExistObjectMonitorList(index, subindex)) 
            {
                return null;
            }
            return this.ObjectMonitorList.Find(x => ((x.Index == index) && (x.SunIndex == subindex)));
        }

        public bool ExistObjectMonitorList(uint index, uint subindex)
        {
            return this.ObjectMonitorList.Exists(x => ((x.Index == index) && (x.SunIndex == subindex)));
        }

        /// <summary>
        /// 加入監控列表
        /// </summary>
        /// <param name="index"></param>
        /// <param name="subindex"></param>
        /// <param name="dataType"></param>
        /// <param name="name"></param>
        /// <param name="flags"></param>
        /// <param name="slotIndex"></param>
        /// <returns></returns>
        public bool AddObjectToMonitor(uint index, uint subindex, string dataType, string name, string flags, int slotIndex)
        {
            bool Result = false;

            // Entries are unique by Index and SunIndex: adding a pair already present returns
            // false and keeps the old entry's type, name, flags and slot. Value is not set here.
            var IsExist = this.ObjectMonitorList.Exists(item => (item.Index == index) && (item.SunIndex == subindex));

            if (!IsExist)
            {
                ObjParameter NewObjParameter = new ObjParameter();
                NewObjParameter.Index = index;
                NewObjParameter.SunIndex = subindex;
                NewObjParameter.DataType = dataType;
                NewObjParameter.Name = name;
                NewObjParameter.Flags = flags;
                NewObjParameter.SlotIndex = slotIndex;
                this.ObjectMonitorList.Add(NewObjParameter);

                Result = true;
            }
            
            return Result;
        }

        /// <summary>
        /// 清除所有監控列表
        /// </summary>
        /// <returns></returns>
        public void ClearObjectMonitorList()
        {
            // Empties the list in place, so anyone holding the ObjectMonitorList reference sees it
            // empty too, while copies from GetObjectMonitorList keep their entries.
            this.ObjectMonitorList.Clear();
        }

        /// <summary>
        /// 移除單筆監控列表
        /// </summary>
        /// <param name="index"></param>
        /// <param name="subindex"></param>
        /// <returns></returns>
        public void RemoveObjectFromMonitor(uint index, uint subindex)
        {
            // Removes every entry with that pair, and does nothing when none matches.
            this.ObjectMonitorList.RemoveAll(item => (item.Index == index) && (item.SunIndex == subindex));
        }

        /// <summary>
        /// 將值設定於指定物件（編輯成功時）
        /// </summary>
        /// <param name="index"></param>
        /// <param name="subindex"></param>
        /// <param name="value"></param>
        public void InsertValue(uint index, uint subindex, string value)
        {
            var IsExist = this.ObjectMonitorList.Exists(item => (item.Index == index) && (item.SunIndex == subindex));

            // Writes the value only to the first matching entry; an unknown pair is ignored, with
            // no signal to the caller.
            if (IsExist)
            {
                this.ObjectMonitorList.Find(item => (item.Index == index) && (item.SunIndex == subindex)).Value = value;
            }
        }
        
        /// <summary>
        /// 取得連線當前監控物件
        /// </summary>
        /// <returns></returns>
        public List<Tuple<uint, uint>> GetIndexSubIndex()
        {
            // Yields the pairs in list order; entries (1, 0) and (2, 3) give two tuples in that
            // same order.
            List<Tuple<uint, uint>> result = new List<Tuple<uint, uint>>();
            foreach(var obj in ObjectMonitorList)
            {
                Tuple<uint, uint> tuple = new Tuple<uint, uint>(obj.Index, obj.SunIndex);
                result.Add(tuple);
            }
            return result;
        }

        /// <summary>
        /// 依給定的槽位資訊，取得模組認定碼與模組類型物件
        /// </summary>
        /// <param name="slotInfo"></param>
        /// <returns></returns>
        public ESIPaser.ModuleType GetModuleType(SlotInfo slotInfo)
        {
            // A slot with no module yields null; otherwise the first module type in the attached
            // ESI with the same ident is returned, or null if none matches.
            if (slotInfo.ModuleIdent == null)
            {
                return null;
            }

            return this.Esi.Modules.FirstOrDefault(x => x.ModuleIdent == slotInfo.ModuleIdent);
        }

        /// <summary>
        /// 設定廠商資訊
        /// </summary>
        /// <param name="vendorInfo">廠商資訊</param>
        public void SetVendorInfo(VendorInfo vendorInfo)
        {
            // Stores the given reference as is, as do SetGroupInfo and SetDeviceInfo; null is
            // accepted and replaces the instance made by the constructor.
            this.Vendor = vendorInfo;
        }

        /// <summary>
        /// 設定群組資訊
        /// </summary>
        /// <param name="groupInfo">群組資訊</param>
        public void SetGroupInfo(GroupInfo groupInfo)
        {
            this.Group = groupInfo;
        }

        /// <summary>
        /// 設定詳細資訊
        /// </summary>
        /// <param name="device"></param>
        public void SetDeviceInfo(DeviceInfo device)
        {
            this.Device = device;
        }

        /// <summary>
        /// 給定槽位號碼與模組認定碼，將模組尋找該槽位插入
        /// </summary>
        /// <param name="slotIndex"></param>
        /// <param name="moduleIdent"></param>
        /// <returns></returns>
        public bool PlugModule(uint slotIndex, uint moduleIdent)
        {
            // Resolves the ident against the attached ESI's module list; an ident missing from the
            // ESI returns false before any slot is looked at.
            var moduleType = this.Esi.Modules.FirstOrDefault(x => x.ModuleIdent == moduleIdent);

            if (moduleType == null)
            {
                return false;
            }

            return this.PlugModule(slotIndex, moduleType);
        }

        /// <summary>
        /// 移除指定槽位
        /// </summary>
        /// <param name="slotIndex"></param>
        /// <returns></returns>
        public bool UnplugModule(uint slotIndex)
        {
            // Slots are found by their SlotIndex value, not by list position; an unknown index
            // returns false.
            var slotInfo = this.Slots.SlotList.FirstOrDefault(x => x.SlotIndex == slotIndex);

            if (slotInfo == null)
            {
                return false;
            }

            // Clearing the ident marks the slot empty even if it held nothing before, and the call
            // still returns true.
            slotInfo.ModuleIdent = null;

            // Drops monitor entries whose SlotIndex equals this slot. The int is compared with a
            // uint as long, so entries with SlotIndex -1 never match and are kept.
            ObjectMonitorList.RemoveAll(x => x.SlotIndex == slotIndex);

            return true;
        }

        /// <summary>
        /// 透過ESI檔案產生ESI物件
        /// </summary>
        /// <param name="esiPath"></param>
        /// <returns></returns>
        public bool AttachEsi(string esiPath)
        {
            // Parses only on a cache miss. A file that fails to parse, or whose module references
            // fail, is not cached, and this module's EsiPath and Esi keep their earlier values.
            if (!_dicEsi.ContainsKey(esiPath))
            {
                var esi = new ESI(esiPath);

                if (!esi.ParseResult)
                    return false;

                if (!esi.ParseModuleInfoReferenceXML())
                    return false;

                _dicEsi[esiPath] = esi;
            }

            // On success, both the cached and the fresh path set EsiPath and point Esi at the
            // cached object, so modules attached to one path share one ESI instance.
            this.EsiPath = esiPath;
            this.Esi = _dicEsi[esiPath];

            return true;
        }

        /// <summary>
        /// 依給定之模組類果物件插入指定槽位
        /// </summary>
        /// <param name="slotIndex"></param>
        /// <param name="moduleType"></param>
        /// <returns></returns>
        bool PlugModule(uint slotIndex, ESIPaser.ModuleType moduleType)
        {
            var slot = this.Slots.SlotList.FirstOrDefault(x => x.SlotIndex == slotIndex);

            if (slot == null)
            {
                return false;
            }

            // A module fits when its class is listed for the slot or, failing that, when its ident
            // is listed. Either match overwrites any module already in the slot, without removing
            // that module's monitor entries as UnplugModule does. With neither match, the slot is
            // left unchanged and false is returned.
            if (slot.SlotSpec.ModuleClassList.Any(x => x.Class == moduleType.ModuleClass))     // 類別相同
            {
                slot.ModuleIdent = moduleType.ModuleIdent;

                return true;
            }
            else if (slot.SlotSpec.ModuleIdentList.Any(x => x.Ident == moduleType.ModuleIdent))  // 認定碼相同
            {
                slot.ModuleIdent = moduleType.ModuleIdent;

                return true;
            }

            return false;              
        }
    }
}
