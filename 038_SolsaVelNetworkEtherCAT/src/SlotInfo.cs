using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.Network.DeviceBase;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;

namespace SolsaVel.Network.EtherCAT
{
    public class SlotInfo
    {
        public SlotInfo(
            uint index,
            string name,
            Image image)
        {
            Id = Guid.NewGuid();
            Index = index;
            Name = name;
            Image = image;
            CanAppendModuleClassList = new List<string>();
            CanAppendModuleIdentList = new List<uint>();
        }

        /// <summary>
        /// Module is cloned deeply, but DefaultModule and both CanAppend lists are shared by
        /// reference with the source slot, so editing a list affects both copies.
        /// </summary>
        private SlotInfo(SlotInfo slotInfo)
        {
            Id = Guid.NewGuid();
            Index = slotInfo.Index;
            Name = slotInfo.Name;
            Image = slotInfo.Image;
            DefaultModule = slotInfo.DefaultModule;
            if(slotInfo.Module != null)
                Module = slotInfo.Module.Clone();
            MinInstances = slotInfo.MinInstances;
            SlotPdoIncrement = slotInfo.SlotPdoIncrement;
            SlotGroupPdoIncrement = slotInfo.SlotGroupPdoIncrement;
            SlotIndexIncrement = slotInfo.SlotIndexIncrement;
            SlotGroupIndexIncrement = slotInfo.SlotGroupIndexIncrement;
            CanAppendModuleClassList = slotInfo.CanAppendModuleClassList;
            CanAppendModuleIdentList = slotInfo.CanAppendModuleIdentList;
            SlotGroup = slotInfo.SlotGroup;
        }

        public Guid Id { get; }
        public uint Index { get; }
        public string Name { get; }
        public Image Image { get; }  //<--slot 自已的 image圖檔
        public Module Module { get; set; }
        public Module DefaultModule { get; set; }
        public uint MinInstances { get; set; }
        public uint? SlotPdoIncrement { get; set; }
        public uint? SlotGroupPdoIncrement { get; set; }
        public uint? SlotIndexIncrement { get; set; }
        public uint? SlotGroupIndexIncrement { get; set; }
        public uint? SlotGroup { get; internal set; }
        internal List<string> CanAppendModuleClassList { get; set; }
        internal List<uint> CanAppendModuleIdentList { get; set; }

        public SlotInfo Clone()
        {
            return new SlotInfo(this);
        }

        /// <summary>
        /// Returns an empty string for an empty slot; otherwise the index is zero-padded to three
        /// digits, e.g. index 7 with module "AI4" gives "007 : AI4".
        /// </summary>
        public string GetDiplayNameInProjectTree()
        {
            string slotModuleInfo = string.Empty;

            if (Module == null)
                return slotModuleInfo;

            slotModuleInfo = $"{Index:d3} : {Module.Name}";

            return slotModuleInfo;
        }
    }
}
