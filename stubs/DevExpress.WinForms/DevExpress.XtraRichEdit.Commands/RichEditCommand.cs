// Stand-in for DevExpress XtraRichEdit: editor commands, run on the RichEditControl's text box.
using System;

namespace DevExpress.XtraRichEdit.Commands
{
    public class RichEditCommand
    {
        readonly Action execute;

        internal RichEditCommand(RichEditCommandId id, string caption, Action execute)
        {
            Id = id;
            Caption = caption;
            this.execute = execute;
        }

        public RichEditCommandId Id { get; }
        public string Caption { get; }

        public void Execute() => execute();
    }

    /// <summary>Scrolls the control so that the caret line is visible.</summary>
    public class EnsureCaretVisibleVerticallyCommand : RichEditCommand
    {
        public EnsureCaretVisibleVerticallyCommand(RichEditControl control)
            : base(default(RichEditCommandId), string.Empty, control.ScrollToCaret) { }
    }
}
