/*
 * Axis test-run panel: text boxes are bound to the axis view model, and each button forwards its
 * click to a matching view-model method. BindingControls first casts _VModelPtr to the test-run
 * view-model interface and adds the bindings. The click handlers then call through _VModel using
 * null-conditional calls, so clicks made before binding do nothing. The test-mode combo box
 * chooses which tab page is shown by index, and the paint handler draws arrows between the
 * header-row buttons.
 */
using System;
using System.Windows.Forms;
using SolsaVel.Define;
using PelreLin.Component.Motion.Axis.UI;
using System.Drawing;
using SolsaVel.Common.CustomUI;

namespace PelreLin.Plc.AH.Motion.Axis.UI
{
    public partial class XtraUserControl_AxisMonitorTestRunBase : Component.Common.UI.XtraUserControlBase
    {
        /// <summary>
        /// Typed view model. It is null until BindingControls runs, and it stays null if _VModelPtr
        /// does not implement the interface, so every handler guards with ?. before calling it.
        /// </summary>
        private IViewModel_XtraUserControl_AxisMonitorTestRunBase _VModel;

        #region| Constructor |
        /// <summary>
        /// Builds only the designer layout, so the tab headers stay visible and no bindings exist
        /// yet.
        /// </summary>
        public XtraUserControl_AxisMonitorTestRunBase()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Chaining to the parameterless constructor makes InitializeComponent create the tab
        /// control before HideTabHeader changes it.
        /// </summary>
        public XtraUserControl_AxisMonitorTestRunBase(bool ishideTabHeader) : this()
        {
            if (ishideTabHeader)
            {
                HideTabHeader();
            }
        }
        //隱藏有各分頁的標頭
        public void HideTabHeader()
        {
            // With the headers hidden, ComboBoxEdit_TestMode becomes the only way to switch pages.
            this.XtraTabControl_TabPages.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
            this.XtraTabControl_TabPages.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.XtraTabControl_TabPages.BorderStylePage = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.XtraTabControl_TabPages.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            // Turning off the default look-and-feel lets the Flat style set above apply to this
            // tab control instead of the shared skin.
            this.XtraTabControl_TabPages.LookAndFeel.UseDefaultLookAndFeel = false;
        }
        #endregion

