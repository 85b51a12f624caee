/*
 * A one-row editor for a device data source, made of a label, a device-name combo and a
 * device-number text box. BindingControls hands both editors to the view-model's Vm_DeviceInput
 * object and makes that same object the error provider's data source. RefreshControls reacts to
 * change notices from that object by focusing the number box. OnlineEventUpdate locks both editors
 * while online.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.Axis.UI.ViewModel;

namespace PelreLin.Component.Motion.Axis.UI.View
{
    public class XtraUserControl_DataSourceAddress : XtraUserControlBase
    {
        private System.ComponentModel.IContainer components = null;

        public XtraUserControl_DataSourceAddress()
        {
            InitializeComponent();
        }

        protected override void BindingControls()
        {
            // The cast assumes the assigned view-model is a
            // ViewModel_XtraUserControl_DataSourceAddress; any other type throws
            // InvalidCastException.
            ViewModel_XtraUserControl_DataSourceAddress VM = (ViewModel_XtraUserControl_DataSourceAddress)_VModelPtr;

            // DisableTextEditor stops typing in the combo, so a device name can only come from its
            // list.
            comboBoxEdit_DevName.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;

            // With no device-input object nothing is bound, so the editors stay empty and the
            // error provider gets no data source.
            if (VM.Vm_DeviceInput != null)
            {
                VM.Vm_DeviceInput.BindingComboParWithFixedList(comboBoxEdit_DevName);
                VM.Vm_DeviceInput.BindingTextEditor(textEdit_DevNumber, false);

                // The error provider reads its errors from the device-input object, and setting
                // the container to this control lets it mark the editors placed here.
                dxErrorProvider1.DataSource = VM.Vm_DeviceInput;
                dxErrorProvider1.ContainerControl = this;
            }
        }        

        protected override void RefreshControls(int id, object obj)
        {
            // A missing view-model or an empty notice is ignored.
            if (_VModelPtr == null || obj == null) return;

            ViewModel_XtraUserControl_DataSourceAddress VM = (ViewModel_XtraUserControl_DataSourceAddress)_VModelPtr;

            VM_GraphicComboParTextEditor_DeviceInput changedObj= obj as VM_GraphicComboParTextEditor_DeviceInput;

            // Only a notice about this control's own device-input object moves focus; notices
            // about any other object are dropped.
            if (changedObj != null && changedObj.Equals(VM.Vm_DeviceInput))
            {
                this.textEdit_DevNumber.Focus();
            }
        }

        protected override void OnlineEventUpdate(bool isOnline)
        {
            // Going online makes both editors read-only, and going offline makes them editable
            // again.
            comboBoxEdit_DevName.ReadOnly = isOnline;
            textEdit_DevNumber.ReadOnly = isOnline;
        }

        protected override void Dispose(bool disposing)
        {
            // The components container holds the error provider, so disposing it here also
            // releases the provider.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_DataSourceAddress));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl_DataSource = new DevExpress.XtraEditors.LabelControl();
            this.comboBoxEdit_DevName = new DevExpress.XtraEditors.ComboBoxEdit();
            this.textEdit_DevNumber = new DevExpress.XtraEditors.TextEdit();
            this.dxErrorProvider1 = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_DevName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_DevNumber.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.labelControl_DataSource, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.comboBoxEdit_DevName, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.textEdit_DevNumber, 2, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // labelControl_DataSource
            // 
            resources.ApplyResources(this.labelControl_DataSource, "labelControl_DataSource");
            this.labelControl_DataSource.Name = "labelControl_DataSource";
            // 
            // comboBoxEdit_DevName
            // 
            resources.ApplyResources(this.comboBoxEdit_DevName, "comboBoxEdit_DevName");
            this.comboBoxEdit_DevName.Name = "comboBoxEdit_DevName";
            this.comboBoxEdit_DevName.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxEdit_DevName.Properties.Buttons"))))});
            // 
            // textEdit_DevNumber
            // 
            resources.ApplyResources(this.textEdit_DevNumber, "textEdit_DevNumber");
            this.textEdit_DevNumber.Name = "textEdit_DevNumber";
            this.textEdit_DevNumber.Properties.ValidateOnEnterKey = true;
            // 
            // dxErrorProvider1
            // 
            this.dxErrorProvider1.ContainerControl = this;
            // 
            // XtraUserControl_DataSourceAddress
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "XtraUserControl_DataSourceAddress";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_DevName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEdit_DevNumber.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.LabelControl labelControl_DataSource;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit_DevName;
        private DevExpress.XtraEditors.TextEdit textEdit_DevNumber;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider1;

    }
}
