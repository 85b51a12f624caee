using System;
using System.Collections.Generic;
using System.Windows.Controls;
using ICSharpCode.AvalonEdit;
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
