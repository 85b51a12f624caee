/*
 * Keeps the ladder canvas view in step with color changes, scrolling, focus placement, editor
 * recovery and the instruction wizard, and declares the events through which the canvas asks its
 * host for data or tells it about changes. The color handler recolors the networks held in
 * GraphicCanvasData, restores the user's network selection and raises a content-changed
 * notification only when something actually changed. Scroll redraw and focus refresh both work
 * from a display rectangle: networks that intersect it redraw their visible objects, and the focus
 * shape or line is resized around the element area that GraphicCanvasData reports. The wizard path
 * gathers instruction data through GetInstructionInfoEvent and then hands it on through
 * FindInstructionEvent. IsForceOverwriteMode is set only for the length of that call.
 */
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Library;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.Programming.LadderEditor.Interface;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.DranoVel.ErrorCodeDefinition;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using ColorPattern = PelreLin.DranoVel.Programming.Model.ColorPattern;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderCanvasVM : Canvas, IGraphicLangAddressUsages, IDisposable, IGraphicEventObject, ICommandRerouter, ICommonEdit,IFindReplace
    {
        /// <summary>
        /// Always returns true. The local result only decides whether OnContentChangedHandler runs.
        /// In the online modes, and in Unknown, only the active shape and default line strokes are
        /// reset. In any other mode every object type's network colors are refreshed, and then the
        /// focus, selection and vertical-line brushes are refreshed too.
        /// </summary>
        private bool LadderCanvasVM_ColorAllChangedHandler()
        {
            bool result = false;

            // Unknown is grouped with the online modes, so an undetermined mode skips the per-type
            // network recolor.
            if (OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINE ||
                OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINE_MONITOR ||
                OnlineMode == ProgrammingDef.ONLINE_MODE.OnlineMonitorEditing ||
                OnlineMode == ProgrammingDef.ONLINE_MODE.OnlineMonitorEditingForcinging ||
                OnlineMode == ProgrammingDef.ONLINE_MODE.Unknown)
            {
                // The current brush is compared with the palette color for Colors at RGB_NONE. The
                // stroke is written only when it differs, so result stays false when nothing
                // changed.
                if (!ColorPattern.IsSameColor(this.ActiveShape.Stroke as System.Windows.Media.SolidColorBrush, PelreLin.DranoVel.Programming.Utility.GraphicDefition.ColorPattern.Instance().Color(Colors, (int)PelreLin.DranoVel.Programming.Model.ColorPattern.ENUM_LD_COLOR.RGB_NONE)))
                {
                    this.ActiveShape.Stroke = ColorPattern.ToMediaColorBrush(PelreLin.DranoVel.Programming.Model.ColorPattern.ENUM_LD_COLOR.RGB_NONE);
                    this.ActiveDefaultLine.Stroke = ColorPattern.ToMediaColorBrush(PelreLin.DranoVel.Programming.Model.ColorPattern.ENUM_LD_COLOR.RGB_NONE);
                    result = true;
                }
            }
            else
            {
                // Each object type is refreshed in its own if. A false return from any one of them
                // sets result, and the remaining types are still refreshed.
                if (!GraphicCanvasData.RefreshNetworkColor(PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.BLOCK))
                {
                    result = true;
                }
                if (!GraphicCanvasData.RefreshNetworkColor(PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.CONTACT))
                {
                    result = true;
                }
                if (!GraphicCanvasData.RefreshNetworkColor(PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.COIL))
                {
                    result = true;
                }
                if (!GraphicCanvasData.RefreshNetworkColor(PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.BRANCH))
                {
                    result = true;
                }
                if (!GraphicCanvasData.RefreshNetworkColor(PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.BLOCK_FILTER))
                {
                    result = true;
                }

                if (!ColorPattern.IsSameColor(this.ActiveShape.Stroke as System.Windows.Media.SolidColorBrush, PelreLin.DranoVel.Programming.Utility.GraphicDefition.ColorPattern.Instance().Color(Colors, (int)PelreLin.DranoVel.Programming.Model.ColorPattern.ENUM_LD_COLOR.RGB_NONE)))
                {
                    this.ActiveShape.Stroke = ColorPattern.ToMediaColorBrush(PelreLin.DranoVel.Programming.Model.ColorPattern.ENUM_LD_COLOR.RGB_NONE);
                    this.ActiveDefaultLine.Stroke = ColorPattern.ToMediaColorBrush(PelreLin.DranoVel.Programming.Model.ColorPattern.ENUM_LD_COLOR.RGB_NONE);
                    result = true;
                }

                // The area-selection shape is checked by its Fill against RGB_SELECTION, not by
                // its stroke.
                if (!ColorPattern.IsSameColor(this.ActiveAreaSelectionShape.Fill as System.Windows.Media.SolidColorBrush, PelreLin.DranoVel.Programming.Utility.GraphicDefition.ColorPattern.Instance().Color(Colors, (int)PelreLin.DranoVel.Programming.Model.ColorPattern.ENUM_LD_COLOR.RGB_SELECTION)))
                {
                    this.ActiveAreaSelectionShape.Fill = ColorPattern.ToMediaColorBrush(PelreLin.DranoVel.Programming.Model.ColorPattern.ENUM_LD_COLOR.RGB_SELECTION);
                    result = true;
                }

                if (!GraphicCanvasData.RefreshNetworkColor(PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.INLINEVIEW))
                {
                    result = true;
                }

                // The vertical lines use the RGB_ASG_FALLING color, not RGB_NONE.
                if (!ColorPattern.IsSameColor(this.ActiveVerticalLines.Stroke as System.Windows.Media.SolidColorBrush, PelreLin.DranoVel.Programming.Utility.GraphicDefition.ColorPattern.Instance().Color(Colors, (int)PelreLin.DranoVel.Programming.Model.ColorPattern.ENUM_LD_COLOR.RGB_ASG_FALLING)))
                {
                    this.ActiveVerticalLines.Stroke = ColorPattern.ToMediaColorBrush(PelreLin.DranoVel.Programming.Model.ColorPattern.ENUM_LD_COLOR.RGB_ASG_FALLING);
                    result = true;
                }

                if (!GraphicCanvasData.RefreshNetworkColor(PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.OBJ_LINE))
                {
                    result = true;
                }                

            }

            // The selected networks are captured before the select-all/unselect-all pair. That
            // pair changes selection on every network, so reading the list afterwards would lose
            // the user's selection. The networks are then recolored by editability and reselected
            // by UUID.
            var olderSelectedNetworksList = GraphicCanvasData.GetSelectNetworks();
            GraphicCanvasData.SelectAllNetworks(true);
            GraphicCanvasData.UnSelectAllNetworks(true);
            GraphicCanvasData.ReloadNeworkColorByEditable();
            foreach (var NID in olderSelectedNetworksList)
            {
                GraphicCanvasData.SelectNetworkByUUID(NID.ID, true);
            }

            // The activeLine and activeDefaultLine fields are reset to RGB_NONE in every mode.
            // InvalidateVisual forces them to repaint with the new brush.
            this.activeLine.Stroke = PelreLin.DranoVel.Programming.Model.ColorPattern.ToMediaColorBrush(PelreLin.DranoVel.Programming.Model.ColorPattern.ENUM_LD_COLOR.RGB_NONE);
            activeLine.InvalidateVisual();

            this.activeDefaultLine.Stroke = PelreLin.DranoVel.Programming.Model.ColorPattern.ToMediaColorBrush(PelreLin.DranoVel.Programming.Model.ColorPattern.ENUM_LD_COLOR.RGB_NONE);
            activeDefaultLine.InvalidateVisual();

            // Only a detected brush or network-color change raises the content-changed handler.
            // The method returns true in either case.
            if (result)
            {
                OnContentChangedHandler();
            }
            return true;
        }


        #region CommunicationMonitor

        /// <summary>
        /// Raised in LadderCanvasVM_RecoveryNotifyEvent just before the active editor is removed
        /// from ForegroundItems. Its companion append event is raised after the new editor is
        /// inserted.
        /// </summary>
        public event RemoveCommForegroundItemsHandler OnRemoveCommForegroundItemsEvent;
        public int RemoveCommForegroundItemsEventCount
        {
            // GetInvocationList gives one entry per subscribed handler, so this returns 0 with no
            // subscribers, 2 with two. Every *Count property below follows the same pattern.
            get { return OnRemoveCommForegroundItemsEvent == null ? 0 : OnRemoveCommForegroundItemsEvent.GetInvocationList().Length; }
        }

        public event AppendCommForegroundItemsHandler OnAppendCommForegroundItemsEvent;
        public int AppendCommForegroundItemsEventCount
        {
            get { return OnAppendCommForegroundItemsEvent == null ? 0 : OnAppendCommForegroundItemsEvent.GetInvocationList().Length; }
        }

        #endregion
        #region ScollBar ScreenReDrawing mechanism

        /// <summary>
        /// Only networks whose bounds intersect displayArea are asked to refresh their objects. For
        /// example, a display area of (0,0,800,600) refreshes a network at (0,500,800,120) but not
        /// one at Y=700.
        /// </summary>
        public void RefreshVisibleObjects(Rect displayArea)
        {
            foreach (var network in GraphicCanvasData.networks)
            {
                // Every entry in networks must be a NetworkCanvasData, because the cast result is
                // used without a null check.
                NetworkCanvasData networkCanvasData = network as NetworkCanvasData;
                // A negative X, Y, Width or Height skips the network. WPF's Rect constructor
                // throws on a negative width or height, so this check also keeps the Rect below
                // valid.
                if (networkCanvasData.X < 0 ||
                    networkCanvasData.Y < 0 ||
                    networkCanvasData.Width < 0 ||
                    networkCanvasData.Height < 0)
                    continue;
                Rect networkRect = new Rect(networkCanvasData.X, networkCanvasData.Y, networkCanvasData.Width, networkCanvasData.Height);
                if (displayArea.IntersectsWith(networkRect))
                {
                    networkCanvasData.RefreshVisibleObjects(displayArea);
                }
            }
        }

        #endregion

        #region Focus Element Refresh mechanism
        /// <summary>
        /// Only the first visible focus element is updated, checked in the order shape, then line,
        /// then default line. The return is GetFocusElementArea's result, or false when no focus
        /// element is shown. SetActiveFocusArea runs even when the lookup returns false, using
        /// whatever the area holds at that point.
        /// </summary>
        public bool RefreshFocusElementsArea(Rect displayArea)
        {
            bool result = false;

            Rect area = default(Rect);

            if (IsShowActiveFocusShape())
            {
                // The shape focus passes HT_UNKNOWN as its hit type, while the two line focuses
                // below pass their own HitType.
                result = GraphicCanvasData.GetFocusElementArea(ActiveShape.NetworkID, ActiveShape.ID, ActiveShape.ObjectType, PelreLin.DranoVel.Programming.Utility.GraphicDefition.HIT_TYPE.HT_UNKNOWN, ref area);
                SetActiveFocusArea(ActiveShape, ActiveShape.ObjectType, PelreLin.DranoVel.Programming.Utility.GraphicDefition.HIT_TYPE.HT_UNKNOWN, area.X, area.Y, area.Width, area.Height);
            }
            else if (IsShowActiveFocusLine())
            {
                result = GraphicCanvasData.GetFocusElementArea(ActiveLine.NetworkID, ActiveLine.ID, ActiveLine.ObjectType, ActiveLine.HitType, ref area);
                SetActiveFocusArea(ActiveLine, ActiveLine.ObjectType, ActiveLine.HitType, area.X, area.Y, area.Width, area.Height); 
            }
            else if (IsShowActiveDefaultFocusLine())
            {
                result = GraphicCanvasData.GetFocusElementArea(ActiveDefaultLine.NetworkID, ActiveDefaultLine.ID, ActiveDefaultLine.ObjectType, ActiveDefaultLine.HitType, ref area);
                SetActiveFocusArea(ActiveDefaultLine, ActiveDefaultLine.ObjectType, ActiveDefaultLine.HitType, area.X, area.Y, area.Width, area.Height); 
            }

            return result;
        }

        /// <summary>
        /// For the listed widget-like types, the focus is inset by its Thickness on every side:
        /// area (100,40,60,60) with Thickness 2 becomes (102,42,56,56). For every other type, the
        /// focus is narrowed by one pixel at each side only when GetDirection maps hitType to a
        /// known insert direction: (100,40,60,20) becomes (101,40,58,20). Otherwise the focus keeps
        /// its earlier geometry.
        /// </summary>
        private void SetActiveFocusArea(ObjActiveShape activeFocus, PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE objType, PelreLin.DranoVel.Programming.Utility.GraphicDefition.HIT_TYPE hitType, double x, double y, double width, double height)
        {
            switch (objType)
            {
                case PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.SELF_ULTRASONIC:
                case PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.SELF_DIGITAL_FLUXIMETER:
                case PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.SELF_HEARTBEAT:
                case PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.INTEGER_DISPLAY:
                case PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.SWITCH_DI_SENSOR:
                case PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.SWITCH_DO_LAMP:
                case PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.SWITCH_DO_BUZZER:
                case PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.TIMER_CIRCLE:
                case PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.DIA_WIZARD:
                case PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.BIT_BUTTON:
                    activeFocus.X = x + activeFocus.Thickness;
                    activeFocus.Y = y + activeFocus.Thickness;
                    // Width and height lose twice the Thickness, one for each side.
                    activeFocus.Width = width - activeFocus.Thickness * 2;
                    activeFocus.Height = height - activeFocus.Thickness * 2;
                    break;
                default:
                    if (PelreLin.DranoVel.Programming.Model.Utilities.GetDirection(hitType, false) != PelreLin.DranoVel.Programming.Utility.GraphicDefition.INSERT_DIRECTION.UNKNOWN)
                    {
                        activeFocus.X = x + 1;
                        activeFocus.Y = y;
                        activeFocus.Width = width - 2;
                        activeFocus.Height = height;
                    }
                    break;
            }
        }
        #endregion

        #region Recovery Handling 
        /// <summary>
        /// Acts only on a RECOVERY notification while the host reports the document as active. With
        /// several subscribers, only the last handler's return value decides. The active editor is
        /// detached and replaced by a new ObjSymbolEditor(0), then rebound and put back at the
        /// front of ForegroundItems.
        /// </summary>
        private void LadderCanvasVM_RecoveryNotifyEvent(DEF_RECOVERY_TYPE type)
        {
            if (type == DEF_RECOVERY_TYPE.RECOVERY && IsDocumentActiveEvent != null && IsDocumentActiveEvent() == true)
            {
                // The old editor is hidden and unbound before the activeEditor field is replaced,
                // so its bindings are released while it is still referenced.
                HideActiveEditor();
                UnBindingActiveEditor();

                // The remove and append events bracket the change to ForegroundItems, so
                // subscribers handle the list before and after the editor swap.
                OnRemoveCommForegroundItemsEvent?.Invoke();
                ForegroundItems.Remove(ActiveEditor);

                activeEditor = new ObjSymbolEditor(0);

                // The new editor is bound and then hidden, so it is placed into ForegroundItems
                // already wired but not shown.
                BindingActiveEditor();
                HideActiveEditor();

                // Inserting at index 0 puts the editor first in ForegroundItems.
                ForegroundItems.Insert(0, ActiveEditor);

                OnAppendCommForegroundItemsEvent?.Invoke();
            }
        }
        #endregion

        #region Instruction Wizard

        /// <summary>
        /// Set to true by OnFindInstruction only when the active editor is a BLOCK_FILTER, and
        /// cleared once both wizard events have run. Handlers of those events can read it during
        /// that window.
        /// </summary>
        public bool IsForceOverwriteMode { get; set; }
        /// <summary>
        /// Arguments are the hit type, the instruction text, the instruction type, the instruction
        /// split into tokens, a target block ID and the target instruction name.
        /// </summary>
        public event Action<PelreLin.DranoVel.Programming.Utility.GraphicDefition.HIT_TYPE, string, INSTRUCTION_TYPE, string[], long, string> FindInstructionEvent;
        public int FindInstructionEventCount
        {
            get { return FindInstructionEvent == null ? 0 : FindInstructionEvent.GetInvocationList().Length; }
        }

        public event GetInstructionInfoHandler GetInstructionInfoEvent;
        public int GetInstructionInfoEventCount
        {
            get { return GetInstructionInfoEvent == null ? 0 : GetInstructionInfoEvent.GetInvocationList().Length; }
        }

        public event AddInstructionHandler AddInstructionEvent;
        public int AddInstructionEventCount
        {
            get { return AddInstructionEvent == null ? 0 : AddInstructionEvent.GetInvocationList().Length; }
        }
        /// <summary>
        /// Handles a click on the instruction wizard button. It is refused with a warning while
        /// DeviceInfoObject reports online, and a null DeviceInfoObject counts as offline. The
        /// sender must be an ObjInstructionWizard, because its ID selects the network block whose
        /// instruction text is split on spaces.
        /// </summary>
        public void OnFindInstruction(object sender, MouseButtonEventArgs e)
        {
            if (DeviceInfoObject != null && DeviceInfoObject.IsOnline)
            {
                var lm = UIFramework.UIFrameworkManager.LanguageManager;
                UIFramework.Modules.MessageBox.MessageBoxService.Show(lm.GetString("PRG_W_Online_Cannot_Invoke_InstructionWizard"), lm.GetString("BOP_Warning")
                                        , null, MessageBoxButton.OK, MessageBoxImage.Warning
                                        , UIFramework.Modules.MessageBox.ButtonType.Default);
                return;
            }
            var wizard = sender as ObjInstructionWizard;
            // Split(' ') keeps empty entries, so "X  Y" with two spaces yields three tokens, the
            // middle one empty.
            var block = GetNetworkBlockInstruction(wizard.ID).Split(' ');

            string idt = string.Empty;
            INSTRUCTION_TYPE type = INSTRUCTION_TYPE.UNDEFINE;
            BlockInfo blkInfo = null;
            bool isForced = false;
            string targetInstructionName = string.Empty;

            if (activeEditor.ObjectType == OBJECT_TYPE.BLOCK_FILTER)
            {
                IsForceOverwriteMode = true;
            }

            // The handler fills the locals by ref or out, and may replace the token array. With no
            // subscriber, the values passed on stay an empty string, UNDEFINE and the original
            // tokens.
            if (GetInstructionInfoEvent != null)
            {
                GetInstructionInfoEvent(ref idt, ref type, out blkInfo, ref isForced, ref targetInstructionName, ref block);
            }
            if (FindInstructionEvent != null)
            {
                // The wizard path always sends HT_UNKNOWN and a target block ID of 0.
                FindInstructionEvent(PelreLin.DranoVel.Programming.Utility.GraphicDefition.HIT_TYPE.HT_UNKNOWN, idt, type, block, 0, targetInstructionName); 
            }

            // Clears the flag so that it is set only for the length of this call.
            if (IsForceOverwriteMode)
            {
                IsForceOverwriteMode = false;
            }
        }

        /// <summary>
        /// Opens the wizard without the online check or GetInstructionInfoEvent. It sends an empty
        /// instruction, the BLOCK type and a null token array, so handlers must accept a null
        /// array.
        /// </summary>
        public void OnFindInstruction(PelreLin.DranoVel.Programming.Utility.GraphicDefition.HIT_TYPE hitType = PelreLin.DranoVel.Programming.Utility.GraphicDefition.HIT_TYPE.HT_UNKNOWN, long targetBlockID = 0)
        {
            FindInstructionEvent?.Invoke(hitType, string.Empty, INSTRUCTION_TYPE.BLOCK, null, targetBlockID, string.Empty);
        }

        /// <summary>
        /// For block, contact, coil and filter editors, places the wizard button as a square, with
        /// width equal to height, at x plus BORDER_SPACE and the same y. It is visible only when
        /// the OP_INSTRUCTION_WIZARD tool exists. For example, x=120 and height=20 give a 20×20
        /// button at X=120+BORDER_SPACE. Returns true whenever the button was positioned, even if
        /// it stays hidden. For any other editor type it hides the button and returns false.
        /// </summary>
        private bool UpdateActiveEditorInstructionWizard(long objID, double x, double y, double height, OBJECT_TYPE edtObjType)
        {
            bool result = false;
            if (edtObjType == OBJECT_TYPE.BLOCK_EDITOR ||
                edtObjType == OBJECT_TYPE.OBJ_CONTACT_EDITOR ||
                edtObjType == OBJECT_TYPE.OBJ_COIL_EDITOR ||
                edtObjType == OBJECT_TYPE.BLOCK_FILTER)
            {
                ActiveEditorInstructionWizard.ID = objID;
                ActiveEditorInstructionWizard.Height = height;
                ActiveEditorInstructionWizard.Width = height;
                ActiveEditorInstructionWizard.X = x + PelreLin.DranoVel.Programming.Model.BlockSize.BORDER_SPACE;
                ActiveEditorInstructionWizard.Y = y;
                ActiveEditorInstructionWizard.Visibility = OnIsToolExisted(LDToolPattern.OP_INSTRUCTION_WIZARD) == true ? Visibility.Visible : Visibility.Hidden;
                result = true;
            }
            else
            {
                ActiveEditorInstructionWizard.Visibility = Visibility.Hidden;
            }
            // Repaints in both branches, so a hide or move shows at once.
            ActiveEditorInstructionWizard.InvalidateVisual();

            return result;
        }

        #endregion

        /// <summary>
        /// Every click, single or multiple, gives the canvas keyboard focus first. The sender must
        /// implement IObject.
        /// </summary>
        private void FocusCanvasHandler(object sender, MouseButtonEventArgs e)
        {
            Keyboard.Focus(this);

            // Double and later clicks stop here, after focus has been set.
            if (e.ClickCount != 1)
                return;

            PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE objType = (sender as PelreLin.DranoVel.Programming.Utility.GraphicDefition.IObject).ObjectType;
            switch (objType)
            {
                case PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.SWITCH_DO_LAMP:
                case PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.DIA_WIZARD:
                case PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.SWITCH_DO_BUZZER:
                case PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.TIMER_CIRCLE:
                    // The position is taken relative to the canvas. ActiveShape, not the sender,
                    // supplies the network and object IDs, so ActiveShape must already be the
                    // clicked object.
                    System.Windows.Point position = e.GetPosition(this);
                    // Lamp, wizard, buzzer and timer objects test for a BLOCK_FILTER text area.
                    // When the click hits it, editing moves to that block editor.
                    if (GraphicCanvasData.TryTriggerTextArea(ActiveShape.NetworkID, ActiveShape.ID, PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.BLOCK_FILTER, position))
                    {
                        GraphicCanvasData.MoveToBlockEditor(ActiveShape.NetworkID, ActiveShape.ID, PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.BLOCK_FILTER);
                    }
                    break;
                // Bit buttons use the HORIZONTAL_BLOCKEXTENSIONFILTER text area instead. Other
                // object types only get the keyboard focus.
                case PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.BIT_BUTTON:
                    System.Windows.Point position2 = e.GetPosition(this);
                    if (GraphicCanvasData.TryTriggerTextArea(ActiveShape.NetworkID, ActiveShape.ID, PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.HORIZONTAL_BLOCKEXTENSIONFILTER, position2))
                    {
                        GraphicCanvasData.MoveToBlockEditor(ActiveShape.NetworkID, ActiveShape.ID, PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE.HORIZONTAL_BLOCKEXTENSIONFILTER);
                    }
                    break;
            }
        }
        /// <summary>
        /// Passes isHandle through to OnCancelKeyinInstructionEvent, and does nothing when no
        /// handler is subscribed.
        /// </summary>
        public void CancelKeyinInstruction(bool isHandle)
        {
            OnCancelKeyinInstructionEvent?.Invoke(isHandle);
        }
        #region Monitor Part
        /// <summary>
        /// Device lists keyed by string, as GraphicCanvasData.VisibleDeviceList returns them.
        /// </summary>
        public Dictionary<string, List<IObject>> MonitorDeviceList
        {
            get
            {
                return GraphicCanvasData.VisibleDeviceList;
            }
        }
        #endregion
        #region Event
        public PelreLin.DranoVel.Programming.LadderEditor.ProjectEventObject ProjectEventObject { get; set; }
        
        /// <summary>
        /// OnFindInstruction reads IsOnline from this to block the wizard while online.
        /// </summary>
        public DeviceInfoObject DeviceInfoObject { get; set; }
        #endregion

        /// <summary>
        /// Queried by recovery handling. With no subscriber, recovery does nothing.
        /// </summary>
        public event Func<bool> IsDocumentActiveEvent;
        public int IsDocumentActiveCount
        {
            get { return IsDocumentActiveEvent == null ? 0 : IsDocumentActiveEvent.GetInvocationList().Length; }
        }
        
        /// <summary>
        /// Takes a name and returns a name from the host. The Func events in this block give the
        /// canvas answers it cannot work out itself.
        /// </summary>
        public event Func<string, string> GetVaildNameWithoutDuplicate;
        public int GetVaildNameWithoutDuplicateCount
        {
            get { return GetVaildNameWithoutDuplicate == null ? 0 : GetVaildNameWithoutDuplicate.GetInvocationList().Length; }
        }
        public event Func<string, bool> IsValidObjectName;
        public int IsValidObjectNameEventCount
        {
            get { return IsValidObjectName == null ? 0 : IsValidObjectName.GetInvocationList().Length; }
        }
        public event IsPouMemberHandler OnIsPouMemberEvent;
        public int IsPouMemberEventCount
        {
            get { return OnIsPouMemberEvent == null ? 0 : OnIsPouMemberEvent.GetInvocationList().Length; }
        }

        public event UpdateToolButtonsEnableStateBaseOnNetworkEditingHandler OnUpdateToolButtonsEnableStateBaseOnNetworkEditingEvent;
        public int UpdateToolButtonsEnableStateBaseOnNetworkEditingEventCount
        {
            get { return OnUpdateToolButtonsEnableStateBaseOnNetworkEditingEvent == null ? 0 : OnUpdateToolButtonsEnableStateBaseOnNetworkEditingEvent.GetInvocationList().Length; }
        }

        public event UpdateToolButtonsEnableStateHandler OnUpdateToolButtonsEnableStateEvent;
        public int UpdateToolButtonsEnableStateEventCount
        {
            get { return OnUpdateToolButtonsEnableStateEvent == null ? 0 : OnUpdateToolButtonsEnableStateEvent.GetInvocationList().Length; }
        }
        

        public event CanvasEditingNotificationHandler OnCanvasEditingNotificationEvent;
        public int CanvasEditingNotificationEventCount
        {
            get { return OnCanvasEditingNotificationEvent == null ? 0 : OnCanvasEditingNotificationEvent.GetInvocationList().Length; }
        }

        public event GetProgrammingEditModeHandler OnGetProgrammingEditModeEvent;
        public int GetProgrammingEditModeEventCount
        {
            get { return OnGetProgrammingEditModeEvent == null ? 0 : OnGetProgrammingEditModeEvent.GetInvocationList().Length; }
        }

        public event Action OnActivateDocumentEvent;
        public int ActivateDocumentEventCount
        {
            get { return OnActivateDocumentEvent == null ? 0 : OnActivateDocumentEvent.GetInvocationList().Length; }
        }

        public event Action<string> OnGoToVariableTableEvent;
        public int GoToVariableTableEventCount
        {
            get { return OnGoToVariableTableEvent == null ? 0 : OnGoToVariableTableEvent.GetInvocationList().Length; }
        }

        /// <summary>
        /// Paired with OnGoToVariableTableEvent, with the same string argument and a bool answer.
        /// </summary>
        public event Func<string, bool> CanGoToVariableTableEvent;
        public int CanGoToVariableTableEventCount
        {
            get { return CanGoToVariableTableEvent == null ? 0 : CanGoToVariableTableEvent.GetInvocationList().Length; }
        }

        public event Action<string> OnFindAllReferenceEvent;
        public int OnFindAllReferenceEventCount
        {
            get { return OnFindAllReferenceEvent == null ? 0 : OnFindAllReferenceEvent.GetInvocationList().Length; }
        }

        /// <summary>
        /// Paired with OnFindAllReferenceEvent in the same way.
        /// </summary>
        public event Func<string, bool> CanFindAllReferenceEvent;
        public int CanFindAllReferenceEventCount
        {
            get { return CanFindAllReferenceEvent == null ? 0 : CanFindAllReferenceEvent.GetInvocationList().Length; }
        }

        public event ZoomChangedHandler OnZoomChangedEvent;
        public int ZoomChangedCount
        {
            get { return OnZoomChangedEvent == null ? 0 : OnZoomChangedEvent.GetInvocationList().Length; }
        }

        public event IsDebugContinueRunEnabledHandler OnIsDebugContinueRunEnabledEvent;
        public int IsDebugContinueRunEnabledEventCount
        {
            get { return OnIsDebugContinueRunEnabledEvent == null ? 0 : OnIsDebugContinueRunEnabledEvent.GetInvocationList().Length; }
        }
        public event ContentChangedHandler OnContentChangedEvent;
        public int ContentChangedCount
        {
            get { return OnContentChangedEvent == null ? 0 : OnContentChangedEvent.GetInvocationList().Length; }
        }

        /// <summary>
        /// Carries a relative vertical offset for the host's scroll view.
        /// </summary>
        public event Action<double> OnScrollToRelativeVerticalOffsetEvent;
        public int ScrollToRelativeVerticalOffsetCount
        {
            get { return OnScrollToRelativeVerticalOffsetEvent == null ? 0 : OnScrollToRelativeVerticalOffsetEvent.GetInvocationList().Length; }
        }

        public event GetViewportHorizontalInfoHandler OnGetViewportHorizontalInfoEvent;
        public int IsOnGetViewportHorizontalInfoEventCount
        {
            get { return OnGetViewportHorizontalInfoEvent == null ? 0 : OnGetViewportHorizontalInfoEvent.GetInvocationList().Length; }
        }

        public event IgnoreUIChangedNotificationHandler OnIgnoreUIChangedNotificationEvent;
        public int IgnoreUIChangedNotificationEventCount
        {
            get { return OnIgnoreUIChangedNotificationEvent == null ? 0 : OnIgnoreUIChangedNotificationEvent.GetInvocationList().Length; }
        }

        public event UpdateNetworkHeadStateHandler OnUpdateNetworkHeadStateEvent;
        public int UpdateNetworkHeadStateCount
        {
            get { return OnUpdateNetworkHeadStateEvent == null ? 0 : OnUpdateNetworkHeadStateEvent.GetInvocationList().Length; }
        }

        public event UpdateNetworkHandler OnUpdateNetworkEvent;
        public int UpdateNetworkCount
        {
            get { return OnUpdateNetworkEvent == null ? 0 : OnUpdateNetworkEvent.GetInvocationList().Length; }
        }

        public event UpdateInlineViewCoordinateHandler OnUpdateInlineViewCoordinateEvent;
        public int UpdateInlineViewCoordinateEventCount
        {
            get { return OnUpdateInlineViewCoordinateEvent == null ? 0 : OnUpdateInlineViewCoordinateEvent.GetInvocationList().Length; }
        }

        public event UpdateCommBackgroundItemsHandler OnUpdateCommBackgroundItemsEvent;
        public int UpdateCommBackgroundItemsCount
        {
            get { return OnUpdateCommBackgroundItemsEvent == null ? 0 : OnUpdateCommBackgroundItemsEvent.GetInvocationList().Length; }
        }

        public event DeleteNetworkContentHandler OnDeleteNetworkContentEvent;
        public int DeleteNetworkContentEventCount
        {
            get { return OnDeleteNetworkContentEvent == null ? 0 : OnDeleteNetworkContentEvent.GetInvocationList().Length; }
        }

        public event UpdateNetworksHandler OnUpdateNetworksEvent;
    } 
}
