/*
 * Describes one init command override for a device: its object index and subindex, optional
 * slot-based index increments, transitions, data, comment and flags. The two modifiable levels are
 * fixed at construction, while every other value can be replaced later.
 */
using System;
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.DescriptionFile.Structure.ESI;

namespace SolsaVel.DescriptionFile.Structure.ObledexECAT
{
    public sealed class DeviceOverwriteInitCmdInfo : IDeviceOverwriteInitCmdInfo
    {
        /// <param name="writable">可寫(不放回module則軟體上為讀取, 放回module時軟體上為寫入)</param>
        /// <param name="deletable">可刪</param>
        public DeviceOverwriteInitCmdInfo(ModifiableLevel writable , ModifiableLevel deletable)
        {
            // TransitionList and Data start as an empty list and a new object rather than null, so
            // callers can read them before assigning.
            this.TransitionList = new List<ProjectFile.V0008.Transition>();
            this.Data = new InitCmdData();
            this.Writable = writable;
            this.Deletable = deletable;
        }

        public ModifiableLevel Writable { get; }
        public ModifiableLevel Deletable { get; }
        public bool? CompleteAccess { get; set; }
        public bool? OverwrittenByModule { get; set; }
        public IReadOnlyList<ProjectFile.V0008.Transition> TransitionList { get; set; }
        public uint Index { get; set; }
        public uint? SlotIndexIncrement { get; set; }
        public uint? SlotGroupIndexIncrement { get; set; }
        public uint SubIndex { get; set; }
        public IInitCmdData Data { get; set; }
        public string Comment { get; set; }
    }
}
