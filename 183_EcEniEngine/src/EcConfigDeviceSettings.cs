#region Header

using System;
using System.Collections.Generic;

#endregion Header

namespace EcEniEngine
{
    /// <summary>Device configuration</summary>
    internal class EcConfigDeviceSettings
    {
        // Public Fields

        /// <summary>Engine properties</summary>
        public EcConfigMasterSettings Properties;

        /// <summary>Cycle period in microseconds</summary>
        public UInt32 CycleTimeUs { get; set; }

        /// <summary>Distributed clocks settings of this device</summary>
        public EcConfigDeviceDcSettings Dc { get; protected set; }

        /// <summary>Number of retries in case of a busy slave</summary>
        public UInt32 InitCmdsRetries { get; set; }

        /// <summary>Byte align of frame-wise process data image</summary>
        public bool ByteAlignProcessImage { get; set; }

        /// <summary>Set constant alignment of cyclic frames. Padding optimally at frame end, only-in-out filtering</summary>
        public bool ProcessImageFrameAlign { get; set; }

        /// <summary>Layout of process image</summary>
        public EProcessImageLayout ProcessImageLayout { get; set; }

        /// <summary>Word align EtherCAT datagrams</summary>
        public bool WordAlignEthercatDatagrams { get; set; }

        /// <summary>Layout mode of cyclic frame transfer</summary>
        public ECyclicFrameLayoutMode CyclicFrameLayout { get; set; }

        /// <summary>Trace variables for ESM Trace Feature.</summary>
        public List<EcConfigDeviceTraceVariable> TraceVariables { get; protected set; }

        /// <summary>Use standard EtherType 0x88A4 instead of 0x12Ah (default)</summary>
        public bool EtherTypeUdp { get; set; }

        /// <summary>If set no intermediate DC servic communication will be applied.</summary>
        public bool RemoveDcNopCommand { get; set; }

        /// <summary>Cyclic tasks that process blocks of FMMUs.</summary>
        public List<EcConfigDeviceCyclicTask> CyclicTasks { get; set; }

        /// <summary>List of master sync units</summary>
        public List<EcConfigDeviceMasterSyncUnit> MasterSyncUnits { get; set; }

        /// <summary>List of MSU task pairs</summary>
        public List<EcConfigDeviceSyncUnitPair> SyncUnitPairs { get; set; }

        /// <summary>Set how EC-Engineer handles slave dependencies on base of configuration changes</summary>
        public EUpdateDependencyMode UpdateDependencyMode { get; set; }

        /// <summary>Check if a feature of ProcessImageLayout is set.</summary>
        /// <param name="feature">Feature to check</param>
		/// <returns>True if feature is set otherwise false.</returns>
        internal Boolean IsProcessImageLayoutFeatureSet(EProcessImageLayout feature)
        {
            // This is true if any bit of feature is set. Asking for EDefaultLayout (0) always
            // returns false, so test the default as ProcessImageLayout == EDefaultLayout.
            return ((ProcessImageLayout & feature) != 0);
        }

        /// <summary>Check if an UpdateDependencyMode feature is set.</summary>
        /// <param name="feature">Feature to check</param>
        /// <returns>True if feature is set otherwise false.</returns>
        internal Boolean IsUpdateDependencyModeFeatureSet(EUpdateDependencyMode feature)
        {
            // Same any-bit test. EDefault (0) can never report as set.
            return ((UpdateDependencyMode & feature) != 0);
        }

        /// <summary>Flags defining the procsess data layout.</summary>
        [Flags]
        public enum EProcessImageLayout
        {
            /// <summary>standard layout.</summary>
            EDefaultLayout = 0,
            /// <summary>Add protocol headers (Ethernet + EtherCAT) to process image and bit offsets.</summary>
            EWithProtocolHeaders = 1,
            /// <summary>Add VLAN tag to process image and bit offsets.</summary>
            EWithVlanTag = 2,
            /// <summary>When no protocol headers and no VLAN tag is contained in process image, WKC shall not appear immediately after the data of the previous command.</summary>
            ENoFrameAlignment = 4,
            /// <summary>Slave devices shall be ordered alphabetically in the process image (version 3 and newer)</summary>
            EAlphabeticEniOrder = 8,
            /// <summary>Slave devices in ENI order (not optimized for cycle time) (version 1)</summary>
            ECompatibleToEniSpecV100 = 16,
            /// <summary>Place a BRD AL status check command after all fixmapped slaves</summary>
            EBrdAlStatusLastCmd = 32,
            /// <summary>Disable command splitting</summary>
            EDisableCommandSplitting = 64,
        };

        /// <summary>Flags defining the dependency update mode.</summary>
        [Flags]
        public enum EUpdateDependencyMode
        {
            /// <summary>Default flags.</summary>
            EDefault,
            /// <summary>Skip all verifications and just add missing ESI entries</summary>
            ENoVerifications = 1,
            /// <summary>Eliminate mbox init cmds from process image to allow JoinUp</summary>
            ENoProcessImage = 2,
        };

        /// <summary>Mode for the sequence in which LRW / LWR / LRD / BWR etc. are built into one EC Frame (fewer programs use this mode)
        /// For special readouts/procedures. E.g. internal ESM bus diagnosis using TpCopyLink requires common initial BRD's.</summary>
        [Flags]
        public enum ECyclicFrameLayoutMode
        {
            /// <summary>Default layout.</summary>
            EDefaultLayout,
            /// <summary>Every cyclic process data cmd goes into it own cyclic frame i.e. cannot be merged anymore.</summary>
            ESingleLogicalCommandPerFrame = 1,
        };

        /// <summary>Constructor</summary>
        public EcConfigDeviceSettings()
        {
            // Defaults: a 1000 us cycle, 3 retries and word-aligned datagrams. All lists start
            // empty, not null.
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
    }
}
