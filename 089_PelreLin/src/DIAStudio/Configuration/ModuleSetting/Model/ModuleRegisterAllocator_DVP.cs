/*
 * Assigns register addresses to the modules placed beside the CPU on the main rack and keeps the
 * rack's address summary text in step with them. The CPU's own input and output blocks always
 * start at 0. Modules to the right of the CPU are packed upward from 28000 and modules to its left
 * upward from 29000, ten words per module in total; for W registers each side is checked against
 * an 80-address window. The constructor lays out the CPU block and the summary, then subscribes to
 * the rack list: module insertions and removals rerun the side allocation, and CPU point changes
 * rerun the CPU block. In both cases the rack summary strings are rebuilt last, and Dispose
 * removes both subscriptions. The Can... methods answer placement and replacement checks with 0 or
 * a negative code, while several of the interface members for remote racks return fixed values.
 */
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.ProjectFile.Latest;
// ProjectFile.Latest also declares a RegisterType (log rows of 123); this file means the module's.
using RegisterType = PelreLin.DranoVel.Configuration.CommonModel.EnumData.RegisterType;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

using PelreLin.DranoVel.Configuration.ModuleSetting.Model;

namespace PelreLin.DIAStudio.Configuration.ModuleSetting.Model
{
    /// <summary>
    /// Holds the shared rack list and stays subscribed to two of its events, so an instance keeps
    /// reacting to rack changes until Dispose is called.
    /// </summary>
    public class ModuleRegisterAllocator_DVP : IModuleRegisterAllocator, IDisposable
    {
        
        #region Private Const Fields

        /// <summary>
        /// Every non-dummy side module is given this many words in total: its own input length plus
        /// an output length derived as ten minus that input length.
        /// </summary>
        private const int RegisterLength_Ten = 10;
        private const int RegisterLength_FiveHundred = 500;
        private const int Begin_RegisterD_Address_Right = 28000;// 右側模組暫存器 D 編號的起始位址。
        private const int Begin_RegisterD_Address_Left = 29000;// 左側模組暫存器 D 編號的起始位址。
        private const int Begin_RegisterD_Address_CommunicationModule = 16000;// 通訊模組 D 暫存器起始位置(RTU模式使用 16000~17199 / ASCII模式使用 16000~19199)
        /// <summary>
        /// Together with the start constants these bound each side to 80 addresses, 28000–28079 on
        /// the right and 29000–29079 on the left, which is room for eight ten-word modules per
        /// side.
        /// </summary>
        private const int End_RegisterD_Address_Right = 28079;// 右側模組暫存器 D 的最末位址。
        private const int End_RegisterD_Address_Left = 29079;// 左側模組暫存器 D 的最末位址。
        private const int End_RegisterD_Address_CommunicationModule = 19999;// 通訊模組(NET-DNET、NET-EIP、NET-MODRTU-M)的模組暫存器 D 最終位置(RTU模式使用 17199 / ASCII模式)
        /// <summary>
        /// The Can... methods return 0 when a step is allowed and one of these negatives otherwise;
        /// the methods shown here return only ErrorD, ErrorOutOfRange and ErrorModuleSide.
        /// </summary>
        private const int OK = 0;
        private const int ErrorD = -1;
        private const int ErrorX = -2;
        private const int ErrorY = -3;
        private const int ErrorModAddr = -4;
        private const int ErrorOutOfRange = -5;
        private const int ErrorModuleSide = -6;
        private const int Error = -99;

        #endregion

        #region Private Fields
        // 主要硬體設備資訊。
        private CommonHWinfo cpuHWinfo;
        // 這是主要的 VirtualRackList 實例，包含所有 VirtualRack
        private VirtualRackList virtualRackList;
        // Is input or ouput bit register
        private int bitLength_regXY;
        #endregion


