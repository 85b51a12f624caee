/*
 * A one-row editor with a label and an EtherCAT encoder-setting combo that spans two table
 * columns. BindingControls gets the setting object through GetVm_EtherCatEncoderSetting, binds the
 * combo to it, and makes it the error provider's data source. OnlineEventUpdate makes the combo
 * read-only while online. RefreshControls ignores notifications.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.Axis.UI.ViewModel;

namespace PelreLin.Component.Motion.Axis.UI.View
{
    public class XtraUserControl_EtherCatEncoderSetting : XtraUserControlBase
    {
        private System.ComponentModel.IContainer components = null;

        public XtraUserControl_EtherCatEncoderSetting()
        {
            InitializeComponent();
        }

        protected override void BindingControls()
        {
            // A null _VModelPtr casts to null without an exception, and the check below then stops
            // binding.
            ViewModel_XtraUserControl_EtherCatEncoderSetting VM = (ViewModel_XtraUserControl_EtherCatEncoderSetting)_VModelPtr;
            if(VM == null)
                return;

            // When the getter returns null, the combo stays unbound and the error provider has no
            // data source.
            if (VM.GetVm_EtherCatEncoderSetting() != null)
            {
                // The second argument is true here, while the unit and encoder-mode controls pass
                // false; what it controls is decided inside BindingComboPar.
                VM.GetVm_EtherCatEncoderSetting().BindingComboPar(comboBoxEdit_EhterCatEncoderSetting,true);

                // Setting the container to this control lets the provider mark the combo hosted
                // here.
                dxErrorProvider1.DataSource = VM.GetVm_EtherCatEncoderSetting();
                dxErrorProvider1.ContainerControl = this;
            }
        }        

        /// <summary>
        /// Left empty, so change notices have no effect on this control.
        /// </summary>
        protected override void RefreshControls(int id, object obj)
        {
        }

        protected override void OnlineEventUpdate(bool isOnline)
        {
            // The combo is locked while online and editable while offline.
            comboBoxEdit_EhterCatEncoderSetting.ReadOnly= isOnline;
        }

        protected override void Dispose(bool disposing)
        {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_EtherCatEncoderSetting));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.labelControl_EtherCatSetting = new DevExpress.XtraEditors.LabelControl();
            this.dxErrorProvider1 = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            this.comboBoxEdit_EhterCatEncoderSetting = new DevExpress.XtraEditors.ComboBoxEdit();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_EhterCatEncoderSetting.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.labelControl_EtherCatSetting, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.comboBoxEdit_EhterCatEncoderSetting, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // labelControl_EtherCatSetting
            // 
            resources.ApplyResources(this.labelControl_EtherCatSetting, "labelControl_EtherCatSetting");
            this.labelControl_EtherCatSetting.Name = "labelControl_EtherCatSetting";
            // 
            // dxErrorProvider1
            // 
            this.dxErrorProvider1.ContainerControl = this;
            // 
            // comboBoxEdit_EhterCatEncoderSetting
            // 
            resources.ApplyResources(this.comboBoxEdit_EhterCatEncoderSetting, "comboBoxEdit_EhterCatEncoderSetting");
            this.tableLayoutPanel1.SetColumnSpan(this.comboBoxEdit_EhterCatEncoderSetting, 2);
            this.comboBoxEdit_EhterCatEncoderSetting.Name = "comboBoxEdit_EhterCatEncoderSetting";
            this.comboBoxEdit_EhterCatEncoderSetting.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(((DevExpress.XtraEditors.Controls.ButtonPredefines)(resources.GetObject("comboBoxEdit_EhterCatEncoderSetting.Properties.Buttons"))))});
            // 
            // XtraUserControl_EtherCatEncoderSetting
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "XtraUserControl_EtherCatEncoderSetting";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboBoxEdit_EhterCatEncoderSetting.Properties)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private DevExpress.XtraEditors.LabelControl labelControl_EtherCatSetting;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit_EhterCatEncoderSetting;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider1;

    }
}
