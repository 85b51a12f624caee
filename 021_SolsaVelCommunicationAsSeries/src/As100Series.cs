/*
 * Derives from As300Series and replaces its function-card scan step with one that inspects nothing
 * and always returns true.
 */
using SolsaVel.Common.Communication.Connector;
using SolsaVel.Common.Communication.Protocol.AS;
using SolsaVel.Common.Utility;
using System;

namespace SolsaVel.Communication.AsSeries
{
    public sealed class As100Series : As300Series
    {
        internal As100Series(IConnector connector)
            : base(connector)
        {
        }

        #region Overrides

        protected override bool ScanFunctionCard(
            short slaveId,
            AsSeriesInfo asSeriesScanInfo,
            ReferenceBool isTaskCanceled,
            Action<int> progressNotify)
        {
            // A null callback is skipped. Otherwise it receives a fixed 45, and isTaskCanceled,
            // slaveId and the scan info go unread.
            if (progressNotify != null)
            {
                progressNotify(45);
            }

            return true;
        }

        #endregion
    }
}
