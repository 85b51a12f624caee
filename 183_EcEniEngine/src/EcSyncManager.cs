using System;

namespace EcEniEngine
{
    /// <summary>
    /// Different SyncManager types.
    /// </summary>
    public enum EcSyncManagerType
    {
        /// <summary>
        /// The numeric values are fixed and should be kept when adding members.
        /// </summary>
        EUndefined = 0,
        EMboxOut = 1,
        EMboxIn = 2,
        EOutputs = 3,
        EInputs = 4
    }

    /// <summary>
    /// Help class for dealing with sync manager types.
    /// </summary>
    internal static class EcSyncManagerTypeHelper
    {
        /// <summary>
        /// Convert from an Enumeration to a <see cref="String"/> value.
        /// </summary>
        public static String GetName(this EcSyncManagerType input)
        {
            // The names match the member names, so values outside the enum fall back to
            // EUndefined.
            switch (input)
            {
                case EcSyncManagerType.EMboxOut: return "EMboxOut";
                case EcSyncManagerType.EMboxIn: return "EMboxIn";
                case EcSyncManagerType.EOutputs: return "EOutputs";
                case EcSyncManagerType.EInputs: return "EInputs";
                default: return "EUndefined";
            }
        }
    }
}
