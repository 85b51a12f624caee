/*
 * Overrides the DevExpress editor localizer so that message-box button captions and the text-edit
 * context menu items (undo, cut, copy, paste, delete, select all) take their text from the
 * project's ResourceProgramminigEditor resources. Each id listed in the switch returns one
 * resource property. Every other string id is passed to the base Localizer, which keeps its
 * default text.
 */
using DevExpress.XtraEditors.Controls;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC
{
    /// <summary>
    /// Localizer設置
    /// </summary>
    public class LocalizerEx : Localizer
    {
        /// <summary>
        /// 文字
        /// </summary>
        public override string GetLocalizedString(StringId id)
        {
            // Every case returns at once, so each id maps to exactly one resource string.
            switch (id)
            {
                case StringId.XtraMessageBoxAbortButtonText: return ResourceProgramminigEditor.Abort;
                case StringId.XtraMessageBoxCancelButtonText: return ResourceProgramminigEditor.Cancel;
                case StringId.XtraMessageBoxIgnoreButtonText: return ResourceProgramminigEditor.Ignore;
                case StringId.XtraMessageBoxOkButtonText: return ResourceProgramminigEditor.Ok;
                case StringId.XtraMessageBoxNoButtonText: return ResourceProgramminigEditor.No;
                case StringId.XtraMessageBoxRetryButtonText: return ResourceProgramminigEditor.Retry;
                case StringId.XtraMessageBoxYesButtonText: return ResourceProgramminigEditor.Yes;
                case StringId.TextEditMenuUndo: return ResourceProgramminigEditor.Undo;
                case StringId.TextEditMenuCut: return ResourceProgramminigEditor.Cut;
                case StringId.TextEditMenuCopy: return ResourceProgramminigEditor.Copy;
                case StringId.TextEditMenuPaste: return ResourceProgramminigEditor.Paste;
                case StringId.TextEditMenuDelete: return ResourceProgramminigEditor.Delete;
                case StringId.TextEditMenuSelectAll: return ResourceProgramminigEditor.SelectAll;
                // Ids not listed above fall back to the base localizer's text.
                default: return base.GetLocalizedString(id);
            }
        }
    }
}
