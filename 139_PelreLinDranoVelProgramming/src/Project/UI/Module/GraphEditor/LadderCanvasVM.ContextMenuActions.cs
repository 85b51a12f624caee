/*
 * Implements the ladder canvas's right-click and debug actions. These cover display-format changes
 * at three scopes, force/lock and edge-trigger requests on monitored addresses, breakpoint
 * visuals, debug commands, navigation to the variable table and reference search, and in-place
 * conversion of contacts and coils. Menu actions receive the clicked shape or online object as
 * sender, unwrap it to the object that carries the address or symbol, and then either update
 * GraphicCanvasData directly or raise an event whose subscribers do the work. The display-format
 * and force/lock actions clear operationsContextMenu after acting. Contact and coil changes go
 * through the canvas data's undo/redo path before activeShape.Condition is updated.
 */
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Library;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.VariableTable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderCanvasVM : System.Windows.Controls.Canvas, IGraphicLangAddressUsages, IDisposable, IGraphicEventObject, ICommandRerouter, ICommonEdit, IFindReplace
    {
        /// <summary>
        /// Changes the format of one online value only, not of other places showing the same
        /// operand. IsUserChange is set together with the format, and InvalidateVisual redraws the
        /// object so the new format appears without waiting for the next value update.
        /// </summary>
        private void ChangeElementDispalyFormat(object sender, DisplayFormat format)
        {
            ShapeOnlineObjBase shapeOnlineObjBase = sender as ShapeOnlineObjBase;

            // The sender may be a shape wrapper, whose RenderingObj holds the value object, or the
            // ObjOnlineValue itself; the wrapper is checked first.
            ObjOnlineValue objOnline = shapeOnlineObjBase != null ? shapeOnlineObjBase.RenderingObj as ObjOnlineValue : sender as ObjOnlineValue;

            objOnline.DispFormat = format;
            objOnline.IsUserChange = true;
            objOnline.InvalidateVisual();
            operationsContextMenu.Clear();
        }

        /// <summary>
        /// Unlike ChangeElementDispalyFormat, this leaves the clicked object untouched and passes a
        /// key to the canvas data, which applies the format by that key.
        /// </summary>
        private void ChangeTagDispalyFormat(object sender, DisplayFormat format)
        {
            ShapeOnlineObjBase shapeOnlineObjBase = sender as ShapeOnlineObjBase;

            ObjOnlineValue objOnline = shapeOnlineObjBase != null ? shapeOnlineObjBase.RenderingObj as ObjOnlineValue : sender as ObjOnlineValue;

            // The symbol name is the key when one is set; an empty name falls back to the raw
            // address, so operands without a symbol can still be formatted.
            if (objOnline.SymbolName != string.Empty)
            {
                this.GraphicCanvasData.UpdateSymbolDisplayFormat(objOnline.SymbolName, format);
            }
            else
            {
                this.GraphicCanvasData.UpdateSymbolDisplayFormat(objOnline.Address, format);
            }

            operationsContextMenu.Clear();
        }

        /// <summary>
        /// Block scope needs no sender: one call to UpdateAllDisplayFormat applies the format
        /// across the whole canvas data.
        /// </summary>
        private void ChangeBlockDispalyFormat(DisplayFormat format)
        {
            this.GraphicCanvasData.UpdateAllDisplayFormat(format);
            operationsContextMenu.Clear();
        }

        /// <summary>
        /// Appends a command for the given display format to the format command list
        /// </summary>
        private bool AppendDisplayFormatInPopupList(object sender, DisplayScope scope, DisplayFormat dispFormat, List<ICommandModel> formatCmds)
        {
            bool updateResult = false;
            ICommand changeDispFormatHandler = null;

            // The scope decides which handler the menu item runs: the single element, every use of
            // the symbol or address, or the whole block. Each lambda captures sender and
            // dispFormat, so the command later acts on the object and format that were current
            // when the list was built.
            switch (scope)
            {
                case DisplayScope.OrdinaryTag:
                    changeDispFormatHandler = DelegateCommandFactory.Create(() => { ChangeElementDispalyFormat(sender, dispFormat); });
                    break;
                case DisplayScope.SymbolTag:
                    changeDispFormatHandler = DelegateCommandFactory.Create(() => { ChangeTagDispalyFormat(sender, dispFormat); });
                    break;
                case DisplayScope.BLOCK:
                    changeDispFormatHandler = DelegateCommandFactory.Create(() => { ChangeBlockDispalyFormat(dispFormat); });
                    break;
            }

            // The format picks the caption, resource key and glyph. Each case appends exactly one
            // enabled CommandViewModel that shares the handler chosen above. A format with no case
            // here adds nothing to formatCmds.
            switch (dispFormat)
            {
                case DisplayFormat.Auto:
                    var sAitemDispFormat = new CommandViewModel("DispalyAutomatic", changeDispFormatHandler)
                    {
                        Key = "PRG_DisplayFormatAutomatic",
                        Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico")),
                        IsEnabled = true
                    };
                    formatCmds.Add(sAitemDispFormat);
                    break;
                case DisplayFormat.Decimal:
                    var sDitemDispFormat = new CommandViewModel("DispalyDecimal", changeDispFormatHandler)
                    {
                        Key = "PRG_DisplayFormatDecimal",
                        Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico")),
                        IsEnabled = true
                    };
                    formatCmds.Add(sDitemDispFormat);
                    break;
                case DisplayFormat.UnsignDecimal:
                    var sUitemDispFormat = new CommandViewModel("DispalyUnsignedDecimal", changeDispFormatHandler)
                    {
                        Key = "PRG_DisplayFormatUnsignDecimal",
                        Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico")),
                        IsEnabled = true
                    };
                    formatCmds.Add(sUitemDispFormat);
                    break;
                case DisplayFormat.Binary:
                    var sBitemDispFormat = new CommandViewModel("DispalyBinary", changeDispFormatHandler)
                    {
                        Key = "PRG_DisplayFormatBinary",
                        Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico")),
                        IsEnabled = true
                    };
                    formatCmds.Add(sBitemDispFormat);
                    break;
                case DisplayFormat.Hexadecimal:
                    var sHitemDispFormat = new CommandViewModel("DispalyHexadecimal", changeDispFormatHandler)
                    {
                        Key = "PRG_DisplayFormatHexadecimal",
                        Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico")),
                        IsEnabled = true
                    };
                    formatCmds.Add(sHitemDispFormat);
                    break;
                case DisplayFormat.GeneralFloating:
                    var sFitemDispFormat = new CommandViewModel("DispalyFloatingPoint", changeDispFormatHandler)
                    {
                        Key = "PRG_DisplayFormatFloatingPoint",
                        Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico")),
                        IsEnabled = true
                    };
                    formatCmds.Add(sFitemDispFormat);
                    break;
                case DisplayFormat.ScientificFloating:
                    var sEitemDispFormat = new CommandViewModel("DispalyScientificFloating", changeDispFormatHandler)
                    {
                        Key = "PRG_DisplayFormatScientificFloatingPoint",
                        Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico")),
                        IsEnabled = true
                    };
                    formatCmds.Add(sEitemDispFormat);
                    break;
                case DisplayFormat.ASCII:
                    var sCitemDispFormat = new CommandViewModel("DispalyASCII", changeDispFormatHandler)
                    {
                        Key = "PRG_DisplayFormatASCII",
                        Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico")),
                        IsEnabled = true
                    };
                    formatCmds.Add(sCitemDispFormat);
                    break;

            }

            return updateResult;
        }

        /// <summary>
        /// Resolves the clicked object's address and raises the event matching the chosen setting;
        /// subscribers perform the actual lock or release. With isForceAddress set, ".0" is
        /// appended, so an address "M5" is sent as "M5.0".
        /// </summary>
        private void SetForceLockExecute(object sender, FORCE_LOCK_SETTING setting, bool isForceAddress = false)
        {
            ShapeOnlineObjBase shapeOnlineObjBase = sender as ShapeOnlineObjBase;

            // Same unwrapping as the format actions, but to the broader ObjOnlineObjBase type, so
            // any online object with an Address qualifies.
            ObjOnlineObjBase objOnline = shapeOnlineObjBase != null ? shapeOnlineObjBase.RenderingObj as ObjOnlineObjBase : sender as ObjOnlineObjBase;

            // The null-conditional read leaves address null when the sender resolves to no online
            // object.
            string address = objOnline?.Address;

            if (isForceAddress)
            {
                address = address + ".0";
            }

            // FORCE_TRUE and FORCE_FALSE raise the same lock event and differ only in the boolean
            // passed. FREE_ADDRESS releases the one address. FREE_ALL raises the unlock-all event
            // with no argument, so the address computed above plays no part in it.
            switch (setting)
            {
                case FORCE_LOCK_SETTING.FORCE_TRUE:
                    OnLockBooleanRegisterEvent?.Invoke(address, true);
                    break;
                case FORCE_LOCK_SETTING.FORCE_FALSE:
                    OnLockBooleanRegisterEvent?.Invoke(address, false);
                    break;
                case FORCE_LOCK_SETTING.FREE_ADDRESS:
                    OnUnlockBooleanRegisterEvent?.Invoke(address);
                    break;
                case FORCE_LOCK_SETTING.FREE_ALL:
                    OnUnlockAllBooleanRegistersEvent?.Invoke();
                    break;
            }

            // The menu is cleared whichever setting was chosen, including one that matches no
            // case.
            operationsContextMenu.Clear();
        }

        /// <summary>
        /// Raises a rising- or falling-edge trigger event for the clicked object's address. The
        /// sender is cast directly rather than unwrapped through RenderingObj, so a
        /// ShapeOnlineObjBase wrapper matches neither cast and no event is raised for it.
        /// </summary>
        private void TriggerExecute(object sender, TRIGGER_SETTING setting)
        {
            ObjOnlineBoolean objOnlineBoolean = sender as ObjOnlineBoolean;

            switch (setting)
            {
                case TRIGGER_SETTING.RISING:
                    // ObjOnlineBoolean is tried first, then any ObjOnlineObjBase; both paths pass
                    // the same Address property to the event.
                    if (objOnlineBoolean != null)
                    {
                        OnRisingTriggerRegisterEvent?.Invoke(objOnlineBoolean.Address);
                    }
                    else
                    {
                        ObjOnlineObjBase objOnlineObjBase = sender as ObjOnlineObjBase;
                        if (objOnlineObjBase != null)
                        {
                            OnRisingTriggerRegisterEvent?.Invoke(objOnlineObjBase.Address);
                        }
                    }
                    break;
                case TRIGGER_SETTING.FALLING:
                    if (objOnlineBoolean != null)
                    {
                        OnFallingTriggerRegisterEvent?.Invoke(objOnlineBoolean.Address);
                    }
                    else
                    {
                        ObjOnlineObjBase objOnlineObjBase = sender as ObjOnlineObjBase;
                        if (objOnlineObjBase != null)
                        {
                            OnFallingTriggerRegisterEvent?.Invoke(objOnlineObjBase.Address);
                        }
                    }
                    break;
                // Settings other than RISING and FALLING are ignored.
                default:
                    break;
            }
        }

        /// <summary>
        /// The block's current IsBreakPoint flag decides between set and unset, and the method
        /// returns whatever the chosen handler reports. The flag itself is not changed here; only
        /// ShowBreakPoint and HideBreakPoint in this code write it.
        /// </summary>
        private bool ToggleBreakPoint(BlockCanvasData block, ProgramLocation location)
        {
            bool returnValue = false;

            if (!block.IsBreakPoint)
            {
                returnValue = OnSetBreakPointHandler.Invoke(location);
            }
            else
            {
                returnValue = OnUnsetBreakPointHandler.Invoke(location);
            }

            return returnValue;
        }

        #region ILadderDebugOperationAdapter

        /// <summary>
        /// 顯示斷點視覺
        /// </summary>
        /// <param name="location"></param>
        public void ShowBreakPoint(ProgramLocation location)
        {
            if (location == null)
            {
                return;
            }

            // MainLocation selects the network by index, and SubLocation is turned into the long
            // UUID that FindBlockByUUID expects. If the network is missing or the match is not a
            // BlockCanvasData, nothing changes.
            NetworkCanvasData networkData = this.GraphicCanvasData?.FindNetworkByIndex(location.MainLocation) as NetworkCanvasData;

            long subLoaction = Programming.Model.Utilities.GuidToLong(location.SubLocation);

            if (networkData?.FindBlockByUUID(subLoaction) is BlockCanvasData targetBlock)
            {
                targetBlock.IsBreakPoint = true;
            }
        }

        /// <summary>
        /// 隱藏斷點視覺
        /// </summary>
        public void HideBreakPoint(ProgramLocation location)
        {
            // Returns before any lookup when SubLocation is null or GuidToLong maps it to 0.
            if ((location.SubLocation == null) || (Programming.Model.Utilities.GuidToLong(location.SubLocation) == 0))
            {
                return;
            }

            // The lookup is the same as in ShowBreakPoint; only the flag value written differs.
            NetworkCanvasData networkData = this.GraphicCanvasData?.FindNetworkByIndex(location.MainLocation) as NetworkCanvasData;
            long subLoaction = Programming.Model.Utilities.GuidToLong(location.SubLocation);

            if (networkData?.FindBlockByUUID(subLoaction) is BlockCanvasData targetBlock)
            {
                targetBlock.IsBreakPoint = false;
            }
        }


        /// <summary>
        /// 移除所有斷點視覺
        /// </summary>
        public void HideAllBreakPoints()
        {
            // 清掉所有 network 及 block 設置的斷點視覺
            this.GraphicCanvasData.ClearAllBreakPoints();
        }

        /// <summary>
        /// 除錯操作
        /// </summary>
        /// <param name="networkID"></param>
        /// <param name="objID"></param>
        /// <param name="operation"></param>
        private void TriggerDebugOperation(long networkID, long objID, DebugAdaptor.DEBUG_OPERATION operation)
        {
            // Maps each debug operation to one DebugAdaptor call, except SetUnsetBreakPoint, which
            // goes through OnDebugSetUnsetBreakpoint instead. StartMonitor and StopMonitor map to
            // ContinueRun and StopContinueRun, and Exit maps to StopDebug.
            switch (operation)
            {
                case DebugAdaptor.DEBUG_OPERATION.DBG_START:
                    this.DebugAdaptor.StartDebug();
                    break;
                case DebugAdaptor.DEBUG_OPERATION.SetUnsetBreakPoint:
                    {
                        this.OnDebugSetUnsetBreakpoint();
                    }
                    break;
                case DebugAdaptor.DEBUG_OPERATION.ClearAllBreakPoints:
                    this.DebugAdaptor.ClearAllBreakPoints();
                    break;
                case DebugAdaptor.DEBUG_OPERATION.DBG_NEXT_BREAKPOINT:
                    this.DebugAdaptor.NextBreakPoint();
                    break;
                case DebugAdaptor.DEBUG_OPERATION.DBG_STEPOVER:
                    this.DebugAdaptor.StepOver();
                    break;
                case DebugAdaptor.DEBUG_OPERATION.DBG_TRACEINTO:
                    this.DebugAdaptor.TraceInto();
                    break;
                case DebugAdaptor.DEBUG_OPERATION.DBG_STEPOUT:
                    this.DebugAdaptor.StepOut();
                    break;
                case DebugAdaptor.DEBUG_OPERATION.GotoCurrentPos:
                    this.DebugAdaptor.GoToCurrentStep();
                    break;
                case DebugAdaptor.DEBUG_OPERATION.StartMonitor:
                    this.DebugAdaptor.ContinueRun();
                    break;
                case DebugAdaptor.DEBUG_OPERATION.StopMonitor:
                    this.DebugAdaptor.StopContinueRun();
                    break;
                case DebugAdaptor.DEBUG_OPERATION.Exit:
                    this.DebugAdaptor.StopDebug();
                    break;
            }
            // Stored after the switch for every operation, including one with no case, so
            // LastDebugOperation reflects the last request made rather than the last one acted on.
            this.LastDebugOperation = operation;
        }

        #endregion ILadderDebugOperationAdapter

        /// <summary>
        /// Forwards to OnIgnoreUIChangedNotificationEvent; nothing happens if no handler is
        /// attached.
        /// </summary>
        private void OnIgnoreUIChangedNotificationHandler()
        {
            OnIgnoreUIChangedNotificationEvent?.Invoke();
        }

        /// <summary>
        /// Runs on an object hit. Subscribers first update tool-button enable state for network
        /// editing, and then the active-area selection is hidden if the click lies inside it. For
        /// example, a selection at X=10, Y=20, 100 wide and 50 high contains (50, 40) and is
        /// hidden, but not (5, 40). With the default coordinates (0, 0), it is hidden only when the
        /// rectangle covers the origin.
        /// </summary>
        public void OnHitObjectNotificationHandler(bool IsAddNetwork = false, double clickX = 0, double clickY = 0)
        {
            OnUpdateToolButtonsEnableStateBaseOnNetworkEditingEvent?.Invoke(IsAddNetwork);

            // The rectangle is rebuilt from ActiveAreaSelectionShape on each call, so it always
            // uses the selection's current bounds.
            Rect ActiveAreaRectangle = new Rect(ActiveAreaSelectionShape.X, ActiveAreaSelectionShape.Y, ActiveAreaSelectionShape.Width, ActiveAreaSelectionShape.Height);
            if (ActiveAreaRectangle.Contains(new Point(clickX, clickY)))
            {
                HideActiveAreaSelection();
            }
        }

        private void GoToVariableTableExecute(string varName)
        {
            // Navigation happens only when the can-event returns true. A missing subscriber gives
            // null, and null == true is false, so nothing happens in that case.
            if (CanGoToVariableTableEvent?.Invoke(varName) == true)
            {
                OnGoToVariableTableEvent?.Invoke(varName);
            }
        }

        /// <summary>
        /// Delegates straight to ProjectEventObject with no can-check first, unlike the
        /// neighbouring actions.
        /// </summary>
        private void GoToRegisterUsageExecute(string varName)
        {
            this.ProjectEventObject.GoToRegisterUsageExecute(varName);
        }

        private bool CanGoToVariableTableExecute(string varName)
        {
            // Same test as the guard in GoToVariableTableExecute. The nullable result is compared
            // with true so that no subscriber counts as false.
            return CanGoToVariableTableEvent?.Invoke(varName) == true;
        }

        private void FindAllReferenceExecute(string varName)
        {
            // Same guard-then-raise pattern as GoToVariableTableExecute, using the
            // find-all-reference events.
            if (CanFindAllReferenceEvent?.Invoke(varName) == true)
            {
                OnFindAllReferenceEvent?.Invoke(varName);
            }
        }

        private bool CanFindAllReferenceExecute(string varName)
        {
            // Returns false when no handler is attached to CanFindAllReferenceEvent.
            return CanFindAllReferenceEvent?.Invoke(varName) == true;
        }

        /// <summary>
        /// The variable table view model is reached through VariableTableView.DataContext. If the
        /// view is null or its DataContext is another type, the request does nothing.
        /// </summary>
        private void AddVarToMonitorTableExecute(string varName)
        {
            (this.VariableTableView?.DataContext as VariableTableViewModel)?.TryAddVarToMonitorTable(varName);
        }

        private bool CanAddVarToMonitorTableExecute(string varName)
        {
            // When the view model cannot be reached, the null produced by ?. is not equal to true,
            // so the result is false.
            return (this.VariableTableView?.DataContext as VariableTableViewModel)?.CanAddVarToMonitorTable(varName) == true;
        }

        /// <summary>
        /// Follows the same DataContext lookup and silent no-op as the monitor-table action, but
        /// targets the data tracer.
        /// </summary>
        private void AddVarToDataTracerExecute(string varName)
        {
            (this.VariableTableView?.DataContext as VariableTableViewModel)?.TryAddVarToDataTracer(varName);
        }

        private bool CanAddVarToDataTracerExecute(string varName)
        {
            // Evaluates to false when the view or view model is missing.
            return (this.VariableTableView?.DataContext as VariableTableViewModel)?.CanAddVarToDataTracer(varName) == true;
        }

        /// <summary>
        /// Follows the same lookup pattern, sending the variable to the data logger.
        /// </summary>
        private void AddVarToDataLoggerExecute(string varName)
        {
            (this.VariableTableView?.DataContext as VariableTableViewModel)?.TryAddVarToDataLogger(varName);
        }

        private bool CanAddVarToDataLoggerExecute(string varName)
        {
            // Evaluates to false when the view or view model is missing.
            return (this.VariableTableView?.DataContext as VariableTableViewModel)?.CanAddVarToDataLogger(varName) == true;
        }

        #region Content menu right-click event

        #region Coil related menu options
        /// <summary>
        /// Returns early when the coil is already an output coil, so choosing the current type
        /// never reaches ChangeCoilTypeUseUndoRedo. Otherwise the type changes through the
        /// undo/redo path, and then Condition is set and the hit handler is re-run with
        /// OBJECT_TYPE.CIRCLE.
        /// </summary>
        public void OnCoilOutput(long networkID, long objID)
        {
            if (GraphicCanvasData.GetCoilType(networkID, objID) == COIL_TYPE.CT_OUT)
            {
                return;
            }

            GraphicCanvasData.ChangeCoilTypeUseUndoRedo(networkID, objID, COIL_TYPE.CT_OUT);

            activeShape.Condition = 0;
            // The refresh reads the network, id and object type from activeShape rather than from
            // the networkID and objID parameters.
            OnHitObjectActionHandler(activeShape.NetworkID, activeShape.ID, Programming.Model.Utilities.GetHitType(activeShape.ObjectType, INSERT_DIRECTION.UNKNOWN), OBJECT_TYPE.CIRCLE, activeShape.Condition);
        }

        /// <summary>
        /// Uses the same early-return guard as the other coil options; Condition becomes 5 for
        /// CT_NOT.
        /// </summary>
        private void OnCoilNot(long networkID, long objID)
        {
            if (GraphicCanvasData.GetCoilType(networkID, objID) == COIL_TYPE.CT_NOT)
            {
                return;
            }

            GraphicCanvasData.ChangeCoilTypeUseUndoRedo(networkID, objID, COIL_TYPE.CT_NOT);

            activeShape.Condition = 5;
        }

        /// <summary>
        /// Changes the coil to CT_RST through the undo/redo path and stores Condition 2, then
        /// refreshes with OBJECT_TYPE.CIRCLE as OnCoilOutput does.
        /// </summary>
        public void OnCoilReset(long networkID, long objID)
        {
            if (GraphicCanvasData.GetCoilType(networkID, objID) == COIL_TYPE.CT_RST)
            {
                return;
            }

            GraphicCanvasData.ChangeCoilTypeUseUndoRedo(networkID, objID, COIL_TYPE.CT_RST);

            activeShape.Condition = 2;
            OnHitObjectActionHandler(activeShape.NetworkID, activeShape.ID, Programming.Model.Utilities.GetHitType(activeShape.ObjectType, INSERT_DIRECTION.UNKNOWN), OBJECT_TYPE.CIRCLE, activeShape.Condition);
        }

        /// <summary>
        /// Changes the coil to CT_SET through the undo/redo path and stores Condition 1, then
        /// refreshes the same way.
        /// </summary>
        public void OnCoilSet(long networkID, long objID)
        {
            if (GraphicCanvasData.GetCoilType(networkID, objID) == COIL_TYPE.CT_SET)
            {
                return;
            }

            GraphicCanvasData.ChangeCoilTypeUseUndoRedo(networkID, objID, COIL_TYPE.CT_SET);

            activeShape.Condition = 1;
            OnHitObjectActionHandler(activeShape.NetworkID, activeShape.ID, Programming.Model.Utilities.GetHitType(activeShape.ObjectType, INSERT_DIRECTION.UNKNOWN), OBJECT_TYPE.CIRCLE, activeShape.Condition);
        }
        #endregion

        #region Contact related menu options
        /// <summary>
        /// Contact options follow the coil pattern, but refresh with OBJECT_TYPE.NO. The condition
        /// codes here run from 0 to 5 in the order ST_OPEN, ST_CLOSE, ST_ASCEND, ST_DESCEND,
        /// ST_ASCEND_NOT and ST_DESCEND_NOT.
        /// </summary>
        public void OnContactNormalOpened(long networkID, long objID)
        {
            if (GraphicCanvasData.GetContactType(networkID, objID) == CONTACT_TYPE.ST_OPEN)
            {
                return;
            }

            GraphicCanvasData.ChangeContactTypeUseUndoRedo(networkID, objID, CONTACT_TYPE.ST_OPEN);

            activeShape.Condition = 0;
            OnHitObjectActionHandler(activeShape.NetworkID, activeShape.ID, Programming.Model.Utilities.GetHitType(activeShape.ObjectType, INSERT_DIRECTION.UNKNOWN), OBJECT_TYPE.NO, activeShape.Condition);
        }

        /// <summary>
        /// Selecting the type the contact already has returns before any undo/redo entry is made;
        /// otherwise Condition becomes 1.
        /// </summary>
        public void OnContactNormalClosed(long networkID, long objID)
        {
            if (GraphicCanvasData.GetContactType(networkID, objID) == CONTACT_TYPE.ST_CLOSE)
            {
                return;
            }

            GraphicCanvasData.ChangeContactTypeUseUndoRedo(networkID, objID, CONTACT_TYPE.ST_CLOSE);

            activeShape.Condition = 1;
            OnHitObjectActionHandler(activeShape.NetworkID, activeShape.ID, Programming.Model.Utilities.GetHitType(activeShape.ObjectType, INSERT_DIRECTION.UNKNOWN), OBJECT_TYPE.NO, activeShape.Condition);
        }

        /// <summary>
        /// Switches to ST_ASCEND and stores Condition 2 before refreshing the active shape.
        /// </summary>
        public void OnContactPositiveTransitionSensing(long networkID, long objID)
        {
            if (GraphicCanvasData.GetContactType(networkID, objID) == CONTACT_TYPE.ST_ASCEND)
            {
                return;
            }

            GraphicCanvasData.ChangeContactTypeUseUndoRedo(networkID, objID, CONTACT_TYPE.ST_ASCEND);

            activeShape.Condition = 2;
            OnHitObjectActionHandler(activeShape.NetworkID, activeShape.ID, Programming.Model.Utilities.GetHitType(activeShape.ObjectType, INSERT_DIRECTION.UNKNOWN), OBJECT_TYPE.NO, activeShape.Condition);
        }

        /// <summary>
        /// Switches to ST_DESCEND and stores Condition 3 before refreshing the active shape.
        /// </summary>
        public void OnContactNegativeTransitionSensing(long networkID, long objID)
        {
            if (GraphicCanvasData.GetContactType(networkID, objID) == CONTACT_TYPE.ST_DESCEND)
            {
                return;
            }

            GraphicCanvasData.ChangeContactTypeUseUndoRedo(networkID, objID, CONTACT_TYPE.ST_DESCEND);

            activeShape.Condition = 3;
            OnHitObjectActionHandler(activeShape.NetworkID, activeShape.ID, Programming.Model.Utilities.GetHitType(activeShape.ObjectType, INSERT_DIRECTION.UNKNOWN), OBJECT_TYPE.NO, activeShape.Condition);
        }

        /// <summary>
        /// Switches to ST_ASCEND_NOT and stores Condition 4 before refreshing the active shape.
        /// </summary>
        public void OnContactInversePositiveTransitionSensing(long networkID, long objID)
        {
            if (GraphicCanvasData.GetContactType(networkID, objID) == CONTACT_TYPE.ST_ASCEND_NOT)
            {
                return;
            }

            GraphicCanvasData.ChangeContactTypeUseUndoRedo(networkID, objID, CONTACT_TYPE.ST_ASCEND_NOT);

            activeShape.Condition = 4;
            OnHitObjectActionHandler(activeShape.NetworkID, activeShape.ID, Programming.Model.Utilities.GetHitType(activeShape.ObjectType, INSERT_DIRECTION.UNKNOWN), OBJECT_TYPE.NO, activeShape.Condition);
        }

        /// <summary>
        /// Switches to ST_DESCEND_NOT and stores Condition 5, the last code in the contact
        /// sequence, before refreshing the active shape.
        /// </summary>
        public void OnContactInverseNegativeTransitionSensing(long networkID, long objID)
        {
            if (GraphicCanvasData.GetContactType(networkID, objID) == CONTACT_TYPE.ST_DESCEND_NOT)
            {
                return;
            }

            GraphicCanvasData.ChangeContactTypeUseUndoRedo(networkID, objID, CONTACT_TYPE.ST_DESCEND_NOT);

            activeShape.Condition = 5;
            OnHitObjectActionHandler(activeShape.NetworkID, activeShape.ID, Programming.Model.Utilities.GetHitType(activeShape.ObjectType, INSERT_DIRECTION.UNKNOWN), OBJECT_TYPE.NO, activeShape.Condition);
        }
        #endregion Contact related menu options
        #endregion Content menu right-click event
    }
}
