/*
 * Manages the editor's online, debug and print behaviour. Online and debug status set whether the
 * editor is read-only, which colors it uses and which toolbars are visible. Debug toolbar actions
 * never act on the program here: each raises an event for a listener. Reported program locations
 * come back through JumpToBreakPoint and RunToBreakPoint, which mark breakpoints or highlight the
 * running line. Printing builds one diagram item from the editor text and shows or prints it. The
 * file also shows function hints under the mouse, sends monitor writes and bit forcing to the
 * device adaptors, and clamps zoom.
 */
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.IntelliSense;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.UI.Utility.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Threading;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Mvvm;
using DevExpress.Xpf.Diagram;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.CodeCompletion;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Editing;
using ICSharpCode.AvalonEdit.Folding;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Rendering;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Printing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Clipboard = System.Windows.Clipboard;
using Point = System.Windows.Point;
using TextRange = System.Windows.Documents.TextRange;
using Timer = System.Timers.Timer;
using DelegateFunction = PelreLin.DranoVel.Programming.UI.Utility.DelegateFunction;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    public abstract partial class TextEditorVM : DeviceDocumentPanelViewModel, IFindReplace, IDebugFunction, IOnlineEditFunction
    {
        /// <summary>
        /// A library function-block POU is always read-only and also hides the online-edit toolbar.
        /// Other POUs and data types can be edited only under the conditions below. Any other kind
        /// of object leaves the current state untouched. Each branch sets IsReadOnly together with
        /// OnlyMouseLeftButtonSelectLine, so the selection behaviour always matches the read-only
        /// state.
        /// </summary>
        protected virtual void SetReadOnlyStatus()
        {
            if (LanguageEditorUtility.IsLibFbPou(PouOrDut as POU))
            {
                this.IsReadOnly = true;
                this.OnlyMouseLeftButtonSelectLine(true);
                this.OnlineEditToolbarVisible = false;
                return;
            }
            if (this.pouOrDut is POU)
            {
                // Because && binds tighter than ||, this reads as: not an FB instance AND
                // ((OFFLINE and the device not marked CanNotEdit) OR (EDIT and
                // CheckOnlineEditTarget passes)). A null deviceInfoObject gives null != true,
                // which is true, so offline editing is allowed when there is no device object.
                if (!this.IsFBInstance && (this.onLineStatus == ONLINE_MODE.OFFLINE && this.deviceInfoObject?.CanNotEdit != true || this.onLineStatus == ONLINE_MODE.EDIT && this.CheckOnlineEditTarget()))
                {
                    this.IsReadOnly = false;
                    this.OnlyMouseLeftButtonSelectLine(false);
                    return;
                }
                this.IsReadOnly = true;
                this.OnlyMouseLeftButtonSelectLine(true);
                return;
            }
            else if (this.pouOrDut is DataType)
            {
                // Data types have no online-edit path, so they are editable only offline on a
                // device not marked CanNotEdit.
                if (this.onLineStatus == ONLINE_MODE.OFFLINE && this.deviceInfoObject?.CanNotEdit != true)
                {
                    this.IsReadOnly = false;
                    this.OnlyMouseLeftButtonSelectLine(false);
                    return;
                }
                this.IsReadOnly = true;
                this.OnlyMouseLeftButtonSelectLine(true);
                return;
            }
        }

        /// <summary>
        /// SetTextViewColors picks between this set and SetReadWriteColors from IsReadOnly. This
        /// set turns off matched-string highlighting and swaps in the online background, caret and
        /// current-line brushes.
        /// </summary>
        protected void SetReadOnlyColors()
        {
            this.TextEditorView.Options.HighlightMatchedStrings = false;
            this.TextEditorView.Background = this.onlineBackGroundBrush;
            this.Caret.CaretBrush = this.onlineCaretBrush;
            this.TextEditorView.TextArea.TextView.CurrentLineBackground = onlineCurrentLineBrush;
        }

        protected void SetReadWriteColors()
        {
            this.TextEditorView.Options.HighlightMatchedStrings = true;
            this.TextEditorView.Background = this.offlineBackGroundBrush;
            this.Caret.CaretBrush = this.offlineCaretBrush;
            this.TextEditorView.TextArea.TextView.CurrentLineBackground = offlineCurrentLineBrush;
        }

        /// <summary>
        /// Going online clears the caret and selection first and shows both toolbars. onLineStatus
        /// is refreshed before IsOnlineChanged is raised, so handlers read the new status.
        /// </summary>
        protected virtual void OnLineChanged()
        {
            if (this.IsOnline)
            {
                this.ClearSelection();
                this.DebugToolbarVisible = true;
                this.OnlineEditToolbarVisible = true;
            }
            else
            {
                this.DebugToolbarVisible = false;
                this.OnlineEditToolbarVisible = false;
            }
            this.onLineStatus = this.GetOnlineStatus();
            this.IsOnlineChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Moving the caret to TextLocation.Empty as well as clearing the selection leaves no caret
        /// position that an online command could act on.
        /// </summary>
        protected void ClearSelection()
        {
            TextArea editorTxtArea = this.TextEditorView.TextArea;
            editorTxtArea.Caret.Location = TextLocation.Empty;
            editorTxtArea.ClearSelection();
        }

        /// <summary>
        /// Swaps the toolbar icon and mirrors the stop-enabled flag from IsContinueRun, then passes
        /// the new value to subscribers.
        /// </summary>
        protected void ContinueRunChanged()
        {
            if (this.IsContinueRun)
            {
                this.ContinueRunIcon = iconStopContinueRun;
                this.Debug_StopContinueRunEnabled = true;
            }
            else
            {
                this.ContinueRunIcon = iconStartContinueRun;
                this.Debug_StopContinueRunEnabled = false;
            }
            this.IsContinueRunChanged?.Invoke(this.IsContinueRun);
        }

        /// <summary>
        /// SetEditorStatus is sent through InvokeHelper. When InvokeHelper is not supported, a
        /// change of online-edit target updates nothing.
        /// </summary>
        protected virtual void OnlineEditTargetChanged()
        {
            if (InvokeHelper.IsSupported)
            {
                InvokeHelper.Invoke(o =>
                {
                    this.SetEditorStatus();
                }, null, false);
            }
        }

        /// <summary>
        /// ReloadBreakPoint runs first, but it only raises its event while IsDebugMode is true.
        /// Leaving debug mode therefore reloads nothing, and instead clears the margin's
        /// breakpoints and the running-line highlight after subscribers have been told.
        /// </summary>
        protected void DebugModeChanged()
        {
            this.ReloadBreakPoint();
            this.IsDebugModeChanged?.Invoke(this, EventArgs.Empty);
            if (!this.IsDebugMode)
            {
                this.ClearAllBreakPoint();
                this.CancelHighLightRuningLine();
            }
        }

        /// <summary>
        /// isVisibleLine is passed straight to the text view. RunToBreakPoint passes false only for
        /// StepIn.
        /// </summary>
        public void HighLightRuningLine(int lineNumber, bool isVisibleLine = true)
        {
            var textView = this.TextEditorView.TextArea.TextView;
            textView.SetDebugRuningLine(lineNumber, isVisibleLine);
        }

        public void CancelHighLightRuningLine()
        {
            var textView = this.TextEditorView.TextArea.TextView;
            textView.CancelDebugRuningLine();
        }

        /// <summary>
        /// Clears only the breakpoint marks drawn in the margin, and does nothing if the margin or
        /// its view is missing. OnRemoveAllBreakPoints, by contrast, raises an event for the
        /// listener.
        /// </summary>
        public void ClearAllBreakPoint()
        {
            this.BookmarkMargin?.TextView?.ClearAllBreakPoints();
        }

        /// <summary>
        /// Both events are raised just before the preview item is rebuilt, by OnPrintPreview and
        /// OnPrint respectively.
        /// </summary>
        public event DelegateFunction.PrintPreviewHandler PrintPreviewEvent;

        public event DelegateFunction.PrintHandler PrintEvent;

        /// <summary>
        /// The same diagram control holds the single text item for both preview and print.
        /// </summary>
        public DiagramControl DevExpressPreviewDialog
        {
            get
            {
                return this.devExpressPreviewDialog;
            }
        }

        /// <summary>
        /// Each command is created on first access and cached, so bindings always get the same
        /// instance.
        /// </summary>
        public ICommand PrintPreviewCommand
        {
            get
            {
                return this._printPreviewCommand ?? (this._printPreviewCommand = DelegateCommandFactory.Create(this.OnPrintPreview, true));
            }
        }

        public ICommand PrintCommand
        {
            get
            {
                return this._printCommand ?? (this._printCommand = DelegateCommandFactory.Create(this.OnPrint, true));
            }
        }
        /// <summary>
        /// Printing follows keyboard focus. The variable table delegates to its own view model if
        /// that model implements IDocumentPanel. The text editor opens the preview and sets
        /// IsPreview but still returns false, so only the variable-table path can report true.
        /// </summary>
        public override bool PrintDocument(object sender)
        {
            bool result = false;

            if (this.FocusView?.Equals(this.VariableTableView) ?? false)
            {
                result = (this.VariableTableView?.DataContext as IDocumentPanel)?.PrintDocument(sender) ?? false;
            }
            else if (this.FocusView?.Equals(this.TextEditorView) ?? false)
            {
                this.OnPrintPreview();
                this.IsPreview = true;
            }

            return result;
        }

        /// <summary>
        /// Printing is never disabled from here; PrintDocument decides what focus allows.
        /// </summary>
        public override bool CanPrintDocument(object sender)
        {
            return true;
        }

        /// <summary>
        /// Subscribers are notified first, then the diagram item is rebuilt from the current text,
        /// so the preview always shows the latest content.
        /// </summary>
        public void OnPrintPreview()
        {
            if (this.PrintPreviewEvent != null)
            {
                PrintPreviewEvent();
            }
            this.LoadDevExpressPrintPreviewItem();
            this.devExpressPreviewDialog.ShowPrintPreview();
        }

        /// <summary>
        /// Rebuilds the single print item from the editor text, using the default printer's page
        /// settings for width and position. Items are cleared first so repeated previews do not
        /// stack copies. Add is the last step inside the try, so any exception leaves the dialog
        /// empty rather than stale, and the exception is swallowed.
        /// </summary>
        protected void LoadDevExpressPrintPreviewItem()
        {
            if (this.devExpressPreviewDialog.Items.Any())
            {
                this.devExpressPreviewDialog.Items.Clear();
            }

            try
            {
                PrintDocument pdoc = new PrintDocument();
                double left = pdoc.DefaultPageSettings.PrintableArea.X;
                double top = pdoc.DefaultPageSettings.PrintableArea.Y;
                // PaperSize.Width is in hundredths of an inch, so dividing by 100 gives inches;
                // for example, 827 becomes 8.27.
                double width = (pdoc.DefaultPageSettings.PaperSize.Width) / 100.0;
                string paperSize = pdoc.DefaultPageSettings.PaperSize.Kind.ToString();
                var sizes = pdoc.DefaultPageSettings.PrinterSettings.PaperSizes;

                printView.WordWrap = true;
                // The item width follows the paper: 8.27 × 120 = 992.4, plus the printable-area
                // left offset; with a left offset of 0 the width is 992.4. The diagram item below
                // reuses this MaxWidth as its Width.
                printView.MaxWidth = ((width * 120) + left);
                printView.Text = this.TextEditorView.Text;

                TextBlock tb1 = new TextBlock()
                {
                    Text = this.TextEditorView.Text,

                };

                // The item shows its own TextBlock with the same text. It is placed at the
                // printable-area origin, so the text starts inside the printer's margins.
                DiagramContentItem item = new DiagramContentItem
                {
                    Content = tb1,
                    CanResize = true,
                    CanRotate = false,
                    CanMove = true,
                    CanCopyWithoutParent = true,
                    CanDeleteWithoutParent = true,
                    CanDelete = true,
                    Background = Brushes.Transparent,
                    Foreground = Brushes.Black,
                    CollapseButtonVisibilityMode = default(DevExpress.Diagram.Core.CollapseButtonVisibilityMode),
                    Position = new Point(left, top),
                    IsHitTestVisible = true,
                    Width = printView.MaxWidth
                };

                this.devExpressPreviewDialog.HorizontalContentAlignment = HorizontalAlignment.Center;
                this.devExpressPreviewDialog.Items.Add(item);

            }
            catch (Exception)
            {

            }
        }

        public void OnPrint()
        {
            if (this.PrintEvent != null)
            {
                this.PrintEvent();
            }
            this.LoadDevExpressPrintPreviewItem();
            this.devExpressPreviewDialog.Print();
        }

        /// <summary>
        /// Returns true only when a hint is shown. Whitespace-only text closes any open hint. When
        /// no text is found (no document position, or the point is inside a comment), the popup is
        /// left as it was and false is returned.
        /// </summary>
        public virtual bool TryShowFunctionHint(Point mosuePos)
        {
            if (this.TryGetText(mosuePos, out string inputText))
            {
                if (string.IsNullOrWhiteSpace(inputText))
                {
                    this.CloseFunctionHint();
                }
                else
                {
                    this.ShowFunctionHint(inputText);
                    return true;
                }
            }

            return false;
        }

        protected void CloseFunctionHint()
        {
            this.functionHint.IsOpen = false;
        }

        /// <summary>
        /// Builds the popup as a vertical stack with one horizontal row per line of hint text. The
        /// first line is split around its bracketed key. Every line after the localized
        /// pin-definition header is laid out as tab-separated columns. The popup content is
        /// replaced on each call.
        /// </summary>
        protected void ShowFunctionHint(string inputText)
        {
            TextView textView = this.TextEditorView.TextArea.TextView;
            this.functionHint.PlacementTarget = textView;
            this.functionHint.Background = HintBackgroundBrush;
            this.functionHint.FontSize = this.FontSize;
            this.functionHint.BorderBrush = HintBorderBrush;
            this.functionHint.BorderThickness = HintBorderThickness;

            StackPanel spContents = new StackPanel() { Orientation = System.Windows.Controls.Orientation.Vertical };

            // Environment.NewLine contains no regex metacharacters, so this behaves as a literal
            // split on line breaks.
            string[] hintContents = System.Text.RegularExpressions.Regex.Split(inputText, Environment.NewLine);
            bool isPinDefine = false;
            for (int i = 0; i < hintContents.Length; i++)
            {
                var item = hintContents[i];
                StackPanel sp = new StackPanel() { Orientation = System.Windows.Controls.Orientation.Horizontal };

                // The flag stays set for all later lines. The header line itself has no tab, so it
                // still takes the single-block path below.
                if (item.Equals(this.languageManager.GetString("PRG_FunctionBlock_Pin_Define")))
                {
                    isPinDefine = true;
                }

                if (i == 0)
                {
                    int lKet = item.IndexOf('[');
                    int rKet = item.IndexOf(']');
                    // The second Substring argument is a length. With '[' at index 0, rKet + 1
                    // spans exactly the key: for "[Func] ret:MyBOOL", rKet is 5 and the key is
                    // "[Func]".
                    TextBlock tbKey = new TextBlock() { Text = item.Substring(lKet, rKet + 1), Foreground = BlueBrush };

                    // The colon test comes first, so a line holding both ':' and '(' is treated as
                    // a return-type line.
                    if (item.Contains(":"))//first line of function, ex:[Func] ret:MyBOOL
                    {
                        int colonIndex = item.IndexOf(':');
                        // For "[Func] ret:MyBOOL", the colon index is 10, so the title is
                        // Substring(6, 5) = " ret:", which keeps the colon, and the value is
                        // "MyBOOL".
                        TextBlock tbTitle = new TextBlock() { Text = item.Substring(rKet + 1, colonIndex - rKet), Foreground = BlackBrush, FontWeight = FontWeights.Bold };
                        TextBlock tbValue = new TextBlock() { Text = item.Substring(colonIndex + 1), Foreground = DarkGreenBrush };

                        sp.Children.Add(tbKey);
                        sp.Children.Add(tbTitle);
                        sp.Children.Add(tbValue);
                    }
                    else if (item.Contains("("))//first line of function, ex:[Func] mod(
                    {
                        int lBracket = item.IndexOf('(');
                        // For "[Func] mod(", the '(' index is 10, so the title is Substring(6, 4)
                        // = " mod" and the value starts at the parenthesis: "(".
                        TextBlock tbTitle = new TextBlock() { Text = item.Substring(rKet + 1, lBracket - rKet - 1), Foreground = BlackBrush, FontWeight = FontWeights.Bold };
                        TextBlock tbValue = new TextBlock() { Text = item.Substring(lBracket), Foreground = BlueBrush };

                        sp.Children.Add(tbKey);
                        sp.Children.Add(tbTitle);
                        sp.Children.Add(tbValue);
                    }
                    else
                    {
                        TextBlock tbTitle = new TextBlock() { Text = item.Substring(rKet + 1), Foreground = BlackBrush, FontWeight = FontWeights.Bold };

                        sp.Children.Add(tbKey);
                        sp.Children.Add(tbTitle);
                    }
                }
                else
                {
                    if (isPinDefine)
                    {
                        //ex:IN1	BOOL Local DirectlyRepresented No 
                        string[] subItems = item.Split('\t');

                        if (subItems.Length > 1)
                        {
                            // Each column except the last gets its tab back so spacing is kept.
                            // The second column is bold. Columns use font size 10, while untabbed
                            // lines keep the popup font size.
                            for (int j = 0; j < subItems.Length; j++)
                            {
                                TextBlock tbTitle = new TextBlock()
                                {
                                    Text = subItems[j] + (j < subItems.Length - 1 ? "\t" : string.Empty),
                                    Foreground = BlackBrush,
                                    MaxWidth = SystemParameters.WorkArea.Width - 18,
                                    TextWrapping = TextWrapping.Wrap,
                                    FontSize = 10
                                };
                                if (j == 1)
                                {
                                    tbTitle.FontWeight = FontWeights.Bold;
                                }
                                sp.Children.Add(tbTitle);
                            }
                        }
                        else
                        {
                            TextBlock tbTitle = new TextBlock()
                            {
                                Text = item,
                                Foreground = BlackBrush,
                                MaxWidth = SystemParameters.WorkArea.Width - 18,
                                TextWrapping = TextWrapping.Wrap
                            };
                            sp.Children.Add(tbTitle);
                        }
                    }
                    else
                    {
                        TextBlock tbTitle = new TextBlock()
                        {
                            Text = item,
                            Foreground = BlackBrush,
                            MaxWidth = SystemParameters.WorkArea.Width - 18,
                            TextWrapping = TextWrapping.Wrap
                        };
                        sp.Children.Add(tbTitle);
                    }
                }

                spContents.Children.Add(sp);
            }

            this.functionHint.Content = spContents;
            this.functionHint.IsOpen = true;
        }

        /// <summary>
        /// Converts the mouse point to a document offset and reads the surrounding text outward to
        /// stop characters, skipping points inside comments. It returns true whenever the point
        /// maps into code, even if the text read is empty; TryShowFunctionHint handles the empty
        /// case.
        /// </summary>
        protected virtual bool TryGetText(Point mosuePos, out string text)
        {
            text = null;
            TextViewPosition? pos = this.TextEditorView.GetPositionFromPoint(mosuePos);
            if (pos.HasValue)
            {
                TextDocument txtDocument = this.TextEditorView.Document;
                int lastPosition = txtDocument.GetOffset(pos.Value.Location);

                if (!this.IsComment(this.TextEditorView, lastPosition, 0))
                {
                    //ex:func.paramA = a.paramB 
                    //mouse position = a|, get |a.paramB
                    text = txtDocument.GetTextbyTwowardUntilStopChar(lastPosition, sequentialVariableSplitChars);
                    // A second read uses the other stop-character set. It replaces the first
                    // result only when that result has one square bracket without its partner.
                    string textWithoutComma = txtDocument.GetTextbyTwowardUntilStopChar(lastPosition, sequentialVariableSplitChars_CancelComma);
                    if (text.Contains("[") && !text.Contains("]") || text.Contains("]") && !text.Contains("["))
                    {
                        text = textWithoutComma;
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Jump To BreakPoint
        /// </summary>
        /// <param name="location">ProgramLocation</param>
        /// <param name="status">BreakPointStatus</param>
        public void JumpToBreakPoint(ProgramLocation location, BreakPointStatus status)
        {
            // Only POUs react. The location's source must equal this POU's full name, and when an
            // SFC element is open its member name must match too. A location in another source
            // clears this editor's running-line highlight, unless its MainLocation is 99999 or
            // more.
            if (this.pouOrDut is POU)
            {
                var sourceName = (this.pouOrDut as POU)?.FullName ?? string.Empty;
                if (sourceName.Equals(location.SourceName))
                {
                    if (!string.IsNullOrEmpty(this.SfcElementName))
                    {
                        if (this.SfcElementName.Equals(location.MemberName))
                        {
                            this.RunToBreakPoint(location, status);
                        }
                    }
                    else
                    {
                        this.RunToBreakPoint(location, status);
                    }
                }
                else if (location.MainLocation < 99999)
                {
                    this.CancelHighLightRuningLine();
                }
            }
        }

        /// <summary>
        /// Add BreakPoint
        /// </summary>
        public void OnAddBreakPoint()
        {
            // Acts as a toggle for the caret line. The location carries the current line and
            // Guid.Empty, plus the SFC element name if one is open. If BreakPointLines already
            // lists that line, the delete event is raised; otherwise the add event is raised.
            var currentLine = this.CurrentLineNumber;

            ProgramLocation location = null;

            if (this.pouOrDut is POU)
            {
                var soureName = (this.pouOrDut as POU)?.FullName ?? string.Empty;
                if (!string.IsNullOrEmpty(this.SfcElementName))
                {
                    location = new ProgramLocation(soureName, this.SfcElementName, currentLine, Guid.Empty);
                }
                else
                {
                    location = new ProgramLocation(soureName, string.Empty, currentLine, Guid.Empty);
                }
            }

            var bClear = false;
            if (this.BreakPointLines != null && location != null)
            {
                bClear = this.BreakPointLines.Select(x => x.LineNumber).Contains(currentLine);
            }

            if (bClear)
            {
                this.DeleteBreakPointEvent?.Invoke(location);

            }
            else
            {
                this.AddBreakPointEvent?.Invoke(location);
            }
        }

        /// <summary>
        /// Next BreakPoint
        /// </summary>
        protected void OnNextBreakPoint()
        {
            this.NextBreakPointEvent?.Invoke();
        }

        /// <summary>
        /// Step Over
        /// </summary>
        protected void OnStepOver()
        {
            this.StepOverBreakPointEvent?.Invoke();
        }

        /// <summary>
        /// Step Out
        /// </summary>
        protected void OnStepOut()
        {
            this.StepOutBreakPointEvent?.Invoke();
        }

        /// <summary>
        /// Go To Current Step
        /// </summary>
        protected void OnGoToCurrentStep()
        {
            this.GoToCurrentStepEvent?.Invoke();
        }

        /// <summary>
        /// Step into
        /// </summary>
        protected void OnStepInto()
        {
            this.StepIntoBreakPointEvent?.Invoke();
        }

        /// <summary>
        /// Start the Debug
        /// </summary>
        protected void OnStartContinueRun()
        {
            this.StartContinueRunEvent?.Invoke();
        }

        /// <summary>
        /// Stop the Debug
        /// </summary>
        protected void OnStopContinueRun()
        {
            this.StopContinueRunEvent?.Invoke();
        }

        /// <summary>
        /// Remove All BreakPoints
        /// </summary>
        protected void OnRemoveAllBreakPoints()
        {
            this.ClearAllBreakPointEvent?.Invoke();
        }

        /// <summary>
        /// RunTo BreakPoint
        /// </summary>
        /// <param name="location">ProgramLocation</param>
        /// <param name="status">BreakPointStatus</param>
        protected void RunToBreakPoint(ProgramLocation location, BreakPointStatus status)
        {
            // A MainLocation of 99999 or more is ignored, matching the check in JumpToBreakPoint.
            int mainLocation = location.MainLocation;

            if (mainLocation >= 99999)
            {
                return;
            }

            switch (status)
            {
                // Add and Delete touch the margin only when BreakPointLines already agrees with
                // the status. Add needs the line to be listed and Delete needs it to be absent;
                // both then call SetBreakPoint for that line.
                case BreakPointStatus.Add:
                    if (this.BreakPointLines.Select(x => x.LineNumber).Contains(mainLocation))
                    {
                        this.BookmarkMargin.TextView.SetBreakPoint(mainLocation);
                    }
                    break;
                case BreakPointStatus.Delete:
                    if (!this.BreakPointLines.Select(x => x.LineNumber).Contains(mainLocation))
                    {
                        this.BookmarkMargin.TextView.SetBreakPoint(mainLocation);
                    }
                    break;
                // Paused and StepOver highlight with the line kept visible. StepIn passes false to
                // HighLightRuningLine instead.
                case BreakPointStatus.Paused:
                case BreakPointStatus.StepOver:
                    this.HighLightRuningLine(mainLocation);
                    break;
                case BreakPointStatus.StepIn:
                    this.HighLightRuningLine(mainLocation, false);
                    break;
                case BreakPointStatus.Cancel_RunLine:
                    this.CancelHighLightRuningLine();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// deviceInfoObject is dereferenced without a null check, so it must be set before this
        /// runs.
        /// </summary>
        protected virtual void EnterOrLeaveOnlineEdit()
        {
            if (this.deviceInfoObject.IsOnlineEditMode)
            {
                this.InitialEnterOnlineEdit();
                return;
            }
            this.InitialLeaveOnlineEdit();
        }

        /// <summary>
        /// Entering online edit folds every online text box back in and blocks folding out. Leaving
        /// only allows folding out again and does not restore earlier folds.
        /// </summary>
        protected virtual void InitialEnterOnlineEdit()
        {
            if (this.onlineTextBoxGenerator != null)
            {
                this.onlineTextBoxGenerator.ResetAllFoldingIn();
                this.onlineTextBoxGenerator.CanFoldOut = false;
                var currentLineHighlighter = this.TextEditorView.TextArea.TextView.BackgroundRenderers.OfType<CurrentLineHighlightRenderer>().FirstOrDefault();
            }
        }

        protected virtual void InitialLeaveOnlineEdit()
        {
            if (this.onlineTextBoxGenerator != null)
            {
                this.onlineTextBoxGenerator.CanFoldOut = true;
                var currentLineHighlighter = this.TextEditorView.TextArea.TextView.BackgroundRenderers.OfType<CurrentLineHighlightRenderer>().FirstOrDefault();
            }
        }

        #region Online Monitor Function

        /// <summary>
        /// The write goes through the device's write adaptor; a missing device or adaptor makes
        /// this a no-op.
        /// </summary>
        protected void ValueSettingExecute(string address, string value, DisplayFormat format, DisplayBit size, int stringLength)
        {
            this.DeviceInfoObject?.WriteRegAdaptor?.TrySetRegisterValue(address, value, format, size, 0, stringLength, this.isIecDecimalPlace);
        }

        /// <summary>
        /// Unlock, lock and force all send a single RegisterDataInfo through ExeForceSetResetBit.
        /// Only the RegisterCommand differs: 65535 here, and 1 or 0 in LockExecute depending on
        /// state.
        /// </summary>
        protected void UnLockExecute(string address)
        {
            var forceMonitorCommands = new List<PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo>();
            var releaseSingleBit = new PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo();
            releaseSingleBit.RegisterName = address;
            releaseSingleBit.RegisterCommand = 65535;
            forceMonitorCommands.Add(releaseSingleBit);
            this.DeviceInfoObject?.MonitorAdaptor?.CommunicationProcessMgr?.ExeForceSetResetBit(forceMonitorCommands);
        }

        protected void LockExecute(string address, bool state)
        {
            var forceMonitorCommands = new List<PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo>();
            var forceSingleBit = new PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo();
            forceSingleBit.RegisterName = address;
            if (state) forceSingleBit.RegisterCommand = 1;
            else forceSingleBit.RegisterCommand = 0;
            forceMonitorCommands.Add(forceSingleBit);
            this.DeviceInfoObject?.MonitorAdaptor?.CommunicationProcessMgr?.ExeForceSetResetBit(forceMonitorCommands);
        }

        /// <summary>
        /// Releases every forced bit through the communication manager in one call.
        /// </summary>
        protected void UnLockAllExecute()
        {
            var releaseMonitorCommands = new List<PelreLin.DranoVel.Communication.CommProcessMgr.RegisterDataInfo>();
            this.DeviceInfoObject?.MonitorAdaptor?.CommunicationProcessMgr?.ExeReleaseAllForceBitValue();
        }

        protected void RisingTriggerExecute(string address)
        {
            this.DeviceInfoObject?.MonitorAdaptor?.CommunicationProcessMgr?.ExeControllerRegisterRisingTrigger(address);
        }

        protected void FallingTriggerExecute(string address)
        {
            this.DeviceInfoObject?.MonitorAdaptor?.CommunicationProcessMgr?.ExeControllerRegisterFallingTrigger(address);
        }

        /// <summary>
        /// BoolSetOn and BoolSetOff use the prefixed write with Binary format and BOOL size,
        /// sending the literal text "TRUE" or "FALSE".
        /// </summary>
        protected void BoolSetOnExecute(string address)
        {
            this.DeviceInfoObject?.WriteRegAdaptor?.TrySetRegisterValue_WithPrefix(address, "TRUE", DisplayFormat.Binary, DisplayBit.BOOL);
        }

        protected void BoolSetOffExecute(string address)
        {
            this.DeviceInfoObject?.WriteRegAdaptor?.TrySetRegisterValue_WithPrefix(address, "FALSE", DisplayFormat.Binary, DisplayBit.BOOL);
        }

        #endregion Online Monitor Function

        /// <summary>
        /// Turns the breakpoint margin on when in DEBUG mode but never turns it off.
        /// </summary>
        protected void DebugModeToEnableBreakPointLeftMargin()
        {
            if (this.onLineStatus == ONLINE_MODE.DEBUG
                && !this.EnableBookmark)
            {
                this.EnableBookmark = true;
            }
        }

        /// <summary>
        /// The cast assumes DefaultInputHandler is a TextAreaInputHandler, and a
        /// SelectionMouseHandler must be among its nested handlers; otherwise this throws.
        /// Select-all is allowed exactly when line-only selection is off.
        /// </summary>
        protected void OnlyMouseLeftButtonSelectLine(bool yesOrNo)
        {
            var selectionMouseHander = ((TextAreaInputHandler)this.TextEditorView.TextArea.DefaultInputHandler).NestedInputHandlers.OfType<SelectionMouseHandler>().FirstOrDefault();
            selectionMouseHander.OnlyMouseLeftButtonSelectLine = yesOrNo;
            this.TextEditorView.Options.CanSelectAll = !yesOrNo;
        }

        protected void SetTextViewColors()
        {
            if (this.IsReadOnly)
            {
                this.SetReadOnlyColors();
            }
            else
            {
                this.SetReadWriteColors();
            }
        }

        /// <summary>
        /// Reloads breakpoints through InvokeHelper; nothing happens when InvokeHelper is
        /// unsupported.
        /// </summary>
        public void ReloadBreakPointAndSetDebugIcon()
        {
            if (InvokeHelper.IsSupported)
            {
                InvokeHelper.Invoke(o =>
                {
                    this.ReloadBreakPoint();
                }, null, false);
            }
        }

        /// <summary>
        /// The start command is fetched lazily, because it must exist before IsOnlineEdit is set.
        /// When not in online edit, the selection collapses to the caret, skipping a negative caret
        /// offset.
        /// </summary>
        protected void SetOnlineEditTooltip()
        {
            if (this.onlineEditStartCommand == null)
            {
                this.GetOnlineEditToolBarCommands();
            }
            if (this.IsOnlineEditMode && this.OnlineEditStartEnabled)
            {
                this.onlineEditStartCommand.IsOnlineEdit = true;
            }
            else
            {
                this.onlineEditStartCommand.IsOnlineEdit = false;
                var offset = this.Caret.Offset;
                if (offset >= 0)
                {
                    this.TextEditorView.Select(offset, 0);
                }
            }
        }

        /// <summary>
        /// Only the listener reloads breakpoints, and only while in debug mode.
        /// </summary>
        protected void ReloadBreakPoint()
        {
            if (this.IsDebugMode)
            {
                this.ReloadBreakPointEvent?.Invoke();
            }
        }

        #region Debug Function

        #region Debug Toolbar

        /// <summary>
        /// Toggles debug mode. When stopping, continue-run is stopped before debug itself.
        /// onLineStatus is read again afterwards.
        /// </summary>
        public void OnDebugStart()
        {
            if (this.IsDebugMode)
            {
                this.StopContinueRunEvent?.Invoke();
                this.StopDebugEvent?.Invoke();
            }
            else
            {
                this.StartDebugEvent?.Invoke();
            }
            this.onLineStatus = this.GetOnlineStatus();

        }

        public void OnDebugClearBreakpoint()
        {
            this.ClearAllBreakPointEvent?.Invoke();
        }

        public void OnDebugNextBreakpoint()
        {
            this.NextBreakPointEvent?.Invoke();
        }

        public void OnDebugStepOver()
        {
            this.StepOverBreakPointEvent?.Invoke();
        }

        public void OnDebugStepOut()
        {
            this.StepOutBreakPointEvent?.Invoke();
        }

        public void OnDebugGoToCurrentStep()
        {
            this.GoToCurrentStepEvent?.Invoke();
        }

        public void OnDebugTraceInto()
        {
            this.StepIntoBreakPointEvent?.Invoke();
        }

        public void OnDebugContinueRun()
        {
            this.StartContinueRunEvent?.Invoke();
        }

        public void OnDebugStopContinueRun()
        {
            this.StopContinueRunEvent?.Invoke();
        }

        public bool DebugStartIsEnabled()
        {
            return this.CanStartDebugMode;
        }

        /// <summary>
        /// Step and continue commands need the editor to be online, in debug mode, and able to
        /// start debug mode.
        /// </summary>
        public bool DebugIsEnabled()
        {
            return this.IsOnline && this.IsDebugMode && this.CanStartDebugMode;
        }

        /// <summary>
        /// Start is disabled while continue-run is active. For example, when online, in debug mode
        /// and running continuously, stop is enabled and start is not.
        /// </summary>
        public bool DebugStartContinueRunIsEnabled(bool IsStepInCommand = false)
        {
            if (this.DebugStopContinueRunIsEnabled())
            {
                return false;
            }
            return this.DebugIsEnabled();
        }

        /// <summary>
        /// This query also writes Debug_StopContinueRunEnabled, so every enable check refreshes
        /// that property as a side effect.
        /// </summary>
        public bool DebugStopContinueRunIsEnabled()
        {
            this.Debug_StopContinueRunEnabled = this.IsOnline && this.IsDebugMode
                && this.IsContinueRun;

            return this.Debug_StopContinueRunEnabled;
        }

        #endregion Debug Toolbar

        #region Online Edit

        /// <summary>
        /// Toggles online edit through the manager based on the device's current mode, then
        /// refreshes onLineStatus. deviceInfoObject must be non-null.
        /// </summary>
        public void OnlineEditStart()
        {
            if (this.deviceInfoObject.IsOnlineEditMode)
            {
                this.onlineEditManager.LeaveOnlineEditMode();
            }
            else
            {
                this.onlineEditManager.TryEnterOnlineEditMode();
            }
            this.onLineStatus = this.GetOnlineStatus();
        }

        /// <summary>
        /// Sending the edited content to the device is left entirely to the online-edit manager.
        /// </summary>
        public void DownloadOnlineEditContent()
        {
            this.onlineEditManager.StartOnlineChanged();
        }

        #endregion Online Edit

        #endregion Debug Function

        /// <summary>
        /// Values are clamped into the MIN_ZOOM_VALUE to MAX_ZOOM_VALUE range before being stored.
        /// Zoom_Change is the change callback passed to SetProperty.
        /// </summary>
        public virtual double ZoomValue
        {
            get
            {
                return this.zoomValue;
            }
            set
            {
                var val = value;
                if (val > MAX_ZOOM_VALUE)
                {
                    val = MAX_ZOOM_VALUE;
                }
                else if (val < MIN_ZOOM_VALUE)
                {
                    val = MIN_ZOOM_VALUE;
                }

                base.SetProperty(ref this.zoomValue, val, () => this.ZoomValue, this.Zoom_Change);
            }
        }

        /// <summary>
        /// Re-enters OnZoomChanged with delta 0. This writes the same ZoomValue back and then
        /// recomputes FontSize from it.
        /// </summary>
        protected virtual void Zoom_Change()
        {
            this.OnZoomChanged(0);
        }

        /// <summary>
        /// A delta of 120 is one wheel notch and moves zoom by MOUSE_ZOOM_RATIO; OnZoomIn and
        /// OnZoomOut pass ±120. FontSize is defaultFontSize × zoom / 100, so zoom 150 gives 1.5
        /// times the default size. The caret is then scrolled into view. A zoom of 0 or less skips
        /// the font update.
        /// </summary>
        protected virtual void OnZoomChanged(int delta)
        {
            this.ZoomValue = this.ZoomValue + ((double)delta * MOUSE_ZOOM_RATIO / 120);
            if (this.ZoomValue > 0)
            {
                this.FontSize = this.defaultFontSize * this.ZoomValue / 100;
                this.TextEditorView.ScrollTo(this.Caret.Line, this.Caret.Column);
            }
        }

        public event System.Action OnDisposedEvent;

        public event EventHandler TextChanged;

        /// <summary>
        /// canMouseWheel is false while the wheel is being handled, and CanMouseWheel reports that
        /// flag. With Ctrl held, the event is marked handled so the wheel zooms instead of
        /// scrolling. Any wheel movement closes open folding and function hints.
        /// </summary>
        protected virtual void OnMouseWheel(MouseWheelEventArgs e)
        {
            canMouseWheel = false;
            if ((Keyboard.Modifiers & ModifierKeys.Control) > 0
                && e != null)
            {
                e.Handled = true;
                this.OnZoomChanged(e.Delta);
            }
            if (this.foldingHint.IsOpen)
            {
                this.CloseFoldingHint();
            }
            if (this.functionHint.IsOpen)
            {
                this.CloseFunctionHint();
            }
            canMouseWheel = true;
        }

        protected bool CanMouseWheel(MouseWheelEventArgs e)
        {
            return canMouseWheel;
        }

        protected virtual void OnZoomIn()
        {
            this.OnZoomChanged(120);
        }

        protected virtual void OnZoomOut()
        {
            this.OnZoomChanged(-120);
        }

        #region IFindReplace

        /// <summary>
        /// Set only inside this class; it identifies the view for IFindReplace.
        /// </summary>
        public Guid ViewId { get; private set; }
        #endregion IFindReplace
    }
}
