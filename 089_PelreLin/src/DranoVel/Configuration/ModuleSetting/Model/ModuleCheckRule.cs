/*
 * Checks whether a module may be added to or replaced in a virtual rack, and whether another
 * remote rack may be added, by running a fixed set of rule methods over the virtual rack list.
 * Each rule method builds a new CheckRuleResult that starts as passing with an empty message; it
 * fails it only when its limit or condition is broken, and then fills in a localized message.
 * RetEvent_GetIsAllowToAddModule runs its rules in order and reports only the first blocking
 * failure to the error list, and optionally in a message box. The special-module rule is reported
 * as a warning only and does not block. The collection-changed handlers subscribe that method to
 * each remote rack's Event_GetIsAllowToAddModule as racks are added, and unsubscribe it when they
 * are removed. RetEvent_GetIsAllowToAddRack instead combines the remote-rack count limit with a
 * register-allocation check for the new rack's RTU module.
 */
using System;
using System.Text;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using PelreLin.DranoVel.UIFramework;
using System.Windows;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Model
{
    /// <summary>
    ///  Class for module check rule
    /// </summary>
    public partial class ModuleCheckRule : IModuleCheckRule, IDisposable
    {
        /// <summary>
        /// Set once in the constructor. Supplies the CPU hardware info, the register allocator, the
        /// selected remote network and, through VirtualRackList, the racks being checked. The
        /// aggregators and some rules read it on every call.
        /// </summary>
        private IModuleSettingManager moduleSettingManager;
        /// <summary>
        /// The rack list reference, taken from the manager at construction. The count rules in
        /// RetEvent_GetIsAllowToAddModule and the rack-amount checks read this field.
        /// RetEvent_GetIsAllowToAddRack and the scan or migration test read
        /// moduleSettingManager.VirtualRackList each time instead.
        /// </summary>
        private VirtualRackList virtualRackList;

        /// <summary>
        /// Part name compared against ModuleName. Rule_NotSpecialModule flags this module as an
        /// unsupported IO-LINK module. It is also the one DeviceNet exception in the two
        /// remote-rack replacement rules for NIO modules.
        /// </summary>
        private const string MODULE_NAME_AS04SIL_A = "AS04SIL-A";
        private const string MODULE_NAME_AS01DNET_A = "AS01DNET-A";
        /// <summary>
        /// Used by Rule_MaxOneNIOInRemoteRack, which fails only when a remote rack holds more than
        /// this many NIO modules besides the one being replaced.
        /// </summary>
        private const int MAX_NIO_AMOUNT_IN_REMOTE_RACK = 1;
        /// <summary>
        /// Limit on counted NIO modules, used by Rule_MaxNetworkModule and
        /// Rule_MaxNetworkModuleInARack. A count equal to it still passes when the incoming module
        /// is not NIO.
        /// </summary>
        private const int MAX_NIO_AMOUNT_IN_MAIN_RACK = 4;
        /// <summary>
        /// Limit on AIO modules summed over the main rack and every remote rack, applied only when
        /// the incoming module is AIO.
        /// </summary>
        private const int MAX_ANALOG_AMOUNT = 16;
        /// <summary>
        /// Limit on non-dummy AIO and PIO modules inside a single remote rack. It is checked
        /// whatever the type of the incoming module.
        /// </summary>
        private const int MAX_TOTAL_AMOUNT_IN_REMOTE_RACK = 8;
        /// <summary>
        /// Limit on the configuration-wide module count built by Rule_MaxTotalModule from the main
        /// rack and the remote racks of the selected network.
        /// </summary>
        private const int MAX_TOTAL_AMOUNT = 32;
        /// <summary>
        /// Rule_MaxPositioningModule compares the total number of PA modules across all racks
        /// against this value.
        /// </summary>
        private const int MAX_PIO_AMOUNT_IN_MAIN_RACK = 8;
        /// <summary>
        /// Upper bound on digital IO points, including the main device module's own points. The sum
        /// after adding the new module may equal it but not exceed it.
        /// </summary>
        private const int MAX_DIGITAL_IO_POINTS_AMOUNT = 1024;

        /// <summary>
        /// Localized heading for the message box. It already ends with a line break, so the extra
        /// break added before the rule message leaves a blank line between heading and message.
        /// </summary>
        private string title
        {
            get
            {
                return UIFrameworkManager.LanguageManager.GetString("HWC_HWconfig") + ": "
                        + UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_CHECKING_RULE") + "\r\n";
            }
        }

        /// <summary>
        /// HWMsg instance
        /// </summary>
        ///
        private HWMsg HWMsg = new HWMsg();

        #region Class constructors

        /// <summary>
        /// Initializes a new instance of the ModuleCheckRule class.
        /// </summary>
        /// <param name="moduleMgr">module setting manager</param>
        public ModuleCheckRule(IModuleSettingManager moduleMgr)
        {
            // The manager must not be null, because its VirtualRackList is read on the next line
            // without a check.
            this.moduleSettingManager = moduleMgr;
            this.virtualRackList = moduleSettingManager.VirtualRackList;

            // Called last, so both fields are already assigned when it runs.
            InitEvent();
        }

        /// <summary>
        /// Keeps RetEvent_GetIsAllowToAddModule subscribed to the racks in a remote rack list.
        /// Items in NewItems or OldItems that are not IVirtualRack are skipped. Replace, Move and
        /// Reset actions fall to the default branch and leave subscriptions as they are.
        /// </summary>
        private void Method_Event_InitRemoteRackList(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (object item in e.NewItems)
                    {
                        if (item is IVirtualRack)
                            ((IVirtualRack)item).Event_GetIsAllowToAddModule += new Func<IVirtualRack, IControllerModuleBase, int, bool, IControllerModuleBase, bool>(RetEvent_GetIsAllowToAddModule);
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (object item in e.OldItems)
                    {
                        // The delegate built for removal wraps the same method on the same
                        // instance, so delegate equality lets -= detach the handler that was
                        // attached on Add.
                        if (item is IVirtualRack)
                            ((IVirtualRack)item).Event_GetIsAllowToAddModule -= new Func<IVirtualRack, IControllerModuleBase, int, bool, IControllerModuleBase, bool>(RetEvent_GetIsAllowToAddModule);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The CANopen, EtherNet/IP and DeviceNet rack-list handlers share one body, so every
        /// remote rack gets the same subscription rules whatever its fieldbus.
        /// </summary>
        private void Method_Event_CanopenRackList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Method_Event_InitRemoteRackList(sender, e);
        }

        private void Method_Event_EipRackList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Method_Event_InitRemoteRackList(sender, e);
        }

        private void Method_Event_DeviceNetRackList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Method_Event_InitRemoteRackList(sender, e);
        }

        /// <summary>
        /// Get whether new module is allowed to add into selected rack(main or remote) or not
        /// </summary>
        /// <param name="selectRack">Selected rack</param>
        /// <param name="chkModule">Check module</param>
        /// <param name="slotIndex">slot index</param>
        /// <param name="hideMsgToErrorList">hide msg to error list</param>
        /// <returns>True if the rule is passed, false if the rule is not passed.</returns>
        public bool RetEvent_GetIsAllowToAddModule(IVirtualRack selectRack, IControllerModuleBase chkModule, int slotIndex, bool hideMsgToErrorList, IControllerModuleBase BeSelectedModule)
        {
            // Stays true unless a rule other than the special-module check fails. Special-module
            // failures only produce a warning.
            bool result = true;

            // Every rule is evaluated before any result is examined, so each one runs even after
            // an earlier failure. The order of the Add calls decides which failure is reported,
            // because reporting stops at the first one. The count rules get the virtualRackList
            // field, and the per-rack rules get selectRack.
            ObservableCollection<CheckRuleResult> tempRule = new ObservableCollection<CheckRuleResult>();
            // Three replacement rules come first. Each can fail only when selectRack is a remote
            // rack and BeSelectedModule is not null, meaning a module is being replaced rather
            // than added.
            tempRule.Add(Rule_RemoteRackRTU_CanNotBeReplaced(selectRack, chkModule, slotIndex, BeSelectedModule));
            tempRule.Add(Rule_RemoteRackModule_CanNotBeReplacedToPIO(selectRack, chkModule, slotIndex, BeSelectedModule));
            tempRule.Add(Rule_RemoteRackModule_CanNotBeReplacedToNIO(selectRack, chkModule, slotIndex, BeSelectedModule));
            // Configuration-wide limits follow: network modules, analog modules, modules in the
            // selected remote rack, total modules, digital IO points and positioning modules.
            tempRule.Add(Rule_MaxNetworkModule(virtualRackList, chkModule, slotIndex, BeSelectedModule));
            tempRule.Add(Rule_MaxAnalogModule(virtualRackList, chkModule, BeSelectedModule));
            tempRule.Add(Rule_MaxModuleInRemoteRack(selectRack, chkModule, slotIndex, BeSelectedModule));
            tempRule.Add(Rule_MaxTotalModule(virtualRackList, chkModule, BeSelectedModule));
            tempRule.Add(Rule_MaxDigitalModuleIOPoint(virtualRackList, chkModule, BeSelectedModule));
            tempRule.Add(Rule_MaxPositioningModule(virtualRackList, chkModule, BeSelectedModule));
            // The register check is added only while the list is neither scanning nor migrating,
            // and the table view is not known to be hidden. With a null manager, list or
            // CpuHWinfo, each null-conditional yields null. Null != true is true, and null !=
            // false is true, so the check is still added.
            if (moduleSettingManager?.VirtualRackList?.IsScan != true && moduleSettingManager?.VirtualRackList?.IsMigrating != true && moduleSettingManager?.CpuHWinfo?.IsTableViewVisible != false)
            {
                tempRule.Add(Rule_RegisterAllocatedOfModule(selectRack, chkModule, slotIndex, BeSelectedModule));
            }
            // Added last, so the loop can reach it only when no earlier rule failed, because any
            // earlier failure breaks out of the loop first.
            tempRule.Add(Rule_NotSpecialModule(selectRack, chkModule, slotIndex));

            foreach (CheckRuleResult item in tempRule)
            {
                // A failed special-module check is logged as a warning and leaves result
                // unchanged. The adding or replacing is therefore still allowed.
                if (item.CheckItem == CHECK_RULE_ITEM.CHECK_SPECIAL_MODULE && item?.IsPassCheck == false)
                {
                    HWMsg.MessageToErrorList(ErrorListItemType.Warning, item.ErrorMessage,
                        UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"),
                        UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_CHECKING_RULE")
                        + " - " + moduleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                }
                else if (!item.IsPassCheck)
                {
                    result = false;
                    // Both branches log the first failing rule to the error list and stop the
                    // loop. When hideMsgToErrorList is false, a modal warning box with the title
                    // and the message is also shown.
                    if (hideMsgToErrorList)
                    {
                        HWMsg.MessageToErrorList(ErrorListItemType.Warning, item.ErrorMessage,
                        UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"),
                        UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_CHECKING_RULE")
                        + " - " + moduleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                        break;
                    }
                    else
                    {
                        HWMsg.MessageToErrorList(ErrorListItemType.Warning, item.ErrorMessage,
                        UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"),
                        UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_CHECKING_RULE")
                        + " - " + moduleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                        // title ends with a line break already, so this second break leaves an
                        // empty line above the rule message.
                        string tmp = title + "\r\n" + item.ErrorMessage;
                        HWMsg.MessageBox(tmp, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), MessageBoxImage.Warning);

                        break; // just need the first error message
                    }
                }
            }


            // False means at least one blocking rule failed. Only the first such rule's message
            // has been reported.
            return result;
        }

        /// <summary>
        /// Get whether new remote rack is allowed to add or not
        /// </summary>
        /// <param name="fieldBusType">remote field bus</param>
        /// <returns>True if the rule is passed, false if the rule is not passed.</returns>
        public bool RetEvent_GetIsAllowToAddRack(FieldbusType fieldBusType, string RTUModuleName)
        {
            // Starts passing. Any failing rule sets it false, logs an Error-level entry without a
            // message box, and stops.
            bool result = true;

            ObservableCollection<CheckRuleResult> tempRule = new ObservableCollection<CheckRuleResult>();
            // The rack-count limit for this fieldbus is always checked first, so its message wins
            // when both checks fail.
            tempRule.Add(Rule_MaxRemoteRackAmount(fieldBusType));

            bool isGeted = false;
            // isGeted reports whether a rack collection exists for this fieldbus. The register
            // check below runs only when it does and holds at least one rack.
            ObservableCollection<IVirtualRack> tempVirtualRackList = moduleSettingManager.VirtualRackList.RetRemoteRackInstaceByType(fieldBusType, out isGeted);
            if (isGeted && tempVirtualRackList?.Count > 0)
            {
                // The last existing remote rack of this fieldbus stands for the rack about to be
                // added. The RTU is checked at slot 0 with no module being replaced, so
                // Rule_RegisterAllocatedOfModule takes its add path. The scan and migration gate
                // used for modules does not apply here.
                IVirtualRack lastRemoteRack = tempVirtualRackList[tempVirtualRackList.Count - 1];
                // A temporary module built from the part number, used only for this check and
                // disposed immediately afterwards.
                IControllerModuleBase RTUModule = AddModuleManager.CreateModuleByPartNumber(RTUModuleName);
                tempRule.Add(Rule_RegisterAllocatedOfModule(lastRemoteRack, RTUModule, 0, null));
                RTUModule.Dispose();
                RTUModule = null;
            }

            foreach (CheckRuleResult item in tempRule)
            {
                if (!item.IsPassCheck)
                {
                    result = false;
                  
                    // Logged as an Error, where module rules use Warning, and credited to the main
                    // device node name without the rule title.
                    HWMsg.MessageToErrorList(ErrorListItemType.Error, item.ErrorMessage,
                    UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"),
                    moduleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                    break; // just need the first error message
                }
            }

            return result;
        }


        /// <summary>
        /// Get whether next remote rack is allowed or not
        /// </summary>
        /// <param name="fieldBusType">remote field bus</param>
        /// <returns>True if the rule is passed, false if the rule is not passed.</returns>
        public bool RetEvent_GetIsNextRackEqlMaxAmount(FieldbusType fieldBusType)
        {
            // True when one more rack would exceed the fieldbus maximum, which is the case when
            // the current count is already at or above it. For example, with a maximum of 8, a
            // count of 7 gives 8 > 8, which is false, and a count of 8 gives 9 > 8, which is true.
            bool result = false;
            int currentRackAmount = virtualRackList.GetRackAmountByFieldBusType(fieldBusType);
            int maxRackAmount = virtualRackList.GetMaxRemoteRackAmountByFieldbus(fieldBusType);
            if (currentRackAmount + 1 > maxRackAmount)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Check the rule for the max remote rack amount
        /// </summary>
        /// <param name="fieldBusType">remote field bus</param>
        /// <returns>CheckRuleResult that contain the result of ceheck rule.</returns>
        private CheckRuleResult Rule_MaxRemoteRackAmount(FieldbusType fieldBusType)
        {
            // Starts as passing with an empty message. It fails only when the fieldbus already
            // holds its maximum number of remote racks.
            CheckRuleResult ret = new CheckRuleResult();
            ret.IsPassCheck = true;
            ret.ErrorMessage = "";
            ret.CheckItem = CHECK_RULE_ITEM.CHECK_MAX_REMOTE_RACK_AMOUNT;

            int currentRackAmount = virtualRackList.GetRackAmountByFieldBusType(fieldBusType);
            int maxRackAmount = virtualRackList.GetMaxRemoteRackAmountByFieldbus(fieldBusType);
            // Fails once the count reaches the maximum. For example, with a maximum of 4, four
            // existing racks give 4 >= 4, so a fifth is refused.
            if (currentRackAmount >= maxRackAmount)
            {
                ret.IsPassCheck = false;

                string deviceNetRuleErrorMsg = string.Empty;

                // The DeviceNet explanation depends on whether the main rack has a function card.
                // It is computed for every fieldbus but joined to the message only for DeviceNet.
                if (virtualRackList.CheckMainRackHasFunctionCard() == true)
                {
                    deviceNetRuleErrorMsg = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_DENY_ADD_REMOTE_DUE_PARAMETER");
                }
                else
                {
                    deviceNetRuleErrorMsg = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_DENY_ADD_REMOTE_DUE_PARAMETER_WITH_NO_FUNCTION_CARD");
                }
                string tmpMsg = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MAX_RTU_AMOUNT") + " " + maxRackAmount.ToString() + ".";
                // DeviceNet gets the explanation, a line break and the limit text. EtherNet/IP and
                // every other fieldbus get only the limit text.
                if (fieldBusType == FieldbusType.DeviceNet)
                {
                    ret.ErrorMessage = deviceNetRuleErrorMsg + " \r\n" + tmpMsg;
                }
                else if (fieldBusType == FieldbusType.EtherNetIP)
                {
                    ret.ErrorMessage = tmpMsg;
                }
                else
                {
                    ret.ErrorMessage = tmpMsg;
                }
            }
            return ret;
        }

        /// <summary>
        /// Check the rule for the max IO amount in selected rack
        /// </summary>
        /// <param name="selectRack">selecred rack</param>
        /// <param name="newModule">new added module</param>
        /// <param name="slotIndex">module slot index</param>
        /// <returns>CheckRuleResult that contain the result of ceheck rule.</returns>
        private CheckRuleResult Rule_MaxNetworkModuleInARack(IVirtualRack selectRack, IControllerModuleBase newModule, int slotIndex, IControllerModuleBase BeSelectedModule)
        {
            // Counts NIO modules in the given rack, leaving out the module being replaced. Main
            // and remote racks follow different rules. Any other rack type passes.
            CheckRuleResult ret = new CheckRuleResult();
            ret.IsPassCheck = true;
            ret.ErrorMessage = "";
            ret.CheckItem = CHECK_RULE_ITEM.CHECK_MAX_NIO;

            int currentModuleAmount = 0;
            if (selectRack.RackType == EnumRackType.VIRTUAL_MAIN)
            {
                foreach (IControllerModuleBase module in selectRack.ModuleLists)
                {
                    if ((module.ModuleType == HWProductFunction.NIO) && (module != BeSelectedModule))
                        currentModuleAmount++;
                }
                // Main rack: a count at or above 4 fails, unless it is exactly 4 and the incoming
                // module is not NIO. Four NIO modules plus a new NIO fail, four plus a digital
                // module pass, and five fail for any module.
                if (currentModuleAmount >= MAX_NIO_AMOUNT_IN_MAIN_RACK)
                {
                    if (!((currentModuleAmount == MAX_NIO_AMOUNT_IN_MAIN_RACK) && (newModule.ModuleType != HWProductFunction.NIO)))
                    {
                        ret.IsPassCheck = false;
                        string tmpModuleStr = "";
                        // On a replace, the message names the module being replaced. On an add, it
                        // names the incoming module.
                        if (BeSelectedModule == null)
                        {
                            tmpModuleStr = newModule.ExtensionNo + " " + newModule.ModuleName + " ";
                        }
                        else
                        {
                            tmpModuleStr = BeSelectedModule.ExtensionNo + " " + BeSelectedModule.ModuleName + " ";
                        }
                        ret.ErrorMessage = tmpModuleStr + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MAX_NETWORK_MODULE_AMOUNT")
                            + " " + MAX_NIO_AMOUNT_IN_MAIN_RACK.ToString() + ".";
                    }
                }
            }
            else if (selectRack.RackType == EnumRackType.VIRTUAL_REMOTE)
            {
                foreach (IControllerModuleBase module in selectRack.ModuleLists)
                {
                    if ((module.ModuleType == HWProductFunction.NIO) && (module != BeSelectedModule))
                        currentModuleAmount++;
                }
                // Remote rack: only an NIO module placed at a slot other than 0 is examined. It
                // starts failing and passes when fewer than 4 other NIO modules are counted. With
                // one existing NIO, 1 < 4 passes.
                if (newModule.ModuleType == HWProductFunction.NIO && slotIndex != 0)
                {
                    ret.IsPassCheck = false;
                    string tmpModuleStr = "";
                    if (currentModuleAmount < MAX_NIO_AMOUNT_IN_MAIN_RACK || (currentModuleAmount == MAX_NIO_AMOUNT_IN_MAIN_RACK && newModule.ModuleType != HWProductFunction.NIO))
                    {
                        ret.IsPassCheck = true;
                        currentModuleAmount++;
                    }
                    else if (BeSelectedModule == null)//error info      
                    {
                        tmpModuleStr = newModule.ExtensionNo + " " + newModule.ModuleName + " ";
                        ret.ErrorMessage = tmpModuleStr + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_NOT_ALLOW_IN_HERE");
                    }
                    else
                    {
                        tmpModuleStr = BeSelectedModule.ExtensionNo + " " + BeSelectedModule.ModuleName + " ";
                        ret.ErrorMessage = tmpModuleStr + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_NOT_ALLOW_IN_HERE");
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Check the rule for the max network module amount
        /// </summary>
        /// <param name="rackList">rack list</param>
        /// <param name="newModule">new added module</param>
        /// <param name="slotIndex">module slot index</param>
        /// <returns>CheckRuleResult that contain the result of ceheck rule.</returns>
        private CheckRuleResult Rule_MaxNetworkModule(VirtualRackList rackList, IControllerModuleBase newModule, int slotIndex, IControllerModuleBase BeSelectedModule)
        {
            // Counts NIO modules across the whole configuration and applies the main-rack NIO
            // limit to that total.
            CheckRuleResult ret = new CheckRuleResult();
            ret.IsPassCheck = true;
            ret.ErrorMessage = "";
            ret.CheckItem = CHECK_RULE_ITEM.CHECK_MAX_NIO;

            // Main rack NIO modules count in full. Each remote rack adds its NIO count minus one.
            // For example, 2 in the main rack plus remote racks holding 1 and 3 give 2 + 0 + 2 =
            // 4.
            int currentModuleAmount = rackList.MainRack.RetSumOfModuleType(HWProductFunction.NIO);
            foreach (IVirtualRack rack in rackList.RemoteRackList)
            {
                int tmpNum = rack.RetSumOfModuleType(HWProductFunction.NIO);
                if (tmpNum >= 1)
                {
                    currentModuleAmount += tmpNum - 1;//remote just allow one NIO
                }
            }
            // Only a main-rack NIO being replaced is subtracted. Replacing a remote-rack NIO
            // leaves the total unchanged.
            if ((BeSelectedModule != null) && (BeSelectedModule.ModuleType == HWProductFunction.NIO) && !BeSelectedModule.IsInRemoteRack)
            {
                currentModuleAmount--; //exclude the main rack NIO that is being replaced.
            }
            // A total of 4 blocks a new NIO module but lets a non-NIO module through. A total of 5
            // or more blocks every module, and a total of 3 passes.
            if (currentModuleAmount >= MAX_NIO_AMOUNT_IN_MAIN_RACK)
            {
                if (!((currentModuleAmount == MAX_NIO_AMOUNT_IN_MAIN_RACK) && (newModule.ModuleType != HWProductFunction.NIO)))
                {
                    ret.IsPassCheck = false;
                    string tmpModuleStr = "";
                    if (BeSelectedModule == null)
                    {
                        tmpModuleStr = newModule.ExtensionNo + " " + newModule.ModuleName + " ";
                    }
                    else
                    {
                        tmpModuleStr = BeSelectedModule.ExtensionNo + " " + BeSelectedModule.ModuleName + " ";
                    }
                    ret.ErrorMessage = tmpModuleStr + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MAX_NETWORK_MODULE_AMOUNT")
                        + " " + MAX_NIO_AMOUNT_IN_MAIN_RACK.ToString() + ".";
                }
            }
            return ret;
        }

        /// <summary>
        /// Check the rule for the remote rack can not be replaced.
        /// </summary>
        /// <param name="selectRack">selecred rack</param>        
        /// <param name="newModule">new added module</param>
        /// <param name="slotIndex">module slot index</param>
        /// <returns>CheckRuleResult that contain the result of ceheck rule.</returns>
        private CheckRuleResult Rule_RemoteRackRTU_CanNotBeReplaced(IVirtualRack selectRack, IControllerModuleBase newModule, int slotIndex, IControllerModuleBase BeSelectedModule)
        {
            // Fails only on a replace inside a remote rack where the module being replaced is an
            // NIO module in a remote rack. The type of the incoming module is not considered.
            CheckRuleResult ret = new CheckRuleResult();
            ret.IsPassCheck = true;
            ret.ErrorMessage = "";
            ret.CheckItem = CHECK_RULE_ITEM.CHECK_REMOTE_RTU_NOT_ALLOW_TO_REPLACED;

            if ((selectRack.RackType == EnumRackType.VIRTUAL_REMOTE) && (BeSelectedModule != null) && BeSelectedModule.IsInRemoteRack && (BeSelectedModule.ModuleType == HWProductFunction.NIO))
            {
                // EtherNet/IP racks always refuse. DeviceNet racks refuse unless the module being
                // replaced is AS04SIL-A. Other fieldbuses pass.
                if ((selectRack.FieldBusType == FieldbusType.EtherNetIP) || ((selectRack.FieldBusType == FieldbusType.DeviceNet) && (BeSelectedModule.ModuleName != MODULE_NAME_AS04SIL_A)))
                {
                    ret.IsPassCheck = false;

                    string tmpModuleStr = "";
                    string tmpModuleStrM = "";
                    if (tmpModuleStrM != null)
                    {
                        tmpModuleStrM = newModule.ModuleName + " ";
                    }
                    if (tmpModuleStr != null)
                    {
                        tmpModuleStr = BeSelectedModule.ExtensionNo + " " + BeSelectedModule.ModuleName + " ";
                    }
                    // The message reads as: select, module ID, the replaced module's extension
                    // number and name, the not-allowed text, then the incoming module's name.
                    ret.ErrorMessage = UIFrameworkManager.LanguageManager.GetString("BOP_SELECT") + " "
                        + UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_Module_ID") + ": " + tmpModuleStr
                        + ", " + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MODULE_NOT_ALLOW_TO_BE_REPLACED") + tmpModuleStrM;
                }
            }

            return ret;
        }

        /// <summary>
        /// Check the rule for remote module can not be replaced to pio.
        /// </summary>
        /// <param name="selectRack">selecred rack</param>        
        /// <param name="newModule">new added module</param>
        /// <param name="slotIndex">module slot index</param>
        /// <returns>CheckRuleResult that contain the result of ceheck rule.</returns>
        private CheckRuleResult Rule_RemoteRackModule_CanNotBeReplacedToPIO(IVirtualRack selectRack, IControllerModuleBase newModule, int slotIndex, IControllerModuleBase BeSelectedModule)
        {
            // Fails whenever a module in a remote rack is being replaced by a PA module, whatever
            // the fieldbus or the replaced module. Adding a PA module, with no module being
            // replaced, passes here.
            CheckRuleResult ret = new CheckRuleResult();
            ret.IsPassCheck = true;
            ret.ErrorMessage = "";
            ret.CheckItem = CHECK_RULE_ITEM.CHECK_REMOTE_MODULE_NOT_ALLOW_TO_BE_REPLACED_TO_PIO;

            if ((selectRack.RackType == EnumRackType.VIRTUAL_REMOTE) && (BeSelectedModule != null) && (newModule.ModuleType == HWProductFunction.PA))
            {
                ret.IsPassCheck = false;

                string tmpModuleStr = "";
                string tmpModuleStrM = "";
                if (tmpModuleStrM != null)
                {
                    tmpModuleStrM = newModule.ModuleName + " ";
                }
                if (tmpModuleStr != null)
                {
                    tmpModuleStr = BeSelectedModule.ExtensionNo + " " + BeSelectedModule.ModuleName + " ";
                }
                ret.ErrorMessage = UIFrameworkManager.LanguageManager.GetString("BOP_SELECT") + " "
                    + UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_Module_ID") + ": " + tmpModuleStr
                    + ", " + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MODULE_NOT_ALLOW_TO_BE_REPLACED") + tmpModuleStrM;

            }

            return ret;
        }

        /// <summary>
        /// Check the rule for remote module can not be replaced to nio.
        /// </summary>
        /// <param name="selectRack">selecred rack</param>        
        /// <param name="newModule">new added module</param>
        /// <param name="slotIndex">module slot index</param>
        /// <returns>CheckRuleResult that contain the result of ceheck rule.</returns>
        private CheckRuleResult Rule_RemoteRackModule_CanNotBeReplacedToNIO(IVirtualRack selectRack, IControllerModuleBase newModule, int slotIndex, IControllerModuleBase BeSelectedModule)
        {
            // Applies to replacing any module in a remote rack with an incoming NIO module.
            CheckRuleResult ret = new CheckRuleResult();
            ret.IsPassCheck = true;
            ret.ErrorMessage = "";
            ret.CheckItem = CHECK_RULE_ITEM.CHECK_REMOTE_MODULE_NOT_ALLOW_TO_BE_REPLACED_TO_NIO;

            if ((selectRack.RackType == EnumRackType.VIRTUAL_REMOTE) && (BeSelectedModule != null) && (newModule.ModuleType == HWProductFunction.NIO))
            {
                // EtherNet/IP always refuses. DeviceNet refuses unless the incoming module is
                // AS04SIL-A. The RTU rule above tests the replaced module's name, and this one
                // tests the incoming module's name.
                if ((selectRack.FieldBusType == FieldbusType.EtherNetIP) || ((selectRack.FieldBusType == FieldbusType.DeviceNet) && (newModule.ModuleName != MODULE_NAME_AS04SIL_A)))
                {
                    ret.IsPassCheck = false;
                    string tmpModuleStr = "";
                    string tmpModuleStrM = "";
                    if (tmpModuleStrM != null)
                    {
                        tmpModuleStrM = newModule.ModuleName + " ";
                    }
                    if (tmpModuleStr != null)
                    {
                        tmpModuleStr = BeSelectedModule.ExtensionNo + " " + BeSelectedModule.ModuleName + " ";
                    }
                    ret.ErrorMessage = UIFrameworkManager.LanguageManager.GetString("BOP_SELECT") + " "
                        + UIFrameworkManager.LanguageManager.GetString("CMS_SystemErrorInfo_Module_ID") + ": " + tmpModuleStr
                        + ", " + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MODULE_NOT_ALLOW_TO_BE_REPLACED") + tmpModuleStrM;
                }
            }

            return ret;
        }

        /// <summary>
        /// Check the rule for the max IO amount in remote rack
        /// </summary>
        /// <param name="selectRack">selecred rack</param>        
        /// <param name="newModule">new added module</param>
        /// <param name="slotIndex">module slot index</param>
        /// <returns>CheckRuleResult that contain the result of ceheck rule.</returns>
        private CheckRuleResult Rule_MaxModuleInRemoteRack(IVirtualRack selectRack, IControllerModuleBase newModule, int slotIndex, IControllerModuleBase BeSelectedModule)
        {
            // Only remote racks are limited. The count covers non-dummy AIO and PIO modules in
            // selectRack alone, and the check fails at 8 whatever type is being added.
            CheckRuleResult ret = new CheckRuleResult();
            ret.IsPassCheck = true;
            ret.ErrorMessage = "";
            ret.CheckItem = CHECK_RULE_ITEM.CHECK_MAX_TOTAL_MODULE_IN_REMOTE_RACK;

            if (selectRack.RackType == EnumRackType.VIRTUAL_REMOTE)
            {
                int currentModuleAmount = 0;
                foreach (IControllerModuleBase module in selectRack.ModuleLists)
                {
                    if (!module.IsDummyModule)
                    {
                        if ((module.ModuleType == HWProductFunction.AIO) || (module.ModuleType == HWProductFunction.PIO))
                        {
                            currentModuleAmount++;
                            // The module being replaced is counted and then uncounted, so it adds
                            // nothing. Seven modules, one of them being replaced, count as 6 and
                            // pass.
                            if ((BeSelectedModule != null) && (BeSelectedModule == module))
                            {
                                currentModuleAmount--;
                            }
                        }
                    }
                }
                if (currentModuleAmount >= MAX_TOTAL_AMOUNT_IN_REMOTE_RACK)
                {
                    ret.IsPassCheck = false;
                    string tmpModuleStr = "";
                    if (BeSelectedModule == null)//error info      
                    {
                        tmpModuleStr = newModule.ExtensionNo + " " + newModule.ModuleName + " ";
                    }
                    else
                    {
                        tmpModuleStr = BeSelectedModule.ExtensionNo + " " + BeSelectedModule.ModuleName + " ";
                    }
                    ret.ErrorMessage = tmpModuleStr + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MAX_MODULE_AMOUNT_IN_A_RACK")
                        + " " + MAX_TOTAL_AMOUNT_IN_REMOTE_RACK.ToString() + ".";
                }
            }
            return ret;
        }

        /// <summary>
        /// Check the rule for the max analog module amount
        /// </summary>
        /// <param name="rackList">rack list</param>
        /// <param name="newModule">new added module</param>
        /// <param name="slotIndex">module slot index</param>
        /// <returns>CheckRuleResult that contain the result of ceheck rule.</returns>
        private CheckRuleResult Rule_MaxAnalogModule(VirtualRackList rackList, IControllerModuleBase newModule, IControllerModuleBase BeSelectedModule)
        {
            // Applies only when the incoming module is AIO. Any other type passes without
            // counting.
            CheckRuleResult ret = new CheckRuleResult();
            ret.IsPassCheck = true;
            ret.ErrorMessage = "";
            ret.CheckItem = CHECK_RULE_ITEM.CHECK_MAX_ANALOG_MODULE;

            if (newModule.ModuleType == HWProductFunction.AIO)
            {
                int currentModelAmountInMainRack = rackList.MainRack.RetSumOfModuleType(HWProductFunction.AIO);
                int currentModelAmountInRemoteRack = 0;
                foreach (IVirtualRack rack in rackList.RemoteRackList)
                {
                    currentModelAmountInRemoteRack += rack.RetSumOfModuleType(HWProductFunction.AIO);
                }

                // Main and remote AIO counts are summed. One is subtracted when the module being
                // replaced is AIO, whichever rack it sits in.
                int currentModelAmount = currentModelAmountInMainRack + currentModelAmountInRemoteRack;
                if ((BeSelectedModule != null) && (BeSelectedModule.ModuleType == HWProductFunction.AIO))
                {
                    currentModelAmount--;
                }

                // Sixteen existing AIO modules block an added AIO module. Replacing one of those
                // sixteen gives a count of 15, which passes.
                if (currentModelAmount >= MAX_ANALOG_AMOUNT)
                {
                    ret.IsPassCheck = false;

                    string tmpModuleStr = "";
                    if (BeSelectedModule == null)
                    {
                        tmpModuleStr = newModule.ExtensionNo + " " + newModule.ModuleName + " ";
                    }
                    else
                    {
                        tmpModuleStr = BeSelectedModule.ExtensionNo + " " + BeSelectedModule.ModuleName + " ";
                    }
                    ret.ErrorMessage = tmpModuleStr + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MAX_AIO_AMOUNT")
                        + " " + MAX_ANALOG_AMOUNT.ToString();
                }
            }
            return ret;
        }

        /// <summary>
        /// Check the rule for the max digital module IOPoint.
        /// </summary>
        /// <param name="rackList">rack list</param>
        /// <param name="newModule">new added module</param>
        /// <param name="slotIndex">module slot index</param>
        /// <returns>CheckRuleResult that contain the result of ceheck rule.</returns>
        private CheckRuleResult Rule_MaxDigitalModuleIOPoint(VirtualRackList rackList, IControllerModuleBase newModule, IControllerModuleBase BeSelectedModule)
        {
            CheckRuleResult ret = new CheckRuleResult();
            ret.IsPassCheck = true;
            ret.ErrorMessage = "";
            ret.CheckItem = CHECK_RULE_ITEM.CHECK_MAX_DIGITAL_MODULE_IOPOINT;
            // Applies only when the incoming module is PIO. The other types are not limited by
            // this rule.
            if (newModule.ModuleType == HWProductFunction.PIO)
            {
                int currentRealIOPoints = 0;

                // The main device module's own IO points count toward the limit, so
                // MainDeviceModule must be present on the main rack.
                int MainrackCPUPointers = rackList.MainRack.MainDeviceModule.IOPoints;
                int MainrackCurrentRealIOPoints = rackList.MainRack.RetSumOfDigitalIOPoint();
                MainrackCurrentRealIOPoints += MainrackCPUPointers;

                foreach (IVirtualRack rack in rackList.RemoteRackList)
                {
                    currentRealIOPoints += rack.RetSumOfDigitalIOPoint();
                }

                int currentIOPoints = MainrackCurrentRealIOPoints + currentRealIOPoints;
                // A PIO module being replaced gives back its points before the new module's points
                // are added.
                if ((BeSelectedModule != null) && (BeSelectedModule.ModuleType == HWProductFunction.PIO))
                {
                    currentIOPoints -= BeSelectedModule.IOPoints;
                }
                int newSumIOPoints = currentIOPoints + newModule.IOPoints;
                // Only a sum above 1024 fails. For example, a CPU with 32 points plus 960 in the
                // racks gives 992. A new module with 32 points reaches 1024 and passes, and one
                // with 64 reaches 1056 and fails.
                if (newSumIOPoints > MAX_DIGITAL_IO_POINTS_AMOUNT)
                {
                    ret.IsPassCheck = false;
                    // Lines separated by newlines report the module name, the limit, the sum after
                    // adding, the current sum and the new module's points.
                    ret.ErrorMessage = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_NOT_ALLOW_ADD_MODULE") + "(" + newModule.ModuleName + ")" + "\n" +
                        UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MAX_IO_POINTS") + " " + MAX_DIGITAL_IO_POINTS_AMOUNT.ToString() + "\n" +
                        UIFrameworkManager.LanguageManager.GetString("HWC_MSG_SUM_IO_POINTS") + " " + newSumIOPoints.ToString() + "\n" +
                        UIFrameworkManager.LanguageManager.GetString("HWC_MSG_CURRENT_IO_POINTS") + " " + currentIOPoints.ToString() + "\n" +
                        UIFrameworkManager.LanguageManager.GetString("HWC_MSG_NEW_ADD_MODULE_IO_POINTS") + " " + newModule.IOPoints.ToString();
                }
            }
            return ret;
        }

        /// <summary>
        /// Check the rule for the max total module amount
        /// </summary>
        /// <param name="rackList">rack list</param>
        /// <param name="newModule">new added module</param>
        /// <param name="slotIndex">module slot index</param>
        /// <returns>CheckRuleResult that contain the result of ceheck rule.</returns>
        private CheckRuleResult Rule_MaxTotalModule(VirtualRackList rackList, IControllerModuleBase newModule, IControllerModuleBase BeSelectedModule)
        {
            // Counts modules across the main rack and the remote racks of the currently selected
            // network, and fails at 32 for any incoming module type.
            CheckRuleResult ret = new CheckRuleResult();
            ret.IsPassCheck = true;
            ret.ErrorMessage = "";
            ret.CheckItem = CHECK_RULE_ITEM.CHECK_MAX_TOTAL_RIGHT_MODULE;

            ObservableCollection<HWProductFunction> tempModuleTypeListMain = new ObservableCollection<HWProductFunction>();
            tempModuleTypeListMain.Add(HWProductFunction.PWR);
            tempModuleTypeListMain.Add(HWProductFunction.PWR_Extend);
            // Main rack: RetSumOfModuleWithExceptionList is given PWR and PWR_Extend as
            // exceptions, with SetupPosition.Left.
            int currentModelAmountMain = rackList.MainRack.RetSumOfModuleWithExceptionList(tempModuleTypeListMain, SetupPosition.Left);

            ObservableCollection<HWProductFunction> tempModuleTypeListRemote = new ObservableCollection<HWProductFunction>();
            tempModuleTypeListRemote.Add(HWProductFunction.NIO);

            int currentModelAmountRemote = 0;
            // Only racks of the network selected in ModuleRemoteNetwork are counted, not the
            // fieldbus of the rack being edited. NIO is passed as the exception type.
            FieldbusType tmpFieldbusType = moduleSettingManager.ModuleRemoteNetwork.SelectedNetwork;
            bool isGeted = false;
            ObservableCollection<IVirtualRack> tmpVirtualRackList = rackList.RetRemoteRackInstaceByType(tmpFieldbusType, out isGeted);
            if (isGeted)
            {
                foreach (IVirtualRack rack in tmpVirtualRackList)
                {
                    currentModelAmountRemote += rack.RetSumOfModuleWithExceptionList(tempModuleTypeListRemote, SetupPosition.Left);
                }
            }
            else
            {
                // When no rack collection exists for the selected network, the remote count stays
                // 0 and the rule is decided on the main rack alone.
                HWMsg.WriteToLog("remote network is not exist. " + tmpFieldbusType.ToString(), null);
            }

            int currentModelAmount = currentModelAmountMain + currentModelAmountRemote;
            // Any replacement subtracts one, whatever the replaced module's type. The AIO, PIO and
            // PA rules subtract only for their own type.
            if (BeSelectedModule != null)
            {
                currentModelAmount--; //exclude the modult that is being replaced.
            }
            // With 32 counted modules, adding fails. Replacing one of them gives 31, which passes.
            if (currentModelAmount >= MAX_TOTAL_AMOUNT)
            {
                ret.IsPassCheck = false;

                string tmpModuleStr = "";
                if (BeSelectedModule == null)//error info      
                {
                    tmpModuleStr = newModule.ExtensionNo + " " + newModule.ModuleName + " ";
                }
                else
                {
                    tmpModuleStr = BeSelectedModule.ExtensionNo + " " + BeSelectedModule.ModuleName + " ";
                }
                ret.ErrorMessage = tmpModuleStr + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MAX_TOTAL_MODULE")
                    + " " + MAX_TOTAL_AMOUNT.ToString() + ".";

            }
            return ret;
        }

        /// <summary>
        /// Check the rule for the max one NIO module in remote rack
        /// </summary>
        /// <param name="selectRack">selecred rack</param>        
        /// <param name="newModule">new added module</param>
        /// <param name="slotIndex">module slot index</param>
        /// <returns>CheckRuleResult that contain the result of ceheck rule.</returns>
        private CheckRuleResult Rule_MaxOneNIOInRemoteRack(IVirtualRack selectRack, IControllerModuleBase newModule, int slotIndex, IControllerModuleBase BeSelectedModule)
        {
            // Remote racks only. NIO modules other than the one being replaced are counted, and
            // the check fails only when that count is strictly above 1. A rack holding exactly one
            // NIO passes whatever the incoming module is.
            CheckRuleResult ret = new CheckRuleResult();
            ret.IsPassCheck = true;
            ret.ErrorMessage = "";
            ret.CheckItem = CHECK_RULE_ITEM.CHECK_MAX_ONE_NIO_IN_REMOTE_RACK;
            if (selectRack.RackType == EnumRackType.VIRTUAL_REMOTE)
            {
                int currentModuleAmount = 0;
                foreach (IControllerModuleBase module in selectRack.ModuleLists)
                {
                    if ((module.ModuleType == HWProductFunction.NIO) && (module != BeSelectedModule))
                        currentModuleAmount++;
                }
                if (currentModuleAmount > MAX_NIO_AMOUNT_IN_REMOTE_RACK)
                {
                    ret.IsPassCheck = false;
                    string tmpModuleStr = "";
                    if (BeSelectedModule == null)
                    {
                        tmpModuleStr = newModule.ExtensionNo + " " + newModule.ModuleName + " ";
                    }
                    else
                    {
                        tmpModuleStr = BeSelectedModule.ExtensionNo + " " + BeSelectedModule.ModuleName + " ";
                    }
                    ret.ErrorMessage = tmpModuleStr + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MAX_NETWORK_MODULE_AMOUNT")
                        + " " + MAX_NIO_AMOUNT_IN_REMOTE_RACK.ToString() + ".";
                }
            }
            return ret;
        }

        /// <summary>
        /// Check the rule whether the RegisterAllocated of the newModule can be allocated.
        /// </summary>
        /// <param name="selectRack">selecred rack</param>        
        /// <param name="newModule">new added module</param>
        /// <param name="slotIndex">module slot index</param>
        /// <returns>CheckRuleResult that contain the result of ceheck rule.</returns>
        private CheckRuleResult Rule_RegisterAllocatedOfModule(IVirtualRack selectRack, IControllerModuleBase newModule, int slotIndex, IControllerModuleBase BeSelectedModule)
        {            
            // Asks the register allocator whether the module fits, using the add path when
            // BeSelectedModule is null and the replace path otherwise, split by main or remote
            // rack. A null allocator, or a rack of another type, leaves the result passing.
            CheckRuleResult ret = new CheckRuleResult();
            string errMsg = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_ADDRESS_OVERLAPPED") + "\n" +
                            UIFrameworkManager.LanguageManager.GetString("HWC_MSG_REVISE_ADDRESS_OVERLAPPED");

            string errTblAddressOverlapped = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_TBL_ADDRESS_OVERLAPPED");
            string errTblAddressOutOfRange = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_TBL_ADDRESS_OUT_OF_RANGE");
            ret.IsPassCheck = true;
            ret.ErrorMessage = "";
            ret.CheckItem = CHECK_RULE_ITEM.CHECK_REGISTER_ALLOCATED;

            if (BeSelectedModule == null)
            {
                if (moduleSettingManager.ModuleRegisterAllocator != null)
                {
                    if (selectRack.RackType == EnumRackType.VIRTUAL_REMOTE)
                    {
                        // The remote add check receives the rack's IndexLabel minus one, so a rack
                        // labeled 1 is passed as index 0, together with its module list and the
                        // target slot.
                        int chkRlt = moduleSettingManager.ModuleRegisterAllocator.CanModuleBeAllocatedOnRemoteRack(selectRack.FieldBusType, selectRack, selectRack.ModuleLists, newModule, selectRack.IndexLabel - 1, slotIndex, null);
                        // The allocator returns an int code. Negative codes fail the shared result
                        // object, which is filled in place.
                        GetModuleRegisterAllocationResult(chkRlt, newModule, BeSelectedModule, ret);
                    }
                    else if (selectRack.RackType == EnumRackType.VIRTUAL_MAIN)
                    {
                        int chkRlt = moduleSettingManager.ModuleRegisterAllocator.CanModuleBeAllocatedOnMianRack(selectRack.ModuleLists, newModule, slotIndex);
                        GetModuleRegisterAllocationResult(chkRlt, newModule, BeSelectedModule, ret);
                    }
                }
            }
            else
            {
                if (moduleSettingManager.ModuleRegisterAllocator != null)
                {
                    if (selectRack.RackType == EnumRackType.VIRTUAL_REMOTE)
                    {
                        // The replace checks pass the rack, the incoming module and the module
                        // being replaced, with no slot.
                        int chkRlt = moduleSettingManager.ModuleRegisterAllocator.CanReplaceModuleOnRemoteRack(selectRack, newModule, BeSelectedModule);
                        GetModuleRegisterAllocationResult(chkRlt, newModule, BeSelectedModule, ret);
                    }
                    else if (selectRack.RackType == EnumRackType.VIRTUAL_MAIN)
                    {
                        int chkRlt = moduleSettingManager.ModuleRegisterAllocator.CanReplaceModuleOnMainRack(selectRack, newModule, BeSelectedModule);
                        GetModuleRegisterAllocationResult(chkRlt, newModule, BeSelectedModule, ret);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Turns an allocator code into a failed result. Zero or a positive code leaves rlt
        /// untouched and still passing.
        /// </summary>
        private void GetModuleRegisterAllocationResult(int chkRlt, IControllerModuleBase newModule, IControllerModuleBase BeSelectedModule, CheckRuleResult rlt)
        {
            string errMsg = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_ADDRESS_OVERLAPPED") + "\n" +
                UIFrameworkManager.LanguageManager.GetString("HWC_MSG_REVISE_ADDRESS_OVERLAPPED");
            string errTblAddressOverlapped = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_TBL_ADDRESS_OVERLAPPED");
            string errTblAddressOutOfRange = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_TBL_ADDRESS_OUT_OF_RANGE");
            string ErrMsgString = "";
            if (chkRlt < 0)
            {
                // -1, -2 and -3 prefix the overlap text with D, X or Y. -4 gives the overlap text
                // alone, and -5 the out-of-range text. -6 and any other negative code give the
                // generic overlap text with a revise hint.
                switch (chkRlt)
                {
                    case -1:
                        ErrMsgString = "D " + errTblAddressOverlapped;
                        break;
                    case -2:
                        ErrMsgString = "X " + errTblAddressOverlapped;
                        break;
                    case -3:
                        ErrMsgString = "Y " + errTblAddressOverlapped;
                        break;
                    case -4:
                        ErrMsgString = errTblAddressOverlapped;
                        break;
                    case -5:
                        ErrMsgString = errTblAddressOutOfRange; //"I/O Device Addresses is Out of Range."
                        break;
                    case -6:
                        ErrMsgString = errMsg;
                        break;
                    default:
                        ErrMsgString = errMsg;
                        break;
                }
                string tmpModuleStr = string.Empty;
                if (BeSelectedModule == null)
                {
                    tmpModuleStr = newModule.ExtensionNo + " " + newModule.ModuleName + " ";
                }
                else
                {
                    tmpModuleStr = BeSelectedModule.ExtensionNo + " " + BeSelectedModule.ModuleName + " ";
                }
                // The message always starts with the incoming module's extension number and name,
                // also on a replace. For example, code -2 yields the module's number, name, then
                // "X " and the overlap text.
                rlt.ErrorMessage = newModule.ExtensionNo + " " + newModule.ModuleName + " " + ErrMsgString;
                rlt.IsPassCheck = false;
            }
        }

        /// <summary>
        /// Check the rule for the max positioning module amount
        /// </summary>
        /// <param name="rackList">rack list</param>
        /// <param name="newModule">new added module</param>
        /// <param name="slotIndex">module slot index</param>
        /// <returns>CheckRuleResult that contain the result of ceheck rule.</returns>
        private CheckRuleResult Rule_MaxPositioningModule(VirtualRackList rackList, IControllerModuleBase newModule, IControllerModuleBase BeSelectedModule)
        {
            // Applies only when the incoming module is PA. PA modules are counted over the main
            // rack and every remote rack.
            CheckRuleResult ret = new CheckRuleResult();
            ret.IsPassCheck = true;
            ret.ErrorMessage = "";
            ret.CheckItem = CHECK_RULE_ITEM.CHECK_MAX_ANALOG_MODULE;

            if (newModule.ModuleType == HWProductFunction.PA)
            {
                int currentModelAmountInMainRack = rackList.MainRack.RetSumOfModuleType(HWProductFunction.PA);
                int currentModelAmountInRemoteRack = 0;
                foreach (IVirtualRack rack in rackList.RemoteRackList)
                {
                    currentModelAmountInRemoteRack += rack.RetSumOfModuleType(HWProductFunction.PA);
                }

                int currentModelAmount = currentModelAmountInMainRack + currentModelAmountInRemoteRack;
                // Replacing a PA module frees its place. Eight PA modules block an added PA
                // module, and replacing one of the eight gives 7, which passes.
                if ((BeSelectedModule != null) && (BeSelectedModule.ModuleType == HWProductFunction.PA))
                {
                    currentModelAmount--;
                }
                if (currentModelAmount >= MAX_PIO_AMOUNT_IN_MAIN_RACK)
                {
                    ret.IsPassCheck = false;

                    string tmpModuleStr = "";
                    if (BeSelectedModule == null)
                    {
                        tmpModuleStr = newModule.ExtensionNo + " " + newModule.ModuleName + " ";
                    }
                    else
                    {
                        tmpModuleStr = BeSelectedModule.ExtensionNo + " " + BeSelectedModule.ModuleName + " ";
                    }
                    ret.ErrorMessage = tmpModuleStr + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_MAX_PIO_AMOUNT")
                        + " " + MAX_PIO_AMOUNT_IN_MAIN_RACK.ToString();
                }
            }
            return ret;
        }

        /// <summary>
        /// Check the rule for the special module.
        /// </summary>
        /// <param name="selectRack">selecred rack</param>        
        /// <param name="newModule">new added module</param>
        /// <param name="slotIndex">module slot index</param>
        /// <returns>CheckRuleResult that contain the result of ceheck rule.</returns>
        private CheckRuleResult Rule_NotSpecialModule(IVirtualRack selectRack, IControllerModuleBase module, int slotIndex)
        {
            // Fails for AS04SIL-A in any rack or slot. The aggregator treats this result as a
            // warning that does not block the change.
            CheckRuleResult ret = new CheckRuleResult();
            ret.IsPassCheck = true;
            ret.ErrorMessage = "";
            ret.CheckItem = CHECK_RULE_ITEM.CHECK_SPECIAL_MODULE;

            string ioLinkWarning = null;
            if ((module.ModuleName == MODULE_NAME_AS04SIL_A))
            {               
                    ioLinkWarning = "IO-LINK : " + UIFrameworkManager.LanguageManager.GetString("PRG_IS_NOT_SUPPORTED_BY_CURRENT_VERSION");
                    ret.IsPassCheck = false;
            }

            // ioLinkWarning is non-empty only after the part name matched, so the location prefix
            // is built only for AS04SIL-A.
            if (!string.IsNullOrEmpty(ioLinkWarning))
            {
                // IndexLabel 0 is labeled as the CPU group. Any other label is named as a remote
                // group with its number. For example, label 2 and slot 3 give the remote group
                // text "-2, ", the module text "-3. ", then the IO-LINK warning.
                if (selectRack.IndexLabel == 0)
                {
                    ioLinkWarning = UIFrameworkManager.LanguageManager.GetString("HWC_TBL_CPU_GROUP") + ", "
                    + UIFrameworkManager.LanguageManager.GetString("HWC_MODULE") + "-" + slotIndex.ToString() + ". "
                    + ioLinkWarning;
                }
                else
                {
                    ioLinkWarning = UIFrameworkManager.LanguageManager.GetString("HWC_TBL_REMOTE_GROUP") + "-" + selectRack.IndexLabel.ToString() + ", "
                    + UIFrameworkManager.LanguageManager.GetString("HWC_MODULE") + "-" + slotIndex.ToString() + ". "
                    + ioLinkWarning;
                }
                ret.ErrorMessage = ioLinkWarning;
            }

            return ret;
        }

        #endregion

        #region IDisposable Members

        // To detect redundant calls
        private bool disposedValue = false;

        /// <summary>
        /// Dispose the unmanaged resources of this object and raise its finalizer
        /// </summary>
        public void Dispose()
        {
            // do not change this code. Put cleanup code in Dispose(bool disposing) below.
            Dispose(true);
        }
        #endregion
    }
}
