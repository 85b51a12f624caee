/*
 * Holds the pending cut, copy and delete selections for controller modules in virtual racks, and
 * pastes by inserting a clone of the stored source beside a target module. execuCutModule or
 * execuCopyModule must run before execuPasteModule. The paste method picks its source from
 * editLastIsCutOrCopy and checks fieldbus, rack type, power and CPU-side rules, showing a
 * localized warning when it refuses. A pending cut is shown by dimming its module to Transparency
 * 0.5. The five collection-changed handlers clear a stored source that leaves a rack, the
 * CanExecute methods decide which edit commands are offered, and Dispose drops the stored
 * references and the handlers.
 */
using System;
using System.Collections.Specialized;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using System.Windows;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Model
{
    public class ModuleEdit : IModuleEdit, IDisposable
    {
        /// <summary>
        /// Source of the rack list, the edit-stop flag, the collection-changed events and the
        /// focus-parameter calls made around a paste. It is set to null by Dispose, so no other
        /// member may be called after disposal.
        /// </summary>
        private IModuleSettingManager moduleManager;
        #region 供移动模块相关变量
        /// <summary>
        /// The cut source and its rack stay set until a paste attempt, a new copy, a new cut or a
        /// removal clears them. While set, the module is dimmed to Transparency 0.5.
        /// </summary>
        private IControllerModuleBase cutSrcModule;
        private IVirtualRack cutSrcModuleRack;
        /// <summary>
        /// The copy source is never dimmed. A successful copy-paste leaves it set, so it can be
        /// pasted again.
        /// </summary>
        private IControllerModuleBase copySrcModule;
        private IVirtualRack copySrcModuleRack;
        /// <summary>
        /// Inside execuPasteModule the parameter of the same name hides this field, so that method
        /// reads its argument and not this field.
        /// </summary>
        private IControllerModuleBase pasteTargetModule;
        private IVirtualRack pasteTargetRack;
        /// <summary>
        /// Written by execuDeleteModule before it acts on the rack, and read back in its else
        /// branch.
        /// </summary>
        private IControllerModuleBase deleteModule;
        private IVirtualRack deleteTargetRack;
        /// <summary>
        /// Picks the source that execuPasteModule and CanExecutePaste use. This class assigns it
        /// only CUT or COPY. Before either runs it holds CUT, the enum's first member, so a paste
        /// then finds no cut source and does nothing.
        /// </summary>
        private ENUM_MODULE_EDIT editLastIsCutOrCopy;
        /// <summary>
        /// Set by the first Dispose call so that later calls, including the one from the finalizer,
        /// return at once.
        /// </summary>
        private bool disposedValue;
        #endregion

        #region 供移动模块相关属性

        /// <summary>
        /// The stored-module and stored-rack properties get and set their fields without side
        /// effects. The as cast targets the field's own type, so the getter returns the field as it
        /// is. Setting CutSrcModule does not change Transparency; the execu methods do that
        /// themselves.
        /// </summary>
        public IControllerModuleBase CutSrcModule
        {
            get
            {
                return cutSrcModule as IControllerModuleBase;
            }

            set
            {
                cutSrcModule = value;
            }
        }

        public IVirtualRack CutSrcModuleRack
        {
            get
            {
                return cutSrcModuleRack as IVirtualRack;
            }

            set
            {
                cutSrcModuleRack = value;
            }
        }

        public IControllerModuleBase CopySrcModule
        {
            get
            {
                return copySrcModule as IControllerModuleBase;
            }

            set
            {
                copySrcModule = value;
            }
        }

        public IVirtualRack CopySrcModuleRack
        {
            get
            {
                return copySrcModuleRack as IVirtualRack;
            }

            set
            {
                copySrcModuleRack = value;
            }
        }

        public IControllerModuleBase PasteTargetModule
        {
            get
            {
                return pasteTargetModule as IControllerModuleBase;
            }

            set
            {
                pasteTargetModule = value;
            }
        }

        public IVirtualRack PasteTargetRack
        {
            get
            {
                return pasteTargetRack as IVirtualRack;
            }

            set
            {
                pasteTargetRack = value;
            }
        }

        public IControllerModuleBase DeleteModule
        {
            get
            {
                return deleteModule as IControllerModuleBase;
            }

            set
            {
                deleteModule = value;
            }
        }

        public IVirtualRack DeleteTargetRack
        {
            get
            {
                return deleteTargetRack as IVirtualRack;
            }

            set
            {
                deleteTargetRack = value;
            }
        }

        //复制/剪切弹出的消息带上该公用标题
        private string title
        {
            get
            {
                // Two localized strings joined by ": " and ending in CRLF. Each warning adds
                // another "\r\n" after it, which leaves a blank line between this header and the
                // message text.
                return $"{UIFrameworkManager.LanguageManager.GetString("HWC_HWconfig")}: {UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_CHECKING_RULE")}\r\n";
            }
        }

        /// <summary>
        /// Compared with ModuleName to exempt safety couplers of this name from some remote-rack
        /// rules in paste, cut and the target check.
        /// </summary>
        string MODULE_NAME_AS04SIL_A = "AS04SIL-A";
        #endregion

        /// <summary>
        /// Only CUT and COPY are ever stored in editLastIsCutOrCopy by this class.
        /// </summary>
        public enum ENUM_MODULE_EDIT
        {
            CUT,
            COPY,
            DELETE,
            PASTE,
            NO_ACTION,
        }

        /// <summary>
        /// Shows every refusal as an exclamation message box with a localized warning caption.
        /// </summary>
        HWMsg HWMsg = new HWMsg();

        /// <summary>
        /// moduleMgr must not be null, because it is dereferenced at once to subscribe. The
        /// subscriptions keep this instance referenced by the manager until Dispose removes them.
        /// </summary>
        public ModuleEdit(IModuleSettingManager moduleMgr)
        {
            moduleManager = moduleMgr;

            //订阅IModuleSettingManager传过来的消息
            moduleManager.Event_MainRack_Module_CollectionChanged += EventMainRackModuleCollectionChanged;
            // One handler per rack kind: main, CANopen, EtherNet/IP, DeviceNet and Modbus TCP.
            // Each one only forwards the event arguments, so all rack kinds are treated alike.
            moduleManager.Event_CANopenRack_ModuleLists_CollectionChanged += EventCANopenRackModuleListsCollectionChanged;
            moduleManager.Event_EIPRack_ModuleLists_CollectionChanged += EventEIPRackModuleListsCollectionChanged;
            moduleManager.Event_DeviceNetRack_ModuleLists_CollectionChanged += EventDeviceNetRackModuleListsCollectionChanged;
            moduleManager.Event_ModbusTcpRack_ModuleLists_CollectionChanged += EventModbusTcpRackModuleListsCollectionChanged;
        }

        /// <summary>
        /// The sender is ignored. Only the change arguments matter, and every rack kind takes the
        /// same path.
        /// </summary>
        private void EventMainRackModuleCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CheckNotifyChangeFromRack(e);
        }

        private void EventEIPRackModuleListsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CheckNotifyChangeFromRack(e);
        }

        private void EventCANopenRackModuleListsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CheckNotifyChangeFromRack(e);
        }

        private void EventDeviceNetRackModuleListsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CheckNotifyChangeFromRack(e);
        }

        private void EventModbusTcpRackModuleListsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CheckNotifyChangeFromRack(e);
        }

        //OnMainRack_ModuleCollectionChanged(加删模块)时触发的消息；此消息用以检测remote slave是否被手动删掉
        private void CheckNotifyChangeFromRack(NotifyCollectionChangedEventArgs e)
        {
            // Only Remove is handled. Replace, Move and Reset leave the stored sources untouched;
            // a Reset also carries no OldItems to check.
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    // OldItems may hold objects of other types; those are skipped.
                    if (item is IControllerModuleBase)
                    {
                        var moduleToBeRemoved = item as IControllerModuleBase;
                        if (moduleToBeRemoved != null)
                        {
                            // Called once for each removed controller module. For example, a
                            // removal of two modules checks both of them against the stored cut
                            // and copy sources.
                            CheckTempModuleIsRemoved(moduleToBeRemoved);
                        }
                    }
                }
            }
        }

        //检查这个remote slave是否是Edit Menu临时存储的slave，这背后的含义是当手动删除此slave之后应当清空Edit Menu的存储
        private void CheckTempModuleIsRemoved(IControllerModuleBase BeRemovedModule)
        {
            // This is reference equality on the interface. Only the module is cleared:
            // CutSrcModuleRack stays set and Transparency is not reset here. The module has
            // already left the rack.
            if (CutSrcModule == BeRemovedModule)
            {
                CutSrcModule = null;
            }

            // A module can be both the cut source and the copy source, so both checks run
            // independently.
            if (CopySrcModule == BeRemovedModule)
            {
                CopySrcModule = null;
            }

        }

        #region 核心代码,供给模块的剪切、复制、删除及粘贴功能
        /// <summary>
        /// A null module or null rack leaves the earlier cut, and its dimming, as they were.
        /// </summary>
        public void execuCutModule(IControllerModuleBase cutModule, IVirtualRack cutSrcRack)
        {
            if (cutModule == null || cutSrcRack == null)
            {
                return;
            }

            //清除上一次暂存的转换值
            if (CutSrcModule != null)
            {
                // The earlier cut module is made opaque again before it is replaced. Without this
                // it would stay dimmed after it is no longer the pending cut.
                CutSrcModule.Transparency = 1;
                CutSrcModule = null;
            }

            //执行动作
            CutSrcModule = cutModule;
            // The stored rack is the one RemoveModule is later called on when the cut is pasted,
            // so it must be the rack that holds cutModule.
            CutSrcModuleRack = cutSrcRack;

            // Half transparency marks the module as cut but not yet moved. Paste and copy set it
            // back to 1 when they clear the cut.
            CutSrcModule.Transparency = 0.5;
            // A pending copy stays stored. Paste chooses which source to use by this flag, not by
            // which fields are set.
            editLastIsCutOrCopy = ENUM_MODULE_EDIT.CUT;
        }

        /// <summary>
        /// A null module or null rack returns before anything changes, so an existing cut stays
        /// pending.
        /// </summary>
        public void execuCopyModule(IControllerModuleBase copyModule, IVirtualRack copySrcRack)
        {
            if (copyModule == null || copySrcRack == null)
            {
                return;
            }

            //执行动作
            CopySrcModule = copyModule;
            CopySrcModuleRack = copySrcRack;
            // From now on paste clones CopySrcModule and leaves the source in its rack.
            editLastIsCutOrCopy = ENUM_MODULE_EDIT.COPY;

            //执行到这里，把前面剪切记录清空
            if (CutSrcModule != null && copySrcRack != null)
            {
                // copySrcRack is known to be non-null from the guard, so any pending cut is
                // dropped here and its module is made opaque again. CutSrcModuleRack keeps its
                // value.
                CutSrcModule.Transparency = 1;
                CutSrcModule = null;
            }

        }

        /// <summary>
        /// Null arguments return before DeleteModule and DeleteTargetRack are overwritten.
        /// </summary>
        public void execuDeleteModule(IControllerModuleBase delModule, IVirtualRack delTargetRack)
        {
            if (delModule == null || delTargetRack == null)
            {
                return;
            }

            //执行动作
            DeleteModule = delModule;
            // Removing a safety coupler that sits first in a virtual remote rack raises the rack's
            // remove-remote-rack event instead of removing the module. For example, a coupler at
            // index 0 of a remote rack takes the first branch; the same coupler at index 2 takes
            // the else branch and is removed alone.
            DeleteTargetRack = delTargetRack;

            //如果是Remote Rack首位的Coupler则与Remote Rack进行联动
            if ((delModule.ModuleType == HWProductFunction.SAFETY_COUPLER)
                && (delTargetRack.RackType == PelreLin.DranoVel.Configuration.CommonModel.EnumData.EnumRackType.VIRTUAL_REMOTE)
                && (delTargetRack.ModuleLists.IndexOf(delModule) == 0))
            {
                //调用删除Remote Rack
                delTargetRack.Invoke_Event_OnClickToRemoveRemoteRack();

                // A stored source in the removed rack is cleared by rack identity, with no check
                // of which module it was. Each check returns, so at most one of the cut or copy
                // pairs is cleared in this branch.
                if (delTargetRack == CutSrcModuleRack)  //如果是同一个机架
                {
                    CutSrcModuleRack = null;
                    CutSrcModule = null;
                    return;
                }

                if (delTargetRack == CopySrcModuleRack)  //如果是同一个机架
                {
                    CopySrcModuleRack = null;
                    CopySrcModule = null;
                    return;
                }
            }
            else
            {
                (DeleteTargetRack as VirtualRack)?.MainRackModuleListChangedByManualEvent?.Invoke(DeleteModule);
                //调用删除模块方法
                DeleteTargetRack.RemoveModule(DeleteModule);

                // The manual-change delegate fires before RemoveModule, and only when the rack is
                // a VirtualRack with a subscriber. Afterwards, stored sources that are the removed
                // module are cleared so a later paste cannot clone it; their rack fields stay set.
                if (DeleteModule == CutSrcModule)  //如果是同一个模块
                {
                    CutSrcModule = null;
                }

                // Checked separately from the cut source, since one module can be both.
                if (DeleteModule == CopySrcModule)  //如果是同一个模块
                {
                    CopySrcModule = null;
                }
            }

        }

        /// <summary>
        /// Returns true only when a clone has been inserted into pasteTargetnRack. Every refusal
        /// returns false after a warning. Some paths return false silently: when index equals
        /// indexOfCPU, and when a remote rack exists and the target is left of the CPU while
        /// left-side configuration is allowed.
        /// </summary>
        public bool execuPasteModule(IControllerModuleBase pasteTargetModule, IVirtualRack pasteTargetnRack)
        {
            if (pasteTargetModule == null || pasteTargetnRack == null)
            {
                return false;
            }

            // Stays false unless one of the insert paths succeeds.
            bool bPasted = false;  //当粘贴成功后置为成功

            //执行动作之前先将2个参数返回
            int index = pasteTargetnRack.ModuleLists.IndexOf(pasteTargetModule);
            // Both indices are read before any module is removed. For example, with the cut source
            // at index 2 and the target at 5 in the same rack, IsAllowToAddModule is given 5 even
            // though removing the source later shifts the target to 4. InsertModule then places
            // the clone by target reference, not by index.
            int indexOfCPU = pasteTargetnRack.RetIndexOfCPUModule();

            //判断是否在dummy位置进行了粘贴，需要进行特殊的显示
            if (pasteTargetModule.DummyType == DUMMY_MODULE_TYPE.FLAT_DUMMY_END)
            {
                // A target at the flat end dummy is refused whatever the source is, and the
                // pending cut is kept.
                string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_NOT_ALLOW_IN_HERE");
                HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                return bPasted;
            }

            //粘贴模块时，如果不满足指定的条件则弹出提示
            if ((pasteTargetModule.ModuleType == HWProductFunction.SAFETY_COUPLER))
            {
                // A safety coupler target in a remote rack is accepted only when the rack's
                // fieldbus is not RES and the target is named AS04SIL-A. For example, AS04SIL-A in
                // a SIL remote rack passes this check, while the same module in a RES remote rack
                // is refused.
                if ((pasteTargetnRack.FieldBusType == FieldbusType.RES)
                    || pasteTargetModule.ModuleName != MODULE_NAME_AS04SIL_A)
                {
                    // In other rack types a coupler target passes this check whatever its name or
                    // fieldbus.
                    if (pasteTargetnRack.RackType == PelreLin.DranoVel.Configuration.CommonModel.EnumData.EnumRackType.VIRTUAL_REMOTE)
                    {
                        string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_NOT_ALLOW_IN_HERE");
                        HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                        return bPasted;
                    }
                }
            }

            // A target of type NOT_ASSIGNED in the main rack is refused. Like the checks before
            // it, this returns early and keeps the pending cut.
            if ((pasteTargetModule.ModuleType == HWProductFunction.NOT_ASSIGNED) && pasteTargetnRack.RackType == PelreLin.DranoVel.Configuration.CommonModel.EnumData.EnumRackType.VIRTUAL_MAIN)
            {
                string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_NOT_ALLOW_IN_HERE");
                HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                return bPasted;
            }

            //判断当前机架中是否包含远程机架
            if (moduleManager.VirtualRackList.HasRemoteRack)
            {
                //判断当前粘贴的位置是在右边还是左边
                if (index > indexOfCPU)
                {
                    //要执行Cut(剪切)
                    if (editLastIsCutOrCopy == ENUM_MODULE_EDIT.CUT && CutSrcModule != null)
                    {
                        //1.非以下条件时可执行: 1.由于电源模块限制，不可进行Paste(粘贴)	 2.由于Safety Coupler限制，不可进行Paste(粘贴) 3.由于CPU限制，不可进行Paste(粘贴) 4.ModbusTCP Master限制
                        #region
                        if (CutSrcModule.ModuleType != HWProductFunction.POWER)
                        {

                            //由于Safety Coupler限制，不可进行Paste(粘贴)
                            //Safety master不能粘贴在Safety Coupler Rack	的模块右边。
                            if (((CutSrcModule.ModuleType == HWProductFunction.SAFETY_COUPLER
                                && !CutSrcModule.IsInRemoteRack
                                && pasteTargetnRack.FieldBusType == FieldbusType.SIL
                                && cutSrcModule.ModuleName != MODULE_NAME_AS04SIL_A)
                                || pasteTargetnRack.FieldBusType == FieldbusType.RES)
                                && pasteTargetnRack.RackType == PelreLin.DranoVel.Configuration.CommonModel.EnumData.EnumRackType.VIRTUAL_REMOTE)
                            {
                                // Reached when the rack list holds a remote rack, the target is
                                // right of the CPU and the last action was cut. The && binds
                                // tighter than ||, so a cut into a virtual remote rack is refused
                                // either when the source is a non-remote, non-AS04SIL-A coupler
                                // going into a SIL rack, or for any source when the target rack is
                                // RES. For example, cutting an ordinary I/O module into a RES
                                // remote rack lands here.
                                string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_NOT_ALLOW_IN_HERE");
                                HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                            }
                            //Safety master不能转出Safety Coupler Rack	的模块右边
                            else if (CutSrcModule.ModuleType == HWProductFunction.SAFETY_COUPLER && cutSrcModule.ModuleName != MODULE_NAME_AS04SIL_A
                                && pasteTargetnRack.RackType == PelreLin.DranoVel.Configuration.CommonModel.EnumData.EnumRackType.VIRTUAL_MAIN && CutSrcModule.IsInRemoteRack)
                            {
                                // A non-AS04SIL-A coupler cut out of a remote rack may not be
                                // pasted into the main rack.
                                string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_NOT_ALLOW_IN_CPU_RIGHT_SIDE");
                                HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                            }
                            else if (CutSrcModule.ModuleType == HWProductFunction.NOT_ASSIGNED)
                            {
                                // A cut source of type NOT_ASSIGNED is refused here with the
                                // CPU-specific message.
                                string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_NOT_ALLOW_FOR_CPU");
                                HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                            }
                            else if (CutSrcModule.ModuleType == HWProductFunction.ModbusTCP_COUPLER && pasteTargetnRack.RackType == PelreLin.DranoVel.Configuration.CommonModel.EnumData.EnumRackType.VIRTUAL_REMOTE)
                            {
                                // A Modbus TCP coupler may not be pasted into a virtual remote
                                // rack.
                                string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_NOT_ALLOW_IN_HERE");
                                HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                            }
                            else
                            {
                                //故在此逻辑执行座标复原并执行执行的动作
                                moduleManager.Method_Event_HW_ModuleEdit_Copy_FocusModuleParameter(CutSrcModule, pasteTargetnRack);

                                //克隆出一份剪切的模块，根据pasteTargetModule的index位置，插入克隆的这份模块
                                var newCutModule = CutSrcModule.Clone() as IControllerModuleBase;
                                // Copy_FocusModuleParameter runs before the clone, and the
                                // matching Restore call runs only after a successful insert; a
                                // refused paste skips Restore. IsAllowToAddModule receives the
                                // source module as its last argument. The identity test stops a
                                // module being pasted onto itself.
                                if (newCutModule != null && pasteTargetnRack.IsAllowToAddModule(newCutModule, index, true, false, this.CutSrcModule) && this.CutSrcModule != pasteTargetModule)//for DCP1662308
                                {
                                    // The source is removed only after every check has passed, and
                                    // before the clone goes in. A failed check leaves the source
                                    // in its rack.
                                    if (CutSrcModuleRack != null)
                                    {
                                        CutSrcModuleRack.RemoveModule(CutSrcModule);
                                    }

                                    // The clone is placed relative to the target module object, so
                                    // the earlier removal from the same rack does not misplace it.
                                    pasteTargetnRack.InsertModule(newCutModule, pasteTargetModule);
                                    // Set explicitly so the inserted module is fully opaque,
                                    // whatever Clone produces for Transparency.
                                    newCutModule.Transparency = 1;

                                    // A successful cut-paste also drops the copy source. Since the
                                    // cut is cleared at the end of this path as well, nothing
                                    // remains to paste, and CanExecutePaste returns false until
                                    // the next cut or copy.
                                    if (CopySrcModule != null)
                                    {
                                        CopySrcModule = null;
                                    }

                                    //故在此逻辑还原模块的origin坐标
                                    moduleManager.Method_Event_HW_ModuleEdit_Restore_FocusModuleParameter(newCutModule, pasteTargetnRack);

                                    // Set only after removal, insertion and the restore call have
                                    // all run.
                                    bPasted = true;
                                }
                            }
                        }
                        //由于电源模块限制，不可进行Paste(粘贴)
                        else if (pasteTargetModule.ModuleType == HWProductFunction.POWER && CutSrcModule.ModuleType != HWProductFunction.POWER)
                        {
                            // Reached only with a power module as the cut source. Whichever of the
                            // three branches is taken, it shows the power-only warning, so a cut
                            // power module is not pasted on this path.
                            string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_ONLY_ALLOW_POWER_MODULE");
                            HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                        }
                        //由于电源模块限制，不可进行Paste(粘贴)
                        else if (pasteTargetModule.ModuleType != HWProductFunction.POWER && CutSrcModule.ModuleType == HWProductFunction.POWER)
                        {
                            string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_ONLY_ALLOW_POWER_MODULE");
                            HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                        }
                        else
                        {
                            // With a power source and a power target, the same warning is still
                            // shown.
                            string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_ONLY_ALLOW_POWER_MODULE");
                            HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                        }
                        #endregion
                    }
                    //要执行Copy(拷贝)
                    else if (editLastIsCutOrCopy == ENUM_MODULE_EDIT.COPY)
                    {
                        //1.由于电源模块限制，不可进行Paste(粘贴)	 2.由于Safety Coupler限制，不可进行Paste(粘贴) 3.由于CPU限制，不可进行Paste(粘贴)	 4.ModbusTCP Master限制
                        #region
                        if (CopySrcModule.ModuleType != HWProductFunction.POWER)
                        {
                            //由于Safety Coupler限制，不可进行Paste(粘贴)
                            //Safety master不能粘贴在Safety Coupler Rack Mode的模块右边。
                            if (CopySrcModule.ModuleType == HWProductFunction.SAFETY_COUPLER
                                && (pasteTargetnRack.FieldBusType == FieldbusType.RES
                                || CopySrcModule.ModuleName != MODULE_NAME_AS04SIL_A)
                                && pasteTargetnRack.RackType == PelreLin.DranoVel.Configuration.CommonModel.EnumData.EnumRackType.VIRTUAL_REMOTE
                                && !CopySrcModule.IsInRemoteRack)
                            {
                                // The copy rule differs from the cut rule. RES blocks only a
                                // coupler source, and every part needs a virtual remote target and
                                // a source outside a remote rack. For example, copying an I/O
                                // module into a RES remote rack passes here, whereas cutting it is
                                // refused.
                                string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_NOT_ALLOW_IN_HERE");
                                HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                            }
                            //Safety master不能转出Safety Coupler Rack	的模块右边。
                            else if (CopySrcModule.ModuleType == HWProductFunction.SAFETY_COUPLER
                                && CopySrcModule.ModuleName != MODULE_NAME_AS04SIL_A
                                && pasteTargetnRack.RackType == PelreLin.DranoVel.Configuration.CommonModel.EnumData.EnumRackType.VIRTUAL_MAIN
                                && CopySrcModule.IsInRemoteRack)
                            {
                                // Mirrors the cut rule: a non-AS04SIL-A coupler copied from a
                                // remote rack may not go into the main rack.
                                string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_NOT_ALLOW_IN_CPU_RIGHT_SIDE");
                                HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                            }
                            //由于CPU限制，不可进行Copy(拷贝)
                            else if (CopySrcModule.ModuleType == HWProductFunction.NOT_ASSIGNED)
                            {
                                // A copy source of type NOT_ASSIGNED is refused with the
                                // CPU-specific message.
                                string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_NOT_ALLOW_FOR_CPU");
                                HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                            }
                            //ModbusTCP Master限制
                            else if (CopySrcModule.ModuleType == HWProductFunction.ModbusTCP_COUPLER && pasteTargetnRack.RackType == PelreLin.DranoVel.Configuration.CommonModel.EnumData.EnumRackType.VIRTUAL_REMOTE)
                            {
                                // A Modbus TCP coupler copy may not go into a virtual remote rack,
                                // as with cut.
                                string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_NOT_ALLOW_IN_HERE");
                                HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                            }
                            else
                            {
                                //故在此逻辑执行座标复原并执行执行的动作
                                moduleManager.Method_Event_HW_ModuleEdit_Copy_FocusModuleParameter(CopySrcModule, pasteTargetnRack);

                                //执行该动作之前，检测克隆出的这份模块能否放置在Pinput
                                var newCopyModule = CopySrcModule.Clone() as IControllerModuleBase;
                                // null is passed where the cut path passes its source module,
                                // because the copy source stays in its rack.
                                if (pasteTargetnRack.IsAllowToAddModule(newCopyModule, index, true, false, null))
                                {
                                    // The source is not removed, and CopySrcModule stays set, so
                                    // each further paste inserts another clone.
                                    pasteTargetnRack.InsertModule(newCopyModule, pasteTargetModule);

                                    //故在此逻辑还原模块的origin坐标
                                    moduleManager.Method_Event_HW_ModuleEdit_Restore_FocusModuleParameter(newCopyModule, pasteTargetnRack);

                                    // The copy result is returned even though the cut clearing
                                    // below also runs on this path.
                                    bPasted = true;
                                }
                            }
                        }
                        //由于电源模块限制，不可进行Paste(粘贴)
                        else if (pasteTargetModule.ModuleType == HWProductFunction.POWER && CopySrcModule.ModuleType != HWProductFunction.POWER)
                        {
                            // A copied power module reaches one of these branches and gets the
                            // power-only warning, so it is not pasted.
                            string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_ONLY_ALLOW_POWER_MODULE");
                            HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                        }
                        //由于电源模块限制，不可进行Paste(粘贴)
                        else if (pasteTargetModule.ModuleType != HWProductFunction.POWER && CopySrcModule.ModuleType == HWProductFunction.POWER)
                        {
                            string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_ONLY_ALLOW_POWER_MODULE");
                            HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                        }
                        else
                        {
                            string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_ONLY_ALLOW_POWER_MODULE");
                            HWMsg.MessageBox(strMsg,UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                        }
                        #endregion
                    }
                    //执行到这里，把前面剪切记录清空
                    if (CutSrcModule != null)
                    {
                        // Runs after both the cut and copy chains, whether or not the paste
                        // succeeded. A refused cut-paste therefore drops the cut: the source stays
                        // in its rack, opaque again, and must be cut again.
                        CutSrcModule.Transparency = 1;
                        CutSrcModule = null;
                    }
                }
                else if (index < indexOfCPU && !moduleManager.VirtualRackList.CanConfigLeftSideModuleOfCPU)
                {
                    //不允许粘贴到CPU左边
                    string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_NOT_ALLOW_IN_HERE");
                    // Left of the CPU with a remote rack present, pasting is refused only when
                    // left-side configuration is off. When it is on, no branch runs, false is
                    // returned without a message, and the pending cut stays.
                    HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                }
            }
            //当前机架中不包含远程机架，根据序号index右侧粘贴或左侧粘贴，并根据分支继续细分
            else
            {
                // With no remote rack, the coupler and Modbus TCP rules do not apply. Only the
                // NOT_ASSIGNED and power rules remain on both sides of the CPU.
                if (index > indexOfCPU)
                {
                    //要执行Cut(剪切)
                    if (editLastIsCutOrCopy == ENUM_MODULE_EDIT.CUT && CutSrcModule != null)
                    {
                        //1.非以下条件时可执行: 1.由于电源模块限制，不可进行Paste(粘贴)	 2.由于CPU限制，不可进行Paste(粘贴)
                        #region
                        if (CutSrcModule.ModuleType != HWProductFunction.POWER)
                        {
                            //由于CPU限制，不可进行Paste(粘贴)
                            if (CutSrcModule.ModuleType == HWProductFunction.NOT_ASSIGNED)
                            {
                                // A cut source of type NOT_ASSIGNED right of the CPU is refused.
                                string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_NOT_ALLOW_FOR_CPU");
                                HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                            }
                            else
                            {
                                //故在此逻辑执行座标复原并执行执行的动作
                                moduleManager.Method_Event_HW_ModuleEdit_Copy_FocusModuleParameter(CutSrcModule, pasteTargetnRack);

                                //克隆出一份剪切的模块，根据pasteTargetModule的index位置，插入克隆的这份模块
                                var newCutModule = CutSrcModule.Clone() as IControllerModuleBase;

                                //锁住插入模块的位置不能相同
                                if (newCutModule != null && pasteTargetnRack.IsAllowToAddModule(newCutModule, index, true, false, CutSrcModule) && this.CutSrcModule != pasteTargetModule)
                                {
                                    // Same order as the remote-rack path: remove the source from
                                    // its stored rack, then insert the clone next to the target.
                                    if (CutSrcModuleRack != null)
                                    {
                                        CutSrcModuleRack.RemoveModule(CutSrcModule);
                                    }
                                    pasteTargetnRack.InsertModule(newCutModule, pasteTargetModule);
                                    // The clone is made fully opaque, since the source carried the
                                    // 0.5 cut marking.
                                    newCutModule.Transparency = 1;

                                    if (CopySrcModule != null)
                                    {
                                        // A successful cut-paste clears the copy source as well.
                                        CopySrcModule = null;
                                    }

                                    //故在此逻辑还原模块的origin坐标
                                    moduleManager.Method_Event_HW_ModuleEdit_Restore_FocusModuleParameter(newCutModule, pasteTargetnRack);

                                    // Marks success, which is returned after the cut is cleared
                                    // below.
                                    bPasted = true;//指定paste标志为true
                                }
                            }
                        }
                        //由于电源模块限制，不可进行Paste(粘贴)
                        else if (pasteTargetModule.ModuleType == HWProductFunction.POWER && CutSrcModule.ModuleType != HWProductFunction.POWER)
                        {
                            string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_ONLY_ALLOW_POWER_MODULE");
                            HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                        }
                        //由于电源模块限制，不可进行Paste(粘贴)
                        else if (pasteTargetModule.ModuleType != HWProductFunction.POWER && CutSrcModule.ModuleType == HWProductFunction.POWER)
                        {
                            string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_ONLY_ALLOW_POWER_MODULE");
                            HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                        }
                        else
                        {
                            string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_ONLY_ALLOW_POWER_MODULE");
                            HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                        }
                        #endregion
                    }
                    //要执行Copy(拷贝)
                    else if (editLastIsCutOrCopy == ENUM_MODULE_EDIT.COPY)
                    {
                        //1.非以下条件时可执行: 1.由于电源模块限制，不可进行Paste(粘贴)	 2.由于CPU限制，不可进行Paste(粘贴)
                        #region
                        if (CopySrcModule.ModuleType != HWProductFunction.POWER)
                        {
                            //由于CPU限制，不可进行Paste(粘贴)
                            if (CopySrcModule.ModuleType == HWProductFunction.NOT_ASSIGNED)
                            {
                                // A copy source of type NOT_ASSIGNED right of the CPU is refused.
                                string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_NOT_ALLOW_FOR_CPU");
                                HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                            }
                            else
                            {
                                //故在此逻辑执行座标复原并执行执行的动作
                                moduleManager.Method_Event_HW_ModuleEdit_Copy_FocusModuleParameter(CopySrcModule, pasteTargetnRack);

                                //执行该动作之前，检测克隆出的这份模块能否放置在Pinput
                                var newCopyModule = CopySrcModule.Clone() as IControllerModuleBase;
                                // The right-side check is used with null in the source slot, as in
                                // the remote-rack copy path.
                                if (pasteTargetnRack.IsAllowToAddModule(newCopyModule, index, true, false, null))
                                {
                                    pasteTargetnRack.InsertModule(newCopyModule, pasteTargetModule);

                                    //故在此逻辑还原模块的origin坐标
                                    moduleManager.Method_Event_HW_ModuleEdit_Restore_FocusModuleParameter(newCopyModule, pasteTargetnRack);

                                    // The copy source stays set, so the same module can be pasted
                                    // again.
                                    bPasted = true;//指定paste标志为true
                                }
                            }
                        }
                        //由于电源模块限制，不可进行Paste(粘贴)
                        else if (pasteTargetModule.ModuleType == HWProductFunction.POWER && CopySrcModule.ModuleType != HWProductFunction.POWER)
                        {
                            // A copied power module is not pasted on this path; each branch shows
                            // the power-only warning.
                            string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_ONLY_ALLOW_POWER_MODULE");
                            HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                        }
                        //由于电源模块限制，不可进行Paste(粘贴)
                        else if (pasteTargetModule.ModuleType != HWProductFunction.POWER && CopySrcModule.ModuleType == HWProductFunction.POWER)
                        {
                            string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_ONLY_ALLOW_POWER_MODULE");
                            HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                        }
                        else
                        {
                            string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_ONLY_ALLOW_POWER_MODULE");
                            HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                        }
                        #endregion
                    }

                    //执行到这里，把前面剪切记录清空
                    if (CutSrcModule != null)
                    {
                        // Clears any pending cut after a right-side attempt, whether it used the
                        // cut or the copy source and whether it succeeded.
                        CutSrcModule.Transparency = 1;
                        CutSrcModule = null;
                    }
                }
                else if (index < indexOfCPU)
                {

                    //是否允许粘贴到CPU左边
                    if (moduleManager.VirtualRackList.CanConfigLeftSideModuleOfCPU)
                    {
                        //要执行Cut(剪切)
                        if (editLastIsCutOrCopy == ENUM_MODULE_EDIT.CUT && CutSrcModule != null)
                        {

                            //1.非以下条件时可执行: 1.由于CPU限制，不可进行Paste(粘贴)	   2.由于电源模块限制，不可进行Paste(粘贴)
                            #region
                            if (CutSrcModule.ModuleType != HWProductFunction.POWER)
                            {
                                //由于CPU限制，不可进行Paste(粘贴)
                                if (CutSrcModule.ModuleType == HWProductFunction.NOT_ASSIGNED)
                                {
                                    // On the left of the CPU, only NOT_ASSIGNED and power sources
                                    // are refused before the rack's left-side check.
                                    string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_NOT_ALLOW_FOR_CPU");
                                    HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                                }
                                else
                                {
                                    //故在此逻辑执行座标复原并执行执行的动作
                                    moduleManager.Method_Event_HW_ModuleEdit_Copy_FocusModuleParameter(CutSrcModule, pasteTargetnRack);

                                    //克隆出一份剪切的模块，根据pasteTargetModule的index位置，插入克隆的这份模块
                                    //故在此逻辑进行判断是否可以向左侧插入
                                    var newCutModule = CutSrcModule.Clone() as IControllerModuleBase;
                                    // IsAllowToAddLeftModule takes the place of the right-side
                                    // check and receives the same arguments, including the cut
                                    // source as the last one.
                                    if (newCutModule != null && pasteTargetnRack.IsAllowToAddLeftModule(newCutModule, index, true, false, this.CutSrcModule) && this.CutSrcModule != pasteTargetModule)
                                    {
                                        if (CutSrcModuleRack != null)
                                        {
                                            // The source leaves its rack only after the left-side
                                            // check has accepted the clone.
                                            CutSrcModuleRack.RemoveModule(CutSrcModule);
                                        }

                                        pasteTargetnRack.InsertModule(newCutModule, pasteTargetModule);
                                        newCutModule.Transparency = 1;

                                        if (CopySrcModule != null)
                                        {
                                            // As on the right side, a successful cut-paste also
                                            // drops the copy source.
                                            CopySrcModule = null;
                                        }

                                        //故在此逻辑还原模块的origin坐标
                                        moduleManager.Method_Event_HW_ModuleEdit_Restore_FocusModuleParameter(newCutModule, pasteTargetnRack);

                                        // Left-side success is reported the same way as right-side
                                        // success.
                                        bPasted = true;//指定paste标志为true
                                    }
                                }
                            }
                            //由于电源模块限制，不可进行Paste(粘贴)
                            else if (pasteTargetModule.ModuleType == HWProductFunction.POWER && CutSrcModule.ModuleType != HWProductFunction.POWER)
                            {
                                string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_ONLY_ALLOW_POWER_MODULE");
                                HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                            }
                            //由于电源模块限制，不可进行Paste(粘贴)
                            else if (pasteTargetModule.ModuleType != HWProductFunction.POWER && CutSrcModule.ModuleType == HWProductFunction.POWER)
                            {
                                string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_ONLY_ALLOW_POWER_MODULE");
                                HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                            }
                            else
                            {
                                string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_ONLY_ALLOW_POWER_MODULE");
                                HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                            }
                            #endregion
                        }
                        //要执行Copy(拷贝)
                        else if (editLastIsCutOrCopy == ENUM_MODULE_EDIT.COPY)
                        {
                            //1.非以下条件时可执行: 1.由于电源模块限制，不可进行Paste(粘贴)	  2.由于CPU限制，不可进行Paste(粘贴)
                            #region
                            if (CopySrcModule.ModuleType != HWProductFunction.POWER)
                            {
                                //由于CPU限制，不可进行Paste(粘贴)
                                if (CopySrcModule.ModuleType == HWProductFunction.NOT_ASSIGNED)
                                {
                                    // A copy source of type NOT_ASSIGNED on the left of the CPU is
                                    // refused.
                                    string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_NOT_ALLOW_FOR_CPU");
                                    HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                                }
                                else
                                {
                                    //故在此逻辑执行座标复原并执行执行的动作
                                    moduleManager.Method_Event_HW_ModuleEdit_Copy_FocusModuleParameter(CopySrcModule, pasteTargetnRack);

                                    //执行该动作之前，检测克隆出的这份模块能否放置在Pinput
                                    var newCopyModule = CopySrcModule.Clone() as IControllerModuleBase;
                                    // Uses the left-side check with null in the source slot, as
                                    // the other copy paths do.
                                    if (pasteTargetnRack.IsAllowToAddLeftModule(newCopyModule, index, true, false, null))//实为判断是否可以向左侧插入
                                    {
                                        pasteTargetnRack.InsertModule(newCopyModule, pasteTargetModule);

                                        //故在此逻辑还原模块的origin坐标
                                        moduleManager.Method_Event_HW_ModuleEdit_Restore_FocusModuleParameter(newCopyModule, pasteTargetnRack);

                                        // The source stays in place and stays stored, so the copy
                                        // can be repeated.
                                        bPasted = true;//指定paste标志为true
                                    }
                                }
                            }
                            //由于电源模块限制，不可进行Paste(粘贴)
                            else if (pasteTargetModule.ModuleType == HWProductFunction.POWER && CopySrcModule.ModuleType != HWProductFunction.POWER)
                            {
                                // A copied power module gets the power-only warning on every
                                // branch here too.
                                string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_ONLY_ALLOW_POWER_MODULE");
                                HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                            }
                            //由于电源模块限制，不可进行Paste(粘贴)
                            else if (pasteTargetModule.ModuleType != HWProductFunction.POWER && CopySrcModule.ModuleType == HWProductFunction.POWER)
                            {
                                string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_ONLY_ALLOW_POWER_MODULE");
                                HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                            }
                            else
                            {
                                string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_ONLY_ALLOW_POWER_MODULE");
                                HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                            }
                            #endregion
                        }
                        //执行到这里，把前面剪切记录清空
                        if (CutSrcModule != null)
                        {
                            // Only an allowed left-side attempt clears the cut. The refusal in the
                            // else branch below keeps it pending.
                            CutSrcModule.Transparency = 1;
                            CutSrcModule = null;
                        }
                    }
                    else
                    {
                        // Shown when left-side configuration is off. The method then returns false
                        // with the cut still stored.
                        string strMsg = title + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_PASTE_NOT_ALLOW_IN_HERE");
                        HWMsg.MessageBox(strMsg, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), System.Windows.MessageBoxImage.Exclamation);
                    }
                }
            }

            // True only when one of the six insert paths succeeded.
            return bPasted; //模块是否粘贴成功
        }
        #endregion

        #region 控制模块相关的方法,cut,paste,delete方法是否可用

        //新增模块属性canExecuteCopy
        public bool CanExecuteCopy(ControllerModule moduleToBeEdited, IVirtualRack selectedRack)
        {
            // Starts false, so a null module or null rack disables copy.
            bool result = false;

            //物理架未加载完毕时退出方法
            if (moduleManager.FLAG_StopEdit)
            {
                // While the manager's stop flag is set, every edit command is disabled, whatever
                // is selected.
                return false;
            }
            //选中模块不合法 1.当模块为1.电源，2。还没有配置模块，3.dummy module,时执行return操作，更易于阅读
            if (moduleToBeEdited != null && selectedRack != null)
            {
                // Empty slots, power modules and dummy modules cannot be copied.
                if (moduleToBeEdited.ModuleType == HWProductFunction.NOT_ASSIGNED
                    || moduleToBeEdited.ModuleType == HWProductFunction.POWER
                    || moduleToBeEdited.IsDummyModule)
                {
                    result = false;
                }
                else if (!moduleToBeEdited.IsDummyModule)
                {
                    // A safety coupler can be copied only from the main rack, whatever its name.
                    // For example, a coupler in a remote rack gives false, while an I/O module in
                    // the same rack gives true.
                    result = moduleToBeEdited.ModuleType == HWProductFunction.SAFETY_COUPLER
                        && selectedRack.RackType != PelreLin.DranoVel.Configuration.CommonModel.EnumData.EnumRackType.VIRTUAL_MAIN
                        ? false : true;
                }
            }
            return result;
        }

        //新增模块属性canExecuteCut
        public bool CanExecuteCut(ControllerModule moduleToBeEdited, IVirtualRack selectedRack)
        {
            // Starts false, so a null module or null rack disables cut.
            bool result = false;

            //物理架未加载完毕时退出方法
            if (moduleManager.FLAG_StopEdit)
            {
                return false;
            }

            //非本地机架中除AS04SIL-A外的Safety Coupler不可以剪切
            if (moduleToBeEdited != null && selectedRack != null)
            {
                if (moduleToBeEdited.ModuleType == HWProductFunction.NOT_ASSIGNED
                        || moduleToBeEdited.ModuleType == HWProductFunction.POWER
                        || moduleToBeEdited.IsDummyModule)
                {
                    result = false;
                }
                else if (!moduleToBeEdited.IsDummyModule)
                {
                    // Unlike copy, a coupler named AS04SIL-A may be cut outside the main rack. Any
                    // other coupler outside the main rack cannot be cut.
                    result = moduleToBeEdited.ModuleType == HWProductFunction.SAFETY_COUPLER &&
                        moduleToBeEdited.ModuleName != MODULE_NAME_AS04SIL_A &&
                        selectedRack.RackType != PelreLin.DranoVel.Configuration.CommonModel.EnumData.EnumRackType.VIRTUAL_MAIN
                        ? false : true;
                }
            }

            return result;
        }

        //新增模块属性canExecutePaste
        public bool CanExecutePaste(ControllerModule moduleToBeEdited, IVirtualRack selectedRack)
        {
            // Starts false, so with neither a cut nor a copy source stored, paste stays disabled.
            bool result = false;

            //物理架未加载完毕时退出方法
            if (moduleManager.FLAG_StopEdit)
            {
                return false;
            }

            #region
            // Only the selected module is checked for null. selectedRack is dereferenced below
            // whenever a source is stored.
            if (moduleToBeEdited != null)
            {
                //未配置模块或电源模块不能被选中粘贴
                if (moduleToBeEdited.ModuleType == HWProductFunction.NOT_ASSIGNED
                    || moduleToBeEdited.ModuleType == HWProductFunction.POWER)
                {
                    result = false;
                }


                else if (moduleToBeEdited != null)
                {
                    // Computed from whichever sources are stored, not from editLastIsCutOrCopy. A
                    // coupler or Modbus TCP coupler source cannot be pasted into a virtual remote
                    // rack.
                    if (CopySrcModule != null)
                    {
                        result = (CopySrcModule.ModuleType == HWProductFunction.SAFETY_COUPLER && selectedRack.RackType == PelreLin.DranoVel.Configuration.CommonModel.EnumData.EnumRackType.VIRTUAL_REMOTE ||
                        CopySrcModule.ModuleType == HWProductFunction.ModbusTCP_COUPLER && selectedRack.RackType == PelreLin.DranoVel.Configuration.CommonModel.EnumData.EnumRackType.VIRTUAL_REMOTE) ? false : true;
                    }

                    if (CutSrcModule != null)
                    {
                        // Runs after the copy check and overwrites its result when both are set.
                        // For example, with an I/O module copied and a coupler cut, a remote
                        // target gives false from this line.
                        result = (CutSrcModule.ModuleType == HWProductFunction.SAFETY_COUPLER && selectedRack.RackType == PelreLin.DranoVel.Configuration.CommonModel.EnumData.EnumRackType.VIRTUAL_REMOTE ||
                            CutSrcModule.ModuleType == HWProductFunction.ModbusTCP_COUPLER && selectedRack.RackType == PelreLin.DranoVel.Configuration.CommonModel.EnumData.EnumRackType.VIRTUAL_REMOTE) ? false : true;
                    }
                }
            }
            #endregion

            #region 当剪切模块的数据都为空时粘贴功能执行不了

            if (result)
            {
                // The final check follows the last action. After a cut, a missing cut rack
                // disables paste even if a copy source could have been used.
                if (editLastIsCutOrCopy == ENUM_MODULE_EDIT.CUT && CutSrcModuleRack == null)
                {
                    result = false;
                }
                else if (editLastIsCutOrCopy == ENUM_MODULE_EDIT.COPY && copySrcModuleRack == null)
                {
                    // The copySrcModuleRack field is read directly; it holds the same value as
                    // CopySrcModuleRack.
                    result = false;
                }
            }

            #endregion

            return result;
        }

        //新增模块属性canExecuteDelete
        public bool CanExecuteDelete(ControllerModule moduleToBeEdited)
        {
            // Starts false, so a null module disables delete.
            bool result = false;

            //物理架未加载完毕时退出方法
            if (moduleManager.FLAG_StopEdit)
            {
                return false;
            }

            if (moduleToBeEdited != null)
            {
                // Empty slots and dummy modules cannot be deleted.
                if (moduleToBeEdited.ModuleType == HWProductFunction.NOT_ASSIGNED
                    || moduleToBeEdited.IsDummyModule)
                {
                    result = false;
                }
                else if (moduleToBeEdited.ModuleType == HWProductFunction.POWER || !moduleToBeEdited.IsDummyModule)
                {
                    // Unlike cut and copy, power modules can be deleted. Every other non-dummy
                    // module can be deleted too.
                    result = true;
                }
            }
            return result;
        }
        #endregion

        #region 释放资源

        /// <summary>
        /// The same cleanup runs whether disposing is true or false, so the finalizer also clears
        /// the fields and removes the handlers.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Dropping the stored references does not restore the dimmed cut module's
                // Transparency.
                cutSrcModule = null;
                cutSrcModuleRack = null;
                copySrcModule = null;
                copySrcModuleRack = null;
                pasteTargetModule = null;
                pasteTargetRack = null;
                deleteModule = null;
                deleteTargetRack = null;

                //取消订阅IModuleSettingManager传过来的消息
                if (moduleManager != null)
                {
                    // Removes the same five handlers the constructor added, so the manager no
                    // longer keeps this instance referenced.
                    moduleManager.Event_CANopenRack_ModuleLists_CollectionChanged -= EventCANopenRackModuleListsCollectionChanged;
                    moduleManager.Event_EIPRack_ModuleLists_CollectionChanged -= EventEIPRackModuleListsCollectionChanged;
                    moduleManager.Event_MainRack_Module_CollectionChanged -= EventMainRackModuleCollectionChanged;
                    moduleManager.Event_DeviceNetRack_ModuleLists_CollectionChanged -= EventDeviceNetRackModuleListsCollectionChanged;
                    moduleManager.Event_ModbusTcpRack_ModuleLists_CollectionChanged -= EventModbusTcpRackModuleListsCollectionChanged;
                    // After this, any member that reads moduleManager, such as the CanExecute
                    // methods or execuPasteModule, dereferences null.
                    moduleManager = null;
                }

                // Set last, so a repeated Dispose call skips the whole block.
                disposedValue = true;
            }
        }

        /// <summary>
        /// Finalizer path for an instance that was never disposed. It unsubscribes from a manager
        /// that may still be alive.
        /// </summary>
        ~ModuleEdit()
        {
            Dispose(false);
        }

        /// <summary>
        /// The finalizer stays registered. When it runs later, disposedValue makes it return at
        /// once.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
