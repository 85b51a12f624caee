/*
 * Holds an identifier for editing. The constructor wraps the given ReferenceString and the
 * identifier check helper in a VM_GraphicTextEditorIdentifierModify, which the view fetches
 * through GetVmIdentifierName. On an error it refreshes the bound controls of that editor; there
 * is nothing to translate or unhook.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Common.Utils.AppFuncObjects;
using PelreLin.Component.Common.Utils.Error;
using SolsaVel.Common.Utility;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public class ViewModel_Identification : ViewModelBase
    {
        #region Fields
        protected ReferenceString _identifier;
		private AppFuncIdentifierCheckHelper CheckMethod;
        #endregion

        #region Constructors(Init Field / combine Event / Provide data source)
        public ViewModel_Identification(AppFuncIdentifierCheckHelper checkMethod, ReferenceString identifier)
        {
            CheckMethod = checkMethod;
            _identifier = identifier;     
            // The editor is created once here. GetVmIdentifierName returns this instance unless a
            // derived class replaces it through the protected setter.
            Vm_IdentifierName = new VM_GraphicTextEditorIdentifierModify(checkMethod, _identifier);
        }
        #endregion

        #region Events(Report something to upper)
        #region DataChanged
        #endregion
        #endregion
		
        #region Properties(For GUI)
        protected VM_GraphicTextEditor Vm_IdentifierName { get; set; }
        #endregion
        #region Properties(For ViewSkin)      
        #endregion

        #region Public Methods
        internal VM_GraphicTextEditor GetVmIdentifierName()
        {
            return Vm_IdentifierName;
        }
        #endregion
        #region Private Methods
        protected override void MultiLanguageImplement()
        {
        }

        protected override void DisposeEvent()
        {
        }

        protected override void FocusOnErrorImplement(IErrorItem error)
        {
            // A null error, or a missing editor, leaves the view untouched.
            if (error == null || Vm_IdentifierName == null)
                return;
            // Any non-null error refreshes view index 0 bound to the identifier editor; the
            // error's contents are not examined.
            RefreshBindingControls(viewIndex: 0, model: Vm_IdentifierName);
        }

        #endregion
        #region PropertyChanged
        #endregion
    }
}
