/*
 * Binds a transmission-mechanism settings panel to its view model and keeps the panel's diagram,
 * labels, focus and editability in step with it. BindingControls attaches each sub view model to
 * its editor, adds error providers, binds the visibility, enabled state and unit text, and
 * subscribes to the view model's mechanism-change action and to the servo button's error manager.
 * When the mechanism index changes, UpdateImageWhenMachanismIsChanged loads a language-specific
 * diagram and then ChangeRadioButtonName relabels the parameter field. RefreshControls moves focus
 * to the editor matching a given sub view model, OnlineEventUpdate locks editing while online, and
 * ReleaseEvent detaches the servo error handler before the base cleanup.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.Axis.UI.ViewModel;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using MultiLangMsg = PelreLin.Component.Common.MultiLangMsg;

namespace PelreLin.Component.Motion.Axis.UI
{
    public partial class XtraUserControl_TransmissionMechanismSetting : XtraUserControlBase
    {
        public XtraUserControl_TransmissionMechanismSetting()
        {
            InitializeComponent();
        }
        #region Override Method

        /// <summary>
        /// Does nothing without a view model. Each sub view model getter may return null, and a
        /// null one leaves its editor unbound instead of failing.
        /// </summary>
        protected override void BindingControls()
        {
            if (this._VModelPtr == null)
                return;

            ViewModel_XtraUserControl_TransmissionMechanismSetting imp = (ViewModel_XtraUserControl_TransmissionMechanismSetting)this._VModelPtr;
            if (imp.GetVmMechineType() != null)
            {
                imp.GetVmMechineType().BindingComboPar(this.ComboBoxEdit_MachanismType, false);
                // Shows the diagram for the current selection once, before subscribing, so the
                // picture is right even if no change is ever raised.
                this.UpdateImageWhenMachanismIsChanged(imp.GetVmMechineType().SelectedIndex);
            }
            // The view model invokes this with the new mechanism index, which redraws the diagram
            // and renames the parameter label.
            imp.UpdateImageWhenMachanismIsChanged += new Action<int>(this.UpdateImageWhenMachanismIsChanged);

            if (imp.GetVmCircumferenceOrPitch() != null)
            {
                imp.GetVmCircumferenceOrPitch().BindingTextEditor(this.TextEdit_Pitch, true);

                if (imp.GetVmCircumferenceOrPitch() != null)
                {
                    // The provider reads validation errors from the sub view model itself. Only
                    // pitch, gearbox output and gearbox input get providers; the diameter editor
                    // has none.
                    this.dxErrorProvider_MachineParameter.DataSource = imp.GetVmCircumferenceOrPitch();
                    this.dxErrorProvider_MachineParameter.ContainerControl = this;
                }
            }

            if (imp.GetVmDiameter() != null)
            {
                imp.GetVmDiameter().BindingTextEditor(this.TextEdit_Diameter, true);
            }

            if (imp.GetVmGearBoxOutput() != null)
            {
                imp.GetVmGearBoxOutput().BindingTextEditor(this.textEdit_N, true);
                if (imp.GetVmGearBoxOutput() != null)
                {
                    this.dxErrorProvider_GearBoxOutput.DataSource = imp.GetVmGearBoxOutput();
                    this.dxErrorProvider_GearBoxOutput.ContainerControl = this;
                }
            }

            if (imp.GetVmGearBoxInput() != null)
            {
                imp.GetVmGearBoxInput().BindingTextEditor(this.textEdit_M, true);
                if (imp.GetVmGearBoxInput() != null)
                {
                    this.dxErrorProvider_GearBoxInput.DataSource = imp.GetVmGearBoxInput();
                    this.dxErrorProvider_GearBoxInput.ContainerControl = this;
                }
            }

            // These bindings name view model properties by string with formatting on and update on
            // property change, so a renamed property breaks only at run time when the binding is
            // created.
            this.GroupControl_ServoGearRatio.DataBindings.Add("Visible", imp, "ServoGearRatioVisible", true, DataSourceUpdateMode.OnPropertyChanged);

            this.LabelControl_Diameter.DataBindings.Add("Enabled", imp, "EditDiameterEnabled", true, DataSourceUpdateMode.OnPropertyChanged);
            this.TextEdit_Diameter.DataBindings.Add("Enabled", imp, "EditDiameterEnabled", true, DataSourceUpdateMode.OnPropertyChanged);
            this.LabelControl_Unit2.DataBindings.Add("Enabled", imp, "EditDiameterEnabled", true, DataSourceUpdateMode.OnPropertyChanged);

            // The diameter label, editor and unit label share both the enabled and the visible
            // flags, so the three always appear and enable together.
            this.LabelControl_Diameter.DataBindings.Add("Visible", imp, "EditDiameterVisible", true, DataSourceUpdateMode.OnPropertyChanged);
            this.TextEdit_Diameter.DataBindings.Add("Visible", imp, "EditDiameterVisible", true, DataSourceUpdateMode.OnPropertyChanged);
            this.LabelControl_Unit2.DataBindings.Add("Visible", imp, "EditDiameterVisible", true, DataSourceUpdateMode.OnPropertyChanged);

            if (imp.GetVmUnitDisplay() != null)
            {
                // Both unit labels show the same text. The two typed unit displays supply their
                // Unit property; any other object is bound through its EditValue instead.
                if (imp.GetVmUnitDisplay() is VM_GraphicLabel_UnitDisplay p)
                {
                    this.LabelControl_Unit1.DataBindings.Add("Text", p, "Unit", true, DataSourceUpdateMode.OnPropertyChanged);
                    this.LabelControl_Unit2.DataBindings.Add("Text", p, "Unit", true, DataSourceUpdateMode.OnPropertyChanged);
                }
                else if (imp.GetVmUnitDisplay() is VM_GraphicLabel_UnitDisplayEx p1)
                {
                    this.LabelControl_Unit1.DataBindings.Add("Text", p1, "Unit", true, DataSourceUpdateMode.OnPropertyChanged);
                    this.LabelControl_Unit2.DataBindings.Add("Text", p1, "Unit", true, DataSourceUpdateMode.OnPropertyChanged);
                }
                else
                {
                    var p2 = imp.GetVmUnitDisplay();
                    if (p2 != null)
                    {
                        this.LabelControl_Unit1.DataBindings.Add("Text", p2, "EditValue", true, DataSourceUpdateMode.OnPropertyChanged);
                        this.LabelControl_Unit2.DataBindings.Add("Text", p2, "EditValue", true, DataSourceUpdateMode.OnPropertyChanged);
                    }
                }
            }

            if (imp.GetVmServoGearRatioBtn() != null)
            {
                imp.GetVmServoGearRatioBtn().BindingButtonEdit(this.SimpleButton_ServoGearRatio);
                imp.GetVmServoGearRatioBtn().ErrorMgr.PropertyChanged += this.UpdateServoButtonErrorImage;

                // Called directly with null sender and arguments once the button binding and the
                // error subscription are in place.
                imp.GetVmServoGearRatioBtn().RefreshEditValue(null, null);
            }
        }

        /// <summary>
        /// While online the text and combo editors turn read-only rather than disabled, but the
        /// button is disabled, since it has no read-only state.
        /// </summary>
        protected override void OnlineEventUpdate(bool isOnline)
        {
            bool status = isOnline == false;
            this.ComboBoxEdit_MachanismType.ReadOnly = isOnline;
            this.TextEdit_Pitch.ReadOnly = isOnline;
            this.TextEdit_Diameter.ReadOnly = isOnline;
            this.textEdit_N.ReadOnly = isOnline;
            this.textEdit_M.ReadOnly = isOnline;
            this.SimpleButton_ServoGearRatio.Enabled = status;
        }

        /// <summary>
        /// The id is ignored; obj picks the target by Equals against each sub view model. Only the
        /// pitch editor also selects its text, and a diameter view model matches no branch, so
        /// nothing gets focus.
        /// </summary>
        protected override void RefreshControls(int id, object obj)
        {
            if (this._VModelPtr == null || obj == null)
                return;

            ViewModel_XtraUserControl_TransmissionMechanismSetting imp = (ViewModel_XtraUserControl_TransmissionMechanismSetting)this._VModelPtr;

            // VM_GraphicTextEditor: 設置焦點
            if (obj is PelreLin.Component.Common.UI.ViewModel.VM_GraphicTextEditor vmTextEditor)
            {
                if (vmTextEditor.Equals(imp.GetVmCircumferenceOrPitch()))
                {
                    this.TextEdit_Pitch.Focus();
                    this.TextEdit_Pitch.SelectAll();
                }
                else if (vmTextEditor.Equals(imp.GetVmGearBoxInput()))
                {
                    this.textEdit_M.Focus();
                }
                else if (vmTextEditor.Equals(imp.GetVmGearBoxOutput()))
                {
                    this.textEdit_N.Focus();
                }
            }
            // VM_GraphicButton: 設置焦點
            else if (obj is PelreLin.Component.Common.UI.ViewModel.VM_GraphicButton vmButton)
            {
                if ((imp.GetVmServoGearRatioBtn() != null) && (vmButton.Equals(imp.GetVmServoGearRatioBtn())))
                {
                    this.SimpleButton_ServoGearRatio.Focus();
                }
            }
        }

        /// <summary>
        /// Removes the same handler added in BindingControls so the error manager stops calling
        /// into this control.
        /// </summary>
        protected override void ReleaseEvent()
        {
            if (this._VModelPtr == null)
                return;

            ViewModel_XtraUserControl_TransmissionMechanismSetting imp = (ViewModel_XtraUserControl_TransmissionMechanismSetting)this._VModelPtr;
            if (imp.GetVmServoGearRatioBtn() != null)
            {
                imp.GetVmServoGearRatioBtn().ErrorMgr.PropertyChanged -= this.UpdateServoButtonErrorImage;
            }
            base.ReleaseEvent();
        }
        #endregion

        #region Private Method

        /// <summary>
        /// The image path is StartupPath plus \Data\Img, with a suffix chosen from the current
        /// culture LCID: 1028 gives TC, 2052 gives SC, any other gives EN. For example index 2
        /// under LCID 2052 loads ...\Data\Img\pulley_full_SC.bmp. An index outside 0 to 2 leaves
        /// the path as the Data folder. Any exception is swallowed, which keeps the previous image
        /// and can skip the label rename.
        /// </summary>
        private void UpdateImageWhenMachanismIsChanged(int mechineTypeIdx)
        {
            try
            {
                int mechanismIdx = mechineTypeIdx;
                string path = Application.StartupPath + "\\Data";

                //保存當前區域性語言的識別碼(LCID)
                int lcid = System.Threading.Thread.CurrentThread.CurrentCulture.LCID;
                string language = "EN"; // 1033 (US)
                if (lcid == 1028)
                {
                    language = "TC";
                }
                else if (lcid == 2052)
                {
                    language = "SC";
                }

                switch (mechanismIdx)
                {
                    case 0:
                        path += @"\Img\ball_scr_full_" + language + ".bmp";
                        break;

                    case 1:
                        path += @"\Img\round table_full_" + language + ".bmp";
                        break;

                    case 2:
                        path += @"\Img\pulley_full_" + language + ".bmp";
                        break;
                }

                this.pictureEdit1.Image = ImageUtils.LoadImage(path, Color.White);
                this.ChangeRadioButtonName();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads the selected index from the view model rather than taking a parameter. The label
        /// keeps its colon style: if its current text has an ASCII colon after the first character,
        /// that is reused, otherwise the full-width colon is used. For example "Pitch:" switched to
        /// index 2 becomes Circumference plus ":". Index 0 maps to Pitch, 1 to ACircle, and any
        /// other value, including -1, to Circumference.
        /// </summary>
        private void ChangeRadioButtonName()
        {
            int idx = (this._VModelPtr as ViewModel_XtraUserControl_TransmissionMechanismSetting).GetVmMechineType().SelectedIndex;

            string text = this.LabelControl_MachineParameter.Text;
            string append = text.LastIndexOf(":") > 0 ? ":" : "：";

            if (idx == 0)
            {
                text = MultiLangMsg.ResourceAxis.Pitch;
            }
            else if (idx == 1)
            {
                text = MultiLangMsg.ResourceAxis.ACircle;
            }
            else
            {
                text = MultiLangMsg.ResourceAxis.Circumference;
            }

            this.LabelControl_MachineParameter.Text = text + append;
        }

        /// <summary>
        /// Runs on any property change of the servo button's error manager and rebuilds the icon
        /// and tooltip from the whole error list each time.
        /// </summary>
        private void UpdateServoButtonErrorImage(object sender, PropertyChangedEventArgs e)
        {
            if (this._VModelPtr == null)
                return;

            ViewModel_XtraUserControl_TransmissionMechanismSetting p = (ViewModel_XtraUserControl_TransmissionMechanismSetting)this._VModelPtr;

            if (p.GetVmServoGearRatioBtn() != null)
            {
                var vm = p.GetVmServoGearRatioBtn();

                // A non-empty list shows the cancel icon; an empty one clears it.
                this.SimpleButton_ServoGearRatio.ImageOptions.Image = vm.ErrorMgr.GetList().Count() > 0 ? MultiLangMsg.ResourceGeneral.cancel_16x16 : null;

                string text = string.Empty;
                var list = vm.ErrorMgr.GetList();
                if (list.Count() > 0)
                {
                    foreach (var error in list)
                    {
                        // Each description ends with a newline, so the tooltip keeps a trailing
                        // one; with no errors the tooltip becomes an empty string.
                        text += error.Description + "\n";
                    }

                    this.SimpleButton_ServoGearRatio.ToolTipIconType = DevExpress.Utils.ToolTipIconType.Error;
                }
                else
                {
                    this.SimpleButton_ServoGearRatio.ToolTipIconType = DevExpress.Utils.ToolTipIconType.None;
                }

                this.SimpleButton_ServoGearRatio.ToolTip = text;
            }
        }
        #endregion
    }
}
