/*
 * Adds a whole-document batch replace to the ST editor's view model, plus two private enums with
 * fixed numbers. BatchReplaceAllTokensInTextEditor hands the find/replace request to the edited
 * POU's STWorkSheet, which returns the matches and a rewritten text. In current-project mode, it
 * then swaps the editor's entire text for that rewritten text inside one document update.
 * IsCyclicReference compares a method with the POU being edited by GlobalId.
 */
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.CodeWorkSheet;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.SyntaxToken;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.Compare;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.VariableTable;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    /// <summary>
    ///     ST语言编辑器的数据显示视图模型，继承于文本编辑器视图模型基类
    ///     多个ST编写器，都需要有一个独立的视图模型
    /// </summary>
    public sealed partial class STViewModel : TextEditorVM, IDiff, IPouEditor, IVarEditor, IObserver, IDebugable,
        ISetRegisterable, IToolBoxFunction, IApiToolBoxFunction, IShowToolBox, ILibraryFunction,
        ICommandRerouter, IBatchReplaceRegister, IPreCheck, IFindAllReference
    {
        private readonly static int defaultDecimalPlace = 3;

        /// <summary>
        ///     整个代码部件进行全文替换,替换所有查找到的代码
        /// </summary>
        /// <param name="info"></param>
        /// <param name="destTokens"></param>
        /// <param name="beginUpdateUndoStack"></param>
        protected IEnumerable<IFindResultInfo> BatchReplaceAllTokensInTextEditor(IFindReplaceInfo info, IEnumerable<StToken> destTokens, bool beginUpdateUndoStack = true)
        {
            // Only a POU has a worksheet to replace in. A DUT or a null info gives an empty result
            // list.
            var pou = this.pouOrDut as POU;
            var findResults = new List<IFindResultInfo>();

            if (pou == null || info == null)
            {
                return findResults;
            }

            // Without any batch register pairs nothing is replaced, and the empty list is
            // returned.
            if (info.BatchRegisterPairs?.Any() == true)
            {
                var textEditor = this.TextEditorView;
                if(textEditor == null)
                {
                    // With no editor view, the worksheet is not asked at all and an empty sequence
                    // comes back.
                    return Enumerable.Empty<IFindResultInfo>();
                }

                try
                {
                    // Inside this branch the pairs already exist, so this reduces to whether the
                    // search covers the current project. CoreReplaceAll gets the opposite flag. In
                    // CurrentProject mode, allTempReplaceFlag is false and the editor is rewritten
                    // below. In any other mode it is true, and only the matches are returned.
                    var enableTemplateReplace = info?.BatchRegisterPairs?.Any() == true
                                                && info?.SearchDocumentMode == SearchDocumentMode.CurrentProject;
                    var allTempReplaceFlag = !enableTemplateReplace;

                    string newText = "";
                    // If the worksheet is not an STWorkSheet, the result is null and no matches
                    // are added.
                    var result = (pou.CodeWorkSheet as STWorkSheet)?.CoreReplaceAll(info, allTempReplaceFlag, out newText);
                    
                    // BeginUpdate groups the document changes that follow into one undo step, with
                    // change notifications raised at EndUpdate. Passing false leaves update
                    // handling to the caller.
                    if (beginUpdateUndoStack && (TextEditorView != null))
                    {
                        TextEditorView.Document.BeginUpdate();
                    }

                    //整体代码只进行一次代码模板整体替换
                    if (result?.Any() == true)
                    {
                        findResults.AddRange(result);

                        if (enableTemplateReplace)
                        {
                            // Replaces everything from offset 0 to the current length in one edit,
                            // rather than match by match, so the editor takes the worksheet's
                            // rewritten text as it is.
                            textEditor.Document.Replace(0, TextEditorView.Document.Text.Length, newText);
                        }
                    }
                }
                finally
                {
                    // Runs in finally, so the update opened above is closed even when the
                    // replacement throws.
                    if (beginUpdateUndoStack && (TextEditorView != null))
                    {
                        TextEditorView.Document.EndUpdate();
                    }
                }
            }

            return findResults;
        }

        // POU的名称可以重复，所以要用GlobalId来判断是否为当前POU
        private bool IsCyclicReference(Method x)
        {
            var curPOU = this.pouOrDut as POU;
            var curMethod = x as POU;

            // Returns true when the method is the same POU as the one being edited, compared
            // by GlobalId. Both casts must succeed or this throws.
            return curMethod.GlobalId == curPOU.GlobalId;
        }

        ~STViewModel()
        {
        }

        /// <summary>
        /// Every member has an explicit value, 0 through 5, in a byte-backed enum, so reordering
        /// members does not change their numbers.
        /// </summary>
        private enum CodeTemplateIndex : byte
        {
            ASSIGN = 0,
            IF = 1,
            REPEAT = 2,
            WHILE = 3,
            FOR = 4,
            CASE = 5,
        }

        /// <summary>
        /// Every member has an explicit value, 0 through 4, so reordering members does not change
        /// their numbers.
        /// </summary>
        private enum SyntaxID : int
        {
            VAR = 0,
            KEYWORD = 1,
            HEAD_EMBRACE = 2,
            TAIL_EMBRACE = 3,
            API = 4,
        }
    }
}
