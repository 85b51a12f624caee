/*
 * Provides find, replace and replace-all for a CFC graphic worksheet editor, a settings dialog for
 * one specific block type, and the IntelliSense search setup. Whenever the variable table is the
 * focused view, the three find/replace operations hand the request to its view model. Otherwise
 * they work on the worksheet's graphic objects, matching block instance names, block type names
 * and in/out variable expressions with a regex built from the search options. Replace acts only on
 * the current selection and falls back to FindNext when that selection does not match. ReplaceAll
 * runs inside a loading indicator and records its edits as one undo group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.IntelliSense.Function;
using PelreLin.DranoVel.IntelliSense.Module;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Pattern;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.VariableTable;
using Obledex.GraphicEngine.CFC.UiComponent;
using SolsaVel.Programming.CFC.EditorParameter;
using SolsaVel.Programming.CFC.GraphicObject;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor
{
    /// <summary>
    /// CFC的腳本語言編輯視圖
    /// </summary>
    public partial class CFCEditViewModel : DeviceDocumentPanelViewModel, IDebugFunction, IDebugable, IFindReplace, IBatchReplaceRegister, IObserver, IOnlineEditFunction, ISetRegisterable, IToolBoxFunction, IApiToolBoxFunction, ILibraryFunction, IShowToolBox, ICommandRerouter, IPouEditor, IVarEditor, IDisposable, IFindAllReference
    {
        /// <summary>
        /// 進行尋找的動作
        /// </summary>
        /// <param name="info">尋找選項</param>
        public bool FindNext(IFindReplaceInfo info)
        {
            // An empty search text ends the call before any view is examined, so neither the
            // variable table nor the canvas search runs.
            if (string.IsNullOrEmpty(info.FindEditorValue))
            {
                return false;
            }

            bool isAnyFind = false;

            //這裡有一個重要假設就是，一定是在編輯器畫面下按Ctrl+F才會啟用查詢功能，並且裡面的查詢動作，均應該針對編輯器畫面進行相關的動作
            if (FocusView != null && FocusView.Equals(VariableTableView))
            {
                // The variable table runs its own search with the same options, and its result
                // becomes the return value.
                isAnyFind = ((VariableTableView as UserControl)?.DataContext as VariableTableViewModel).FindNext(info);
            }
            else
            {
                //比較特別的是，採用正規表示式查詢，可能必須由外部提供正規表示式物件
                Regex regEx = null;

                // The regex is built once and reused for every graphic tested in the loop below.
                regEx = StringMatch.GetRegEx(info, true, "");

                //目前在畫面上有選擇的函式區塊如果有找過，就捨棄其尋找結果
                List<IBaseGraphObject> graphObjs = null;

                //決定從目前位置開始向前或向後尋找
                if (info.SearchDirection.Equals(SearchDirection.Next))
                {
                    // Both directions use the same topology order, and the previous direction just
                    // reverses it. In either case, the search moves to a higher index in
                    // graphObjs.
                    graphObjs = Controller.WorkSheet.GetAllGraphicByTopologyOrder(false).ToList();
                }
                else
                {
                    graphObjs = Controller.WorkSheet.GetAllGraphicByTopologyOrder(false).Reverse().ToList();
                }

                // The selected UI element is mapped to its graph object: a function block graphic
                // gives its Block, and a variable graphic gives its GraphObject. Any other
                // selection leaves this null.
                var curGraphControl = CfcContainer.GraphicControl.Designer.SelectedElement;
                IBaseGraphObject selcetedGraph = null;

                if (curGraphControl is CAVFBGraphic cavFBGraphic)
                {
                    selcetedGraph = cavFBGraphic.Block;
                }
                else if (curGraphControl is CAVVariableGraphic cavVarGraphic)
                {
                    selcetedGraph = cavVarGraphic.GraphObject;
                }

                // With no selection, or a selection missing from the list (IndexOf gives -1), the
                // scan starts at index 0. If the selection is at index 3, the scan starts at 4. If
                // it is the last item, the loop does not run and nothing is found.
                var skipPassGraphIndex = -1;

                //找是否有在畫面上被選選的區塊
                if (selcetedGraph != null)
                {
                    //找到畫面中被選取的區塊對於區塊集合的索引值
                    skipPassGraphIndex = graphObjs.IndexOf(selcetedGraph);
                }

                IBaseGraphObject belongToDeviceGraph = null;

                // The first match in the scan ends the search through break, so at most one object
                // is reported per call.
                for (int i = skipPassGraphIndex + 1; i < graphObjs.Count; i++)
                {
                    var graph = graphObjs[i];

                    // A block is tested first on its instance name, but only if instance names are
                    // enabled for it and the mode is InstanceName or All. If that fails, it is
                    // tested on its type name when the mode is TypeName or All.
                    if (graph is Block block)
                    {
                        //查詢時，查詢實體名稱
                        if (block.IsEnableInstanceName && regEx.IsMatch(block.InstanceName)
                            && (info.ProgrammingLookAtMode == ProgrammingLookAtMode.InstanceName
                            || info.ProgrammingLookAtMode == ProgrammingLookAtMode.All))
                        {
                            belongToDeviceGraph = block;
                            break;
                        }


                        //查詢時，查詢類型名稱
                        if (regEx.IsMatch(block.TypeName)
                            && (info.ProgrammingLookAtMode == ProgrammingLookAtMode.TypeName
                            || info.ProgrammingLookAtMode == ProgrammingLookAtMode.All))
                        {
                            belongToDeviceGraph = block;
                            break;
                        }
                    }
                    else if (graph is InVariable inVariable)
                    {
                        // Input and output variables are matched on their Expression text, and
                        // only in InstanceName or All mode. TypeName mode never finds a variable.
                        if (regEx.IsMatch(inVariable.Expression)
                            && (info.ProgrammingLookAtMode == ProgrammingLookAtMode.InstanceName
                            || info.ProgrammingLookAtMode == ProgrammingLookAtMode.All))
                        {
                            belongToDeviceGraph = inVariable;
                            break;
                        }
                    }
                    else if (graph is OutVariable outVariable
                        && regEx.IsMatch(outVariable.Expression)
                        && (info.ProgrammingLookAtMode == ProgrammingLookAtMode.InstanceName
                        || info.ProgrammingLookAtMode == ProgrammingLookAtMode.All))
                    {
                        belongToDeviceGraph = outVariable;
                        break;
                    }
                }

                if (belongToDeviceGraph != null)
                {
                    // The editor jumps to the match by its GlobalId. Where the next call starts
                    // depends on what is selected in the designer after this.
                    JumpToPosition(belongToDeviceGraph.GlobalId, false);
                    isAnyFind = true;
                }
                else
                {
                    // When nothing matches, the selection is cleared. That makes the next search
                    // start again from index 0, which in effect wraps around.
                    CfcContainer.GraphicControl.Designer.ClearSelection();
                }
            }

            return isAnyFind;
        }

        /// <summary>
        /// 進行取代的指令
        /// </summary>
        /// <param name="info">取代選項</param>
        public bool Replace(IFindReplaceInfo info)
        {
            //對畫面上目前被選取的圖形進行取代
            bool ReplaceInCanvas()
            {
                // Only the single selected graphic is changed. For blocks, only the instance name
                // is replaced; type names are matched by FindNext but never rewritten here.
                bool isReplaced = false;

                // If the options give no regex, nothing is replaced and false is returned.
                Regex regEx = StringMatch.GetRegEx(info, false, "");

                if (regEx != null)
                {
                    var curGraphControl = CfcContainer.GraphicControl.Designer.SelectedElement;
                    IBaseGraphObject selectedGraph = null;

                    if (curGraphControl is CAVFBGraphic cavFBGraphic)
                    {
                        selectedGraph = cavFBGraphic.Block;
                    }
                    else if (curGraphControl is CAVVariableGraphic cavVarGraphic)
                    {
                        selectedGraph = cavVarGraphic.GraphObject;
                    }

                    if (selectedGraph is Block block)
                    {
                        //取代時，只取代實體名稱
                        if (block.IsEnableInstanceName && regEx.IsMatch(block.InstanceName)
                            && (info.ProgrammingLookAtMode == ProgrammingLookAtMode.InstanceName
                            || info.ProgrammingLookAtMode == ProgrammingLookAtMode.All))
                        {
                            string newName = string.Empty;

                            // In regex or wildcard mode, only the first regex match is replaced
                            // (count 1). Otherwise the raw find text goes to
                            // VariableNameUtils.ReplaceFirstOccurString.
                            if (info.IsCheckedUserRegularExpressions || info.IsCheckedWildcards)
                            {
                                // Example: instance name "Timer_Timer", a pattern matching "Timer"
                                // and replacement "T" give "T_Timer".
                                newName = regEx.Replace(block.InstanceName, info.ReplaceEditorValue, 1);
                            }
                            else
                            {
                                newName = VariableNameUtils.ReplaceFirstOccurString(block.InstanceName, info.FindEditorValue, info.ReplaceEditorValue);
                            }

                            // The new name is applied through the controller rather than set on
                            // the block directly.
                            Controller.RenameSelectedFbInstanceName(block, newName);
                            isReplaced = true;
                        }
                    }
                    else if (selectedGraph is InVariable inVariable
                        && regEx.IsMatch(inVariable.Expression)
                        && (info.ProgrammingLookAtMode == ProgrammingLookAtMode.InstanceName
                        || info.ProgrammingLookAtMode == ProgrammingLookAtMode.All))
                    {
                        string newExpression = string.Empty;

                        if (info.IsCheckedUserRegularExpressions || info.IsCheckedWildcards)
                        {
                            newExpression = regEx.Replace(inVariable.Expression, info.ReplaceEditorValue, 1);
                        }
                        else
                        {
                            newExpression = VariableNameUtils.ReplaceFirstOccurString(inVariable.Expression, info.FindEditorValue, info.ReplaceEditorValue);
                        }

                        // Input variables are renamed through the same controller call used below
                        // for output variables.
                        Controller.RenameSelectedVariable(inVariable, newExpression);
                        isReplaced = true;
                    }
                    else if (selectedGraph is OutVariable outVariable
                        && regEx.IsMatch(outVariable.Expression)
                        && (info.ProgrammingLookAtMode == ProgrammingLookAtMode.InstanceName
                        || info.ProgrammingLookAtMode == ProgrammingLookAtMode.All))
                    {
                        string newExpression = string.Empty;

                        if (info.IsCheckedUserRegularExpressions || info.IsCheckedWildcards)
                        {
                            newExpression = regEx.Replace(outVariable.Expression, info.ReplaceEditorValue, 1);
                        }
                        else
                        {
                            newExpression = VariableNameUtils.ReplaceFirstOccurString(outVariable.Expression, info.FindEditorValue, info.ReplaceEditorValue);
                        }

                        Controller.RenameSelectedVariable(outVariable, newExpression);
                        isReplaced = true;
                    }
                }

                return isReplaced;
            }

            bool isReplace = false;

            // Here a type check on FocusView picks the variable table path, while FindNext
            // compares FocusView with VariableTableView.
            var varTableView = FocusView as VariableTableView;

            if (varTableView != null)
            {
                if (varTableView.DataContext is VariableTableViewModel varTableViewModel)
                {
                    isReplace = varTableViewModel.Replace(info);
                }
            }
            else
            {
                // When the selection matched and was replaced, the call stops there and does not
                // move on to the next match.
                if (ReplaceInCanvas())
                {
                    isReplace = true;
                }
                else
                {
                    // When the selection did not match, this call only finds and selects the next
                    // match. A second Replace is then needed to replace it.
                    isReplace = FindNext(info);
                }
            }

            return isReplace;
        }

        /// <summary>
        /// 全部取代
        /// </summary>
        /// <param name="info"></param>
        public IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info)
        {
            // The loading indicator is started before any check and stopped just before the list
            // is returned.
            UIFrameworkManager.LoadingDecoratorManager.Start(LoadState.LoadBegin, null);

            List<IFindResultInfo> results = new List<IFindResultInfo>();

            //首先檢查查詢與取代的區塊都不可以為空字元
            if (!string.IsNullOrEmpty(info.FindEditorValue) && !string.IsNullOrEmpty(info.ReplaceEditorValue))
            {
                var varTableView = FocusView as VariableTableView;

                if (varTableView != null)
                {
                    IFindReplace varTableViewModel = varTableView.DataContext as VariableTableViewModel;

                    if (varTableViewModel != null)
                    {
                        IEnumerable<IFindResultInfo> replaceInfo = varTableViewModel.ReplaceAll(info);
                        results.AddRange(replaceInfo);
                    }
                }
                else
                {
                    //比較特別的是，採用正規表示式查詢，可能必須由外部提供正規表示式物件
                    Regex regEx = null;

                    regEx = StringMatch.GetRegEx(info, true, "");

                    if (regEx != null)
                    {
                        // In user-defined order mode, the worksheet is reordered automatically
                        // before replacing.
                        if (Controller.WorkSheet.EditorParameters.OrderMode.Equals(OrderMode.UserDefine))
                        {
                            Controller.WorkSheet.AutoOrder();
                        }

                        // All edits made by replace-all are grouped, so they can be undone in one
                        // step.
                        var undoList = Controller.WorkSheet.UndoList;
                        undoList.StartUndoGroup();

                        // The actual worksheet walk is done by CfcWorkSheetExFindReplace.
                        // JumpToPosition is passed to it as a callback.
                        var replaceInfo = new CfcWorkSheetExFindReplace(this.curPou, Controller.WorkSheet).ReplaceAll(info, JumpToPosition, true);
                        results.AddRange(replaceInfo);

                        undoList.StopUndoGroup(false);

                        // Graphic status is refreshed and the canvas redrawn only when at least
                        // one result was reported.
                        if (results.Count > 0)
                        {
                            Controller.UpdateAllGraphicStatus();
                            Controller.CallInvokeRedrawCanvas();
                        }
                    }
                }
            }

            UIFrameworkManager.LoadingDecoratorManager.Stop(null);
            return results;
        }

        /// <summary>
        /// The dialog is assigned from outside through the property below. Its SettingValue,
        /// ReturnValue1 and ReturnValue2 members are reached through dynamic calls, so they are not
        /// checked at compile time.
        /// </summary>
        System.Windows.Forms.Form _highSpeedCounterDialog;

        /// <summary>
        /// 峰值編碼器的設定對話盒
        /// </summary>
        public System.Windows.Forms.Form HighSpeedCounterDialog { get => _highSpeedCounterDialog; set => _highSpeedCounterDialog = value; }

        /// <summary>
        /// Returns true only when the worksheet can be edited and the selected element is a
        /// function block graphic whose TypeName equals "DCNT" exactly, with case counted.
        /// </summary>
        public bool CanOpenHighSpeedCounter
        {
            get
            {
                if (Controller.CanEdit)
                {
                    var selectedElement = CfcContainer.GraphicControl.Designer.SelectedElement;

                    if (selectedElement is CAVFBGraphic cAVFBGraphic)
                    {
                        if (cAVFBGraphic.Block.TypeName.Equals("DCNT"))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Nothing happens unless CanOpenHighSpeedCounter holds, so the cast to CAVFBGraphic below
        /// follows from that check.
        /// </summary>
        public void ShowHighSpeedCounterDialog()
        {
            if (CanOpenHighSpeedCounter)
            {
                var selectedBlock = (CfcContainer.GraphicControl.Designer.SelectedElement as CAVFBGraphic).Block;
                var inputVariables = selectedBlock.InputVariables.ToList();
                // For a block with an EN input, the first input is dropped, leaving only the data
                // inputs.
                if (selectedBlock.HaveEn)
                {
                    inputVariables.RemoveAt(0);
                }

                // Exactly two data inputs are needed. Any other count ends the method silently.
                if (inputVariables.Count == 2)
                {
                    //AS300N-A停止使用高速记数器, 系统表增加HW_ID，CFC不支持
                    if (DeviceInfoObject != null && DeviceInfoObject.ProductType == "AS300N-A")
                    {
                        // For this product type, a message box is shown and the dialog is never
                        // opened.
                        PopupMsgBox("HPC_UI_ERROR_NO_INPUT_POINTS", "BOP_INFORMATION", MessageBoxImage.Information);
                        return;
                    }

                    if (HighSpeedCounterDialog != null)
                    {
                        //取得對話盒必要的兩輸入變數
                        var inVariables = new List<InVariable>(inputVariables.Count);
                        // Each of the two inputs must have an InVariable as its first connection.
                        // If either does not, the method returns before the dialog is shown.
                        foreach (var blockParam in inputVariables)
                        {
                            if (!(blockParam.ConnectionList.FirstOrDefault() is InVariable input))
                            {
                                return;
                            }

                            // The list keeps the block's input order: element 0 holds the status
                            // variable name and element 1 holds the count source.
                            inVariables.Add(blockParam.ConnectionList.FirstOrDefault() as InVariable);
                        }

                        //傳入變數名稱或常數值
                        ((dynamic)HighSpeedCounterDialog).SettingValue(inVariables[0].Expression, inVariables[1].Expression);

                        //對話盒彈出
                        if (HighSpeedCounterDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            //期待外部在開啟多cycle時，由外部來開啟或關閉Undo群組
                            if (Controller.WorkSheet.UndoList.IsAllowedToAddUndo)
                            {
                                // An undo group is opened only when adding undo entries is
                                // allowed, so the two changes below can be undone together.
                                Controller.WorkSheet.UndoList.StartUndoGroup();
                            }

                            //取回使用者在對話盒中修改後的執行結果，包含狀態變數名稱與計數值來源
                            string resultName = ((dynamic)HighSpeedCounterDialog).ReturnValue1;
                            string resultSource = ((dynamic)HighSpeedCounterDialog).ReturnValue2;

                            //將對話窗的設定值修改到CFC圖形上
                            //注意! 參數輸入時，如果輸入的是變數，則長的像重新命名輸入端的變數名稱
                            Controller.ModifyGraphicExpression(inVariables[0], resultName.Trim());
                            // Both values are trimmed before they are written. The first input is
                            // written before the second.
                            Controller.ModifyGraphicExpression(inVariables[1], resultSource.Trim());

                            //期待外部在開啟多cycle時，由外部來開啟或關閉Undo群組
                            if (Controller.WorkSheet.UndoList.IsAllowedToAddUndo)
                            {
                                // The group is closed under the same condition that opened it.
                                Controller.WorkSheet.UndoList.StopUndoGroup(false);
                            }
                        }
                    }
                }
            }
        }

        public IntelliSenseFunction IntelliSenseFunction
        {
            get
            {
                return intelliSenseFunction;
            }
            set
            {
                // Each assignment builds a new search logic list. It reads curPou.GlobalId, so
                // curPou must already be set.
                intelliSenseFunction = value;

                searchLogics = new List<ISearchLogic<ICSharpCode.AvalonEdit.CodeCompletion.ICompletionData>>();
                defaultSearchLogic = new IspGraphicLanguageSearchLogic(intelliSenseFunction, curPou.GlobalId);
                // The default logic is added first and is also wrapped by HCPointerSearchLogic
                // below, so both entries use the same instance.
                searchLogics.Add(defaultSearchLogic);
                searchLogics.Add(new FunctionBlockInstanceSearchLogic(intelliSenseFunction, curPou.GlobalId));
                searchLogics.Add(new SfcPouNameSearchLogic(intelliSenseFunction));
                searchLogics.Add(new StepVariableNameSearchLogic(intelliSenseFunction));
                searchLogics.Add(new HCPointerSearchLogic(defaultSearchLogic));
                // The API block logic is kept in its own field as well as added to the list.
                apiBlockNameSearchLogic = new ApiBlockNameSearchLogic(intelliSenseFunction, curPou.GlobalId);
                searchLogics.Add(apiBlockNameSearchLogic);
            }
        }
    }
}
