/*
 * Text editor view model that extends the base initialization with the "Struct Text" highlighting,
 * the current programming settings when they exist, and a structured-text folding strategy. Its
 * POU and document sync hooks, event detaching and error reporting are all empty, so it only
 * displays text.
 */
using ICSharpCode.AvalonEdit.Editing;
using System.Collections.Generic;

using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.TextEditor.Folding;
using PelreLin.DranoVel.Programming.Utility.Error;
using PelreLin.DranoVel.Programming.Utility.Option;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    public class ILViewModel : TextEditorVM
    {
        protected override void Init_TextEditor(bool? showLeftDiff)
        {
            base.Init_TextEditor(showLeftDiff);

            // HighlightingManager.GetDefinition returns null for an unregistered name, which
            // leaves the editor without highlighting.
            TextEditorView.SyntaxHighlighting = ICSharpCode.AvalonEdit.Highlighting.HighlightingManager.Instance.GetDefinition("Struct Text");
            if (ProgrammingSettingOption.Instance() != null)
            {
                LoadProgrammingSettingOption(ProgrammingSettingOption.Instance());
            }

            // Set after the base initialization, so this strategy is in place when the
            // initialization returns.
            foldingStrategy = new STFoldingStrategy();
        }

        #region Properties
        public override object PouOrDut { get; set; }
        public override object ContentId { get; set; }
        /// <summary>
        /// A getter-only auto-property that is never assigned, so it always returns null.
        /// </summary>
        public override string ContentName { get; }
        #endregion

        #region PouOrDut Event

        public override void OnPouToDoc()
        {

        }
        #endregion


        protected override void OnDocToPou()
        {
        }

        #region PouOrDut Attatch Event
        protected override void PouOrDut_DetachEvents()
        {

        }
        #endregion

        protected override void AddErrorItems(IEnumerable<ErrorMessage> errorList)
        {
        }

        #region Destructor
        /// <summary>
        /// Local detaching runs before the base disposal, though DetachAllEvents currently has no
        /// body.
        /// </summary>
        protected override void OnDispose()
        {
            DetachAllEvents();
            base.OnDispose();
        }


        private void DetachAllEvents()
        {
        }
        #endregion
    }
}
