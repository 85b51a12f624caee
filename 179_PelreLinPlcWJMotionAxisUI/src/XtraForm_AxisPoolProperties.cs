/*
 * Dialog for a device's name, master id, baud rate and sync cycle time, each held in a public
 * property. The constructor builds the editors and then binds each editor to its property. Every
 * editor except the cycle time is read-only, and the cycle time is limited to 1 through 50.
 */
using System;
using System.Windows.Forms;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.MultiLangMsg;

namespace PelreLin.Plc.WJ.Motion.Axis.UI
{
    public partial class XtraForm_AxisPoolProperties : DevExpress.XtraEditors.XtraForm
    {
        public XtraForm_AxisPoolProperties()
        {
            InitializeComponent();
            // The bindings need the editors that InitializeComponent creates, so this call must
            // come after it.
            BindingObject();
        }

        #region Public Property
        public string DeviceName
        {
            get;
            set;
        }

        public ushort MasterId
        {
            get;
            set;
        }

        /// <summary>
        /// Holds the selected index among the seven combo items, not a rate value.
        /// </summary>
        public ushort BaudRate
        {
            get;
            set;
        }

        public uint SyncProcuderTime
        {
            get;
            set;
        }
        #endregion

        #region Override Method
        /// <summary>
        /// The form disposes itself when it closes, so each instance can be shown only once.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            Dispose();
            base.OnClosed(e);
        }
        #endregion

        #region Method
        private void BindingObject()
        {
            TextEdit_DeviceName.DataBindings.Add("EditValue", this, "DeviceName");
            SpinEdit_NodeId.DataBindings.Add("EditValue", this, "MasterId");
            ComboBoxEdit_BaudRate.DataBindings.Add("SelectedIndex", this, "BaudRate");
            SpinEdit_Cyclic.DataBindings.Add("EditValue", this, "SyncProcuderTime");
        }
        #endregion

        #region EvetHandler
        private void SpinEdit_Cyclic_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            DevExpress.XtraEditors.SpinEdit spinEdit = (DevExpress.XtraEditors.SpinEdit)sender;

            spinEdit.EditValueChangingWithRange(e);
        }
        #endregion

    }
}
