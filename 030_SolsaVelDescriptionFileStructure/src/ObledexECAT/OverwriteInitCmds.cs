/*
 * Holds the initialization commands that override those of an ESI device description, with flags
 * for keeping the ESI original and for read-only use. Each constructor that takes existing
 * commands rebuilds them through CloneInitCmdInfo. The new object therefore never holds the
 * caller's command objects or data byte arrays. Clone uses the private copying constructor for the
 * same deep copy.
 */
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.ProjectFile.V0008;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.DescriptionFile.Structure.ObledexECAT
{
    public sealed class OverwriteInitCmds : IOverwriteInitCmds, System.ICloneable, IEsiDeviceOverwritable
    {
        public OverwriteInitCmds()
        {
            InitCmds = new List<IDeviceOverwriteInitCmdInfo>();
            UseOriginalSettingOfEsi = false;
            IsReadonly = true;
        }

        /// <summary>
        /// When isBuiltIn is false, isReadonly is ignored and the result matches the parameterless
        /// constructor: the ESI original is not used and the list is read-only. Only a built-in
        /// setting can be writable.
        /// </summary>
        public OverwriteInitCmds(bool isBuiltIn, bool isReadonly)
        {
            InitCmds = new List<IDeviceOverwriteInitCmdInfo>();
            if (!isBuiltIn)
            {
                UseOriginalSettingOfEsi = false;
                IsReadonly = true;
                return;
            }
            UseOriginalSettingOfEsi = isBuiltIn;
            IsReadonly = isReadonly;
        }

        /// <summary>
        /// UseOriginalSettingOfEsi is not assigned here and keeps its default of false. An empty
        /// sequence gives an empty list.
        /// </summary>
        public OverwriteInitCmds(IEnumerable<IDeviceOverwriteInitCmdInfo> overwriteInitCmds, bool isReadonly)
        {
            IsReadonly = isReadonly;
            List<IDeviceOverwriteInitCmdInfo> list = new List<IDeviceOverwriteInitCmdInfo>();
            foreach (IDeviceOverwriteInitCmdInfo info in overwriteInitCmds)
            {
                DeviceOverwriteInitCmdInfo item = CloneInitCmdInfo(info);
                list.Add(item);
            }
            InitCmds = list;
        }

        /// <summary>
        /// The commands are copied even when the source keeps the ESI original, unlike the
        /// OverwritePdos copy.
        /// </summary>
        private OverwriteInitCmds(OverwriteInitCmds overwriteInitCmds)
        {
            IsReadonly = overwriteInitCmds.IsReadonly;
            List<IDeviceOverwriteInitCmdInfo> list = new List<IDeviceOverwriteInitCmdInfo>();
            UseOriginalSettingOfEsi = overwriteInitCmds.UseOriginalSettingOfEsi;
            foreach (IDeviceOverwriteInitCmdInfo info in overwriteInitCmds.InitCmds)
            {
                DeviceOverwriteInitCmdInfo item = CloneInitCmdInfo(info);
                list.Add(item);
            }
            InitCmds = list;
        }

        public bool IsReadonly { get; }

        public bool UseOriginalSettingOfEsi { get; }

        public IEnumerable<IDeviceOverwriteInitCmdInfo> InitCmds { get; }

        public object Clone()
        {
            return new OverwriteInitCmds(this);
        }

        /// <summary>
        /// Builds a new DeviceOverwriteInitCmdInfo from the interface values. Data.Value is copied
        /// with Array.Clone, and TransitionList is copied into a new read-only list, so later edits
        /// to the source do not reach the copy. Data, Data.Value and TransitionList must be
        /// non-null, or a NullReferenceException is thrown.
        /// </summary>
        private static DeviceOverwriteInitCmdInfo CloneInitCmdInfo(IDeviceOverwriteInitCmdInfo deviceInitCmdInfo)
        {
            var cloneInfo = new DeviceOverwriteInitCmdInfo(deviceInitCmdInfo.Writable, deviceInitCmdInfo.Deletable)
            {
                CompleteAccess = deviceInitCmdInfo.CompleteAccess,
                OverwrittenByModule = deviceInitCmdInfo.OverwrittenByModule,
                Index = deviceInitCmdInfo.Index,
                SubIndex = deviceInitCmdInfo.SubIndex,
            };
            cloneInfo.Data = new InitCmdData
            {
                Value = (byte[])deviceInitCmdInfo.Data.Value.Clone(),
                AdaptAutomatically = deviceInitCmdInfo.Data.AdaptAutomatically,
            };
            cloneInfo.Index = deviceInitCmdInfo.Index;
            cloneInfo.TransitionList = deviceInitCmdInfo.TransitionList.ToList().AsReadOnly();
            cloneInfo.Comment = deviceInitCmdInfo.Comment;
            return cloneInfo;
        }
    }
}
