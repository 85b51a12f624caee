/*
 * Binds one name text editor to the identifier-name view model, focuses it when a refresh carries
 * that same view model, and makes it read-only while online. Nothing is bound when either the view
 * model or its identifier-name view model is null.
 */
using SolsaVel.ViewModel;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using System;
using System.ComponentModel;

using System.Windows.Forms;


namespace PelreLin.Component.Motion.Axis.UI
{
    public partial class XtraUserControl_Identification : Common.UI.XtraUserControlBase
    {
        public XtraUserControl_Identification()
        {
            InitializeComponent();
        }

        protected override void BindingControls()
        {
            if (_VModelPtr == null) return;

            ViewModel_Identification vModel = (ViewModel_Identification)_VModelPtr;

            //Binding
            if (vModel.GetVmIdentifierName() != null)
            {
                vModel.GetVmIdentifierName().BindingTextEditor(TextEdit_Name, true);
            }
        }

        protected override void RefreshControls(int id, object obj)
        {
            if (_VModelPtr == null) return;

            ViewModel_Identification vModel = (ViewModel_Identification)_VModelPtr;

            // A null obj needs no separate check, since the is test is false for null.
            if (obj is Common.UI.ViewModel.VM_GraphicTextEditor &&
                (obj as Common.UI.ViewModel.VM_GraphicTextEditor).Equals(vModel.GetVmIdentifierName()))
            {
                TextEdit_Name.Focus();
            }
        }

        /// <summary>
        /// Online true makes the name read-only, and offline makes it editable again.
        /// </summary>
        protected override void OnlineEventUpdate(bool isOnline)
        {
            //When online, set control read-only

            TextEdit_Name.ReadOnly = isOnline;
        }
    }
}
