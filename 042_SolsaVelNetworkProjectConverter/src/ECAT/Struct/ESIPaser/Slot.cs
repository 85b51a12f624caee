using System;
using System.Collections.Generic;

namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    /// <summary>
    /// ESI Slot參數
    /// 主要包含一個電子檔可以插入的Slot數量上限
    /// 及每個Slot所代表含意及佔用的實體空間
    /// </summary>
    [Serializable]
    public class Slot
    {
        /// <summary>
        /// The lists start empty, so a slot with no class or ident entries accepts no module in
        /// PlugModule.
        /// </summary>
        public Slot()
        {
            this.NameList = new List<NameTypeInfo>();
            this.ModuleClassList = new List<ModuleClass>();
            this.ModuleIdentList = new List<ModuleIdent>();
        }

        /// <summary>
        /// 該Slot名稱串列
        /// </summary>
        public List<NameTypeInfo> NameList { get; set; }

        /// <summary>
        /// 該Slot群組Id索引
        /// </summary>
        public uint? SlotGroup { get; set; }

        /// <summary>
        /// 該Slot最少可支援數量
        /// </summary>
        public uint MinInstances { get; set; }

        /// <summary>
        /// 該Slot最大可支援數量
        /// </summary>
        public uint MaxInstances { get; set; }
        
        /// <summary>
        ///  該Slot所佔用的PDO位置
        /// </summary>
        public uint? SlotPdoIncrement { get; set; }

        /// <summary>
        ///  該Slot所佔用的PDO位置（如屬群組時使用）
        /// </summary>
        public uint? SlotGroupPdoIncrement { get; set; }

        /// <summary>
        ///  該Slot所佔用的Index Address位置
        /// </summary>
        public uint? SlotIndexIncrement { get; set; }

        /// <summary>
        ///  該Slot所佔用的Index Address位置（如屬群組時使用）
        /// </summary>
        public uint? SlotGroupIndexIncrement { get; set; }
        
        /// <summary>
        /// 該Slot類別編號
        /// </summary>
        public List<ModuleClass> ModuleClassList { get; set; }

        /// <summary>
        /// 該Slot認定碼編號
        /// </summary>
        public List<ModuleIdent> ModuleIdentList { get; set; }

        /// <summary>
        /// 16x14圖示
        /// </summary>
        public string SlotImageData16x14 { get; set; }
    }
}
