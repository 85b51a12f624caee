/*
 * Decides whether a module may be added to, or swapped into, the main rack of a DVP-series
 * controller, and reports why not. Each entry method builds a list of rule results, and each rule
 * returns its own CheckRuleResult whose IsPassCheck starts true. The entry method then walks that
 * list in order and acts on the first blocking failure. Every check reads the same rack list,
 * which the constructor takes from the module setting manager. The register-allocation check is
 * skipped while the rack list is scanning or migrating.
 */
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Model
{
    public partial class ModuleCheckRule_DVP : IModuleCheckRule, IDisposable
    {


        /// <summary>
        /// Product series names compared with the new module's ProdSeries to pick the digital I/O
        /// point limit. EV3 and EX3 share the 288 limit, SV3 and SX3 share the 512 limit, and any
        /// other series gets no point check.
        /// </summary>
        readonly string ProductType_DVP_EV3 = "DVP-EV3";
        readonly string ProductType_DVP_EX3 = "DVP-EX3";
        readonly string ProductType_DVP_SX3 = "DVP-SX3";

        readonly string ProductType_DVP_SV3 = "DVP-SV3";

        /// <summary>
        /// Recomputed from the language manager on each read, so the dialog heading follows the
        /// current UI language. It ends in a line break, and callers add one more before the rule
        /// message.
        /// </summary>
        private string title => UIFrameworkManager.LanguageManager.GetString("HWC_HWconfig") + ": " + UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_CHECKING_RULE") + "\r\n";

        private IModuleSettingManager moduleSettingManager;

        /// <summary>
        /// Captured once in the constructor, so the rules work on this list even if the manager's
        /// VirtualRackList is replaced later.
        /// </summary>
        private VirtualRackList virtualRackList;
        /// <summary>
        /// Shared helper that sends every rule message to the error list and, when the caller asks
        /// for it, to a message box.
        /// </summary>
        HWMsg HWMsg = new HWMsg();

        //檢查規則加入的變數

        const int MAX_LEFT_AMOUNT_IN_MAIN_RACK = 8; // 機架左側最大數量
        /// <summary>
        /// A rule fails when the count is already at or above a limit, before the new module is
        /// added. A limit of 8 therefore allows at most 8 such modules.
        /// </summary>
        const int MAX_RIGHT_AMOUNT_NON_DIO_IN_MAIN_RACK = 8; // 機架右側非IO最大數量
        /// <summary>
        /// Total digital I/O points allowed on the main rack, counting the main device's own
        /// points. The check fails only when the total after adding is strictly greater than the
        /// limit.
        /// </summary>
        const int MAX_DIGITAL_IO_POINTS_AMOUNT_E_Series = 288; //機架最大數位IO點數 EV/EX系列
        const int MAX_DIGITAL_IO_POINTS_AMOUNT_S_Series = 512; //機架最大數位IO點數 SV/SX系列
        #region 預設生成中介

        /// <summary>
        /// The manager must already expose its VirtualRackList here, because it is read once and
        /// stored. The constructor ends by calling InitEvent.
        /// </summary>
        public ModuleCheckRule_DVP(IModuleSettingManager moduleMgr)
        {
            this.moduleSettingManager = moduleMgr;
            this.virtualRackList = this.moduleSettingManager.VirtualRackList;
            InitEvent();
        }
        #endregion

        #region 檢查規則
        /// <summary>
        /// Runs the right-side rules for an add (BeSelectedModule null) or for a replace
        /// (BeSelectedModule is the module being swapped out). Returns false as soon as a
        /// non-special rule fails.
        /// </summary>
        public bool RetEvent_GetIsAllowToAddModule(IVirtualRack selectRack, IControllerModuleBase chkModule, int slotIndex, bool hideMsgToErrorList, IControllerModuleBase BeSelectedModule)
        {
            bool retCanAdd = true;
            ObservableCollection<CheckRuleResult> ruleResults = new ObservableCollection<CheckRuleResult>();

            // The rules run in a fixed order: correct side, right-side module count, digital I/O
            // points, then optionally register allocation. The order decides which failure message
            // the user sees, because the loop below stops at the first blocking failure.
            ruleResults.Add(Rule_AddRightSideModule(chkModule));
            ruleResults.Add(Rule_MaxRightModule(virtualRackList, chkModule, BeSelectedModule));
            ruleResults.Add(Rule_MaxDigitalModuleIOPoint(virtualRackList, chkModule, BeSelectedModule));

            // Register allocation is checked only when the rack list is not scanning and not
            // migrating, and when the table view is not known to be hidden. A null manager, null
            // rack list or null CpuHWinfo counts as "not scanning" and "not hidden", so the check
            // still runs.
            if (this.moduleSettingManager?.VirtualRackList?.IsScan != true && this.moduleSettingManager?.VirtualRackList?.IsMigrating != true && this.moduleSettingManager?.CpuHWinfo?.IsTableViewVisible != false)
            {
                ruleResults.Add(Rule_RegisterAllocatedOfModule(selectRack, chkModule, slotIndex, BeSelectedModule));
            }

            // Special-module failures are logged to the error list as warnings and do not block.
            // The first failure of any other kind sets the result to false and ends the loop, so
            // later failures are not reported.
            foreach (CheckRuleResult ruleRlt in ruleResults) {
                if (ruleRlt.CheckItem == CHECK_RULE_ITEM.CHECK_SPECIAL_MODULE && ruleRlt?.IsPassCheck == false)
                {
                    HWMsg.MessageToErrorList(ErrorListItemType.Warning, ruleRlt.ErrorMessage, UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_CHECKING_RULE") + " - " + moduleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                }
                else if (!ruleRlt.IsPassCheck) {
                    retCanAdd = false;
                    // When the flag is true, the failure goes only to the error list. Otherwise it
                    // is logged and also shown in a modal warning dialog.
                    if (hideMsgToErrorList)
                    {
                        HWMsg.MessageToErrorList(ErrorListItemType.Warning, ruleRlt.ErrorMessage, UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_CHECKING_RULE") + " - " + moduleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                        break;
                    }
                    HWMsg.MessageToErrorList(ErrorListItemType.Warning, ruleRlt.ErrorMessage, UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_CHECKING_RULE") + " - " + moduleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                    // Dialog text is the title, an empty line, then the rule's own message.
                    string msg = title + "\r\n" + ruleRlt.ErrorMessage;
                    HWMsg.MessageBox(msg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), MessageBoxImage.Warning);
                    break;
                }
            }
            return retCanAdd;
        }

        /// <summary>
        /// Left-side version of the add/replace check. It runs the side rule, the left-side module
        /// count rule and, unless scanning or migrating, the register-allocation rule. Unlike the
        /// right-side path, this path does not consider table-view visibility or digital I/O
        /// points.
        /// </summary>
        public bool RetEvent_GetIsAllowToAddLeftModule(IVirtualRack selectRack, IControllerModuleBase chkModule, int slotIndex, bool hideMsgToErrorList, IControllerModuleBase BeSelectedModule)
        {
            bool retCanAdd = true;

            // 條件一：檢查新增左側模組可行性
            ObservableCollection<CheckRuleResult> ruleResults = new ObservableCollection<CheckRuleResult>();

            ruleResults.Add(Rule_AddLeftSideModule(chkModule));
            ruleResults.Add(Rule_MaxLeftModule(virtualRackList, chkModule, BeSelectedModule));

            //如果不是Scan、Migration則檢查
            if (this.moduleSettingManager?.VirtualRackList?.IsScan != true && this.moduleSettingManager?.VirtualRackList?.IsMigrating != true)
            {
                ruleResults.Add(Rule_RegisterAllocatedOfModule(selectRack, chkModule, slotIndex, BeSelectedModule));
            }


            foreach (CheckRuleResult ruleRlt in ruleResults)
            {
                if (ruleRlt.CheckItem == CHECK_RULE_ITEM.CHECK_SPECIAL_MODULE && ruleRlt?.IsPassCheck == false)
                {
                    HWMsg.MessageToErrorList(ErrorListItemType.Warning, ruleRlt.ErrorMessage, UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_CHECKING_RULE") + " - " + moduleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                }
                else if (!ruleRlt.IsPassCheck)
                {
                    retCanAdd = false;
                    if (hideMsgToErrorList)
                    {
                        HWMsg.MessageToErrorList(ErrorListItemType.Warning, ruleRlt.ErrorMessage, UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_CHECKING_RULE") + " - " + moduleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                        break;
                    }
                    HWMsg.MessageToErrorList(ErrorListItemType.Warning, ruleRlt.ErrorMessage, UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_CHECKING_RULE") + " - " + moduleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                    string msg = title + "\r\n" + ruleRlt.ErrorMessage;
                    HWMsg.MessageBox(msg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), MessageBoxImage.Warning);
                    break;
                }
            }
            return retCanAdd;
        }

        /// <summary>
        /// The new slot's register addresses are checked by the manager's ModuleRegisterAllocator.
        /// It receives the rack's module list and target slot for an add, or the rack and the
        /// module being replaced for a swap. A negative code from the allocator becomes a failure
        /// with a message in GetModuleRegisterAllocationResult.
        /// </summary>
        CheckRuleResult Rule_RegisterAllocatedOfModule(IVirtualRack selectRack, IControllerModuleBase newModule, int slotIndex, IControllerModuleBase beSelectedModule)
        {
            CheckRuleResult rlt = new CheckRuleResult();
            rlt.IsPassCheck = true;
            rlt.ErrorMessage = "";
            rlt.CheckItem = CHECK_RULE_ITEM.CHECK_REGISTER_ALLOCATED;
            int chkRlt = 0;
            // A null beSelectedModule means a plain insert at slotIndex. Otherwise slotIndex is
            // ignored and the replaced module gives the position.
            if (beSelectedModule == null) {
                chkRlt = moduleSettingManager.ModuleRegisterAllocator.CanModuleBeAllocatedOnMianRack(selectRack.ModuleLists, newModule, slotIndex);
            }
            else { chkRlt = moduleSettingManager.ModuleRegisterAllocator.CanReplaceModuleOnMainRack(selectRack, newModule, beSelectedModule); }
            GetModuleRegisterAllocationResult(chkRlt, newModule, beSelectedModule, rlt);
            return rlt;
        }

        /// <summary>
        /// Always returns true, so this rule set never blocks adding a rack of any fieldbus type or
        /// RTU module.
        /// </summary>
        public bool RetEvent_GetIsAllowToAddRack(FieldbusType fieldBusType, string rtuModuleName)
        {
            bool retCanAdd = true;
            ObservableCollection<CheckRuleResult> ruleResults = new ObservableCollection<CheckRuleResult>();
            return retCanAdd;
        }

        /// <summary>
        /// Counts left-only modules on the main rack, leaving out CPU and DIO, and fails if the
        /// count is already at the left limit. A DIO module being added is never blocked here.
        /// </summary>
        CheckRuleResult Rule_MaxLeftModule(VirtualRackList rackList, IControllerModuleBase newModule, IControllerModuleBase BeSelectedModule)
        {
            CheckRuleResult rlt = new CheckRuleResult();
            rlt.IsPassCheck = true;
            rlt.ErrorMessage = "";
            rlt.CheckItem = CHECK_RULE_ITEM.CHECK_MAX_TOTAL_LEFT_MODULE;

            if (newModule.ModuleType != HWProductFunction.DIO)
            {
                ObservableCollection<HWProductFunction> exceptionList = new ObservableCollection<HWProductFunction>() { HWProductFunction.CPU, HWProductFunction.DIO };

                // The cast assumes MainRack is a VirtualRackBase. Any other type throws
                // InvalidCastException.
                int amount = ((VirtualRackBase)rackList.MainRack).RetSumOfModuleWithExceptionList(exceptionList, SetupPosition.left_Only);
                // On a replace, one slot is freed, whatever the type of the replaced module.
                // Example: 8 counted modules gives 8 >= 8, so an add fails, but a replace uses 7
                // and passes.
                if (BeSelectedModule != null) { amount = amount - 1; }

                if (amount >= MAX_LEFT_AMOUNT_IN_MAIN_RACK)
                {
                    rlt.IsPassCheck = false;
                    string moduleName = "";
                    if (BeSelectedModule == null)
                    {
                        moduleName = newModule.ExtensionNo + " " + newModule.ModuleName + " ";
                    }
                    else { moduleName = BeSelectedModule.ExtensionNo + " " + BeSelectedModule.ModuleName + " "; }

                    rlt.ErrorMessage = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MAX_AMOUNT_LEFT") + " " + MAX_LEFT_AMOUNT_IN_MAIN_RACK.ToString();
                }
            }

            return rlt;
        }

        /// <summary>
        /// Right-side version of the module count rule: it counts right-only non-CPU, non-DIO
        /// modules against the right limit, and a new DIO module skips the check.
        /// </summary>
        CheckRuleResult Rule_MaxRightModule(VirtualRackList rackList, IControllerModuleBase newModule, IControllerModuleBase BeSelectedModule)
        {
            CheckRuleResult rlt = new CheckRuleResult();
            rlt.IsPassCheck = true;
            rlt.ErrorMessage = "";
            rlt.CheckItem = CHECK_RULE_ITEM.CHECK_MAX_TOTAL_RIGHT_MODULE;

            if (newModule.ModuleType != HWProductFunction.DIO)
            {
                ObservableCollection<HWProductFunction> exceptionList = new ObservableCollection<HWProductFunction>() { HWProductFunction.CPU, HWProductFunction.DIO };
                int amount = ((VirtualRackBase)rackList.MainRack).RetSumOfModuleWithExceptionList(exceptionList, SetupPosition.right_Only);

                // Only a replaced non-DIO module frees a counted slot. Example: 8 counted modules
                // and a DIO being replaced stays at 8 and fails, while replacing a counted module
                // gives 7 and passes.
                if (BeSelectedModule != null && BeSelectedModule.ModuleType != HWProductFunction.DIO) { amount = amount - 1; }

                if (amount >= MAX_RIGHT_AMOUNT_NON_DIO_IN_MAIN_RACK)
                {
                    rlt.IsPassCheck = false;
                    string moduleName = "";
                    if (BeSelectedModule == null)
                    {
                        moduleName = newModule.ExtensionNo + " " + newModule.ModuleName + " ";
                    }
                    else { moduleName = BeSelectedModule.ExtensionNo + " " + BeSelectedModule.ModuleName + " "; }

                    rlt.ErrorMessage = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MAX_AMOUNT_RIGHT") + " " + MAX_RIGHT_AMOUNT_NON_DIO_IN_MAIN_RACK.ToString();
                }
            }

            return rlt;
        }

        /// <summary>
        /// Sums the digital I/O points the main rack would have after the change and compares them
        /// with the series limit. Only a DIO module being added triggers the check.
        /// </summary>
        CheckRuleResult Rule_MaxDigitalModuleIOPoint(VirtualRackList rackList, IControllerModuleBase newModule, IControllerModuleBase BeSelectedModule)
        {
            CheckRuleResult rlt = new CheckRuleResult();
            rlt.IsPassCheck = true;
            rlt.ErrorMessage = "";
            rlt.CheckItem = CHECK_RULE_ITEM.CHECK_MAX_DIGITAL_MODULE_IOPOINT;

            if (newModule.ModuleType == HWProductFunction.DIO)
            {
                int mainDevicePoint = ((VirtualRackBase)rackList.MainRack).MainDeviceModule.IOPoints;
                int sumIOPoint = ((VirtualRackBase)rackList.MainRack).RetSumOfDigitalIOPoint();
                // The main device's own points count toward the rack total.
                sumIOPoint = sumIOPoint + mainDevicePoint;
                // On a replace, the outgoing DIO module's points are taken off before the new
                // module's points are added. Replacing a non-DIO module removes nothing.
                if (BeSelectedModule != null && BeSelectedModule.ModuleType == HWProductFunction.DIO) { sumIOPoint = sumIOPoint - BeSelectedModule.IOPoints; }
                // Example for EV3: main device 32 plus rack 240 gives 272. A 16-point module
                // reaches 288 and passes, but a 32-point module reaches 304 and fails.
                int futureSumIOPoint = sumIOPoint + newModule.IOPoints;

                // The series is read from the new module's description file, not from the CPU, so
                // the limit depends on the module being added.
                if (newModule.DDF.Product.ProdSeries == ProductType_DVP_EV3 || newModule.DDF.Product.ProdSeries == ProductType_DVP_EX3)
                {
                    if (futureSumIOPoint > MAX_DIGITAL_IO_POINTS_AMOUNT_E_Series)
                    {
                        rlt.IsPassCheck = false;
                        rlt.ErrorMessage =
                            UIFrameworkManager.LanguageManager.GetString("HWC_MSG_NOT_ALLOW_ADD_MODULE") + "(" + newModule.ModuleName + ")" + "\n" +
                            UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MAX_IO_POINTS") + " " + MAX_DIGITAL_IO_POINTS_AMOUNT_E_Series.ToString() + "\n" +
                            UIFrameworkManager.LanguageManager.GetString("HWC_MSG_SUM_IO_POINTS") + " " + futureSumIOPoint.ToString() + "\n" +
                            UIFrameworkManager.LanguageManager.GetString("HWC_MSG_CURRENT_IO_POINTS") + " " + sumIOPoint.ToString() + "\n" +
                            UIFrameworkManager.LanguageManager.GetString("HWC_MSG_NEW_ADD_MODULE_IO_POINTS") + " " + newModule.IOPoints.ToString();
                    }
                }
                else if (newModule.DDF.Product.ProdSeries == ProductType_DVP_SV3 || newModule.DDF.Product.ProdSeries == ProductType_DVP_SX3)
                {
                    if (futureSumIOPoint > MAX_DIGITAL_IO_POINTS_AMOUNT_S_Series)
                    {
                        rlt.IsPassCheck = false;
                        rlt.ErrorMessage =
                            UIFrameworkManager.LanguageManager.GetString("HWC_MSG_NOT_ALLOW_ADD_MODULE") + "(" + newModule.ModuleName + ")" + "\n" +
                            UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MAX_IO_POINTS") + " " + MAX_DIGITAL_IO_POINTS_AMOUNT_S_Series.ToString() + "\n" +
                            UIFrameworkManager.LanguageManager.GetString("HWC_MSG_SUM_IO_POINTS") + " " + futureSumIOPoint.ToString() + "\n" +
                            UIFrameworkManager.LanguageManager.GetString("HWC_MSG_CURRENT_IO_POINTS") + " " + sumIOPoint.ToString() + "\n" +
                            UIFrameworkManager.LanguageManager.GetString("HWC_MSG_NEW_ADD_MODULE_IO_POINTS") + " " + newModule.IOPoints.ToString();
                    }
                }
            }

            return rlt;
        }

        /// <summary>
        /// Fails unless the module is marked right_Only. Modules that fit either side or only the
        /// left side are refused on this path.
        /// </summary>
        CheckRuleResult Rule_AddRightSideModule(IControllerModuleBase newModule)
        {
            CheckRuleResult rlt = new CheckRuleResult();
            rlt.IsPassCheck = true;
            rlt.ErrorMessage = "";
            rlt.CheckItem = CHECK_RULE_ITEM.CHECK_CORRECT_SIDE;

            if (newModule.SetupPosition != SetupPosition.right_Only)
            {
                rlt.IsPassCheck = false;
                rlt.ErrorMessage =
                    UIFrameworkManager.LanguageManager.GetString("HWC_MSG_NOT_ALLOW_ADD_MODULE") + "(" + newModule.ModuleName + ")" + "\n" +
                    UIFrameworkManager.LanguageManager.GetString("HWC_MSG_CLICK_FOR_ADD_NEW_MODULE");
            }

            return rlt;
        }

        /// <summary>
        /// Mirror of the right-side rule: only modules marked left_Only pass.
        /// </summary>
        CheckRuleResult Rule_AddLeftSideModule(IControllerModuleBase newModule)
        {
            CheckRuleResult rlt = new CheckRuleResult();
            rlt.IsPassCheck = true;
            rlt.ErrorMessage = "";
            rlt.CheckItem = CHECK_RULE_ITEM.CHECK_CORRECT_SIDE;
            if (newModule.SetupPosition != SetupPosition.left_Only)
            {
                rlt.IsPassCheck = false;
                rlt.ErrorMessage =
                    UIFrameworkManager.LanguageManager.GetString("HWC_MSG_NOT_ALLOW_ADD_MODULE") + "(" + newModule.ModuleName + ")" + "\n" +
                    UIFrameworkManager.LanguageManager.GetString("HWC_MSG_CLICK_FOR_ADD_NEW_MODULE");
            }

            return rlt;
        }

        /// <summary>
        /// Turns the allocator's integer result into a failure on the given result object. Zero or
        /// any positive value leaves rlt as it is, which is a pass. Any negative value sets a
        /// failure message.
        /// </summary>
        void GetModuleRegisterAllocationResult(int chkRlt, IControllerModuleBase newModule, IControllerModuleBase BeSelectedModule, CheckRuleResult rlt)
        {
            string overLapMsg = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_ADDRESS_OVERLAPPED") + "\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_REVISE_ADDRESS_OVERLAPPED");
            string overLapTbl = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_TBL_ADDRESS_OVERLAPPED");
            string outOfRangeTbl = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_TBL_ADDRESS_OUT_OF_RANGE");
            string notAllowSlotI = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_NOT_ALLOW_IN_HERE");
            string overLapContent = "";
            if (chkRlt < 0)
            {
                switch (chkRlt)
                {
                    // The codes -1, -2 and -3 prefix the overlap table text with D, X or Y. Code
                    // -4 uses the table text alone, -5 is out of range, and -6 is a slot that does
                    // not allow pasting.
                    case -1:
                        overLapContent = "D " + overLapTbl;
                        break;
                    case -2:
                        overLapContent = "X " + overLapTbl;
                        break;
                    case -3:
                        overLapContent = "Y " + overLapTbl;
                        break;
                    case -4:
                        overLapContent = overLapTbl;
                        break;
                    case -5:
                        overLapContent = outOfRangeTbl;
                        break;
                    case -6:
                        overLapContent = notAllowSlotI;
                        break;
                    case -99:
                        overLapContent = overLapMsg;
                        break;
                    // Code -99 and any unlisted negative code fall back to the general overlap
                    // message with its revise hint.
                    default:
                        overLapContent = overLapMsg;
                        break;
                }
                string moduleName = "";
                if (BeSelectedModule == null)
                {
                    moduleName = newModule.ExtensionNo + " " + newModule.ModuleName + " ";
                }
                else { moduleName = BeSelectedModule.ExtensionNo + " " + BeSelectedModule.ModuleName + " "; }
                // The message always names the new module, by extension number and module name,
                // even on a replace.
                rlt.ErrorMessage = newModule.ExtensionNo + " " + newModule.ModuleName + " " + overLapContent;
                rlt.IsPassCheck = false;
            }
        }
        #endregion
        /// <summary>
        /// Dispose does nothing, so disposing this object releases nothing and leaves it usable.
        /// </summary>
        public void Dispose()
        {
        }
    }
    /// <summary>
    /// Outcome of one rule. CheckItem tells the entry methods whether a failure only warns (special
    /// module) or blocks the add.
    /// </summary>
    class CheckRuleResult
    {
        public bool IsPassCheck { get; set; }
        public string ErrorMessage { get; set; }
        public CHECK_RULE_ITEM CheckItem { get; set; }
    }
}
