/*
 * Base view model for an acceleration and deceleration settings panel. Derived classes create the
 * editor, track bar and check box view models and supply a MotionParameterCalController, then call
 * BindingEvent to wire them together. After any edit, the controller is told which input changed,
 * every value editor is refreshed and RefreshAllCharts runs. The two check boxes also re-raise the
 * flags that decide which deceleration inputs are editable. Time and ratio inputs are editable
 * when direct setting is off, the direct inputs when it is on, and no deceleration input when
 * same-as-above is checked.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.ViewModel;
using System;
using System.ComponentModel;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public abstract class ViewModel_XtraUserControl_AccDecSetting : ViewModelBase
    {
        protected VM_GraphicCheckBox vm_DirectSettingChecked;
        protected VM_GraphicCheckBox vm_SameAsAbove;

        protected VM_GraphicTextEditor vm_AccelerationTime;
        protected VM_GraphicTextEditor vm_DecelerationTime;

        protected VM_GraphicTrackBar vm_AccelerationRatio;
        protected VM_GraphicTrackBar vm_DecelerationRatio;

        protected VM_GraphicTextEditor vm_AccelerationSimulation;
        protected VM_GraphicTextEditor vm_DecelerationSimulation;
        protected VM_GraphicTextEditor vm_AccelerationJerkSimulation;

        protected VM_GraphicLabel_UnitDisplay vm_UnitDisplay;

        private MotionParameterCalController motionParaController;

        public ViewModel_XtraUserControl_AccDecSetting()
        {
        }

        #region Properity

        public VM_GraphicCheckBox Vm_DirectSettingChecked => vm_DirectSettingChecked;

        public VM_GraphicCheckBox Vm_SameAsAbove => vm_SameAsAbove;

        public VM_GraphicTextEditor Vm_AccelerationTime => vm_AccelerationTime;

        public VM_GraphicTextEditor Vm_DecelerationTime => vm_DecelerationTime;

        public VM_GraphicTrackBar Vm_AccelerationRatio => vm_AccelerationRatio;

        public VM_GraphicTrackBar Vm_DecelerationRatio => vm_DecelerationRatio;

        public VM_GraphicTextEditor Vm_AccelerationSimulation => vm_AccelerationSimulation;

        public VM_GraphicTextEditor Vm_DecelerationSimulation => vm_DecelerationSimulation;

        public VM_GraphicTextEditor Vm_AccelerationJerkSimulation => vm_AccelerationJerkSimulation;

        public VM_GraphicLabel_UnitDisplay Vm_UnitDisplay => vm_UnitDisplay;

        /// <summary>
        /// Example: with SameAsAbove and DirectSetting both unchecked, time and ratio are enabled
        /// and EditDecEnabled is false. Checking SameAsAbove makes all three false regardless of
        /// DirectSetting.
        /// </summary>
        public bool EditDecTimeEnabled => vm_SameAsAbove.Checked ? false : !vm_DirectSettingChecked.Checked;

        public bool EditDecRatioEnabled => vm_SameAsAbove.Checked ? false : !vm_DirectSettingChecked.Checked;

        public bool EditDecEnabled => vm_SameAsAbove.Checked ? false : vm_DirectSettingChecked.Checked;

        /// <summary>
        /// The read-only flags are plain negations of the enabled flags, so a control can bind to
        /// whichever property it needs.
        /// </summary>
        public bool EditDecTimeReadOnly => !EditDecTimeEnabled;

        public bool EditDecRatioReadOnly => !EditDecRatioEnabled;

        public bool EditDecReadOnly => !EditDecEnabled;

        #endregion Properity

        /// <summary>
        /// Set by the owner to redraw the charts; when it is null, the refresh skips it.
        /// </summary>
        public Action RefreshAllCharts { get; set; }

        #region UI Binding event

        public void AccDecParmeter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The null-conditional calls let this run even when a derived class leaves some
            // editors unassigned. Each assigned editor gets its RefreshEditValue called with no
            // sender or arguments.
            vm_AccelerationTime?.RefreshEditValue(null, null);
            vm_DecelerationTime?.RefreshEditValue(null, null);
            vm_AccelerationRatio?.RefreshEditValue(null, null);
            vm_DecelerationRatio?.RefreshEditValue(null, null);
            vm_AccelerationSimulation?.RefreshEditValue(null, null);
            vm_DecelerationSimulation?.RefreshEditValue(null, null);
            vm_AccelerationJerkSimulation?.RefreshEditValue(null, null);

            RefreshAllCharts?.Invoke();
        }

        public void Controls_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Names are raised as strings, so they must match the property names above or bound
            // controls will not update.
            this.OnPropertyChanged("EditDecTimeEnabled");
            this.OnPropertyChanged("EditDecRatioEnabled");
            this.OnPropertyChanged("EditDecEnabled");

            this.OnPropertyChanged("EditDecTimeReadOnly");
            this.OnPropertyChanged("EditDecRatioReadOnly");
            this.OnPropertyChanged("EditDecReadOnly");
        }

        protected void BindingEvent()
        {
            // Must run after the derived class has assigned every editor and check box field,
            // because the handlers below dereference them without null checks. Calling this twice
            // would attach each handler a second time.
            motionParaController = CreateController();
            // Direct setting only changes which inputs apply, so it refreshes values and enabled
            // flags without notifying the controller.
            vm_DirectSettingChecked.DoAfterEditValueSetted += () =>
            {
                AccDecParmeter_PropertyChanged(null, null);
                Controls_PropertyChanged(null, null);
            };

            // Each value editor first tells the controller which quantity changed, then all
            // editors and charts are refreshed.
            vm_AccelerationTime.DoAfterEditValueSetted += () =>
            {
                motionParaController.AccelerationTimeChanged(null, null);
                AccDecParmeter_PropertyChanged(null, null);
            };
            vm_DecelerationTime.DoAfterEditValueSetted += () =>
            {
                motionParaController.DecelerationTimeChanged(null, null);
                AccDecParmeter_PropertyChanged(null, null);
            };
            vm_AccelerationRatio.DoAfterEditValueSetted += () =>
            {
                motionParaController.AccelerationRatioChanged(null, null);
                AccDecParmeter_PropertyChanged(null, null);
            };
            vm_DecelerationRatio.DoAfterEditValueSetted += () =>
            {
                motionParaController.DecelerationRatioChanged(null, null);
                AccDecParmeter_PropertyChanged(null, null);
            };
            vm_AccelerationSimulation.DoAfterEditValueSetted += () =>
            {
                motionParaController.AccelerationChanged(null, null);
                AccDecParmeter_PropertyChanged(null, null);
            };
            vm_DecelerationSimulation.DoAfterEditValueSetted += () =>
            {
                motionParaController.DecelerationChanged(null, null);
                AccDecParmeter_PropertyChanged(null, null);
            };
            vm_AccelerationJerkSimulation.DoAfterEditValueSetted += () =>
            {
                motionParaController.JerkChanged(null, null);
                AccDecParmeter_PropertyChanged(null, null);
            };

            // Same-as-above notifies the controller and also re-raises the enabled flags, since it
            // locks the deceleration inputs.
            vm_SameAsAbove.DoAfterEditValueSetted += () =>
            {
                motionParaController.SameAsAboveChanged(null, null);

                AccDecParmeter_PropertyChanged(null, null);
                Controls_PropertyChanged(null, null);
            };
        }

        #endregion UI Binding event

        #region Implement override

        /// <summary>
        /// Called once from BindingEvent; the returned controller is kept privately and receives
        /// all change notifications.
        /// </summary>
        protected abstract MotionParameterCalController CreateController();

        protected override void MultiLanguageImplement()
        {
            // vm_UnitDisplay must be assigned before a language update, as it is called without a
            // null check.
            vm_UnitDisplay.MultiLangeUpdate();
        }

        protected override void DisposeEvent()
        {
        }

        #endregion Implement override
    }
}
