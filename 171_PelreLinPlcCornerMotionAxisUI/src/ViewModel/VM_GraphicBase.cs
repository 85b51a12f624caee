using System;
using System.Linq;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Common.Utils.Error;

namespace PelreLin.Plc.Corner.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// The error state of the pages' editor view models.
    /// </summary>
    internal static class VM_GraphicBase
    {
        /// <summary>
        /// Runs an editor's checks (DoCheckError) afresh and tells whether they found errors; the
        /// errors stay in its ErrorMgr. An absent editor, or one without checks, has none.
        /// </summary>
        internal static bool IsErrorOccur(object viewModel)
        {
            switch (viewModel)
            {
                case VM_GraphicTextEditor editor:
                    return Check(editor.DoCheckError, editor.ErrorMgr);
                case VM_GraphicComboPar combo:
                    return Check(combo.DoCheckError, combo.ErrorMgr);
                case VM_GraphicButton button:
                    return Check(button.DoCheckError, button.ErrorMgr);
                default:
                    return false;
            }
        }

        private static bool Check(Action check, ErrorsManager errors)
        {
            errors.Clear();
            check?.Invoke();
            return errors.GetList().Any();
        }
    }
}
