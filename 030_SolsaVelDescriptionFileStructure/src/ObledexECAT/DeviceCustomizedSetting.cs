/*
 * Holds the overwrite settings for one device revision: the revision number, the allowed revision
 * ranges, an I/O mapping flag, operation modes, init commands, receive and transmit PDO overwrites
 * and per-module settings. Every property is get-only and set once by a constructor. Clone goes
 * through the internal copying constructor, and GetNoCustomizedSetting builds a neutral default
 * through the private constructor.
 */
using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using static SolsaVel.Common.Utility.RangeUtility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SolsaVel.DescriptionFile.Structure.ObledexECAT
{
    public sealed class DeviceCustomizedSetting : IDeviceCustomizedSetting
    {
        /// <summary>
        /// Stores every argument as given, without copying. ShouldOverwrite is always set to false
        /// here, so a true value can only arrive by copying another implementation.
        /// </summary>
        public DeviceCustomizedSetting(
            uint revisionNumber,
            IOverwriteOpModes opModes,
            IOverwritePdos overwriteRxPdos,
            IOverwritePdos overwriteTxPdos,
            IOverwriteInitCmds initCmds,
            bool iOMapping,
            IEnumerable<RangeSection> allowRevisionRanges,
            bool isCANopenBuilderMotionVisibleDevice,
            IEnumerable<IModuleCustomizedSetting> moduleSettings)
        {
            IsCANopenBuilderMotionVisibleDevice = isCANopenBuilderMotionVisibleDevice;
            RevisionNumber = revisionNumber;
            ShouldOverwrite = false;
            HasIOMapping = iOMapping;
            OpModes = opModes;
            OverwriteInitCmds = initCmds;
            OverwriteRxPdos = overwriteRxPdos;
            OverwriteTxPdos = overwriteTxPdos;
            AllowRevisionRanges = allowRevisionRanges;
            ModuleSettings = moduleSettings;
        }

        /// <summary>
        /// Copies the flags and revision and passes OpModes to the OverwriteOpModes constructor. It
        /// calls Clone on the init-command object and both PDO objects and casts each result back,
        /// which throws InvalidCastException if a Clone returns another type. AllowRevisionRanges
        /// and ModuleSettings are assigned by reference, so the copy shares those sequences with
        /// the source.
        /// </summary>
        internal DeviceCustomizedSetting(IDeviceCustomizedSetting setting)
        {
            IsCANopenBuilderMotionVisibleDevice = setting.IsCANopenBuilderMotionVisibleDevice;
            RevisionNumber = setting.RevisionNumber;
            ShouldOverwrite = setting.ShouldOverwrite;
            HasIOMapping = setting.HasIOMapping;
            OpModes = new OverwriteOpModes(setting.OpModes);
            OverwriteInitCmds = (IOverwriteInitCmds)setting.OverwriteInitCmds.Clone();
            OverwriteRxPdos = (IOverwritePdos)setting.OverwriteRxPdos.Clone();
            OverwriteTxPdos = (IOverwritePdos)setting.OverwriteTxPdos.Clone();
            AllowRevisionRanges = setting.AllowRevisionRanges;
            ModuleSettings = setting.ModuleSettings;
        }

        /// <summary>
        /// Default for a device without customization: revision 0 and I/O mapping on. Every
        /// overwrite object uses the original ESI setting and is writable, and one range from 0 to
        /// uint.MaxValue allows any revision.
        /// </summary>
        private DeviceCustomizedSetting()
        {
            IsCANopenBuilderMotionVisibleDevice = false;
            RevisionNumber = 0;
            ShouldOverwrite = false;
            HasIOMapping = true;
            OpModes = new OverwriteOpModes(true, string.Empty);
            OverwriteInitCmds = new OverwriteInitCmds(true, false);
            OverwriteRxPdos = new OverwritePdos(PdoMappingType.RxPdo, true, false);
            OverwriteTxPdos = new OverwritePdos(PdoMappingType.TxPdo, true, false);
            AllowRevisionRanges = new List<RangeSection>() { new RangeSection(0, uint.MaxValue) };
            ModuleSettings = Enumerable.Empty<IModuleCustomizedSetting>();
        }

        public bool IsCANopenBuilderMotionVisibleDevice { get; }

        public bool HasIOMapping { get; }

        public bool ShouldOverwrite { get; }

        public uint RevisionNumber { get; }

        public IOverwriteOpModes OpModes { get; }

        public IOverwriteInitCmds OverwriteInitCmds { get; }

        public IOverwritePdos OverwriteRxPdos { get; }

        public IOverwritePdos OverwriteTxPdos { get; }

        public IEnumerable<RangeSection> AllowRevisionRanges { get; }

        public IEnumerable<IModuleCustomizedSetting> ModuleSettings { get; }

        /// <summary>
        /// Returns a new default instance on each call, so callers never share one.
        /// </summary>
        public static DeviceCustomizedSetting GetNoCustomizedSetting()
        {
            return new DeviceCustomizedSetting();
        }

        public IDeviceCustomizedSetting Clone()
        {
            return new DeviceCustomizedSetting(this);
        }
    }
}
