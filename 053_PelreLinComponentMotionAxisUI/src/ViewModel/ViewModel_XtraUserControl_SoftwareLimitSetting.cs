/*
 * Base view model for a software position limit panel. It holds an enable check box, minimum and
 * maximum position editors and a unit label, all assigned by derived classes. A derived class
 * subscribes the protected handler to the check box so bound controls re-query the group's enabled
 * state. It also supplies that state by overriding GroupControl_SoftwareLimitation_Enabled, whose
 * base getter throws.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.ViewModel;
using System.ComponentModel;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public abstract class ViewModel_XtraUserControl_SoftwareLimitSetting : ViewModelBase
    {
        protected VM_GraphicCheckBox vm_EnableSoftwareLimitSetting;
        protected VM_GraphicTextEditor vm_SoftwareLimitMinPosition;
        protected VM_GraphicTextEditor vm_SoftwareLimitMaxPosition;

        protected VM_GraphicLabel_UnitDisplay vm_UnitDisplay;

        #region Properity

        public VM_GraphicCheckBox Vm_EnableSoftwareLimitSetting => vm_EnableSoftwareLimitSetting;

        public VM_GraphicTextEditor Vm_SoftwareLimitMinPosition => vm_SoftwareLimitMinPosition;

        public VM_GraphicTextEditor Vm_SoftwareLimitMaxPosition => vm_SoftwareLimitMaxPosition;

        /// <summary>
        /// Virtual so a derived class can return a different unit label than the one the field
        /// holds.
        /// </summary>
        public virtual VM_GraphicLabel_UnitDisplay Vm_UnitDisplay => vm_UnitDisplay;

        public virtual bool GroupControl_SoftwareLimitation_Enabled
        {
            get { throw new System.NotImplementedException(); }
        }

        #endregion Properity

        #region UI Binding event

        /// <summary>
        /// The string must match the property name exactly, or the group control keeps its old
        /// enabled state.
        /// </summary>
        protected void GroupControl_SoftwareLimitationEnable_PropretyChange(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged("GroupControl_SoftwareLimitation_Enabled");
        }

        #endregion UI Binding event

        #region abstract implements

        protected override void MultiLanguageImplement()
        {
            // vm_UnitDisplay must be assigned before a language change, as it is used without a
            // null check.
            vm_UnitDisplay.MultiLangeUpdate();
        }

        #endregion abstract implements
    }
}
