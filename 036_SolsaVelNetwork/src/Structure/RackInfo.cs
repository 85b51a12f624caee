using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Network.DeviceBase;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.Network.Structure
{
    /// <summary>
    /// 機架資訊
    /// </summary>
    public abstract class RackInfo : IRackInfo
    {
        /// <summary>
        /// 機架建構子
        /// </summary>
        public RackInfo()
        {
            // Each new rack gets a fresh Id; Clone implementations receive a sync counter
            // separately.
            Id = Guid.NewGuid();
            // Position starts at the origin rather than null, although the property allows null.
            Position = new System.Drawing.Point(0, 0);
        }

        /// <summary>
        /// 機架Id, 由上而下
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// 機架名稱
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 根據是否有設定基底名稱，並無重複的時候在顯示
        /// [BaseName_Name]如果BaseName相同
        /// [Name(預設)]如果BaseName無設定或是衝突
        /// </summary>
        public virtual string ShowName => Name;

        /// <summary>
        ///  機架位置
        /// </summary>
        public System.Drawing.Point? Position { get; set; }

        /// <summary>
        /// X設備號碼分配起始地址
        /// </summary>
        public uint? DeviceRangeStartAddressTypeX { get; set; }

        /// <summary>
        ///  Y設備號碼分配起始地址
        /// </summary>
        public uint? DeviceRangeStartAddressTypeY { get; set; }

        /// <summary>
        ///  D設備號碼分配起始地址
        /// </summary>
        public uint? DeviceRangeStartAddressTypeD { get; set; }

        /// <summary>
        ///  自動同步 Id
        /// </summary>
        protected ReferenceInt AutoSyncId { get; set; }

        /// <summary>
        /// 取得當前機架上模組清單
        /// </summary>
        public abstract List<ModuleInfo> GetModuleInfoList();

        /// <summary>
        /// 根據模組Id取得模組資訊
        /// </summary>
        /// <param name="moduleId">模組Id</param>
        public abstract ModuleInfo GetModuleInfoById(Guid moduleId);

        /// <summary>
        /// 從機架刪除模組
        /// </summary>
        public abstract bool RemoveModuleByModuleId(Guid moduleId);

        /// <summary>
        /// 取得當前機架上模組基底資訊
        /// </summary>
        public List<ModuleBase> GetModuleBaseList()
        {
            // Modules whose Modulebase is null would put null entries in this list.
            return GetModuleInfoList().Select(x => x.Modulebase).ToList();
        }

        /// <summary>
        /// 取當前機架上模組 使用的唯一設備
        /// </summary>
        public IReadOnlyList<IDevice> GetUniqueListWhenModuleIsInUsed()
        {
            // Devices from all modules are concatenated; nothing here removes duplicates across
            // modules.
            var deviceList = new List<IDevice>();
            // ForEach here is List<T>.ForEach on the list built by GetModuleBaseList.
            GetModuleBaseList().ForEach(moduleBase =>
            {
                deviceList.AddRange(moduleBase.GetUniqueListWhenModuleIsInUsed());
            });
            return deviceList;
        }

        /// <summary>
        /// 深層複製
        /// </summary>
        public abstract T Clone<T>(ReferenceInt autoSyncId) where T : RackInfo;
    }
}