        /// <summary>
        /// Returns without binding anything when no view model is set. Each binding enables
        /// formatting and uses OnPropertyChanged, so every edit is written to the view model at
        /// once rather than on validation. Run this only once per control: adding a second binding
        /// to the same property of a control throws.
        /// </summary>
        protected override void BindingControls()
        {
            if (_VModelPtr == null) return;
            _VModel = _VModelPtr as IViewModel_XtraUserControl_AxisMonitorTestRunBase;
            // nameof keeps each binding's member string in step with the interface, so renaming a
            // property there cannot silently break a binding.
            this.TextEdit_Jog_Vel.DataBindings.Add("EditValue", _VModel, nameof(_VModel.Jog_Vel),
                                                    true,
                                                    DataSourceUpdateMode.OnPropertyChanged);
            this.TextEdit_Jog_Acc.DataBindings.Add("EditValue", _VModel, nameof(_VModel.Jog_Acc),
                                           true,
                                           DataSourceUpdateMode.OnPropertyChanged);
            this.TextEdit_Jog_Dec.DataBindings.Add("EditValue", _VModel, nameof(_VModel.Jog_Dec),
                                           true,
                                           DataSourceUpdateMode.OnPropertyChanged);
            // The label is not edited by the user, so this binding only displays Home_State and
            // never writes back.
            this.LabelControl_Homing_StateDisplay.DataBindings.Add("Text", _VModel, nameof(_VModel.Home_State),
                                           true,
                                           DataSourceUpdateMode.OnPropertyChanged);
            this.TextEdit_Homing_Mode.DataBindings.Add("EditValue", _VModel, nameof(_VModel.Home_Mode),
                                          true,
                                          DataSourceUpdateMode.OnPropertyChanged);
            this.TextEdit_Velocity_Vel.DataBindings.Add("EditValue", _VModel, nameof(_VModel.Velocity_Vel),
                                          true,
                                          DataSourceUpdateMode.OnPropertyChanged);
            this.TextEdit_Velocity_Acc.DataBindings.Add("EditValue", _VModel, nameof(_VModel.Velocity_Acc),
                                          true,
                                          DataSourceUpdateMode.OnPropertyChanged);
            this.TextEdit_Velocity_Dec.DataBindings.Add("EditValue", _VModel, nameof(_VModel.Velocity_Dec),
                                          true,
                                          DataSourceUpdateMode.OnPropertyChanged);
            this.TextEdit_Rel_Pos.DataBindings.Add("EditValue", _VModel, nameof(_VModel.RelPos_Pos),
                                          true,
                                          DataSourceUpdateMode.OnPropertyChanged);
            this.TextEdit_Rel_Vel.DataBindings.Add("EditValue", _VModel, nameof(_VModel.RelPos_Vel),
                                          true,
                                          DataSourceUpdateMode.OnPropertyChanged);
            this.TextEdit_Rel_Acc.DataBindings.Add("EditValue", _VModel, nameof(_VModel.RelPos_Acc),
                                          true,
                                          DataSourceUpdateMode.OnPropertyChanged);
            this.TextEdit_Rel_Dec.DataBindings.Add("EditValue", _VModel, nameof(_VModel.RelPos_Dec),
                                          true,
                                          DataSourceUpdateMode.OnPropertyChanged);
            this.TextEdit_Abs_Pos.DataBindings.Add("EditValue", _VModel, nameof(_VModel.AbsPos_Pos),
                                          true,
                                          DataSourceUpdateMode.OnPropertyChanged);
            this.TextEdit_Abs_Vel.DataBindings.Add("EditValue", _VModel, nameof(_VModel.AbsPos_Vel),
                                          true,
                                          DataSourceUpdateMode.OnPropertyChanged);
            this.TextEdit_Abs_Acc.DataBindings.Add("EditValue", _VModel, nameof(_VModel.AbsPos_Acc),
                                          true,
                                          DataSourceUpdateMode.OnPropertyChanged);
            this.TextEdit_Abs_Dec.DataBindings.Add("EditValue", _VModel, nameof(_VModel.AbsPos_Dec),
                                          true,
                                          DataSourceUpdateMode.OnPropertyChanged);
        }

        #region | UI Event |
        #region | Universal |

        /// <summary>
        /// Centers an arrow in each gap of the header row: first between Fetch and ServoOnOff, then
        /// between ServoOnOff and the test-mode combo. Button locations are relative to the panel,
        /// which matches the Graphics coordinates of this Paint event.
        /// </summary>
        private void TableLayoutPanel_Fetch_Paint(object sender, PaintEventArgs e)
        {
            // 設定要在這一個Cell畫圖.
            TableLayoutPanel tbl = sender as TableLayoutPanel;
            Point pt;
            int PosX = this.SimpleButton_Fetch.Location.X + this.SimpleButton_Fetch.Width;
            // The arrow is 20 px wide, so subtracting 20 puts its tip on the gap's midpoint.
            // Example: Fetch at X=10 with width 80 gives PosX=90; ServoOnOff at X=200 gives
            // (90+200)/2-20=125, and the tip lands at 145.
            int PosCenter = (PosX + this.SimpleButton_ServoOnOff.Location.X) / 2 - 20;
            // These two checks skip the arrow when the gap is too narrow for it to start after the
            // left button and before the right one.
            if (PosCenter > PosX)
            {
                if (PosCenter < this.SimpleButton_ServoOnOff.Location.X)
                {
                    pt = new Point(PosCenter, tbl.Location.Y);
                    DrawStepArrow(e.Graphics, pt, tbl.Height);
                }
            }
            PosX = this.SimpleButton_ServoOnOff.Location.X + this.SimpleButton_ServoOnOff.Width;
            PosCenter = (PosX + this.ComboBoxEdit_TestMode.Location.X) / 2 - 20;
            if (PosCenter > PosX)
            {
                if (PosCenter < this.ComboBoxEdit_TestMode.Location.X)
                {
                    pt = new Point(PosCenter, tbl.Location.Y);
                    DrawStepArrow(e.Graphics, pt, tbl.Height);
                }
            }
        }
        /// <summary>
        /// Fills a chevron that spans the full panel height. The outer edge runs from (x,0) to
        /// (x+20,h/2) to (x,h), and the path returns along the same line shifted 5 px right, giving
        /// a 5 px-thick band.
        /// </summary>
        private void DrawStepArrow(Graphics myGraphic, Point pt, int height)
        {
            Point[] points = new Point[6];
            Brush brush = new SolidBrush(Color.LightGray);

            points[0] = new Point(pt.X, 0);
            points[1] = new Point(pt.X + 20, height / 2);
            points[2] = new Point(pt.X, height);
            // 調整線寬度
            points[3] = new Point(points[2].X + 5, points[2].Y);
            points[4] = new Point(points[1].X + 5, points[1].Y);
            points[5] = new Point(points[0].X + 5, points[0].Y);

            myGraphic.FillPolygon(brush, points);
        }