        #region Set Data
        /// <summary>
        /// Invoked with a side module after its blocks are reassigned, and with the CPU module
        /// after its point count changes; while it is null, notifications are simply skipped.
        /// </summary>
        public Action<IControllerModuleBase> Event_ChangeRegisterAddress { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// The rack list must already hold a main rack with a main device module, because both
        /// calls below read it straight away.
        /// </summary>
        public ModuleRegisterAllocator_DVP(VirtualRackList virtualRackList, CommonHWinfo CPUInfo)
        {
            cpuHWinfo = CPUInfo;
            this.virtualRackList = virtualRackList;


            // The CPU block is laid out first because the summary built next copies the CPU's
            // start address and range text into the rack.
            RefreshCPUNormalExchangeRegisterRange();
            GetRegistersStartAddrAndRangeForARack(virtualRackList.MainRack);

            // issue DIAStudio-617
            this.virtualRackList.Event_MainRack_Module_CollectionChanged += Method_Event_MainRack_ModuleLists_CollectionChanged;
            this.virtualRackList.Event_ModuleDigitalIOPointsChanged += Method_Event_MainDeviceDIOPointsChanged;
        }
        #endregion

        #region HWMsg and NumberSystem
        /// <summary>
        /// Used to post allocation warnings to the error list under the main device's project tree
        /// name.
        /// </summary>
        HWMsg HWMsg = new HWMsg();
        /// <summary>
        /// Number base used to print the start and end of non-W blocks, so an end address of 15
        /// prints as 17.
        /// </summary>
        int numeralSystem_XY = 8;
        string Symbol_Dash = "-";
        #endregion

        #region CPU normal X/Y
        /// <summary>
        /// 刷新機架0的位址。調整總表1000-1049或1050-1199。
        /// </summary>
        private void RefreshCPUNormalExchangeRegisterRange()
        {//主機
            // Both CPU blocks start at 0, and each is laid out only when its point count is
            // positive; with zero points that block keeps its previous values.
            IControllerModuleBase mainDevice = virtualRackList.MainRack.MainDeviceModule;
            if (mainDevice.InputPoints > 0)
            {
                ArrangeModuleRegisterInfo(mainDevice, true, 0);
            }

            if (mainDevice.OutputPoints > 0)
            {
                ArrangeModuleRegisterInfo(mainDevice, false, 0);
            }
        }
        #endregion

        #region Allocate the Addresses for Additional and Removal of  Modules
        /// <summary>
        /// Method_s the event main rack module lists_ collection changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs"/> instance containing the event data.</param>
        private void Method_Event_MainRack_ModuleLists_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // issue  DIAStudio-783
            // If true means success
            // If false means fail index not changed
            if (!AllocateRegisterForAdditionalandRemovalModule(virtualRackList, null))
            {
                // Allocation failed. During a scan an "address modified" warning goes to the error
                // list, during migration only a log entry is written, and otherwise an "address
                // affected" warning is posted.
                if (virtualRackList.IsScan)
                {
                    ResetIO(FieldbusType.Tableview);

                    // When a module is inserted for this message does not need use
                    var message = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_INFORM_ADDR_MODIFIED");

                    HWMsg.MessageToErrorList(ErrorListItemType.Warning,
                        message,
                        UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"),
                        cpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                }
                else if (virtualRackList.IsMigrating)
                {
                    // When migrating not need to insert and remove a module.
                    var message = $"{cpuHWinfo.mainDeviceProjectTreeNodeDisplayName} Registet Allocator {UIFrameworkManager.LanguageManager.GetString("HWC_MSG_INFORM_ADDR_AFFECTED")}";
                    LogService.Warn(message);
                }
                else
                {
                    var message = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_INFORM_ADDR_AFFECTED");

                    HWMsg.MessageToErrorList(ErrorListItemType.Warning,
                        message,
                        UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"),
                        cpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                }
            }

            // Runs whether or not allocation succeeded, so the summary shows whatever addresses
            // the modules now hold, including any written before a failure.
            GetRegistersStartAddrAndRangeForARack(virtualRackList.MainRack);
        }

        /// <summary>
        /// 刷新機架0的位址。調整總表1000-1049或1050-1199。
        /// </summary>
        private void Method_Event_MainDeviceDIOPointsChanged(IControllerModuleBase module)
        {//主機
            // Only a CPUMCKS module triggers a refresh, and the refresh always works on the main
            // rack's main device; point changes on other modules are ignored here.
            if (module.ModuleType == HWProductFunction.CPUMCKS)
            {
                RefreshCPUNormalExchangeRegisterRange();
                Event_ChangeRegisterAddress?.Invoke(module);

                GetRegistersStartAddrAndRangeForARack(virtualRackList.MainRack);
            }
        }

        /// <summary>
        /// 重新分配模組暫存器。
        /// 模組新增、刪除時使用。
        /// 目前有硬體清單、結合軟元件清單的Project tree 會受影響。
        /// Return: If True means success, if False means fail index not changed.
        /// Issue  DIAStudio-783 BUG index of module change when module have not success allocate addr.
        /// </summary>
        /// <param name="rackList"></param>
        /// <param name="virtualRacksByFieldbus"></param>
        public bool AllocateRegisterForAdditionalandRemovalModule(VirtualRackList rackList, ObservableCollection<IVirtualRack> virtualRacksByFieldbus)
        {
            // Stays true when neither side needs allocating. A failure on the left leaves it
            // false, which also stops the right side from being allocated.
            bool ret = true;
            //若主機被刪除，取得CPU的位置，預設是-1。
            int indexCPU = rackList.MainRack.ModuleLists.IndexOf(rackList.MainRack.MainDeviceModule);
            //最左邊有設定的模組位置，若沒有找到，則會是-1。
            int indexNearCPUmostLeftModule = rackList.MainRack.ModuleLists.IndexOf(rackList.MainRack.ModuleLists.FirstOrDefault(x => x.SetupPosition == SetupPosition.Left));
            //最右邊有設定的模組位置，若沒有找到，則會是-1。
            int indexMostRightModule = rackList.MainRack.ModuleLists.IndexOf(rackList.MainRack.ModuleLists.LastOrDefault(x => x.SetupPosition == SetupPosition.Right));
            //如果主機有被刪除，主機的位置不會是-1(因為有預設的空白模組)，需要刷新左側的位置與主機I/O的位置。
            if (indexCPU >= 0)
            {
                RefreshCPUNormalExchangeRegisterRange();
            }

            // For the list L1, L2, CPU, R1, the CPU index is 2, the first Left module is at 0 and
            // the last Right module is at 3. Left allocation runs only when some Left module
            // exists in front of the CPU.
            if (indexNearCPUmostLeftModule > -1 && indexCPU > indexNearCPUmostLeftModule)
            {
                ret = AllocateRegisterRange_LeftModules(indexCPU, indexNearCPUmostLeftModule, virtualRackList.MainRack);
            }

            //indexCPU cannot be -1
            if (indexCPU > -1 && indexCPU <= indexMostRightModule)
            {
                // The right side is addressed only if the left succeeded; otherwise right-side
                // modules keep their earlier addresses. With the CPU at index 2 and the last Right
                // module at 5, slots 3 to 5 are walked.
                ret = ret ? AllocateRegisterRange_RightModules(indexCPU, indexMostRightModule, virtualRackList.MainRack) : ret;

            }
            return ret;
        }

        /// <summary>
        /// 右側扣除Remote I/O的位址分配。
        /// Issue DIAStudio-1183, modules are fixed to 10 W-related registers now.
        /// The WDR / RDR are removed now.
        /// </summary>
        /// <param name="cpuIdx">CPU位置</param>
        /// <param name="mostRightModuleIdx">最右側模組位置</param>
        /// <param name="rack">機架</param>
        private bool AllocateRegisterRange_RightModules(int cpuIdx, int mostRightModuleIdx, VirtualRack rack)
        {
            // Becomes false as soon as a W block would end past 28079. The loop stops there: the
            // failing module keeps the start just written without its end and text being rebuilt,
            // and modules further right are not changed.
            bool ret = true;
            // Addresses are packed in slot order with no gaps. A module with input length 4 gets
            // 28000–28003 for input and 28004–28009 for output, and the next module starts at
            // 28010.
            int baseAddress = Begin_RegisterD_Address_Right;
            for (int i = cpuIdx + 1; i <= mostRightModuleIdx; i++)
            {
                IControllerModuleBase module = rack.ModuleLists[i];
                // Dummy modules and CPUNoMC modules take no addresses and do not advance the base.
                if (!module.IsDummyModule && module.ModuleType != HWProductFunction.CPUNoMC)
                {
                    //Bit性摘要位置
                    if (module.RegInputAddressLength > 0)
                    {
                        module.RegInputAddressStart = baseAddress;
                        baseAddress += module.RegInputAddressLength;

                        // The last address of the block is checked, not the next base. The eighth
                        // ten-word module ends at 28079 and passes, while a ninth would end at
                        // 28089 and fails; non-W types are never range-checked.
                        ret = IsRegisterAddressLegal(module.RegInputType, baseAddress - 1, (int)SetupPosition.Right);

                        if (ret == false)
                        {
                            break;
                        }
                        ArrangeModuleRegisterInfo(module, true, module.RegInputAddressStart);
                    }

                    //DIAStudio-1183 左右兩邊都有最低10個字
                    module.RegOutputAddressLength = RegisterLength_Ten - module.RegInputAddressLength;

                    //Word性摘要位置
                    if (module.RegOutputAddressLength > 0)
                    {
                        // The output length was just set to ten minus the input length, so an
                        // input length of 10 or more leaves no output block to assign.
                        module.RegOutputAddressStart = baseAddress;
                        baseAddress += module.RegOutputAddressLength;

                        ret = IsRegisterAddressLegal(module.RegOutputType, baseAddress - 1, (int)SetupPosition.Right);
                        if (ret == false)
                        {
                            break;
                        }
                        ArrangeModuleRegisterInfo(module, false, module.RegOutputAddressStart);
                    }

                    // Raised once per module whose blocks were both placed; a module whose check
                    // failed is not reported.
                    if (Event_ChangeRegisterAddress != null)
                    {
                        Event_ChangeRegisterAddress(module);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// 左側扣除Remote I/O的位址分配。
        /// Issue DIAStudio-1183, modules are fixed to 10 W-related registers now.
        /// The WDR / RDR are removed now.
        /// </summary>
        /// <param name="cpuIdx">CPU位置</param>
        /// <param name="mostLeftModuleIdx">最左側模組位置</param>
        /// <param name="rack">機架</param>
        private bool AllocateRegisterRange_LeftModules(int cpuIdx, int mostLeftModuleIdx, VirtualRack rack)
        {
            bool ret = true;
            // Mirrors the right-side method but walks outward from the CPU. The module next to the
            // CPU gets 29000–29009, the one beyond it 29010–29019, and so on, so the leftmost
            // module holds the highest addresses.
            int baseAddress = Begin_RegisterD_Address_Left;
            for (int i = cpuIdx - 1; i >= mostLeftModuleIdx; i--)
            {
                IControllerModuleBase module = rack.ModuleLists[i];
                // As on the right, dummy and CPUNoMC modules are passed over without consuming
                // addresses.
                if (!module.IsDummyModule && module.ModuleType != HWProductFunction.CPUNoMC)
                {
                    //Bit性摘要位置
                    if (module.RegInputAddressLength > 0)
                    {
                        module.RegInputAddressStart = baseAddress;
                        baseAddress += module.RegInputAddressLength;

                        // The literal 3 selects the 29000–29079 window in IsRegisterAddressLegal.
                        ret = IsRegisterAddressLegal(module.RegInputType, baseAddress - 1, 3);
                        if (ret == false)
                        {
                            break;
                        }
                        ArrangeModuleRegisterInfo(module, true, module.RegInputAddressStart);
                    }

                    //DIAStudio-1183 左右兩邊都有最低10個字
                    module.RegOutputAddressLength = RegisterLength_Ten - module.RegInputAddressLength;

                    //Word性摘要位置
                    if (module.RegOutputAddressLength > 0)
                    {
                        module.RegOutputAddressStart = baseAddress;
                        baseAddress += module.RegOutputAddressLength;

                        ret = IsRegisterAddressLegal(module.RegOutputType, baseAddress - 1, 3);
                        if (ret == false)
                        {
                            break;
                        }
                        ArrangeModuleRegisterInfo(module, false, module.RegOutputAddressStart);
                    }
                    if (Event_ChangeRegisterAddress != null)
                    {
                        Event_ChangeRegisterAddress(module);
                    }
                }
            }
            return ret;
        }
        #endregion

        #region Can Module Bex Allocated On Mian Rack
        /// <summary>
        /// 主機可否被允許安裝 , 若位置足夠則允許否則不允許。
        /// </summary>
        /// <param name="moduleList">主機Rack列表</param>
        /// <param name="module">安裝的模組</param>
        /// <param name="slotIdx">位置</param>
        public int CanModuleBeAllocatedOnMianRack(ObservableCollection<IControllerModuleBase> moduleList, IControllerModuleBase module, int slotIdx)
        {
            int ret = OK;

            IControllerModuleBase lastLeftSideModuleToCPU;
            if (module.SetupPosition == SetupPosition.Right)
            {
                // For a Right module, the last Right module in the list is taken; allocation gives
                // it the highest right-side address.
                lastLeftSideModuleToCPU = moduleList.LastOrDefault(x => x.IsDummyModule == false && x.ModuleType != HWProductFunction.CPUMCKS && x.SetupPosition == SetupPosition.Right);
            }
            else
            {
                // For a Left module, the first Left module in the list is taken: it is farthest
                // from the CPU and so holds the highest left-side address. CPUNoMC is skipped, as
                // in allocation.
                lastLeftSideModuleToCPU = moduleList.FirstOrDefault(x => x.IsDummyModule == false && x.ModuleType != HWProductFunction.CPUMCKS && x.SetupPosition == SetupPosition.Left && x.ModuleType != HWProductFunction.CPUNoMC);
            }

            int finalAddr = 0;
            // With no addressed module on that side, the placement is allowed.
            if (lastLeftSideModuleToCPU != null)
            {
                if (lastLeftSideModuleToCPU.RegInputAddressStart > 0)
                {
                    // finalAddr is where the next ten-word block would start. A last module at
                    // 28060 gives 28070, which passes; one at 28070 gives 28080, which is past
                    // 28079 and is refused.
                    finalAddr = lastLeftSideModuleToCPU.RegInputAddressStart + RegisterLength_Ten;
                }
                else
                {
                    // The output start is used when the module has no input block. If neither
                    // start was ever set, finalAddr is 10, which is below the side's first
                    // address, so the result is out of range.
                    finalAddr = lastLeftSideModuleToCPU.RegOutputAddressStart + RegisterLength_Ten;
                }

                if (module.SetupPosition == SetupPosition.Right)
                {
                    if ((finalAddr > End_RegisterD_Address_Right) || (finalAddr < Begin_RegisterD_Address_Right))
                    {
                        ret = ErrorOutOfRange;
                    }
                }
                else
                {
                    if ((finalAddr > End_RegisterD_Address_Left) || (finalAddr < Begin_RegisterD_Address_Left))
                    {
                        ret = ErrorOutOfRange;
                    }
                }

            }

            return ret;
        }
        #endregion

        #region Can Module Bex Allocated On Remote Rack
        /// <summary>
        /// 遠端IO是否容許位址給定。
        /// 此方法真正Checke時不走這裡。
        /// RemoteIO的Check規則在ModuleCheckRule_DVP中的 CheckModuleAddress 有實作。
        /// 此方法不做實作。
        /// </summary>
        /// <param name="ignoreModule">被取代、並不實際存在於machine而不需被計算位址的module</param>
        public int CanModuleBeAllocatedOnRemoteRack(FieldbusType fieldbusType, IVirtualRack moduleRack, ObservableCollection<IControllerModuleBase> moduleList, IControllerModuleBase module, int rackIdx, int slotIdx, IControllerModuleBase ignoreModule)
        {
            // Returns ErrorD for every input.
            return ErrorD;
        }
        #endregion       

        #region Can Replace Module On Mian Rack
        /// <summary>
        /// 主機可否被Replace , 在同一側即可替換，左右兩側無法相互替換。
        /// </summary>
        /// <param name="rack">主機Rack</param>
        /// <param name="newModule">被換的模組</param>
        /// <param name="beReplacedModule">換入/被換的模組</param>
        public int CanReplaceModuleOnMainRack(IVirtualRack rack, IControllerModuleBase newModule, IControllerModuleBase beReplacedModule)
        {
            int ret = OK;
            // The side check needs both modules; if either is null, the replacement is reported as
            // allowed. A Left module can never replace a Right one or the reverse.
            if (newModule != null && beReplacedModule != null && newModule.SetupPosition != beReplacedModule.SetupPosition)
            {
                ret = ErrorModuleSide;
            }
            return ret;
        }
        #endregion

        #region Can Replace Module On Remote Rack
        /// <summary>
        /// 遠端IO是否容許Replace。
        /// 此方法真正Checke時不走這裡。
        /// </summary>
        public int CanReplaceModuleOnRemoteRack(IVirtualRack rack, IControllerModuleBase newModule, IControllerModuleBase beReplacedModule)
        {
            // Returns ErrorD for every input.
            return ErrorD;
        }
        #endregion

        #region For Module Task
        /// <summary>
        /// 確認該Rack是否為第一個device，Rack為主機或遠端皆可判斷。
        /// 目前沒有使用。
        /// </summary>
        public bool IsFirstRegisterTypeInARack(IVirtualRack rack, int slotIndex, RegisterType regType, bool inout)
        {
            //machine module正式被新增進入moduleList之前使用。
            return false;
        }
        #endregion

            #region For Each Type of Register Address
        /// <summary>
        /// 確認登錄位址在不在允許範圍內，若是不合法則會回傳false，反之合法則回傳True。
        /// </summary>
        public bool IsRegisterAddressLegal(RegisterType regType, int address, int configType)
        {
            // Starts true, so any register type or side without a rule passes; only W registers
            // are bounded.
            bool bRet = true;
            try
            {
                switch (regType)
                {
                    case RegisterType.W:
                        // configType picks the window: the Right value checks 28000–28079, 3
                        // checks 29000–29079, and any other value leaves the address unchecked.
                        switch (configType)
                        {
                            case (int)SetupPosition.Right:
                                if (address > End_RegisterD_Address_Right || address < Begin_RegisterD_Address_Right)
                                {
                                    return false;
                                }
                                break;
                            case 3:
                                if (address > End_RegisterD_Address_Left || address < Begin_RegisterD_Address_Left)
                                {
                                    return false;
                                }
                                break;
                        }
                        break;

                    case RegisterType.X:
                        break;

                    case RegisterType.Y:
                        break;

                    case RegisterType.D_AS:
                        break;

                    case RegisterType.D_Remote:
                        //DIASTUDIO-861 不須限制。
                        break;

                    case RegisterType.Z:
                        //Z為變址暫存器
                        break;
                }
                return bRet;
            }
            catch (Exception)
            {
                // Any exception raised during the check is turned into a false result.
                bRet = false;
                return bRet;
            }
        }
        #endregion

        #region Is Virtual RackList Register Address Available
        /// <summary>
        /// 同Type的Rack同一Type同地址有重複限制，暫停開發。
        /// </summary>
        public bool IsVirtualRackListRegisterAddressAvailable(ObservableCollection<IVirtualRack> srcRackList, RegisterType regType, int rackIndex, int slotIndex, int address)
        {
            // Returns false for every input.
            return false;
        }
        #endregion

        #region Set Data
        /// <summary>
        /// HWConfig不使用，請見ModuleSettingManager.VirtualRackList_ModuleChanged。
        /// </summary>
        public void ResetIO(FieldbusType selFieldbusType)
        {
            // Returns without doing anything, so the call from the collection-changed handler has
            // no effect.
            return;
        }

        /// <summary>
        /// 將一個模組的暫存器起始、結束位置與其顯示字串安排妥當。
        /// AS350、AS300共用。
        /// 修改DIAStudio-1002
        /// </summary>
        private void ArrangeModuleRegisterInfo(IControllerModuleBase module, bool isInput, int regAddrStart)
        {

            // The caller must already have set the length for this direction. A zero length clears
            // the start, end and text and ignores regAddrStart.
            if (isInput)
            {
                if (module.RegInputAddressLength == 0)
                {
                    module.RegInputAddressStart = 0;
                    module.RegInputAddressEnd = 0;
                    module.RegInputAddressRange = "";
                    return;
                }

                //Bit性摘要位置
                if (module.RegInputType == RegisterType.W)
                {
                    // W blocks use the register length and decimal text. A start of 28000 with
                    // length 4 ends at 28003 and prints as W28000-W28003; a length of 1 prints
                    // just W28000.
                    module.RegInputAddressStart = regAddrStart;
                    module.RegInputAddressEnd = module.RegInputAddressStart + module.RegInputAddressLength - 1;

                    if (module.RegInputAddressLength == 1)
                    {
                        module.RegInputAddressRange = module.RegInputType + module.RegInputAddressStart.ToString();
                    }
                    else
                    {
                        module.RegInputAddressRange = module.RegInputType + module.RegInputAddressStart.ToString() + Symbol_Dash + module.RegInputType + module.RegInputAddressEnd.ToString();
                    }
                }
                //Word性摘要位置
                else
                {
                    module.RegInputAddressStart = regAddrStart;

                    // Other types size the block by point count and print both ends in base 8. A
                    // start of 0 with 16 points ends at 15 and prints as the type name with 0, a
                    // dash, the type name and 17.
                    module.RegInputAddressEnd = module.RegInputAddressStart + module.InputPoints - 1;

                    if (module.InputPoints == 1)
                    {
                        module.RegInputAddressRange = module.RegInputType + Convert.ToString(module.RegInputAddressStart, numeralSystem_XY);
                    }
                    else
                    {
                        module.RegInputAddressRange = module.RegInputType + Convert.ToString(module.RegInputAddressStart, numeralSystem_XY) + Symbol_Dash + module.RegInputType + Convert.ToString(module.RegInputAddressEnd, numeralSystem_XY);
                    }
                }
            }
            else
            {
                // The output direction follows the same rules, using the output length, output
                // points and output type.
                if (module.RegOutputAddressLength == 0)
                {
                    module.RegOutputAddressStart = 0;
                    module.RegOutputAddressEnd = 0;
                    module.RegOutputAddressRange = "";
                    return;
                }
                //Bit性摘要位置
                if (module.RegOutputType == RegisterType.W)
                {
                    module.RegOutputAddressStart = regAddrStart;
                    module.RegOutputAddressEnd = module.RegOutputAddressStart + module.RegOutputAddressLength - 1;

                    if (module.RegOutputAddressLength == 1)
                    {
                        module.RegOutputAddressRange = module.RegOutputType + module.RegOutputAddressStart.ToString();
                    }
                    else
                    {
                        module.RegOutputAddressRange = module.RegOutputType + module.RegOutputAddressStart.ToString() + Symbol_Dash + module.RegOutputType + module.RegOutputAddressEnd.ToString();
                    }
                }
                //Word性摘要位置
                else
                {
                    module.RegOutputAddressStart = regAddrStart;

                    module.RegOutputAddressEnd = module.RegOutputAddressStart + module.OutputPoints - 1;

                    if (module.OutputPoints == 1)
                    {
                        module.RegOutputAddressRange = module.RegOutputType + Convert.ToString(module.RegOutputAddressStart, numeralSystem_XY);
                    }
                    else
                    {
                        module.RegOutputAddressRange = module.RegOutputType + Convert.ToString(module.RegOutputAddressStart, numeralSystem_XY) + Symbol_Dash + module.RegOutputType + Convert.ToString(module.RegOutputAddressEnd, numeralSystem_XY);
                    }
                }
            }
        }

        /// <summary>
        /// 取得指定rack（機架）的暫存器開始位址與範圍。
        /// </summary>
        public void GetRegistersStartAddrAndRangeForARack(IVirtualRack rack)
        {
            //當Left有設備時，確定Right有無設備。
            bool bRight = false;
            // These flags record whether any addressed module sits on that side and decide which
            // parts of the D summary are written.
            bool bLeft = false;
            int rightLastAddress = 0;
            int leftLastAddress = 0;

            //由CPU的XY開始位址，與X、Y最後一個設備的結尾。
            IControllerModuleBase cpuBase = rack.ModuleLists.FirstOrDefault(x => x.IsDummyModule == false && x.ModuleType == HWProductFunction.CPUMCKS);
            // Without a CPUMCKS module, or when a block length is zero, the rack's X or Y fields
            // keep their previous values.
            if (cpuBase != null)
            {
                if (cpuBase.RegInputAddressLength > 0)
                {
                    rack.XStartAddress = cpuBase.RegInputAddressStart.ToString();
                    rack.XAddressRange = cpuBase.RegInputAddressRange;
                }
                if (cpuBase.RegOutputAddressLength > 0)
                {
                    rack.YStartAddress = cpuBase.RegOutputAddressStart.ToString();
                    rack.YAddressRange = cpuBase.RegOutputAddressRange;
                }
            }

            //取得右側最後一個模組的結束位址。
            IControllerModuleBase rightLastModule = rack.ModuleLists.LastOrDefault(x => !x.IsDummyModule && x.ModuleType != HWProductFunction.CPUMCKS && x.SetupPosition == SetupPosition.Right);
            // The last Right module ends highest on the right. Its output end is preferred, its
            // input end is used when the output end is 0, and the end stays 0 if both are 0.
            if (rightLastModule != null)
            {
                bRight = true;
                if (rightLastModule != null && rightLastModule.RegOutputAddressEnd > 0)
                {
                    rightLastAddress = rightLastModule.RegOutputAddressEnd;
                }
                else if (rightLastModule != null && rightLastModule.RegInputAddressEnd > 0)
                {
                    rightLastAddress = rightLastModule.RegInputAddressEnd;
                }
            }
            //取得左側最後一個模組的結束位址。
            IControllerModuleBase leftLastModule = rack.ModuleLists.FirstOrDefault(x => !x.IsDummyModule && x.ModuleType != HWProductFunction.CPUMCKS && x.SetupPosition == SetupPosition.Left);
            // The first Left module in the list is the one farthest from the CPU and so ends
            // highest on the left.
            if (leftLastModule != null)
            {
                bLeft = true;
                if (leftLastModule != null && leftLastModule.RegOutputAddressEnd > 0)
                {
                    leftLastAddress = leftLastModule.RegOutputAddressEnd;
                }
                else if (leftLastModule != null && leftLastModule.RegInputAddressEnd > 0)
                {
                    leftLastAddress = leftLastModule.RegInputAddressEnd;
                }
            }

            // Both strings are cleared first and then rebuilt from the side flags.
            rack.DStartAddress = "";
            rack.DAddressRange = "";

            //右側有I/O設備模組。
            if (bRight)
            {
                rack.DStartAddress = Begin_RegisterD_Address_Right.ToString();
                rack.DAddressRange = "D" + Begin_RegisterD_Address_Right.ToString() + "~D" + rightLastAddress.ToString();
            }//左側有I/O設備模組。
            if (bLeft)
            {
                // The left part is appended after a slash. Ends of 28019 and 29009 give
                // 28000/29000 and D28000~D28019/D29000~D29009; with only a left side, the text
                // begins with the slash.
                rack.DStartAddress = rack.DStartAddress + "/" + Begin_RegisterD_Address_Left.ToString();
                rack.DAddressRange = rack.DAddressRange + "/" + "D" + Begin_RegisterD_Address_Left.ToString() + "~D" + leftLastAddress.ToString();
            }//無設備模組。
            if (!bRight && !bLeft)
            {
                rack.DStartAddress = "";
                rack.DAddressRange = "";
            }
        }

        /// <summary>
        /// 給使用者設定暫存器設置的範圍，於Config Rack裡按右鍵執行。
        /// 目前沒使用。
        /// </summary>
        public bool SetRegisterStartAddressOfRack(ObservableCollection<IVirtualRack> srcRackList, IVirtualRack selectedRack, RegisterType regType, int newStartAddr)
        {

            // Returns false for every input and changes no start address.
            return false;

        }
        #endregion


        #region IDisposable Support
        public void Dispose()
        {
            // Unhooks both handlers so the rack list stops calling into this instance; otherwise a
            // discarded allocator would still reallocate on every module change.
            virtualRackList.Event_MainRack_Module_CollectionChanged -= Method_Event_MainRack_ModuleLists_CollectionChanged;
            virtualRackList.Event_ModuleDigitalIOPointsChanged -= Method_Event_MainDeviceDIOPointsChanged;
        }
        #endregion
    }
}
