/*
 * Drives the floating editing aids of a ladder-diagram canvas and routes editing actions to the
 * canvas data and to subscribed events. UpdateActiveEditorContent fills and positions the active
 * text editor over a block's edit area, then queues focus and an editing notification on the WPF
 * dispatcher. Hits on the active shape, line or area selection become OnHitObjectActionHandler
 * calls with a hit type and object type. The network helpers create networks through
 * GraphicCanvasData, and most lookups search only the network at
 * GraphicCanvasData.CurrentNetworkIndex. The shared state is GraphicCanvasData together with the
 * ActiveEditor, ActiveShape, ActiveLine and area-selection controls.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using System.Media;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Option;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using System.Runtime.InteropServices;
using PelreLin.DranoVel.Programming.Library;
using Caliburn.Micro;
using System.Diagnostics.Eventing;
using PelreLin.DranoVel.Programming.LadderEditor.Interface;
using PelreLin.DranoVel.Programming.TextEditor.View;
using PelreLin.DIAStudio.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderCanvasVM : Canvas, IGraphicLangAddressUsages, IDisposable, 
        IGraphicEventObject, ICommandRerouter, ICommonEdit, IFindReplace
    {
        #region .: Event :.

        /// <summary>
        /// Fills the editor only in monitor mode, in read mode when the canvas is not read-only, or
        /// when a symbol editor was opened from the error handler. In every case it then queues
        /// focus twice and the editing notification. maxTextWidth of 0 means the edit area's own
        /// width is kept.
        /// </summary>
        private void UpdateActiveEditorContent(ObjCommonEditor activeEditor, long networkID, NetworkCanvasData.ActiveEditorParameter parameter
            , double maxTextWidth = 0, double YOffset = 0)
        {
            // The canvas takes keyboard focus and any area selection is hidden before the editor
            // is shown.
            Keyboard.Focus(this);
            HideActiveAreaSelection();

            if (OnlineMode == ProgrammingDef.ONLINE_MODE.MODE_MONITOR ||
                ((OnlineMode == ProgrammingDef.ONLINE_MODE.READ) && !IsReadOnlyMode()))
            {
                // When called on the UI thread, the synchronous Invoke below runs at once, so this
                // queued focus runs only after the editor properties have been assigned.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    new Action(() => FocusOnActiveEditor(activeEditor)));

                // Stored on the shared field before the editor is filled, so later handlers can
                // tell whether this edit was started by the user.
                isUserTrigger = parameter.IsUserTrigger;

                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                    new Action(() =>
                {
                    // The editor is tied to its network and block by ID, which later lookups use,
                    // such as FindNetworkIndexByID in FocusOnActiveEditor.
                    activeEditor.NetworkID = networkID;
                    activeEditor.ID = parameter.ObjID;
                    activeEditor.ObjectType = parameter.ObjType;
                    // Text, EditValue and OriginalText all start from the same parameter text.
                    activeEditor.Text = parameter.Text;
                    activeEditor.EditValue = parameter.Text;
                    activeEditor.OriginalText = parameter.Text;
                    activeEditor.ReferenceName = parameter.ReferenceName;
                    // The edit area width wins when it is larger or when no maximum is given. For
                    // example, area 150 and max 120 gives 150. Area 80 and max 120 gives 120 plus
                    // two borders, two paddings and one scrollbar width.
                    activeEditor.Width = parameter.EdtArea.Width > maxTextWidth || maxTextWidth == 0 ? 
                        parameter.EdtArea.Width : maxTextWidth + BlockSize.BORDER_SPACE * 2 
                        + BlockSize.PADDING_SPACE * 2 + BlockSize.SCROLLBAR_WIDTH; 
                    activeEditor.X = parameter.EdtArea.X;
                    activeEditor.IsSynToObj = false;
                    activeEditor.IsUserHit = parameter.IsUserHit;
                    activeEditor.SecondaryCmtAddress = parameter.SecondaryCmtAddress;

                    // Only symbol editors carry the variable-or-address flag, and other editors
                    // skip it.
                    if (activeEditor as ObjSymbolEditor != null)
                        (activeEditor as ObjSymbolEditor).IsVarOrAddr = parameter.IsVarOrAddrInSymbolEditor;

                    // The editor is 1.3 times the area height and is moved up by half the extra,
                    // so it stays centred on the area before YOffset is added. For example, area Y
                    // 100 and height 20 give height 26 and Y 97 plus YOffset.
                    activeEditor.Height = parameter.EdtArea.Height * 1.3;
                    activeEditor.Y = parameter.EdtArea.Y - (activeEditor.Height 
                        - parameter.EdtArea.Height) / 2 + YOffset;

                    activeEditor.VerticalContentAlignment = parameter.TextVAlignment;
                    activeEditor.HorizontalContentAlignment = parameter.TextHAlignment;

                    activeEditor.AcceptVarTypeList = parameter.AcceptVarTypeList;
                    activeEditor.AcceptAddressList = parameter.AcceptAddressList;
                    activeEditor.Visibility = Visibility.Visible;
                    
                    // The instruction wizard is placed against the editor's right edge (X +
                    // Width), with the same top and height.
                    UpdateActiveEditorInstructionWizard(activeEditor.ID, 
                        activeEditor.X + activeEditor.Width, 
                        activeEditor.Y, activeEditor.Height, activeEditor.ObjectType);
                    
                }));
            }
            else if (activeEditor is ObjSymbolEditor && (activeEditor as ObjSymbolEditor).GotoSource == HandlerSource.ERROR_HANDLER)
            {
                // This fills the editor the same way as the branch above, but leaves
                // SecondaryCmtAddress and the symbol editor's IsVarOrAddr flag unchanged.
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    new Action(() => FocusOnActiveEditor(activeEditor)));

                isUserTrigger = parameter.IsUserTrigger;

                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal,
                    new Action(() =>
                    {
                        activeEditor.NetworkID = networkID;
                        activeEditor.ID = parameter.ObjID;
                        activeEditor.ObjectType = parameter.ObjType;
                        activeEditor.Text = parameter.Text;
                        activeEditor.EditValue = parameter.Text;
                        activeEditor.OriginalText = parameter.Text;
                        activeEditor.ReferenceName = parameter.ReferenceName;
                        activeEditor.Width = parameter.EdtArea.Width > maxTextWidth || maxTextWidth == 0 ? 
                            parameter.EdtArea.Width : maxTextWidth + BlockSize.BORDER_SPACE * 2 
                            + BlockSize.PADDING_SPACE * 2 + BlockSize.SCROLLBAR_WIDTH; 
                        activeEditor.X = parameter.EdtArea.X;
                        activeEditor.IsSynToObj = false;
                        activeEditor.IsUserHit = parameter.IsUserHit;

                        activeEditor.Height = parameter.EdtArea.Height * 1.3;
                        activeEditor.Y = parameter.EdtArea.Y - (activeEditor.Height 
                            - parameter.EdtArea.Height) / 2 + YOffset;

                        activeEditor.VerticalContentAlignment = parameter.TextVAlignment;
                        activeEditor.HorizontalContentAlignment = parameter.TextHAlignment;

                        activeEditor.AcceptVarTypeList = parameter.AcceptVarTypeList;
                        activeEditor.AcceptAddressList = parameter.AcceptAddressList;
                        activeEditor.Visibility = Visibility.Visible;

                        UpdateActiveEditorInstructionWizard(activeEditor.ID, 
                            activeEditor.X + activeEditor.Width, activeEditor.Y, 
                            activeEditor.Height, activeEditor.ObjectType);
                        
                    }));
            }

            // Focus is queued whichever branch ran, including when neither filled the editor, so
            // the editor keeps whatever content it had.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new Action(() => FocusOnActiveEditor(activeEditor)));

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                new Action(() =>
                {
                    // Queued rather than raised directly, so subscribers run after the editor
                    // content assigned above is in place.
                    if (OnCanvasEditingNotificationEvent != null)
                        OnCanvasEditingNotificationEvent();
                }));

            // Background priority runs after pending Normal, render and loaded work, so this last
            // focus request runs after the notification handlers and layout.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background,
                new Action(() => FocusOnActiveEditor(activeEditor)));
        }

        /// <summary>
        /// Public entry point that refocuses the current editor only while it is visible. The focus
        /// is queued rather than applied at once.
        /// </summary>
        public void FocusOnActiveEditor()
        {
            if (ActiveEditor.Visibility == Visibility.Visible)
            {
                Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal,
                    new Action(() => FocusOnActiveEditor(this.activeEditor)));
            }
        }

        private void FocusOnActiveEditor(object sender)
        {
            // The sender must be the editor control itself. It is cast to IActiveEditor,
            // UIElement, IObject and IBoundary without checks, so any other sender throws.
            IActiveEditor editorSender = sender as IActiveEditor;
            (sender as UIElement).Focus();
            
            (sender as IActiveEditor).SelectAll();
            (sender as DevExpress.Xpf.Editors.TextEdit)?.DoValidate();

            IObject objSender = sender as IObject;
            IBoundary boundarySender = sender as IBoundary;
            // For symbol editors and symbol comments, the network index is looked up from the
            // editor's network ID. The canvas then scrolls so the editor's bounds come into view.
            if (objSender.ObjectType == OBJECT_TYPE.SYMBOL_EDITOR || objSender.ObjectType == OBJECT_TYPE.SYMBOL_COMMENT)
            {
                int networkIndex = GraphicCanvasData.FindNetworkIndexByID(editorSender.NetworkID);
                OnScrollToNetworkHandler(networkIndex, boundarySender.X, boundarySender.Y, boundarySender.Width, boundarySender.Height);
            }
        }

        /// <summary>
        /// Does nothing while the layout calculator is still loading content. Otherwise it
        /// refreshes the canvas data and raises OnContentChangedEvent once.
        /// </summary>
        public void UpdateCanvas(bool isViewLoaded = false)
        {
            if (!GraphicLayoutCalculator().IsLoadingContent())
            {
                GraphicCanvasData.UpdateCanvas(true, isViewLoaded);

                if (OnContentChangedEvent != null)
                    OnContentChangedEvent();
            }
        }

        /// <summary>
        /// Appends 10000 empty networks one at a time, each through the undo/redo insert and a
        /// bookmark index refresh. Content-changed listeners are notified only once at the end.
        /// </summary>
        public void OnTestLadderBasicPerformance()
        {
            for (int i = 0; i < 10000; i++)
            {
                AddNetwork(INSERT_DIRECTION.INSERT_END);
            }
            
            if (OnContentChangedEvent != null)
                OnContentChangedEvent();
        }

        /// <summary>
        /// Adds 5000 networks, each followed by an open contact and an output coil with no address.
        /// Unlike the basic test, OnContentChangedEvent is not raised here.
        /// </summary>
        public void OnTestLadderAdvPerformance()
        {
            for (int i = 0; i < 5000; i++)
            {
                AddNetwork(INSERT_DIRECTION.INSERT_END);
                InsertSeriesSwitch(CONTACT_TYPE.ST_OPEN, "", HIT_TYPE.HT_NONE, 0);
                InsertCoil(COIL_TYPE.CT_OUT, "", HIT_TYPE.HT_NONE, false, 0);
            }
        }

        /// <summary>
        /// Looks up objID only in the network at CurrentNetworkIndex. The result stays empty when
        /// that network or block is missing, or when the block type has no case below.
        /// </summary>
        public string GetNetworkBlockInstruction(long objID, string[] ilCode = null)
        {
            string networkBlockInstruction = string.Empty;

            NetworkCanvasData currentNetworkData = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) 
                as NetworkCanvasData;
            if (currentNetworkData == null)
                return networkBlockInstruction;

            BlockCanvasData blockCanvasData = currentNetworkData.FindBlockByUUID(objID) as BlockCanvasData;
            if (blockCanvasData != null)
            {
                // Contact and the general FBD kinds append parameter values directly. The function
                // block adds a space and its instance name, the motion command adds a space, and
                // the compare operator maps its name through an event first.
                switch (blockCanvasData.ObjectType)
                {
                    case OBJECT_TYPE.CONTACT:
                    case OBJECT_TYPE.FBD_BLOCK_COIL:
                    case OBJECT_TYPE.FBD_BLOCK_ADDSUBCTRL:
                    case OBJECT_TYPE.FBD_BLOCK_FUN_GENERAL:
                    case OBJECT_TYPE.FBD_BLOCK_FUNBLOCK:
                    case OBJECT_TYPE.FBD_BLOCK_MATH_ARITHMETIC:
                        networkBlockInstruction = blockCanvasData.GetNetworkBlockInstruction();
                        // Only this group passes ilCode on to the parameter lookup.
                        string networkBlockParameterValues = blockCanvasData.GetNetworkBlockParameterValues(ilCode);
                        
                        networkBlockInstruction += networkBlockParameterValues;
                        break;
                    case OBJECT_TYPE.FBD_BLOCK_FUNCTION_BLOCK:
                        networkBlockInstruction = blockCanvasData.GetNetworkBlockInstruction();
                        string instanceName = blockCanvasData.GetNetworkBlockInstanceName();
                        string networkBlockInputParameterValues = blockCanvasData.GetNetworkBlockParameterValues();
                        
                        // With instruction I, instance name N and values V, the result is "I NV",
                        // with no space added between N and V.
                        networkBlockInstruction = networkBlockInstruction + " " + instanceName + networkBlockInputParameterValues;
                        break;
                    case OBJECT_TYPE.FBD_BLOCK_MOTION_COMMAND:
                        networkBlockInstruction = blockCanvasData.GetNetworkBlockInstruction();
                        string networkBlockValues = blockCanvasData.GetNetworkBlockParameterValues();

                        networkBlockInstruction = networkBlockInstruction + " " + networkBlockValues;
                        break;
                    case OBJECT_TYPE.FBD_COMPARE_OPERATOR:
                        string networkBlockCompareInstruction = blockCanvasData.GetNetworkBlockInstruction();
                        // With no subscriber this yields null. The += below then gives just the
                        // parameter values, because C# concatenation treats null as empty.
                        networkBlockInstruction = OnTryGetCompareInstructionByInstructionNameEvent?.Invoke(networkBlockCompareInstruction);
                        string networkBlockCompareParameterValues = blockCanvasData.GetNetworkBlockParameterValues();
                        networkBlockInstruction += networkBlockCompareParameterValues;
                        break;
                    default: break;
                }
            }

            return networkBlockInstruction;
        }

        public string OnTryGetCompareInstructionByInstructionNameHandler(string instructionName)
        {
            // Returns null when nothing is subscribed.
            return OnTryGetCompareInstructionByInstructionNameEvent?.Invoke(instructionName);
        }

        public void OnAddTransitionOutputHandler()
        {
            OnAddTransitionOutputEvent?.Invoke();
        }
        
        public void OnUpdateNetworkHeadStateHandler(long ID, long deletedObjID)
        {
            OnUpdateNetworkHeadStateEvent?.Invoke(ID, deletedObjID);
        }

        /// <summary>
        /// Checks the visible aids in a fixed order: editor, focus shape, focus line, then inline
        /// ST editor. The first visible one supplies the ID, and 0 means none is shown.
        /// </summary>
        public long OnGetCurrentObjectID()
        {
            long objID = 0;
            if (IsShowActiveEditor())
            {
                objID = ActiveEditor.ID;
            }
            else if (IsShowActiveFocusShape())
            {
                objID = ActiveShape.ID;
            }
            else if (IsShowActiveFocusLine())
            {
                objID = ActiveLine.ID;
            }
            else if (IsShowActiveInlineEditor())
            {
                // The inline view is cast to STView to reach its ID.
                objID = (InlineSTView as STView).ID;
            }

            return objID;
        }

        public INSERT_DIRECTION GetToolButtonInsertDirection(string CommandName)
        {
            // Stays UNKNOWN when no handler is subscribed to supply a direction for the command
            // name.
            INSERT_DIRECTION insertDirection = INSERT_DIRECTION.UNKNOWN;

            if (OnGetToolButtonInsertDirectionEvent != null)
            {
                insertDirection = OnGetToolButtonInsertDirectionEvent(CommandName);
            }
            return insertDirection;
        }

        /// <summary>
        /// A comments tooltip is turned into its display content and a string is used as is. For
        /// any other type the shape keeps its previous tooltip, and a failed lookup clears it.
        /// </summary>
        private void UpdateActiveShapeToolTip(long objID, ObjActiveShape activeShape)
        {
            object tooltip;
            if (TryGetActiveShapeToolTip(objID, out tooltip))
            {
                if (tooltip is ObjCommentsTooltip)
                    activeShape.ToolTip = (tooltip as ObjCommentsTooltip).GetToolTip();
                else if (tooltip is string)
                    activeShape.ToolTip = tooltip.ToString();
            }
            else
                activeShape.ToolTip = null;
        }

        private bool TryGetActiveShapeToolTip(long objID, out object tooltip)
        {
            bool ret = false;
            tooltip = null;
            // Only the network at CurrentNetworkIndex is searched, so blocks in other networks
            // report no tooltip.
            NetworkCanvasData networkData = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData;
            if (networkData != null)
                ret = networkData.TryGetActiveShapeToolTip(objID, out tooltip);

            return ret;
        }
        #endregion .: Event :.

        #region "Ladder Logic Programming"
        public NetworkCanvasData AddNetworkLast()
        {
            // Guid.Empty is passed to the model, which appends the new network at the end.
            return GraphicCanvasModel().AddNetwork(Guid.Empty);
        }

        /// <summary>
        /// A null current network means append at the end. Otherwise the new network is inserted
        /// relative to currNetwork with INSERT_END. The new network is returned, not the one passed
        /// in.
        /// </summary>
        public NetworkCanvasData AddNetworkUnderEx(NetworkCanvasData currNetwork)
        {
            if (currNetwork == null)
            {
                currNetwork = AddNetworkLast();
            }
            else
            {
                currNetwork = GraphicCanvasData.AddNetwork(currNetwork.ID, INSERT_DIRECTION.INSERT_END, Guid.Empty);
            }
            return currNetwork;
        }

        /// <summary>
        /// Same steps and result as AddNetworkUnderEx.
        /// </summary>
        public NetworkCanvasData AddNetworkUnder(NetworkCanvasData currNetwork)
        {
            if (currNetwork == null)
            {
                currNetwork = AddNetworkLast();
            }
            else
            {
                currNetwork = GraphicCanvasData.AddNetwork(currNetwork.ID, INSERT_DIRECTION.INSERT_END, Guid.Empty);
            }
            return currNetwork;
        }

        /// <summary>
        /// As AddNetworkUnderEx, but the new network goes above currNetwork when one is given.
        /// </summary>
        public NetworkCanvasData AddNetworkAboveEx(NetworkCanvasData currNetwork)
        {
            if (currNetwork == null) 
            {
                currNetwork = AddNetworkLast();
            }
            else
            {
                currNetwork = GraphicCanvasData.AddNetwork(currNetwork.ID, INSERT_DIRECTION.ABOVE, Guid.Empty);
            }
            return currNetwork;
        }

        /// <summary>
        /// Same steps and result as AddNetworkAboveEx.
        /// </summary>
        public NetworkCanvasData AddNetworkAbove(NetworkCanvasData currNetwork)
        {
            if (currNetwork == null)
            {
                currNetwork = AddNetworkLast();
            }
            else
            {
                currNetwork = GraphicCanvasData.AddNetwork(currNetwork.ID, INSERT_DIRECTION.ABOVE, Guid.Empty);
            }
            return currNetwork;
        }

        #endregion

        public void VisibilityChangedHandler(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Acts only when the new visibility value is false. A null value is checked first so
            // the bool cast cannot fail on null.
            if (e.NewValue != null && (bool)e.NewValue == false)
            {
                // An editor reached from the error handler has its source reset on hiding. The
                // instruction wizard is hidden with it, so neither lingers once the editor is
                // gone.
                if (ActiveEditor.GotoSource == HandlerSource.ERROR_HANDLER)
                {
                    ActiveEditor.GotoSource = HandlerSource.None;
                    if (ActiveEditorInstructionWizard.Visibility == Visibility.Visible)
                        ActiveEditorInstructionWizard.Visibility = Visibility.Hidden;
                }
            }
        }

        #region .: Private Method :.

        /// <summary>
        /// Creates a network with a fresh UUID and the canvas width, with IsLoad taken from
        /// isUserOperation. It is inserted through the undo/redo path so the insertion can be
        /// undone. Bookmark listeners then receive the bookmark-to-index map as it stands after the
        /// insert. Returns the new network's ID.
        /// </summary>
        private long AddNetwork(INSERT_DIRECTION flag, bool isFromPaste = false, bool isUserOperation = false)
        {
            NetworkCanvasData newNetwork = new NetworkCanvasData(Utilities.GetUUID(), GraphicCanvasData.GraphicalSize.Width, GraphicCanvasData)
            {
                IsLoad = isUserOperation
            };

            GraphicCanvasData.InsertNetworkUseUndoRedo(newNetwork, flag, false, false, isFromPaste);

            Dictionary<Guid, int> bookmarksIndexDict = GraphicCanvasData.GetBookmarksInfo();
            OnBookmarksUpdateSortIndexEvent?.Invoke(bookmarksIndexDict);
            return newNetwork.ID;
        }

        private void UpdateRemainingNetworks(GraphicProgCanvasData GraphicCanvasData, long networkID)
        {
            // The layout calculator re-lays out the networks starting from networkID. The new
            // total size and real boundary are then passed on to the size-change handler.
            Size newLadderSize = GraphicLayoutCalculator().UpdateRemainingNetworks(GraphicCanvasData, networkID);
            OnGraphicalSizeChangedHandler(newLadderSize, GraphicCanvasData.RealBoundary);
        }

        private void OnHitActiveShapeActionHandler(object sender, MouseButtonEventArgs e)
        {
            ObjActiveShape activeShape = sender as ObjActiveShape;
            // Read-only shapes get no focus and no hit action, but the active editors are hidden
            // in either case.
            if (!activeShape.IsReadOnly)
            {
                FocusCanvasHandler(sender, e);

                if (activeShape.ObjectType == OBJECT_TYPE.CONTACT)
                {
                    // Contacts also pass their contact type as an int, read from the canvas data.
                    // Every other object type passes 0.
                    int contactType = (int)GraphicCanvasData.GetContactType(activeShape.NetworkID, activeShape.ID);
                    OnHitObjectActionHandler(activeShape.NetworkID, activeShape.ID, Utilities.GetHitType(
                        activeShape.ObjectType, INSERT_DIRECTION.UNKNOWN), activeShape.ObjectType, contactType, "");
                }
                else
                {
                    OnHitObjectActionHandler(activeShape.NetworkID, activeShape.ID, Utilities.GetHitType(
                    activeShape.ObjectType, INSERT_DIRECTION.UNKNOWN), activeShape.ObjectType, 0, "");
                }
            }
            HideActiveEditors();
        }

        public void OnAreaSelectionUnSelectingHandler(object sender, EventArgs e)
        {
            HideActiveAreaSelection();
        }

        public void OnHitActiveAreaSelectionActionHandler()
        {
            // The public overload reuses the private handler with the area-selection shape and no
            // event args.
            OnHitActiveAreaSelectionActionHandler(ActiveAreaSelectionShape, null);
        }

        public bool IsActiveAreaSelectionHandler()
        {
            return ActiveAreaSelectionShape.Visibility == Visibility.Visible;
        }

        private void OnHitActiveAreaSelectionActionHandler(object sender, EventArgs e)
        {
            ObjActiveShape activeShape = sender as ObjActiveShape;
            // Area selections always use the fixed AREA_SELECTION hit and object types, whatever
            // the shape's own type.
            OnHitObjectActionHandler(activeShape.NetworkID, activeShape.ID, HIT_TYPE.AREA_SELECTION, OBJECT_TYPE.AREA_SELECTION, 0, "");
            HideActiveEditors();
        }

        private void OnHitActiveLineActionHandler(object sender, EventArgs e)
        {
            ObjActiveShape activeShape = sender as ObjActiveShape;
            // The hit type comes from the object type unless that gives HT_NONE. In that case the
            // line shape's own HitType is used.
            HIT_TYPE hitType = Utilities.GetHitType(activeShape.ObjectType, INSERT_DIRECTION.UNKNOWN) == HIT_TYPE.HT_NONE ? 
                activeShape.HitType : Utilities.GetHitType(activeShape.ObjectType, INSERT_DIRECTION.UNKNOWN);
            OnHitObjectActionHandler(activeShape.NetworkID, activeShape.ID, hitType, activeShape.ObjectType, 0, "");
            HideActiveEditors();
            // Unlike a shape hit, a line hit also clears any area selection.
            HideActiveAreaSelection();
        }

        private bool OnConnectVerticalLineHandler(object sender, long blockID, HIT_TYPE hitType)
        {
            ObjActiveShape activeShape = sender as ObjActiveShape;
            // The network is assumed to exist, since it is dereferenced without a null check.
            NetworkCanvasData networkData = GraphicCanvasData.FindNetworkByUUID(activeShape.NetworkID) as NetworkCanvasData;
            BlockCanvasData blockData = networkData.FindBlockByUUID(activeShape.ID) as BlockCanvasData;
            if (blockData != null)
            {
                // No dragging arrows are offered once the block already has outlink blocks, and
                // the result is false.
                if (networkData.CheckIfOutlinkBlocksExisted(blockData))
                    return false;
                    
                // Arrows from any earlier vertical-line drag are cleared before the allowed ones
                // for this block and hit type are shown. The return value reports whether any were
                // shown.
                networkData.HideAllDraggingRectByVerticalLine();
                return networkData.ShowAllowedDraggingArrowByVerticalLine(blockData, hitType);
            }

            return false;
        }

        public void OnUpdateVisibleDeviceListHandler()
        {
            OnUpdateVisibleDeviceListEvent?.Invoke();
        }

        private ICommandModel GetBookmarkContextMenu()
        {
            // The four bookmark commands are resolved from the IoC container's command manager and
            // grouped under one "Bookmark" submenu.
            ICommandManager commandManager = IoC.Get<ICommandManager>();
            var bookmarkToggle = commandManager.GetCommand(typeof(BookmarkToggleCommand));
            var bookmarkPreviousInDoc = commandManager.GetCommand(typeof(BookmarkPreviousInDocCommand));
            var bookmarkNextInDoc = commandManager.GetCommand(typeof(BookmarkNextInDocCommand));
            var bookmarksClearAllInDoc = commandManager.GetCommand(typeof(BookmarksClearAllInDocCommand));
            var commands = new List<ICommandModel> { bookmarkToggle, bookmarkPreviousInDoc, bookmarkNextInDoc, bookmarksClearAllInDoc };

            return new CommandViewModel("Bookmark", commands);
        }

        #endregion .: Private Method :.
    }
}
