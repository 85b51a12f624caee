using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.Definitions;
using PelreLin.DranoVel.Configuration.CommonModelQUAMEVIK.EnumData;
using PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK.Definitions;

using System.Linq;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.ModelQUAMEVIK
{
    /// <summary>
    /// Rules that decide whether a module may be added to a rack.
    /// </summary>
    public class CheckingRule : ICheckingRule
    {
        #region Private Property
        private readonly IRack mainRack;
        private readonly IRack extensionRack;
        #endregion

        #region Constructor
        public CheckingRule(IModuleSetting moduleSetting)
        {
            mainRack = moduleSetting.MainRack;
            extensionRack = moduleSetting.ExtensionRack;

            // The rule is subscribed only when both racks exist; the checks below read both racks
            // and assume neither is null.
            if (mainRack != null && extensionRack != null)
            {
                mainRack.AddModuleRuleResult += AllowAddModule;
                extensionRack.AddModuleRuleResult += AllowAddModule;
            }
        }
        #endregion

        #region Public Function
        /// <summary>
        /// Check whether the module interpolation is allowed.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <param name="rack">The rack.</param>
        /// <param name="index">The index.</param>
        /// <returns></returns>
        public CheckRuleInfo AllowAddModule(IModule module, IRack rack, int index)
        {
            CheckRuleInfo checkRule = CheckRuleInfo.VALID;

            // Common rules stop at the first failure and leave its code in checkRule; the slot
            // check runs only after all of them pass.
            if (CommonCheckRule(module, rack, index, ref checkRule) == false)
            {
                return checkRule;
            }

            // The slot limit is enforced only on the main rack; the extension rack gets just the
            // common rules.
            if (rack.RackType == DevRackType.MAINRACK)
            {
                MainRackCheckRule(module, ref checkRule);
                return checkRule;
            }

            return checkRule;
        }
        #endregion

        #region Private Function
        /// <summary>
        /// Check Common rule
        /// </summary>
        /// <param name="selectModule">ModuleInfo</param>
        /// <param name="rack">RackInfo</param>
        /// <param name="index">The index.</param>
        /// <param name="checkRule">EnumVarible</param>
        /// <returns>true if all common rules pass; otherwise, false.</returns>
        private bool CommonCheckRule(IModule selectModule, IRack rack, int index, ref CheckRuleInfo checkRule)
        {
            if (selectModule.ModuleType == ModuleType.POWER_MODULE)
            {
                // Only one power load monitor is allowed across both racks together, not one per
                // rack.
                if (mainRack.ModuleList.Any((IModule module) => module.ModuleType == ModuleType.POWER_MODULE) ||
                    extensionRack.ModuleList.Any((IModule module) => module.ModuleType == ModuleType.POWER_MODULE))
                {
                    checkRule = CheckRuleInfo.POWER_IS_ALREADY_EXIST;
                    return false;
                }
            }

            // check insert index is Allow.
            if (IsModuleNotInOrder(selectModule, rack, index))
            {
                checkRule = CheckRuleInfo.MODULE_IS_NOT_IN_ORDER;
                return false;
            }

            // The phase, power and axis checks apply only to power load monitors and servo drives;
            // every other type skips them. They run in this order, so the first failure decides
            // the reported result.
            if (selectModule.ModuleType == ModuleType.POWER_MODULE ||
                selectModule.ModuleType == ModuleType.SERVO_MODULE)
            {
                if (IsVoltagePhaseCover(selectModule))
                {
                    checkRule = CheckRuleInfo.VOLTAGE_CAN_NOT_COVER;
                    return false;
                }

                if (IsConsumptionOverPower(selectModule))
                {
                    checkRule = CheckRuleInfo.CONSUMPTION_IS_OVER_LIMIT;
                    return false;
                }

                if (IsTotalAxisOverCPUSupportAxis(selectModule))
                {
                    checkRule = CheckRuleInfo.TOTAL_AXIS_IS_OVER_LIMIT;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Main Rack Check rule
        /// </summary>
        /// <param name="module">ModuleInfo</param>
        /// <param name="checkRule">EnumVarible</param>
        /// <returns>bool</returns>
        private bool MainRackCheckRule(IModule module, ref CheckRuleInfo checkRule)
        {
            // The result is reset to Ok here, so a pass leaves Ok.
            checkRule = CheckRuleInfo.VALID;
            if (IsModuleSlotOverLimit(module))
            {
                checkRule = CheckRuleInfo.SLOT_IS_OVER_LIMIT;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Determines whether [is module slot over limit] [the specified select module].
        /// </summary>
        /// <param name="selectModule">The select module.</param>
        /// <returns><c>true</c> if [is module slot over limit] [the specified select module]; otherwise, <c>false</c>.</returns>
        private bool IsModuleSlotOverLimit(IModule selectModule)
        {
            // Uses the main rack's free slots regardless of which rack the module goes into, since
            // this is only called for the main rack. With MaxSlot 10 and 8 used, a module
            // occupying 3 slots fails.
            if ((mainRack.MaxSlot - mainRack.CurrentSlotUsage) < selectModule.SlotOccupy)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether [is voltage phase cover] [the specified select module].
        /// </summary>
        /// <param name="selectModule">The select module.</param>
        /// <returns><c>true</c> if [is voltage phase cover] [the specified select module]; otherwise, <c>false</c>.</returns>
        private bool IsVoltagePhaseCover(IModule selectModule)
        {
            if (selectModule.ModuleType == ModuleType.POWER_MODULE)
            {
                var mainPowers = mainRack.ModuleList.Where(module => module.ModuleType == ModuleType.SERVO_MODULE);
                var extensionPowers = extensionRack.ModuleList.Where(module => module.ModuleType == ModuleType.SERVO_MODULE);

                // A monitor must have a voltage phase at least as high as every servo drive
                // already placed in either rack; for example, a monitor with phase 1 is refused if
                // any drive has phase 3.
                if (mainPowers.Any(x => x.VoltPhase > selectModule.VoltPhase) ||
                    extensionPowers.Any(x => x.VoltPhase > selectModule.VoltPhase))
                {
                    return true;
                }
            }
            else if (selectModule.ModuleType == ModuleType.SERVO_MODULE)
            {
                // With no monitor anywhere, a servo drive has nothing to be compared with and
                // always passes the phase check.
                if (!mainRack.ModuleList.Any(module => module.ModuleType == ModuleType.POWER_MODULE))
                {
                    if (!extensionRack.ModuleList.Any(module => module.ModuleType == ModuleType.POWER_MODULE))
                    {
                        return false;
                    }
                }

                var mainModule = mainRack.ModuleList.FirstOrDefault(x => x.ModuleType == ModuleType.POWER_MODULE);
                if (mainModule != null)
                {
                    if (mainModule.VoltPhase < selectModule.VoltPhase)
                    {
                        return true;
                    }
                }

                var extensionModule = extensionRack.ModuleList.FirstOrDefault(x => x.ModuleType == ModuleType.POWER_MODULE);
                if (extensionModule != null)
                {
                    if (extensionModule.VoltPhase < selectModule.VoltPhase)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether [is consumption over power] [the specified select module].
        /// </summary>
        /// <param name="selectModule">The select module.</param>
        /// <returns><c>true</c> if [is consumption over power] [the specified select module]; otherwise, <c>false</c>.</returns>
        private bool IsConsumptionOverPower(IModule selectModule)
        {
            var mainModule = mainRack.ModuleList.Where(module => module.ModuleType == ModuleType.SERVO_MODULE);
            var extensionModule = extensionRack.ModuleList.Where(module => module.ModuleType == ModuleType.SERVO_MODULE);
            // Sums only servo drive consumption from both racks; the monitor's own
            // PowerComsumption is used as the capacity it can supply, not as a load. The sum is
            // unsigned and not checked for overflow.
            uint currentPower = 0;
            foreach (var module in mainModule)
            {
                currentPower += module.PowerComsumption;
            }

            foreach (var module in extensionModule)
            {
                currentPower += module.PowerComsumption;
            }

            if (selectModule.ModuleType == ModuleType.POWER_MODULE)
            {
                // A monitor is refused when the drives already placed need more than it provides,
                // e.g. drives of 40 and 70 give 110, so a monitor rated 100 fails.
                if (currentPower > selectModule.PowerComsumption)
                {
                    return true;
                }
            }
            else if (selectModule.ModuleType == ModuleType.SERVO_MODULE)
            {
                var mainPLM = mainRack.ModuleList.FirstOrDefault(module => module.ModuleType == ModuleType.POWER_MODULE);
                var extensionPLM = extensionRack.ModuleList.FirstOrDefault(module => module.ModuleType == ModuleType.POWER_MODULE);
                // The new drive is counted before comparing, e.g. 110 already placed plus 30 new
                // gives 140, which fails against a monitor rated 120.
                currentPower += selectModule.PowerComsumption;
                
                if (mainPLM != null)
                {
                    if (currentPower > mainPLM.PowerComsumption)
                    {
                        return true;
                    }
                }

                if (extensionPLM != null)
                {
                    if (currentPower > extensionPLM.PowerComsumption)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether [is total axis over cpu support axis] [the specified select module].
        /// </summary>
        /// <param name="selectModule">The select module.</param>
        /// <returns><c>true</c> if [is total axis over cpu support axis] [the specified select module]; otherwise, <c>false</c>.</returns>
        private bool IsTotalAxisOverCPUSupportAxis(IModule selectModule)
        {
            var cpu = mainRack.ModuleList.FirstOrDefault(module => module.ModuleType == ModuleType.CPU_MODULE);
            // Without a CPU on the main rack, or for a module that does not support axes, there is
            // no axis limit to enforce.
            if (cpu != null && selectModule.IsSupportAxis)
            {
                var mainModules = mainRack.ModuleList.Where(x => x.ModuleType == ModuleType.SERVO_MODULE);
                var extensionModule = extensionRack.ModuleList.Where(x => x.ModuleType == ModuleType.SERVO_MODULE);
                var currentAxisCount = 0;
                foreach (var module in mainModules)
                {
                    if (module.IsSupportAxis)
                    {
                        currentAxisCount += module.AxisCount;
                    }
                }

                foreach (var module in extensionModule)
                {
                    if (module.IsSupportAxis)
                    {
                        currentAxisCount += module.AxisCount;
                    }
                }

                // Only axes of existing servo drives that support axes are counted, plus the new
                // module; equal to the CPU's count still passes, e.g. 4 + 4 against 8 passes, 4 +
                // 5 fails.
                currentAxisCount += selectModule.AxisCount;
                if (currentAxisCount > cpu.AxisCount)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether the specified module is not in order.
        /// </summary>
        /// <param name="module">The module.</param>
        /// <param name="rack">The rack.</param>
        /// <param name="index">The index.</param>
        /// <returns><c>true</c> if the specified module is not in order; otherwise, <c>false</c>.</returns>
        private bool IsModuleNotInOrder(IModule module, IRack rack, int index)
        {
            // An index equal to the module count, i.e. appending at the end, is rejected, so a
            // module can only go at a position that is already filled. Index 0 of the main rack is
            // always rejected; only the extension rack may start at 0.
            if (index < 0 ||
                (rack.RackType == DevRackType.MAINRACK && index == 0) ||
                rack.ModuleList.Count <= index)
            {
                return true;
            }

            // On the main rack the index is at least 1 here, so leftModule is never null in that
            // branch; it is null only for extension index 0 until replaced below.
            IModule leftModule = index > 0 ? rack.ModuleList[index - 1] : null;
            if (rack.RackType == DevRackType.MAINRACK)
            {
                /// A PowerSupply or CPU after a dummy is allowed.
                if (leftModule.IsDummyModule &&
                    (module.ModuleType == ModuleType.PowerSupply ||
                    module.ModuleType == ModuleType.CPU_MODULE))
                {
                    return false;
                }
            }
            else if (rack.RackType == DevRackType.EXTENSIONRACK)
            {
                if (index == 0)
                {
                    // At index 0 of the extension rack the left neighbour is the last module of
                    // the main rack, so the order rules run across the two racks as one chain.
                    // This throws if the main rack is empty.
                    leftModule = mainRack.ModuleList[mainRack.ModuleList.Count - 1];
                }
            }

            return IsNotInOrder(leftModule, module);
        }

        /// <summary>
        /// Determines whether the specified left module is not in order.
        /// </summary>
        /// <param name="leftModule">The left module.</param>
        /// <param name="beAddModule">The be add module.</param>
        /// <returns><c>true</c> if the specified left module is not in order; otherwise, <c>false</c>.</returns>
        private bool IsNotInOrder(IModule leftModule, IModule beAddModule)
        {
            // Starts as "not in order": any module type without a case below, including PGSetting,
            // is always rejected by the order check.
            bool checkResult = true;
            switch (beAddModule.ModuleType)
            {
                case ModuleType.CPU_MODULE:
                    /// CPU insert function:
                    /// Left must be PowerSupply or Dummy Module.
                    if (leftModule.ModuleType == ModuleType.PowerSupply ||
                        leftModule.IsDummyModule)
                    {
                        checkResult = false;
                        break;
                    }

                    break;

                case ModuleType.PowerSupply:
                    /// PowerSupply insert function:
                    /// Left must be PowerSupply
                    if (leftModule.ModuleType == ModuleType.PowerSupply)
                    {
                        checkResult = false;
                        break;
                    }

                    break;

                case ModuleType.SERVO_MODULE:
                    /// ServoDrive insert function:
                    /// Left must be CPU or ServoDrive
                    if (leftModule.ModuleType == ModuleType.CPU_MODULE ||
                        leftModule.ModuleType == ModuleType.SERVO_MODULE)
                    {
                        checkResult = false;
                        break;
                    }

                    break;

                case ModuleType.IO_MODULE:
                    /// SIO insert function:
                    /// Left must be CPU or ServoDrive
                    if (leftModule.ModuleType == ModuleType.CPU_MODULE ||
                        leftModule.ModuleType == ModuleType.SERVO_MODULE)
                    {
                        checkResult = false;
                        break;
                    }

                    break;

                case ModuleType.POWER_MODULE:
                    /// PowerLoadMonitor insert function:
                    /// Left must be CPU, ServoDrive or SIO
                    if (leftModule.ModuleType == ModuleType.CPU_MODULE ||
                        leftModule.ModuleType == ModuleType.SERVO_MODULE ||
                        leftModule.ModuleType == ModuleType.IO_MODULE)
                    {
                        checkResult = false;
                        break;
                    }

                    break;
                case ModuleType.PGSetting:
                    break;
                default:
                    break;
            }

            return checkResult;
        }
        #endregion
    }
}
