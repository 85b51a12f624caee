/*
 * Drives the ladder canvas's inline block editors: confirming their content, moving between them
 * and auto-adding a symbol for a typed name. The public popup methods act on the shared
 * ActiveShape and ActiveEditor. They focus an editor in a network and then call AddSymbolProcess
 * or AddSymbolProcessForFbInstance, which validate the editor text and ask an event handler to
 * create the variable. ConfirmAndCheckEditorConetnt is the common confirm step, and it branches on
 * OnlineMode: online port modes refuse new symbols, simulation modes only probe resources, and
 * offline editing adds the symbol before the editor text is synced. Several steps are queued on
 * the WPF dispatcher, so each one reads ActiveEditor only after the previous step has changed it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.ComponentModel;
using System.Windows.Threading;
using System.Runtime.Serialization.Json;
using System.Reflection;

using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Model.STNode;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.LadderEditor.Interface;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using System.Windows.Media.Animation;
using Microsoft.Win32;
using PelreLin.DranoVel.Localization;
using GraphicDefition = PelreLin.DranoVel.Programming.Utility.GraphicDefition;


namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public partial class LadderCanvasVM : Canvas, IGraphicLangAddressUsages, IDisposable, IGraphicEventObject, ICommandRerouter, ICommonEdit, IFindReplace
    {
        /// <summary>
        /// Moves the active editor to the next editable part of its block in the current network.
        /// If the move succeeds and no inline editor is showing, the new editor is shown and the
        /// method ends. Otherwise the editor may first take the text of the block's first symbol
        /// part, and is then synced and closed.
        /// </summary>
        private void OnConfirmMoveToNextEditorHandler(NextEditorDirection direction = NextEditorDirection.NextCol )
        {
            // The as-cast leaves network null when the found object is not a NetworkCanvasData;
            // the later block lookup uses ?. for that case.
            NetworkCanvasData network = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData;
            // Editing continues only when the move returns true and no inline editor is shown; the
            // flag true and the direction (NextCol by default) are passed through unchanged.
            if (this.GraphicCanvasData.MoveToNextBlockEditor(network, this.ActiveEditor.ID, this.ActiveEditor.ReferenceName, true, direction) && !IsShowActiveInlineEditor())
            {
                this.ShowActiveEditor();
                return;
            }

            var shape = network?.FindBlockByUUID(this.ActiveEditor.ID) as BlockCanvasData;
            //自动选中
            if (shape != null)
            {
                foreach (var blockPart in shape.BlockParts)
                {
                    // Only the first part that is an ObjectSymbolBase and is not address info or
                    // an in/out variable editor is examined; the loop stops there whether or not
                    // it copies anything.
                    if (blockPart is not ObjAddressInfo &&
                        blockPart is ObjectSymbolBase &&
                        blockPart is not ObjBlockInVarEditor &&
                        blockPart is not ObjBlockOutVarEditor)
                    {
                        // When the object types differ, EditValue is left unchanged, so the sync
                        // below uses the editor's own value.
                        if (this.ActiveEditor.ObjectType != ((ObjectSymbolBase)blockPart).ObjectType)
                        {
                            break;
                        }
                        this.ActiveEditor.EditValue = ((ObjectSymbolBase)blockPart).Text;
                        break;
                    }
                }
            }

            // The editor value is synced to its text before the editor is hidden, and any
            // subscribed IntelliSense popup handler is then told to close.
            this.SyncActiveEditorValueToText(this.ActiveEditor);
            this.HideActiveEditor();
            this.OnHideIntelliSensePopupEvent?.Invoke();
        }

        

        /// <summary>
        /// Add symbol window of block to block default editor.
        /// </summary>
        public void PopupAddSymbolWindowToBlockDefaultEditor()
        {
            // Only Set, Reset, Copy, Jump and Return shapes are handled; for any other active
            // shape the method does nothing.
            if (this.ActiveShape.ObjectType == GraphicDefition.OBJECT_TYPE.pt_Set ||
                this.ActiveShape.ObjectType == GraphicDefition.OBJECT_TYPE.pt_Reset ||
                this.ActiveShape.ObjectType == GraphicDefition.OBJECT_TYPE.pt_Copy ||
                this.ActiveShape.ObjectType == GraphicDefition.OBJECT_TYPE.pt_Jump ||
                this.ActiveShape.ObjectType == GraphicDefition.OBJECT_TYPE.pt_Return)
            {
                // The network is found by the shape's NetworkID, not the current index; it must
                // resolve to a NetworkCanvasData because the result is used directly.
                NetworkCanvasData network = GraphicCanvasData.FindNetworkByUUID(this.ActiveShape.NetworkID) as NetworkCanvasData;
                var block = network.FindBlockByUUID(this.ActiveShape.ID) as BlockCanvasData;
                // Everything below runs only when TriggerEditingEditor returns true for this block
                // and shape type.
                if (network.TriggerEditingEditor(block, this.ActiveShape.ObjectType))
                {
                    if (this.ActiveShape.ObjectType == GraphicDefition.OBJECT_TYPE.pt_Set ||
                        this.ActiveShape.ObjectType == GraphicDefition.OBJECT_TYPE.pt_Reset ||
                        this.ActiveShape.ObjectType == GraphicDefition.OBJECT_TYPE.pt_Copy)
                    {
                        // The confirm is queued at Normal priority, and ActiveEditor is read when
                        // the action runs, after the editor triggered above is in place.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                        {
                            //When Symbol has default value , then it will engageanother pop up to query value , whill chang edit value , 
                            //and not add Symbol at this time. So we need to check it .
                            ConfirmAndCheckEditorConetnt(this.ActiveEditor, isHandleAddSymbol : true);//直接AddSymbol会导致InvalidValue的Symbol被加入
                            // Set, Reset and Copy need one confirm, after which the editor is
                            // closed.
                            this.HideActiveEditor();
                        }));
                    }
                    else
                    {
                        // Jump and Return are not hidden here; after the first confirm they look
                        // for a further editable part and continue through
                        // RepeatCheckBlockEditorContent.
                        if (this.ActiveShape.ObjectType == GraphicDefition.OBJECT_TYPE.pt_Jump||
                            this.ActiveShape.ObjectType == GraphicDefition.OBJECT_TYPE.pt_Return)
                        {
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                            {
                                //When Symbol has default value , then it will engageanother pop up to query value , whill chang edit value , 
                                //and not add Symbol at this time. So we need to check it .
                                ConfirmAndCheckEditorConetnt(this.ActiveEditor, isHandleAddSymbol: true);//直接AddSymbol会导致InvalidValue的Symbol被加入

                                //If there is a next editor , then repeat to add next .
                                long nextEditorId = 0;
                                // The lookup fills nextEditorId. The chain continues only when a
                                // next part exists and its id equals the active editor's ID.
                                var isExistNextblockEditor = GraphicCanvasData.IsExistBlockdNextEditableBlockPart(block as BlockBase, ActiveEditor.ReferenceName, ref nextEditorId);
                                if (nextEditorId == ActiveEditor.ID && isExistNextblockEditor)
                                {
                                    RepeatCheckBlockEditorContent(block as BlockBase);
                                }
                            }));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Repeat to check 下一个的值 if it valid.
        /// </summary>
        /// <param name="block"></param>
        private void RepeatCheckBlockEditorContent(BlockBase block)
        {
            // Each round is queued on the dispatcher, so the recursive call below only schedules
            // the next round instead of nesting on the stack. A round moves to the next editor and
            // confirms it with auto-add. It then queues another round while a next part with the
            // active editor's ID still exists, and otherwise queues hiding the editor.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                //1. Move to next editor
                OnConfirmMoveToNextEditorHandler();

                //2. Confirm The Next Editor
                ConfirmAndCheckEditorConetnt(this.ActiveEditor, isHandleAddSymbol: true);

                //3.Whether exist next editor
                long nextEditorId = 0;
                // ActiveEditor is read after the move and the confirm, so the lookup starts from
                // the part just confirmed.
                var isExistNextblockEditor = GraphicCanvasData.IsExistBlockdNextEditableBlockPart(block, ActiveEditor.ReferenceName, ref nextEditorId);
                if (nextEditorId == ActiveEditor.ID && isExistNextblockEditor)
                {
                    RepeatCheckBlockEditorContent(block);
                }
                else
                {
                    //If there is no next editor, close editor.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        // Hiding is queued again, so it runs after work already waiting at Normal
                        // priority.
                        this.HideActiveEditor();
                    }));
                }
            }));
        }

        /// <summary>
        /// Add symbol for fb instance , then will directly bind to vam of add dialog for editor .
        /// </summary>
        /// <param name="referenceTypeName"></param>
        public void PopupAddSymbolWindowForFbInstance(string referenceTypeName)
        {
            // Focuses the FB instance editor of the active shape's block in the current network,
            // then sets the active editor's ReferenceName to the given type name; the network must
            // be a NetworkCanvasData, since it is used without a check.
            var activeShape = this.ActiveShape;
            var network = this.GraphicCanvasData.FindNetworkByIndex(this.GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData;
            network.OnFocusOnBlockEditor(activeShape.ID, GraphicDefition.OBJECT_TYPE.BlockFbInstEditor);
            this.ActiveEditor.ReferenceName = referenceTypeName;
            // In local, other and simulation port modes, symbols cannot be added: a localized
            // warning is shown and the method returns without syncing or hiding the editor.
            if (this.OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINE_PORT_LOCAL || this.OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINE_PORT_OTHER || this.OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINE_PORT_SIMULATION)
            {
                string strHeader = UIFrameworkManager.LanguageManager.GetString(nameof(LabelKey.EPT_DialogBoxWarning));
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(nameof(LabelKey.PRG_DONT_ALLOW_ADD_SYMBOL_ON_ONLINE_EDIT_MODE)), strHeader, null, MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.Yes);
                return;
            }
            else
            {
               // The editor starts with a name built by GetVaildNameWithoutDuplicate from the
               // prefix "FB".
               this.ActiveEditor.Text =  this.GetVaildNameWithoutDuplicate("FB");  //设置名字时会弹出  message box ,这个地方会阻断!不能阻断.

               var isCancelToAddSymbol = false;//Fb Instance only allow OK and Exit , not provide cancel for usrs. Default to false .
               // Failed validation and a null result from the handler both lead here, leaving
               // "..." as a placeholder instance name.
               if (!AddSymbolProcessForFbInstance(this.ActiveEditor, ref isCancelToAddSymbol))
               {
                   //动态添加实例状态如果Cancel会导致无法Undo/Redo,修改为使用默认名称
                   this.ActiveEditor.Text = "...";
               }
            }

            // Sync and hide run both after a variable is created and after the placeholder is set.
            this.SyncActiveEditorValueToText(this.ActiveEditor);
            this.HideActiveEditor();
        }

        /// <summary>
        /// 动态添加Symbol 传入参数，可以设置初始化的值. referenceTypeName -> 感觉是类型名字string哦.instanceName ->本身就是string.
        /// </summary>
        /// <param name="referenceTypeName"></param>
        /// <param name="instanceName"></param>
        public void PopupAddSymbolWindow(string referenceTypeName, string instanceName="")
        {
            // Uses the same focusing as the FB instance variant, but ignores the add result and
            // leaves the editor open; only its text is synced.
            var activeShape = this.ActiveShape;
            var network = this.GraphicCanvasData.FindNetworkByIndex(this.GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData;
            network.OnFocusOnBlockEditor(activeShape.ID, GraphicDefition.OBJECT_TYPE.BlockFbInstEditor);
            this.ActiveEditor.ReferenceName = referenceTypeName;
            // For the two FB instance command editor types, a reference name that is an FB POU
            // switches the editor type. Example: ("MyFb", "Inst1") on a BlockFbInstCmdEditor gives
            // BlockFbInstEditor with text Inst1, while ("MyFb", "") gives BlockDirectFbCmdEditor.
            if (this.ActiveEditor.ObjectType == GraphicDefition.OBJECT_TYPE.BlockFbInstCmdEditor ||
                this.ActiveEditor.ObjectType == GraphicDefition.OBJECT_TYPE.BlockDirectFbCmdInstEditor)
            {
                if (this.OnTryGetFbPouByNameHandler(referenceTypeName))
                {
                    if (instanceName != string.Empty)
                    {
                        this.ActiveEditor.ObjectType = GraphicDefition.OBJECT_TYPE.BlockFbInstEditor;
                    }
                    else
                    {
                        this.ActiveEditor.ObjectType = GraphicDefition.OBJECT_TYPE.BlockDirectFbCmdEditor;
                    }
                }
            }
            // With the default empty instance name, the editor text stays as it was.
            if (instanceName != string.Empty)   //动态初始化还要传递 InstanceName.
            {
                this.ActiveEditor.Text = instanceName;
            }


            if (this.OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINE_PORT_LOCAL ||
                this.OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINE_PORT_OTHER ||
                this.OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINE_PORT_SIMULATION)
            {
                string strHeader = UIFrameworkManager.LanguageManager.GetString(nameof(LabelKey.EPT_DialogBoxWarning));
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(nameof(LabelKey.PRG_DONT_ALLOW_ADD_SYMBOL_ON_ONLINE_EDIT_MODE)), strHeader, null, MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.Yes);
                return;
            }
            else
            {
                var isCancelToAddSymbol = false;//Fb Instance only allow OK and Exit , not provide cancel for usrs. Default to false .
                // The boolean result is not checked; on failure the editor keeps the text set
                // above.
                AddSymbolProcess(this.ActiveEditor, ref isCancelToAddSymbol);
            }

            this.SyncActiveEditorValueToText(this.ActiveEditor);
        }

        /// <summary>
        /// Returns the BlockName of the body part of the block with this id in the current network.
        /// It returns an empty string when the network, the block or an ObjBlock body part is not
        /// found.
        /// </summary>
        public string TryGetBlockName(long objID)
        {
            string blockName = String.Empty;

            NetworkCanvasData network = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData;
            if (network != null)
            {
                var shape = network.FindBlockByUUID(objID) as BlockCanvasData;
                if (shape != null)
                {
                    // The body part is found by the block's own ObjectType together with
                    // HIT_TYPE.Body.
                    var blockSymbol = shape.FindBlockPart(shape.ObjectType, GraphicDefition.HIT_TYPE.Body) as ObjBlock;
                    if (blockSymbol != null)
                    {
                        blockName = blockSymbol.BlockName;
                    }
                }
            }
            return blockName;
        }

        /// <summary>
        /// Same lookup keyed by the editor's ID. It returns true with the name only when the body
        /// ObjBlock is found, and otherwise false with an empty name.
        /// </summary>
        private bool TryGetBlockName(ObjSymbolEditor edt, out string blockName)
        {
            NetworkCanvasData network = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData;
            if (network != null)
            {
                var shape = network.FindBlockByUUID(edt.ID) as BlockCanvasData;
                if (shape != null)
                {
                    var blockSymbol = shape.FindBlockPart(shape.ObjectType, GraphicDefition.HIT_TYPE.Body) as ObjBlock;
                    if (blockSymbol != null)
                    {
                        blockName = blockSymbol.BlockName;
                        return true;
                    }
                }
            }

            blockName = string.Empty;
            return false;
        }

        /// <summary>
        /// Decides whether a symbol may be created for this editor and name. An empty or whitespace
        /// name is refused at once, and a pt_FbInstance editor is always refused. A command editor
        /// is refused for the FC/FB default names or for a name unknown as an API, FB POU or logic
        /// command, and any editor whose IsVarOrAddr is false is refused.
        /// </summary>
        private bool IsAllowAddSymbol(ObjSymbolEditor editor, string blockName)
        {
            bool isVaildBlockName = true;
            GraphicDefition.OBJECT_TYPE objType = editor.ObjectType;

            if (string.IsNullOrWhiteSpace(blockName))
            {
                return false;
            }
            if (objType == GraphicDefition.OBJECT_TYPE.pt_FbInstance)//不去判断指令
            {
                isVaildBlockName = false;
            }
            else if (objType == GraphicDefition.OBJECT_TYPE.BlockCmdEditor)
            {
                if (blockName == GraphicProgCommon.FC_DEFAULT_STR || blockName == GraphicProgCommon.FB_DEFAULT_STR)
                {
                    isVaildBlockName = false;
                }
                else
                {
                    // Only the three existence results decide here; a name known to any one of the
                    // three sources is accepted.
                    BlockInfo blockInfo = new BlockInfo(false, false);
                    bool isExistApiInfo = this.OnTryGetApiInfoByNameHandler(blockName, ref blockInfo);
                    bool isExistFbPou = this.OnTryGetFbPouByNameHandler(blockName);
                    int paraCount = 0;
                    List<List<BaseType>> normalizedDataTypeList = new List<List<BaseType>>();
                    bool isExistInternalCmd = false;
                    bool isExistLogicInfo = this.OnTryGetLogicCommandInfoByNameHandler(blockName, ref paraCount, ref normalizedDataTypeList, ref isExistInternalCmd);

                    if (!isExistApiInfo && !isExistFbPou && !isExistLogicInfo)
                    {
                        isVaildBlockName = false;
                    }
                }
            }

            // This check runs after the type rules, so it can turn an accepted name into a
            // refusal.
            if (!editor.IsVarOrAddr)    //只能添加symbol
            {
                isVaildBlockName = false;
            }

            return isVaildBlockName;
        }

        /// <summary>
        /// Validates the editor text, then asks the OnCheckAddSymbolEvent handler to create the
        /// variable. It returns true only when a variable comes back, after copying that variable's
        /// name, instance and id into the editor. The first accepted type, or null if there is
        /// none, is passed on.
        /// </summary>
        private bool AddSymbolProcess(ObjSymbolEditor edt, ref bool isCancelToAddSymbol)
        {
            var acceptType = edt.AcceptVarTypeList != null && edt.AcceptVarTypeList.Count > 0 ? edt.AcceptVarTypeList[0] : null;

            // The text must be a valid identifier within the length limit and must pass
            // IsValidObjectName; when that delegate is unset, the add is refused.
            if (!IdentifierPattern.IsValidMultiLangIdentifier(edt.Text))
            {
                return false;
            }
            if (!IdentifierPattern.IsLengthUnderLimit(edt.Text))
            {
                return false;
            }
            if (this.IsValidObjectName == null)
            {
                return false;
            }
            if (!this.IsValidObjectName(edt.Text))
            {
                return false;
            }
            string blockName = string.Empty;
            this.TryGetBlockName(edt, out blockName);

            // These checks apply only when ReferenceName is not an FB POU. Both the block name and
            // the current EditValue must pass IsAllowAddSymbol, so an unresolved, empty block name
            // refuses the add.
            if (!this.OnTryGetFbPouByNameHandler(edt.ReferenceName))
            {
                var isValid = this.IsAllowAddSymbol(edt, blockName);
                if (!isValid)
                {
                    return false;
                }

                isValid = this.IsAllowAddSymbol(edt, edt.EditValue?.ToString());
                if (!isValid)
                {
                    return false;
                }
            }
            // With no handler subscribed the result is null and false is returned;
            // isCancelToAddSymbol is passed by ref so the handler can report a cancel.
            var variable = this.OnCheckAddSymbolEvent?.Invoke(
                edt.Text,
                acceptType, //使用指标也需要传入，不写逻辑了
                edt.ReferenceName,
                blockName,
                ref isCancelToAddSymbol);
            if (variable != null)
            {
                edt.Text = variable.Name;
                edt.VarInstance = variable;
                // VarID is the variable's GlobalId converted by GuidToLong.
                edt.VarID = variable.GlobalId.GuidToLong();
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same flow as AddSymbolProcess, but it uses OnCheckAddSymbolForFbInstanceEvent and skips
        /// the FB POU and IsAllowAddSymbol checks; IsValidObjectName is called directly, so it must
        /// be set.
        /// </summary>
        private bool AddSymbolProcessForFbInstance(ObjSymbolEditor edt , ref bool isCancelToAddSymbol)
        {
            var acceptType = edt.AcceptVarTypeList != null && edt.AcceptVarTypeList.Count > 0 ? edt.AcceptVarTypeList[0] : null;

            if (!IdentifierPattern.IsValidMultiLangIdentifier(edt.Text))
            {
                return false;
            }
            if (!IdentifierPattern.IsLengthUnderLimit(edt.Text))
            {
                return false;
            }
            if (!this.IsValidObjectName(edt.Text))
            {
                return false;
            }
            string blockName = string.Empty;
            this.TryGetBlockName(edt, out blockName);

            var variable = this.OnCheckAddSymbolForFbInstanceEvent?.Invoke(
                edt.Text,
                acceptType, //使用指标也需要传入，不写逻辑了
                edt.ReferenceName,
                blockName,
                ref isCancelToAddSymbol);
            if (variable != null)
            {
                edt.Text = variable.Name;
                edt.VarInstance = variable;
                edt.VarID = variable.GlobalId.GuidToLong();
            }
            else
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true when the text contains '.' or '[', e.g. "a.b" or "arr[1]"; such names are
        /// excluded from the simulation variable lookup. str must not be null.
        /// </summary>
        private bool IsAdvancedDataType(string str)
        {
            bool ret = false;
            if (str.Contains(".") || str.Contains("["))
            {
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Lists the editor types whose text and edit value are trimmed before an auto-add; every
        /// other type returns false.
        /// </summary>
        private bool IsCheckTrimValue(GraphicDefition.OBJECT_TYPE objType)
        {
            bool ret = false;
            switch (objType)
            {
                case GraphicDefition.OBJECT_TYPE.BlockCmdEditor:
                case GraphicDefition.OBJECT_TYPE.BlockFbInstEditor:
                case GraphicDefition.OBJECT_TYPE.ptb_FbInstance:
                case GraphicDefition.OBJECT_TYPE.BlockFbInstCmdEditor:
                case GraphicDefition.OBJECT_TYPE.BlockDirectFbCmdInstEditor:
                case GraphicDefition.OBJECT_TYPE.ptb_InVar:
                case GraphicDefition.OBJECT_TYPE.ptb_OutVar:
                case GraphicDefition.OBJECT_TYPE.BlockLogicEditor:
                case GraphicDefition.OBJECT_TYPE.ptb_Symbol:
                case GraphicDefition.OBJECT_TYPE.CommentText:
                    {
                        ret = true;
                        break;
                    }
                default:
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Confirms the editor content. When the confirm fails and the sender can take a symbol,
        /// the auto-add path runs. Online and simulation branches return false; the offline add
        /// path returns true unless a command editor's value is refused.
        /// </summary>
        private bool ConfirmAndCheckEditorConetnt(object sender, bool isHandleAddSymbol = false)
        {
            var confirmResult = ConfirmSymbolEditorContent(sender);
            // IntelliSense is triggered with the default text whatever the confirm result was.
            TriggerIntelliSenseWithDefaultText(sender);
            #region [auto add symbol]

            // Auto-add needs both a failed confirm and CanAddSymbol; otherwise the value is synced
            // with the last flag false and the confirm result is returned.
            if (!confirmResult && CanAddSymbol(sender))
            {
                ObjSymbolEditor edt = sender as ObjSymbolEditor;

                //Symbol编辑器需要清除前后空格防止出现Symbol前后空格不一致的Bug，Ref No.29139
                if (IsCheckTrimValue(edt.ObjectType))
                {
                    // Example: " Motor1 " becomes "Motor1"; EditValue, when set, is trimmed the
                    // same way through its string form.
                    edt.Text = edt.Text.TrimStart().TrimEnd();

                    if (edt is not null && edt.EditValue is not null)
                        edt.EditValue = edt.EditValue.ToString().TrimStart().TrimEnd();
                }

                // In local or other port mode nothing is added, and each case returns false
                // without syncing. The unknown placeholder returns at once, and a name rejected by
                // OnIsValidObjectNameEvent shows the invalid-name error. Any other name, including
                // one seen when no handler is subscribed, shows the not-allowed warning.
                if (OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINE_PORT_LOCAL ||
                    OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINE_PORT_OTHER)
                {
                    if (edt.Text == GraphicProgCommon.UNKNOWN_STR)
                    {
                        return false;
                    }

                    if (this.OnIsValidObjectNameEvent?.Invoke(edt.Text) == false)
                    {
                        this.ShowInvalidErrorMessge("");
                    }
                    else
                    {
                        //不支持线上新增Symbol
                        string strHeader = UIFrameworkManager.LanguageManager.GetString(nameof(LabelKey.EPT_DialogBoxWarning));
                        MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString(nameof(LabelKey.PRG_DONT_ALLOW_ADD_SYMBOL_ON_ONLINE_EDIT_MODE)), strHeader, null, MessageBoxButton.OK, MessageBoxImage.Warning, ButtonType.Yes);
                    }
                    return false;
                }

                #region [若使用範圍為下指令塊error,且是輸入符號OR增加符號步驟，則於判斷符號範圍後敘述]
                // In ONLINE_SIMULATION, an auto-add of a plain, non-placeholder name looks the
                // name up in local and global variables and calls CanAddSymbolOnActiveShape when
                // it is found. The branch then syncs and returns false.
                if (this.OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINE_SIMULATION)
                {
                    if (isHandleAddSymbol &&
                        edt.Text != GraphicProgCommon.FB_DEFAULT_STR &&
                        edt.Text != GraphicProgCommon.FC_DEFAULT_STR &&
                        !IsAdvancedDataType(edt.Text))
                    {
                        var globalAndLocalVar = this.OnTryGetVarInLocalAndGlobalEvent?.Invoke(edt.Text);

                        var isExistResoure = false;

                        if (globalAndLocalVar != null)
                        {
                            isExistResoure = true;
                        }

                        if (isExistResoure)
                        {
                            var canDoneActiveShape = this.CanAddSymbolOnActiveShape(edt);//Only block editor can add symbol.
                        }
                    }
                    this.SyncActiveEditorValueToText(edt, true, true);
                    return false;
                }
                else if (this.OnlineMode == ProgrammingDef.ONLINE_MODE.ONLINE_SIMULATION_OTHER)
                {
                    // In ONLINE_SIMULATION_OTHER, CanAddSymbolOnActiveShape runs only for an
                    // AttributeOrInstance, NodeVarInOut or StVarSpecial resource that is a
                    // Variable with IsComRsc true; this branch also syncs and returns false.
                    if (isHandleAddSymbol)
                    {
                        var element = this.OnTryGetResouce?.Invoke(edt.Text);
                        var isExistResoure = false;

                        if (element != null)
                        {
                            if (element is AttributeOrInstance || element is NodeVarInOut || element is StVarSpecial)
                            {
                                var variable = element as Variable;
                                if (variable != null)
                                {
                                    if (variable.IsComRsc == true)
                                    {
                                        isExistResoure = true;
                                    }
                                }
                            }
                        }

                        if (isExistResoure)
                        {
                            var canDoneActiveShape = this.CanAddSymbolOnActiveShape(edt);//Only block editor can add symbol.
                        }
                    }

                    this.SyncActiveEditorValueToText(edt, true, true);
                    return false;
                }
                #endregion

                // An explicit add, or a lost focus accepted by CanAddSymbolIfLostFocus, reaches
                // HandleAddSymbol once CanAddSymbolProcess allows it for the current mode.
                if (isHandleAddSymbol || CanAddSymbolIfLostFocus(edt))
                {
                    if (CanAddSymbolProcess(edt, this.OnlineMode))
                    {
                        string strNormalAddr = string.Empty;
                        // EditValue must not be null here because ToString is called on it. A
                        // value that TryGetNormalizeAddress accepts skips HandleAddSymbol, as does
                        // a ptb_FbInstance editor; the editor is hidden in every case.
                        var result = this.TryGetNormalizeAddress(edt.EditValue.ToString(),out strNormalAddr);
                        if (!result)
                        {
                            if (edt == null || edt.ObjectType != GraphicDefition.OBJECT_TYPE.ptb_FbInstance)
                            {
                                this.HandleAddSymbol(edt);
                            }
                        }
                        this.HideActiveEditor();
                    }
                }

                // From here the content counts as confirmed. Only an explicit add on a command
                // editor whose non-empty value fails IsAllowAddSymbol turns the result back to
                // false and hides the editor.
                confirmResult = true;
                if (isHandleAddSymbol)
                {
                    if (edt.ObjectType == GraphicDefition.OBJECT_TYPE.BlockCmdEditor)
                    {
                        if (!string.IsNullOrEmpty(edt.EditValue?.ToString()))
                        {
                            if (!this.IsAllowAddSymbol(edt, edt.EditValue?.ToString()))
                            {
                                confirmResult = false;
                                this.HideActiveEditor();
                            }
                        }
                    }
                }
               
                this.SyncActiveEditorValueToText(edt, true, true);
                return confirmResult;
            }
            else
            {
                // The sender is cast with as, so a sender that is not an ObjSymbolEditor reaches
                // the sync as null.
                this.SyncActiveEditorValueToText(sender as ObjSymbolEditor, true, false);
                return confirmResult;
            }

            #endregion
        }
    }
}
