/*
 * Builds IntelliSense entries and expands Structured Text block snippets for the ST editor.
 * AddCompletionData collects candidates into a scratch list in a fixed order. It draws on fixed
 * data, the method owner, local and global worksheets, enum types, SFC programs, function POUs and
 * library namespaces, and lets ReOrderComplationDataByText fill the caller's list.
 * AddVariableCompletionData shapes each variable's entry from its data type, and the order of
 * collection matters because plain variables and SFC programs skip names already listed.
 * AutoCodeSnippet examines the line above the caret and, when it opens an IF, CASE, WHILE, REPEAT
 * or FOR block, rewrites it with a body line and the matching END_ line. HasMatchKeywordBefore and
 * FindLastMatchKeywordBefore both search the text before the caret line, and they use the shared
 * foldingManager to decide whether to expand and how far to indent.
 */
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.TextEditor.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.Compare;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;
using PelreLin.DranoVel.VariableTable;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Folding;
// using ICSharpCode.AvalonEdit.Search;
// using ICSharpCode.AvalonEdit.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    /// <summary>
    /// ST语言
    /// </summary>
    public sealed partial class STViewModel : TextEditorVM, IDiff, IPouEditor, IVarEditor, IObserver, IDebugable, ISetRegisterable, IToolBoxFunction, IApiToolBoxFunction, IShowToolBox, ILibraryFunction, ICommandRerouter, IBatchReplaceRegister, IPreCheck, IFindAllReference
    {
        /// <summary>
        /// Rebuilds the caller's list from scratch: data is cleared, every candidate is gathered
        /// into a scratch list, and only the final reorder step writes back into data. A null data
        /// leaves everything untouched. Order matters because later sources may be skipped when a
        /// name is already present: fixed entries, method-owner members, locals, globals, enums,
        /// SFC programs, functions, then namespaces.
        /// </summary>
        protected override void AddCompletionData(IList<ICompletionData> data)
        {
            if (data != null)
            {
                List<ICompletionData> unsortData = new List<ICompletionData>();
                // Clearing first means nothing from an earlier popup survives; the incoming list
                // serves only as output.
                data.Clear();
                //增加固定的智能提示
                if (this.FixedCompletionData?.Count > 0)
                {
                    foreach (var fix in this.FixedCompletionData)
                    {
                        unsortData.Add(fix);
                    }
                }

                // Only a POU of type METHOD enters this block; for any other POU, or a DUT, the
                // cast yields null and the comparison is false.
                if ((this.pouOrDut as POU)?.PouType == PouType.METHOD)
                {
                    //方法的POU增加返回值
                    CompletionDataType completionDataType = CompletionDataType.Variable;
                    // The owner's variable worksheet is offered as plain variables, so a method
                    // body is shown its owner's members; a missing owner or worksheet makes the
                    // chain null and adds nothing.
                    var inputVars = (this.pouOrDut as POU).MethodOwner?.GetVarWorkSheet()?.VariableWorkSheet;
                    if (inputVars != null && inputVars.Any())
                    {
                        foreach (var item in inputVars)
                        {
                            this.AddVariableCompletionData(unsortData, item, completionDataType);
                        }
                    }

                    //其它方法，注意：除自己
                    completionDataType = CompletionDataType.Method;
                    // The method being edited is excluded by GlobalId, so for an owner holding
                    // methods A, B and C while editing B, only A and C are listed.
                    var otherMethods = ((this.pouOrDut as POU).MethodOwner?.MethodManager?.MethodList)?.Where(x => x.GlobalId != (this.pouOrDut as POU).GlobalId);
                    if (otherMethods != null && otherMethods.Any())
                    {
                        foreach (var item in otherMethods)
                        {
                            // Each sibling method's interface is split into input and output names
                            // so the entry can insert a call with those parameters in the
                            // AddSemicolonAndComma form.
                            var outputVars = item.PouInterface.GetVarWorkSheet().VariableWorkSheet;
                            var inputNames = TextEditorUtility.GetInputVariables(outputVars)?.Select(x => x.Name);
                            var outputVarNames = TextEditorUtility.GetOutputVariables(outputVars)?.Select(x => x.Name);
                            unsortData.Add(new CompletionData(
                                item.Name,
                                this.GetFunctionPouDescription(item, true),
                                completionDataType,
                                inputNames,
                                outputVarNames,
                                InvokerFormat.AddSemicolonAndComma));
                        }
                    }
                }

                //局部变量
                if (LocalVarWorkSheet != null)
                {
                    var completionDataType = CompletionDataType.Variable;
                    foreach (var item in LocalVarWorkSheet?.VariableWorkSheet)
                    {
                        // Locals go in before globals, and plain variables are skipped when their
                        // name is already listed ignoring case, so a local named Speed hides a
                        // global named SPEED.
                        this.AddVariableCompletionData(unsortData, item, completionDataType);
                    }
                }

                //全局变量
                if (globalVarManager != null)
                {
                    var completionDataType = CompletionDataType.GlobalVariable;
                    // Global worksheets are walked in list order; a name repeated across
                    // worksheets appears once unless it is an array or a function block instance,
                    // which bypass the duplicate check.
                    foreach (var item in globalVarManager.GlobalVarWorkSheetList)
                    {
                        foreach (Variable workSheetVariable in item.VariableWorkSheet)
                        {
                            this.AddVariableCompletionData(unsortData, workSheetVariable, completionDataType);
                        }
                    }
                }

                //数据类型定义
                if (dutManager != null)
                {
                    var completionDataType = CompletionDataType.EnumConstant;
                    foreach (var item in dutManager.DataTypeList)
                    {
                        // Only data types whose BaseType is EnumType are listed; structures and
                        // other derived types give no entry here.
                        if (item.BaseType is EnumType)
                        {
                            unsortData.Add(new CompletionData(
                            item.Name,
                            this.GetEnumDefDescription(item),
                            completionDataType));
                        }
                    }
                }

                //加入顺序执行图内的方法(支持重载)
                {
                    var completionDataType = CompletionDataType.RunSFC;
                    // SFC programs are sorted by name and added only if no entry with the same
                    // text, ignoring case, exists yet, so a variable sharing a program's name
                    // keeps its place and the program is not offered.
                    var sfcProgram = pouManager.GetProgramPouList().Where(x => x.CodeLanguage == ProgrammingLanguage.SFC).OrderBy(x => x.Name);
                    foreach (var sfcPou in sfcProgram)
                    {
                        if (unsortData != null && !unsortData.Any(x => x.Text.Equals(sfcPou.Name, StringComparison.InvariantCultureIgnoreCase)))
                        {
                            unsortData.Add(new CompletionData(
                            sfcPou.Name,
                             GetSfcPouDescription(sfcPou),
                            completionDataType));
                        }
                    }
                    completionDataType = CompletionDataType.Function;
                    // Function POUs are added without any duplicate check.
                    foreach (var subProgram in pouManager.GetFunctionPouList().OrderBy(x => x.Name))
                    {
                        // When the listed function is the one being edited (exact, case-sensitive
                        // name match), it gets a bare entry described by its return value instead
                        // of a call template with parameters.
                        if ((this.PouOrDut as POU)?.Name?.Equals(subProgram.Name) == true)
                        {
                            unsortData.Add(new CompletionData(
                                    subProgram.Name,
                                    GetFunctionReturnDescription(subProgram),
                                    completionDataType));
                        }
                        else
                        {
                            // The same input and output split as for sibling methods; outputVars
                            // here holds the whole interface worksheet, not just outputs.
                            var outputVars = subProgram.PouInterface.GetVarWorkSheet().VariableWorkSheet;
                            var inputNames = TextEditorUtility.GetInputVariables(outputVars)?.Select(x => x.Name);
                            var outputVarNames = TextEditorUtility.GetOutputVariables(outputVars)?.Select(x => x.Name);
                            unsortData.Add(new CompletionData(
                                    subProgram.Name,
                                    GetFunctionPouDescription(subProgram),
                                    completionDataType,
                                    inputNames,
                                    outputVarNames,
                                    InvokerFormat.AddSemicolonAndComma));
                        }
                    }

                    // Namespace entries appear only when CanShowNamespaceIntelliSense is set;
                    // libraries with a blank NameSpace are skipped, and two libraries sharing one
                    // namespace give two entries.
                    if (CanShowNamespaceIntelliSense)
                    {
                        completionDataType = CompletionDataType.NameSpace;
                        var libraryList = libraryFunction?.LibraryManager?.ProgrammingLibraryList;
                        if (libraryList != null && libraryList.Any())
                        {
                            foreach (var lib in libraryList)
                            {
                                if (!string.IsNullOrWhiteSpace(lib.NameSpace))
                                {
                                    unsortData.Add(new CompletionData(lib.NameSpace, $"(Namespace) {lib.NameSpace}", completionDataType));
                                }
                            }
                        }

                    }

                    //排序
                    this.ReOrderComplationDataByText(unsortData, ref data);
                }
            }
        }

        /// <summary>
        /// Chooses the entry shape from the variable's type. An instance of a function block found
        /// by programmingProject gets call-style entries, an array gets its name with
        /// ArrayVarNameExtension appended, and anything else gets its bare name. Only that last
        /// case checks for an existing entry with the same text ignoring case; a null list or
        /// variable adds nothing.
        /// </summary>
        private void AddVariableCompletionData(List<ICompletionData> unsortData, Variable variable, CompletionDataType completionDataType)
        {
            if (unsortData != null && variable != null)
            {
                string completeName;
                // Only derived types carry a name to look up; elementary types leave this null and
                // fall through to the array or plain case.
                string datyTypeName = (variable.DataType as DerivedType)?.Name;
                POU pou = null;
                if (!string.IsNullOrWhiteSpace(datyTypeName))
                {
                    if (programmingProject?.TryGetFbPouByName(datyTypeName, out pou) == true)
                    {
                        var inputVars = pou?.GetVarWorkSheet()?.VariableWorkSheet;
                        var inputVarNames = TextEditorUtility.GetInputVariables(inputVars)?.Select(x => x.Name);
                        var outputVarNames = TextEditorUtility.GetOutputVariables(inputVars)?.Select(x => x.Name);
                        // With CanShowFbMember on, an instance named Timer1 yields two entries:
                        // "Timer1" with the plain description and "Timer1 (params[])" as a call
                        // with inputs and outputs; with it off, only "Timer1" is listed, in call
                        // form.
                        if (intelliSenseFunction?.CanShowFbMember == true)
                        {
                            completeName = variable.Name;
                            unsortData.Add(new CompletionData(
                            completeName,
                            this.GetVariableDescription(variable),
                            completionDataType));

                            completeName = $"{variable.Name} (params[])";
                            unsortData.Add(new CompletionData(
                            completeName,
                            this.GetVariableDescription(variable, true),
                            completionDataType,
                            inputVarNames,
                            outputVarNames,
                            CallType: InvokerFormat.AddParentheseAndEmpty));
                        }
                        else
                        {
                            completeName = variable.Name;
                            unsortData.Add(new CompletionData(
                            completeName,
                            this.GetVariableDescription(variable, true),
                            completionDataType,
                            inputVarNames,
                            outputVarNames,
                            CallType: InvokerFormat.AddParentheseAndEmpty));
                        }
                        // Returning here keeps a function block instance from being added again by
                        // the cases below, and it also means such entries never pass the duplicate
                        // check.
                        return;
                    }
                }

                // Arrays are listed under a decorated name and are not deduplicated, so two array
                // variables with one name give two entries.
                if (variable.DataType is ArrayType)
                {
                    completeName = $"{variable.Name}{ArrayVarNameExtension}";
                    unsortData.Add(new CompletionData(
                    completeName,
                    this.GetVariableDescription(variable),
                    completionDataType));
                }
                else
                {
                    // The comparison covers everything collected so far, including fixed entries,
                    // so a variable named like a fixed entry is left out without notice.
                    if (unsortData != null && !unsortData.Any(x => x.Text.Equals(variable.Name, StringComparison.InvariantCultureIgnoreCase)))
                    {
                        completeName = variable.Name;
                        unsortData.Add(new CompletionData(
                            completeName,
                            this.GetVariableDescription(variable),
                            completionDataType));
                    }
                }
            }
        }

        /// <summary>
        /// Lists the members of variableName that searchLogic matches against targetTypes, sorted
        /// by Text, and appends them to data without clearing it first. If searchLogic is null or
        /// nothing matches, data is unchanged.
        /// </summary>
        protected override void AddMemberCompletionData(IList<ICompletionData> data, string variableName)
        {
            if (this.searchLogic != null)
            {
                List<ICompletionData> unsortData = new List<ICompletionData>();
                if (this.searchLogic.TryGetMatchedItems(variableName, this.targetTypes, ref unsortData))
                {
                    foreach (var item in unsortData.OrderBy(x => x.Text))
                    {
                        data.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the line just above the caret, so it expects to run right after a line break. When
        /// that line starts with a block keyword and ends in a trigger word, the line is replaced
        /// by itself, an indented empty body line and the matching END_ line, and the method
        /// returns true; otherwise nothing changes and it returns false. A null textArea yields no
        /// tokens and false.
        /// </summary>
        protected override bool AutoCodeSnippet(TextArea textArea)
        {
            bool isTriggerKeyword = false;

            string[] splitStr = new string[] { " ", "\t" };
            //获取输入关键字时所在行的全部内容
            DocumentLine preLine = textArea?.Document.GetLineByNumber(textArea.Caret.Line - 1);
            // startOffset and endOffset bound the previous line without its line break; both are
            // zero when there is no such line.
            int startOffset = preLine?.Offset ?? 0;
            int endOffset = preLine != null ? preLine.Offset + preLine.Length : 0;
            string str = textArea?.Document.GetText(startOffset, preLine?.Length ?? 0);
            // Splitting on spaces and tabs with empty entries removed turns "  IF  a THEN" into
            // IF, a, THEN; the first token picks the block and the last one decides whether to
            // expand.
            string[] arrLine = str?.TrimStart().Split(splitStr, StringSplitOptions.RemoveEmptyEntries);
            int arrStrLen = arrLine?.Length ?? 0;

            if (arrStrLen > 0)
            {
                if (IsAutoCodeSnippetKeyword(arrLine[0]))
                {
                    //输入关键字之前的内容是个闭环语句时，不触发代码块
                    if (!foldingManager.GetFoldingsContaining(startOffset).Where(x => x.StartOffset == startOffset).Any()
                        || HasMatchKeywordBefore(textArea, startOffset, arrLine[0]))
                    {
                        // Searching up to endOffset includes the current line, so the last
                        // whole-word match is normally the keyword just typed, and padding is
                        // whatever precedes it on its line; for "    FOR i := 1 TO 10 DO" that is
                        // four spaces. The regex is case-sensitive and looks for the keyword
                        // exactly as typed.
                        int lastKeywordMatchStartOffset = this.FindLastMatchKeywordBefore(textArea, endOffset, arrLine[0]);
                        string padding = string.Empty;
                        if (lastKeywordMatchStartOffset > -1)
                        {
                            DocumentLine lastKeywordLine = textArea.Document.GetLineByOffset(lastKeywordMatchStartOffset);
                            padding = textArea.Document.GetText(lastKeywordLine.Offset, lastKeywordMatchStartOffset - lastKeywordLine.Offset);
                        }

                        isTriggerKeyword = false;
                        // Each case expands either when the line ends with the keyword itself or
                        // when it ends with the word that completes the block header (THEN, OF,
                        // DO); REPEAT expands only on a trailing REPEAT.
                        switch (arrLine[0].ToUpper())
                        {
                            case "IF":
                                if (arrLine.Last().ToUpper() == "IF")
                                {
                                    string Keyword = "IF";

                                    //将关键字根据设置自动替换为大写或者小写
                                    if (KeywordToUpper(ref str, Keyword))
                                    {
                                        // For "  IF" with two spaces of padding, str becomes the
                                        // keyword line, then "  \t" as the body line indented one
                                        // tab past the padding, then "  END_IF;".
                                        str += "\n" + padding + "\t\n" + padding + "END_IF;";
                                        isTriggerKeyword = true;
                                    }
                                }
                                else if (arrLine.Last().ToUpper() == "THEN" && arrStrLen > 2)
                                {
                                    string Keyword = "IF";
                                    // The opening keyword is recased too, but only the result for
                                    // THEN decides whether the block is expanded.
                                    KeywordToUpper(ref str, Keyword);
                                    Keyword = "THEN";

                                    if (KeywordToUpper(ref str, Keyword))
                                    {
                                        str += "\n" + padding + "\t\n" + padding + "END_IF;";
                                        isTriggerKeyword = true;
                                    }
                                }
                                break;

                            case "CASE":
                                if (arrLine.Last().ToUpper() == "CASE")
                                {
                                    string Keyword = "CASE";

                                    //将关键字根据设置自动替换为大写或者小写
                                    if (KeywordToUpper(ref str, Keyword))
                                    {
                                        str += "\n" + padding + "\t\n" + padding + "END_CASE;";
                                        isTriggerKeyword = true;
                                    }
                                }
                                else if (arrLine.Last().ToUpper() == "OF")
                                {
                                    string Keyword = "CASE";
                                    KeywordToUpper(ref str, Keyword);
                                    Keyword = "OF";

                                    if (KeywordToUpper(ref str, Keyword))
                                    {
                                        str += "\n" + padding + "\t\n" + padding + "END_CASE;";
                                        isTriggerKeyword = true;
                                    }
                                }
                                break;

                            case "WHILE":
                                if (arrLine.Last().ToUpper() == "WHILE")
                                {
                                    string Keyword = "WHILE";

                                    //将关键字根据设置自动替换为大写或者小写
                                    if (KeywordToUpper(ref str, Keyword))
                                    {
                                        str += "\n" + padding + "\t\n" + padding + "END_WHILE;";
                                        isTriggerKeyword = true;
                                    }
                                }
                                else if (arrLine.Last().ToUpper() == "DO")
                                {
                                    string Keyword = "WHILE";
                                    KeywordToUpper(ref str, Keyword);
                                    Keyword = "DO";

                                    if (KeywordToUpper(ref str, Keyword))
                                    {
                                        str += "\n" + padding + "\t\n" + padding + "END_WHILE;";
                                        isTriggerKeyword = true;
                                    }
                                }
                                break;

                            case "REPEAT":
                                if (arrLine.Last().ToUpper() == "REPEAT")
                                {
                                    string Keyword = "REPEAT";

                                    //将关键字根据设置自动替换为大写或者小写
                                    if (KeywordToUpper(ref str, Keyword))
                                    {
                                        str += "\n" + padding + "\t\n" + padding + "END_REPEAT;";
                                        isTriggerKeyword = true;
                                    }
                                }
                                break;

                            case "FOR":
                                if (arrLine.Last().ToUpper() == "FOR")
                                {
                                    string Keyword = "FOR";

                                    //将关键字根据设置自动替换为大写或者小写
                                    if (KeywordToUpper(ref str, Keyword))
                                    {
                                        str += "\n" + padding + "\t\n" + padding + "END_FOR;";
                                        isTriggerKeyword = true;
                                    }
                                }
                                else if (arrLine.Last().ToUpper() == "DO")
                                {
                                    string Keyword = "FOR";
                                    KeywordToUpper(ref str, Keyword);
                                    Keyword = "DO";

                                    if (KeywordToUpper(ref str, Keyword))
                                    {
                                        str += "\n" + padding + "\t\n" + padding + "END_FOR;";
                                        isTriggerKeyword = true;
                                    }
                                }
                                break;
                        }

                        if (isTriggerKeyword)
                        {
                            // Replacing exactly preLine.Length characters keeps the line break
                            // after the line, so the caret's line is pushed down by the two added
                            // lines.
                            this.TextEditorView.Document.Replace(startOffset, preLine.Length, str);
                            //整理选择位置（光标移动到指定位置）
                            this.TextEditorView.TextArea.Caret.Line = this.TextEditorView.TextArea.Caret.Line - 2;
                            this.TextEditorView.TextArea.Caret.Column = this.TextEditorView.TextArea.Caret.Column + IndentSize;
                        }
                    }
                }
            }

            return isTriggerKeyword;
        }

        /// <summary>
        /// Case-insensitive test for the five block keywords AutoCodeSnippet can expand, so "for"
        /// and "For" both pass.
        /// </summary>
        private bool IsAutoCodeSnippetKeyword(string keyword)
        {
            bool isKeyWord = false;
            string upperKeyword = keyword.ToUpper();
            if (upperKeyword.Equals("IF") || upperKeyword.Equals("CASE") || upperKeyword.Equals("WHILE") || upperKeyword.Equals("REPEAT") || upperKeyword.Equals("FOR"))
            {
                isKeyWord = true;
            }

            return isKeyWord;
        }

        /// <summary>
        /// Scans the document text before beforeOffset for whole-word, case-sensitive occurrences
        /// of keyword and returns true at the first one that is neither inside a comment nor the
        /// start of a fold. An offset of zero, a null textArea or a blank keyword gives false.
        /// </summary>
        private bool HasMatchKeywordBefore(TextArea textArea, int beforeOffset, string keyword)
        {
            if (textArea != null && !string.IsNullOrWhiteSpace(keyword) && beforeOffset > 0)
            {
                string keywordSource = textArea.Document.GetText(0, beforeOffset);
                // The word boundaries stop IF inside END_IF or ELSIF from matching, since letters
                // and underscores are word characters.
                Regex reg = new Regex($@"\b{keyword}\b");
                if (reg.IsMatch(keywordSource))
                {
                    var matchCollection = reg.Matches(keywordSource);
                    for (int i = 0; i < matchCollection.Count; i++)
                    {
                        // A match that starts a fold belongs to a block whose end was found; a
                        // match that starts none counts as an open block.
                        if (!this.IsComment(this.TextEditorView, matchCollection[i].Index, matchCollection[i].Length)
                            && !foldingManager.GetFoldingsContaining(matchCollection[i].Index).Where(x => x.StartOffset == matchCollection[i].Index).Any())
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the start offset of the last whole-word, case-sensitive match of keyword in the
        /// text before beforeOffset, or -1 when none exists or the inputs are unusable. Unlike
        /// HasMatchKeywordBefore, matches inside comments or at fold starts are counted.
        /// </summary>
        private int FindLastMatchKeywordBefore(TextArea textArea, int beforeOffset, string keyword)
        {
            int startOffset = -1;
            if (textArea != null && !string.IsNullOrWhiteSpace(keyword) && beforeOffset > 0)
            {
                string keywordSource = textArea.Document.GetText(0, beforeOffset);
                Regex reg = new Regex($@"\b{keyword}\b");
                if (reg.IsMatch(keywordSource))
                {
                    var matchCollection = reg.Matches(keywordSource);
                    // Matches arrive in document order, so the final one is the occurrence nearest
                    // to beforeOffset.
                    startOffset = matchCollection[matchCollection.Count - 1].Index;
                }
            }

            return startOffset;
        }
    }
}
