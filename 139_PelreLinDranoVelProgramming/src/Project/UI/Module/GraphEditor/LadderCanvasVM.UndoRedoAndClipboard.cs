/*
 * Handles the ladder canvas's online value editor, help lookup, undo/redo and clipboard commands,
 * mostly by checking editor state and passing work to the graphic model, the manual utility or
 * subscribed events. When a value is clicked online, the single shared ActiveValueEditor is filled
 * with that object's data and placed to the left of the clicked area. TryGetActiveEditorLocation,
 * TryGetNetworkBodyArea and TryGetNetworkBody then shift it so it stays inside the owning network
 * body. Undo, Redo and Cut first check that no undoable action is running and that the canvas is
 * editable, and Cut and Copy record the copied kind in clipboardItem. Reading the clipboard is
 * retried once and its network-format XML stream is parsed to classify the content and to check it
 * for pulse APIs before a paste.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;

using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.LadderEditor.Interface;

using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Programming.Utility.Function;

using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.GraphicLangModel;

using PelreLin.DranoVel.Programming.UI.Utility.Device;

using PelreLin.DranoVel.Programming.UI.Utility.Option;


using PelreLin.DranoVel.Programming.UI.Utility.Resources;

using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using System.Xml.Linq;
using System.Windows.Controls;
using ResourcePath = PelreLin.DranoVel.Resources.ResourcePath;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderCanvasVM : Canvas, IGraphicLangAddressUsages, IDisposable, IGraphicEventObject, ICommandRerouter, ICommonEdit, IFindReplace
    {
        #region Online Mode Refresh Value Behavior
        /// <summary>
        /// Shows, or toggles, the online value editor for the object drawn in area. Every later
        /// step writes into the one ActiveValueEditor, so opening a new object replaces the
        /// previous one's contents.
        /// </summary>
        public void OnOnlineFoldingOutValueHandler(
            Rect area,
            long networkID,
            long objID,
            OBJECT_TYPE type,
            string tagName,
            string address,
            string value,
            PelreLin.DranoVel.Programming.Utility.Conversion.DisplayFormat defaultDispFormat,
            PelreLin.DranoVel.Programming.Utility.Conversion.DisplayBit defaultDispSize,
            PelreLin.DranoVel.Programming.Utility.Conversion.DisplayFormat dispFormat,
            PelreLin.DranoVel.Programming.Utility.Conversion.DisplayBit dispSize,
            PelreLin.DranoVel.Tag.Type.BaseType dataType,
            string lastEditValue,
            string referenceName)
        {
            // Nothing opens in LadderDiagram online mode, or when the POU is a function block and
            // the FB-instance event reports false. The second test applies only when both the
            // POU-type and the FB-instance events have subscribers.
            if ((OnlineMode == ProgrammingDef.ONLINE_MODE.LadderDiagram) ||
                (OnGetPOUTypeEvent != null && OnGetPOUTypeEvent?.Invoke() == PouType.FUNCTION_BLOCK && OnIsFBInstanceEvent != null && !OnIsFBInstanceEvent.Invoke()))
                return;

            if (!OnIsMonitorableAddressHandler(address))
                return;

            // Only one editor is shown at a time, so an open boolean editor is hidden first.
            if (ActiveBooleanEditor.Visibility == Visibility.Visible)
            {
                ActiveBooleanEditor.Visibility = Visibility.Hidden; //關閉Boolean編輯框
            }

            ObjValueSetting valueEditor = ActiveValueEditor;

            // Clicking the same area again toggles the editor. Rect.Equals compares X, Y, Width
            // and Height exactly. An open editor folds in, which ends the method at the Hidden
            // check. A folded editor folds out and continues, so it is refilled with fresh values.
            if (Rect.Equals(area, valueEditor.SettingArea))
            {
                if (valueEditor.Visibility == Visibility.Visible)
                {
                    valueEditor.FoldingInSetting();
                }
                else
                {
                    valueEditor.FoldingOutSetting();
                }

                if (valueEditor.Visibility == Visibility.Hidden)
                {
                    return;
                }
            }

            // The default placement sits directly left of the clicked area, aligned to its top.
            // For example, area.X = 300 gives X = 300 minus the editor width.
            Rect rect = new Rect(
                (area.X - BlockSize.ONLINE_VALUE_EDITOR.Width),
                (area.Y),
                BlockSize.ONLINE_VALUE_EDITOR.Width,
                BlockSize.ONLINE_VALUE_EDITOR.Height);

            // The returned flag is ignored. rect changes only when it sticks out past the network
            // body's right or bottom edge.
            TryGetActiveEditorLocation(networkID, ref rect);
            
            valueEditor.X = rect.X;
            valueEditor.Y = rect.Y;
            valueEditor.Width = rect.Width;
            valueEditor.Height = rect.Height;

            // SettingArea keeps the clicked area so the next call can detect a repeat click on the
            // same object.
            valueEditor.SettingArea.X = area.X;
            valueEditor.SettingArea.Y = area.Y;
            valueEditor.SettingArea.Width = area.Width;
            valueEditor.SettingArea.Height = area.Height;
            valueEditor.NetworkID = networkID;
            valueEditor.ID = objID;
            valueEditor.ObjectType = type;
            valueEditor.TagName = tagName;
            valueEditor.Address = address;
            valueEditor.ReferenceName = referenceName;

            //先執行SetValueContent，避免因為DispFormat、DispSize默認為0, 設置新值時, 會使判斷執行isForceSyncOnlineValue
            valueEditor.SetValueContent(value, lastEditValue);
            valueEditor.DefaultDispFormat = defaultDispFormat;
            valueEditor.DefaultDispSize = defaultDispSize;
            valueEditor.DispFormat = dispFormat;
            valueEditor.DispSize = dispSize;
            valueEditor.DataType = dataType;

            // The editor folds out only after every property is set, so it opens with this
            // object's data.
            valueEditor.FoldingOutSetting();

            // value must not be null here, because ToString is called on it.
            OnValueEditingEvent?.Invoke(valueEditor, value.ToString());

            //只有內容為UserKeyIn才會顯示編輯輸入框
            if (OnIsValidUserKeyinVarAddressHandler(address))
            {
                if (dataType.ToString() == PelreLin.DranoVel.Tag.Type.ElementaryDataType.STRING.ToString())//暫時不開放RealTime更新模式的String編輯框
                {
                    valueEditor.FoldingInSetting();
                }
            }
        }

        /// <summary>
        /// Folds the editor in only when it exists and is not already folded, so repeated calls do
        /// nothing.
        /// </summary>
        public void OnOnlineFoldingInValueHandler()
        {
            ObjValueSetting valueEditor = ActiveValueEditor;

            if ((valueEditor != null) && (!valueEditor.isFoldingIn))
            {
                valueEditor.FoldingInSetting();
            }
        }

        /// <summary>
        /// Moves edtArea left and up by the amount it overflows the network body, and returns true
        /// only if it moved. Example: body X=0, W=800 and editor X=700, W=200 give a right edge of
        /// 900, so X becomes 600. Body Y=0, H=400 and editor Y=350, H=40 give a bottom of 430, so Y
        /// becomes 320. Left and top edges are not checked, and an unknown network leaves edtArea
        /// unchanged and returns false.
        /// </summary>
        bool TryGetActiveEditorLocation(long networkID, ref Rect edtArea)
        {
            bool success = false;
            Rect networkArea = new Rect();
            if (TryGetNetworkBodyArea(networkID, out networkArea))
            {
                double networkR = networkArea.X + networkArea.Width;
                double networkB = networkArea.Y + networkArea.Height;

                double edtR = edtArea.X + edtArea.Width;
                double edtB = edtArea.Y + edtArea.Height * 2; // 反白編輯區的下緣還要包含下方的tooltip

                if (edtR > networkR)
                {
                    edtArea.X -= (edtR - networkR);
                    success = true;
                }
                if (edtB > networkB)
                {
                    edtArea.Y -= (edtB - networkB);
                    success = true;
                }
            }
            return success;
        }

        /// <summary>
        /// Copies the body's position and size into a Rect. When no body is found, it returns false
        /// and an empty Rect.
        /// </summary>
        bool TryGetNetworkBodyArea(long networkID, out Rect networkBodyArea)
        {
            networkBodyArea = new Rect();
            bool success = false;

            if (TryGetNetworkBody(networkID, out var networkBody))
            {
                networkBodyArea = new Rect(
                    networkBody.X,
                    networkBody.Y,
                    networkBody.Width,
                    networkBody.Height
                    );
                success = true;
            }
            return success;
        }

        /// <summary>
        /// Takes the first network whose ID matches. Only networks that are NetworkCanvasData are
        /// searched for background objects, and the first one typed NETWORK_BODY is taken. It
        /// returns false when the model, its network list, the network or the body object is
        /// missing.
        /// </summary>
        bool TryGetNetworkBody(long networkID, out ObjNetworkBody networkBody)
        {
            networkBody = null;
            bool success = false;
            var network = GraphicCanvasModel()?.networks?.FirstOrDefault(x => x.ID == networkID);

            if (network != null)
            {
                var networkBodyBase = (network as PelreLin.DranoVel.Programming.Model.NetworkCanvasData)?.BackgroundObjs(false).
                    FirstOrDefault(x => x?.ObjectType == OBJECT_TYPE.NETWORK_BODY);

                if (networkBodyBase != null)
                {
                    networkBody = networkBodyBase as ObjNetworkBody;
                    success = true;
                }
            }
            return success;
        }      

        /// <summary>
        /// Passes straight through to GraphicCanvasData with the same arguments.
        /// </summary>
        public bool SyncOnlineValueSettingToOnlineValueObj(long networkID, long objID, Rect objRect, string lastEditValue)
        {
            return GraphicCanvasData.SyncOnlineValueSettingToOnlineValueObj(networkID, objID, objRect, lastEditValue);
        }
        #endregion Online Mode Refresh Value Behavior

        #region Events
        #region GetEnumDefinedEvent
        /// <summary>
        /// Each enum helper in this group returns false when no subscriber is attached and then
        /// leaves its ref argument as passed in.
        /// </summary>
        public bool OnGetEnumDefinedHandler(string typeName, int enumValue, ref string enumType)
        {
            bool isDefined = false;

            if (OnGetEnumDefinedEvent != null)
            {
                isDefined = OnGetEnumDefinedEvent(typeName, enumValue, ref enumType);
            }

            return isDefined;
        }
        #endregion GetEnumDefinedEvent

        #region GetEnumValueEvent
        public bool OnGetEnumValueHandler(string typeName, string enumType, ref int enumValue)
        {
            bool isDefined = false;

            if (OnGetEnumValueEvent != null)
            {
                isDefined = OnGetEnumValueEvent(typeName, enumType, ref enumValue);
            }

            return isDefined;
        }
        #endregion GetEnumValueEvent

        #region IsEnumDefinedEvent
        public bool OnIsEnumDefinedHandler(string typeName, string enumType)
        {
            bool isDefined = false;

            if (OnIsEnumDefinedEvent != null)
            {
                isDefined = OnIsEnumDefinedEvent(typeName, enumType);
            }

            return isDefined;
        }
        #endregion IsEnumDefinedEvent

        #region PreCompileEvent
        /// <summary>
        /// Prepares the canvas for compiling. It cancels any open IntelliSense list and hides the
        /// instruction wizard. It then pushes the active editor's value into the model text, called
        /// with null sender and args. It always returns true.
        /// </summary>
        public bool PreCompileHandler()
        {
            if (OnIsIntelliSenseContentExistEvent?.Invoke() == true)
            {
                OnCancelIntelliSenseContentEvent?.Invoke();
            }
            ActiveEditorInstructionWizard.Visibility = Visibility.Hidden;

            OnSyncActiveEditorValueToTextHandler(null, null);

            return true;
        }
        #endregion PreCompileEvent

        #region GetPlcSyncStateEvent
        /// <summary>
        /// plcIsRun is reset to false first, so it is false whenever there is no subscriber or the
        /// subscriber fails.
        /// </summary>
        public bool OnTryGetPlcStatesHandler(out bool plcIsRun)
        {
            plcIsRun = false;
            return (OnTryGetPlcStatesEvent != null) && (OnTryGetPlcStatesEvent(out plcIsRun));
        }
        #endregion GetPlcSyncStateEvent

        #region GetApiInfoEvent
        public event Action<string> OnGraphicLangShowMarkDownHelpEvent;

        /// <summary>
        /// Reports how many handlers are subscribed to the markdown-help event, or 0 when none are.
        /// </summary>
        public int GraphicLangShowMarkDownHelpEventCount
        {
            get
            {
                if (OnGraphicLangShowMarkDownHelpEvent == null)
                    return 0;
                else
                    return OnGraphicLangShowMarkDownHelpEvent.GetInvocationList().Length;
            }
        }
        #endregion GetApiInfoEvent
        #endregion Events

        #region Implement ICommandRerouter Interface
        /// <summary>
        /// Maps each of the six undo, redo and clipboard command types to a new handler bound to
        /// this canvas. A new handler is created on every call, and any other command returns null.
        /// </summary>
        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            ICommandHandler handler = null;
            if (command is RedoCommand)
            {
                handler = new RedoCommandHandler(this);
            }
            else if (command is UndoCommand)
            {
                handler = new UndoCommandHandler(this);
            }
            else if (command is CutCommand)
            {
                handler = new CutCommandHandler(this);
            }
            else if (command is CopyCommand)
            {
                handler = new CopyCommandHandler(this);
            }
            else if (command is PasteCommand)
            {
                handler = new PasteCommandHandler(this);
            }
            else if (command is DeleteCommand)
            {
                handler = new DeleteCommandHandler(this);
            }
            return handler;
        }

        public bool IsRedoEnable()
        {
            return GraphicCanvasData.IsRedoEnable();
        }

        public bool IsUndoEnable()
        {
            return GraphicCanvasData.IsUndoEnable();
        }
        #endregion Implement ICommandRerouter Interface 

        #region Popup Help
        /// <summary>
        /// Chooses a manual page from the kind of the active shape. The product suffix comes from
        /// the device info and is null-propagated when that is missing. Each branch turns the shape
        /// into a topic key and falls back to the main page when a key comes back as string.Empty.
        /// A null key, which occurs when the lookup event has no subscriber, is not equal to
        /// string.Empty and is passed on to OpenManulByTopic.
        /// </summary>
        public void PopupHelp()
        {
            ObjActiveShape shape = ActiveShape;

            string prefix = ManualUtility.GetProductSuffix(DeviceInfoObject?.ProductType);
            // 使用者指令
            if ((shape.ObjectType == OBJECT_TYPE.OBJ_INSTRUCTION) && (shape.Visibility == Visibility.Visible))
            {
                string helpTopicFile = OnTryGetApiManualKeyByNameEvent?.Invoke(activeShape.ReferenceName);
                ManualUtility.OpenManulByTopic(ResourcePath.Manual, ResourcePath.InstructionManual, prefix, helpTopicFile, UIFrameworkManager.LanguageManager.CurrentCulture, true);
            }
            else if ((shape.ObjectType == OBJECT_TYPE.METHOD) && (shape.Visibility == Visibility.Visible))
            {
                string helpTopicFile = OnTryGetApiManualKeyByNameEvent?.Invoke(activeShape.ReferenceName);
                ManualUtility.OpenManulByTopic(ResourcePath.Manual, ResourcePath.InstructionManual, prefix, helpTopicFile, UIFrameworkManager.LanguageManager.CurrentCulture, true);
            }
            else if ((shape.ObjectType == OBJECT_TYPE.FUNCTION_BLOCK) || (shape.ObjectType == OBJECT_TYPE.FUNCTION))
            {
                if ((shape.Visibility == Visibility.Visible))
                {
                    string apiName = GraphicCanvasData.FindBlockNameByUUID(activeShape.NetworkID, activeShape.ID);
                    if (OnIsToolExisted(PelreLin.DranoVel.Programming.Utility.Pattern.LDToolPattern.VERSION_INFORMATION))
                    {
                        ShowMarkdownHelp(apiName);
                    }

                    if (OnTryGetSyvoNiaManualKeyByNameEvent != null)
                    {
                        string helpTopicFile = OnTryGetSyvoNiaManualKeyByNameEvent(apiName);

                        if (helpTopicFile != string.Empty)
                        {
                            ManualUtility.OpenManulByTopic(ResourcePath.Manual, ResourcePath.DfbUserManual, prefix, helpTopicFile, UIFrameworkManager.LanguageManager.CurrentCulture, true);
                        }
                        else
                        {
                            PopupHelpMainPage();
                        }
                    }
                }
                else
                {
                    PopupHelpMainPage();
                }

            }
            else if (ManualUtility.IsValidBasicInstruction(shape.ObjectType))
            {
                string apiName = GetCorrespondingBasicInstructionName(shape.ObjectType, shape.Condition);
                string helpTopicFile = OnTryGetApiManualKeyByNameEvent?.Invoke(apiName);

                if (helpTopicFile == string.Empty)
                {
                    PopupHelpMainPage();
                }
                else
                {
                    ManualUtility.OpenManulByTopic(ResourcePath.Manual, ResourcePath.InstructionManual, prefix, helpTopicFile, UIFrameworkManager.LanguageManager.CurrentCulture, true);
                }
            }
            else if ((shape.ObjectType == OBJECT_TYPE.NETWORK_JUMP) && (shape.Visibility == Visibility.Visible))
            {
                string helpTopicFile = "JMP.htm";
                ManualUtility.OpenManulByTopic(ResourcePath.Manual, ResourcePath.InstructionManual, prefix, helpTopicFile, UIFrameworkManager.LanguageManager.CurrentCulture, true);
            }
            else
            {
                PopupHelpMainPage();
            }
        }

        protected void ShowMarkdownHelp(string apiName)
        {
            OnGraphicLangShowMarkDownHelpEvent?.Invoke(apiName);
        }

        /// <summary>
        /// Maps an object type and its condition index to the basic instruction mnemonic. For
        /// example, CONTACT with condition 3 gives "LDF" and COIL with condition 2 gives "RST". Any
        /// other type, or a condition outside the listed values, gives string.Empty.
        /// </summary>
        public string GetCorrespondingBasicInstructionName(OBJECT_TYPE objType, int condition)
        {
            string basicInstructionName = string.Empty;

            switch (objType)
            {
                case OBJECT_TYPE.CONTACT:
                    if (condition == 0)
                        basicInstructionName = "LD";
                    else if (condition == 1)
                        basicInstructionName = "LDI";
                    else if (condition == 2)
                        basicInstructionName = "LDP";
                    else if (condition == 3)
                        basicInstructionName = "LDF";
                    else if (condition == 4)
                        basicInstructionName = "LDIP";
                    else if (condition == 5)
                        basicInstructionName = "LDIF";
                    break;
                case OBJECT_TYPE.COIL:
                    if (condition == 0)
                        basicInstructionName = "OUT";
                    else if (condition == 1)
                        basicInstructionName = "SET";
                    else if (condition == 2)
                        basicInstructionName = "RST";
                    break;
                case OBJECT_TYPE.NODE:
                    if (condition == 0)
                        basicInstructionName = "INV";
                    else if (condition == 1)
                        basicInstructionName = "NP";
                    else if (condition == 2)
                        basicInstructionName = "PN";
                    break;
                // FB_NODE shares "INV" with NODE for condition 0 but uses FB_-prefixed names for
                // conditions 1 and 2.
                case OBJECT_TYPE.FB_NODE:
                    if (condition == 0)
                        basicInstructionName = "INV";
                    else if (condition == 1)
                        basicInstructionName = "FB_NP";
                    else if (condition == 2)
                        basicInstructionName = "FB_PN";
                    break;
            }

            return basicInstructionName;
        }

        /// <summary>
        /// Fallback used when no topic key is found: opens the instruction manual with an empty
        /// topic name.
        /// </summary>
        private void PopupHelpMainPage()
        {
            string prefix = ManualUtility.GetProductSuffix(DeviceInfoObject?.ProductType);
            string helpTopicFile = String.Empty;
            ManualUtility.OpenManulByTopic(ResourcePath.Manual, ResourcePath.InstructionManual, prefix, helpTopicFile, UIFrameworkManager.LanguageManager.CurrentCulture, true);
        }

        #endregion

        #region Undo/Redo
        /// <summary>
        /// Redo is ignored in monitor, online-edit and ladder-diagram online modes and in read-only
        /// mode. The loading decorator is started first and stopped last, so it covers the model
        /// change and both refresh notifications.
        /// </summary>
        public void Redo()
        {
            // 如果當前還執行中，就放棄Redo跟Undo
            if (UndoableActionManager.ActionIsExecuting)
            {
                return;
            }

            if ((OnlineMode == ProgrammingDef.ONLINE_MODE.MODE_MONITOR) || (OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINEEDIT) || (OnlineMode == ProgrammingDef.ONLINE_MODE.LadderDiagram) || IsReadOnlyMode())
            {
                return;
            }

            UIFrameworkManager.LoadingDecoratorManager.Start(null, new LoadStateEventArgs(LoadState.SourceUpdated, "BOP_Loading"));
            HideActiveFocusShape();
            HideActiveFocusLines();
            GraphicCanvasModel().Redo();

            OnContentModifiedByOperationHandler();
            OnUpdateVisibleDeviceListHandler();
            UIFrameworkManager.LoadingDecoratorManager.Stop(null);
        }

        /// <summary>
        /// Mirrors Redo with the same guards and order, calling the model's Undo instead.
        /// </summary>
        public void Undo()
        {
            // 如果當前還執行中，就放棄Redo跟Undo
            if (UndoableActionManager.ActionIsExecuting)
            {
                return;
            }

            if ((OnlineMode == ProgrammingDef.ONLINE_MODE.MODE_MONITOR) || (OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINEEDIT) || (OnlineMode == ProgrammingDef.ONLINE_MODE.LadderDiagram) || IsReadOnlyMode())
            {
                return;
            }

            UIFrameworkManager.LoadingDecoratorManager.Start(null, new LoadStateEventArgs(LoadState.SourceUpdated, "BOP_Loading"));
            HideActiveFocusShape();
            HideActiveFocusLines();
            GraphicCanvasModel().Undo();

            OnContentModifiedByOperationHandler();
            OnUpdateVisibleDeviceListHandler();
            UIFrameworkManager.LoadingDecoratorManager.Stop(null);
        }
        #endregion Undo/Redo

        #region Cut/Copy/Paste/Delete
        /// <summary>
        /// Cut and Copy are disabled while a focus line is shown, Paste is always enabled, and
        /// Delete is allowed with a focus line only when the line was hit on its comment.
        /// </summary>
        public bool CanCut()
        {
            if (IsShowActiveFocusLine())
                return false;
            return true;
        }

        public bool CanCopy()
        {
            if (IsShowActiveFocusLine())
                return false;
            return true;
        }

        public bool CanPaste()
        {
            return true;
        }

        public bool CanDelete()
        {
            if (IsShowActiveFocusLine() && (ActiveLine.HitType != HIT_TYPE.HIT_COMMENT))
                return false;
            return true;
        }

        /// <summary>
        /// Cut adds two guards to Copy's: nothing happens when the canvas holds only the default
        /// network with empty content, or when it is in an online or read-only mode.
        /// </summary>
        public void Cut()
        {
            // 如果當前還執行中，就放棄剪下、複製、貼上跟刪除
            if (UndoableActionManager.ActionIsExecuting)
                return;

            if (IsOnlyHasDefaultNetworkWithEmptyContent())
                return;

            if ((OnlineMode == ProgrammingDef.ONLINE_MODE.MODE_MONITOR) || (OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINEEDIT) || (OnlineMode == ProgrammingDef.ONLINE_MODE.LadderDiagram) || IsReadOnlyMode())
                return;

            if (IsShowActiveAreaSelection())
            {
                // The selection is copied before the delete, so the clipboard receives the blocks
                // while they still exist.
                CopySelectAreaBlock(ActiveAreaSelectionShape.NetworkID);
                var selectedAreaBlocks = GetCurrentAreaSelection();
                var netObj = selectedAreaBlocks[0];

                var blocks = GraphicCanvasData.GetBlocks(selectedAreaBlocks);
                DeleteGroupBlock(blocks);
                HideActiveAreaSelection();
            }
            else
            {
                // Outside an area selection, the destination network's blocks and the temporary
                // clipboard text are cleared. clipboardItem is then set to the kind that was cut.
                // When a focus line is shown and the focus is not on a network alone, nothing is
                // cut, but the content-modified notification still fires.
                GetDestAreaSelectionNetwork().BlockObjs().Clear();
                clipboardTempData = string.Empty;

                if (IsFocusOnNetworkOnly())
                {
                    clipboardItem = ClipboardType.Network;
                    CutSelectedNetworks();
                    HideActiveFocusShape();
                    HideActiveFocusLines();
                }
                else if (!IsShowActiveFocusLine())
                {
                    if (IsOnActiveEditorMode())
                    {
                        clipboardItem = ClipboardType.Text;
                        CutSelectedEditorText();
                    }
                    else
                    {
                        clipboardItem = ClipboardType.Block;
                        CutSelectedBlock();
                    }
                }
            }

            OnContentModifiedByOperationHandler();
        }


        // 判斷是否有連續Block
        private bool IsMultiSelect()
        {
            // First() needs at least one selected network and throws when there is none.
            if (GraphicCanvasModel().FindSelectedNetworks().First().SelectedAreaBlocks.Count > 1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike Cut, Copy has no online-mode or read-only check and raises no content-modified
        /// notification. A copied area selection returns early and leaves clipboardItem as it was.
        /// Otherwise the network-only focus wins over editor text, and editor text wins over a
        /// block.
        /// </summary>
        public void Copy()
        {
            // 如果當前還執行中，就放棄剪下、複製、貼上跟刪除
            if (UndoableActionManager.ActionIsExecuting)
                return;

            if (IsShowActiveAreaSelection())
            {
                CopySelectAreaBlock(ActiveAreaSelectionShape.NetworkID);
                return;
            }

            GetDestAreaSelectionNetwork().BlockObjs().Clear();
            clipboardTempData = string.Empty;

            if (IsFocusOnNetworkOnly())
            {
                clipboardItem = ClipboardType.Network;
                CopySelectedNetworks();
            }
            else if (IsOnActiveEditorMode())
            {
                clipboardItem = ClipboardType.Text;
                CopySelectedEditorText();
            }
            else
            {
                clipboardItem = ClipboardType.Block;
                CopySelectedBlock();
            }
            return;
        }

        /// <summary>
        /// Reads the system clipboard and catches any exception, retrying recursively until retry
        /// reaches zero. The default of 1 allows two attempts with no delay between them, and null
        /// is returned when all attempts fail.
        /// </summary>
        private IDataObject TryGetClipboardDataObject(int retry = 1)
        {
            IDataObject target = null;
            try
            {
                target = Clipboard.GetDataObject();
            }
            catch (Exception)
            {
                if (retry > 0)
                    target = TryGetClipboardDataObject(--retry);
            }
            return target;
        }

        /// <summary>
        /// Network and block content are both stored under the Network format name and told apart
        /// by the XML Type attribute. Any other attribute value gives Unknown, and the absence of
        /// that format means Text.
        /// </summary>
        private ClipboardType  GetClipboardType()
        {
            // 取得剪貼簿裡面格式
            IDataObject target = TryGetClipboardDataObject(1);

            // clipboardItem keeps its previous value when the clipboard cannot be read or the
            // format's data is not a Stream. An exception while parsing, such as a missing Type
            // attribute, also keeps that value and clears the system clipboard.
            if (target != null)
            {
                // 如果鍵盤貼上  是當下剪貼簿 裡的格式
                try
                {
                    if (target.GetDataPresent(ClipboardType.Network.ToString()))
                    {
                        var temp = target?.GetData(ClipboardType.Network.ToString()) as Stream;
                        if (temp != null)
                        {
                            var data = XElement.Load(temp).Attribute(PelreLin.DranoVel.Programming.Utility.Xml.PLCopenXMLTag.Type).Value;
                            if (data == nameof(ClipboardType.Network))
                            {
                                clipboardItem = ClipboardType.Network;
                            }
                            else if (data == nameof(ClipboardType.Block))
                            {
                                clipboardItem = ClipboardType.Block;
                            }
                            else
                            {
                                clipboardItem = ClipboardType.Unknown;
                            }
                        }
                    }
                    else
                    {
                        clipboardItem = ClipboardType.Text;
                    }
                }
                catch(Exception)
                {
                    Clipboard.Clear();
                    return clipboardItem;
                }
            }

            return clipboardItem;
        }

        /// <summary>
        /// Validity stays true unless the clipboard holds a network-format stream that mentions a
        /// pulse API while the current POU is a function block and ALLOW_ADD_PULSE_API_IN_FB is not
        /// an available tool. Only in that case is errorMsg set to the localized text. An
        /// unreadable clipboard or a parse error also yields true, and the parse error additionally
        /// clears the clipboard.
        /// </summary>
        private bool IsValidPaste(ref string errorMsg)
        {
            var validity = true;

            // 取得剪貼簿裡面格式
            IDataObject target = TryGetClipboardDataObject(1);

            if (target != null)
            {
                // 如果鍵盤貼上  是當下剪貼簿 裡的格式
                try
                {
                    if ((target?.GetData(ClipboardType.Network.ToString()) is Stream temp))
                    {
                        var element = XElement.Load(temp);

                        //檢查函數是否為PULSE類 (POU為FB時不能貼入)
                        if (this.OnGetPOUTypeEvent?.Invoke() == PouType.FUNCTION_BLOCK &&
                            IsPulseApiExisted(element) &&
                            !OnIsToolExisted(PelreLin.DranoVel.Programming.Utility.Pattern.LDToolPattern.ALLOW_ADD_PULSE_API_IN_FB))
                        {
                            errorMsg = UIFrameworkManager.LanguageManager.GetString("PRG_DONT_ALLOW_ADD_PULSE_API_IN_FB");
                            validity = false;
                        }
                    }
                }
                catch (Exception)
                {
                    Clipboard.Clear();
                }
            }

            return validity;
        }

        /// <summary>
        /// Serializes the whole XML to text again for each pulse API name and searches it for that
        /// name as a plain substring. A match in any element, attribute or comment counts, as does
        /// a match inside a longer identifier. An exception during the search returns false.
        /// </summary>
        private bool IsPulseApiExisted(XElement element)
        {
            foreach(var api in PelreLin.DranoVel.Programming.Library.Api.ApiCategoryManager.Instance.GetPulseApiList())
            {
                try
                {
                    if (element.ToString().Contains(api))
                    {
                        return true;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }

            return false;
        }

        #endregion Cut/Copy/Paste/Delete
    }
}
