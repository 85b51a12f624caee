/*
 * Computes current and width statistics for one rack of an AH node: it walks the rack's modules,
 * asks the base class for each module's statistics, keeps the largest supply current and sums
 * internal and external consumption. Node infos of any other kind yield zero width and currents
 * with no supply.
 */
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using System;

namespace SolsaVel.Network.Operator
{
    public sealed class NodeOperatorStatisticsAH : NodeOperatorStatistics
    {
        #region Constructor and Destructor Area

        internal NodeOperatorStatisticsAH(NodeInfoBase nodeInfo)
            : base(nodeInfo)
        {
        }

        #endregion

        #region Method Area

        public override RackStatistics GetRackStatistics(Guid rackId)
        {
            if (_nodeInfo is NodeInfo_AH AH)
            {
                var moduleBases = _nodeInfo.GetAllModulebaseByRackId(rackId);
                float internalCurrent = 0;
                float externalCurrent = 0;
                float? supplyCurrent = null;
                // If ProdWidth does not parse as a float, prodWidth is 0 and the rack reports
                // width 0.
                bool TryProdWidth = float.TryParse(AH.GetEntityRackByRackId(rackId).DdfInfo.Product.ProductInformation.ProdWidth, out float prodWidth);
                foreach (var moduleBase in moduleBases)
                {
                    if (moduleBase == null)
                        continue;
                    var module = GetModuleStatistics(moduleBase.FieldBus.HardwareConfiguration, moduleBase.IsGroupMaster);
                    // Modules without statistics add nothing to either total.
                    if (module == null)
                        continue;
                    if (module.Supply != null)
                    {
                        // Only the largest supply is kept, so supplies of 2.0 and 3.5 give 3.5; it
                        // stays null when no module supplies.
                        if (supplyCurrent == null || module.Supply.Current > supplyCurrent.Value)
                            supplyCurrent = module.Supply.Current;
                    }
                    if (module.Consumption != null)
                    {
                        // Consumption adds up across modules, so 1.5 and 2.0 give 3.5.
                        internalCurrent += module.Consumption.InternalCurrent;
                        externalCurrent += module.Consumption.ExternalCurrent;
                    }
                }
                return new RackStatistics(prodWidth, internalCurrent, externalCurrent, supplyCurrent);
            }
            else
                return new RackStatistics(0, 0, 0, null);
        }
        #endregion
    }
}
