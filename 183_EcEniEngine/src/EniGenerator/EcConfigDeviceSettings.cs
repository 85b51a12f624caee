/*
 * Holds device-wide settings for configuration generation: cycle time, init-command retries, DC
 * settings, process-image and frame layout flags, disabled protocols, update-dependency mode, and
 * lists of cyclic tasks, master sync units, sync-unit pairs and trace variables. The constructor
 * sets the defaults and creates every list, so callers can add entries without null checks. The
 * internal Is…Set helpers test single bits of the flag-valued properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;


namespace EcEniEngine.EniGenerator
{
    class EcConfigDeviceSettings
    {
        #region Constructors

        /// <summary>
        /// Defaults are a 1000 µs cycle, 3 init-command retries and word-aligned datagrams.
        /// ProcessImageLayout, CyclicFrameLayout and DisabledProtocols keep zero, so no layout flag
        /// is set and no protocol is disabled.
        /// </summary>
        public EcConfigDeviceSettings()
        {
            Dc = new EcConfigDeviceDcSettings();

            CycleTimeUs = 1000;
            InitCmdsRetries = 3;
            WordAlignEthercatDatagrams = true;

            CyclicTasks = new List<EcConfigDeviceCyclicTask>();
            MasterSyncUnits = new List<EcConfigDeviceMasterSyncUnit>();
            SyncUnitPairs = new List<EcConfigDeviceSyncUnitPair>();
            TraceVariables = new List<EcConfigDeviceTraceVariable>();
            UpdateDependencyMode = EUpdateDependencyMode.EDefault;
        }

        #endregion //Constructors

        #region Public properties

        /// <summary>
        /// Public field that the constructor does not set, so it stays null until a caller assigns
        /// it.
        /// </summary>
        public EcConfigMasterSettings Properties;

        public uint CycleTimeUs { get; set; }
        /// <summary>
        /// Nullable and left null by the constructor, so a missing value stays distinguishable from
        /// zero.
        /// </summary>
        public uint? CycleFrequency { get; set; }

        public EcConfigDeviceDcSettings Dc { get; protected set; }
        public uint InitCmdsRetries { get; set; }

        /// <summary>
        /// Values are single bits that combine with OR, e.g. EWithProtocolHeaders | EWithVlanTag
        /// gives 0x3.
        /// </summary>
        [Flags]
        public enum EProcessImageLayout
        {
            EDefaultLayout = 0x0, // default layout with WC in new datagram, domain offsets from 0
            EWithProtocolHeaders = 0x1,

            EWithVlanTag = 0x2,

            ENoFrameAlignment = 0x4,

            EAlphabeticEniOrder = 0x8,

            ECompatibleToEniSpecV100 = 0x10,

            EBrdAlStatusLastCmd = 0x20,

            EDisableCommandSplitting = 0x40
        }
        public bool ByteAlignProcessImage { get; set; }
        public bool ProcessImageFrameAlign { get; set; }
        public EProcessImageLayout ProcessImageLayout { get; set; }
        public bool WordAlignEthercatDatagrams { get; set; }
        /// <summary>
        /// Returns true if any bit of the argument is set in ProcessImageLayout, e.g. layout 0x3
        /// with feature 0x2 gives 0x2 != 0, so true. Passing EDefaultLayout (0) always returns
        /// false.
        /// </summary>
        internal bool IsProcessImageLayoutFeatureSet(EProcessImageLayout feature)
        {
            return ((ProcessImageLayout & feature) != 0);
        }

        [Flags]
        public enum ECyclicFrameLayoutMode
        {
            EDefaultLayout = 0x0, // Compact layout, command splitting supported
            ESingleLogicalCommandPerFrame = 0x1 // Single command per frame, command splitting not supported
        }
        public ECyclicFrameLayoutMode CyclicFrameLayout { get; set; }

        public bool EtherTypeUdp { get; set; }
        public bool RemoveDcNopCommand { get; set; }
        public EcEniDevice.EProtocols DisabledProtocols { get; set; }

        [Flags]
        public enum EUpdateDependencyMode
        {
            EDefault = 0x0, // Take all dependencies into account
            ENoVerifications = 0x1, // No configuration verifications (e.g. Physical address, Foe Vfile Enable, etc.), no process data changes
            ENoProcessImage = 0x2 // Process data change detection is disabled. Note: This mode has a positive side effect: No process data changes and update will not be necessary
        }
        public EUpdateDependencyMode UpdateDependencyMode { get; set; }

        /// <summary>
        /// Same any-bit test as the layout helper; querying EDefault (0) always returns false.
        /// </summary>
        internal bool IsUpdateDependencyModeFeatureSet(EUpdateDependencyMode feature)
        {
            return ((UpdateDependencyMode & feature) != 0);
        }
        /// <summary>
        /// True when any bit of the given protocol value is present in DisabledProtocols.
        /// </summary>
        internal bool IsProtocolDisabled(EcEniDevice.EProtocols protocol)
        {
            return ((DisabledProtocols & protocol) != 0);
        }

        public List<EcConfigDeviceCyclicTask> CyclicTasks { get; set; }
        public List<EcConfigDeviceMasterSyncUnit> MasterSyncUnits { get; set; }
        public List<EcConfigDeviceSyncUnitPair> SyncUnitPairs { get; set; }
        /// <summary>
        /// Unlike the other lists, this one cannot be replaced from outside; callers can only
        /// change its contents.
        /// </summary>
        public List<EcConfigDeviceTraceVariable> TraceVariables { get; protected set; }


        #endregion //Public properties

        #region Public methods
        #endregion //Public methods
    }
}
