/*
 * Describes one slot of a modular device: its index, name and picture, the module groups that may
 * be inserted, an optional default module, and optional PDO and index increments for the slot and
 * its slot group. The constructor starts the insertable list empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace SolsaVel.DescriptionFile.Manager
{
    public class EsiDeviceSlotInfo
    {
        public EsiDeviceSlotInfo()
        {
            this.CanInsertModuleList = new List<EsiGroupModuleInfo>();
        }

        public uint Index { get; set; }
        public string SlotName { get; set; }
        public Image SlotImage { get; set; }
        public IReadOnlyList<EsiGroupModuleInfo> CanInsertModuleList { get; set; }
        public EsiModuleInfo DefaultModule { get; set; }
        public uint MinInstances { get; set; }
        public uint? SlotPdoIncrement { get; set; }
        public uint? SlotGroupPdoIncrement { get; set; }
        public uint? SlotIndexIncrement { get; set; }
        public uint? SlotGroupIndexIncrement { get; set; }

        /// <summary>
        /// Depends only on DefaultModule; DefaultModuleIdent is set separately and does not affect
        /// this flag.
        /// </summary>
        public bool HasDefaultModule => DefaultModule != null;

        public string DefaultModuleIdent { get; set; }

        public uint? SlotGroup { get; internal set; }
    }
}
