/*
 * Computes width and current figures for modules and racks from each module's device description
 * product information, and checks them against rack limits. GetModuleStatistics turns one hardware
 * configuration into a ModuleStatistics, using TryGetPowerSupplyCurrent to decide between supply
 * and consumer and collecting function card currents. GetRackStatistics and GetAHRackStatistics
 * fetch a rack's modules from the stored node info and fold those results into a RackStatistics,
 * which the static overload and over-supply checks then compare against the fixed limit or the
 * supply current.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Logger;
using SolsaVel.Define.Enum;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace SolsaVel.Network.Operator
{
    public class NodeOperatorStatistics
    {
        #region Constants

        /// <summary>
        /// Limit compared against a rack's summed InternalCurrent; a total exactly equal to it is
        /// not an overload.
        /// </summary>
        public static readonly uint AS_MAX_INTERNAL_CURRENT_CONSUMPTION = 2000;

        #endregion Constants

        #region variables

        /// <summary>
        /// Supplies the modules of a rack by id and is set once in the constructor;
        /// GetAHRackStatistics also needs it to be a NodeInfo_AH.
        /// </summary>
        private protected readonly NodeInfoBase _nodeInfo;

        #endregion variables

        #region Constructor

        internal NodeOperatorStatistics(NodeInfoBase nodeInfo)
        {
            _nodeInfo = nodeInfo;
        }

        #endregion Constructor

        #region Method

        /// <summary>
        /// Returns false for anything that is not an EtherNetIP_PowerSupply module. For a supply, a
        /// blank or whitespace CurrentConsumption yields true with 0; otherwise the result is
        /// whether the text parses as a uint. Text such as "1.5" or "-3" gives false, so
        /// GetModuleStatistics then treats the supply as a consumer.
        /// </summary>
        public static bool TryGetPowerSupplyCurrent(HardwareConfiguration hardwareConfiguration, out uint powerCurrent)
        {
            powerCurrent = 0;

            if (hardwareConfiguration.ProductInfo.DetailModuleType != DetailModuleType.EtherNetIP_PowerSupply)
            {
                return false;
            }

            IProductInformation productInfo = hardwareConfiguration.DdfInfo.Product.ProductInformation;

            if (string.IsNullOrWhiteSpace(productInfo.CurrentConsumption))
            {
                return true;
            }

            return uint.TryParse(productInfo.CurrentConsumption ?? "0", out powerCurrent);
        }

        /// <summary>
        /// Only the internal total is checked; ExternalCurrent and the supply current play no part.
        /// </summary>
        public static bool IsAsSeriesPowerConsumptionOverload(RackStatistics rackStatistics)
        {
            return rackStatistics.InternalCurrent > AS_MAX_INTERNAL_CURRENT_CONSUMPTION;
        }

        /// <summary>
        /// False when the rack has no supply module (PowerSupplyCurrent null); otherwise true when
        /// internal consumption exceeds the supply total, e.g. 1800 against 1500.
        /// </summary>
        public static bool IsAsSeriesPowerConsumptionOverSupply(RackStatistics rackStatistics)
        {
            return rackStatistics.PowerSupplyCurrent is not null && rackStatistics.InternalCurrent > rackStatistics.PowerSupplyCurrent;
        }

        /// <summary>
        /// True only when the rack holds a module whose ProdType is "AS-PS02A" and three or more
        /// modules whose ProdFuncName equals EtherNetIP_AIO; two such modules give false.
        /// </summary>
        public static bool AsSeriesMainRackWithMoreThanTwoAioWhileAttachedAS_PS02A(NodeOperator nodeOperator, Guid rackId)
        {
            List<ModuleBase> allModulebaseInRack = nodeOperator.GetAllModuleBasesInRack(rackId);

            bool containsPS02A = false;
            int aioCount = 0;

            foreach (ModuleBase module in allModulebaseInRack)
            {
                // Modules without a hardware configuration have no product information and are
                // left out of both counts.
                if (module.FieldBus.HardwareConfiguration is null)
                {
                    continue;
                }

                IProductInformation productInfo = module.FieldBus.HardwareConfiguration.DdfInfo.Product.ProductInformation;
                if (productInfo?.ProdType == "AS-PS02A")
                {
                    containsPS02A = true;
                }
                else if (productInfo?.ProdFuncName == DetailModuleType.EtherNetIP_AIO)
                {
                    aioCount++;
                }
            }

            return containsPS02A && aioCount > 2;
        }

        /// <summary>
        /// Returns null for a null configuration. Otherwise exactly one of Supply or Consumption is
        /// set, depending on TryGetPowerSupplyCurrent, and FunctionCardConsumption gets one entry
        /// per function card slot.
        /// </summary>
        public static ModuleStatistics GetModuleStatistics(HardwareConfiguration hardwareConfiguration, bool isGroupMaster)
        {
            if (hardwareConfiguration is null)
            {
                return null;
            }

            ModuleStatistics moduleStatistics = new ModuleStatistics();

            IProductInformation productInfo = hardwareConfiguration.DdfInfo.Product.ProductInformation;

            // An unparsable width leaves Width at 0, which adds nothing to a rack's total.
            if (float.TryParse(productInfo.ProdWidth, out float width))
            {
                moduleStatistics.Width = width;
            }

            if (TryGetPowerSupplyCurrent(hardwareConfiguration, out uint powerCurrent))
            {
                moduleStatistics.Supply = new ModuleStatistics.PowerSupply { Current = powerCurrent };
            }
            else
            {
                moduleStatistics.Consumption = new ModuleStatistics.PowerConsumption();

                if (uint.TryParse(productInfo.CurrentConsumption, out uint powerConsumption))
                {
                    moduleStatistics.Consumption.InternalCurrent = powerConsumption;
                }
                else
                {
                    // Missing or unparsable ratings count as 0 instead of failing the whole
                    // module; only a debug log records it.
                    moduleStatistics.Consumption.InternalCurrent = 0;
                    Log.Write(Level.Debug, "Cannot parse productInfo.CurrentConsumption");
                }

                if (uint.TryParse(productInfo.ExtCurrentConsumption, out powerConsumption))
                {
                    moduleStatistics.Consumption.ExternalCurrent = powerConsumption;
                }
                else
                {
                    moduleStatistics.Consumption.ExternalCurrent = 0;
                    Log.Write(Level.Debug, "Cannot parse productInfo.ExtCurrentConsumption");
                }
            }

            // Only configurations that implement IFunctionCardBehavior have slots; for the rest
            // this is null and FunctionCardConsumption stays empty.
            IEnumerable<FunctionCardSlot> functionCardSlots = (hardwareConfiguration as IFunctionCardBehavior)?.FunctionCardBox.FunctionCardSlotList;

            if (functionCardSlots is not null)
            {
                IOrderedEnumerable<FunctionCardSlot> sortedFunctionCardSlots = functionCardSlots.OrderBy(x => x.PhysicalPortId);

                foreach (FunctionCardSlot functionCardSlot in sortedFunctionCardSlots)
                {
                    // An entry is added for every slot, even one without DdfInfo or product
                    // information, whose currents then stay 0, so list positions follow
                    // PhysicalPortId order.
                    ModuleStatistics.PowerConsumption powerConsumption = new ModuleStatistics.PowerConsumption();
                    moduleStatistics.FunctionCardConsumption.Add(powerConsumption);

                    if (functionCardSlot.HardwareConfigurationWithoutFwValue.DdfInfo is not null)
                    {
                        IProductInformation funcProductInfo = functionCardSlot.HardwareConfigurationWithoutFwValue.DdfInfo.Product.ProductInformation;
                        if (funcProductInfo is not null)
                        {
                            if (uint.TryParse(funcProductInfo.CurrentConsumption, out uint functionCardPowerConsumption))
                            {
                                powerConsumption.InternalCurrent = functionCardPowerConsumption;
                            }

                            if (uint.TryParse(funcProductInfo.ExtCurrentConsumption, out functionCardPowerConsumption))
                            {
                                powerConsumption.ExternalCurrent = functionCardPowerConsumption;
                            }
                        }
                    }
                }

                // For an As300Series configuration, or an As00Scm one on a group-master module,
                // fewer than two slots get a null placed at index 0: one slot becomes [null, card]
                // and none becomes [null]. The rack totals skip null entries, so the sums are
                // unchanged.
                if (IsAs300CPU(hardwareConfiguration) || IsAsRtu(hardwareConfiguration, isGroupMaster))
                {
                    if (sortedFunctionCardSlots.Count() < 2)
                    {
                        moduleStatistics.FunctionCardConsumption.Insert(0, null);
                    }
                }
            }

            return moduleStatistics;
        }

        /// <summary>
        /// Sums module widths, all module and function card currents, and the currents of every
        /// supply module in the rack; supplies of 1000 and 1500 give 2500. PowerSupplyCurrent stays
        /// null if no supply module is found, which makes IsAsSeriesPowerConsumptionOverSupply
        /// return false.
        /// </summary>
        public virtual RackStatistics GetRackStatistics(Guid rackId)
        {
            IEnumerable<ModuleBase> modulesInRack = _nodeInfo.GetAllModulebaseByRackId(rackId);
            float totalWidth = 0;
            float totalInternalCurrent = 0;
            float totalExternalCurrent = 0;
            float? totalPowerSupplyCurrent = null;

            foreach (ModuleBase module in modulesInRack)
            {
                if (module is null)
                {
                    continue;
                }

                ModuleStatistics moduleStatistics = GetModuleStatistics(module.FieldBus.HardwareConfiguration, module.IsGroupMaster);

                if (moduleStatistics is not null)
                {
                    totalWidth += moduleStatistics.Width;

                    if (moduleStatistics.Supply is not null)
                    {
                        if (totalPowerSupplyCurrent is null)
                        {
                            totalPowerSupplyCurrent = moduleStatistics.Supply.Current;
                        }
                        else
                        {
                            totalPowerSupplyCurrent += moduleStatistics.Supply.Current;
                        }
                    }

                    if (moduleStatistics.Consumption is not null)
                    {
                        totalInternalCurrent += moduleStatistics.Consumption.InternalCurrent;
                        totalExternalCurrent += moduleStatistics.Consumption.ExternalCurrent;
                    }

                    // Function card currents are added even for supply modules, since this list is
                    // filled independently of Supply or Consumption.
                    foreach (ModuleStatistics.PowerConsumption powerConsumption in moduleStatistics.FunctionCardConsumption)
                    {
                        if (powerConsumption is not null)
                        {
                            totalInternalCurrent += powerConsumption.InternalCurrent;
                            totalExternalCurrent += powerConsumption.ExternalCurrent;
                        }
                    }
                }
            }

            return new RackStatistics(totalWidth, totalInternalCurrent, totalExternalCurrent, totalPowerSupplyCurrent);
        }

        /// <summary>
        /// Returns null unless the node info is a NodeInfo_AH. Width comes from the rack entity's
        /// own ProdWidth rather than from its modules. The supply figure is the largest single
        /// supply rather than a sum (1000 and 1500 give 1500), and function card currents are not
        /// included.
        /// </summary>
        public RackStatistics GetAHRackStatistics(Guid rackId)
        {
            if (_nodeInfo is not NodeInfo_AH nodeInfoAH)
            {
                return null;
            }

            IEnumerable<ModuleBase> modulesInRack = _nodeInfo.GetAllModulebaseByRackId(rackId);
            float totalInternalCurrent = 0;
            float totalExternalCurrent = 0;
            float? totalPowerSupplyCurrent = null;

            float.TryParse(nodeInfoAH.GetEntityRackByRackId(rackId).DdfInfo.Product.ProductInformation.ProdWidth, out float totalWidth);

            foreach (ModuleBase module in modulesInRack)
            {
                if (module is null)
                {
                    continue;
                }

                ModuleStatistics moduleStatistics = GetModuleStatistics(module.FieldBus.HardwareConfiguration, module.IsGroupMaster);

                if (moduleStatistics is not null)
                {
                    if (moduleStatistics.Supply is not null)
                    {
                        if (totalPowerSupplyCurrent is null || moduleStatistics.Supply.Current > totalPowerSupplyCurrent)
                        {
                            totalPowerSupplyCurrent = moduleStatistics.Supply.Current;
                        }
                    }

                    if (moduleStatistics.Consumption is not null)
                    {
                        totalInternalCurrent += moduleStatistics.Consumption.InternalCurrent;
                        totalExternalCurrent += moduleStatistics.Consumption.ExternalCurrent;
                    }
                }
            }

            return new RackStatistics(totalWidth, totalInternalCurrent, totalExternalCurrent, totalPowerSupplyCurrent);
        }

        /// <summary>
        /// True only for an As00Scm configuration on a module that is group master.
        /// </summary>
        private static bool IsAsRtu(HardwareConfiguration hardwareConfiguration, bool isGroupMaster)
        {
            return hardwareConfiguration is As00Scm && isGroupMaster;
        }

        private static bool IsAs300CPU(HardwareConfiguration hardwareConfiguration)
        {
            return hardwareConfiguration is As300Series;
        }

        #endregion Method

        #region Class

        /// <summary>
        /// Per-module result of GetModuleStatistics; a supply module has Supply set and Consumption
        /// null, and any other module the reverse.
        /// </summary>
        public class ModuleStatistics
        {
            #region Class
            public class PowerConsumption
            {
                public float InternalCurrent { get; set; }
                public float ExternalCurrent { get; set; }
            }

            public class PowerSupply
            {
                public float Current { get; set; }
            }
            #endregion Class

            public ModuleStatistics()
            {
                FunctionCardConsumption = new List<PowerConsumption>();
            }

            public float Width { get; set; }

            public PowerConsumption Consumption { get; set; }

            public PowerSupply Supply { get; set; }

            /// <summary>
            /// Created in the constructor and never replaced; ordered by physical port, and may
            /// hold a null first entry.
            /// </summary>
            public readonly List<PowerConsumption> FunctionCardConsumption;
        }

        public class RackStatistics
        {
            public RackStatistics(float totalWidth, float internalCurrent, float externalCurrent, float? powerSupplyCurrent)
            {
                TotalWidth = totalWidth;
                InternalCurrent = internalCurrent;
                ExternalCurrent = externalCurrent;
                PowerSupplyCurrent = powerSupplyCurrent;
            }

            public float TotalWidth { get; set; }

            public float InternalCurrent { get; set; }

            public float ExternalCurrent { get; set; }

            public float? PowerSupplyCurrent { get; set; }
        }

        #endregion Class
    }
}
