/*
 * Keeps this editor view model in step with its AvalonEdit editor, and removes those links on
 * dispose. Edits typed in the view are copied back only while offline or in edit mode. Rename and
 * variable events update the editor name or reach an overridable hook. Navigation helpers select
 * ranges and jump to line numbers clamped to the document. Highlighting-based checks ask whether a
 * range sits inside a comment or a named color. Regex helpers upper-case keywords and find the
 * call name before the caret. On dispose, the editor, shell and window handlers are unsubscribed
 * before base disposal.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Caliburn.Micro;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Programming.TextEditor.FindReplace;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Tag;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Highlighting;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.Library;
using System.Text.RegularExpressions;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.VariableTable;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.Function.Notify;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;

namespace PelreLin.DranoVel.Programming.TextEditor
{
   public abstract partial class TextEditorViewModel : DeviceDocumentPanelViewModel, ITextAddSymbol, ITextAutoComplete, ITextBookmarkable, ITextInvokeFbInstance, ITextOnLine, IDebugable, IDebugFunction, IOnlineEditFunction, ITextCommandRerouter, ICommandRerouter, ITextErrorHandle, ITextFindReplace, IFindReplace, ITextFoldable, ITextZoomable
   {
      /// <summary>
      /// Static, so the image is loaded once when the type is first used and is shared by every
      /// editor instance.
      /// </summary>
      protected static ImageSource iconStartContinueRun = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ContinueRun.ico"));

      protected static ImageSource iconStopContinueRun = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ContinueRun_Stop.ico"));

      protected readonly static double MAX_ZOOM_VALUE = 400;

      protected readonly static double MIN_ZOOM_VALUE = 50;

      protected readonly static int MOUSE_ZOOM_RATIO = 10;

      protected readonly static double DefaultFontSize = 12;

      protected readonly static int DefaultIndenntSize = 2;

      /// <summary>
      /// 猜: 用作切割 standard 函数名 和 inline 函数参数间所用的分割符
      /// 分割依据来自于 libXML.GetInputParametersByApiName 的 split 操作
      /// </summary>
      protected readonly static char[] standardSplitOperators = new char[] { '(', ')', ':', '^', '+', '-', '*', '/', '*', '<', '>', '=', '&', ';', '@', '#' };

      /// <summary>
      /// Backed by byte with default numbering, so ASSIGN is 0 through CASE at 5; reordering the
      /// members changes every index.
      /// </summary>
      private enum CodeTemplateIndex : byte
      {
         ASSIGN,
         IF,
         REPEAT,
         WHILE,
         FOR,
         CASE
      }

      /// <summary>
      /// In any mode other than OFFLINE or EDIT, edits shown in the view are neither stored in Text
      /// nor passed to OnDocToPou; when they are, Text is assigned before OnDocToPou runs.
      /// </summary>
      public virtual void TextEditorView_TextChanged(object sender, EventArgs e)
      {
         if (onLineStatus == ONLINE_MODE.OFFLINE || onLineStatus == ONLINE_MODE.EDIT)
         {
            Text = TextEditorView.Text;
            OnDocToPou();
         }
      }

      /// <summary>
      /// The null-conditional lets a null event argument through without effect, and only a change
      /// to "Name" recomputes the editor name.
      /// </summary>
      public void PouOrDut_PropertyChanged(object sender, PropertyChangedEventArgs e)
      {
         if (e?.PropertyName == "Name")
         {
            EditorName = GetEditorName();
         }
      }

      /// <summary>
      /// SfcElementName is stored before GetEditorName is called, so an override can read the new
      /// name; a null NewItem leaves both names unchanged.
      /// </summary>
      public void SfcElement_NameChanged(object sender, NameChangedEventArgs e)
      {
         if (e.NewItem != null)
         {
            this.SfcElementName = e.NewItem;
            EditorName = GetEditorName();
         }
      }

      /// <summary>
      /// The base version yields an empty name; derived editors override it to build their title.
      /// </summary>
      protected virtual string GetEditorName()
      {
         return string.Empty;
      }

      protected void OnProjectModified(object sender, ProjectModifiedEventArgs e)
      {                                               
      }

      /// <summary>
      /// A null event is ignored.
      /// </summary>
      protected void OnVarModified(object sender, VarModifiedEventArgs e)
      {
         if (e == null)
         {
            return;
         }

         Scope scope = e.Scope;
         string ownerName = e.Owner;
         string oldVarName = e.OldVarName;
         string newVarName = e.NewVarName;

         //这里只考虑 Type 需要 Edit 的情况,Edit,Add,Delete 则不许发送通知
         if (scope == Scope.ENVIRONMENT || LocalVarWorkSheet.Name.Equals(ownerName))
         {
            // Both names must be non-empty, so an event where either name is null or empty never
            // reaches the hook; only environment-scoped changes or those owned by the local
            // worksheet get this far.
            if (!String.IsNullOrEmpty(oldVarName) && !String.IsNullOrEmpty(newVarName))
            {
               OnVarModifiedHook(oldVarName, newVarName);
            }
         }                     
      }

      /// <summary>
      /// Empty in the base class; derived editors override it to act on a variable rename.
      /// </summary>
      protected virtual void OnVarModifiedHook(string oldVarName, string newVarName)
      {
      }

      /// <summary>
      /// Replaces the whole document text in one assignment.
      /// </summary>
      public void ReplaceText(string input)
      {
         TextEditorView.Text = input;
      }

      /// <summary>
      /// 先判断文本是否满足选择条件,才做选择操作
      /// 此函数一般作用于Find Replace 后, 选择被替换后的文本
      /// </summary>
      /// <param name="offset"></param>
      /// <param name="length"></param>
      /// <returns></returns>
      public bool SelectText(int offset, int length)
      {
         bool result = true;
         // Nothing is selected when the range leaves the text; e.g. with 10 characters, offset 8
         // and length 3 end at 11, so the method returns false.
         if (offset < 0 || offset + length > TextEditorView.Text.Length)
         {
            result = false;
         }
         else
         {
            TextEditorView.Select(offset, length);
            // Scrolls so the selected text is visible after a successful selection.
            Caret.BringCaretToView();
         }
         return result;
      }

      /// <summary>
      /// IsActive is set even when editor is null, so the document is activated although nothing is
      /// selected.
      /// </summary>
      protected void JumpToText(ICSharpCode.AvalonEdit.TextEditor editor, int offset, int length)
      {
         this.IsActive = true;
         if (editor != null)
         {
            editor.Select(offset, length);
            editor.CaretOffset = offset + length; //由于 avalonEdit 的特性, CaretOffset 的属性必须设置, 否则如果选择的文本都是处于当前视野内时, 画面不会更新
            editor.TextArea.Caret.Show();//似乎没有必要
            editor.TextArea.Caret.BringCaretToView();
         }
      }

      public void JumpToText(int line, int offset = 0, int length = 0)
      {
         //if offset > 0, jump to the specific errorback position
         if (offset > 0)
         {
            JumpToText(TextEditorView, offset, length);
            return;
         }

         //Jump to line
         DocumentLine documentline = GetValidDocumentLine(line);

         if (documentline != null)
         {
            JumpToText(TextEditorView, documentline.Offset, length);
         }
      }

      protected DocumentLine GetValidDocumentLine(int line)
      {
         DocumentLine documentline;
         int max = TextEditorView.Document.LineCount;

         if (line > TextEditorView.Document.LineCount)
         {
            documentline = TextEditorView.Document.GetLineByNumber(max);
         }
         else if (line < 1)
         {
            documentline = TextEditorView.Document.GetLineByNumber(1);
         }
         else
         {
            documentline = TextEditorView.Document.GetLineByNumber(line);
         }

         return documentline;
      }

      /// <summary>
      /// DocumentLine.Length excludes the line delimiter, and the line number is clamped first.
      /// </summary>
      public int GetLength(int line)
      {
         return GetValidDocumentLine(line).Length;
      }

      /// <summary>
      /// findText is used as a case-insensitive regex pattern; every match is replaced by the
      /// upper-cased findText, but index and length describe only the first match. E.g. "if x then
      /// If y" with "if" gives index 0, length 2 and "IF x then IF y"; without a match both outs
      /// stay -1 and source is unchanged.
      /// </summary>
      protected bool KeywordToUpper(ref string source, string findText, out int index, out int length)
      {
         Regex rx = new Regex(findText, RegexOptions.IgnoreCase);
         Match match = rx.Match(source);
         index = -1;
         length = -1;
         if (match.Success)
         {
            index = match.Index;
            length = match.Length;
            source = rx.Replace(source, findText?.ToUpper());
            return true;
         }
         return false;
      }

      /// <summary>
      /// Same replacement as the overload above, without reporting where the first match was.
      /// </summary>
      protected bool KeywordToUpper(ref string source, string findText)
      {
         Regex rx = new Regex(findText, RegexOptions.IgnoreCase);
         Match match = rx.Match(source);
         if (match.Success)
         {
            source = rx.Replace(source, findText?.ToUpper());
            return true;
         }
         return false;
      }
      /// <summary>
      /// 该方法用于编辑器添加特殊字符, 对于特殊字符不能当作 comment处理. 
      /// 比较 informer
      /// a. ST : 添加 assign 符号 := , 但 colorful highlighting 是以单行作为基本单位, 仅以 : 判断, 范围是不超过当前行的
      ///          比如把 := 作为 comment,方案如下:
      ///          1. var editor = writeline(该行) -->  editor=writeline(该行) : XXX 合法, 实际上是 comment, 这样子显然不可行
      ///          2. FOR x = FALSE --> FOR x := FALSE
      ///          这就要求区分当前行为FOR,WHILE,CASE(CASE不存在),IF 这几种场合, 显然这种检测比较繁琐, 还需要单独编辑区分场合.......
      /// b. LD : 添加 contact, 暂未发现这方面存在的文本，与 comment 同时添加暂不影响使用，先不处理
      /// c. FBD: 添加 contact, 暂未发现这方面存在的文本，与 comment 同时添加暂不影响使用，先不处理
      /// </summary>
      /// <param name="editor"></param>
      /// <param name="offset"></param>
      /// <param name="inputText"></param>
      /// <returns></returns>
      protected bool IsComment(ICSharpCode.AvalonEdit.TextEditor editor, int offset, string inputText)
      {
         // Answers whether text typed at offset would be colored as "Comment". It highlights only
         // the line holding offset, because a highlight spans a single line.
         bool ret = false;
         //text editor may be null, such as in graphic language
         if (editor != null)
         {
            //offset是文本新增的位置, inputText 是输入的文本
            TextDocument document = editor.Document;
            IHighlightingDefinition colorful = editor.SyntaxHighlighting;

            //这里 document 仅能判断该行的 colorful
            if (editor.SyntaxHighlighting != null && inputText != null)
            {
               int lineNumber = document.GetLineByOffset(offset).LineNumber;
               // The typed text is inserted only long enough to highlight the line, then removed.
               // The line number is taken before the insert, so it still names the line that holds
               // offset. Both steps work on a separate copy, so the live document is left untouched.
               TextDocument tempDocument = new TextDocument(document.Text);
               tempDocument.Insert(offset, inputText);
               HighlightedLine highlightingLine = new DocumentHighlighter(tempDocument, colorful).HighlightLine(lineNumber);
               tempDocument.Remove(offset, inputText.Length);

               // The loop does not stop at a hit, so a later non-matching section cannot reset ret
               // once it is true.
               foreach (HighlightedSection section in highlightingLine.Sections)
               {
                  // The typed span must fit wholly inside one comment-colored section. E.g. a
                  // section at offset 10 with length 20 covers 10–30, so 3 characters typed at 15
                  // end at 18 and count, while at 29 they end at 32 and do not.
                  if (section.Offset <= offset && offset + inputText.Length <= section.Offset + section.Length
                     && section.Color == colorful.GetNamedColor("Comment"))
                  {
                     ret = true;
                  }
               }
            }
         }
         return ret;
      }

      protected virtual bool IsComment(ICSharpCode.AvalonEdit.TextEditor editor, int offset, int length)
      {
         // Same test as the overload above, but on text already in the document, so the live
         // document is highlighted directly without a copy.
         bool ret = false;
         //text editor may be null, such as in graphic language
         if (editor != null)
         {
            //offset是文本新增的位置, inputText 是输入的文本
            TextDocument document = editor.Document;
            IHighlightingDefinition colorful = editor.SyntaxHighlighting;

            //这里 document 仅能判断该行的 colorful
            if (colorful != null)
            {
               int lineNumber = document.GetLineByOffset(offset).LineNumber;
               HighlightedLine highlightingLine = new DocumentHighlighter(document, colorful).HighlightLine(lineNumber);
               foreach (HighlightedSection section in highlightingLine.Sections)
               {
                  if (section.Offset <= offset && offset + length <= section.Offset + section.Length
                     && section.Color == colorful.GetNamedColor("Comment"))
                  {
                     ret = true;
                  }
               }
            }
         }
         return ret;
      }

      protected virtual bool IsMatchedColor(ICSharpCode.AvalonEdit.TextEditor editor, int offset, int length, string colorName)
      {
         // Generalizes the comment check to any color name; the color is resolved through the
         // highlighter here, not through the highlighting definition.
         bool ret = false;
         //text editor may be null, such as in graphic language
         if (editor != null)
         {
            //offset是文本新增的位置, inputText 是输入的文本
            TextDocument document = editor.Document;
            IHighlightingDefinition colorful = editor.SyntaxHighlighting;

            //这里 document 仅能判断该行的 colorful
            if (colorful != null)
            {
               int lineNumber = document.GetLineByOffset(offset).LineNumber;
               IHighlighter highlighter = new DocumentHighlighter(document, colorful);
               HighlightedLine highlightingLine = highlighter.HighlightLine(lineNumber);
               foreach (HighlightedSection section in highlightingLine.Sections)
               {
                  if (section.Offset <= offset && offset + length <= section.Offset + section.Length
                     && section.Color == highlighter.GetNamedColor(colorName))
                  {
                     ret = true;
                  }
               }
            }
         }
         return ret;
      }

      /// <summary>
      /// 优化: 在 IntelliSense 窗口中，当光标处于输入参数时该函数返回错误的结果，
      ///        应该先判断光标是否处于 API 内的询问参数处,如果是 API，则遍历其参数列表，并返回最贴近当前光标位置的 API
      /// </summary>
      /// <param name="document"></param>
      /// <param name="offset"></param>
      /// <returns></returns>
      protected string GetClosetFuncNameByBackwardSearch(TextDocument document, int offset)
      {
         // Looks back from offset on the current line for the last identifier followed by optional
         // whitespace and "(". E.g. "x := Struct1.FB1(a, MAX(" with the caret at the end yields
         // "MAX". Names may contain dots, so "Struct1.FB1" can be returned whole. The pattern
         // needs at least two characters, so a one-letter call is not found.
         Match match = null;

         if (document != null)
         {
            DocumentLine documentLine = document.GetLineByOffset(offset);
            string text = document.GetText(documentLine.LineNumber);

            //遍历所有的()情况. 因为要考虑 )(户 )Struct1.FB1((等奇怪情况
            //在遍历过程不断更新 text 中的内容
            MatchCollection matchCollection1 = System.Text.RegularExpressions.Regex.Matches(text = text.Substring(0, offset - documentLine.Offset), @"[a-zA-Z_][\w.]+(\s+)?\(");

            // Without any match, or with a null document, the method returns null.
            if (matchCollection1.Count > 0)
            {
               text = text.Substring(matchCollection1[matchCollection1.Count - 1].Index);
               // The lookahead keeps the "(" and spacing out of the returned value.
               match = System.Text.RegularExpressions.Regex.Match(text, @"[a-zA-Z_][\w.]+(?=(\s+)?\()");
            }
         }
         return match == null ? null : match.Value;
      }
      #region Dispose Methods
      /// <summary>
      /// Handlers are removed before base disposal so no editor, shell or window event can reach
      /// this instance while it is torn down.
      /// </summary>
      protected override void OnDispose()
      {
         DetachAllEvents();
         base.OnDispose();
      }

      /// <summary>
      /// Unsubscribes the handlers by name; each must be the same method that was attached or the
      /// removal has no effect.
      /// </summary>
      private void DetachAllEvents()
      {
         PouOrDut_DetachEvents();

         searchManager.CloseWindow();

         this.TextEditorView.GotFocus -= View_GotFocus;
         // The shell outlives this editor, and its event holds a reference to the handler, so
         // leaving it subscribed would keep this view model reachable.
         IoC.Get<IShell>().ThemeChanged -= SHell_ThemeChanged;
         TextEditorView.TextArea.TextView.SetBookmarkEvent -= this.OnSetBookmark;
         TextEditorView.Document.PropertyChanged -= TextDocument_PropertyChanged;
         TextEditorView.TextChanged -= RaiseTextChanged;
         TextEditorView.TextArea.TextEntered -= TextArea_TextEntered;
         TextEditorView.TextArea.TextEntering -= this.TextArea_TextEntering;
         TextEditorView.Document.Changing -= this.Document_Changing;
         TextEditorView.TextArea.TextView.VisualLinesChanged -= TextView_VisualLinesChanged;
         TextEditorView.MouseHover -= TextEditor_MouseHover;
         TextEditorView.MouseHoverStopped -= TextEditor_MouseHoverStopped;
         this.PropertyChanged -= TextEditorViewModel_PropertyChanged;
         // The variable table view and parent window may not exist, hence the null checks before
         // detaching.
         if (VariableTableView != null)
         {
            VariableTableView.GotFocus -= View_GotFocus;
         }
         // The null-conditional chain yields null unless the add-symbol window exists and its
         // content and data context have the expected types, in which case nothing is detached.
         AddSymbolViewModel viewmodel = (addSymbolWindow?.CustomContent as AddSymbolView)?.DataContext as AddSymbolViewModel;
         if (viewmodel != null)
         {
            viewmodel.Confirmed -= AddSymbolViewModel_Confirmed;
            viewmodel.Cancel -= AddSymbolViewModel_Cancel;
         }

         DeviceInfoObject_DetachEevnts();

         if (parentWindow != null)
         {
            this.parentWindow.LocationChanged -= ParentWindow_LocationChanged;
         }
      }

      ~TextEditorViewModel()
      {
      }

      /// <summary>
      /// Only "MetropolisDark" and "Office2016White" are matched, by exact string; any other theme
      /// leaves the foreground as it was.
      /// </summary>
      protected virtual void SHell_ThemeChanged(object sender, EventArgs e)
      {
         var shell = IoC.Get<IShell>();
         if (shell.ThemeName == "MetropolisDark")
         {
            TextEditorView.Foreground = new SolidColorBrush(Colors.White);
         }
         else if (shell.ThemeName == "Office2016White")
         {
            TextEditorView.Foreground = new SolidColorBrush(Colors.Black);
         }
      }
      #endregion      
   }
}
