/*
 * View models for the encoder data source settings. The encoder mode view model reads the selected
 * index of its mode combo and builds a matching child view for laser, named variable or EtherCat
 * sources. Each child view model is created lazily through a virtual factory and cached, so
 * switching modes back and forth reuses the same model with a fresh view. The child view models
 * each wrap one editing view model. When a matching error is focused, they refresh the bindings of
 * view index 0 with it.
 */
using System;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Motion.Axis.Model.AppFuncObjects;
using PelreLin.Component.Motion.Axis.Model.Errors;
using PelreLin.Component.Motion.Axis.UI.View;
using PelreLin.Component.Common.Utils.Error;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    public class ViewModel_XtraUserControl_DataSourceAddress : ViewModelBase
    {
        protected VM_GraphicComboParTextEditor_DeviceInput vm_DeviceInput;
        internal VM_GraphicComboParTextEditor_DeviceInput Vm_DeviceInput
        {
            get => vm_DeviceInput;
        }

        protected override void DisposeEvent()
        {
        }

        protected override void MultiLanguageImplement()
        {
        }
    }


    public class ViewModel_XtraUserControl_DataSourceIdentifierSelection : ViewModelBase
    {
        protected VM_GraphicTextEdit_Intellisense Vm_Intellisense { get; set; }
        /// <summary>
        /// Returns the intellisense view model assigned by a subclass; null until one is set.
        /// </summary>
        internal VM_GraphicTextEdit_Intellisense GetIdentifierIntellisense()
        {
            return Vm_Intellisense;
        }

        protected override void FocusOnErrorImplement(IErrorItem error)
        {
            // Only EncoderDataSourceIdentifierSettingError moves focus; other errors are ignored
            // here.
            if (error is EncoderDataSourceIdentifierSettingError)
                RefreshBindingControls(viewIndex: 0, model: Vm_Intellisense);
        }

        protected override void DisposeEvent()
        {
            
        }
    }

    public abstract class ViewModel_XtraUserControl_EncoderModeSetting:ViewModelBase
    {
        protected VM_GraphicComboPar vm_EncoderMode;
        internal VM_GraphicComboPar Vm_EncoderMode { get=> vm_EncoderMode; }

        /// <summary>
        /// Child view models are cached here after first creation and kept for the life of this
        /// object.
        /// </summary>
        private ViewModel_XtraUserControl_DataSourceAddress vModel_DataSourceAddress;
        private ViewModel_XtraUserControl_DataSourceIdentifierSelection vModel_DataSourceIdentifierSelection;
        private ViewModel_XtraUserControl_EtherCatEncoderSetting vModel_EherCatEncoderSetting;
       
        internal System.Windows.Forms.Control GetDockingControl()
        {
            return CreateDockingControl();
        }

        /// <summary>
        /// A new view is built on every call, while the view model behind it is created only once
        /// per mode.
        /// </summary>
        protected System.Windows.Forms.Control CreateDockingControl()
        {
            // SelectedIndex is compared with the EndEncoderType values cast to int, so the combo's
            // index must line up with those enum values.
            int encoderMode = vm_EncoderMode.SelectedIndex;

            if (encoderMode.Equals(((int)EncoderDataSourceAddress.EndEncoderType.Laser)))
            {
                if (vModel_DataSourceAddress == null)
                    vModel_DataSourceAddress = GetViewModelDataSourceAddress();
                var viewModel = vModel_DataSourceAddress;
                if (viewModel != null)
                {
                    var view = new XtraUserControl_DataSourceAddress();
                    view.SetModel(viewModel);
                    return view;
                }
            }
            else if (encoderMode.Equals(((int)EncoderDataSourceAddress.EndEncoderType.NamedVariable)))
            {
                if (vModel_DataSourceIdentifierSelection == null)
                    vModel_DataSourceIdentifierSelection = GetViewModelDataSourceIdentifierSelection();
                var viewModel = vModel_DataSourceIdentifierSelection;
                if (viewModel != null)
                {
                    var view = new XtraUserControl_DataSourceIdentifierSelection();
                    view.SetModel(viewModel);
                    return view;
                }
            }
            else if (encoderMode.Equals(((int)EncoderDataSourceAddress.EndEncoderType.EtherCat)))
            {
                if (vModel_EherCatEncoderSetting == null)
                    vModel_EherCatEncoderSetting = GetViewModel_XtraUserControl_EtherCatEncoderSetting();
                var viewModel = vModel_EherCatEncoderSetting;
                if (viewModel != null)
                {
                    var view = new XtraUserControl_EtherCatEncoderSetting();
                    view.SetModel(viewModel);
                    return view;
                }
            }
                       // Reached for any other mode value, or when the factory for the selected
                       // mode yields null.
                       return null;
        }

        /// <summary>
        /// Override these to supply the child view model for each mode; returning null means that
        /// mode shows no control.
        /// </summary>
        protected virtual ViewModel_XtraUserControl_DataSourceAddress GetViewModelDataSourceAddress() { return null; }
        protected virtual ViewModel_XtraUserControl_DataSourceIdentifierSelection GetViewModelDataSourceIdentifierSelection() { return null; }
        protected virtual ViewModel_XtraUserControl_EtherCatEncoderSetting GetViewModel_XtraUserControl_EtherCatEncoderSetting() { return null; }
        protected override void DisposeEvent()
        {
        }

        protected override void MultiLanguageImplement()
        {
        }

        /// <summary>
        /// The error is forwarded only if the identifier selection view model has already been
        /// created; before that it is dropped.
        /// </summary>
        protected override void FocusOnErrorImplement(IErrorItem error)
        {
            if (error is EncoderDataSourceIdentifierSettingError)
            {
                vModel_DataSourceIdentifierSelection?.SetFocusOnError(error);
            }
        }
    }

    public class ViewModel_XtraUserControl_EtherCatEncoderSetting : ViewModelBase
    {
        public ViewModel_XtraUserControl_EtherCatEncoderSetting()
        {
        }

        protected VM_GraphicTextEdit_EtherCatEncoderSetting Vm_EtherCatEncoderSetting { get; set; }
        internal VM_GraphicTextEdit_EtherCatEncoderSetting GetVm_EtherCatEncoderSetting()
        {
            return Vm_EtherCatEncoderSetting;
        }

        protected override void FocusOnErrorImplement(IErrorItem error)
        {
            // Only EncoderModeEtherCatEncoderSettingError triggers a refresh of the first bound
            // view with the EtherCat setting view model.
            if (error is EncoderModeEtherCatEncoderSettingError)
                RefreshBindingControls(viewIndex: 0, model: Vm_EtherCatEncoderSetting);
        }




        protected override void DisposeEvent()
        {
            
        }
    }
}
