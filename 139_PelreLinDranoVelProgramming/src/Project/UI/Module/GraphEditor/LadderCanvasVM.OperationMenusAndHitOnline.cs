/*
 * Builds the context-menu entries for the ladder canvas view model: cut, copy, paste and delete, a
 * bookmark submenu, find-reference and watch entries for a symbol, and the menu shown when an
 * online value is hit. Paste is offered in variants (right, bottom, advanced), and whether each is
 * enabled comes from reading the clipboard's XML, searching it for coil, API, jump or inline
 * blocks, and comparing the result with the current focus shape or area selection in the current
 * network. Most builders append to a collection passed in by the caller, skipping the append when
 * it is null, so the order of their Add calls is the menu order. The online-hit handler instead
 * clears and refills the operationsContextMenu field.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Printing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.LadderEditor.Interface;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Mvvm;
using Caliburn.Micro;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using GraphicDefition = PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DIAStudio.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderCanvasVM : Canvas, IGraphicLangAddressUsages, IDisposable, IGraphicEventObject, ICommandRerouter, ICommonEdit, IFindReplace
    {
        #region Private Method

        /// <summary>
        /// Adds one find-reference entry, and only for a non-empty symbol. isEnable sets the
        /// entry's initial enabled state, while CanFindAllReferenceExecute is passed as the
        /// command's can-execute predicate.
        /// </summary>
        private void AppendFindAllReferenceOperationMenu(ObservableCollection<ICommandModel> operationsMenu, string symbolName, bool isEnable = true)
        {

            string varName;
            if (!string.IsNullOrEmpty(symbolName))
            {
                // The search uses only the root of the symbol path: "Motor.Speed[2]" splits on '.'
                // and '[' into "Motor", "Speed", "2]", so varName is "Motor".
                varName = symbolName.Split('.', '[').FirstOrDefault();
                var findReferenceCmd = DelegateCommandFactory.Create(() => FindAllReferenceExecute(varName), () => CanFindAllReferenceExecute(varName));
                var findReferenceCommand = new CommandViewModel((string)"FindAllReference", findReferenceCmd, null)
                {
                    Key = "PRG_FindReference",
                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_CrossReference.ico")),
                    IsEnabled = isEnable
                };
                // With a null collection the command is still built but then discarded.
                operationsMenu?.Add(findReferenceCommand);
            }
        }
        /// <summary>
        /// Adds three watch entries for a non-empty symbol, each with its own execute and
        /// can-execute pair, all sharing one isEnable value. Unlike find-reference, every entry
        /// receives the full symbol path, members and indexes included.
        /// </summary>
        private void AppendAddVarToMonitorTableOperationMenu(ObservableCollection<ICommandModel> operationsMenu, string symbolName, bool isEnable = true)
        {
            if (!string.IsNullOrEmpty(symbolName))
            {
                var addVarToMonitorTableCmd = DelegateCommandFactory.Create(() => AddVarToMonitorTableExecute(symbolName), () => CanAddVarToMonitorTableExecute(symbolName));
                var addVarToMonitorTableCommand = new CommandViewModel((string)"Add To Monitor Table", addVarToMonitorTableCmd, null)
                {
                    Key = "PRG_AddWatchToMonitorTable",
                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Commission/Monitor/CMS_MonitorTable.ico")),
                    IsEnabled = isEnable
                };

                var addVarToDataTracerCmd = DelegateCommandFactory.Create(() => AddVarToDataTracerExecute(symbolName), () => CanAddVarToDataTracerExecute(symbolName));
                var addVarToDataTracerCommand = new CommandViewModel((string)"Add To Data Tracer", addVarToDataTracerCmd, null)
                {
                    Key = "PRG_AddWatchToOscilloscopse",
                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Commission/CMS_Osciliscope.ico")),
                    IsEnabled = isEnable
                };

                // The data logger entry uses the same icon file as the data tracer entry.
                var addVarToDataLoggerCmd = DelegateCommandFactory.Create(() => AddVarToDataLoggerExecute(symbolName), () => CanAddVarToDataLoggerExecute(symbolName));
                var addVarToDataLoggerCommand = new CommandViewModel((string)"Add To Data Logger", addVarToDataLoggerCmd, null)
                {
                    Key = "PRG_AddWatchToDataLogger",
                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Commission/CMS_Osciliscope.ico")),
                    IsEnabled = isEnable
                };

                // Menu order is monitor table, data tracer, data logger.
                operationsMenu?.Add(addVarToMonitorTableCommand);
                operationsMenu?.Add(addVarToDataTracerCommand);
                operationsMenu?.Add(addVarToDataLoggerCommand);
            }
        }
        /// <summary>
        /// Cut, copy and delete are shared command view models looked up by type in the command
        /// manager. Paste is chosen by the branch below, and delete is always appended last.
        /// </summary>
        private void AppendBasicOperationMenu(ObservableCollection<ICommandModel> operationsMenu)
        {
            var clipboardType       = GetClipboardType();
            // The special case is a clipboard holding a block, or a clipboard holding a network
            // while an area selection is shown.
            var isSpecialSituation  = clipboardType == ClipboardType.Block || (clipboardType == ClipboardType.Network && IsShowActiveAreaSelection());
            // The command manager is resolved through the Caliburn.Micro IoC container on every
            // call.
            var commandManager      =  Caliburn.Micro.IoC.Get<ICommandManager>();

            var cutCmd               = DelegateCommandFactory.Create(() => Cut());
            var cutCommandVM         = commandManager.GetCommand(typeof(CutCommand));
            operationsMenu?.Add(cutCommandVM);

            var copyCmd              = DelegateCommandFactory.Create(() => Copy());
            var copyCommandVM        = commandManager.GetCommand(typeof(CopyCommand));
            operationsMenu?.Add(copyCommandVM);


            // This branch is checked before the clipboard type. Whenever a focus line is shown, or
            // neither the active shape nor the area selection is visible, plain paste is offered
            // even if the clipboard holds a block. Network continuous paste is added unless
            // OnIsTransitionHandler returns true.
            if (IsShowActiveDefaultFocusLine()  ||
                IsShowActiveFocusLine()         ||
                (ActiveShape.Visibility == System.Windows.Visibility.Hidden && ActiveAreaSelectionShape.Visibility == System.Windows.Visibility.Hidden))
            {
                var pasteCmd         = DelegateCommandFactory.Create(() => Paste());
                var pasteCommandVM   = commandManager.GetCommand(typeof(PasteCommand));
                operationsMenu?.Add(pasteCommandVM);
                if (!OnIsTransitionHandler())
                {
                    operationsMenu?.Add(this.GetNetworkContinuousPasteCommandVM());
                }
            }
            else if (isSpecialSituation)
            {
                if (clipboardType == ClipboardType.Block)
                {
                    AppendAdvPasteOperationMenu(operationsMenu);
                }
                else if (clipboardType == ClipboardType.Network)
                {
                    var pasteRightCmd          = DelegateCommandFactory.Create(() => PasteBlockToRight());
                    var pasteRightCommand      = new CommandViewModel("PasteRight", pasteRightCmd, null)
                    {
                        Key = "BOP_Paste_Right",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Paste_Right.ico")),
                        IsEnabled = CanPasteRight()
                    };
                    var pasteBottomCmd          = DelegateCommandFactory.Create(() => PasteBlockToBottom());
                    var pasteBottomCommand      = new CommandViewModel("PasteBottom", pasteBottomCmd, null)
                    {
                        Key = "BOP_Paste_Bottom",
                        Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Paste_Bottom.ico")),
                        IsEnabled = CanPasteDown()
                    };

                    operationsMenu?.Add(pasteRightCommand);
                    operationsMenu?.Add(pasteBottomCommand);
                }
            }
            else  if(clipboardType == ClipboardType.Block)
            {
                AppendAdvPasteOperationMenu(operationsMenu);
            }
            else
            {
                // Any other clipboard type, including a network with no area selection shown, gets
                // plain paste.
                var pasteCmd             = DelegateCommandFactory.Create(() => Paste());
                var pasteCommandVM       = commandManager.GetCommand(typeof(PasteCommand));
                operationsMenu?.Add(pasteCommandVM);
            }


            var deleteCmd               = DelegateCommandFactory.Create(() => Delete());
            var deleteCommandVM         = commandManager.GetCommand(typeof(DeleteCommand));
            operationsMenu?.Add(deleteCommandVM);
        }
        /// <summary>
        /// Checks the fragment and all of its descendants. A coil, API or jump element is enough on
        /// its own. A block whose TypeName equals the configured inline alias counts only when the
        /// canvas allows out-link blocks. Example: a fragment with one aliased block and
        /// IsOutLinkBlockHandler returning false gives false.
        /// </summary>
        private Boolean IsOutlinkBlockExisted(XElement element)
        {
            var coilList            = element.DescendantsAndSelf(PLCopenXMLTag.Coil);
            var apiList             = element.DescendantsAndSelf(PLCopenXMLTag.API);
            var jumpList            = element.DescendantsAndSelf(PLCopenXMLTag.Jump);
            var inLinkBlockList     = element.DescendantsAndSelf(PLCopenXMLTag.Block)
                                             .Where(e => e.Attribute(PLCopenXMLTag.TypeName) != null && e.Attribute(PLCopenXMLTag.TypeName).Value == ProgrammingSettingOption.Instance().InlineBlockAlias);

            var graphicType         = GraphicDefition.OBJECT_TYPE.OutLinkBlock;
            var isAllowInlink       = GraphicCanvasData.IsOutLinkBlockHandler(graphicType);

            if (coilList.Any() || apiList.Any() || jumpList.Any() || (inLinkBlockList.Any() & isAllowInlink))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A network-type object over a non-empty current network is refused at once. Otherwise the
        /// clipboard stream is parsed and compared with the paste target, which is the focus shape
        /// or the last block of the area selection. Any exception while reading or parsing clears
        /// the system clipboard, and the method then returns false.
        /// </summary>
        private Boolean CanPasteRight()
        {
            var networkObj            = GraphicCanvasData.FindNetworkByUUID(GraphicCanvasData.CurrentNetworkID) as NetworkCanvasData;
            if (this.objType != null && !networkObj.IsEmptyContent() && this.objType.Contains("NETWORK")) {
                return false;
            }
            var clpImgObj = TryGetClipboardDataObject(1);
            if (clpImgObj != null) {
                try {
                    // Only data stored under the Global clipboard format name as a stream is
                    // inspected. Any other content falls through to false.
                    if (clpImgObj.GetData(ClipboardType.Global.ToString()) is System.IO.Stream stream) {
                        XElement element = XElement.Load(stream as System.IO.Stream);
                        bool isOutlinkBlockExisted = IsOutlinkBlockExisted(element);
                        bool isTargetExitOutlinkBlock = false;
                        bool isRightSideBlockExited = false;
                        if (IsShowActiveFocusShape()) {
                            isTargetExitOutlinkBlock = IsOutLinkBlock(ActiveShape.ObjectType);
                            var activeBlock = networkObj.FindBlockByUUID(ActiveShape.ID) as ObjectBase;
                            isRightSideBlockExited = CheckIsOutlinkBlockExistedOnTargetRightSide(networkObj, activeBlock);
                        }
                        else if (IsShowActiveAreaSelection()) {
                            var selectionBlock = GetCurrentAreaSelection();
                            isTargetExitOutlinkBlock = GraphicCanvasData.IsOutlinkBlockExisted(selectionBlock);
                            var lastBlock = selectionBlock.LastOrDefault();
                            isRightSideBlockExited = CheckIsOutlinkBlockExistedOnTargetRightSide(networkObj, lastBlock);
                        }
                        // && binds tighter than ||, so this reads (A && B) || (C && D && E).
                        // Example: clipboard with an out-link, target without one, and nothing on
                        // its right gives true. Any target that is itself an out-link gives false.
                        // When neither focus nor selection is shown, both target flags stay false,
                        // so the result is true.
                        if (!isOutlinkBlockExisted && !isTargetExitOutlinkBlock || (isOutlinkBlockExisted && !isTargetExitOutlinkBlock && !isRightSideBlockExited)) {
                            return true;
                        }
                    }
                }
                catch (Exception) {
                    // A failed read clears the entire system clipboard, not just the format being
                    // read.
                    System.Windows.Clipboard.Clear();
                }
            }
            return false;
        }
        /// <summary>
        /// Network-type objects are refused whatever the network holds. A clipboard containing an
        /// out-link block gives false. Otherwise the result is true only when a focus shape is
        /// shown and that shape is itself an out-link block.
        /// </summary>
        private Boolean CanPasteLeft()
        {
            if (this.objType != null && this.objType.Contains("NETWORK")) {
                return false;
            }
            var clpImgObj = TryGetClipboardDataObject(1);
            if (clpImgObj != null) {
                try {
                    if (clpImgObj.GetData(ClipboardType.Global.ToString()) is System.IO.Stream stream) {
                        XElement element = XElement.Load(stream as System.IO.Stream);
                        bool isOutlinkBlockExisted = IsOutlinkBlockExisted(element);
                        var   hitType       = GraphicDefition.HIT_TYPE.HT_NONE;
                        var   objectId      = ActiveShape.ID;
                        FindCurrentBlockInfo(ref objectId, ref hitType);
                        if (isOutlinkBlockExisted) {
                            return false;
                        }
                        else if (IsShowActiveFocusShape() && IsOutLinkBlock(ActiveShape.ObjectType)) {
                            return true;
                        }
                        return false;
                    }
                }
                catch (Exception) {
                    System.Windows.Clipboard.Clear();
                }
            }
            return false;
        }
        /// <summary>
        /// The network-type refusal applies only when no area selection is shown. A clipboard
        /// without out-link blocks enables paste down. One with them defers to IsAllowPasteDown. A
        /// missing clipboard object, or one without the Global stream, leaves the result false.
        /// </summary>
        private Boolean CanPasteDown()
        {
            Boolean isEnable = false;
            if (this.objType != null && !IsShowActiveAreaSelection() && this.objType.Contains("NETWORK")) {
                return isEnable;
            }
            var clpImgObj = TryGetClipboardDataObject(1);
            if (clpImgObj != null) {
                try {
                    if (clpImgObj.GetData(ClipboardType.Global.ToString()) is System.IO.Stream stream) {
                        XElement element = XElement.Load(stream as System.IO.Stream);
                        bool isOutlinkBlockExisted = IsOutlinkBlockExisted(element);
                        if (isOutlinkBlockExisted) {
                            if (IsAllowPasteDown(isOutlinkBlockExisted)) {
                                isEnable = true;
                            }
                            else {
                                isEnable = false;
                            }
                        }
                        else {
                            isEnable = true;
                        }
                    }
                }
                catch (Exception) {
                    System.Windows.Clipboard.Clear();
                }
            }
            return isEnable;
        }
        /// <summary>
        /// Returns false whenever the source has no out-link. With an area selection, the current
        /// network decides whether an out-link exists for the selection in the PARENT direction.
        /// </summary>
        private Boolean IsAllowPasteDown(Boolean isSrcOutlink = true)
        {
            if (isSrcOutlink) {
                if (IsShowActiveAreaSelection()) {

                    var networkObj = (GraphicCanvasData.FindNetworkByUUID(GraphicCanvasData.CurrentNetworkID) as NetworkCanvasData);
                    var list = this.GetCurrentAreaSelection();
                    if (networkObj.IsOutlinkBlockExisted(list, GraphicDefition.INSERT_DIRECTION.PARENT)) {
                        return true;
                    }
                    return false;
                }
                else if (IsShowActiveFocusShape()) {
                    if (IsOutLinkBlock(ActiveShape.ObjectType))
                        return true;
                    var networkObj = GraphicCanvasData.FindNetworkByUUID(this.ActiveShape.NetworkID) as NetworkCanvasData;
                    if (networkObj != null && networkObj.IsBlockInCloseBranch(ActiveShape.ID)) {
                        return false;
                    }
                    return true;
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// Groups four bookmark commands from the command manager under a single "Bookmark" parent
        /// entry.
        /// </summary>
        private void AppendBookmarkMenu(ObservableCollection<ICommandModel> operationsMenu)
        {
            var commandMan                  = Caliburn.Micro.IoC.Get<ICommandManager>();
            CommandViewModel bookmarkToggle = commandMan.GetCommand(typeof(BookmarkToggleCommand));
            CommandViewModel gotoPrevBm     = commandMan.GetCommand(typeof(BookmarkPreviousInDocCommand));
            CommandViewModel gotoNextBm     = commandMan.GetCommand(typeof(BookmarkNextInDocCommand));
            CommandViewModel clearBm        = commandMan.GetCommand(typeof(BookmarksClearAllInDocCommand));
            commandMan.GetCommand(typeof(BookmarkEnableCommand));

            // Submenu order is toggle, previous, next, clear all.
            var bmCommandVMList = new List<ICommandModel> { bookmarkToggle, gotoPrevBm, gotoNextBm, clearBm };
            ICommandModel bmCommandVM = new CommandViewModel("Bookmark", bmCommandVMList)
            {
                Key     = "BOP_Bookmark",
                Glyph   = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Tab.ico")),
            };

            operationsMenu?.Add(bmCommandVM);
        }
        #endregion

        #region Public Method



        #region ILdCanvasRedirection
        /// <summary>
        /// The sender is either a shape wrapping a rendering object or the online object itself.
        /// The display size is reset to its data type's default and then picks the menu. WORD gets
        /// force-lock and trigger entries. DWORD and LWORD get state on and off entries for
        /// counters and timers, then either boolean force and trigger entries or a display-format
        /// entry. Any other size leaves the menu empty.
        /// </summary>
        public void OnHitOnlineActionHandler(object sender, EventArgs e)
        {
            // Clears the previous hit's entries before rebuilding.
            operationsContextMenu?.Clear();
            var obj = sender as ShapeOnlineObjBase;

            var renderObj = obj == null ? sender as ObjOnlineObjBase : obj.RenderingObj as ObjOnlineObjBase;
            // Any display size the object already had is overwritten by the default for its data
            // type before the switch reads it.
            renderObj.DispSize = PelreLin.DranoVel.Programming.Model.TypePattern.GetDefaultDisplaySize(renderObj?.DataType);
            switch (renderObj.DispSize)
            {
                case DisplayBit.WORD:
                    #region Numeric
                    // The force-lock entry needs both the Setting tool and approval of the
                    // address. With no subscriber, the ?? false treats the address as not
                    // forceable.
                    if (OnIsToolExisted(LDToolPattern.Setting))
                    {
                        if (OnCanAddressBeForceOnAndOffEvent?.Invoke(renderObj.Address) ?? false)
                        {
                            operationsContextMenu.Add(this.GetForceLockSettingContextMenu(sender, false));
                        }
                    }
                    // A triggerable address gets two entries, one to enable the trigger and one to
                    // show it.
                    if (OnCanAddressBeTriggerEvent?.Invoke(renderObj.Address) ?? false)
                    {
                        operationsContextMenu.Add(this.GetTriggerContextMenu(renderObj, TRIGGER_SETTING.ENABLE_TRIGGER));
                        operationsContextMenu.Add(this.GetTriggerContextMenu(renderObj, TRIGGER_SETTING.SHOW_TRIGGER));
                    }
                    #endregion
                    break;
                case DisplayBit.DWORD:
                case DisplayBit.LWORD:
                    #region BitOperation
                    var bitObj = renderObj as ObjOnlineValue;
                    if (bitObj.IsShowForceEnumValue)
                    {
                        return; //目前在boolean被強制成enum時候，僅保留強制與驗證，也不能有font、displayformat等的變動功能
                    }
                    // Counters and timers are recognised either by comparing the data type's
                    // string form or by the address validating as a counter through the event.
                    if (bitObj.DataType?.ToString() == TypePattern.typeCounter.ToString() || bitObj.DataType?.ToString() == TypePattern.typeTimer.ToString() ||
                        (OnIsValidDataTypeAddressEvent?.Invoke(TypePattern.typeCounter, bitObj?.Address) ?? false))
                    {
                        // Both lambdas pass the original sender, not the rendering object, along
                        // with the new boolean state.
                        var stateOnCmd = DelegateCommandFactory.Create(() => OnBooleanStateChangedEvent?.Invoke(sender, true));
                        var stateOnCommand = new CommandViewModel((string)"StateOn", stateOnCmd, null)
                        {
                            Key = "PRG_SET_ON",
                            IsEnabled = true,
                            Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico")),
                            KeyGesture = new KeyGesture(Key.None ,ModifierKeys.None, (string)"               Alt++")
                        };
                        var stateOffCmd = DelegateCommandFactory.Create(() => OnBooleanStateChangedEvent?.Invoke(sender, false));
                        var stateOffCommand = new CommandViewModel((string)"StateOff", stateOffCmd, null)
                        {
                            Key = "PRG_SET_OFF",
                            IsEnabled = true,
                            Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico")),
                            KeyGesture = new KeyGesture(Key.None, ModifierKeys.None, (string)"               Alt+-")
                        };
                        operationsContextMenu.Add(stateOnCommand);
                        operationsContextMenu.Add(stateOffCommand);
                    }

                    // The menu was just cleared, so this separator appears only after the state on
                    // and off entries.
                    if (operationsContextMenu.Count > 0)
                    {
                        var spratorCommandVM = new CommandViewModel()
                        {
                            IsSeparator = true,
                        };
                        operationsContextMenu.Add(spratorCommandVM);
                    }

                    // Boolean is matched by string against the DIAStudio type pattern. Booleans
                    // get the same force-lock and trigger checks as WORD, and every other type
                    // gets only the display-format entry built from the sender.
                    if ((bitObj.DataType != null && bitObj.DataType.ToString() == PelreLin.DIAStudio.Tag.Type.TypePattern.typeBoolean.ToString())) {
                        if (OnIsToolExisted(LDToolPattern.Setting)) {
                            if (OnCanAddressBeForceOnAndOffEvent?.Invoke(bitObj.Address) ?? false) {
                                operationsContextMenu.Add(this.GetForceLockSettingContextMenu(sender, false));
                            }
                        }

                        if (OnCanAddressBeTriggerEvent?.Invoke(bitObj.Address) ?? false) {
                            operationsContextMenu.Add(this.GetTriggerContextMenu(bitObj, TRIGGER_SETTING.ENABLE_TRIGGER));
                            operationsContextMenu.Add(this.GetTriggerContextMenu(bitObj, TRIGGER_SETTING.SHOW_TRIGGER));
                        }
                    }
                    else {
                        operationsContextMenu.Add(this.GetDisplayFormatContextMenu(sender));
                    }
                    break;
                    #endregion
            }

        }
        #endregion

        #endregion
    }
}