        /// <summary>
        /// The combo item index is used directly as the tab index, so the five items must stay in
        /// the same order as the five tab pages: Jog, Homing, Velocity, Relative, Absolute.
        /// </summary>
        private void ComboBoxEdit_TestMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.XtraTabControl_TabPages.SelectedTabPageIndex = ComboBoxEdit_TestMode.SelectedIndex;
        }
        /// <summary>
        /// Like every handler below, this click does nothing until BindingControls has set _VModel.
        /// </summary>
        private void SimpleButton_Fetch_Click(object sender, EventArgs e)
        {
            _VModel?.ClickFetch();
        }
        private void SimpleButton_ServoOnOff_Click(object sender, EventArgs e)
        {
            _VModel?.ClickServoOnOff();
        }



        /// <summary>
        /// This button sits outside the tab control, so it works whichever test mode is selected.
        /// </summary>
        private void SimpleButton_ClearAllAxisErrorLog_Click(object sender, EventArgs e)
        {
            _VModel?.ClickClearAllAxisErrorLog();
        }

        #endregion

        #region | Jog |
        /// <summary>
        /// The Jog page has only direction buttons and no stop handler; the axis moves according to
        /// the view model's Jog_Backward and Jog_Forward.
        /// </summary>
        private void SimpleButton_Jog_Backward_Click(object sender, EventArgs e)
        {
            _VModel?.Jog_Backward();
        }
        private void SimpleButton_Jog_Forward_Click(object sender, EventArgs e)
        {
            _VModel?.Jog_Forward();
        }

        #endregion

        #region | Homing |
        /// <summary>
        /// The homing mode sent with this command is whatever value TextEdit_Homing_Mode last
        /// pushed into Home_Mode through its binding.
        /// </summary>
        private void SimpleButton_Homing_Execute_Click(object sender, EventArgs e)
        {
            _VModel?.Home_Execute();
        }

        private void SimpleButton_Homing_Stop_Click(object sender, EventArgs e)
        {
            _VModel?.Home_Stop();
        }
        #endregion

        #region | Velocity |
        /// <summary>
        /// The velocity, acceleration and deceleration values reach the view model through the
        /// bindings, not as arguments, so the handler passes nothing.
        /// </summary>
        private void SimpleButton_Velocity_Backward_Click(object sender, EventArgs e)
        {
            _VModel?.Velocity_Backward();
        }

        private void SimpleButton_Velocity_Forward_Click(object sender, EventArgs e)
        {
            _VModel?.Velocity_Forward();
        }

        private void SimpleButton_Velocity_Stop_Click(object sender, EventArgs e)
        {
            _VModel?.Velocity_Stop();
        }
        #endregion

        #region | Relative Position |
        /// <summary>
        /// The position, velocity, acceleration and deceleration for the relative move come from
        /// the four bound RelPos text boxes.
        /// </summary>
        private void SimpleButton_Rel_Enabled_Click(object sender, EventArgs e)
        {
            _VModel?.RelPos_Enabled();
        }
        private void SimpleButton_Rel_Stop_Click(object sender, EventArgs e)
        {
            _VModel?.RelPos_Stop();
        }
        #endregion

        #region | Absolute Position |

        /// <summary>
        /// This mirrors the relative page, but uses the AbsPos_* values bound from the absolute
        /// page's text boxes.
        /// </summary>
        private void SimpleButton_Abs_Enabled_Click(object sender, EventArgs e)
        {
            _VModel?.AbsPos_Enabled();
        }
        private void SimpleButton_Abs_Stop_Click(object sender, EventArgs e)
        {
            _VModel?.AbsPos_Stop();
        }




        #endregion
        #endregion
    }
}
