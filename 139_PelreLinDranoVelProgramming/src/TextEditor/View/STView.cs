using System;
using System.Collections.Generic;
using System.Windows.Controls;
using ICSharpCode.AvalonEdit;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.Programming.TextEditor.View
{
    /// <summary>
    /// The inline ST editor the ladder canvas opens over an inline text block: an AvalonEdit editor placed at
    /// X/Y on the canvas, holding the text of the block (ID in network NetworkID) while it is edited.
    /// </summary>
    public class STView : UserControl
    {
        readonly ICSharpCode.AvalonEdit.TextEditor editor = new ICSharpCode.AvalonEdit.TextEditor();

        public STView()
        {
            Content = editor;
        }

        /// <summary>
        /// The ST editor of a POU (or, with IsInlineEditor, of an inline ST body): an STViewModel with the
        /// keyword manager is its DataContext and the model's text editor is the editor shown.
        /// </summary>
        public STView(KeyWordManager keywordManager)
        {
            var vm = new STViewModel(keywordManager);
            DataContext = vm;
            editor = vm.TextEditorView ?? editor;
            Content = editor;
        }

        /// <summary>The view edits an inline ST body inside another editor.</summary>
        public bool IsInlineEditor { get; set; }

        /// <summary>Whether items may be dropped onto the editor.</summary>
        public bool CanDrop
        {
            get { return AllowDrop; }
            set { AllowDrop = value; }
        }

        public long ID { get; set; }

        public long NetworkID { get; set; }

        public OBJECT_TYPE ObjectType { get; set; }

        public Dictionary<int, Tuple<DisplayFormat, DisplayBit, List<DisplayFormat>>> OffsetDisplayFormatDic { get; set; }

        /// <summary>The text as loaded, to compare edits against.</summary>
        public string OriginalText { get; set; }

        public string ReferenceName { get; set; }

        public int DecimalPlace { get; set; }

        /// <summary>Height of the tool bar row above the text, set once the view is laid out.</summary>
        public double ToolsHeight { get; private set; }

        public string Text
        {
            get { return editor.Text; }
            set { editor.Text = value ?? string.Empty; }
        }

        public double X
        {
            get { return Canvas.GetLeft(this); }
            set { Canvas.SetLeft(this, value); }
        }

        public double Y
        {
            get { return Canvas.GetTop(this); }
            set { Canvas.SetTop(this, value); }
        }

        public int CurrentLineNumber => editor.TextArea.Caret.Line;

        /// <summary>Typing replaces the character at the caret instead of inserting.</summary>
        public bool OverstrikeMode
        {
            get { return editor.TextArea.OverstrikeMode; }
            set { editor.TextArea.OverstrikeMode = value; }
        }

        public void InitializeTools(double toolsHeight)
        {
            ToolsHeight = toolsHeight;
        }

        /// <summary>Commands go to the text editor model behind the view.</summary>
        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            return (DataContext as TextEditorVM)?.GetCommandHandler(command);
        }
    }
}
