/*
 * Sets up a text editor view model for LUA content. After the base initialization, it applies the
 * "Struct Text" highlighting definition, loads the shared programming settings when an instance
 * exists, and assigns a structured-text folding strategy. The document-content members are
 * overridden as auto-properties and empty hooks. On disposal, this class's own event detachment
 * runs before the base disposal.
 */
using PelreLin.DranoVel.Programming.TextEditor.Folding;
using PelreLin.DranoVel.Programming.Utility.Error;
using System.Collections.Generic;
using ICSharpCode.AvalonEdit.Highlighting;
using PelreLin.DranoVel.Programming.Utility.Option;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    /// <summary>
    /// LUAEditor VM.
    /// </summary>
    public class LUAViewModel : TextEditorVM
    {
        #region Initializer

        /// <summary>
        /// Initializes the text editor.
        /// </summary>
        /// <param name="showLeftDiff"></param>
        protected override void Init_TextEditor(bool? showLeftDiff)
        {
            // Base initialization runs before this class applies its highlighting, settings and
            // folding choices.
            base.Init_TextEditor(showLeftDiff);

            //Default text state.
            TextEditorView.SyntaxHighlighting = HighlightingManager.Instance.GetDefinition("Struct Text");
            // Settings load only when the singleton accessor returns an instance; a null result
            // leaves the editor in its default state.
            if (ProgrammingSettingOption.Instance() != null)
            {
                LoadProgrammingSettingOption(ProgrammingSettingOption.Instance());
            }
            this.foldingStrategy = new STFoldingStrategy();
        }

        #endregion Initializer

        #region IDocContentViewModel

        public override object PouOrDut { get; set; }

        public override object ContentId { get; set; }

        public override string ContentName { get; }

        public override void OnPouToDoc()
        {
        }

        protected override void OnDocToPou()
        {
        }

        protected override void PouOrDut_DetachEvents()
        {
        }
        #endregion IDocContentViewModel

        protected override void AddErrorItems(IEnumerable<ErrorMessage> errorList)
        {
        }

        protected override void OnDispose()
        {
            // This class's events are detached before the base class disposes.
            DetachAllEvents();

            base.OnDispose();
        }

        private void DetachAllEvents()
        {
        }
    }
}
