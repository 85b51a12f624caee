using SolsaVel.Common.Utility;
using System.Collections.Generic;
using SolsaVel.Network.DeviceBase;

namespace SolsaVel.Network.Structure
{
    /// <summary>
    /// Session-only flags for one editing session, wrapped in reference holders so several views
    /// can share and update the same value.
    /// </summary>
    public class TemporaryFile
    {
        public ReferenceBool IsStopPlc { get; set; } = new ReferenceBool { Value = false };

        public ReferenceInt AccessCode { get; set; } = new ReferenceInt();

        public Dictionary<ModuleBase, bool> ForceDeviceMap { get; set; } = new Dictionary<ModuleBase, bool>();

        // Read by the AH/AS download tabs (005, 006): true while a single task item runs on its own.
        public static bool IsSingleTaskItem { get; set; }
    }
}
