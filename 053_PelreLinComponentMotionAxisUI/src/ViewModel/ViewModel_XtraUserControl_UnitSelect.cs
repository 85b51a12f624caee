/*
 * Abstract base for view models that hold a unit selection combo. Subclasses create the combo, and
 * on a language change this base passes the update on to it.
 */
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.ViewModel;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public abstract class ViewModel_XtraUserControl_UnitSelect : ViewModelBase
    {

        #region 集合
        #region UI控件Binding屬性
       

        #region (無/PULSE/mm)
        /// <summary>
        /// Set by subclasses, so it stays null until a derived class assigns it.
        /// </summary>
        protected VM_GraphicComboPar vm_UnitParaCombo;
        public VM_GraphicComboPar Vm_UnitParaCombo
        {
            get { return vm_UnitParaCombo; }
        }
        #endregion
        #endregion
        #endregion
        #region 覆寫基底類別
        #region 多國語系幫Misc的Control做翻譯
        /// <summary>
        /// 多國語系
        /// </summary>
        protected override void MultiLanguageImplement()
        {

            // Skips translation when no subclass has created the combo yet.
            if (vm_UnitParaCombo != null)
            {
                ((IMultiLanguageControl)vm_UnitParaCombo).MultiLangeUpdate();
            }
        }
        #endregion
        #endregion






    }


}
