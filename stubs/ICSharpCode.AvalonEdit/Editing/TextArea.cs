// Stand-in for AvalonEdit: the editing area of a text editor; here it sets the editor's own text box.
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Rendering;

namespace ICSharpCode.AvalonEdit.Editing
{
    public class TextArea : Control
    {
        private readonly TextEditor editor;
        private bool overstrikeMode;

        internal TextArea(TextEditor editor)
        {
            this.editor = editor;
            TextView = new TextView(editor);
            Caret = new Caret(editor);
            Selection = new Selection(editor);
            DefaultInputHandler = new TextAreaDefaultInputHandler(this);
            editor.SelectionChanged += (s, e) => SelectionChanged?.Invoke(this, EventArgs.Empty);
            editor.PreviewTextInput += (s, e) => TextEntering?.Invoke(this, e);
            editor.TextInput += (s, e) => TextEntered?.Invoke(this, e);
        }

        /// <summary>Raised before typed text goes into the document.</summary>
        public event TextCompositionEventHandler TextEntering;

        /// <summary>Raised after typed text went into the document.</summary>
        public event TextCompositionEventHandler TextEntered;

        public event EventHandler SelectionChanged;

        public event PropertyChangedEventHandler OverstrikeModeChanged;

        public TextView TextView { get; }

        internal TextEditor Editor => editor;

        public Caret Caret { get; }

        public Selection Selection { get; }

        public TextAreaDefaultInputHandler DefaultInputHandler { get; }

        public TextEditorOptions Options => editor.Options;

        public ICSharpCode.AvalonEdit.Document.TextDocument Document => editor.Document;

        public System.Collections.ObjectModel.ObservableCollection<System.Windows.UIElement> LeftMargins { get; } = new System.Collections.ObjectModel.ObservableCollection<System.Windows.UIElement>();

        /// <summary>Typed text replaces the text after the caret instead of being inserted.</summary>
        public bool OverstrikeMode
        {
            get { return overstrikeMode; }
            set
            {
                if (overstrikeMode != value)
                {
                    overstrikeMode = value;
                    OverstrikeModeChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(OverstrikeMode)));
                }
            }
        }

        public void ClearSelection()
        {
            editor.Select(Caret.Offset, 0);
        }

        public bool InhibitMouseAndKeyboard
        {
            get { return editor.IsReadOnly; }
            set { editor.IsReadOnly = value; }
        }

        public Brush SelectionBrush
        {
            get { return editor.SelectionBrush; }
            set { editor.SelectionBrush = value; }
        }
    }

    /// <summary>An input handler made of nested handlers.</summary>
    public class TextAreaInputHandler
    {
        public System.Collections.Generic.IList<object> NestedInputHandlers { get; } = new System.Collections.Generic.List<object>();
    }

    /// <summary>The input handlers of a text area.</summary>
    public class TextAreaDefaultInputHandler : TextAreaInputHandler
    {
        internal TextAreaDefaultInputHandler(TextArea textArea)
        {
            MouseSelection = new SelectionMouseHandler(textArea);
            NestedInputHandlers.Add(MouseSelection);
        }

        public object MouseSelection { get; }
    }

    /// <summary>Selects text with the mouse; the product fork reports a right button press on the text area.</summary>
    public class SelectionMouseHandler
    {
        private readonly TextArea textArea;

        internal SelectionMouseHandler(TextArea textArea)
        {
            this.textArea = textArea;
            textArea.PreviewMouseRightButtonDown += (s, e) => TextAreaRightButtonDownEvent?.Invoke();
        }

        public event System.Action TextAreaRightButtonDownEvent;

        /// <summary>Product fork: only the left button selects lines (the stand-in's text box selects with the left button only).</summary>
        public bool OnlyMouseLeftButtonSelectLine { get; set; }

        /// <summary>Product fork: raised when dragging selected text fails.</summary>
        public event System.Action DragExceptionEvent;

        /// <summary>Product fork: puts the caret where the mouse is (as a click does before a context menu).</summary>
        public void SetCaretOffsetToMousePosition(MouseEventArgs e)
        {
            SetCaretToPoint(e.GetPosition(textArea.Editor));
        }

        /// <summary>Product fork: puts the caret where a dragged item is over the text.</summary>
        public void SetCaretOffsetToMousePosition(System.Windows.DragEventArgs e)
        {
            SetCaretToPoint(e.GetPosition(textArea.Editor));
        }

        private void SetCaretToPoint(System.Windows.Point point)
        {
            TextEditor editor = textArea.Editor;
            TextViewPosition? position = editor.GetPositionFromPoint(point);
            if (position.HasValue)
            {
                textArea.Caret.Position = position.Value;
            }
        }
    }
}
