/*
 * Dialog that lets the user change the start value of one device range of a node. The constructor
 * fills the labels from the given type, start value and length. It also asks the node operator's
 * device range for the allowed-range description, and sets the group caption from the input or
 * output direction. On OK the text is parsed as an unsigned number and passed, with the target id,
 * type and direction, to ResetDeviceRangeStartValue. The dialog closes only when that call reports
 * success; otherwise a warning is shown and the user can edit again.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Mask;
using Obledex.Diagram.Shared;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define;
using SolsaVel.Define.Enum;
using SolsaVel.Language;
using SolsaVel.Network.Operator;
using SolsaVel.Network.Structure;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Obledex.Diagram.Base.DeviceView
{
    internal sealed class Form_DeviceRangeSetting : MyRestoreXtraForm
    {
        /// <summary>
        /// Identifies which owner the new start value is applied to; the nodeId passed to the
        /// constructor is not stored.
        /// </summary>
        private Guid _targetId;
        private NodeOperator _nodeOperator;
        private DataType _type;
        /// <summary>
        /// Sets the group caption and is passed through on OK, so the reset targets the input or
        /// the output range.
        /// </summary>
        private DeviceRangeInOut _deviceRangeInOut;
        private NodeInfoShell _nodeInfoShell;

        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private SimpleButton simpleButtonOK;
        private SimpleButton simpleButtonCancel;
        private GroupControl groupControlInputRange;
        private TableLayoutPanel tableLayoutPanel3;
        private LabelControl labelControlDeviceNumber;
        private LabelControl labelControlDeviceName;
        private LabelControl labelControlDefaultType;
        private LabelControl labelControlDefaultLength;
        private TextEdit textEditDeviceNumber;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private LabelControl labelControlLength;
        private LabelControl labelControlDeviceRangeDescription;

        /// <summary>
        /// startValue and length are shown as given; length is display-only and is never sent back
        /// on OK.
        /// </summary>
        internal Form_DeviceRangeSetting(NodeInfoShell nodeInfoShell,Guid nodeId, Guid targetId, DataType type, string startValue, string length, DeviceRangeInOut deviceRangeInOut)
        {
            InitializeComponent();
            _nodeInfoShell = nodeInfoShell;
            _targetId = targetId;
            _type = type;
            _deviceRangeInOut = deviceRangeInOut;

            _nodeOperator = nodeInfoShell.GetNodeOperator();
            labelControlDefaultType.Text = type.GetDisplayName();
            textEditDeviceNumber.Text = startValue;
            labelControlDefaultLength.Text = length;
            // The same text doubles as the warning shown when the entered number cannot be parsed.
            labelControlDeviceRangeDescription.Text = _nodeOperator.DeviceRange.GetDeviceRange(type);

            switch (deviceRangeInOut)
            {
                case DeviceRangeInOut.Input:
                    groupControlInputRange.Text = SolsaVel.Language.Message.Input;
                    break;
                case DeviceRangeInOut.Output:
                    groupControlInputRange.Text = SolsaVel.Language.Message.Output;
                    break;
                // Any other direction keeps the group caption loaded from the form resources.
                default:
                    break;
            }
        }

        private void SimpleButtonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void SimpleButtonOK_Click(object sender, EventArgs e)
        {
            uint number;
            // Empty text, non-digit text or a value above uint.MaxValue fails here; the edit also
            // caps input at seven characters.
            if (!uint.TryParse(textEditDeviceNumber.Text, out number))
            {
                MyRestrictMessageBox.ShowDialog(labelControlDeviceRangeDescription.Text, Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
            }
            // Fetches the operator again from the shell rather than using the cached field; the
            // result carries a success flag and an error message.
            var result = _nodeInfoShell.GetNodeOperator().DeviceRange.ResetDeviceRangeStartValue(_targetId, this._type, number, this._deviceRangeInOut);
            if (!result.Result)
            {
                MyRestrictMessageBox.ShowDialog(result.ErrorMessage, Common.Warning, MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1);
                return;
            }

            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Cancel is also the form's CancelButton, so Escape clicks it, and OK is the AcceptButton,
        /// so Enter runs the OK handler with its parse check.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Form_DeviceRangeSetting));
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this.simpleButtonOK = new SimpleButton();
            this.simpleButtonCancel = new SimpleButton();
            this.groupControlInputRange = new GroupControl();
            this.tableLayoutPanel3 = new TableLayoutPanel();
            this.labelControlDefaultType = new LabelControl();
            this.labelControlDeviceNumber = new LabelControl();
            this.labelControlDeviceName = new LabelControl();
            this.textEditDeviceNumber = new TextEdit();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.labelControlLength = new LabelControl();
            this.labelControlDefaultLength = new LabelControl();
            this.labelControlDeviceRangeDescription = new LabelControl();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((ISupportInitialize)(this.groupControlInputRange)).BeginInit();
            this.groupControlInputRange.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((ISupportInitialize)(this.textEditDeviceNumber.Properties)).BeginInit();
            ((ISupportInitialize)(this.barManager)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.groupControlInputRange, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.simpleButtonOK, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this.simpleButtonCancel, 3, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // simpleButtonOK
            // 
            resources.ApplyResources(this.simpleButtonOK, "simpleButtonOK");
            this.simpleButtonOK.Name = "simpleButtonOK";
            this.simpleButtonOK.Click += new EventHandler(this.SimpleButtonOK_Click);
            // 
            // simpleButtonCancel
            // 
            resources.ApplyResources(this.simpleButtonCancel, "simpleButtonCancel");
            this.simpleButtonCancel.DialogResult = DialogResult.Cancel;
            this.simpleButtonCancel.Name = "simpleButtonCancel";
            this.simpleButtonCancel.Click += new EventHandler(this.SimpleButtonCancel_Click);
            // 
            // groupControlInputRange
            // 
            this.groupControlInputRange.Controls.Add(this.tableLayoutPanel3);
            resources.ApplyResources(this.groupControlInputRange, "groupControlInputRange");
            this.groupControlInputRange.Name = "groupControlInputRange";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.labelControlDefaultType, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this.labelControlDeviceNumber, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.labelControlDeviceName, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.textEditDeviceNumber, 1, 1);
            this.tableLayoutPanel3.Controls.Add(this.labelControlLength, 0, 3);
            this.tableLayoutPanel3.Controls.Add(this.labelControlDeviceRangeDescription, 1, 2);
            this.tableLayoutPanel3.Controls.Add(this.labelControlDefaultLength, 1, 3);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // labelControlDefaultType
            // 
            resources.ApplyResources(this.labelControlDefaultType, "labelControlDefaultType");
            this.labelControlDefaultType.Name = "labelControlDefaultType";
            // 
            // labelControlDeviceNumber
            // 
            resources.ApplyResources(this.labelControlDeviceNumber, "labelControlDeviceNumber");
            this.labelControlDeviceNumber.Name = "labelControlDeviceNumber";
            // 
            // labelControlDeviceName
            // 
            resources.ApplyResources(this.labelControlDeviceName, "labelControlDeviceName");
            this.labelControlDeviceName.Name = "labelControlDeviceName";
            // 
            // textEditDeviceNumber
            // 
            resources.ApplyResources(this.textEditDeviceNumber, "textEditDeviceNumber");
            this.textEditDeviceNumber.MenuManager = this.barManager;
            this.textEditDeviceNumber.Name = "textEditDeviceNumber";
            this.textEditDeviceNumber.Properties.Mask.EditMask = resources.GetString("textEditDeviceNumber.Properties.Mask.EditMask");
            this.textEditDeviceNumber.Properties.Mask.MaskType = ((MaskType)(resources.GetObject("textEditDeviceNumber.Properties.Mask.MaskType")));
            this.textEditDeviceNumber.Properties.Mask.UseMaskAsDisplayFormat = ((bool)(resources.GetObject("textEditDeviceNumber.Properties.Mask.UseMaskAsDisplayFormat")));
            this.textEditDeviceNumber.Properties.MaxLength = 7;
            // 
            // barManager
            // 
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            resources.ApplyResources(this.barDockControlTop, "barDockControlTop");
            this.barDockControlTop.Manager = this.barManager;
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            resources.ApplyResources(this.barDockControlBottom, "barDockControlBottom");
            this.barDockControlBottom.Manager = this.barManager;
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            resources.ApplyResources(this.barDockControlLeft, "barDockControlLeft");
            this.barDockControlLeft.Manager = this.barManager;
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            resources.ApplyResources(this.barDockControlRight, "barDockControlRight");
            this.barDockControlRight.Manager = this.barManager;
            // 
            // labelControlLength
            // 
            resources.ApplyResources(this.labelControlLength, "labelControlLength");
            this.labelControlLength.Name = "labelControlLength";
            // 
            // labelControlDefaultLength
            // 
            resources.ApplyResources(this.labelControlDefaultLength, "labelControlDefaultLength");
            this.labelControlDefaultLength.Name = "labelControlDefaultLength";
            // 
            // labelControlDeviceRangeDescription
            // 
            resources.ApplyResources(this.labelControlDeviceRangeDescription, "labelControlDeviceRangeDescription");
            this.labelControlDeviceRangeDescription.Name = "labelControlDeviceRangeDescription";
            // 
            // Form_DeviceRangeSetting
            // 
            this.AcceptButton = this.simpleButtonOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.simpleButtonCancel;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Form_DeviceRangeSetting";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            ((ISupportInitialize)(this.groupControlInputRange)).EndInit();
            this.groupControlInputRange.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            ((ISupportInitialize)(this.textEditDeviceNumber.Properties)).EndInit();
            ((ISupportInitialize)(this.barManager)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
