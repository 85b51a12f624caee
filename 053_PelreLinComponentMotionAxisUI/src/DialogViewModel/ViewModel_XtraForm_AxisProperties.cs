/*
 * Backs the axis properties dialog, which edits an axis's identifier name. The constructor gets
 * the check helper from the axis's manager and loads the current name into an editor that records
 * errors. Call Check before Modify: Check throws if the editor has errors, and Modify writes the
 * edited name back to the axis. Dispose releases the editor.
 */
using System;
using System.Linq;
using SolsaVel.Common.Utility;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Common.Utils.AppFuncObjects;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.Axis.Model;

namespace PelreLin.Component.Motion.Axis.UI.DialogViewModel
{
    public class ViewModel_XtraForm_AxisProperties : PropertyObservable, IDisposable
    {
        #region 成員
        protected IAxisPoolManager Manager;
        protected IAxisSetting _AxisPtr;
        protected VM_GraphicTextEditor vm_IdentifierName;
        #endregion
        #region 建構/解構

        public ViewModel_XtraForm_AxisProperties(IAxisSetting axis)
        {
            // The axis must be an AxisSetting, and its manager must expose an
            // AxisAppImpFuncObject, or these casts yield null and the constructor throws.
            Manager = (axis as AxisSetting).SuperManager;
            _AxisPtr = axis;
            AppFuncIdentifierCheckHelper helper = (((IComponentManager)Manager).AppImpFuncObj as AxisAppImpFuncObject).IdentifierCheckHelper;
            vm_IdentifierName = new VM_GraphicTextEditorIdentifierModifyErrorChecker(ResourceGeneral.IdentifierName, helper, axis.IdentifierName.RString);
        }
        
        public VM_GraphicTextEditor Vm_IdentifierName
        {
            get { return vm_IdentifierName; }
        }

        public void Dispose()
        {
            vm_IdentifierName?.Dispose(); 
        }
        #endregion
        #region internal
        internal virtual void Check()
        {
            // Only the first recorded error is reported, so the dialog shows one message at a
            // time.
            if (vm_IdentifierName.ErrorMgr.GetList().Count() > 0)
                throw new Exception(vm_IdentifierName.ErrorMgr.GetList().First().FullDescription);
        }
        internal void Modify()
        {
            // Nothing is checked here, so this relies on Check having passed first.
            _AxisPtr.IdentifierName.RString = vm_IdentifierName.EditValue.ToString();
        }
        #endregion



    }
}
