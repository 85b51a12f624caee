/*
 * Collects ESI sync units and their sync unit pairs under one group number. Slaves is recomputed
 * on every access from the sync units' owning configurations, without duplicates. GetPinnedOffset
 * returns the Offset of the first pair whose Su1 has the requested type, or null when none
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DraneZa;

namespace EcEniEngine
{
    internal class EcSyncUnitGroup
    {
        public EcConfigSlaveGroupSettings   GroupSettings  { get; set; }
        public uint                         GroupNo        { get; set; }  
        
        public List<EcConfigSlave> Slaves 
        {
            get
            {
                return EsiSyncUnits.Select(su => su.InformationSlave.Configuration).Distinct().ToList();
            }
        }
 
        public List<EcInfoSyncUnit>         EsiSyncUnits   { get; set; }
        public List<EcDependencySyncUnitPair> SyncUnitPairs { get; set; }        

        public uint? GetPinnedOffset(EcPdoType type)
        {
            // An argument other than input or output, or a null pair list, gives null when the
            // assertion helper returns true.
            if(DraneZa.Logger.InternalError.AssertArgument(type == EcPdoType.EInput || type == EcPdoType.EOutput, "GetPinnedOffset: type not EInput or EOutput"))
                return null;
            if(DraneZa.Logger.InternalError.Assert(SyncUnitPairs != null, "GetPinnedOffset: SyncUnitPairs is null"))
                return null;

            var syncUnitPair = SyncUnitPairs.FirstOrDefault(suPair => suPair != null && suPair.Su1 != null && suPair.Su1.Type == type);
            if(syncUnitPair == null)
                return null;

            return syncUnitPair.Offset;
        }

    }
}
