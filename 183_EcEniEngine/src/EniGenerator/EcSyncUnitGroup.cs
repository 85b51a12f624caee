using System;
using System.Collections.Generic;
using System.Linq;

namespace EcEniEngine.EniGenerator
{
    internal class EcSyncUnitGroup
    {
        /// <summary>
        /// The group configuration instance.
        /// </summary>
        public EcConfigSlaveGroupSettings GroupSettings { get; set; }

        /// <summary>
        /// The group number.
        /// </summary>
        public uint GroupNo { get; set; }

        public List<EcConfigSlave> Slaves
        {
            // Distinct removes duplicates because one slave can bring several sync units into the
            // group.
            get { return EsiSyncUnits.Select(su => su.InformationSlave.Configuration).Distinct().ToList(); }
        }

        public List<EcInfoSyncUnit> EsiSyncUnits { get; set; }

        public List<EcDependencySyncUnitPair> SyncUnitPairs { get; set; }

        /// <summary>
        /// Calculated offset pinning (If an output pairing is defined, this value can be determined) 
        /// </summary>
        /// <param name="type">input or output offset</param>
        /// <returns></returns>
        public uint? GetPinnedOffset(EcPdoType type)
        {
            // Only input or output types are valid; any other type gives null.
            if (DraneZa.Logger.InternalError.AssertArgument(
                type == EcPdoType.EInput || type == EcPdoType.EOutput,
                "GetPinnedOffset: type not EInput or EOutput"))
                return null;
            if (DraneZa.Logger.InternalError.Assert(
                SyncUnitPairs != null,
                "GetPinnedOffset: SyncUnitPairs is null"))
                    return null;

            // Description for alignment pairs:
            // If Su1 has a type output,
            // Su2 must have a type output, too.
            EcDependencySyncUnitPair suPair = SyncUnitPairs.FirstOrDefault(suPair2 => suPair2 != null && suPair2.Su1 != null && suPair2.Su1.Type == type);
            // Returns the offset of the first pair whose Su1 matches the type, or null when there
            // is none.
            return suPair != null ? suPair.Offset : null;
        }
    }
}
