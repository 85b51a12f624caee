/*
 * Runs the cam editor panel: a cam/tappet table area on top and four stacked curve charts
 * (displacement, velocity, acceleration, jerk) below it, with toolbars built by the designer part
 * of the class. BindingControls does nothing until a view model is present; it then gives each
 * child control its own sub-view-model, binds toolbar states, hides features the view model does
 * not support and restores saved pane heights. The chart toggles flip a flag on the view model and
 * re-apply it between LockControlsHeight(true) and LockControlsHeight(false). OnlineEventUpdate
 * disables editing commands while online. The edit-tool buttons only set ViewController.EditMode,
 * and the table buttons forward to the table controls.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.UI.Dialog;
using PelreLin.Component.Common.UI.ViewModel;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.UI.ViewModel;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DevExpress.XtraTab;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PelreLin.Component.Motion.ECam.UI
{
    public partial class XtraUserControl_ECamEditorCommon : XtraUserControlBase
    {
        /// <summary>
        /// Forces validation of the editor that currently has focus, so a pending cell or text edit
        /// is committed before the caller reads the data.
        /// </summary>
        public override void CauseUiControlValidation()
        {
            this.Validate();
        }

        public XtraUserControl_ECamEditorCommon()
        {
            // InitializeComponent must run first, because the four bars set below are created
            // there.
            InitializeComponent();

            //Remove fast customized button ex: Adjust menu sequence 
            Bar_Menu.OptionsBar.DrawDragBorder = false;
            // Each of the four standalone bars gets the same setting, which hides the drag grip so
            // users cannot rearrange the toolbars.
            Bar_CamTable.OptionsBar.DrawDragBorder = false;
            Bar_TappetTable.OptionsBar.DrawDragBorder = false;
            Bar_File.OptionsBar.DrawDragBorder = false;

            // Double buffering reduces flicker while the layout resizes several chart panes at
            // once.
            this.DoubleBuffered = true;
        }

        protected override void BindingControls()
        {
            // With no view model nothing is bound, and the designer defaults stay in effect.
            if (_VModelPtr == null) return;

            // Turning off layout customization stops users from dragging the chart and table items
            // into a different arrangement.
            LayoutControl_Root.AllowCustomization = false;

            // The cast throws if the base was given a view model of another type; this control
            // only works with its own view-model type.
            ViewModel_XtraUserControl_ECamEditorCommon vModel =
                (ViewModel_XtraUserControl_ECamEditorCommon) _VModelPtr;

            //Curve Graphic Data Binding
            XtraUserControl_CurveGraphic_Displacement.SetModel(vModel.VModel_XtraUserControl_CurveGraphic_Displacement);
            // Each chart and table receives its own sub-view-model from the parent, so these
            // children share state only through that parent view model.
            XtraUserControl_CurveGraphic_Velocity.SetModel(vModel.VModel_XtraUserControl_CurveGraphic_Velocity);
            XtraUserControl_CurveGraphic_Accleration.SetModel(vModel.VModel_XtraUserControl_CurveGraphic_Acceleration);
            XtraUserControl_CurveGraphic_Jerk.SetModel(vModel.VModel_XtraUserControl_CurveGraphic_Jerk);
            XtraUserControl_EditTable.SetModel(vModel.VModel_XtraUserControl_EditTable);
            XtraUserControl_TappetTableEx.SetModel(vModel.VModel_XtraUserControl_TappetTable);

            //Menu Bar Button Event
            BarButtonItem_Undo.DataBindings.Add("Enabled", vModel, "UndoBtnEnable");
            BarButtonItem_Redo.DataBindings.Add("Enabled", vModel, "RedoBtnEnable");
            // Option handling belongs entirely to the view model; this control adds no logic of
            // its own for it.
            BarButtonItem_Option.ItemClick += vModel.BarButtonItem_Option_ItemClick;

            // Removing a control node is enabled only while the view model's CanDeletePoint is
            // true. OnlineEventUpdate does not touch this button, so the binding alone decides it.
            BarButtonItem_RemoveControlNode.DataBindings.Add("Enabled", vModel, "CanDeletePoint",
                true, DataSourceUpdateMode.OnPropertyChanged);

            //ToolBar Binding
            BarButtonItem_Select.DataBindings.Add("Down", vModel, "SelectBtnDown", true,
                DataSourceUpdateMode.OnPropertyChanged);
            // The tool buttons are check buttons whose Down state is two-way bound to the view
            // model. The pressed look therefore follows these properties, and the click handlers
            // only change the edit mode.
            BarButtonItem_InsertAPoint.DataBindings.Add("Down", vModel, "InsertAPointBtnDown", true,
                DataSourceUpdateMode.OnPropertyChanged);
            BarButtonItem_RemoveAPoint.DataBindings.Add("Down", vModel, "RemoveAPointBtnDown", true,
                DataSourceUpdateMode.OnPropertyChanged);
            // The Down binding for the line tool is added only when the feature is supported. When
            // it is not, the button is hidden by the next statement and stays unbound.
            if (vModel.IsSupportAddAPolynomialLine)
                BarButtonItem_AddALine.DataBindings.Add("Down", vModel, "AddLineBtnDown", true,
                    DataSourceUpdateMode.OnPropertyChanged);
            BarButtonItem_AddALine.Visibility = vModel.IsSupportAddAPolynomialLine
                ? DevExpress.XtraBars.BarItemVisibility.Always
                : DevExpress.XtraBars.BarItemVisibility.Never;

            if (vModel.IsSupportTappetPoint)
            {
                // The tappet tool and the track combo box are bound only when tappet points are
                // supported. The combo box is also skipped when the view model has no track-select
                // model.
                BarButtonItem_AddATappetPoint.DataBindings.Add("Down", vModel, "AddTappetPointBtnDown", true,
                    DataSourceUpdateMode.OnPropertyChanged);

                if (vModel.VM_TrackSelect != null)
                {
                    vModel.VM_TrackSelect.BindingRepositoryItemComboPar(BarEditItem_TrackSelect, false);
                }
            }

            // This visibility is set whether or not tappet points are supported, so the hidden
            // state is applied as well as the shown one.
            BarButtonItem_AddATappetPoint.Visibility = vModel.IsSupportTappetPoint
                ? DevExpress.XtraBars.BarItemVisibility.Always
                : DevExpress.XtraBars.BarItemVisibility.Never;

            // This assignment is overwritten a few lines below by the
            // IsSupportOperatingTappetGroup check, and that later value decides the combo box's
            // final visibility.
            BarEditItem_TrackSelect.Visibility = vModel.IsSupportTappetPoint
                ? DevExpress.XtraBars.BarItemVisibility.Always
                : DevExpress.XtraBars.BarItemVisibility.Never;

            BarButtonItem_DispalyTappetTable.Visibility = vModel.IsSupportTappetPoint
                ? DevExpress.XtraBars.BarItemVisibility.Always
                : DevExpress.XtraBars.BarItemVisibility.Never;

            // Adding a new track depends on the tappet-group capability, not on plain tappet
            // support.
            BarButtonItem_AddNewTrack.Visibility = vModel.IsSupportOperatingTappetGroup
                ? DevExpress.XtraBars.BarItemVisibility.Always
                : DevExpress.XtraBars.BarItemVisibility.Never;

            // This is the assignment that decides the track combo box's visibility. For example,
            // tappet support on with group support off leaves the combo box hidden.
            BarEditItem_TrackSelect.Visibility = vModel.IsSupportOperatingTappetGroup
                ? DevExpress.XtraBars.BarItemVisibility.Always
                : DevExpress.XtraBars.BarItemVisibility.Never;

            // The cam-table and tappet-table buttons share GroupIndex 1, so pressing one releases
            // the other. Starting with the cam button down matches the cam tab the designer
            // selects.
            BarButtonItem_DisplayCamTable.Down = true;

            // Without tappet support only one table exists, so the cam-table switch is hidden and
            // the remove-point tool gets a control-point caption.
            if (!vModel.IsSupportTappetPoint)
            {
                BarButtonItem_DisplayCamTable.Visibility = BarItemVisibility.Never;
                BarButtonItem_RemoveAPoint.Caption = ResourceECam.MenuItem_RemoveControlPoint;
            }

            // The tab headers are hidden below, so these two buttons are the only way to switch
            // between the cam and tappet tables.
            BarButtonItem_DisplayCamTable.ItemClick += (sender, e) =>
            {
                XtraTabControl_EditTable.SelectedTabPage = XtraTabPage_CamTable;
            };

            BarButtonItem_DispalyTappetTable.ItemClick += (sender, e) =>
            {
                XtraTabControl_EditTable.SelectedTabPage = XtraTabPage_TappetTable;
            };

            BarButtonItem_Security.Visibility = vModel.IsSupportSecurity
                ? DevExpress.XtraBars.BarItemVisibility.Always
                : DevExpress.XtraBars.BarItemVisibility.Never;

            XtraTabControl_EditTable.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;

            // Each chart toggle is wired to both the bar button and the picture icon above its
            // chart. The handlers take EventArgs, so the same method accepts both
            // ItemClickEventArgs and MouseEventArgs.
            BarButtonItem_ShowDisplacementChart.ItemClick += BarButtonItem_ShowDisplacementChart_Click;
            BarButtonItem_ShowVelocityChart.ItemClick += BarButtonItem_ShowVelocityChart_Click;
            BarButtonItem_ShowAccelerationChart.ItemClick += BarButtonItem_ShowAccelerationChart_Click;
            BarButtonItem_ShowJerkChart.ItemClick += BarButtonItem_ShowJerkChart_Click;

            pictureEdit_ShowDisplacement.MouseClick += BarButtonItem_ShowDisplacementChart_Click;
            pictureEdit_ShowVelocity.MouseClick += BarButtonItem_ShowVelocityChart_Click;
            pictureEdit_ShowAcceleration.MouseClick += BarButtonItem_ShowAccelerationChart_Click;
            pictureEdit_ShowJerk.MouseClick += BarButtonItem_ShowJerkChart_Click;


            // When the setting properties are null, the undo, redo and jerk items keep their
            // designer visibility and the jerk flag is left unchanged.
            if (vModel.CamEditorSettingProperties != null)
            {
                BarButtonItem_Redo.Visibility = vModel.CamEditorSettingProperties.IsRedoButtonVisible
                    ? DevExpress.XtraBars.BarItemVisibility.Always
                    : DevExpress.XtraBars.BarItemVisibility.Never;

                BarButtonItem_Undo.Visibility = vModel.CamEditorSettingProperties.IsUndoButtonVisible
                    ? DevExpress.XtraBars.BarItemVisibility.Always
                    : DevExpress.XtraBars.BarItemVisibility.Never;


                // Clearing the jerk flag before ShowJerkChart runs below keeps the jerk chart
                // hidden whenever its button is hidden, so the chart cannot end up shown with no
                // way to toggle it.
                if (!vModel.CamEditorSettingProperties.IsJerkButtonVisible)
                    vModel.IsShowJerkCurveGraphic = false;

                BarButtonItem_ShowJerkChart.Visibility = vModel.CamEditorSettingProperties.IsJerkButtonVisible
                    ? BarItemVisibility.Always
                    : BarItemVisibility.Never;

                // Hiding the jerk header row removes the jerk icon and label. The chart item
                // itself is hidden by ShowJerkChart through the flag cleared above.
                LayoutControlItem_JerkFoder.Visibility =
                    vModel.CamEditorSettingProperties.IsJerkButtonVisible
                        ? DevExpress.XtraLayout.Utils.LayoutVisibility.Always
                        : DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
            }


            // Pinning every control's current size first means hiding or showing a chart pane does
            // not make the layout stretch the remaining panes. Unlocking afterwards restores the
            // normal 200 to 600 height range for the charts and the table.
            LockControlsHeight(true);

            ShowDisplacementChart();
            ShowVelocityChart();
            ShowAccelerationChart();
            ShowJerkChart();

            LockControlsHeight(false);

            // The table area height comes back from the view model, and the handler below writes
            // it back whenever the splitter moves. This keeps the height across rebinding.
            LayoutControlItem_Table.Size =
                new Size(LayoutControlItem_Table.Size.Width, vModel.CamTableAreaHeight);

            this.SplitterItem_EditTable.PositionChanged += (sender, e) =>
            {
                vModel.CamTableAreaHeight = this.LayoutControlItem_Table.Size.Height;
            };

            // Each chart item is sized to the stored chart height plus 4. For example, a
            // ChartHeight of 200 gives an item height of 204.
            LayoutControlItem_ChartDisplacement.Size = new Size(LayoutControlItem_ChartDisplacement.Size.Width,
                vModel.VModel_XtraUserControl_CurveGraphic_Displacement.ChartHeight + 4);

            LayoutControlItem_ChartVeloctiy.Size = new Size(LayoutControlItem_ChartVeloctiy.Size.Width,
                vModel.VModel_XtraUserControl_CurveGraphic_Velocity.ChartHeight + 4);

            LayoutControlItem_ChartAcceleration.Size = new Size(LayoutControlItem_ChartAcceleration.Size.Width,
                vModel.VModel_XtraUserControl_CurveGraphic_Acceleration.ChartHeight + 4);

            // The jerk size is applied only when settings exist and the jerk button is visible, so
            // a hidden jerk chart keeps its designer size.
            if (vModel.CamEditorSettingProperties != null &&
                vModel.CamEditorSettingProperties.IsJerkButtonVisible)
                LayoutControlItem_ChartJerk.Size = new Size(LayoutControlItem_ChartJerk.Size.Width,
                    vModel.VModel_XtraUserControl_CurveGraphic_Jerk.ChartHeight + 4);

            // Import and export are handled entirely by the view model. Only import is disabled
            // while online.
            BarButtonItem_ImportTable.ItemClick += vModel.BarButtonItem_ImportTable_ItemClick;
            BarButtonItem_ExportTable.ItemClick += vModel.BarButtonItem_ExportTable_ItemClick;

            //Check Event
            BarCheckItem_DisplayMaxMin.DataBindings.Add("BindableChecked", vModel.ViewController,
                "IsShowMaxMinValue", true, DataSourceUpdateMode.OnPropertyChanged);

            // Like the block above, this access is guarded for null
            // CamEditorSettingProperties. If those settings are absent, the item is hidden.
            BarCheckItem_DisplayWarningArea.Visibility = vModel.CamEditorSettingProperties?.IsSupportWarningArea == true
                ? DevExpress.XtraBars.BarItemVisibility.Always
                : DevExpress.XtraBars.BarItemVisibility.Never;
            // The warning-area and limit-line check items bind to the view controller, not to the
            // view model itself, like the max/min item above.
            BarCheckItem_DisplayWarningArea.DataBindings.Add("BindableChecked", vModel.ViewController,
                "IsShowWarningArea", true, DataSourceUpdateMode.OnPropertyChanged);

            BarCheckItem_DisplayLimitLine.Visibility = vModel.CamEditorSettingProperties?.IsSupportWarningArea == true
                ? DevExpress.XtraBars.BarItemVisibility.Always
                : DevExpress.XtraBars.BarItemVisibility.Never;
            BarCheckItem_DisplayLimitLine.DataBindings.Add("BindableChecked", vModel.ViewController,
                "IsShowLimitLine", true, DataSourceUpdateMode.OnPropertyChanged);


            // The view model gets the bar manager so it can create its own bar items. Any links it
            // returns are then appended after the designer's links on the File bar.
            vModel.CreateBarButtnManager(BarManager_CurveView);

            List<LinkPersistInfo> barItems = vModel.GetMenuBarButtons();
            if (barItems != null && barItems.Count > 0)
            {
                foreach (var curItem in barItems)
                {
                    Bar_File.LinksPersistInfo.Add(curItem);
                }
            }

            // This runs last so the online-mode update reaches toolbar items and child controls
            // that are already fully bound.
            vModel.RefreshOnlineMode();
        }

        protected override void OnlineEventUpdate(bool isOnline)
        {
            // Every item here is disabled while online and re-enabled offline. Export, the chart
            // toggles, the display check items and the remove-control-node button are not touched.
            bool enable = !isOnline;
            BarButtonItem_ImportTable.Enabled = enable;
            BarButtonItem_Undo.Enabled = enable;
            BarButtonItem_Redo.Enabled = enable;
            BarButtonItem_Security.Enabled = enable;
            BarButtonItem_Option.Enabled = enable;


            BarButtonItem_InsertControlNode.Enabled = enable;
            BarButtonItem_InsertTappetNode.Enabled = enable;
            BarButtonItem_RemoveTappetNode.Enabled = enable;
            BarButtonItem_AddNewTrack.Enabled = enable;

            BarButtonItem_Select.Enabled = enable;
            BarButtonItem_InsertAPoint.Enabled = enable;
            BarButtonItem_RemoveAPoint.Enabled = enable;
            BarButtonItem_AddALine.Enabled = enable;
            BarEditItem_TrackSelect.Enabled = enable;
            BarButtonItem_AddATappetPoint.Enabled = enable;

            // The child controls are updated before the view-model null check, so they follow the
            // online state even when no view model is bound.
            XtraUserControl_CurveGraphic_Displacement.SetOnlineMode(isOnline);
            XtraUserControl_EditTable.SetOnlineMode(isOnline);
            XtraUserControl_TappetTableEx.SetOnlineMode(isOnline);

            if (_VModelPtr == null) return;

            ViewModel_XtraUserControl_ECamEditorCommon vModel =
                (ViewModel_XtraUserControl_ECamEditorCommon) _VModelPtr;

            // The view model receives the same flag last, after the controls have already been
            // updated.
            vModel.OnlineEventUpdate(isOnline);
        }

        private void BarButtonItem_Select_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Clicking only changes the edit mode. The Down states come from the bindings set in
            // BindingControls.
            ChangeButtonDownStatus(GraphicEditMode.SeleceNodeMode);
        }

        private void BarButtonItem_InsertAPoint_ItemClick(object sender, ItemClickEventArgs e)
        {
            ChangeButtonDownStatus(GraphicEditMode.InsertNodeMode);
        }

        private void BarButtonItem_RemoveAPoint_ItemClick(object sender, ItemClickEventArgs e)
        {
            ChangeButtonDownStatus(GraphicEditMode.RemoveNodeMode);
        }

        private void BarButtonItem_AddALine_ItemClick(object sender, ItemClickEventArgs e)
        {
            ChangeButtonDownStatus(GraphicEditMode.InsertLineMode);
        }

        private void BarButtonItem_AddATappetPoint_ItemClick(object sender, ItemClickEventArgs e)
        {
            ChangeButtonDownStatus(GraphicEditMode.AddTappetMode);
        }

        private void BarButtonItem_InsertControlNode_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The insert action runs inside the cam table control, which decides where the new
            // point goes.
            XtraUserControl_EditTable.BarButtonItem_InsertControlPoint_ItemClick(sender, e);
        }

        private void BarButtonItem_RemoveControlNode_ItemClick(object sender, ItemClickEventArgs e)
        {
            // If the table has no view model, or one of another type, the as-cast gives null and
            // the click does nothing.
            var viewModel = XtraUserControl_EditTable.GetViewModel() as ViewModel_XtraUserControl_EditTableEx;
            viewModel?.DeleteControlPoint();
        }

        private void BarButtonItem_InsertTappetNode_ItemClick(object sender, ItemClickEventArgs e)
        {
            // The insert action runs inside the tappet table control.
            XtraUserControl_TappetTableEx.BarButtonItem_InsertTappetNode_ItemClick(sender, e);
        }

        private void BarButtonItem_RemoveTappetNode_ItemClick(object sender, ItemClickEventArgs e)
        {
            // If the tappet table's view model is missing or of another type, the click does
            // nothing.
            var viewModel = XtraUserControl_TappetTableEx.GetViewModel() as ViewModel_XtraUserControl_TappetTableEx;
            viewModel?.DeleteTappetPointOrGroup();
        }

        /// <summary>
        /// 切換按鈕顯示狀態
        /// </summary>
        private void ChangeButtonDownStatus(GraphicEditMode curBtnMode)
        {
            // Without a view model there is no view controller, so the mode change is dropped.
            if (_VModelPtr == null) return;

            ViewModel_XtraUserControl_ECamEditorCommon vModel
                = (ViewModel_XtraUserControl_ECamEditorCommon) _VModelPtr;
            // Setting EditMode on the shared view controller is what switches what a mouse action
            // on the charts does.
            if (vModel != null) vModel.ViewController.EditMode = curBtnMode;
        }

        private void ShowDisplacementChart()
        {
            // Each Show method only reads the flag from the view model and applies it to the
            // layout. The click handlers below are what change the flag.
            if (_VModelPtr == null) return;

            ViewModel_XtraUserControl_ECamEditorCommon vModel =
                (ViewModel_XtraUserControl_ECamEditorCommon) _VModelPtr;

            // Hiding the displacement chart also hides the curve tool menu and the chart control
            // itself. The other three charts only hide their layout item and splitter.
            if (!vModel.IsShowDisplacementCurveGraphic)
            {
                LayoutControlItem_CurveMenu.Visibility =
                    DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                LayoutControlItem_ChartDisplacement.Visibility =
                    DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                SplitterItem_Displacement.Visibility =
                    DevExpress.XtraLayout.Utils.LayoutVisibility.Never;

                XtraUserControl_CurveGraphic_Displacement.Visible = false;
                // The icon shows the action a click would perform: the "show" image while the
                // chart is hidden and the "hide" image while it is visible.
                pictureEdit_ShowDisplacement.EditValue = ResourceComponentECamUIMsg.show;
            }
            else
            {
                LayoutControlItem_CurveMenu.Visibility =
                    DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
                LayoutControlItem_ChartDisplacement.Visibility =
                    DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
                SplitterItem_Displacement.Visibility =
                    DevExpress.XtraLayout.Utils.LayoutVisibility.Always;

                XtraUserControl_CurveGraphic_Displacement.Visible = true;
                pictureEdit_ShowDisplacement.EditValue = ResourceComponentECamUIMsg.hide;
            }

            // The bar button's pressed state is kept equal to the same flag, so the icon and the
            // button agree.
            BarButtonItem_ShowDisplacementChart.Down = vModel.IsShowDisplacementCurveGraphic;
        }

        private void ShowVelocityChart()
        {
            if (_VModelPtr == null) return;

            ViewModel_XtraUserControl_ECamEditorCommon vModel
                = (ViewModel_XtraUserControl_ECamEditorCommon) _VModelPtr;

            // The velocity header row stays visible, so its icon can still bring the chart back.
            if (!vModel.IsShowVelocityCurveGraphic)
            {
                LayoutControlItem_ChartVeloctiy.Visibility =
                    DevExpress.XtraLayout.Utils.LayoutVisibility.Never;
                SplitterItem_Velocity.Visibility =
                    DevExpress.XtraLayout.Utils.LayoutVisibility.Never;

                pictureEdit_ShowVelocity.EditValue = ResourceComponentECamUIMsg.show;
            }
            else
            {
                LayoutControlItem_ChartVeloctiy.Visibility =
                    DevExpress.XtraLayout.Utils.LayoutVisibility.Always;
                SplitterItem_Velocity.Visibility =
                    DevExpress.XtraLayout.Utils.LayoutVisibility.Always;

                pictureEdit_ShowVelocity.EditValue = ResourceComponentECamUIMsg.hide;
            }

            BarButtonItem_ShowVelocityChart.Down = vModel.IsShowVelocityCurveGraphic;
        }

        private void ShowAccelerationChart()
        {
            if (_VModelPtr == null) return;

            ViewModel_XtraUserControl_ECamEditorCommon vModel
                = (ViewModel_XtraUserControl_ECamEditorCommon) _VModelPtr;

            // Only the chart item and its splitter are hidden; the header row with the icon
            // remains.
            if (!vModel.IsShowAccelerationCurveGraphic)
            {
                LayoutControlItem_ChartAcceleration.Visibility =
                    DevExpress.XtraLayout.Utils.LayoutVisibility.Never;

                SplitterItem_Acceleration.Visibility =
                    DevExpress.XtraLayout.Utils.LayoutVisibility.Never;

                pictureEdit_ShowAcceleration.EditValue = ResourceComponentECamUIMsg.show;
            }
            else
            {
                LayoutControlItem_ChartAcceleration.Visibility =
                    DevExpress.XtraLayout.Utils.LayoutVisibility.Always;

                SplitterItem_Acceleration.Visibility =
                    DevExpress.XtraLayout.Utils.LayoutVisibility.Always;

                pictureEdit_ShowAcceleration.EditValue = ResourceComponentECamUIMsg.hide;
            }

            BarButtonItem_ShowAccelerationChart.Down = vModel.IsShowAccelerationCurveGraphic;
        }

        private void ShowJerkChart()
        {
            if (_VModelPtr == null) return;

            ViewModel_XtraUserControl_ECamEditorCommon vModel
                = (ViewModel_XtraUserControl_ECamEditorCommon) _VModelPtr;

            // When the jerk button is configured hidden, BindingControls has already cleared this
            // flag, so this branch is the one taken.
            if (!vModel.IsShowJerkCurveGraphic)
            {
                LayoutControlItem_ChartJerk.Visibility =
                    DevExpress.XtraLayout.Utils.LayoutVisibility.Never;

                SplitterItem_Jerk.Visibility =
                    DevExpress.XtraLayout.Utils.LayoutVisibility.Never;

                pictureEdit_ShowJerk.EditValue = ResourceComponentECamUIMsg.show;
            }
            else
            {
                LayoutControlItem_ChartJerk.Visibility =
                    DevExpress.XtraLayout.Utils.LayoutVisibility.Always;

                SplitterItem_Jerk.Visibility =
                    DevExpress.XtraLayout.Utils.LayoutVisibility.Always;

                pictureEdit_ShowJerk.EditValue = ResourceComponentECamUIMsg.hide;
            }

            BarButtonItem_ShowJerkChart.Down = vModel.IsShowJerkCurveGraphic;
        }


        /// <summary>
        /// The flag is flipped before re-layout, so the Show method applies the new state. A second
        /// click flips it back.
        /// </summary>
        private void BarButtonItem_ShowDisplacementChart_Click(object sender, EventArgs e)
        {
            if (_VModelPtr == null) return;

            ViewModel_XtraUserControl_ECamEditorCommon vModel
                = (ViewModel_XtraUserControl_ECamEditorCommon) _VModelPtr;

            vModel.IsShowDisplacementCurveGraphic = !vModel.IsShowDisplacementCurveGraphic;

            // The lock, apply, unlock order matches the one in BindingControls. Skipping the lock
            // lets the layout redistribute the freed or needed height across the other panes.
            LockControlsHeight(true);

            ShowDisplacementChart();

            LockControlsHeight(false);
        }

        private void BarButtonItem_ShowVelocityChart_Click(object sender, EventArgs e)
        {
            if (_VModelPtr == null) return;

            ViewModel_XtraUserControl_ECamEditorCommon vModel =
                (ViewModel_XtraUserControl_ECamEditorCommon) _VModelPtr;
            // The flag is flipped before the lock, apply, unlock sequence, the same as for
            // displacement.
            vModel.IsShowVelocityCurveGraphic = !vModel.IsShowVelocityCurveGraphic;

            LockControlsHeight(true);

            ShowVelocityChart();

            LockControlsHeight(false);
        }

        private void BarButtonItem_ShowAccelerationChart_Click(object sender, EventArgs e)
        {
            if (_VModelPtr == null) return;

            ViewModel_XtraUserControl_ECamEditorCommon vModel =
                (ViewModel_XtraUserControl_ECamEditorCommon) _VModelPtr;
            // The flag is flipped before the lock, apply, unlock sequence, the same as for
            // displacement.
            vModel.IsShowAccelerationCurveGraphic = !vModel.IsShowAccelerationCurveGraphic;

            LockControlsHeight(true);

            ShowAccelerationChart();

            LockControlsHeight(false);
        }

        private void BarButtonItem_ShowJerkChart_Click(object sender, EventArgs e)
        {
            if (_VModelPtr == null) return;

            ViewModel_XtraUserControl_ECamEditorCommon vModel
                = (ViewModel_XtraUserControl_ECamEditorCommon) _VModelPtr;

            // The flag is flipped before the lock, apply, unlock sequence, the same as for
            // displacement.
            vModel.IsShowJerkCurveGraphic = !vModel.IsShowJerkCurveGraphic;

            LockControlsHeight(true);

            ShowJerkChart();

            LockControlsHeight(false);
        }

        private void BarButtonItem_Undo_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (_VModelPtr == null) return;

            // Undo runs only if the view model implements IUndoRedoEdit; otherwise the click, or
            // Ctrl+Z, does nothing.
            if (_VModelPtr is IUndoRedoEdit vmUndoRedo)
            {
                vmUndoRedo.UndoAction();
            }
        }

        private void BarButtonItem_Redo_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (_VModelPtr == null) return;

            // Redo runs only if the view model implements IUndoRedoEdit; otherwise the click, or
            // Ctrl+Y, does nothing.
            if (_VModelPtr is IUndoRedoEdit vmUndoRedo)
            {
                vmUndoRedo.RedoAction();
            }
        }

        private void BarButtonItem_Security_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (_VModelPtr == null) return;

            ViewModel_XtraUserControl_ECamEditorCommon vModel
                = (ViewModel_XtraUserControl_ECamEditorCommon) _VModelPtr;

            // The dialog's view model is built from the security manager and the security flag
            // read from the ECam properties.
            var ecambase = vModel.EcamData.SuperManager.Properties as ECamProperties;

            ViewModel_XtraUserControl_PasswordSetting vmPasswordSetting =
                new ViewModel_XtraUserControl_PasswordSetting(vModel.EcamData.SecurityMgr,
                    ecambase.IsSupportSecurity);

            XtraForm_PasswordSetting xtraForm_PasswordSetting = new XtraForm_PasswordSetting(vmPasswordSetting);

            // Cancelling the dialog leaves the password unchanged. On OK, the same dialog either
            // sets a password or removes one, depending on whether one already exists.
            if (xtraForm_PasswordSetting.ShowDialog() == DialogResult.OK)
            {
                // With no stored password, the one the user entered is saved. With an existing
                // password, a confirmed dialog clears it to empty.
                if (string.IsNullOrEmpty(vModel.EcamData.SecurityMgr.Password))
                {
                    vModel.EcamData.SecurityMgr.Password = vmPasswordSetting.UserPassword;

                    DisplayTool.MessageBox(ResourceGeneral.ThePasswordHasBeenSet, ResourceGeneral.Warning,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
                else
                {
                    vModel.EcamData.SecurityMgr.Password = string.Empty;

                    DisplayTool.MessageBox(ResourceGeneral.ThePasswordHasBeenLifted, ResourceGeneral.Warning,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                }
            }
        }

        private void BarButtonItem_AddNewTrack_ItemClick(object sender, ItemClickEventArgs e)
        {
            // Adding a track is forwarded to the tappet table control, where track groups are
            // created.
            XtraUserControl_TappetTableEx.BarButtonItem_AddTappetGroup_ItemClick(sender, e);
        }

      

        #region Auto Fit UserControl Size Area.

        /// <summary>
        /// Lock controls height.
        /// </summary>
        /// <param name="isLock"> True: Lock size./False: unlock size.</param>
        private void LockControlsHeight(bool isLock)
        {
            // Every item in the root group is visited. Items without a hosted control, such as
            // splitters, are skipped inside LockHeight and UnLockHeight.
            foreach (LayoutControlItem item in Root.Items)
            {
                if (isLock)
                    LockHeight(item);
                else
                    UnLockHeight(item);
            }
        }

        /// <summary>
        /// Lock Height
        /// </summary>
        /// <param name="item">Control</param>
        private void LockHeight(LayoutControlItem item)
        {
            if (item.Control != null)
            {
                // Setting both minimum and maximum to the current size pins the control's width
                // and height while visibility changes.
                item.Control.MinimumSize = item.Control.MaximumSize = item.Control.Size;
            }
        }

        /// <summary>
        /// Unlock Height.
        /// </summary>
        /// <param name="item"> Control</param>
        private void UnLockHeight(LayoutControlItem item)
        {
            if (item.Control != null)
            {
                // Hidden items get no constraints at all, so they take no space when shown later
                // until the layout sizes them.
                if (item.Visible)
                {
                    if (item.Control is XtraUserControl_EditCurveGraphic ||
                        item.Control is XtraTabControl)
                    {
                        // A zero width means no width limit, so these controls keep a fixed 200 to
                        // 600 pixel height range and their width is free.
                        item.Control.MinimumSize = new System.Drawing.Size(0, 200);
                        item.Control.MaximumSize = new System.Drawing.Size(0, 600);
                        // Returning here keeps the general reset below from wiping out the range
                        // just set.
                        return;
                    }

                    // Visible controls other than charts and the tab control, such as toolbars and
                    // header rows, return to unconstrained sizing.
                    item.Control.MinimumSize = item.Control.MaximumSize = System.Drawing.Size.Empty;
                }
                else
                    item.Control.MinimumSize = item.Control.MaximumSize = Size.Empty;
            }

        }

        #endregion
    }
}
