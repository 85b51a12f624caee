/*
 * Connects a device-link button editor and four read-only device-info editors to the view model
 * held in _VModelPtr. It moves focus to the link editor when a refresh names its link view model,
 * and locks that editor while online. Each sub-view-model binding runs only when its getter
 * returns non-null, so a partly filled view model leaves the matching editors unbound. All three
 * overrides return early when no view model is set.
 */
using SolsaVel.ViewModel;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using System;
using System.ComponentModel;

using System.Windows;
using System.Windows.Forms;

namespace PelreLin.Component.Motion.Axis.UI
{
    public partial class XtraUserControl_BindingDrive : Common.UI.XtraUserControlBase
    {
        public XtraUserControl_BindingDrive()
        {
            InitializeComponent();
        }

        protected override void BindingControls()
        {
            if (_VModelPtr == null) return;

            // A direct cast, so a view model of any other type throws InvalidCastException instead
            // of being skipped.
            ViewModel_XtraUserControl_BindingDevice vModel = (ViewModel_XtraUserControl_BindingDevice)_VModelPtr;

            //Binding
            if (vModel.GetVmLinkDevice() != null)
            {
                vModel.GetVmLinkDevice().BindingButtonEdit(ButtonEdit_DeviceLink, false);
                // Error display for this control is sourced from the link view model, not from
                // vModel itself.
                dxErrorProvider1.DataSource = vModel.GetVmLinkDevice();
                dxErrorProvider1.ContainerControl = this;
            }

            // Enabled and ReadOnly follow the named view model properties. WinForms throws if the
            // same control property is bound twice, so this method must run only once per control.
            ButtonEdit_DeviceLink.DataBindings.Add("Enabled",
                                                   vModel,
                                                   "GetIsEnableEditDevice",
                                                   true,
                                                   DataSourceUpdateMode.OnPropertyChanged);

            ButtonEdit_DeviceLink.DataBindings.Add("ReadOnly",
                                                   vModel,
                                                   "GetIsEditDeviceReadOnly",
                                                   true,
                                                   DataSourceUpdateMode.OnPropertyChanged);

            if (vModel.GetVmVenderID() != null)
            {
                vModel.GetVmVenderID().BindingTextEditor(TextEdit_VenderID, false);
            }

            if (vModel.GetVmDeviceType() != null)
            {
                vModel.GetVmDeviceType().BindingTextEditor(TextEdit_DeviceType, false);
            }

            if (vModel.GetVmProductCode() != null)
            {
                vModel.GetVmProductCode().BindingTextEditor(TextEdit_ProductCode, false);
            }

            if (vModel.GetVmRevNumber() != null)
            {
                vModel.GetVmRevNumber().BindingTextEditor(TextEdit_RevNumber, false);
            }
        }

        protected override void RefreshControls(int id, object obj)
        {
            if (_VModelPtr == null || obj == null) return;

            ViewModel_XtraUserControl_BindingDevice vModel = (ViewModel_XtraUserControl_BindingDevice)_VModelPtr;

            // The id argument is not consulted. Only a refresh carrying this same link view model
            // moves focus.
            if (obj is VM_GraphicButtonEdit_DirectLink &&
                (obj as VM_GraphicButtonEdit_DirectLink).Equals(vModel.GetVmLinkDevice()))
            {
                ButtonEdit_DeviceLink.Focus();
            }
        }

        protected override void OnlineEventUpdate(bool isOnline)
        {
            //When online, set control read-only

            bool isVirtual = !isOnline;

            // For example, isOnline true gives ReadOnly true and button 0 disabled, and false
            // reverses both.
            ButtonEdit_DeviceLink.ReadOnly = isOnline;
            ButtonEdit_DeviceLink.Properties.Buttons[0].Enabled = isVirtual;
        }
    }
}
