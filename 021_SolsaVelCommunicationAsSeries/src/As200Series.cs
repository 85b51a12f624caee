/*
 * Derives from As300Series and overrides the function-card scan so that it reads nothing from the
 * connector, only reports progress 45 and returns true.
 */
using SolsaVel.Common.Communication.Connector;
using System;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Communication.Protocol.AS;

namespace SolsaVel.Communication.AsSeries
{
    public sealed class As200Series : As300Series
    {
        internal As200Series(IConnector connector)
            : base(connector)
        {

        }

        protected override bool ScanFunctionCard(short slaveId, AsSeriesInfo asSeriesScanInfo, ReferenceBool isTaskCanceled, Action<int> progressNotify)
        {
            // The progress callback is optional, so a null one is skipped.
            if (progressNotify != null)
                 progressNotify(45);
            

            return true;
        }
    }
}
