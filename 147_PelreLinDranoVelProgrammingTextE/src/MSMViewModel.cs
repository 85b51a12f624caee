/*
 * Configures a text editor view model for MSM content. Its setup matches the LUA view model: base
 * initialization first, then "Struct Text" highlighting, then shared settings when available, then
 * a structured-text folding strategy. The document-content overrides are auto-properties and empty
 * hooks. Disposal detaches this class's events and then calls the base disposal.
 */
using PelreLin.DranoVel.Programming.TextEditor.Folding;
using PelreLin.DranoVel.Programming.Utility.Error;
using ICSharpCode.AvalonEdit.Highlighting;
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Utility.Option;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    public class MSMViewModel : TextEditorVM
    {
        #region Initializer

        /// <summary>
        /// Initializes the text editor.
        /// </summary>
        /// <param name="showLeftDiff"></param>
        protected override void Init_TextEditor(bool? showLeftDiff)
        {
            // The base setup completes before the view-specific assignments below.
            base.Init_TextEditor(showLeftDiff);

            //Default text state.
            TextEditorView.SyntaxHighlighting = HighlightingManager.Instance.GetDefinition("Struct Text");
            // A null settings instance skips loading, so the editor keeps its defaults.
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
            // Detaching comes before base disposal, so this class's cleanup runs first.
            DetachAllEvents();

            base.OnDispose();
        }

        private void DetachAllEvents()
        {
        }
    }
}
