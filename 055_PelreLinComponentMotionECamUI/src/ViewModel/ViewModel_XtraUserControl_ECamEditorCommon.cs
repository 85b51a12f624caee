/*
 * Base view model for the cam editor. It creates one controller and shares it with four curve
 * charts (displacement, velocity, acceleration and jerk), a control-point table, a tappet table
 * and a track selector, then turns the controller's state into bindable button and option flags.
 * The constructor cross-links chart and table focus events, so a selection in one refreshes the
 * other. It also subscribes to undo/redo, controller and online-state changes. DisposeEvent clears
 * the undo history and detaches from the data, the controller and the tables. Derived classes
 * supply the option dialog, import, export and menu buttons.
 */
using DevExpress.XtraBars;
using DevExpress.XtraCharts;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Component.Motion.ECam.Model.Interface;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace PelreLin.Component.Motion.ECam.UI.ViewModel
{
    // Model Binding view (xtrausercontrol_camcurve)
    public abstract class ViewModel_XtraUserControl_ECamEditorCommon : ViewModelBase, IECamUpdateView, IEcamCommandEdit, IUndoRedoEdit
    {
        /// <summary>
        /// Every child view model built in the constructor receives this same instance, so edit
        /// mode, focus nodes and curve data are one shared state for all charts and tables.
        /// </summary>
        protected ViewModel_ECamController _Controller;

        /// <summary>
        /// Null until CreateBarButtnManager is called with the view's BarManager.
        /// </summary>
        protected BarButtonCreator _BarButtonCreater;

        #region ChildrenViewModel

        /// <summary>
        /// One chart view model per ChartType. Only the displacement chart gets a menu item, and
        /// only its changes are relayed to the two tables.
        /// </summary>
        private ViewModel_XtraUserControl_EditCurveGraphic _vModel_XtraUserControl_CurveGraphic_Displacement, _vModel_XtraUserControl_CurveGraphic_Velocity, _vModel_XtraUserControl_CurveGraphic_Acceleration, _vModel_XtraUserControl_CurveGraphic_Jerk;

        private ViewModel_XtraUserControl_EditTableEx _vModel_XtraUserControl_EditTable;

        private ViewModel_XtraUserControl_TappetTableEx _vModel_XtraUserControl_TappetTable;

        private VM_GraphicComboPar_TrackSelect _VM_TrackSelect;

        #endregion ChildrenViewModel

        /// <summary>
        /// Order matters here: the data is bound and the controller created first, because every
        /// chart and table is built on that controller; event links are made only after all
        /// children exist.
        /// </summary>
        public ViewModel_XtraUserControl_ECamEditorCommon(ECamData ecamData)
        {
            // Registers this view model as the data's bound control; DisposeEvent sets it back to
            // null.
            ecamData.BindingControl = this;
            _Controller = new ViewModel_ECamController(ecamData);

            #region ChildrenViewModelGenerator
            _vModel_XtraUserControl_CurveGraphic_Displacement = new ViewModel_XtraUserControl_EditCurveGraphic(_Controller, ChartType.Displacement);
            // The common menu's option button is routed to BarButtonItem_Option_ItemClick, which
            // opens the derived class's option form; SetDisplacementChartMenuItem can later
            // replace this menu.
            var vm = new ViewModel_EditCurveGraphicMenuItemCommon(_Controller);
            vm.Button_ECamOption.ItemClick += BarButtonItem_Option_ItemClick;
            _vModel_XtraUserControl_CurveGraphic_Displacement.SetVmMenuItem(vm);
            _vModel_XtraUserControl_CurveGraphic_Velocity = new ViewModel_XtraUserControl_EditCurveGraphic(_Controller, ChartType.Velocity);
            _vModel_XtraUserControl_CurveGraphic_Acceleration = new ViewModel_XtraUserControl_EditCurveGraphic(_Controller, ChartType.Acceleration);
            _vModel_XtraUserControl_CurveGraphic_Jerk = new ViewModel_XtraUserControl_EditCurveGraphic(_Controller, ChartType.Jerk);

            // Curves are computed once all four charts exist; the two tables are created
            // afterwards on the same controller.
            _Controller.UpdateCurve();

            _vModel_XtraUserControl_EditTable = new ViewModel_XtraUserControl_EditTableEx(_Controller);

            _vModel_XtraUserControl_TappetTable = new ViewModel_XtraUserControl_TappetTableEx(_Controller);
            #endregion ChildrenViewModelGenerator
            // The handlers ignore the property name, so any change raised by the displacement
            // chart refreshes both the cam table's data source and the tappet table's focus.
            _vModel_XtraUserControl_CurveGraphic_Displacement.PropertyChanged += UpdateFocusOnCamTable; // 選取圖表上的節點回饋到表格
            _vModel_XtraUserControl_CurveGraphic_Displacement.PropertyChanged += UpdateFocusOnTappetTable; // 選取圖表上的節點回饋到表格

            // Any change raised by either table, such as the cam table's FocusNode, refreshes the
            // focus on the displacement chart.
            _vModel_XtraUserControl_EditTable.PropertyChanged += UpdateFocusOnCamChart;//選取表格的資料回饋到圖表
            _vModel_XtraUserControl_TappetTable.PropertyChanged += UpdateFocusOnCamChart;//選取表格的資料回饋到圖表

            _VM_TrackSelect = new VM_GraphicComboPar_TrackSelect(_Controller);

            // Undo/redo stack changes re-raise CanEdit, CanDeletePoint and the undo/redo button
            // flags.
            _Controller.ECamData.UndoRedoManager.PropertyChanged += UndoRedo_PropertyChanged;

            // Every controller property change re-raises all edit-mode button flags, not only
            // changes to EditMode.
            _Controller.PropertyChanged += EditModeChanged;

            // Online-state changes go through OnlineStateChange, which passes the current IsOnline
            // value to InformOnlineState.
            ecamData.IsOnline.PropertyChanged += OnlineStateChange;
        }

        /// <summary>
        /// Replaces the common menu item attached to the displacement chart in the constructor.
        /// </summary>
        protected void SetDisplacementChartMenuItem(ViewModel_EditCurveGraphicMenuItem vm_menuItem)
        {
            _vModel_XtraUserControl_CurveGraphic_Displacement.SetVmMenuItem(vm_menuItem);
        }

        /// <summary>
        /// Undoes the constructor's wiring. The undo history is cleared first, so no history
        /// remains after the editor is gone.
        /// </summary>
        protected override void DisposeEvent()
        {
            var context = _Controller.ECamData;

            context.BindingControl = null;
            // UndoRedoManager撤銷/回復管理員
            CUndoRedoManager undoRedoManager = context.UndoRedoManager;
            undoRedoManager.Clear();
            undoRedoManager.PropertyChanged -= UndoRedo_PropertyChanged;

            //child
            _vModel_XtraUserControl_CurveGraphic_Displacement.PropertyChanged -= UpdateFocusOnCamTable;
            _vModel_XtraUserControl_EditTable.PropertyChanged -= UpdateFocusOnCamChart;

            _vModel_XtraUserControl_CurveGraphic_Displacement.PropertyChanged -= UpdateFocusOnTappetTable;
            _vModel_XtraUserControl_TappetTable.PropertyChanged -= UpdateFocusOnCamChart;

            //parent
            _Controller.PropertyChanged -= EditModeChanged;
            context.IsOnline.PropertyChanged -= OnlineStateChange;
        }

        //與View互動的interface property
        #region Binding public proeprty for ucCam

        public ViewModel_ECamController ViewController { get => _Controller; }

        public ECamData EcamData { get => _Controller.ECamData; }

        /// <summary>
        /// Gives the IECamUpdateView interface the OptionHasBeenChanged routine as its refresh
        /// callback.
        /// </summary>
        public Action UpdateView => OptionHasBeenChanged;//更新設定，套用到表格以及圖表
        /// <summary>
        /// Both flags need editing to be allowed and a non-empty stack: with CanEdit true and
        /// UndoSize 0, the undo button stays disabled.
        /// </summary>
        public bool UndoBtnEnable => _Controller.CanEdit && _Controller.ECamData.UndoRedoManager.UndoSize() > 0;
        public bool RedoBtnEnable => _Controller.CanEdit && _Controller.ECamData.UndoRedoManager.RedoSize() > 0;
        public bool CanEdit => _Controller.CanEdit;
        /// <summary>
        /// The ternary binds last, so the test is "CanEdit and the focus is a NodeControlPoint". In
        /// that case the result is true unless the node is the list's first or last. Otherwise the
        /// result is just CanEdit, including when a tappet node or nothing is focused.
        /// </summary>
        public bool CanDeletePoint => _Controller.CanEdit && (_Controller.CpFocusNode is NodeControlPoint node) ? !(node == _Controller.NodeControlPointList.First() || node == _Controller.NodeControlPointList.Last()) : _Controller.CanEdit;
        /// <summary>
        /// EditMode holds one value, so at most one of these five button flags is true at a time.
        /// </summary>
        public bool SelectBtnDown => _Controller.EditMode == GraphicEditMode.SeleceNodeMode;
        public bool InsertAPointBtnDown => _Controller.EditMode == GraphicEditMode.InsertNodeMode;
        public bool RemoveAPointBtnDown => _Controller.EditMode == GraphicEditMode.RemoveNodeMode;
        public bool AddLineBtnDown => _Controller.EditMode == GraphicEditMode.InsertLineMode;
        public bool AddTappetPointBtnDown => _Controller.EditMode == GraphicEditMode.AddTappetMode;
        #endregion Binding public proeprty for ucCam

        #region for ECamOption UI

        /// <summary>
        /// Read-through to the manager's editor settings; nothing here caches them.
        /// </summary>
        internal ECamEditorSetttingProperties CamEditorSettingProperties => _Controller.ECamData.SuperManager.Properties.CamEditorSettingProperties;

        /// <summary>
        /// Reads and writes go straight to the data's CamEditorProp; no change notification is
        /// raised.
        /// </summary>
        internal int CamTableAreaHeight { get => _Controller.ECamData.CamEditorProp.TableAreaHeight; set => _Controller.ECamData.CamEditorProp.TableAreaHeight = value; }

        /// <summary>
        /// Each display flag below stores its value on the controller, reads it back from there and
        /// raises a change under its own property name.
        /// </summary>
        internal bool IsShowMaxMinValue
        {
            get { return _Controller.IsShowMaxMinValue; }
            set
            {
                _Controller.IsShowMaxMinValue = value;
                OnPropertyChanged("IsShowMaxMinValue");
            }
        }

        internal bool IsShowWarningArea
        {
            get { return _Controller.IsShowWarningArea; }
            set
            {
                _Controller.IsShowWarningArea = value;
                OnPropertyChanged("IsShowWarningArea");
            }
        }

        internal bool IsShowLimitLine
        {
            get { return _Controller.IsShowLimitLine; }
            set
            {
                _Controller.IsShowLimitLine = value;
                OnPropertyChanged("IsShowLimitLine");
            }
        }

        internal bool IsShowDisplacementCurveGraphic
        {
            get { return _Controller.IsDisplacementCurveVisible; }
            set
            {
                _Controller.IsDisplacementCurveVisible = value;
                OnPropertyChanged("IsShowDisplacementCurveGraphic");
            }
        }

        internal bool IsShowVelocityCurveGraphic
        {
            get { return _Controller.IsVelocityCurveVisible; }
            set
            {
                _Controller.IsVelocityCurveVisible = value;
                OnPropertyChanged("IsShowVelocityCurveGraphic");
            }
        }

        internal bool IsShowAccelerationCurveGraphic
        {
            get { return _Controller.IsAccelerationCurveVisible; }
            set
            {
                _Controller.IsAccelerationCurveVisible = value;
                OnPropertyChanged("IsShowAccelerationCurveGraphic");
            }
        }

        internal bool IsShowJerkCurveGraphic
        {
            get { return _Controller.IsJerkCurveVisible; }
            set
            {
                _Controller.IsJerkCurveVisible = value;
                OnPropertyChanged("IsShowJerkCurveGraphic");
            }
        }

        /// <summary>
        /// The four IsSupport flags return false when the manager's properties are not
        /// ECamProperties. This one needs Curves.GetPolynomial5Line to return a line.
        /// </summary>
        internal bool IsSupportAddAPolynomialLine
        {
            get
            {
                ECamProperties prop = _Controller.ECamData.SuperManager.Properties as ECamProperties;
                return prop != null && prop.Curves.GetPolynomial5Line() != null;
            }
        }

        internal bool IsSupportTappetPoint
        {
            get
            {
                ECamProperties prop = _Controller.ECamData.SuperManager.Properties as ECamProperties;
                return prop != null && prop.TappetGroupProperties.Enable;
            }
        }

        internal bool IsSupportOperatingTappetGroup
        {
            get
            {
                ECamProperties prop = _Controller.ECamData.SuperManager.Properties as ECamProperties;
                // With MaxTpGroup at 1, tappet points can still be supported while group
                // operations report unsupported.
                return prop != null && prop.TappetGroupProperties.MaxTpGroup > 1;
            }
        }

        internal bool IsSupportSecurity
        {
            get
            {
                ECamProperties prop = _Controller.ECamData.SuperManager.Properties as ECamProperties;
                return prop != null && prop.IsSupportSecurity;
            }
        }
        #endregion for ECamOption UI

        public void UndoAction()
        {
            Undo();
        }

        public void RedoAction()
        {
            Redo();
        }

        /// <summary>
        /// Deletes the focused control point if there is one; otherwise it deletes the focused
        /// tappet point or group.
        /// </summary>
        public void DeletePoint()
        {
            // When a chart is the active child, a read-only curve stops the delete entirely, and
            // an editable one switches the shared mode to RemoveNodeMode before deleting.
            if (_Controller.CurrentChildrenViewModel is ViewModel_XtraUserControl_EditCurveGraphic cGViewModel)
            {
                if (cGViewModel.IsCurveEditable)
                    _Controller.EditMode = GraphicEditMode.RemoveNodeMode;
                else
                    return;
            }

            // A focused control point takes priority over a focused tappet node.
            if (_Controller.CpFocusNode != null)
            {
                // The table itself keeps the first and last control points.
                _vModel_XtraUserControl_EditTable.DeleteControlPoint();
            }
            else if (_Controller.TpFocusNode != null)
            {
                _vModel_XtraUserControl_TappetTable.DeleteTappetPointOrGroup();
            }
        }

        /// <summary>
        /// Re-applies the current online state on demand; OnlineStateChange ignores its sender and
        /// arguments, so nulls are accepted.
        /// </summary>
        internal void RefreshOnlineMode()
        {
            OnlineStateChange(null, null);
        }


        internal void CreateBarButtnManager(BarManager barManager)
        {
            _BarButtonCreater = new BarButtonCreator(barManager);
        }

        #region Bar button event

        internal void BarButtonItem_ExportTable_ItemClick(object sender, ItemClickEventArgs e)
        {
            ExportFile();
        }

        internal void BarButtonItem_ImportTable_ItemClick(object sender, ItemClickEventArgs e)
        {
            ImportFile();
        }

        internal void BarButtonItem_Option_ItemClick(object sender, ItemClickEventArgs e)
        {
            ShowOptionForm();
        }
        #endregion Bar button event

        /// <summary>
        /// Returns null unless a derived class overrides CreateMenuBarButtons.
        /// </summary>
        internal virtual List<LinkPersistInfo> GetMenuBarButtons()
        {
            return CreateMenuBarButtons();
        }

        internal void OnlineEventUpdate(bool isOnline)
        {
            DoOnlineEventUpdate(isOnline);
        }

        #region for online event
        /// <summary>
        /// Online changes can alter editability, so both dependent flags are re-raised; overrides
        /// may add more.
        /// </summary>
        protected virtual void DoOnlineEventUpdate(bool isOnline)
        {
            OnPropertyChanged("CanEdit");
            OnPropertyChanged("CanDeletePoint");
        }
        #endregion

        #region implemeant Interface

        protected abstract void ShowOptionForm();

        protected abstract void ImportFile();

        protected abstract void ExportFile();

        /// <summary>
        /// Applies changed options to all four charts: first the axis ranges, then the warning
        /// limits, and the curves are recomputed last. The null-conditionals skip any chart whose
        /// view has not set a handler.
        /// </summary>
        protected void OptionHasBeenChanged() // Update property and curve
        {
            var data = _Controller.ECamData;
            var c_dis = VModel_XtraUserControl_CurveGraphic_Displacement;
            var c_vel = VModel_XtraUserControl_CurveGraphic_Velocity;
            var c_acc = VModel_XtraUserControl_CurveGraphic_Acceleration;
            var c_jerk = VModel_XtraUserControl_CurveGraphic_Jerk;
            // Every chart receives the same X range, from the master positions, and the same Y
            // range, from the slave positions.
            c_dis?.EventHandle?.UpdateChartAxisXYRange?.Invoke(data.MinMasterPosition, data.MaxMasterPosition, data.MinSlavePosition, data.MaxSlavePosition);
            c_vel?.EventHandle?.UpdateChartAxisXYRange?.Invoke(data.MinMasterPosition, data.MaxMasterPosition, data.MinSlavePosition, data.MaxSlavePosition);
            c_acc?.EventHandle?.UpdateChartAxisXYRange?.Invoke(data.MinMasterPosition, data.MaxMasterPosition, data.MinSlavePosition, data.MaxSlavePosition);
            c_jerk?.EventHandle?.UpdateChartAxisXYRange?.Invoke(data.MinMasterPosition, data.MaxMasterPosition, data.MinSlavePosition, data.MaxSlavePosition);

            c_dis?.EventHandle?.UpdateWarningLimitSettings?.Invoke();
            c_vel?.EventHandle?.UpdateWarningLimitSettings?.Invoke();
            c_acc?.EventHandle?.UpdateWarningLimitSettings?.Invoke();
            c_jerk?.EventHandle?.UpdateWarningLimitSettings?.Invoke();
            _Controller?.UpdateCurve();
        }

        #endregion implemeant Interface

        #region Multi-Language

        protected override void MultiLanguageImplement()
        {
            // Only the track selector is refreshed for language changes here.
            _VM_TrackSelect.MultiLangeUpdate();
        }

        #endregion Multi-Language

        #region for child viewmodel

        internal ViewModel_XtraUserControl_EditCurveGraphic VModel_XtraUserControl_CurveGraphic_Displacement { get => _vModel_XtraUserControl_CurveGraphic_Displacement; }

        internal ViewModel_XtraUserControl_EditCurveGraphic VModel_XtraUserControl_CurveGraphic_Velocity { get => _vModel_XtraUserControl_CurveGraphic_Velocity; }

        internal ViewModel_XtraUserControl_EditCurveGraphic VModel_XtraUserControl_CurveGraphic_Acceleration { get => _vModel_XtraUserControl_CurveGraphic_Acceleration; }

        internal ViewModel_XtraUserControl_EditCurveGraphic VModel_XtraUserControl_CurveGraphic_Jerk { get => _vModel_XtraUserControl_CurveGraphic_Jerk; }

        internal ViewModel_XtraUserControl_EditTableEx VModel_XtraUserControl_EditTable { get => _vModel_XtraUserControl_EditTable; }

        internal ViewModel_XtraUserControl_TappetTableEx VModel_XtraUserControl_TappetTable { get => _vModel_XtraUserControl_TappetTable; }

        internal VM_GraphicComboPar_TrackSelect VM_TrackSelect { get => _VM_TrackSelect; }

        #endregion for child viewmodel

        #region for event bind

        /// <summary>
        /// Undo/redo changes can alter editability, so CanEdit and CanDeletePoint are raised along
        /// with the button flags.
        /// </summary>
        private void UndoRedo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("CanEdit");
            OnPropertyChanged("CanDeletePoint");
            OnPropertyChanged("UndoBtnEnable");
            OnPropertyChanged("RedoBtnEnable");
        }

        private void EditModeChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("CanEdit");
            OnPropertyChanged("CanDeletePoint");
            OnPropertyChanged("SelectBtnDown");
            OnPropertyChanged("InsertAPointBtnDown");
            OnPropertyChanged("RemoveAPointBtnDown");
            OnPropertyChanged("AddLineBtnDown");
            OnPropertyChanged("AddTappetPointBtnDown");
        }

        #endregion for event bind

        #region public method

        protected virtual List<LinkPersistInfo> CreateMenuBarButtons()
        {
            return null;
        }

        //撤銷
        private void Undo()
        {
            _Controller?.Undo();
        }

        //回復
        private void Redo()
        {
            _Controller?.Redo();
        }

        //連動Chart up
        private void UpdateFocusOnCamChart(object sender, PropertyChangedEventArgs e)
        {
            // Invoked without a null check, so the displacement chart's view must assign
            // RefreshOnFocus before any table raises a change.
            _vModel_XtraUserControl_CurveGraphic_Displacement.EventHandle.RefreshOnFocus.Invoke();
        }

        //連動Table up
        private void UpdateFocusOnCamTable(object sender, PropertyChangedEventArgs e)
        {
            // Assumes the cam table's view has already set RefreshDataSource.
            _vModel_XtraUserControl_EditTable.RefreshDataSource.Invoke();
        }

        private void UpdateFocusOnTappetTable(object sender, PropertyChangedEventArgs e)
        {
            // Calls RefreshFocus, which is null until the tappet table's view subscribes to
            // RefreshFocusNodeHandler.
            _vModel_XtraUserControl_TappetTable.TappetTableHandler.RefreshFocus.Invoke();
        }

        private void OnlineStateChange(object sender, PropertyChangedEventArgs e)
        {
            // Reads the value from the data, not from the event arguments, which is why
            // RefreshOnlineMode can pass nulls.
            bool isOnline = _Controller.ECamData.IsOnline.Value;
            this.InformOnlineState(isOnline);
        }
        #endregion public method
    }
}
