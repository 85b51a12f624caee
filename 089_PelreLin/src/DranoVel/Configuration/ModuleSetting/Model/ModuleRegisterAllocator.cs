/*
 * Assigns and checks PLC register addresses (X, Y and D) for the modules of a main rack and of the
 * remote racks on the selected fieldbus, and formats the address range strings shown for modules,
 * function cards and racks. The constructor builds rack summaries and subscribes to rack events.
 * Each add or remove event normalizes D lengths, then runs an incremental pass over the main rack
 * and then each remote rack, threading X, Y and D cursors by ref so each rack continues where the
 * previous one ended. A failed pass during a scan falls back to ResetIO, which lays every module
 * out again in sequence, and rack summaries and function card blocks are recomputed afterwards.
 * The Can... and Is... checks compare a candidate's lengths with the highest address before it and
 * the lowest after it, found by FindMaxRegisterAddress and FindMinRegisterAddress, and return OK
 * or a negative code.
 */
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.ProjectFile.Latest;
// ProjectFile.Latest also declares a RegisterType (log rows of 123); this file means the module's.
using RegisterType = PelreLin.DranoVel.Configuration.CommonModel.EnumData.RegisterType;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System.Collections.ObjectModel;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Model
{
    /// <summary>
    /// Bound to the rack list, CPU info and network selector given to the constructor. It stays
    /// subscribed to rack list events until Dispose detaches them, so an undisposed instance keeps
    /// reallocating on every rack edit.
    /// </summary>
    public class ModuleRegisterAllocator : IModuleRegisterAllocator, IDisposable
    {
        /// <summary>
        /// Message sink: MessageToErrorList puts warnings into the error list, and WriteToLog
        /// records each module a pass moves away from its stored start.
        /// </summary>
        private HWMsg HWMsg = new HWMsg();

        /// <summary>
        /// X and Y addresses are legal from 0 up to 63 inclusive. The allocation passes fail a
        /// RemoteSlave once its X or Y cursor has passed 63, and IsRegisterAddressLegal rejects any
        /// X or Y address outside this span.
        /// </summary>
        const int XYMapIniNum = 0;
        const int XYMapEndNum = 63;
        /// <summary>
        /// This is the D span checked when configType is 0. DMapIniNum is also where every
        /// allocation and reset pass starts its D cursor, and an empty ModuleSlot on the main rack
        /// puts the D cursor back to it.
        /// </summary>
        const int DMapIniNum = 28000;
        const int DMapEndNum = 28999;
        /// <summary>
        /// This is the D span checked when configType is 1, and 1 is the only configType this class
        /// passes, so every internal D legality test uses 29000..29999. A remote master at slot 0
        /// of rack index 0 moves the D cursor straight to RemoteDMapIniNum.
        /// </summary>
        const int RemoteDMapIniNum = 29000;
        const int RemoteDMapEndNum = 29999;
        /// <summary>
        /// This is the function card D span (configType 2). ResetCardIO places cards from
        /// DCardMapIniNum upward, and the allocation passes fail once the D cursor is below
        /// DCardMapIniNum, so modules may use cursors in 26000..29999.
        /// </summary>
        const int DCardMapIniNum = 26000;
        const int DCardMapEndNum = 27999;
        /// <summary>
        /// Each function card gets this many input registers followed by this many output
        /// registers. One card therefore spans 200 consecutive D addresses, matching the
        /// 200-address step per card slot in ResetCardIO.
        /// </summary>
        const int FuncCardDRegLength = 100;
        /// <summary>
        /// This is the standard D block of an ordinary module: input and output lengths are trimmed
        /// so their sum is 20. Every pass also adds 20 to the D cursor after each RemoteSlave.
        /// </summary>
        const int RegisterLength_Twenty = 20;

        /// <summary>
        /// Four X or Y addresses are counted for each rack between a module and the earlier maximum
        /// when CanDIOModuleBeAddOnRemoteRack estimates where the next free address lies.
        /// </summary>
        const int XYRegInterval = 4;
        /// <summary>
        /// This D gap is inserted before a newly filled remote rack whose predecessor has at most
        /// ModuleCount modules. The D capacity check also adds it to the previous maximum when the
        /// own rack has nothing higher.
        /// </summary>
        const int DRegInterval = 50;

        /// <summary>
        /// This threshold applies to the previous remote rack's module count. Above seven modules a
        /// new rack's D start is fixed 180 past that rack's first input start; at seven or fewer it
        /// gets the 50-address gap.
        /// </summary>
        const int ModuleCount = 7;

        /// <summary>
        /// A preceding remote rack with 10 modules, or a main rack with 35, counts as full, so no
        /// four-address X/Y gap is added or counted for it. A slot-0 remote master also gets 10 D
        /// registers in each direction.
        /// </summary>
        const int MaxModuleCntInRemoteRack = 10;
        const int MaxModuleCntInMainRack = 35;

        /// <summary>
        /// Bits per X/Y register word. The last bit index of an X/Y range string is points % 16 -
        /// 1, or 15 when the point count is a multiple of 16.
        /// </summary>
        const int Bit_Length_16 = 16;

        /// <summary>
        /// FindMaxRegisterAddress over a module list and the remote gap rules treat this range
        /// string as "not laid out yet". ArrangeFuncCardRegisterInfo writes it for cards it does
        /// not lay out.
        /// </summary>
        const string EmptyAddressRangeString = "-";
        /// <summary>
        /// A module with this name gets 20 D input registers and no D output. It is exempt from the
        /// forced 20-register output that other remote masters receive.
        /// </summary>
        const string MODULE_NAME_AS04SIL_A = "AS04SIL-A";
        private string tmpAllocation = "";

        /// <summary>
        /// Raised once per module after a pass has written that module's addresses, including
        /// modules a pass left at their stored start. DummyModule entries left through continue
        /// raise nothing.
        /// </summary>
        public Action<IControllerModuleBase> Event_ChangeRegisterAddress { get; set; }
        /// <summary>
        /// Read from moduleRemoteNetwork on every access, so ResetIO and the checks follow a
        /// network change made after construction; the constructor's rack choice does not.
        /// </summary>
        private FieldbusType SelectedNetwork
        {
            get
            {
                return moduleRemoteNetwork.SelectedNetwork;
            }
        }

        /// <summary>
        /// Its events drive reallocation. It also supplies the remote racks of the selected
        /// network, the scan and migration flags, and AllowAutoAllocate.
        /// </summary>
        VirtualRackList virtualRackList;
        /// <summary>
        /// Captured at construction. The event handlers iterate these references for their summary
        /// and card updates, and Dispose sets them to null.
        /// </summary>
        ObservableCollection<IVirtualRack> canopenRackList;
        ObservableCollection<IVirtualRack> eipRackList;
        /// <summary>
        /// Every pass starts with this rack, and the cross-rack Find calls merge its modules in.
        /// </summary>
        IVirtualRack mainRack;
        /// <summary>
        /// Only its display name is read, to tag warnings and log lines with the owning device.
        /// </summary>
        CommonHWinfo cpuHWinfo;
        IModuleRemoteNetwork moduleRemoteNetwork;


        /// <summary>
        /// OK is 0 and every failure is negative, so callers test retCode &gt;= OK. D, X and Y
        /// conflicts map to -1, -2 and -3 and any other type to -4; ErrorOutOfRange marks an
        /// address past its span and Error marks a caught exception.
        /// </summary>
        const int OK = 0;
        const int ErrorD = -1;
        const int ErrorX = -2;
        const int ErrorY = -3;
        const int ErrorModAddr = -4;
        const int ErrorOutOfRange = -5;
        const int Error = -6;

        /// <summary>
        /// Set when Dispose(bool) has run, so a second call does nothing.
        /// </summary>
        private bool disposedValue;
        private string errorMsg = "";

        private string failMsg = "The remaining range of the register is insufficient, so registers are re-optimized.";
        private string confirmAddressModication = "The allocation of the register address is affected by the hardware configuration.";
        private string ModificationMsg = "The register address is overlapped.\nPlease modify the hardware configuration or modify the start address of registers.";

        /// <summary>
        /// Builds rack summaries for the main rack and for the remote racks of the network selected
        /// now, then subscribes to rack events. No module address is reassigned here.
        /// </summary>
        public ModuleRegisterAllocator(VirtualRackList VirtualRackList, CommonHWinfo CPUInfo, IModuleRemoteNetwork ModuleRemoteNetwork)
        {
            cpuHWinfo = CPUInfo;
            virtualRackList = VirtualRackList;
            // The main rack and the two remote collections are read once here, and the handlers
            // keep using these instances.
            mainRack = VirtualRackList.MainRack;
            canopenRackList = VirtualRackList.CANopenRackList;
            eipRackList = VirtualRackList.EIPRackList;
            moduleRemoteNetwork = ModuleRemoteNetwork;
            // The CANopen list is used when the selected network matches none of the three cases.
            // ModbusTcp racks are summarized here, but no handler in this class reacts to changes
            // in them.
            var virtualRackCur = canopenRackList;
            switch (moduleRemoteNetwork.SelectedNetwork)
            {
                case FieldbusType.CANopen:
                    virtualRackCur = VirtualRackList.CANopenRackList;
                    break;
                case FieldbusType.EtherNetIP:
                    virtualRackCur = VirtualRackList.EIPRackList;
                    break;
                case FieldbusType.ModbusTcp:
                    virtualRackCur = VirtualRackList.ModbusTcpRackList;
                    break;
                default:
                    break;
            }
            // Only the D, X and Y summary strings of each rack are rebuilt here, from addresses
            // already stored in its modules.
            GetRegistersStartAddrAndRange(mainRack);
            if (virtualRackCur != null)
            {
                foreach (IVirtualRack rack in virtualRackCur)
                {
                    GetRegistersStartAddrAndRange(rack);
                }
            }
            // Subscribing last means no handler can fire while the fields above are still unset.
            InitEvent();
        }

        private void InitEvent()
        {
            // The main-rack change event gets both the CANopen and the EtherNet/IP handler. A
            // single main-rack edit therefore runs the full allocation pass twice, once with each
            // remote rack list.
            virtualRackList.Event_MainRack_Module_CollectionChanged +=
                          Method_Event_CANopenRack_ModuleLists_CollectionChanged;
            virtualRackList.Event_MainRack_Module_CollectionChanged +=
                Method_Event_EIPRack_ModuleLists_CollectionChanged;
            // Card changes on the main rack only re-lay card addresses; module addresses are left
            // untouched.
            virtualRackList.MainRack.Event_ChangeFunctionCard += Method_MainRack_ChangeFunctionCard;
            virtualRackList.Event_CANopenRack_ModuleLists_CollectionChanged += Method_Event_CANopenRack_ModuleLists_CollectionChanged;
            virtualRackList.Event_EIPRack_ModuleLists_CollectionChanged += Method_Event_EIPRack_ModuleLists_CollectionChanged;
        }

        /// <summary>
        /// The module whose card changed is not needed. Every card-capable module of the main rack
        /// from slot 1 on gets its card block recomputed, with the module counter starting at 0.
        /// </summary>
        private void Method_MainRack_ChangeFunctionCard(IControllerModuleBase srcModule)
        {
            int cntModuleExtCard = 0;
            AllocatedRegisterOfCard(virtualRackList.MainRack, ref cntModuleExtCard);
        }

        /// <summary>
        /// Method_Event_CANopenRack_ModuleLists_CollectionChanged
        /// </summary>
        private void Method_Event_CANopenRack_ModuleLists_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // A false result means a cursor left its range or a module's stored start
                // overlapped an earlier one and was moved; addresses set before that point remain.
                // The branch then chooses the user feedback: a scan triggers a full reset, a
                // migration only logs, and a manual edit adds a warning.
                if (!AllocateRegisterForAdditionalandRemovalModule(virtualRackList, virtualRackList.CANopenRackList))
                {
                    if (virtualRackList.IsScan)
                    {
                        // During a scan the partial result is replaced by ResetIO, which lays
                        // every module out again from X0/Y0 (raised to 1 by the first real module)
                        // and D28000, whatever its stored start.
                        ResetIO(FieldbusType.CANopen);
                        string tmpstr = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_INFORM_ADDR_MODIFIED");
                        HWMsg.MessageToErrorList(ErrorListItemType.Warning, tmpstr, UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), cpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                    }
                    else if (virtualRackList.IsMigrating)
                    {
                        LogService.Warn(cpuHWinfo.mainDeviceProjectTreeNodeDisplayName + " " + "Registet Allocator " + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_INFORM_ADDR_AFFECTED"));
                    }
                    else
                    {
                        string tmpstr = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_INFORM_ADDR_AFFECTED");
                        HWMsg.MessageToErrorList(ErrorListItemType.Warning, tmpstr, UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), cpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                    }
                }

                GetRegistersStartAddrAndRange(mainRack); //加模組或刪模組之後，重新設定Main rack中模組的D Address和DAddressRange，避免出現位址重疊以及讀取舊位址錯誤
                // One counter runs across the main rack and every CANopen rack, so each
                // card-capable module gets its own 400-address card block. For example, two such
                // modules on the main rack make the first one on a remote rack use index 2, base
                // 26000 + 800 = 26800.
                int cntModuleExtCard = 0;
                AllocatedRegisterOfCard(mainRack, ref cntModuleExtCard);

                // A null list leaves only the main rack updated.
                if (canopenRackList != null)
                {
                    foreach (IVirtualRack rack in canopenRackList)
                    {
                        GetRegistersStartAddrAndRange(rack); //加模組或刪模組之後，重新設定broken remote rack中模組的D Address和DAddressRange
                        AllocatedRegisterOfCard(rack, ref cntModuleExtCard);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Method_Event_EIPRack_ModuleLists_CollectionChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Method_Event_EIPRack_ModuleLists_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                // Same sequence as the CANopen handler, applied to the EtherNet/IP rack list;
                // after a scan the reset is requested with EtherNetIP.
                if (!AllocateRegisterForAdditionalandRemovalModule(virtualRackList, virtualRackList.EIPRackList))
                {
                    if (virtualRackList.IsScan)
                    {
                        ResetIO(FieldbusType.EtherNetIP);
                        string tmpstr = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_INFORM_ADDR_MODIFIED"
                            );
                        HWMsg.MessageToErrorList(ErrorListItemType.Warning, tmpstr, UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), cpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                    }
                    else if (virtualRackList.IsMigrating)
                    {
                        LogService.Warn(cpuHWinfo.mainDeviceProjectTreeNodeDisplayName + " " + "Registet Allocator " + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_INFORM_ADDR_AFFECTED"));
                    }
                    else
                    {
                        string tmpstr = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_INFORM_ADDR_AFFECTED");
                        HWMsg.MessageToErrorList(ErrorListItemType.Warning, tmpstr, UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), cpuHWinfo.mainDeviceProjectTreeNodeDisplayName);

                    }
                }

                GetRegistersStartAddrAndRange(mainRack); //加模組或刪模組之後，重新設定Main rack中模組的D Address和DAddressRange，避免出現位址重疊以及讀取舊位址錯誤
                int cntModuleExtCard = 0;
                // This counter is shared with the EtherNet/IP racks below, so their card blocks
                // follow those of the main rack.
                AllocatedRegisterOfCard(mainRack, ref cntModuleExtCard);

                if (eipRackList != null)
                {
                    foreach (IVirtualRack rack in eipRackList)
                    {
                        GetRegistersStartAddrAndRange(rack); //加模組或刪模組之後，重新設定broken remote rack中模組的D Address和DAddressRange
                        AllocatedRegisterOfCard(rack, ref cntModuleExtCard);
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Sequential reassignment that ignores stored starts. The main rack is laid out first, and
        /// each remote rack of the selected network continues from the cursors the previous rack
        /// left, with its summary refreshed right after.
        /// </summary>
        public void ResetIO(FieldbusType selFieldbusType)
        {
            tmpAllocation = "";
            int IdxTypeX = 0;
            int IdxTypeY = 0;
            int IdxTypeD = 0;
            IdxTypeX = 0;
            IdxTypeY = 0;
            // X and Y start at 0 and are raised to 1 by the first real module; D starts at
            // DMapIniNum.
            IdxTypeD = DMapIniNum;

            // The main rack is laid out with index 0, and its end cursors become the starting
            // cursors of the first remote rack.
            ResetVirtualRackIO(mainRack, 0, ref IdxTypeX, ref IdxTypeY, ref IdxTypeD);

            GetRegistersStartAddrAndRange(mainRack);
            // The list comes from the network read now, not from the constructor's choice. A null
            // list means only the main rack is reset.
            ObservableCollection<IVirtualRack> rackList = virtualRackList.RetRemoteRackInstaceByType(SelectedNetwork, out bool isMainRackRequired);
            if (rackList != null)
            {
                // The first remote rack also gets index 0, like the main rack, so a remote master
                // in slot 0 of either one moves the D cursor to RemoteDMapIniNum.
                int rackidx = 0;
                foreach (IVirtualRack rack in rackList)
                {
                    ResetVirtualRackIO(rack, rackidx, ref IdxTypeX, ref IdxTypeY, ref IdxTypeD);
                    // Summaries are refreshed rack by rack, right after each rack's layout.
                    GetRegistersStartAddrAndRange(rack);
                    rackidx++;
                }
            }
        }

        /// <summary>
        /// Lays out one rack in slot order, advancing the shared X, Y and D cursors by each
        /// module's lengths. The card module counter is local to this call and starts at 0 for each
        /// rack.
        /// </summary>
        private void ResetVirtualRackIO(IVirtualRack rack, int rackidx, ref int IdxRegTypeX, ref int IdxRegTypeY, ref int IdxRegTypeD)
        {
            int slotidx = 0;
            int IdxOfModuleWithFuncCard = 0;
            foreach (IControllerModuleBase module in rack.ModuleLists)
            {
                // Any real module lifts a cursor still at 0 to 1, so address 0 can only go to a
                // ModuleSlot met before the first real module.
                if (module.ModuleType != HWProductFunction.ModuleSlot && module.ModuleType != HWProductFunction.DummyModule && !module.IsDummyModule)
                {
                    if (IdxRegTypeX <= 0)
                    {
                        IdxRegTypeX = 1;
                    }
                    if (IdxRegTypeY <= 0)
                    {
                        IdxRegTypeY = 1;
                    }
                }

                // Only the text in errorMsg is recorded; the module is still laid out.
                if (IdxRegTypeX > XYMapEndNum || IdxRegTypeY > XYMapEndNum || IdxRegTypeD > RemoteDMapEndNum || IdxRegTypeD < DCardMapIniNum)
                {
                    errorMsg = "Out of range";
                }

                // Dummy entries get zero lengths and addresses and leave the loop here. They do
                // not advance slotidx, get no cards and raise no event.
                if (module.ModuleType == HWProductFunction.DummyModule || module.IsDummyModule)
                {
                    module.RegInputAddressLength = 0;
                    module.RegInputAddressStart = 0;
                    module.RegInputAddressEnd = 0;
                    module.RegOutputAddressLength = 0;
                    module.RegOutputAddressStart = 0;
                    module.RegOutputAddressEnd = 0;
                    continue;
                }

                if (module.RegInputAddressLength > 0)
                {
                    switch (module.RegInputType)
                    {
                        // P and PR inputs keep whatever addresses they have; only X and D inputs
                        // are placed.
                        case RegisterType.P:
                        case RegisterType.PR:
                            break;
                        case RegisterType.X:
                            // Example: with the X cursor at 1, a two-register module gets X1-X2
                            // and leaves the cursor at 3.
                            module.RegInputAddressStart = IdxRegTypeX;
                            ArrangeModuleInputRegister(module, module.RegInputAddressStart);
                            IdxRegTypeX = IdxRegTypeX + module.RegInputAddressLength;
                            break;
                        case RegisterType.D:
                            // A remote master at the first counted slot gets 10 D input registers.
                            // On rack index 0 the cursor first jumps to 29000, so it takes
                            // D29000-D29009.
                            if (slotidx == 0 && module.ModuleType == HWProductFunction.RemoteMaster)
                            {
                                if (rackidx == 0) //Main rack
                                {
                                    IdxRegTypeD = RemoteDMapIniNum;
                                }
                                // slotidx counts only non-dummy entries, because dummies leave the
                                // loop before it is incremented.
                                module.RegInputAddressLength = MaxModuleCntInRemoteRack;
                            }
                            else
                            {
                                // Other D inputs are capped at 20. A remote master outside slot 0
                                // always gets 20, and a module with no output gets the full 20
                                // even if it asked for fewer.
                                if (module.RegInputAddressLength > RegisterLength_Twenty || module.ModuleType == HWProductFunction.RemoteMaster)
                                {
                                    module.RegInputAddressLength = RegisterLength_Twenty;
                                }
                                else if (module.RegOutputAddressLength <= 0)
                                {
                                    module.RegInputAddressLength = RegisterLength_Twenty;
                                }
                            }
                            // The module starts at the cursor and the cursor moves past its input
                            // block, so an output block of the same type follows it directly.
                            module.RegInputAddressStart = IdxRegTypeD;
                            ArrangeModuleInputRegister(module, module.RegInputAddressStart);
                            // The cursor moves by the length just decided, e.g. from D28000 to
                            // D28020 for a 20-register block.
                            IdxRegTypeD = IdxRegTypeD + module.RegInputAddressLength;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    module.RegInputAddressStart = 0;
                    module.RegInputAddressEnd = 0;
                }

                // Output lengths are decided after the input length above has been settled, so the
                // split below sees the final input length.
                if (module.RegOutputAddressLength > 0)
                {
                    switch (module.RegOutputType)
                    {
                        case RegisterType.P:
                        case RegisterType.PR:
                            break;
                        case RegisterType.Y:
                            // Y placement mirrors X: the output starts at the Y cursor and moves
                            // it by the output length.
                            module.RegOutputAddressStart = IdxRegTypeY;
                            ArrangeModuleOutputRegister(module, module.RegOutputAddressStart);
                            IdxRegTypeY = IdxRegTypeY + module.RegOutputAddressLength;
                            break;
                        case RegisterType.D:
                            // Together with the 10 input registers above, a slot-0 remote master
                            // with both blocks in D occupies 20 addresses, e.g. D29000-D29009 in
                            // and D29010-D29019 out.
                            if (slotidx == 0 && module.ModuleType == HWProductFunction.RemoteMaster)//Remote rack
                            {
                                module.RegOutputAddressLength = MaxModuleCntInRemoteRack;
                            }
                            else
                            {
                                // Outputs over 20, and remote masters other than AS04SIL-A, get 20
                                // output registers. An AS04SIL-A with an input block and 20 or
                                // fewer outputs falls through to the split below.
                                if (module.RegOutputAddressLength > RegisterLength_Twenty
                                    || (module.ModuleType == HWProductFunction.RemoteMaster && module.ModuleName != MODULE_NAME_AS04SIL_A))
                                {
                                    module.RegOutputAddressLength = RegisterLength_Twenty;
                                }
                                else if (module.RegInputAddressLength <= 0)
                                {
                                    module.RegOutputAddressLength = RegisterLength_Twenty;
                                }
                                else
                                {
                                    // Keeps the module's D use at exactly 20: an input of 6 leaves
                                    // 14 outputs, placed right after the input block.
                                    module.RegOutputAddressLength = RegisterLength_Twenty - module.RegInputAddressLength;
                                }
                            }
                            module.RegOutputAddressStart = IdxRegTypeD;
                            ArrangeModuleOutputRegister(module, module.RegOutputAddressStart);
                            IdxRegTypeD = IdxRegTypeD + module.RegOutputAddressLength;
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    module.RegOutputAddressStart = 0;
                    module.RegOutputAddressEnd = 0;
                }

                // Each RemoteSlave reserves 20 more D addresses after its own blocks, even when it
                // has no D registers itself.
                if (module.ModuleType == HWProductFunction.RemoteSlave)
                {
                    IdxRegTypeD = IdxRegTypeD + RegisterLength_Twenty;
                }

                // Card blocks are laid out for card-capable modules past the first counted slot.
                // The module counter advances even if every card of the module is a dummy.
                if (module.IsSupportExtenCard && module.ModuleType != HWProductFunction.ModuleSlot && slotidx != 0)
                {
                    var mgr = module.FunctionCardManager;
                    int nSlots = mgr.CardSlotQuan;
                    for (int i = 0; i < nSlots; i++)
                    {
                        var fc = mgr.GetFCInfoBySlot(i).UserSelectItem;
                        if (fc.IsDummyModule == false)
                        {
                            // Passing the card slot number i keeps each card at its own position,
                            // so card slot 1 always starts 200 after card slot 0, and a dummy card
                            // leaves its 200 addresses empty.
                            ResetCardIO(fc, IdxOfModuleWithFuncCard, i);
                        }
                    }
                    IdxOfModuleWithFuncCard += 1;
                }
                else if (module.ModuleType == HWProductFunction.RemoteMaster)
                {
                    ResetCardIO(module.FCCardBaseList[0], IdxOfModuleWithFuncCard, 0);
                    IdxOfModuleWithFuncCard += 1;
                }

                slotidx += 1;
                // Raised after both blocks and the cards are set, so listeners see the final
                // values.
                Event_ChangeRegisterAddress?.Invoke(module);
            }
        }

        /// <summary>
        /// Card layout: each card-capable module owns 400 addresses from 26000, split into two
        /// 200-address card slots of 100 input then 100 output registers. Example: module index 1,
        /// card 1 gives 26000 + 400 + 200 = 26600, with input D26600-D26699 and output
        /// D26700-D26799. A null card is skipped.
        /// </summary>
        private void ResetCardIO(IFunctionCardBase funcCard, int ModuleWithCardIdx, int cardIdx)
        {
            if (funcCard == null) return;

            funcCard.RegInputType = RegisterType.D;
            funcCard.RegInputAddressStart = DCardMapIniNum + 400 * ModuleWithCardIdx + 200 * cardIdx;
            // Both lengths are set before ArrangeFuncCardRegisterInfo, so the end addresses it
            // computes use 100.
            funcCard.RegInputAddressLength = FuncCardDRegLength;
            funcCard.RegOutputType = RegisterType.D;
            funcCard.RegOutputAddressLength = FuncCardDRegLength;
            ArrangeFuncCardRegisterInfo(funcCard, funcCard.RegInputAddressStart);
        }

        /// <summary>
        /// Incremental pass run after modules are added or removed: lengths are normalized, then
        /// modules keep stored starts that do not collide and are packed otherwise. Returns false
        /// when a cursor leaves its range or a stored start overlaps, with modules before that
        /// point already updated. Returns true without touching remote racks when auto allocation
        /// is off; any exception gives false.
        /// </summary>
        public bool AllocateRegisterForAdditionalandRemovalModule(VirtualRackList rackList, ObservableCollection<IVirtualRack> virtualRacksByFieldbus)
        {
            try
            {
                // Length normalization runs first because both passes read the D lengths to move
                // their cursors.
                ArrangeRacksModuleRegisterDInOutLength(rackList.MainRack, virtualRacksByFieldbus);
                bool IsSucc;
                int IdxTypeX = 0;
                int IdxTypeY = 0;
                int IdxTypeD = 0;
                IdxTypeX = 0;
                IdxTypeY = 0;
                IdxTypeD = DMapIniNum;

                // The main rack pass runs whether or not auto allocation is allowed, so main-rack
                // addresses can change even when this method then returns true.
                IsSucc = AllocateVirtualMainRackIO(mainRack, 0, ref IdxTypeX, ref IdxTypeY, ref IdxTypeD);
                // With auto allocation off, the main rack result is ignored and the remote racks
                // keep their addresses.
                if (rackList.AllowAutoAllocate)
                {
                    if (IsSucc == false)
                    {
                        // The failure is only logged here; the error-list message comes from the
                        // calling handler.
                        HWMsg.WriteToLog("MainRack: the result of AllocateVirtualRackIO is fail.", null);
                        return IsSucc;
                    }

                    var tmpIdxTypeX = 0;
                    var tmpIdxTypeY = 0;

                    if (virtualRacksByFieldbus != null)
                    {
                        for (var i = 0; i < virtualRacksByFieldbus.Count; i++)
                        {
                            // The gap rules below act only when the current rack's first module
                            // has no range yet (empty, or "-" with a positive input length), so
                            // racks that already have addresses keep their D position.
                            if (i > 0 && virtualRacksByFieldbus[i - 1].ModuleLists.Count > 0)
                            {
                                // After a previous rack of more than seven modules, the D cursor
                                // is set rather than advanced: a previous rack whose first module
                                // starts at D29000 gives this rack 29180.
                                if (virtualRacksByFieldbus[i - 1].ModuleLists.Count > ModuleCount)
                                {
                                    if (virtualRacksByFieldbus[i]?.ModuleLists?.Count > 0
                                        && (String.IsNullOrEmpty(virtualRacksByFieldbus[i]?.ModuleLists?.First()?.RegInputAddressRange)
                                            || (virtualRacksByFieldbus[i]?.ModuleLists?.First()?.RegInputAddressRange == "-" && virtualRacksByFieldbus[i]?.ModuleLists?.First()?.RegInputAddressLength > 0)))
                                    {
                                        // The start is tied to the previous rack's first module,
                                        // not to the cursor, so that rack's slave reservations do
                                        // not move this one.
                                        IdxTypeD = virtualRacksByFieldbus[i - 1].ModuleLists.First().RegInputAddressStart + 180;
                                    }
                                }
                                else if (virtualRacksByFieldbus[i - 1].ModuleLists.Count <= ModuleCount)
                                {
                                    if (virtualRacksByFieldbus[i]?.ModuleLists?.Count > 0
                                        && (String.IsNullOrEmpty(virtualRacksByFieldbus[i]?.ModuleLists?.First()?.RegInputAddressRange)
                                            || (virtualRacksByFieldbus[i]?.ModuleLists?.First()?.RegInputAddressRange == "-" && virtualRacksByFieldbus[i]?.ModuleLists?.First()?.RegInputAddressLength > 0)))
                                    {
                                        // Otherwise the cursor moves 50 past where the previous
                                        // rack left it, e.g. from 29040 to 29090.
                                        IdxTypeD = IdxTypeD + DRegInterval;
                                    }
                                }
                            }

                            // Racks without a ModuleSlot entry get four-address X and Y gaps when
                            // the rack before them (the main rack, for the first remote rack) is
                            // below its module maximum.
                            if (virtualRacksByFieldbus[i]?.ModuleLists?.Count > 0)
                            {
                                if (virtualRacksByFieldbus[i].ModuleLists.ToList().Exists(x => x.ModuleType == HWProductFunction.ModuleSlot) == false)
                                {
                                    // The first RemoteSlave with inputs (below, with outputs)
                                    // decides the X (Y) rule. If such a slave exists, the gap is
                                    // added only when it has no range yet; if none exists, the gap
                                    // is added whenever the preceding rack is not full.
                                    var moduleIdxInputNotEmpty = virtualRacksByFieldbus[i].ModuleLists.ToList().FindIndex(x => (x.ModuleType == HWProductFunction.RemoteSlave && x.RegInputAddressLength > 0));
                                    var moduleIdxOutputNotEmpty = virtualRacksByFieldbus[i].ModuleLists.ToList().FindIndex(x => (x.ModuleType == HWProductFunction.RemoteSlave && x.RegOutputAddressLength > 0));
                                    if (moduleIdxInputNotEmpty >= 0)
                                    {
                                        if (String.IsNullOrEmpty(virtualRacksByFieldbus[i].ModuleLists[moduleIdxInputNotEmpty].RegInputAddressRange)
                                            || (virtualRacksByFieldbus[i]?.ModuleLists[moduleIdxInputNotEmpty]?.RegInputAddressRange == EmptyAddressRangeString
                                                && virtualRacksByFieldbus[i]?.ModuleLists?.First()?.RegInputAddressLength > 0))
                                        {
                                            // Example: for the first remote rack, a main rack with
                                            // 12 modules (below 35) turns an X cursor of 10 into
                                            // 14 before this rack is laid out.
                                            if (i == 0 && mainRack.ModuleLists.Count() < MaxModuleCntInMainRack)
                                            {
                                                IdxTypeX = IdxTypeX + 4;
                                            }
                                            else if (i > 0 && virtualRacksByFieldbus[i - 1].ModuleLists.Count() < MaxModuleCntInRemoteRack)
                                            {
                                                IdxTypeX = IdxTypeX + 4;
                                            }
                                        }
                                        tmpIdxTypeX = 0;
                                    }
                                    else
                                    {
                                        tmpIdxTypeX += 1;
                                        if ((i > 0) && (virtualRacksByFieldbus[i - 1].ModuleLists.Count() < MaxModuleCntInRemoteRack))
                                        {
                                            IdxTypeX = IdxTypeX + 4;
                                        }
                                        else if (i == 0 && mainRack.ModuleLists.Count() < MaxModuleCntInMainRack)
                                        {
                                            IdxTypeX = IdxTypeX + 4;
                                        }
                                    }

                                    // Same rule for Y, using the slaves' output blocks.
                                    if (moduleIdxOutputNotEmpty >= 0)
                                    {
                                        if (String.IsNullOrEmpty(virtualRacksByFieldbus[i].ModuleLists[moduleIdxOutputNotEmpty].RegOutputAddressRange)
                                            || (virtualRacksByFieldbus[i]?.ModuleLists[moduleIdxOutputNotEmpty]?.RegOutputAddressRange == EmptyAddressRangeString
                                                && virtualRacksByFieldbus[i]?.ModuleLists?.First()?.RegOutputAddressLength > 0))
                                        {
                                            if (i == 0 && mainRack.ModuleLists.Count() < MaxModuleCntInMainRack)
                                            {
                                                IdxTypeY = IdxTypeY + 4;
                                            }
                                            else if (i > 0 && virtualRacksByFieldbus[i - 1].ModuleLists.Count() < MaxModuleCntInRemoteRack)
                                            {
                                                IdxTypeY = IdxTypeY + 4;
                                            }
                                        }
                                        tmpIdxTypeY = 0;
                                    }
                                    else
                                    {
                                        tmpIdxTypeY += 1;
                                        if ((i > 0) && (virtualRacksByFieldbus[i - 1].ModuleLists.Count() < MaxModuleCntInRemoteRack))
                                        {
                                            IdxTypeY = IdxTypeY + 4;
                                        }
                                        else if (i == 0 && mainRack.ModuleLists.Count() < MaxModuleCntInMainRack)
                                        {
                                            IdxTypeY = IdxTypeY + 4;
                                        }
                                    }
                                }
                            }

                            // A rack is laid out only if its first entry is not a dummy. The first
                            // failing rack ends the whole call with false after a log line.
                            if (virtualRacksByFieldbus[i]?.ModuleLists?.Count() > 0 && !virtualRacksByFieldbus[i].ModuleLists.First().IsDummyModule)
                            {
                                // The cursors are passed by ref, so each rack continues from where
                                // the previous rack and the gap rules left them.
                                IsSucc = AllocateVirtualRackIO(virtualRacksByFieldbus, i, ref IdxTypeX, ref IdxTypeY, ref IdxTypeD);
                                if (IsSucc == false)
                                {
                                    HWMsg.WriteToLog("Rack " + i.ToString() + " The result of AllocateVirtualRackIO is fail.", null);
                                    return IsSucc;
                                }
                            }
                        }
                    }
                    return IsSucc;
                }
                else
                {
                    return true;
                }

            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Pass for one remote rack that keeps stored starts where they fit. Before each module the
        /// cursors are range-checked. The first X-input module and first Y-output module may keep a
        /// stored start beyond the cursor, and other modules are packed at the cursor. A stored
        /// start below the cursor is an overlap: the module is moved to the cursor, logged, and the
        /// pass stops with false.
        /// </summary>
        private bool AllocateVirtualRackIO(ObservableCollection<IVirtualRack> rackList, int rackidx,
                                                                  ref int IdxRegTypeX, ref int IdxRegTypeY, ref int IdxRegTypeD)
        {
            try
            {
                bool IsSucc = true;
                bool IsRegisterXIterated = false;
                bool IsRegisterYIterated = false;
                bool IsRegisterDIterated = false;
                int IdxOfModule = 0;
                int IdxOfModuleWithCard = 0;
                foreach (IControllerModuleBase module in rackList[rackidx].ModuleLists)
                {
                    if (module.ModuleType == HWProductFunction.RemoteSlave)
                    {
                        if (module.RegInputAddressLength > 0)
                        {
                            if (IdxRegTypeX > XYMapEndNum || IdxRegTypeD > RemoteDMapEndNum || IdxRegTypeD < DCardMapIniNum)
                            {
                                IsSucc = false;
                                return IsSucc;
                            }
                        }

                        if (module.RegOutputAddressLength > 0)
                        {
                            if (IdxRegTypeY > XYMapEndNum || IdxRegTypeD > RemoteDMapEndNum || IdxRegTypeD < DCardMapIniNum)
                            {
                                IsSucc = false;
                                return IsSucc;
                            }
                        }
                    }
                    else if (!module.IsDummyModule)
                    {
                        // Real modules that are not RemoteSlaves only need the D cursor in range,
                        // even when they use X or Y.
                        if (IdxRegTypeD > RemoteDMapEndNum || IdxRegTypeD < DCardMapIniNum)
                        {
                            IsSucc = false;
                            return IsSucc;
                        }
                    }

                    // Only entries typed DummyModule are zeroed here. A module flagged
                    // IsDummyModule but of another type still goes through the placement below.
                    if (module.ModuleType == HWProductFunction.DummyModule)
                    {
                        module.RegInputAddressLength = 0;
                        module.RegInputAddressStart = 0;
                        module.RegInputAddressEnd = 0;
                        module.RegOutputAddressLength = 0;
                        module.RegOutputAddressStart = 0;
                        module.RegOutputAddressEnd = 0;
                        continue;
                    }

                    if (module.RegInputAddressLength > 0)
                    {
                        switch (module.RegInputType)
                        {
                            case RegisterType.P:
                            case RegisterType.PR:
                                break;
                            case RegisterType.X:
                                // Example: with the cursor at X5, a first X module stored at X10
                                // with length 2 keeps X10-X11 and moves the cursor to 12, so the
                                // next X module gets X12.
                                if (module.RegInputAddressStart > IdxRegTypeX && !IsRegisterXIterated)
                                {
                                    // This branch leaves the module's own start, end and range
                                    // string untouched; only the cursor moves past it.
                                    IdxRegTypeX = module.RegInputAddressStart + module.RegInputAddressLength;
                                    IsRegisterXIterated = true;
                                    break;
                                }
                                else if (!IsRegisterXIterated && module.RegInputAddressStart > 0 && module.RegInputAddressStart < IdxRegTypeX)
                                {
                                    if (module.IsInRemoteRack && rackidx > 0)
                                    {
                                        var maxBeforeRegDict = FindMaxRegisterAddress(rackList, rackidx - 1, 0, null);
                                        var maxSelfRackRegDict = FindMaxRegisterAddress(rackList, rackidx, 0, null);
                                    }

                                    // Example: a module stored at X3 with the cursor at X5
                                    // overlaps. It is moved to X5 and the pass returns false,
                                    // leaving later modules of this rack and all later racks as
                                    // they were.
                                    module.RegInputAddressStart = IdxRegTypeX;
                                    ArrangeModuleInputRegister(module, module.RegInputAddressStart);
                                    IdxRegTypeX = IdxRegTypeX + module.RegInputAddressLength;
                                    IsRegisterXIterated = true;

                                    // The log line names the slot, index, module and device, so
                                    // the moved module can be found.
                                    HWMsg.WriteToLog(UIFrameworkManager.LanguageManager.GetString("HWC_MSG_INFORM_ADDR_AFFECTED") + " slot:" + module.IdxOfRack.ToString() +
                                        "  index:" + module.Index.ToString() + " " + module.ModuleName + " " + cpuHWinfo.mainDeviceProjectTreeNodeDisplayName, null);

                                    // The remaining modules of this rack and every later rack keep
                                    // their old addresses; the caller reports the failure.
                                    IsSucc = false;
                                    return IsSucc;
                                }
                                else
                                {

                                    module.RegInputAddressStart = IdxRegTypeX;
                                    ArrangeModuleInputRegister(module, module.RegInputAddressStart);
                                    IdxRegTypeX = IdxRegTypeX + module.RegInputAddressLength;
                                    IsRegisterXIterated = true;
                                    break;
                                }
                            // Y-typed inputs are not placed.
                            case RegisterType.Y:
                                break;
                            case RegisterType.D:
                                // This rule applies to a remote master at index 0, or one met
                                // before any D input. Both branches set IsRegisterDIterated, so
                                // only the first D input can use it, and a remote master using it
                                // at a later index keeps its length unchanged.
                                if ((IdxOfModule == 0 || IsRegisterDIterated == false) && module.ModuleType == HWProductFunction.RemoteMaster)
                                {
                                    // At index 0 of rack index 0, a master flagged as in a remote
                                    // rack moves the cursor to RemoteDMapIniNum before taking its
                                    // 10 registers.
                                    if (rackidx == 0 && IdxOfModule == 0 && module.IsInRemoteRack) //Main rack
                                    {
                                        IdxRegTypeD = RemoteDMapIniNum;
                                        module.RegInputAddressLength = MaxModuleCntInRemoteRack;
                                    }
                                    else if (IdxOfModule == 0)
                                    {
                                        // At index 0 of any other rack the cursor is not moved,
                                        // and the master takes 10 registers at the current cursor.
                                        module.RegInputAddressLength = MaxModuleCntInRemoteRack;
                                    }

                                    IsRegisterDIterated = true;
                                }
                                else
                                {
                                    // A remote master that misses the rule above is held to 20
                                    // input registers.
                                    if (module.RegInputAddressLength > RegisterLength_Twenty || module.ModuleType == HWProductFunction.RemoteMaster)
                                    {
                                        module.RegInputAddressLength = RegisterLength_Twenty;
                                    }
                                    else if (module.RegOutputAddressLength <= 0)
                                    {
                                        module.RegInputAddressLength = RegisterLength_Twenty;
                                    }
                                    IsRegisterDIterated = true;
                                }

                                // Only the module at index 0 may keep a stored D input start
                                // beyond the cursor, e.g. stored 29100 with the cursor at 29040
                                // keeps 29100 and moves the cursor to 29110. A stored start at
                                // index 0 between DMapIniNum and the cursor is an overlap. Every
                                // other D input is placed at the cursor.
                                if (IdxOfModule == 0 && module.RegInputAddressStart > IdxRegTypeD)
                                {
                                    IdxRegTypeD = module.RegInputAddressStart + module.RegInputAddressLength;
                                    break;
                                }
                                else if (IdxOfModule == 0 && module.RegInputAddressStart > DMapIniNum && module.RegInputAddressStart < IdxRegTypeD)
                                {
                                    module.RegInputAddressStart = IdxRegTypeD;
                                    ArrangeModuleInputRegister(module, module.RegInputAddressStart);
                                    IdxRegTypeD = IdxRegTypeD + module.RegInputAddressLength;
                                    IsRegisterDIterated = true;
                                    HWMsg.WriteToLog(UIFrameworkManager.LanguageManager.GetString("HWC_MSG_INFORM_ADDR_AFFECTED") + " slot:" + module.IdxOfRack.ToString() +
                                        "  index:" + module.Index.ToString() + " " + module.ModuleName + " " + cpuHWinfo.mainDeviceProjectTreeNodeDisplayName, null);

                                    IsSucc = false;
                                    return IsSucc;
                                }
                                else
                                {
                                    module.RegInputAddressStart = IdxRegTypeD;
                                    ArrangeModuleInputRegister(module, module.RegInputAddressStart);
                                    IdxRegTypeD = IdxRegTypeD + module.RegInputAddressLength;
                                    break;
                                }
                            default:
                                break;
                        }
                    }
                    else
                    {
                        module.RegInputAddressStart = 0;
                        module.RegInputAddressEnd = 0;
                    }

                    // Output placement follows the same keep, overlap and pack rules as input
                    // placement, using the Y and D cursors.
                    if (module.RegOutputAddressLength > 0)
                    {
                        switch (module.RegOutputType)
                        {
                            case RegisterType.P:
                            case RegisterType.PR:
                                break;
                            case RegisterType.X:
                                break;
                            case RegisterType.Y:
                                // The Y keep rule mirrors X: only the rack's first Y output may
                                // keep a stored start beyond the cursor.
                                if (module.RegOutputAddressStart > IdxRegTypeY && !IsRegisterYIterated)
                                {
                                    IdxRegTypeY = module.RegOutputAddressStart + module.RegOutputAddressLength;
                                    IsRegisterYIterated = true;
                                    break;
                                }
                                else if (!IsRegisterYIterated && module.RegOutputAddressStart > 0 && module.RegOutputAddressStart < IdxRegTypeY)
                                {
                                    if (module.IsInRemoteRack && rackidx > 0)
                                    {
                                        var maxBeforeRegDict = FindMaxRegisterAddress(rackList, rackidx - 1, 0, null);
                                        var maxSelfRackRegDict = FindMaxRegisterAddress(rackList, rackidx, 0, null);
                                    }

                                    module.RegOutputAddressStart = IdxRegTypeY;
                                    ArrangeModuleOutputRegister(module, module.RegOutputAddressStart);
                                    IdxRegTypeY = IdxRegTypeY + module.RegOutputAddressLength;
                                    IsRegisterYIterated = true;

                                    HWMsg.WriteToLog(UIFrameworkManager.LanguageManager.GetString("HWC_MSG_INFORM_ADDR_AFFECTED") + " slot:" + module.IdxOfRack.ToString() +
                                        "  index:" + module.Index.ToString() + " " + module.ModuleName + " " + cpuHWinfo.mainDeviceProjectTreeNodeDisplayName, null);

                                    IsSucc = false;
                                    return IsSucc;
                                }
                                else
                                {
                                    module.RegOutputAddressStart = IdxRegTypeY;
                                    ArrangeModuleOutputRegister(module, module.RegOutputAddressStart);
                                    IdxRegTypeY = IdxRegTypeY + module.RegOutputAddressLength;
                                    IsRegisterYIterated = true;
                                    break;
                                }
                            case RegisterType.D:
                                // A remote master at index 0 gets 10 output registers, pairing
                                // with its 10 inputs. The other length rules match
                                // ResetVirtualRackIO.
                                if (IdxOfModule == 0 && module.ModuleType == HWProductFunction.RemoteMaster)
                                {
                                    module.RegOutputAddressLength = MaxModuleCntInRemoteRack;
                                }
                                else
                                {
                                    if (module.RegOutputAddressLength > RegisterLength_Twenty
                                        || (module.ModuleType == HWProductFunction.RemoteMaster && module.ModuleName != MODULE_NAME_AS04SIL_A))
                                    {
                                        module.RegOutputAddressLength = RegisterLength_Twenty;
                                    }
                                    else if (module.RegInputAddressLength <= 0)
                                    {
                                        module.RegOutputAddressLength = RegisterLength_Twenty;
                                    }
                                    else
                                    {
                                        module.RegOutputAddressLength = RegisterLength_Twenty - module.RegInputAddressLength;
                                    }
                                }
                                // A module at index 0 keeps a stored output start beyond the
                                // cursor. The overlap case applies only when no D input was seen
                                // in this rack, because D inputs set IsRegisterDIterated;
                                // otherwise the output is placed at the cursor.
                                if (IdxOfModule == 0 && module.RegOutputAddressStart > IdxRegTypeD)
                                {
                                    IdxRegTypeD = module.RegOutputAddressStart + module.RegOutputAddressLength;
                                    break;
                                }
                                else if (!IsRegisterDIterated && module.RegOutputAddressStart > DMapIniNum && module.RegOutputAddressStart < IdxRegTypeD)
                                {
                                    module.RegOutputAddressStart = IdxRegTypeD;
                                    ArrangeModuleOutputRegister(module, module.RegOutputAddressStart);
                                    IdxRegTypeD = IdxRegTypeD + module.RegOutputAddressLength;
                                    IsRegisterDIterated = true;
                                    HWMsg.WriteToLog(UIFrameworkManager.LanguageManager.GetString("HWC_MSG_INFORM_ADDR_AFFECTED") + " slot:" + module.IdxOfRack.ToString() +
                                        "  index:" + module.Index.ToString() + " " + module.ModuleName + " " + cpuHWinfo.mainDeviceProjectTreeNodeDisplayName, null);
                                    IsSucc = false;
                                    return IsSucc;
                                }
                                else
                                {
                                    module.RegOutputAddressStart = IdxRegTypeD;
                                    ArrangeModuleOutputRegister(module, module.RegOutputAddressStart);
                                    IdxRegTypeD = IdxRegTypeD + module.RegOutputAddressLength;
                                    break;
                                }
                            default:
                                break;
                        }
                    }
                    else
                    {
                        module.RegOutputAddressStart = 0;
                        module.RegOutputAddressEnd = 0;
                    }

                    // Reserves 20 D addresses per RemoteSlave, as in ResetVirtualRackIO.
                    if (module.ModuleType == HWProductFunction.RemoteSlave)
                    {
                        IdxRegTypeD = IdxRegTypeD + RegisterLength_Twenty;
                    }

                    // Unlike ResetVirtualRackIO, the card counter advances only when at least one
                    // non-dummy card was laid out, and remote masters without card support get no
                    // card here.
                    bool IsReseted = false;
                    if (module.IsSupportExtenCard && module.ModuleType != HWProductFunction.ModuleSlot && IdxOfModule != 0)
                    {
                        var mgr = module.FunctionCardManager;
                        int nSlots = mgr.CardSlotQuan;
                        for (int i = 0; i < nSlots; i++)
                        {
                            var fc = mgr.GetFCInfoBySlot(i).UserSelectItem;
                            if (fc.IsDummyModule == false)
                            {
                                // The card's module index is this rack's count of modules that
                                // have laid out a card, restarting at 0 for each rack.
                                ResetCardIO(fc, IdxOfModuleWithCard, i);
                                IsReseted = true;
                            }
                        }
                        if (IsReseted)
                            IdxOfModuleWithCard += 1;
                    }

                    IdxOfModule += 1;
                    Event_ChangeRegisterAddress?.Invoke(module);
                }
                return IsSucc;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Main-rack variant of AllocateVirtualRackIO with two differences. A stored X start beyond
        /// the cursor is kept only for a ModuleSlot entry, and an empty ModuleSlot restarts all
        /// cursors (see below).
        /// </summary>
        private bool AllocateVirtualMainRackIO(IVirtualRack rack, int rackidx,
                                                      ref int IdxRegTypeX, ref int IdxRegTypeY, ref int IdxRegTypeD)
        {
            try
            {
                bool IsSucc = true;
                bool IsRegisterXIterated = false;
                bool IsRegisterYIterated = false;
                bool IsRegisterDIterated = false;
                int IdxOfModule = 0;
                int IdxOfModuleWithCard = 0;
                foreach (IControllerModuleBase module in rack.ModuleLists)
                {
                    if (module.ModuleType == HWProductFunction.RemoteSlave)
                    {
                        if (module.RegInputAddressLength > 0)
                        {
                            if (IdxRegTypeX > XYMapEndNum || IdxRegTypeD > RemoteDMapEndNum || IdxRegTypeD < DCardMapIniNum)
                            {
                                IsSucc = false;
                                return IsSucc;
                            }
                        }

                        if (module.RegOutputAddressLength > 0)
                        {
                            if (IdxRegTypeY > XYMapEndNum || IdxRegTypeD > RemoteDMapEndNum || IdxRegTypeD < DCardMapIniNum)
                            {
                                IsSucc = false;
                                return IsSucc;
                            }
                        }
                    }
                    else if (!module.IsDummyModule)
                    {
                        if (IdxRegTypeD > RemoteDMapEndNum || IdxRegTypeD < DCardMapIniNum)
                        {
                            IsSucc = false;
                            return IsSucc;
                        }
                    }

                    if (module.ModuleType == HWProductFunction.DummyModule)
                    {
                        module.RegInputAddressLength = 0;
                        module.RegInputAddressStart = 0;
                        module.RegInputAddressEnd = 0;
                        module.RegOutputAddressLength = 0;
                        module.RegOutputAddressStart = 0;
                        module.RegOutputAddressEnd = 0;
                        continue;
                    }

                    if (module.RegInputAddressLength > 0)
                    {
                        switch (module.RegInputType)
                        {
                            case RegisterType.P:
                            case RegisterType.PR:
                                break;
                            case RegisterType.X:
                                // Example: a real module stored at X10 with the cursor at X1 is
                                // not a ModuleSlot and does not overlap, so it is packed to X1
                                // without a log line.
                                if (module.RegInputAddressStart > IdxRegTypeX && !IsRegisterXIterated && module.ModuleType == HWProductFunction.ModuleSlot)
                                {
                                    IdxRegTypeX = module.RegInputAddressStart + module.RegInputAddressLength;
                                    IsRegisterXIterated = true;
                                    break;
                                }
                                else if (!IsRegisterXIterated && module.RegInputAddressStart > 0 && module.RegInputAddressStart < IdxRegTypeX)
                                {
                                    module.RegInputAddressStart = IdxRegTypeX;
                                    ArrangeModuleInputRegister(module, module.RegInputAddressStart);
                                    IdxRegTypeX = IdxRegTypeX + module.RegInputAddressLength;
                                    IsRegisterXIterated = true;
                                    HWMsg.WriteToLog(UIFrameworkManager.LanguageManager.GetString("HWC_MSG_INFORM_ADDR_AFFECTED") + " slot:" + module.IdxOfRack.ToString() +
                                        "  index:" + module.Index.ToString() + " " + module.ModuleName + " " + cpuHWinfo.mainDeviceProjectTreeNodeDisplayName, null);
                                    IsSucc = false;
                                    return IsSucc;
                                }
                                else
                                {
                                    module.RegInputAddressStart = IdxRegTypeX;
                                    ArrangeModuleInputRegister(module, module.RegInputAddressStart);
                                    IdxRegTypeX = IdxRegTypeX + module.RegInputAddressLength;
                                    IsRegisterXIterated = true;
                                    break;
                                }
                            case RegisterType.Y:
                                break;
                            case RegisterType.D:
                                if ((IdxOfModule == 0 || IsRegisterDIterated == false) && module.ModuleType == HWProductFunction.RemoteMaster)
                                {
                                    // This method is always called with rackidx 0, so the jump to
                                    // 29000 depends only on index 0 and IsInRemoteRack.
                                    if (rackidx == 0 && IdxOfModule == 0 && module.IsInRemoteRack) //Main rack
                                    {
                                        IdxRegTypeD = RemoteDMapIniNum;
                                        module.RegInputAddressLength = MaxModuleCntInRemoteRack;
                                    }
                                    else if (IdxOfModule == 0)
                                    {
                                        module.RegInputAddressLength = MaxModuleCntInRemoteRack;
                                    }

                                    IsRegisterDIterated = true;
                                }
                                else
                                {
                                    if (module.RegInputAddressLength > RegisterLength_Twenty || module.ModuleType == HWProductFunction.RemoteMaster)
                                    {
                                        module.RegInputAddressLength = RegisterLength_Twenty;
                                    }
                                    else if (module.RegOutputAddressLength <= 0)
                                    {
                                        module.RegInputAddressLength = RegisterLength_Twenty;
                                    }
                                    IsRegisterDIterated = true;
                                }

                                if (IdxOfModule == 0 && module.RegInputAddressStart > IdxRegTypeD)
                                {
                                    IdxRegTypeD = module.RegInputAddressStart + module.RegInputAddressLength;
                                    break;
                                }
                                else if (IdxOfModule == 0 && module.RegInputAddressStart > DMapIniNum && module.RegInputAddressStart < IdxRegTypeD)
                                {
                                    module.RegInputAddressStart = IdxRegTypeD;
                                    ArrangeModuleInputRegister(module, module.RegInputAddressStart);
                                    IdxRegTypeD = IdxRegTypeD + module.RegInputAddressLength;
                                    IsRegisterDIterated = true;
                                    HWMsg.WriteToLog(UIFrameworkManager.LanguageManager.GetString("HWC_MSG_INFORM_ADDR_AFFECTED") + " slot:" + module.IdxOfRack.ToString() +
                                        "  index:" + module.Index.ToString() + " " + module.ModuleName + " " + cpuHWinfo.mainDeviceProjectTreeNodeDisplayName, null);
                                    IsSucc = false;
                                    return IsSucc;
                                }
                                else
                                {
                                    module.RegInputAddressStart = IdxRegTypeD;
                                    ArrangeModuleInputRegister(module, module.RegInputAddressStart);
                                    IdxRegTypeD = IdxRegTypeD + module.RegInputAddressLength;
                                    break;
                                }
                            default:
                                break;
                        }
                    }
                    else
                    {
                        module.RegInputAddressStart = 0;
                        module.RegInputAddressEnd = 0;
                    }

                    if (module.RegOutputAddressLength > 0)
                    {
                        switch (module.RegOutputType)
                        {
                            case RegisterType.P:
                            case RegisterType.PR:
                                break;
                            case RegisterType.X:
                                break;
                            case RegisterType.Y:
                                if (module.RegOutputAddressStart > IdxRegTypeY && !IsRegisterYIterated)
                                {
                                    IdxRegTypeY = module.RegOutputAddressStart + module.RegOutputAddressLength;
                                    IsRegisterYIterated = true;
                                    break;
                                }
                                else if (!IsRegisterYIterated && module.RegOutputAddressStart > 0 && module.RegOutputAddressStart < IdxRegTypeY)
                                {
                                    module.RegOutputAddressStart = IdxRegTypeY;
                                    ArrangeModuleOutputRegister(module, module.RegOutputAddressStart);
                                    IdxRegTypeY = IdxRegTypeY + module.RegOutputAddressLength;
                                    IsRegisterYIterated = true;
                                    HWMsg.WriteToLog(UIFrameworkManager.LanguageManager.GetString("HWC_MSG_INFORM_ADDR_AFFECTED") + " slot:" + module.IdxOfRack.ToString() +
                                        "  index:" + module.Index.ToString() + " " + module.ModuleName + " " + cpuHWinfo.mainDeviceProjectTreeNodeDisplayName, null);
                                    IsSucc = false;
                                    return IsSucc;
                                }
                                else
                                {
                                    module.RegOutputAddressStart = IdxRegTypeY;
                                    ArrangeModuleOutputRegister(module, module.RegOutputAddressStart);
                                    IdxRegTypeY = IdxRegTypeY + module.RegOutputAddressLength;
                                    IsRegisterYIterated = true;
                                    break;
                                }
                            case RegisterType.D:
                                if (IdxOfModule == 0 && module.ModuleType == HWProductFunction.RemoteMaster)
                                {
                                    module.RegOutputAddressLength = MaxModuleCntInRemoteRack;
                                }
                                else
                                {
                                    if (module.RegOutputAddressLength > RegisterLength_Twenty
                                        || (module.ModuleType == HWProductFunction.RemoteMaster && module.ModuleName != MODULE_NAME_AS04SIL_A))
                                    {
                                        module.RegOutputAddressLength = RegisterLength_Twenty;
                                    }
                                    else if (module.RegInputAddressLength <= 0)
                                    {
                                        module.RegOutputAddressLength = RegisterLength_Twenty;
                                    }
                                    else
                                    {
                                        module.RegOutputAddressLength = RegisterLength_Twenty - module.RegInputAddressLength;
                                    }
                                }
                                if (IdxOfModule == 0 && module.RegOutputAddressStart > IdxRegTypeD)
                                {
                                    IdxRegTypeD = module.RegOutputAddressStart + module.RegOutputAddressLength;
                                    break;
                                }
                                else if (!IsRegisterDIterated && module.RegOutputAddressStart > DMapIniNum && module.RegOutputAddressStart < IdxRegTypeD)
                                {
                                    module.RegOutputAddressStart = IdxRegTypeD;
                                    ArrangeModuleOutputRegister(module, module.RegOutputAddressStart);
                                    IdxRegTypeD = IdxRegTypeD + module.RegOutputAddressLength;
                                    IsRegisterDIterated = true;
                                    HWMsg.WriteToLog(UIFrameworkManager.LanguageManager.GetString("HWC_MSG_INFORM_ADDR_AFFECTED") + " slot:" + module.IdxOfRack.ToString() +
                                        "  index:" + module.Index.ToString() + " " + module.ModuleName + " " + cpuHWinfo.mainDeviceProjectTreeNodeDisplayName, null);
                                    IsSucc = false;
                                    return IsSucc;
                                }
                                else
                                {
                                    module.RegOutputAddressStart = IdxRegTypeD;
                                    ArrangeModuleOutputRegister(module, module.RegOutputAddressStart);
                                    IdxRegTypeD = IdxRegTypeD + module.RegOutputAddressLength;
                                    break;
                                }
                            default:
                                break;
                        }
                    }
                    else
                    {
                        module.RegOutputAddressStart = 0;
                        module.RegOutputAddressEnd = 0;
                    }

                    // A ModuleSlot with no input or output length resets the cursors after it is
                    // processed, so the next module starts at X1, Y1 and D28000 whatever came
                    // before.
                    if (module.ModuleType == HWProductFunction.ModuleSlot
                        && module.RegInputAddressLength == 0 && module.RegOutputAddressLength == 0)
                    {
                        IdxRegTypeX = 1;
                        IdxRegTypeY = 1;
                        IdxRegTypeD = DMapIniNum;
                        module.RegInputAddressStart = 0;
                        module.RegInputAddressEnd = 0;
                        module.RegOutputAddressStart = 0;
                        module.RegOutputAddressEnd = 0;
                    }

                    if (module.ModuleType == HWProductFunction.RemoteSlave)
                    {
                        IdxRegTypeD = IdxRegTypeD + RegisterLength_Twenty;
                    }

                    bool IsReseted = false;
                    if (module.IsSupportExtenCard && module.ModuleType != HWProductFunction.ModuleSlot && IdxOfModule != 0)
                    {
                        var mgr = module.FunctionCardManager;
                        int nSlots = mgr.CardSlotQuan;
                        for (int i = 0; i < nSlots; i++)
                        {
                            var fc = mgr.GetFCInfoBySlot(i).UserSelectItem;
                            if (fc.IsDummyModule == false)
                            {
                                ResetCardIO(fc, IdxOfModuleWithCard, i);
                                IsReseted = true;
                            }
                        }
                        if (IsReseted)
                            IdxOfModuleWithCard += 1;
                    }

                    IdxOfModule += 1;
                    Event_ChangeRegisterAddress?.Invoke(module);
                }
                return IsSucc;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Re-lays card blocks for one rack. The module counter is passed by ref so callers can
        /// chain racks, and any exception ends the work without a report.
        /// </summary>
        private void AllocatedRegisterOfCard(IVirtualRack rack, ref int moduleWithFuncCardCnt)
        {
            try
            {
                if (rack != null && rack.ModuleLists?.Count() > 0)
                {
                    // Slot 0 is skipped, so a module there keeps its card addresses and does not
                    // advance the counter.
                    for (int i = 1; i < rack.ModuleLists.Count; i++)
                    {
                        if (rack.ModuleLists[i].IsSupportExtenCard && rack.ModuleLists[i].ModuleType != HWProductFunction.ModuleSlot)
                        {
                            var mgr = rack.ModuleLists[i].FunctionCardManager;
                            int nSlots = mgr.CardSlotQuan;
                            for (int j = 0; j < nSlots; j++)
                            {
                                var fc = mgr.GetFCInfoBySlot(j).UserSelectItem;
                                if (fc.IsDummyModule == false)
                                {
                                    ResetCardIO(fc, moduleWithFuncCardCnt, j);
                                }
                            }
                            // The counter advances for any module that has card slots, even if all
                            // its cards are dummies, so that module still uses up a 400-address
                            // block index.
                            if (nSlots > 0)
                                moduleWithFuncCardCnt += 1;
                        }
                        else if (rack.ModuleLists[i].ModuleType == HWProductFunction.RemoteMaster)
                        {
                            // Same fallback as ResetVirtualRackIO: a remote master without card
                            // support gets its first FCCardBaseList entry as card 0.
                            ResetCardIO(rack.ModuleLists[i].FCCardBaseList[0], moduleWithFuncCardCnt, 0);
                            moduleWithFuncCardCnt += 1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Moves one module's block (inout true = input) to startAddress and repacks the following
        /// modules that share its register type. Returns false before any change for an
        /// out-of-range rack or slot or a dummy target. Returns false after the move when the
        /// cursor leaves its span while walking later modules; modules already visited stay moved.
        /// </summary>
        private bool ModifyRegisterAddressForRemoteRack(ObservableCollection<IVirtualRack> srcRackList, int rackIndex, int slotIndex,
                                           bool inout, int startAddress)
        {
            try
            {
                RegisterType regType = RegisterType.PR;
                int startAddr = startAddress;

                // Bounds are checked before any module is accessed.
                if (rackIndex < srcRackList.Count && slotIndex < srcRackList[rackIndex].ModuleLists.Count &&
                srcRackList[rackIndex].ModuleLists[slotIndex].IsDummyModule == false)
                {
                    if (inout)
                    {
                        regType = srcRackList[rackIndex].ModuleLists[slotIndex].RegInputType;
                    }
                    else
                    {
                        regType = srcRackList[rackIndex].ModuleLists[slotIndex].RegOutputType;
                    }
                }
                else
                {
                    return false;
                }

                if (inout)
                {
                    regType = srcRackList[rackIndex].ModuleLists[slotIndex].RegInputType;
                    srcRackList[rackIndex].ModuleLists[slotIndex].RegInputAddressStart = startAddr;
                    ArrangeModuleInputRegister(srcRackList[rackIndex].ModuleLists[slotIndex],
                                srcRackList[rackIndex].ModuleLists[slotIndex].RegInputAddressStart);
                    startAddr = startAddr + srcRackList[rackIndex].ModuleLists[slotIndex].RegInputAddressLength;

                    // For the input direction, an output of the same type is placed directly after
                    // the input block. For the output direction the input is left alone.
                    if (srcRackList[rackIndex].ModuleLists[slotIndex].RegOutputType == regType)
                    {
                        srcRackList[rackIndex].ModuleLists[slotIndex].RegOutputAddressStart = startAddr;
                        ArrangeModuleOutputRegister(srcRackList[rackIndex].ModuleLists[slotIndex],
                                    srcRackList[rackIndex].ModuleLists[slotIndex].RegOutputAddressStart);
                        startAddr = startAddr + srcRackList[rackIndex].ModuleLists[slotIndex].RegOutputAddressLength;
                    }
                }
                else
                {
                    regType = srcRackList[rackIndex].ModuleLists[slotIndex].RegOutputType;
                    srcRackList[rackIndex].ModuleLists[slotIndex].RegOutputAddressStart = startAddr;
                    ArrangeModuleOutputRegister(srcRackList[rackIndex].ModuleLists[slotIndex],
                                srcRackList[rackIndex].ModuleLists[slotIndex].RegOutputAddressStart);
                    startAddr = startAddr + srcRackList[rackIndex].ModuleLists[slotIndex].RegOutputAddressLength;
                }

                // PR blocks are not repacked; the target keeps the start just written.
                if (regType == RegisterType.PR)
                {
                    return false;
                }

                // Walks from the target rack to the last rack. Modules after the target in its
                // rack are always repacked at the cursor, while modules in later racks are
                // repacked only when the cursor has passed their stored start, so later racks are
                // pushed forward but never pulled back. Example: moving slot 2 of rack 1 to D29100
                // with 8 inputs and 12 outputs leaves the cursor at 29120, and the next module of
                // rack 1 goes there even if stored at 29200.
                for (int i = rackIndex; i < srcRackList.Count; i++)
                {
                    for (int j = 0; j < srcRackList[i].ModuleLists.Count; j++)
                    {
                        // Uses configType 1, so a D cursor outside 29000..29999 ends the walk with
                        // false.
                        if (IsRegisterAddressLegal(regType, startAddr, 1) == false)
                        {
                            return false;
                        }

                        if (regType == srcRackList[i].ModuleLists[j].RegInputType
                            || regType == srcRackList[i].ModuleLists[j].RegOutputType)
                        {
                            // Modules at or before the target in its rack are visited but not
                            // moved.
                            if (i > rackIndex || (i == rackIndex && j > slotIndex))
                            {
                                if (srcRackList[i].ModuleLists[j].RegInputType == regType)
                                {
                                    if ((startAddr > srcRackList[i].ModuleLists[j].RegInputAddressStart) || i == rackIndex)
                                    {
                                        ArrangeModuleInputRegister(srcRackList[i].ModuleLists[j],
                                                    startAddr);
                                        startAddr = startAddr + srcRackList[i].ModuleLists[j].RegInputAddressLength;
                                    }
                                }

                                if (srcRackList[i].ModuleLists[j].RegOutputType == regType)
                                {
                                    if ((startAddr > srcRackList[i].ModuleLists[j].RegOutputAddressStart) || i == rackIndex)
                                    {
                                        ArrangeModuleOutputRegister(srcRackList[i].ModuleLists[j],
                                                    startAddr);
                                        startAddr = startAddr + srcRackList[i].ModuleLists[j].RegOutputAddressLength;
                                    }
                                }
                            }
                        }

                        // For D, every RemoteSlave visited adds 20 to the cursor, including slaves
                        // before the target slot.
                        if (regType == RegisterType.D && srcRackList[i].ModuleLists[j].ModuleType == HWProductFunction.RemoteSlave)
                        {
                            startAddr += RegisterLength_Twenty;
                        }

                        // Raised for every visited module, moved or not; each visited rack's
                        // summary is rebuilt after its loop.
                        Event_ChangeRegisterAddress?.Invoke(srcRackList[i].ModuleLists[j]);
                    }
                    GetRegistersStartAddrAndRange(srcRackList[i]);
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        private void ArrangeModuleInputRegister(IControllerModuleBase module, int regAddrStart)
        {
            ArrangeModuleRegisterInfo(module, true, regAddrStart);
        }

        private void ArrangeModuleOutputRegister(IControllerModuleBase module, int regAddrStart)
        {
            ArrangeModuleRegisterInfo(module, false, regAddrStart);
        }

        /// <summary>
        /// Writes start, end and range string for one direction, so the length must already be set:
        /// end = start + length - 1. A zero length clears start, end and range to 0, 0 and "".
        /// </summary>
        private void ArrangeModuleRegisterInfo(IControllerModuleBase module, bool inout, int regAddrStart)
        {
            if (inout == true)
            {
                if (module.RegInputAddressLength != 0)
                {
                    module.RegInputAddressStart = regAddrStart;
                    // Example: start 28000 with length 20 gives end 28019 and, for D,
                    // "D28000-D28019".
                    module.RegInputAddressEnd = module.RegInputAddressStart + module.RegInputAddressLength - 1;
                    if (module.RegInputType == RegisterType.X || module.RegInputType == RegisterType.Y)
                    {
                        // The bit suffix comes from the point count alone. Example: X start 3,
                        // length 2 and 24 points give "X3.0-X4.7", since 24 % 16 = 8; 32 points
                        // give ".15".
                        if (module.InputPoints % Bit_Length_16 == 0)
                        {
                            module.RegInputAddressRange = module.RegInputType.ToString() + module.RegInputAddressStart.ToString() + ".0"
                                + "-" + module.RegInputType.ToString() + module.RegInputAddressEnd.ToString() + ".15";
                        }
                        else
                        {
                            module.RegInputAddressRange = module.RegInputType.ToString() + module.RegInputAddressStart.ToString() + ".0"
                                + "-" + module.RegInputType.ToString() + module.RegInputAddressEnd.ToString()
                                + "." + ((module.InputPoints) % Bit_Length_16 - 1).ToString();
                        }
                    }
                    else
                    {
                        // A single-register block shows only its start, e.g. "D28000".
                        if (module.RegInputAddressLength == 1)
                        {
                            module.RegInputAddressRange = module.RegInputType.ToString() + module.RegInputAddressStart.ToString();
                        }
                        else
                        {
                            module.RegInputAddressRange = module.RegInputType.ToString() + module.RegInputAddressStart.ToString()
                            + "-" + module.RegInputType.ToString() + module.RegInputAddressEnd.ToString();
                        }
                    }
                }
                else
                {
                    module.RegInputAddressStart = 0;
                    module.RegInputAddressEnd = 0;
                    module.RegInputAddressRange = "";
                }
            }
            else
            {
                if (module.RegOutputAddressLength != 0)
                {
                    module.RegOutputAddressStart = regAddrStart;
                    module.RegOutputAddressEnd = module.RegOutputAddressStart + module.RegOutputAddressLength - 1;
                    if (module.RegOutputType == RegisterType.X || module.RegOutputType == RegisterType.Y)
                    {
                        if (module.OutputPoints % Bit_Length_16 == 0)
                        {
                            module.RegOutputAddressRange = module.RegOutputType.ToString() + module.RegOutputAddressStart.ToString() + ".0"
                                + "-" + module.RegOutputType.ToString() + module.RegOutputAddressEnd.ToString() + ".15";
                        }
                        else
                        {
                            module.RegOutputAddressRange = module.RegOutputType.ToString() + module.RegOutputAddressStart.ToString() + ".0"
                                + "-" + module.RegOutputType.ToString() + module.RegOutputAddressEnd.ToString()
                                + "." + ((module.OutputPoints) % Bit_Length_16 - 1).ToString();
                        }
                    }
                    else
                    {
                        if (module.RegOutputAddressLength == 1)
                        {
                            module.RegOutputAddressRange = module.RegOutputType.ToString() + module.RegOutputAddressStart.ToString();
                        }
                        else
                        {
                            module.RegOutputAddressRange = module.RegOutputType.ToString() + module.RegOutputAddressStart.ToString()
                            + "-" + module.RegOutputType.ToString() + module.RegOutputAddressEnd.ToString();
                        }
                    }
                }
                else
                {
                    module.RegOutputAddressStart = 0;
                    module.RegOutputAddressEnd = 0;
                    module.RegOutputAddressRange = "";
                }
            }
        }

        /// <summary>
        /// Cards with no description file, other than the NWC_Data_Exchange type, only get "-"
        /// ranges and keep the start and length fields ResetCardIO set. Other cards get input at
        /// regAddrStart and output at regAddrStart + 100.
        /// </summary>
        private void ArrangeFuncCardRegisterInfo(IFunctionCardBase funcCard, int regAddrStart)
        {
            if (funcCard.DDF == null && funcCard.FunctionTypeKey != "NWC_Data_Exchange")
            {
                funcCard.RegInputAddressRange = "-";
                funcCard.RegOutputAddressRange = "-";
                return;
            }
            funcCard.RegInputAddressStart = regAddrStart;
            funcCard.RegInputAddressEnd = funcCard.RegInputAddressStart + funcCard.RegInputAddressLength - 1;
            funcCard.RegInputAddressRange = funcCard.RegInputType.ToString() + funcCard.RegInputAddressStart.ToString()
                + "-" + funcCard.RegInputType.ToString() + funcCard.RegInputAddressEnd.ToString();

            // The output offset is fixed at 100 whatever the input length, e.g. 26000 gives
            // D26000-D26099 in and D26100-D26199 out.
            funcCard.RegOutputAddressStart = regAddrStart + FuncCardDRegLength;
            funcCard.RegOutputAddressEnd = funcCard.RegOutputAddressStart + funcCard.RegOutputAddressLength - 1;
            funcCard.RegOutputAddressRange = funcCard.RegOutputType.ToString() + funcCard.RegOutputAddressStart.ToString()
                + "-" + funcCard.RegOutputType.ToString() + funcCard.RegOutputAddressEnd.ToString();
        }

        /// <summary>
        /// Highest-address lookup within one module list (the main rack or a single rack in this
        /// class's calls). Scans from the end down, counting only slots up to slotIndex and
        /// skipping dummies and ignoreModule. For each type it keeps the first module found, the
        /// highest slot, which is the highest address while addresses rise with slot order as the
        /// passes lay them out. Output is checked before input.
        /// </summary>
        private Dictionary<RegisterType, ExtremeModuleInfo> FindMaxRegisterAddress(ObservableCollection<IControllerModuleBase> modules, int rackIndex, int slotIndex,
                                                                                   IControllerModuleBase ignoreModule = null)
        {
            Dictionary<RegisterType, ExtremeModuleInfo> maxModulesRegDict = new Dictionary<RegisterType, ExtremeModuleInfo>();
            int cntAbsentModules = 0;

            for (int i = modules.Count; i >= 0; i--)
            {
                if (i <= slotIndex && !modules[i].IsDummyModule && (modules[i] != ignoreModule))
                {
                    RegisterType regTypeTmp = modules[i].RegOutputType;
                    int cntTmp = modules[i].RegOutputAddressLength;
                    int maxtmp = modules[i].RegOutputAddressEnd;
                    // Blocks whose range is empty or "-" have not been laid out yet and do not
                    // count as a maximum.
                    if (cntTmp > 0 && !String.IsNullOrEmpty(modules[i].RegOutputAddressRange) && modules[i].RegOutputAddressRange != "-")
                    {
                        if (!maxModulesRegDict.ContainsKey(regTypeTmp))
                        {
                            ExtremeModuleInfo module = new ExtremeModuleInfo();
                            module.IsInRemoteRack = false;
                            module.RegisterType = regTypeTmp;
                            module.ExtremeValue = maxtmp;
                            module.RackIndex = rackIndex;
                            module.SlotIndex = i;
                            maxModulesRegDict.Add(regTypeTmp, module);
                        }
                    }

                    regTypeTmp = modules[i].RegInputType;
                    int cntTmp2 = modules[i].RegInputAddressLength;
                    maxtmp = modules[i].RegInputAddressEnd;
                    if (cntTmp2 > 0 && !String.IsNullOrEmpty(modules[i].RegInputAddressRange) && modules[i].RegInputAddressRange != "-")
                    {
                        if (!maxModulesRegDict.ContainsKey(regTypeTmp))
                        {
                            ExtremeModuleInfo module = new ExtremeModuleInfo();
                            module.IsInRemoteRack = false;
                            module.RegisterType = regTypeTmp;
                            module.ExtremeValue = maxtmp;
                            module.RackIndex = rackIndex;
                            module.SlotIndex = i;
                            maxModulesRegDict.Add(regTypeTmp, module);
                        }
                    }

                    // When the list ends in a RemoteSlave (looking past one trailing dummy), each
                    // slave scanned counts toward an extra 20 on the D maximum.
                    if (modules[i].ModuleType == HWProductFunction.RemoteSlave)
                    {
                        if ((!modules[modules.Count - 1].IsDummyModule && modules[modules.Count - 1]?.ModuleType == HWProductFunction.RemoteSlave)
                            || (modules[modules.Count - 1].IsDummyModule && modules[modules.Count - 2]?.ModuleType == HWProductFunction.RemoteSlave))
                        {
                            cntAbsentModules++;
                        }
                    }
                    // Stops early once the list holds a RemoteSlave and D, X and Y are all found.
                    if (modules.ToList().Exists(x => x.ModuleType == HWProductFunction.RemoteSlave) &&
                        maxModulesRegDict.ContainsKey(RegisterType.D) && maxModulesRegDict.ContainsKey(RegisterType.X)
                                && maxModulesRegDict.ContainsKey(RegisterType.Y))
                    {
                        break;
                    }
                }
            }

            if (maxModulesRegDict.ContainsKey(RegisterType.D))
            {
                if (cntAbsentModules > 0)
                {
                    // Slave reservations are added once after the scan; e.g. two counted slaves
                    // turn a D end of 29019 into 29059.
                    maxModulesRegDict[RegisterType.D].ExtremeValue += RegisterLength_Twenty * cntAbsentModules;
                }
            }

            return maxModulesRegDict;
        }

        /// <summary>
        /// Highest-address lookup across remote racks, walking back from (rackIndex, slotIndex) to
        /// rack 0 and keeping, per type, the first module met with a positive length; no
        /// range-string filter applies. Types still missing are then filled from the main rack.
        /// Negative indexes skip the remote racks and return main-rack values only.
        /// </summary>
        private Dictionary<RegisterType, ExtremeModuleInfo> FindMaxRegisterAddress(ObservableCollection<IVirtualRack> rackList, int rackIndex, int slotIndex, IControllerModuleBase ignoreModule)
        {
            Dictionary<RegisterType, ExtremeModuleInfo> maxModulesRegDict = new Dictionary<RegisterType, ExtremeModuleInfo>();

            if (rackIndex >= 0 && slotIndex >= 0)
            {
                for (int i = rackIndex; i >= 0; i--)
                {
                    int cntAbsentModules = 0;
                    bool IsRemoteRack = true;
                    for (int j = rackList[i].ModuleLists.Count - 1; j >= 0; j--)
                    {
                        // On the starting rack only slots up to slotIndex count; earlier racks are
                        // scanned in full.
                        if (i != rackIndex || j <= slotIndex)
                        {
                            if (!rackList[i].ModuleLists[j].IsDummyModule && (rackList[i].ModuleLists[j] != ignoreModule))
                            {
                                RegisterType regTypeTmp;
                                int cntTmp;
                                int maxtmp;
                                {

                                    regTypeTmp = rackList[i].ModuleLists[j].RegOutputType;
                                    cntTmp = rackList[i].ModuleLists[j].RegOutputAddressLength;
                                    maxtmp = rackList[i].ModuleLists[j].RegOutputAddressEnd;
                                    if (cntTmp > 0)
                                    {
                                        if (!maxModulesRegDict.ContainsKey(regTypeTmp))
                                        {
                                            ExtremeModuleInfo module = new ExtremeModuleInfo();
                                            module.IsInRemoteRack = true;
                                            module.RegisterType = regTypeTmp;
                                            module.ExtremeValue = maxtmp;
                                            module.RackIndex = i;
                                            module.SlotIndex = j;
                                            maxModulesRegDict.Add(regTypeTmp, module);
                                        }
                                    }

                                    regTypeTmp = rackList[i].ModuleLists[j].RegInputType;
                                    cntTmp = rackList[i].ModuleLists[j].RegInputAddressLength;
                                    maxtmp = rackList[i].ModuleLists[j].RegInputAddressEnd;
                                    if (cntTmp > 0)
                                    {
                                        if (!maxModulesRegDict.ContainsKey(regTypeTmp))
                                        {
                                            ExtremeModuleInfo module = new ExtremeModuleInfo();
                                            module.IsInRemoteRack = true;
                                            module.RegisterType = regTypeTmp;
                                            module.ExtremeValue = maxtmp;
                                            module.RackIndex = i;
                                            module.SlotIndex = j;
                                            maxModulesRegDict.Add(regTypeTmp, module);
                                        }
                                    }

                                    // Only the trailing run of RemoteSlaves is counted: the first
                                    // real non-slave met from the end stops the count for this
                                    // rack.
                                    if (IsRemoteRack == true && rackList[i].ModuleLists[j].ModuleType == HWProductFunction.RemoteSlave)
                                    {
                                        cntAbsentModules++;
                                    }
                                    else
                                    {
                                        IsRemoteRack = false;
                                    }
                                }
                            }
                        }
                    }

                    // The slave gap applies only to the starting rack; e.g. two trailing slaves
                    // after a D block ending at 29039 give 29079.
                    if (maxModulesRegDict.ContainsKey(RegisterType.D) && cntAbsentModules > 0 && i == rackIndex)
                    {
                        maxModulesRegDict[RegisterType.D].ExtremeValue += RegisterLength_Twenty * cntAbsentModules;
                    }
                    // Stops walking back once all three types are known. Otherwise earlier racks,
                    // and then the main rack, supply the rest.
                    if (maxModulesRegDict.ContainsKey(RegisterType.D) && maxModulesRegDict.ContainsKey(RegisterType.X)
                       && maxModulesRegDict.ContainsKey(RegisterType.Y))
                    {
                        break;
                    }
                }

            }

            // The main-rack fill runs on every call after the remote walk and never replaces a
            // type already found.
            for (int i = mainRack.ModuleLists.Count - 1; i >= 0; i--)
            {
                if (!mainRack.ModuleLists[i].IsDummyModule)
                {
                    RegisterType regTypeTmp;
                    int cntTmp;
                    int maxtmp;
                    {
                        regTypeTmp = mainRack.ModuleLists[i].RegOutputType;
                        cntTmp = mainRack.ModuleLists[i].RegOutputAddressLength;
                        maxtmp = mainRack.ModuleLists[i].RegOutputAddressEnd;
                        if (cntTmp > 0 && !maxModulesRegDict.ContainsKey(regTypeTmp))
                        {
                            ExtremeModuleInfo module = new ExtremeModuleInfo();
                            module.IsInRemoteRack = false;
                            module.RegisterType = regTypeTmp;
                            module.ExtremeValue = maxtmp;
                            module.RackIndex = 0;
                            module.SlotIndex = i;
                            maxModulesRegDict.Add(regTypeTmp, module);
                        }

                        regTypeTmp = mainRack.ModuleLists[i].RegInputType;
                        cntTmp = mainRack.ModuleLists[i].RegInputAddressLength;
                        maxtmp = mainRack.ModuleLists[i].RegInputAddressEnd;
                        if (cntTmp > 0 && !maxModulesRegDict.ContainsKey(regTypeTmp))
                        {
                            ExtremeModuleInfo module = new ExtremeModuleInfo();
                            module.IsInRemoteRack = false;
                            module.RegisterType = regTypeTmp;
                            module.ExtremeValue = maxtmp;
                            module.RackIndex = 0;
                            module.SlotIndex = i;
                            maxModulesRegDict.Add(regTypeTmp, module);
                        }
                    }
                }
            }
            return maxModulesRegDict;
        }

        /// <summary>
        /// Lowest-address lookup forward from (rackIndex, slotIndex). For each type the first
        /// module met with a positive length gives its start, with input checked before output.
        /// Stops after a rack containing a RemoteSlave once D, X and Y are all known; a rackIndex
        /// at or past the end returns an empty dictionary.
        /// </summary>
        private Dictionary<RegisterType, ExtremeModuleInfo> FindMinRegisterAddress(ObservableCollection<IVirtualRack> rackList, int rackIndex, int slotIndex, IControllerModuleBase ignoreModule)
        {
            Dictionary<RegisterType, ExtremeModuleInfo> minModulesRegDict = new Dictionary<RegisterType, ExtremeModuleInfo>();

            for (int i = rackIndex; i < rackList.Count; i++)
            {
                int cntAbsentModules = 0;
                bool IsRemoteRack = true;

                for (int j = 0; j < rackList[i].ModuleLists.Count; j++)
                {
                    // On the first rack only slots from slotIndex on count; later racks are
                    // scanned in full.
                    if (i != rackIndex || j >= slotIndex)
                    {
                        if (!rackList[i].ModuleLists[j].IsDummyModule && (rackList[i].ModuleLists[j] != ignoreModule))
                        {
                            RegisterType regTypeTmp;
                            int cntTmp;
                            int mintmp;

                            {
                                regTypeTmp = rackList[i].ModuleLists[j].RegInputType;
                                cntTmp = rackList[i].ModuleLists[j].RegInputAddressLength;
                                mintmp = rackList[i].ModuleLists[j].RegInputAddressStart;
                                if (cntTmp > 0)
                                {
                                    if (!minModulesRegDict.ContainsKey(regTypeTmp))
                                    {
                                        ExtremeModuleInfo module = new ExtremeModuleInfo();
                                        module.IsInRemoteRack = true;
                                        module.RegisterType = regTypeTmp;
                                        module.ExtremeValue = mintmp;
                                        module.RackIndex = i;
                                        module.SlotIndex = j;
                                        minModulesRegDict.Add(regTypeTmp, module);
                                    }
                                }

                                regTypeTmp = rackList[i].ModuleLists[j].RegOutputType;
                                cntTmp = rackList[i].ModuleLists[j].RegOutputAddressLength;
                                mintmp = rackList[i].ModuleLists[j].RegOutputAddressStart;
                                if (cntTmp > 0)
                                {
                                    if (!minModulesRegDict.ContainsKey(regTypeTmp))
                                    {
                                        ExtremeModuleInfo module = new ExtremeModuleInfo();
                                        module.IsInRemoteRack = true;
                                        module.RegisterType = regTypeTmp;
                                        module.ExtremeValue = mintmp;
                                        module.RackIndex = i;
                                        module.SlotIndex = j;
                                        minModulesRegDict.Add(regTypeTmp, module);
                                    }
                                }

                                if (IsRemoteRack == true && rackList[i].ModuleLists[j].ModuleType == HWProductFunction.RemoteSlave)
                                {
                                    cntAbsentModules++;
                                }
                                else
                                {
                                    IsRemoteRack = false;
                                }
                            }
                        }
                    }
                }

                // Leading RemoteSlaves subtract 20 each from the D minimum, e.g. one leading slave
                // before a module at D29200 gives 29180. This runs in every visited rack that
                // begins with slaves while a D minimum is known.
                if (minModulesRegDict.ContainsKey(RegisterType.D) && cntAbsentModules > 0)
                {
                    minModulesRegDict[RegisterType.D].ExtremeValue -= RegisterLength_Twenty * cntAbsentModules;
                }
                if (rackList[i].ModuleLists.ToList().Exists(x => x.ModuleType == HWProductFunction.RemoteSlave)
                           && minModulesRegDict.ContainsKey(RegisterType.D) && minModulesRegDict.ContainsKey(RegisterType.X)
                                && minModulesRegDict.ContainsKey(RegisterType.Y))
                {
                    break;
                }
            }

            return minModulesRegDict;
        }

        /// <summary>
        /// Builds a rack's summary strings from stored module addresses. A type with no block in
        /// the rack gets null for both of its strings.
        /// </summary>
        public void GetRegistersStartAddrAndRange(IVirtualRack rack)
        {
            bool IsPRIterated = false;
            bool IsXIterated = false;
            bool IsYIterated = false;

            bool IsPRMin = false;
            bool IsXMin = false;
            bool IsYMin = false;

            int PRMin = 0;
            int tmpXMin = 0;
            int tmpYMin = 0;
            int PRMax = 0;
            int tmpXMax = 0;
            int tmpYMax = 0;
            // Slot order matters: the first block met sets the start and each later block
            // overwrites the end. For example, D blocks 28000-28009 then 28010-28019 give "28000"
            // and "D28000~D28019".
            foreach (IControllerModuleBase module in rack.ModuleLists)
            {
                if (module.RegInputAddressLength > 0)
                {
                    switch (module.RegInputType)
                    {
                        case RegisterType.X:
                            if (IsXIterated == false)
                            {
                                IsXMin = true;
                                IsXIterated = true;
                                tmpXMin = module.RegInputAddressStart;
                            }
                            tmpXMax = module.RegInputAddressEnd;
                            break;
                        case RegisterType.D:
                            // D inputs and D outputs share one start flag, so a module whose only
                            // D block is an output can still set the start.
                            if (IsPRIterated == false)
                            {
                                IsPRMin = true;
                                IsPRIterated = true;
                                PRMin = module.RegInputAddressStart;
                            }
                            PRMax = module.RegInputAddressEnd;
                            break;
                        default:
                            break;
                    }
                }

                if (module.RegOutputAddressLength > 0)
                {
                    switch (module.RegOutputType)
                    {
                        case RegisterType.Y:
                            if (IsYIterated == false)
                            {
                                IsYMin = true;
                                IsYIterated = true;
                                tmpYMin = module.RegOutputAddressStart;
                            }
                            tmpYMax = module.RegOutputAddressEnd;
                            break;
                        case RegisterType.D:
                            if (IsPRIterated == false)
                            {
                                IsPRMin = true;
                                IsPRIterated = true;
                                PRMin = module.RegOutputAddressStart;
                            }
                            PRMax = module.RegOutputAddressEnd;
                            break;
                        default:
                            break;
                    }
                }
            }
            if (IsPRMin == true)
            {
                rack.DStartAddress = PRMin.ToString();
                rack.DAddressRange = "D" + PRMin.ToString() + "~D" + PRMax.ToString();
            }
            else
            {
                rack.DStartAddress = null;
                rack.DAddressRange = null;
            }

            if (IsXMin == true)
            {
                rack.XStartAddress = tmpXMin.ToString();
                // X uses inputs only and Y outputs only, and the ".15" suffix is fixed here,
                // unlike module ranges, which use the point count.
                rack.XAddressRange = "X" + tmpXMin.ToString() + ".0"
                    + "~X" + tmpXMax.ToString() + ".15";
            }
            else
            {
                rack.XStartAddress = null;
                rack.XAddressRange = null;
            }

            if (IsYMin == true)
            {
                rack.YStartAddress = tmpYMin.ToString();
                rack.YAddressRange = "Y" + tmpYMin.ToString() + ".0"
                    + "~Y" + tmpYMax.ToString() + ".15";
            }
            else
            {
                rack.YStartAddress = null;
                rack.YAddressRange = null;
            }
        }

        /// <summary>
        /// This function first sets whether the register is unified together.
        /// If the register is not summed up, we can set the starting location of the register separately, 
        /// and we must know that if the address of this module overlaps with other modules, 
        /// we must spread backwards from the front or spread forward from the back to avoid overlapping the address.
        /// If the register is summed up, then the start address of the register is changed at the same time. In the same way, it is necessary to start from the front and unfold the back, 
        /// or the back will open the front.
        /// </summary>
        /// <param name="srcRackList"></param>
        /// <param name="selectedRack"></param>
        /// <param name="regType"></param>
        /// <param name="newStartAddr"></param>
        /// <returns></returns>
        public bool SetRegisterStartAddressOfRack(ObservableCollection<IVirtualRack> srcRackList, IVirtualRack selectedRack,
                                                  RegisterType regType, int newStartAddr)
        {
            // The rack is matched by Name, and the first module in it whose input (checked before
            // its output) has regType with a positive length is passed on. slotIndex only advances
            // inside the matched rack, so it is that module's position there. Returns false when
            // no module matches.
            bool IsSucc = false;
            int rackIndex = 0;
            int slotIndex = 0;
            bool IsInOutIterated = false;
            foreach (IVirtualRack rack in srcRackList)
            {
                if (rack.Name == selectedRack.Name)
                {
                    foreach (IControllerModuleBase module in rack.ModuleLists)
                    {
                        if (module.RegInputType == regType && module.RegInputAddressLength > 0 && IsInOutIterated == false)
                        {
                            IsInOutIterated = true;
                            bool inOut = true;
                            IsSucc = ModifyRegisterAddressForRemoteRack(srcRackList, rackIndex, slotIndex, inOut, newStartAddr);
                        }
                        else if (module.RegOutputType == regType && module.RegOutputAddressLength > 0 && IsInOutIterated == false)
                        {
                            IsInOutIterated = true;
                            bool inOut = false;
                            IsSucc = ModifyRegisterAddressForRemoteRack(srcRackList, rackIndex, slotIndex, inOut, newStartAddr);
                        }
                        slotIndex += 1;
                    }
                }
                rackIndex += 1;
            }
            return IsSucc;
        }

        /// <summary>
        /// A start address is available when it lies above the highest address of its type before
        /// the slot, and every module from rackIndex on still has its stored end of that type in
        /// range. Example: a previous D maximum of 29039 rejects 29039 and lets 29040 pass the
        /// first test.
        /// </summary>
        public bool IsVirtualRackListRegisterAddressAvailable(ObservableCollection<IVirtualRack> srcRackList,
                                                    RegisterType regType, int rackIndex, int slotIndex,
                                                    int address)
        {
            try
            {
                Dictionary<RegisterType, ExtremeModuleInfo> maxModulesRegDict = new Dictionary<RegisterType, ExtremeModuleInfo>();

                // At slot 0 of a later rack, the maximum comes from the previous rack's last slot.
                // Rack 0 slot 0 passes slot -1, so only the main rack counts.
                if (slotIndex == 0 && rackIndex != 0)
                {
                    maxModulesRegDict = FindMaxRegisterAddress(srcRackList, rackIndex - 1, srcRackList[rackIndex - 1].ModuleLists.Count - 1, null);
                }
                else
                {
                    maxModulesRegDict = FindMaxRegisterAddress(srcRackList, rackIndex, slotIndex - 1, null);
                }

                if (maxModulesRegDict.ContainsKey(regType))
                {
                    ExtremeModuleInfo maxModuleTmp = maxModulesRegDict[regType];
                    if (address <= maxModuleTmp.ExtremeValue)
                    {
                        return false;
                    }
                }

                // The loop reads stored ends as they are; it does not shift them by the new start.
                for (int i = rackIndex; i < srcRackList.Count; i++)
                {
                    for (int j = 0; j < srcRackList[i].ModuleLists.Count; j++)
                    {
                        int regaddrtmp = 0;
                        // A module whose input has the type is checked on its input end only. Its
                        // output is checked only when the input does not match.
                        if (srcRackList[i].ModuleLists[j].RegInputType == regType
                        && srcRackList[i].ModuleLists[j].RegInputAddressLength != 0)
                        {
                            regaddrtmp = srcRackList[i].ModuleLists[j].RegInputAddressEnd;
                            if (!IsRegisterAddressLegal(regType, regaddrtmp, 1))
                            {
                                return false;
                            }
                        }
                        else if (srcRackList[i].ModuleLists[j].RegOutputType == regType
                            && srcRackList[i].ModuleLists[j].RegOutputAddressLength != 0)
                        {
                            regaddrtmp = srcRackList[i].ModuleLists[j].RegOutputAddressEnd;
                            if (!IsRegisterAddressLegal(regType, regaddrtmp, 1))
                            {
                                return false;
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// X and Y must lie in 0..63. D must lie in the span chosen by configType (0: 28000..28999,
        /// 1: 29000..29999, 2: 26000..27999), and any other configType or register type is
        /// accepted. Example: D 30000 with configType 1 is illegal.
        /// </summary>
        public bool IsRegisterAddressLegal(RegisterType regType, int address, int configType)
        {
            try
            {
                switch (regType)
                {
                    case RegisterType.X:
                        if (address > XYMapEndNum || address < 0)
                        {
                            return false;
                        }
                        break;
                    case RegisterType.Y:
                        if (address > XYMapEndNum || address < 0)
                        {
                            return false;
                        }
                        break;
                    case RegisterType.D:
                        switch (configType)
                        {
                            case 0:
                                if (address > DMapEndNum || address < DMapIniNum)
                                {
                                    return false;
                                }
                                break;
                            case 1:
                                if (address > RemoteDMapEndNum || address < RemoteDMapIniNum)
                                {
                                    return false;
                                }
                                break;
                            case 2:
                                if (address > DCardMapEndNum || address < DCardMapIniNum)
                                {
                                    return false;
                                }
                                break;
                            default:
                                break;
                        }
                        break;
                    case RegisterType.PR:
                        break;
                    default:
                        break;
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// True when no slot before slotIndex uses regType in either direction. At the slot itself
        /// the input direction always counts as first; the output direction counts as first only if
        /// the same module's input does not use regType. A slotIndex past the end also gives true.
        /// </summary>
        public bool IsFirstRegisterTypeInARack(IVirtualRack rack, int slotIndex, RegisterType regType, bool inout)
        {
            try
            {
                for (int i = 0; i < rack.ModuleLists.Count; i++)
                {
                    // Any use of regType, input or output, before slotIndex makes the answer
                    // false.
                    if (i < slotIndex)
                    {
                        if (rack.ModuleLists[i].RegInputAddressLength != 0
                            && rack.ModuleLists[i].RegInputType == regType)
                        {
                            return false;
                        }
                        if (rack.ModuleLists[i].RegOutputAddressLength != 0
                            && rack.ModuleLists[i].RegOutputType == regType)
                        {
                            return false;
                        }
                    }

                    if (i == slotIndex)
                    {
                        if (inout == true)
                        {
                            return true;
                        }
                        else
                        {
                            if (rack.ModuleLists[i].RegInputAddressLength != 0
                                && rack.ModuleLists[i].RegInputType == regType)
                            {
                                return false;
                            }
                            else
                            {
                                return true;
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Checks whether a module fits at (rackIdx, slotIdx) of a remote rack before it is placed.
        /// It collects three bounds: the highest addresses before the rack (the previous remote
        /// rack, or for index 0 the main rack, where only blocks with a range string count), the
        /// highest inside the rack ignoring ignoreModule, and the lowest in the racks after it.
        /// Negative indexes give OK and an exception gives Error.
        /// </summary>
        public int CanModuleBeAllocatedOnRemoteRack(FieldbusType fieldbusType, IVirtualRack moduleRack, ObservableCollection<IControllerModuleBase> moduleList,
            IControllerModuleBase module,
                                       int rackIdx, int slotIdx, IControllerModuleBase ignoreModule)
        {
            try
            {
                if (rackIdx >= 0 && slotIdx >= 0)
                {
                    Dictionary<RegisterType, ExtremeModuleInfo> maxBeforeRegDict = new Dictionary<RegisterType, ExtremeModuleInfo>();
                    Dictionary<RegisterType, ExtremeModuleInfo> maxSelfRackRegDict = new Dictionary<RegisterType, ExtremeModuleInfo>();
                    Dictionary<RegisterType, ExtremeModuleInfo> minAfterRegDict = new Dictionary<RegisterType, ExtremeModuleInfo>();

                    bool isMainRackRequired = false;
                    ObservableCollection<IVirtualRack> srcRackList = virtualRackList.RetRemoteRackInstaceByType(SelectedNetwork, out isMainRackRequired);

                    RegisterType inTypeTmp = module.RegInputType;
                    RegisterType outTypeTmp = module.RegOutputType;

                    if (rackIdx > 0)//remote rack
                    {
                        {
                            if (ignoreModule == null)
                            {
                                maxBeforeRegDict = FindMaxRegisterAddress(srcRackList, rackIdx - 1, srcRackList[rackIdx - 1].ModuleLists.Count - 1, null);
                            }
                            else
                            {
                                maxBeforeRegDict = FindMaxRegisterAddress(srcRackList, rackIdx - 1, srcRackList[rackIdx - 1].ModuleLists.Count - 1, ignoreModule);
                            }

                        }
                    }
                    else // main rack
                    {
                        maxBeforeRegDict = FindMaxRegisterAddress(mainRack.ModuleLists, 0, mainRack.ModuleLists.Count - 1, null);
                    }

                    // The own-rack maximum covers moduleRack up to the last index of moduleList.
                    // When replacing, moduleList is one entry shorter, so the rack's last slot
                    // falls outside that limit.
                    maxSelfRackRegDict = FindMaxRegisterAddress(moduleRack.ModuleLists, rackIdx, moduleList.Count - 1, ignoreModule);

                    // The lower bound comes from the racks after this one, so modules later in the
                    // same rack are not part of it.
                    minAfterRegDict = FindMinRegisterAddress(srcRackList, rackIdx + 1, 0, ignoreModule);

                    int cntModuleExtCard = 0;
                    // Counts RemoteSlaves from the slot onward up to the first dummy; the count is
                    // passed on as cntDIO.
                    for (int i = slotIdx; i < moduleList.Count; i++)
                    {
                        if (moduleList[i].IsDummyModule)
                        {
                            break;
                        }

                        if (moduleList[i].ModuleType == HWProductFunction.RemoteSlave)
                        {
                            cntModuleExtCard++;
                        }
                    }

                    // The candidate's D lengths are written onto it here, before the checks, and
                    // stay set even if a check fails.
                    CalculateModuleRegisterLength(module, slotIdx, module.IsInRemoteRack);
                    RegisterType tmpRegTypeInput = module.RegInputType;
                    int tmpCntInput = module.RegInputAddressLength;
                    RegisterType tmpRegTypeOut = module.RegOutputType;
                    int tmpCntOut = module.RegOutputAddressLength;
                    return CanModuleBeAddedOnRemoteRack(srcRackList, rackIdx, slotIdx, cntModuleExtCard,
                                        module, maxBeforeRegDict, maxSelfRackRegDict, minAfterRegDict);
                }
                else
                {
                    return OK;
                }
            }
            catch (Exception ex)
            {
                return Error;
            }
        }

        /// <summary>
        /// Input is checked first, and output only when input passed, so the first failing
        /// direction's code is returned.
        /// </summary>
        private int CanModuleBeAddedOnRemoteRack(ObservableCollection<IVirtualRack> rackList, int rackIdx, int slotIdx, int cntDIO,
                                           IControllerModuleBase module,
                                           Dictionary<RegisterType, ExtremeModuleInfo> maxBeforeRegDict,
                                           Dictionary<RegisterType, ExtremeModuleInfo> maxSelfRackRegDict,
                                           Dictionary<RegisterType, ExtremeModuleInfo> minAfterRegDict)
        {
            int retCode = CanModuleBeAddedOnRemoteRack(true, rackList, rackIdx, slotIdx, cntDIO,
                               module, maxBeforeRegDict, maxSelfRackRegDict, minAfterRegDict);
            if (retCode >= OK)
            {
                retCode = CanModuleBeAddedOnRemoteRack(false, rackList, rackIdx, slotIdx, cntDIO,
                                   module, maxBeforeRegDict, maxSelfRackRegDict, minAfterRegDict);
            }
            return retCode;
        }


        /// <summary>
        /// One direction of the remote check. For D the whole footprint (input plus output length)
        /// is reserved and measured against the rack's own D maximum; X and Y go to
        /// CanDIOModuleBeAddOnRemoteRack.
        /// </summary>
        private int CanModuleBeAddedOnRemoteRack(bool isInput, ObservableCollection<IVirtualRack> rackList, int rackIdx, int slotIdx, int cntDIO,
                                               IControllerModuleBase module,
                                               Dictionary<RegisterType, ExtremeModuleInfo> maxBeforeRegDict,
                                               Dictionary<RegisterType, ExtremeModuleInfo> maxSelfRackRegDict,
                                               Dictionary<RegisterType, ExtremeModuleInfo> minAfterRegDict)
        {
            try
            {
                int maxBeforeExtreme = 0;
                int startAddr = 0;
                int protectionRegAddr = 0;
                int cnt = 0;
                ExtremeModuleInfo maxBeforeModule = new ExtremeModuleInfo();
                ExtremeModuleInfo minAfterModule = new ExtremeModuleInfo();
                RegisterType regType;
                if (isInput == true)
                {
                    regType = module.RegInputType;
                    startAddr = module.RegInputAddressStart;
                    cnt = module.RegInputAddressLength;
                }
                else
                {
                    regType = module.RegOutputType;
                    startAddr = module.RegOutputAddressStart;
                    cnt = module.RegOutputAddressLength;
                }
                // The footprint sums both lengths whatever their types, e.g. 8 in and 12 out
                // reserve 20.
                protectionRegAddr = module.RegInputAddressLength + module.RegOutputAddressLength;

                // maxBeforeExtreme stays 0 when the rack has no block of this type.
                if (maxSelfRackRegDict.ContainsKey(regType))
                {
                    ExtremeModuleInfo maxSeftRackModule = maxSelfRackRegDict[regType];
                    maxBeforeExtreme = maxSelfRackRegDict[regType].ExtremeValue;
                }

                // A direction with no registers passes without checks.
                if (cnt > 0)
                {
                    int retCode;
                    switch (regType)
                    {
                        case RegisterType.X:
                            retCode = CanDIOModuleBeAddOnRemoteRack(isInput, rackList, rackIdx, slotIdx, cntDIO,
                                                         module, maxBeforeRegDict, maxSelfRackRegDict, minAfterRegDict);
                            if (retCode < OK)
                            {
                                return retCode;
                            }
                            break;
                        case RegisterType.Y:
                            retCode = CanDIOModuleBeAddOnRemoteRack(isInput, rackList, rackIdx, slotIdx, cntDIO,
                                                        module, maxBeforeRegDict, maxSelfRackRegDict, minAfterRegDict);
                            if (retCode < OK)
                            {
                                return retCode;
                            }
                            break;
                        case RegisterType.D:
                            if (maxBeforeRegDict.ContainsKey(regType) && minAfterRegDict.ContainsKey(regType))
                            {
                                int maxBefore = maxBeforeRegDict[regType].ExtremeValue;
                                int minAfter = minAfterRegDict[regType].ExtremeValue;
                                // With bounds on both sides, the gap must hold the footprint and
                                // the rack's maximum plus footprint must stay below the next
                                // minimum. When the rack has nothing above the previous maximum,
                                // the 50-address gap must also fit. Example: before 29019, after
                                // 29100, own 29019, footprint 20 gives 29019 + 50 + 20 = 29089 <
                                // 29100, which passes; with after at 29080 the result is ErrorD.
                                if (minAfter - maxBefore - 1 >= protectionRegAddr && maxBeforeExtreme + protectionRegAddr < minAfter && (maxBefore != maxBeforeExtreme || maxBefore + DRegInterval + protectionRegAddr < minAfter))
                                {
                                    break;
                                }
                                else
                                {
                                    return GetErrorCodeByRegisterType(regType);
                                }
                            }
                            else if (maxBeforeRegDict.ContainsKey(regType))
                            {
                                int maxBefore = maxBeforeRegDict[regType].ExtremeValue;
                                // With only a lower bound, a rack without D passes when the
                                // previous maximum is not positive. Otherwise, own maximum plus
                                // footprint must be a legal remote D address unless the slot is 0.
                                // When own and previous maxima are equal and at least 29000,
                                // previous + 50 + footprint must be legal, and the same holds for
                                // a module with no start while the previous maximum is at least
                                // 29000. Failures give ErrorOutOfRange.
                                if ((maxBeforeExtreme == 0 && maxBefore <= maxBeforeExtreme)
                                    || ((IsRegisterAddressLegal(regType, maxBeforeExtreme + protectionRegAddr, 1) == true || slotIdx <= 0)
                                        && (IsRegisterAddressLegal(regType, maxBefore + protectionRegAddr + DRegInterval, 1) == true
                                            || maxBefore != maxBeforeExtreme || maxBeforeExtreme < RemoteDMapIniNum)
                                        && (startAddr != 0 || IsRegisterAddressLegal(regType, maxBefore + protectionRegAddr + DRegInterval, 1) == true || maxBefore < RemoteDMapIniNum)))
                                {
                                    break;
                                }
                                else
                                {
                                    return ErrorOutOfRange;
                                }
                            }
                            else if (minAfterRegDict.ContainsKey(regType))
                            {
                                // With only an upper bound, the rack's maximum plus footprint must
                                // stay below it, and the next minimum minus the footprint must be
                                // a legal address.
                                int minAfter = minAfterRegDict[regType].ExtremeValue;
                                if (maxBeforeExtreme + protectionRegAddr < minAfter)
                                {
                                    if (IsRegisterAddressLegal(regType, minAfter - protectionRegAddr, 1) == false)
                                    {
                                        return ErrorOutOfRange;
                                    }
                                    else if (minAfter < (maxBeforeExtreme + protectionRegAddr))
                                    {
                                        return GetErrorCodeByRegisterType(RegisterType.D);
                                    }
                                }
                                else
                                {
                                    return GetErrorCodeByRegisterType(regType);
                                }
                            }
                            break;
                    }
                }
                return OK;
            }
            catch (Exception ex)
            {
                return Error;
            }
        }

        /// <summary>
        /// X/Y side of the remote check, reserving only this direction's length. The reference
        /// maximum is the rack's own, else the previous one, else a default: 1 for X/Y, and 28000
        /// on rack index 0 or 29000 elsewhere for D. A final test then checks that the rack's D
        /// maximum plus 20 still fits, for the slave reservation.
        /// </summary>
        private int CanDIOModuleBeAddOnRemoteRack(bool isInput, ObservableCollection<IVirtualRack> rackList, int rackIdx, int slotIdx, int cntDIO,
                                                IControllerModuleBase module,
                                                Dictionary<RegisterType, ExtremeModuleInfo> maxBeforeRegDict,
                                                Dictionary<RegisterType, ExtremeModuleInfo> maxSelfRackRegDict,
                                                Dictionary<RegisterType, ExtremeModuleInfo> minAfterRegDict)
        {
            int maxBeforeExtreme = 0;
            int startAddr = 0;
            int protectionRegAddr = 0;
            RegisterType regType;
            ExtremeModuleInfo maxSeftRackModule = new ExtremeModuleInfo();
            ExtremeModuleInfo maxBeforeModule = new ExtremeModuleInfo();
            if (isInput == true)
            {
                regType = module.RegInputType;
                startAddr = module.RegInputAddressStart;
                protectionRegAddr = module.RegInputAddressLength;
            }
            else
            {
                regType = module.RegOutputType;
                startAddr = module.RegOutputAddressStart;
                protectionRegAddr = module.RegOutputAddressLength;
            }

            if (maxSelfRackRegDict.ContainsKey(regType))
            {
                maxSeftRackModule = maxSelfRackRegDict[regType];
                maxBeforeExtreme = maxSelfRackRegDict[regType].ExtremeValue;
            }
            else if (maxBeforeRegDict?.ContainsKey(regType) == true)
            {
                maxSeftRackModule = maxBeforeRegDict[regType];
                maxBeforeExtreme = maxBeforeRegDict[regType].ExtremeValue;
            }
            else
            {
                maxSeftRackModule = null;
                switch (regType)
                {
                    case RegisterType.P:
                    case RegisterType.PR:
                        break;
                    case RegisterType.X:
                        maxBeforeExtreme = 1;
                        break;
                    case RegisterType.Y:
                        maxBeforeExtreme = 1;
                        break;
                    case RegisterType.D:
                        if (rackIdx == 0) //Main rack
                        {
                            maxBeforeExtreme = DMapIniNum;
                        }
                        else
                        {
                            maxBeforeExtreme = RemoteDMapIniNum;
                        }
                        break;
                }
            }

            if (maxBeforeRegDict.ContainsKey(regType) && minAfterRegDict.ContainsKey(regType))
            {
                maxBeforeModule = maxBeforeRegDict[regType];
                int maxBefore = maxBeforeRegDict[regType].ExtremeValue;

                int minAfter = minAfterRegDict[regType].ExtremeValue;
                // Fails when reference plus length reaches the next minimum, or when the reference
                // is below the previous maximum.
                if (((maxBeforeExtreme + protectionRegAddr) >= minAfter) || (maxBeforeExtreme < maxBefore))
                {
                    return GetErrorCodeByRegisterType(regType);
                }
                else if (maxBefore == maxBeforeExtreme && maxBeforeModule != null)
                {
                    int indexMaxBeforeModule = maxBeforeModule.RackIndex;
                    int cntAbsentModule = 0;
                    // When the rack has nothing above the previous maximum, four addresses are
                    // counted per rack between them: the rack distance, plus one if the maximum
                    // came from the main rack, or none if the preceding rack is full. Example:
                    // previous maximum X7 on the main rack, rackIdx 2, preceding rack with 3
                    // modules: 3 racks, so 7 + 12 + length 2 = 21 must stay below the next
                    // minimum.
                    if (rackIdx > 0)
                    {
                        if (rackList[rackIdx - 1].ModuleLists.Count >= MaxModuleCntInRemoteRack)
                        {
                            cntAbsentModule = 0;
                        }
                        else
                        {
                            if (maxBeforeModule.IsInRemoteRack)
                            {
                                cntAbsentModule = rackIdx - maxBeforeModule.RackIndex;
                            }
                            else
                            {
                                cntAbsentModule = rackIdx - maxBeforeModule.RackIndex + 1;
                            }
                        }
                    }
                    if ((maxBefore + (XYRegInterval * cntAbsentModule) + protectionRegAddr) >= minAfter)
                    {
                        return GetErrorCodeByRegisterType(regType);
                    }
                }
            }
            else if (maxBeforeRegDict.ContainsKey(regType))
            {
                //compare the max address of register with the former remote slave module， if not same ，then ignore the null max 

                maxBeforeModule = maxBeforeRegDict[regType];
                int maxBefore = maxBeforeRegDict[regType].ExtremeValue;

                // With only a lower bound, reference plus length must be within 0..63. When the
                // reference is the previous maximum, previous maximum plus length must also be
                // legal, and a module with no start must fit the four-address gaps as well.
                if (IsRegisterAddressLegal(regType, (maxBeforeExtreme + protectionRegAddr), 1) == false)
                {
                    return ErrorOutOfRange;
                }
                else if (maxBefore == maxBeforeExtreme && maxSeftRackModule != null)
                {
                    int indexMaxSelfRackModule = maxSeftRackModule.RackIndex;
                    if (maxBeforeModule != null)
                    {
                        int indexMaxBeforeModule = maxBeforeModule.RackIndex;

                        int cntAbsentModule = 0;
                        if (rackIdx > 0)
                        {
                            if (rackList[rackIdx - 1].ModuleLists.Count >= MaxModuleCntInRemoteRack)
                            {
                                cntAbsentModule = 0;
                            }
                            else
                            {
                                if (maxBeforeModule.IsInRemoteRack)
                                {
                                    cntAbsentModule = rackIdx - maxBeforeModule.RackIndex;
                                }
                                else
                                {
                                    cntAbsentModule = rackIdx - maxBeforeModule.RackIndex + 1;
                                }
                            }
                        }

                        // Only a module with no start yet (0) is charged the four-address gaps.
                        if (startAddr == 0 && !IsRegisterAddressLegal(regType, (maxBefore + (XYRegInterval * cntAbsentModule) + protectionRegAddr), 1))//判斷是否會超過X和Y的最大地址
                        {
                            return ErrorOutOfRange;
                        }
                        else if (!IsRegisterAddressLegal(regType, maxBefore + protectionRegAddr, 1)) //大於X和Y的最大地址
                        {
                            return ErrorOutOfRange;
                        }
                    }
                }
            }
            else if (minAfterRegDict.ContainsKey(regType))
            {
                // With only an upper bound, reference plus length must stay below it.
                int minAfter = minAfterRegDict[regType].ExtremeValue;

                if ((maxBeforeExtreme + protectionRegAddr) >= minAfter)
                {
                    return GetErrorCodeByRegisterType(regType);
                }
            }
            else
            {
                // With no bound on either side, the gaps are counted from the empty
                // ExtremeModuleInfo created above, and gaps plus length must be a legal address.
                int cntAbsentModule = 0;
                if (rackIdx > 0)
                {
                    if (rackList[rackIdx - 1].ModuleLists.Count >= MaxModuleCntInRemoteRack)
                    {
                        cntAbsentModule = 0;
                    }
                    else
                    {
                        if (maxBeforeModule.IsInRemoteRack)
                        {
                            cntAbsentModule = rackIdx - maxBeforeModule.RackIndex;
                        }
                        else
                        {
                            cntAbsentModule = rackIdx - maxBeforeModule.RackIndex + 1;
                        }
                    }
                }
                if (!IsRegisterAddressLegal(regType, (0 + (XYRegInterval * cntAbsentModule) + protectionRegAddr), 1))//判斷是否會超過X和Y的最大地址
                {
                    return ErrorOutOfRange;
                }
            }

            // Slave reservation in D: the rack's own D maximum plus 20 must stay below the next
            // rack's D minimum. Example: an own maximum of 29039 needs a next minimum above 29059.
            if (maxBeforeRegDict.ContainsKey(RegisterType.D) && minAfterRegDict.ContainsKey(RegisterType.D))
            {
                int PRMax = maxSelfRackRegDict[RegisterType.D].ExtremeValue;
                int PRBefore = maxBeforeRegDict[RegisterType.D].ExtremeValue;
                int PRAfter = minAfterRegDict[RegisterType.D].ExtremeValue;
                if ((PRMax + RegisterLength_Twenty) >= PRAfter)
                {
                    return GetErrorCodeByRegisterType(RegisterType.D);
                }
            }
            else if (maxBeforeRegDict.ContainsKey(RegisterType.D))
            {
                int PRBefore = maxBeforeRegDict[RegisterType.D].ExtremeValue;

                // With only a previous D maximum, one at or above 29000 must leave room for 20
                // more, and the rack's own D maximum plus 20 must be a legal remote D address.
                if (IsRegisterAddressLegal(RegisterType.D, PRBefore + RegisterLength_Twenty, 1) == false && PRBefore >= RemoteDMapIniNum)
                {
                    return ErrorOutOfRange;
                }
                else if (IsRegisterAddressLegal(RegisterType.D, maxSelfRackRegDict[RegisterType.D].ExtremeValue + RegisterLength_Twenty, 1) == false)
                {
                    return ErrorOutOfRange;
                }
            }
            else if (minAfterRegDict.ContainsKey(RegisterType.D))
            {
                int PRAfter = minAfterRegDict[RegisterType.D].ExtremeValue;
                if (maxSelfRackRegDict[RegisterType.D].ExtremeValue + RegisterLength_Twenty >= PRAfter)
                {
                    return GetErrorCodeByRegisterType(RegisterType.D);
                }
            }
            else
            {
                if (IsRegisterAddressLegal(RegisterType.D, maxSelfRackRegDict[RegisterType.D].ExtremeValue + RegisterLength_Twenty, 1) == false)
                {
                    return ErrorOutOfRange;
                }
            }

            return OK;
        }

        /// <summary>
        /// Maps a register type to its result code; types other than D, X and Y give ErrorModAddr.
        /// </summary>
        private int GetErrorCodeByRegisterType(RegisterType regType)
        {
            switch (regType)
            {
                case RegisterType.D:
                    return ErrorD;
                case RegisterType.X:
                    return ErrorX;
                case RegisterType.Y:
                    return ErrorY;
                default:
                    return ErrorModAddr;
            }
        }

        /// <summary>
        /// Main-rack check. Slots 0 and 1 always pass. From slot 2 the lengths are set by
        /// CalculateModuleRegisterLength, and only a RemoteSlave is then checked, against the
        /// highest X/Y in the given list and the lowest X/Y in the selected network's remote racks.
        /// </summary>
        public int CanModuleBeAllocatedOnMianRack(ObservableCollection<IControllerModuleBase> moduleList, IControllerModuleBase module,
                                       int slotIdx)
        {
            try
            {
                if (slotIdx > 1)
                {
                    RegisterType inTypeTmp;
                    RegisterType outTypeTmp;
                    int cntInput = 0;
                    int cntOut = 0;
                    Dictionary<RegisterType, ExtremeModuleInfo> maxBeforeRegDict = new Dictionary<RegisterType, ExtremeModuleInfo>();
                    Dictionary<RegisterType, ExtremeModuleInfo> minAfterRegDict = new Dictionary<RegisterType, ExtremeModuleInfo>();

                    bool isMainRackRequired = false;
                    ObservableCollection<IVirtualRack> srcRackList = virtualRackList.RetRemoteRackInstaceByType(SelectedNetwork, out isMainRackRequired);

                    inTypeTmp = module.RegInputType;
                    outTypeTmp = module.RegOutputType;

                    // The maximum covers the given list to its end; for a replacement that list no
                    // longer holds the replaced module.
                    maxBeforeRegDict = FindMaxRegisterAddress(moduleList, 0, moduleList.Count - 1, null);
                    if (srcRackList != null) // no remote racks on the selected network (Local): none after the main rack
                        minAfterRegDict = FindMinRegisterAddress(srcRackList, 0, 0, null);

                    CalculateModuleRegisterLength(module, slotIdx, module.IsInRemoteRack);
                    cntInput = module.RegInputAddressLength;
                    cntOut = module.RegOutputAddressLength;
                    // Any module other than a RemoteSlave returns OK once its lengths have been
                    // written.
                    if (module.ModuleType == HWProductFunction.RemoteSlave)
                    {
                        if (module.RegInputAddressLength > 0)
                        {
                            int maxAddrX = 0;
                            if (maxBeforeRegDict.ContainsKey(inTypeTmp))
                            {
                                maxAddrX = maxBeforeRegDict[inTypeTmp].ExtremeValue;
                                // Example: highest X 60 plus 3 inputs gives 63, which passes this
                                // test (only values above 63 fail) but fails against a next rack
                                // starting at X63.
                                if (maxAddrX + cntInput > XYMapEndNum)
                                {
                                    return ErrorOutOfRange;
                                }
                            }

                            if (minAfterRegDict.ContainsKey(inTypeTmp))
                            {
                                int minAddrXAfter = minAfterRegDict[inTypeTmp].ExtremeValue;
                                if (maxAddrX + cntInput >= minAddrXAfter)
                                {
                                    return GetErrorCodeByRegisterType(inTypeTmp);
                                }
                            }
                        }

                        if (module.RegOutputAddressLength > 0)
                        {
                            int maxAddrY = 0;
                            if (maxBeforeRegDict.ContainsKey(outTypeTmp))
                            {
                                maxAddrY = maxBeforeRegDict[outTypeTmp].ExtremeValue;
                                // The Y test fails at exactly 63, so highest Y 60 plus 3 outputs
                                // returns ErrorOutOfRange.
                                if (maxAddrY + cntOut >= XYMapEndNum)
                                {
                                    return ErrorOutOfRange;
                                }
                            }

                            if (minAfterRegDict.ContainsKey(outTypeTmp))
                            {
                                int minAddrYAfter = minAfterRegDict[outTypeTmp].ExtremeValue;
                                if (maxAddrY + cntOut >= minAddrYAfter)
                                {
                                    return GetErrorCodeByRegisterType(outTypeTmp);
                                }
                            }
                        }
                    }
                    return OK;
                }
                else
                {
                    return OK;
                }
            }
            catch (Exception ex)
            {
                return Error;
            }
        }

        /// <summary>
        /// Checks whether a rack's block of regType can start at modifiedStartAddress. The first
        /// module using the type is the base, and the lengths of every later module using it are
        /// summed. The total must start above the highest address before the rack and must not run
        /// past the lowest address after it. A failure adds a warning to the error list.
        /// </summary>
        public bool CanModifyStartAddress(IVirtualRack rack, RegisterType regType, int modifiedStartAddress)
        {
            try
            {
                bool IsSucc = true;

                bool isMainRackRequired = false;
                ObservableCollection<IVirtualRack> srcRackList = virtualRackList.RetRemoteRackInstaceByType(SelectedNetwork, out isMainRackRequired);

                IControllerModuleBase firstModule = null;
                int cntTotal = 0;
                // Modules whose input type is regType are examined first; one with only an output
                // block is taken if its output matches. If none qualifies, the first module with a
                // regType output block is used.
                foreach (IControllerModuleBase module in rack.ModuleLists.ToList().FindAll(x => x.RegInputType == regType))
                {
                    if (module.RegInputAddressLength > 0)
                    {
                        firstModule = module;
                        cntTotal = module.RegInputAddressLength;
                        if (module.RegOutputType == regType && module.RegOutputAddressLength > 0)
                        {
                            cntTotal += module.RegOutputAddressLength;
                        }
                        break;
                    }
                    else
                    {
                        if (module.RegOutputType == regType && module.RegOutputAddressLength > 0)
                        {
                            firstModule = module;
                            cntTotal = module.RegOutputAddressLength;
                            break;
                        }
                    }
                }

                if (firstModule == null)
                {
                    firstModule = rack.ModuleLists.ToList().Find(x => x.RegOutputType == regType && x.RegOutputAddressLength > 0);
                    cntTotal = (firstModule != null) ? firstModule.RegOutputAddressLength : 0;
                }

                int cntAbsentModule = 0;
                int absentRegAddr = 0;
                if (firstModule == null)
                {
                    IsSucc = false;
                }
                else
                {
                    // Each RemoteSlave after the base adds 20 to absentRegAddr, while
                    // cntAbsentModule counts only the trailing run of slaves.
                    for (int i = rack.ModuleLists.IndexOf(firstModule) + 1; i < rack.ModuleLists.Count; i++)
                    {
                        if (rack.ModuleLists[i].ModuleType == HWProductFunction.RemoteSlave)
                        {
                            cntAbsentModule++;
                            absentRegAddr += RegisterLength_Twenty;
                        }
                        else
                        {
                            // A real module that is not a slave ends the slave run; dummies do
                            // not.
                            if (!rack.ModuleLists[i].IsDummyModule)
                            {
                                cntAbsentModule = 0;
                            }
                        }

                        if (rack.ModuleLists[i].RegInputType == regType)
                        {
                            cntTotal += rack.ModuleLists[i].RegInputAddressLength;
                        }
                        if (rack.ModuleLists[i].RegOutputType == regType)
                        {
                            cntTotal += rack.ModuleLists[i].RegOutputAddressLength;
                        }
                    }
                }

                if (IsSucc)
                {
                    // The rack index comes from IndexLabel, so label 1 maps to remote index 0,
                    // whose predecessor is the main rack.
                    int rackIdx = rack.IndexLabel - 1;
                    Dictionary<RegisterType, ExtremeModuleInfo> maxBeforeRegDict = new Dictionary<RegisterType, ExtremeModuleInfo>();
                    Dictionary<RegisterType, ExtremeModuleInfo> minAfterRegDict = new Dictionary<RegisterType, ExtremeModuleInfo>();
                    Dictionary<RegisterType, ExtremeModuleInfo> minAfterRegDict2 = new Dictionary<RegisterType, ExtremeModuleInfo>();
                    if (rackIdx > 0)
                    {
                        maxBeforeRegDict = FindMaxRegisterAddress(srcRackList, rackIdx - 1, srcRackList[rackIdx - 1].ModuleLists.Count - 1, null);
                    }
                    else
                    {
                        maxBeforeRegDict = FindMaxRegisterAddress(mainRack.ModuleLists, 0, mainRack.ModuleLists.Count - 1, null);
                    }

                    // The upper bound comes from the racks after this one.
                    minAfterRegDict = FindMinRegisterAddress(srcRackList, rackIdx + 1, 0, null);
                    minAfterRegDict2 = FindMinRegisterAddress(srcRackList, rackIdx, 0, null);

                    if (maxBeforeRegDict.ContainsKey(regType) && minAfterRegDict.ContainsKey(regType))
                    {
                        int maxBeforeExtreme = maxBeforeRegDict[regType].ExtremeValue;
                        int minAfterExtreme = minAfterRegDict[regType].ExtremeValue;
                        if (firstModule.ModuleType == HWProductFunction.RemoteSlave)
                        {
                            if (((modifiedStartAddress + cntTotal > minAfterExtreme) || (modifiedStartAddress <= maxBeforeExtreme)))
                            {
                                IsSucc = false;
                            }
                        }
                        else
                        {
                            // When the base is not a slave, the slave gaps are added. Example:
                            // highest before 29039, new start 29040, total 40 and gaps 20 reach
                            // 29100, which passes when the next rack starts at 29100 or later; a
                            // start of 29039 always fails.
                            if (((modifiedStartAddress + cntTotal + absentRegAddr) > minAfterExtreme)
                                || (modifiedStartAddress <= maxBeforeExtreme))
                            {
                                IsSucc = false;
                            }
                        }
                    }
                    else if (maxBeforeRegDict.ContainsKey(regType))
                    {
                        int maxBeforeExtreme = maxBeforeRegDict[regType].ExtremeValue;

                        if (firstModule.ModuleType == HWProductFunction.RemoteSlave)
                        {
                            // With no later rack using the type, the last address must be legal:
                            // start + total - 1, plus 20 per trailing slave when the base is not a
                            // slave.
                            if ((modifiedStartAddress <= maxBeforeExtreme) || (IsRegisterAddressLegal(regType, modifiedStartAddress
                                                                                        + cntTotal - 1, 1) == false))
                            {
                                IsSucc = false;
                            }
                        }
                        else
                        {
                            if (((modifiedStartAddress <= maxBeforeExtreme) ||
                                                        (IsRegisterAddressLegal(regType, modifiedStartAddress
                                                         + cntTotal + cntAbsentModule * RegisterLength_Twenty - 1, 1) == false)))
                            {
                                IsSucc = false;
                            }
                        }
                    }
                    else if (minAfterRegDict.ContainsKey(regType))
                    {
                        int minAfter = minAfterRegDict[regType].ExtremeValue;
                        if (firstModule.ModuleType == HWProductFunction.RemoteSlave)
                        {
                            if ((modifiedStartAddress + cntTotal > minAfter)
                                || (IsRegisterAddressLegal(regType, modifiedStartAddress, 1) == false))
                            {
                                IsSucc = false;
                            }
                        }
                        else
                        {
                            if (((modifiedStartAddress + cntTotal + absentRegAddr > minAfter) ||
                                                        (IsRegisterAddressLegal(regType, modifiedStartAddress, 1) == false)))
                            {
                                IsSucc = false;
                            }
                        }
                    }
                    else if (IsRegisterAddressLegal(regType, modifiedStartAddress, 1) == false)
                    {
                        return IsSucc = false;
                    }
                }

                // Every failure decided above, other than the early return, reaches the error list
                // through this warning.
                if (IsSucc == false)
                {
                    HWMsg.MessageToErrorList(ErrorListItemType.Warning, UIFrameworkManager.LanguageManager.GetString("HWC_MSG_TBL_CANNOT_MODIFY_START_ADDRESS"),
                        UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), cpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
                }

                return IsSucc;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Simulates replacing beReplacedModule: the list without it is checked at its old slot,
        /// and it is passed as ignoreModule so its own addresses do not block the new module. The
        /// rack index is IndexLabel - 1.
        /// </summary>
        public int CanReplaceModuleOnRemoteRack(IVirtualRack rack, IControllerModuleBase newModule,
                                                      IControllerModuleBase beReplacedModule)
        {
            ObservableCollection<IControllerModuleBase> moduleList = new ObservableCollection<IControllerModuleBase>(rack.ModuleLists);
            moduleList.Remove(beReplacedModule);
            // The slot is taken from the original list, since the copy no longer holds the
            // replaced module.
            int slotIdx = rack.ModuleLists.IndexOf(beReplacedModule);
            int rackIdx = rack.IndexLabel - 1;
            return CanModuleBeAllocatedOnRemoteRack(rack.FieldBusType, rack, moduleList, newModule, rackIdx, slotIdx, beReplacedModule);
        }

        /// <summary>
        /// Main-rack counterpart of the replace check, using the replaced module's old slot.
        /// </summary>
        public int CanReplaceModuleOnMainRack(IVirtualRack rack, IControllerModuleBase newModule,
                                                        IControllerModuleBase beReplacedModule)
        {
            ObservableCollection<IControllerModuleBase> moduleList = new ObservableCollection<IControllerModuleBase>(rack.ModuleLists);
            moduleList.Remove(beReplacedModule);
            int slotIdx = rack.ModuleLists.IndexOf(beReplacedModule);
            return CanModuleBeAllocatedOnMianRack(moduleList, newModule, slotIdx);
        }

        /// <summary>
        /// Writes final D lengths on a module that uses D in either direction. The rules apply in
        /// order: a slot-0 remote master in a remote rack gets 10/10; an AS04SIL-A remote master
        /// 20/0; another remote master in the main rack past slot 0 20/20; input over 20 becomes
        /// 20/0; no input gives 0/20; no output gives 20/0; otherwise output = 20 - input, e.g. 8
        /// in gives 12 out.
        /// </summary>
        void CalculateModuleRegisterLength(IControllerModuleBase module, int slotIdx, bool isInRemoteRack)
        {
            if (module.RegInputType == RegisterType.D || module.RegOutputType == RegisterType.D)
            {
                if (slotIdx == 0 && module.ModuleType == HWProductFunction.RemoteMaster && isInRemoteRack == true) //remote rack
                {
                    module.RegInputAddressLength = MaxModuleCntInRemoteRack;
                    module.RegOutputAddressLength = MaxModuleCntInRemoteRack;
                }
                else
                {
                    if (module.ModuleType == HWProductFunction.RemoteMaster && module.ModuleName == MODULE_NAME_AS04SIL_A)
                    {
                        module.RegInputAddressLength = RegisterLength_Twenty;
                        module.RegOutputAddressLength = 0;
                    }
                    else if (module.ModuleType == HWProductFunction.RemoteMaster && (isInRemoteRack == false && slotIdx > 0))
                    {
                        module.RegInputAddressLength = RegisterLength_Twenty;
                        module.RegOutputAddressLength = RegisterLength_Twenty;
                    }
                    else if (module.RegInputAddressLength > RegisterLength_Twenty)
                    {
                        module.RegInputAddressLength = RegisterLength_Twenty;
                        module.RegOutputAddressLength = 0;
                    }
                    else if (module.RegInputAddressLength <= 0)
                    {
                        module.RegInputAddressLength = 0;
                        module.RegOutputAddressLength = RegisterLength_Twenty;
                    }
                    else if (module.RegOutputAddressLength <= 0)
                    {
                        module.RegInputAddressLength = RegisterLength_Twenty;
                        module.RegOutputAddressLength = 0;
                    }
                    else
                    {
                        module.RegOutputAddressLength = RegisterLength_Twenty - module.RegInputAddressLength;
                    }
                }
            }
        }

        /// <summary>
        /// On Add, each new main-rack module gets its D lengths normalized at its current index and
        /// is passed to AddModuleOnRemoteRack; other actions change nothing.
        /// </summary>
        private void Method_Event_MainRack_ModuleLists_CollectionChanged2(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        foreach (object item in e.NewItems)
                        {
                            if (item is IControllerModuleBase)
                            {
                                IControllerModuleBase module = item as IControllerModuleBase;

                                int index = mainRack.ModuleLists.ToList().FindIndex(x => x == module);
                                ArrangeModuleRegisterDInOutLength(module, module.IdxOfRack, index);
                                AddModuleOnRemoteRack(mainRack, module);
                            }
                        }
                        break;
                    }
                case NotifyCollectionChangedAction.Remove:
                    break;
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Reset:
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Same handling for a CANopen rack, picked by the module's IdxOfRack.
        /// </summary>
        private void Method_Event_CANopenRack_ModuleLists_CollectionChanged2(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        foreach (object item in e.NewItems)
                        {
                            if (item is IControllerModuleBase)
                            {
                                IControllerModuleBase module = item as IControllerModuleBase;

                                int index = canopenRackList[module.IdxOfRack].ModuleLists.ToList().FindIndex(x => x == module);
                                ArrangeModuleRegisterDInOutLength(module, module.IdxOfRack, index);
                                AddModuleOnRemoteRack(canopenRackList[module.IdxOfRack], module);
                            }
                        }
                        break;
                    }
                case NotifyCollectionChangedAction.Remove:
                    break;
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                case NotifyCollectionChangedAction.Reset:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Places a module added to the main rack after the rack's current maximum addresses,
        /// without moving other modules. For modules other than ModuleSlot, only the start fields
        /// are set here, with no end or range string. Dummy modules are ignored.
        /// </summary>
        public void AddModuleOnMainRack(IControllerModuleBase module)
        {
            if (module.ModuleType == HWProductFunction.DummyModule)
            {
                return;
            }

            int cntTypeX = 0;
            int cntTypeY = 0;
            int cntTypeD = 0;
            Dictionary<RegisterType, ExtremeModuleInfo> maxBeforeRegDict = new Dictionary<RegisterType, ExtremeModuleInfo>();

            if (module.ModuleType == HWProductFunction.ModuleSlot)
            {
                switch (module.RegInputType)
                {
                    case RegisterType.P:
                    case RegisterType.PR:
                        break;
                    case RegisterType.X:
                        // A ModuleSlot gets its X input and Y output at address 0, with range
                        // strings.
                        module.RegInputAddressStart = 0;
                        ArrangeModuleInputRegister(module, module.RegInputAddressStart);
                        break;
                    case RegisterType.Y:
                        break;
                    case RegisterType.D:
                        break;
                    default:
                        break;
                }

                switch (module.RegOutputType)
                {
                    case RegisterType.P:
                    case RegisterType.PR:
                        break;
                    case RegisterType.X:
                        break;
                    case RegisterType.Y:
                        module.RegOutputAddressStart = 0;
                        ArrangeModuleOutputRegister(module, module.RegOutputAddressStart);
                        break;
                    case RegisterType.D:
                        break;
                    default:
                        break;
                }
            }
            else
            {
                cntTypeX = 0;
                cntTypeY = 0;
                cntTypeD = 0;
                maxBeforeRegDict = new Dictionary<RegisterType, ExtremeModuleInfo>();
                // When the rack's last entry is a dummy, no maximum is read, so X and Y starts
                // stay as they were and D starts at 28000.
                if (mainRack?.ModuleLists?.Last()?.IsDummyModule == false)
                {
                    maxBeforeRegDict = FindMaxRegisterAddress(mainRack.ModuleLists, 0, mainRack.ModuleLists.Count - 1, null);
                }

                if (module.RegInputAddressLength > 0)
                {
                    switch (module.RegInputType)
                    {
                        case RegisterType.P:
                        case RegisterType.PR:
                            break;
                        case RegisterType.X:
                            if (maxBeforeRegDict.ContainsKey(RegisterType.X))
                            {
                                cntTypeX = maxBeforeRegDict[RegisterType.X].ExtremeValue + 1;
                                module.RegInputAddressStart = cntTypeX;
                                cntTypeX = module.RegInputAddressStart + module.RegInputAddressLength;
                            }
                            break;
                        case RegisterType.Y:
                            break;
                        case RegisterType.D:
                            if (maxBeforeRegDict.ContainsKey(RegisterType.D))
                            {
                                // Example: a main rack D maximum of 28039 and a 20-register D
                                // input give start 28040.
                                cntTypeD = maxBeforeRegDict[RegisterType.D].ExtremeValue + 1;
                                module.RegInputAddressStart = cntTypeD;
                                cntTypeD = module.RegInputAddressStart + module.RegInputAddressLength;
                            }
                            else
                            {
                                // Without a D maximum the input starts at DMapIniNum; with length
                                // 20 this leaves cntTypeD at 28020 for the output branch.
                                cntTypeD = DMapIniNum;
                                module.RegInputAddressStart = cntTypeD;
                                cntTypeD = module.RegInputAddressStart + module.RegInputAddressLength;
                            }
                            break;
                        default:
                            break;
                    }
                }

                if (module.RegOutputAddressLength > 0)
                {
                    switch (module.RegOutputType)
                    {
                        case RegisterType.P:
                        case RegisterType.PR:
                            break;
                        case RegisterType.X:
                            break;
                        case RegisterType.Y:
                            if (maxBeforeRegDict.ContainsKey(RegisterType.Y))
                            {
                                cntTypeY = maxBeforeRegDict[RegisterType.Y].ExtremeValue + 1;
                                module.RegOutputAddressStart = cntTypeY;
                            }
                            break;
                        case RegisterType.D:
                            // The output takes maximum + 1 when a D maximum exists, the same value
                            // the D input above takes.
                            if (maxBeforeRegDict.ContainsKey(RegisterType.D))
                            {
                                cntTypeD = maxBeforeRegDict[RegisterType.D].ExtremeValue + 1;
                                module.RegOutputAddressStart = cntTypeD;
                            }
                            else if (cntTypeD > DMapIniNum)
                            {
                                // Continuing the example, the output follows the input block at
                                // 28020.
                                module.RegOutputAddressStart = cntTypeD;
                            }
                            else
                            {
                                cntTypeD = DMapIniNum;
                                module.RegInputAddressStart = cntTypeD; //為了滿足單個功能卡在IO slot的情况
                            }
                            break;

                        default:
                            break;
                    }
                }

                // The counter starts at 0 on each call, so the module's first non-dummy card is
                // placed with module index 0, from 26000.
                int moduleWithCardCnt = 0;
                bool IsResetedOfModuleWithCard = false;
                if (module.IsSupportExtenCard && module.ModuleType != HWProductFunction.ModuleSlot)
                {
                    var mgr = module.FunctionCardManager;
                    int nSlots = mgr.CardSlotQuan;
                    for (int i = 0; i < nSlots; i++)
                    {
                        var fc = mgr.GetFCInfoBySlot(i).UserSelectItem;
                        if (fc.IsDummyModule == false)
                        {
                            ResetCardIO(fc, moduleWithCardCnt, i);
                            // The counter rises after the first card, so a second card uses module
                            // index 1, e.g. card slot 1 at 26000 + 400 + 200 = 26600.
                            if (!IsResetedOfModuleWithCard)
                                moduleWithCardCnt += 1;
                            IsResetedOfModuleWithCard = true;
                        }
                    }
                }
            }
        }

        public void AddModuleOnRemoteRack(IVirtualRack rack, IControllerModuleBase module)
        {
        }

        /// <summary>
        /// Normalizes D lengths for every module before the incremental pass. The slot index counts
        /// every entry, including dummies.
        /// </summary>
        private void ArrangeRacksModuleRegisterDInOutLength(VirtualRack MainRack, ObservableCollection<IVirtualRack> virtualRacksByFieldbus)
        {
            if (MainRack != null)
            {
                int slotidx = 0;
                if (MainRack.ModuleLists?.Any() == true)
                {
                    foreach (IControllerModuleBase module in MainRack.ModuleLists)
                    {
                        ArrangeModuleRegisterDInOutLength(module, 0, slotidx);
                        slotidx++;
                    }
                }
            }

            if (virtualRacksByFieldbus != null && virtualRacksByFieldbus.Any())
            {
                int cntVariableLengthModules = 0;
                foreach (IVirtualRack rack in virtualRacksByFieldbus)
                {
                    // Incremented before use, so the first remote rack is numbered 1 and the main
                    // rack 0.
                    cntVariableLengthModules += 1;
                    int slotidx = 0;
                    if (rack.ModuleLists?.Any() == true)
                    {
                        foreach (IControllerModuleBase module in rack.ModuleLists)
                        {
                            ArrangeModuleRegisterDInOutLength(module, cntVariableLengthModules, slotidx);
                            slotidx++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Skips dummies and RemoteSlaves. A compact slave caps each direction at 20 and gives 20
        /// to a direction when the other is empty (0 in and 8 out becomes 0 in and 20 out). Remote
        /// masters other than AS04SIL-A get 10/10 at slot 0 and 20/20 elsewhere, AS04SIL-A gets
        /// 20/0, a DummyModule-typed entry gets 0/0, and other modules keep their lengths.
        /// </summary>
        private void ArrangeModuleRegisterDInOutLength(IControllerModuleBase module, int rackIdx, int slotIdx)
        {
            if (!module.IsDummyModule && module.ModuleType != HWProductFunction.RemoteSlave)
            {
                if (module.ModuleType == HWProductFunction.ORIG_RemoteSlaveCompact)
                {
                    if (module.RegInputAddressLength > RegisterLength_Twenty)
                    {
                        module.RegInputAddressLength = RegisterLength_Twenty;
                    }
                    else if (module.RegOutputAddressLength <= 0)
                    {
                        module.RegInputAddressLength = RegisterLength_Twenty;
                    }

                    if (module.RegOutputAddressLength > RegisterLength_Twenty)
                    {
                        module.RegOutputAddressLength = RegisterLength_Twenty;
                    }
                    else if (module.RegInputAddressLength <= 0)
                    {
                        module.RegOutputAddressLength = RegisterLength_Twenty;
                    }
                }
                else
                {
                    if (slotIdx == 0 && module.ModuleType == HWProductFunction.RemoteMaster && module.ModuleName != MODULE_NAME_AS04SIL_A)
                    {
                        module.RegInputAddressLength = MaxModuleCntInRemoteRack;
                        module.RegOutputAddressLength = MaxModuleCntInRemoteRack;
                    }
                    else if (slotIdx != 0 && module.ModuleType == HWProductFunction.RemoteMaster && module.ModuleName != MODULE_NAME_AS04SIL_A)
                    {
                        module.RegInputAddressLength = RegisterLength_Twenty;
                        module.RegOutputAddressLength = RegisterLength_Twenty;
                    }
                    else if (module.ModuleName == MODULE_NAME_AS04SIL_A)
                    {
                        module.RegInputAddressLength = RegisterLength_Twenty;
                        module.RegOutputAddressLength = 0;
                    }
                    else if (module.ModuleType == HWProductFunction.DummyModule)
                    {
                        module.RegInputAddressLength = 0;
                        module.RegOutputAddressLength = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Undoes the five subscriptions made by InitEvent and drops the held references, once only
        /// because of disposedValue. Dispose() and the finalizer both take this path.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (canopenRackList != null)
                {
                    canopenRackList = null;
                }

                if (eipRackList != null)
                {
                    eipRackList = null;
                }

                if (virtualRackList != null)
                {
                    // Both handlers registered on the main-rack event are removed, matching the
                    // two added in InitEvent.
                    virtualRackList.Event_MainRack_Module_CollectionChanged -= Method_Event_CANopenRack_ModuleLists_CollectionChanged;
                    virtualRackList.Event_MainRack_Module_CollectionChanged -= Method_Event_EIPRack_ModuleLists_CollectionChanged;
                    virtualRackList.MainRack.Event_ChangeFunctionCard -= Method_MainRack_ChangeFunctionCard;
                    virtualRackList.Event_CANopenRack_ModuleLists_CollectionChanged -= Method_Event_CANopenRack_ModuleLists_CollectionChanged;
                    virtualRackList.Event_EIPRack_ModuleLists_CollectionChanged -= Method_Event_EIPRack_ModuleLists_CollectionChanged;
                    virtualRackList = null;
                }

                mainRack = null;
                cpuHWinfo = null;

                disposedValue = true;
            }
        }

        ~ModuleRegisterAllocator()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
