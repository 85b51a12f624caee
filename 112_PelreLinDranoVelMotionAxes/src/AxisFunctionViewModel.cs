/*
 * Acts as the view model behind the axis settings tabs. The constructor builds one view per
 * settings area, gives only the basic settings view the axes variable sheet, and exposes the views
 * as object properties for the tabs to show. Services such as the option manager, the address and
 * keyword managers and the device info are injected afterwards through properties. The option
 * manager and a sheet's Name changes are forwarded into the basic settings view model. Device info
 * changes re-raise the edit-state properties, and OnDispose detaches the collection handler and
 * clears the injected references.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Reflection;
using PelreLin.DranoVel.Common;
using PelreLin.DranoVel.Motion.Project;
using PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar;
using PelreLin.DranoVel.Motion.Project.Instance;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.Programming.Project.Function;
using System.Linq.Expressions;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Windows.Controls;
using PelreLin.DranoVel.Motion.Project.Function.Notify;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Motion.Option;
using PelreLin.DranoVel.Motion.AxesTag.Parser;

namespace PelreLin.DranoVel.Motion.Axes
{
    public class AxisFunctionViewModel : DeviceDocumentPanelViewModel, ICommandRerouter
    {
        public event EventHandler Canceled;
        /// <summary>
        /// Backing field for AllowSorting; it is written through SetProperty so bindings see the
        /// change.
        /// </summary>
        private bool allowSorting;
        private AxisParameterReader axisParameterReader;
        /// <summary>
        /// Sheet whose events this model listens to. The constructor does not fill it, so it stays
        /// null until CurrentAxesVarWorkSheet is assigned.
        /// </summary>
        private AxesVarWorkSheet currentAxesVarWorkSheet;
        /// <summary>
        /// Every settings view is created here, so the view properties are non-null from the start.
        /// Later code casts AxesBasicSettingView to that view type and its DataContext to
        /// AxesBasicSettingViewModel.
        /// </summary>
        public AxisFunctionViewModel(AxesVarWorkSheet axesVarWorkSheet)
        {
            this.AxesBasicSettingView = new AxesBasicSettingView(axesVarWorkSheet);
            this.AxisUnitSettingView = new AxisUnitSettingView();
            this.AxisPositionLimitsSettingView = new AxisPositionLimitsSettingView();
            this.AxisHomingSettingView = new AxisHomingSettingView();
            this.AxisPositionConterSettingView = new AxisPositionConterSettingView();
            this.AxesWarningSettingView = new AxesWarningSettingView();
            this.AxisMonitorSettingView = new AxisMonitorSettingView();
        }

        protected override void OnDispose()
        {
            // The collection handler is detached under the same null test that
            // CurrentAxesVarWorkSheet used to attach it.
            if (this.currentAxesVarWorkSheet != null && this.currentAxesVarWorkSheet.VariableWorkSheet != null)
            {
                this.currentAxesVarWorkSheet.VariableWorkSheet.CollectionChanged -= AxisParametersCollectionChanged;
            }
            // The injected services are dropped so they are no longer held by this model. After
            // this, reading AxisParameterReader trips its debug assertion.
            this.AxesVarManager = null;
            this.CheckNameDuplicated = null;
            this.AddressManager = null;
            this.VarTypeChecker = null;
            this.CheckVariablesUpperLimit = 0;
            this.axisParameterReader = null;
            this.KeyWordManager = null;
            this.AxesDeviceInfoObject = null;
            this.CsvImportManager = null;
            this.motionOptionManager = null;
            this.ProjectNotifyCenter=null;
        }
        private IMotionOptionManager motionOptionManager;
        public IMotionOptionManager MotionOptionManager 
        {
            get { return motionOptionManager; }
            set
            {
                // The value is pushed to the basic settings view model on every set, even when it
                // equals the stored one, so assigning the same manager again still refreshes that
                // view model.
                if (motionOptionManager != value)
                {
                    motionOptionManager = value;
                }
                // AxesBasicSettingView can be replaced through its setter, so it is checked for
                // null before the casts.
                if(this.AxesBasicSettingView!=null)
                {
                    ((this.AxesBasicSettingView as AxesBasicSettingView).DataContext as AxesBasicSettingViewModel).MotionOptionManager =
                        this.motionOptionManager;
                }
            }
        }

        public ICsvImportManager CsvImportManager { get; set; }
        public AxesVarManager AxesVarManager { get; set; }

        /// <summary>
        /// Caller-supplied predicate over a name; this model only stores it and clears it on
        /// dispose.
        /// </summary>
        public Func<string, bool> CheckNameDuplicated { get; set; }

        public AddressManager AddressManager { get; set; }

        public bool AllowSorting
        {
            get { return this.allowSorting; }
            set
            {
                this.SetProperty(ref this.allowSorting, value, () => this.AllowSorting);
            }
        }

        public KeyWordManager KeyWordManager { get; set; }

        public VarTypeChecker VarTypeChecker { get; set; }

        public AxisParameterReader AxisParameterReader
        {
            get
            {
                // The assertion only runs in debug builds; a release build returns null when no
                // reader was injected.
                Debug.Assert(axisParameterReader != null);
                return axisParameterReader;
            }
            set
            {
                axisParameterReader = value;
            }
        }

        public int CheckVariablesUpperLimit { get; set; }   

        public bool AxesVariableTableIsEnabled
        {
            // True only once a sheet has been assigned through CurrentAxesVarWorkSheet, whose
            // setter raises the change notification for this property.
            get { return this.currentAxesVarWorkSheet != null; }
        }

        // 若使用者權限為不可編輯，則在畫面中顯示唯讀。
        public bool CanNotEdit
        {
            // When no device info is set, the model reports that editing is allowed.
            get { return this.AxesDeviceInfoObject != null && this.AxesDeviceInfoObject.CanNotEdit; }
        }

        public bool IsEnabled
        {
            get { var result = this.CanNotEdit; return true; }
        }

        public DeviceInfoObject AxesDeviceInfoObject
        {
            get
            {
                // The value is stored in the base class's DeviceInfoObject, so this property and
                // the base share one value.
                return this.DeviceInfoObject;
            }

            set
            {
                this.DeviceInfoObject = value;

                if (this.DeviceInfoObject != null)
                {
                    // WeekRegisterEvent routes the device's property changes to DeviceDataChanged.
                    this.DeviceInfoObject.WeekRegisterEvent(DeviceDataChanged);
                }

                // Both edit-state properties depend on the device, so bindings are told to re-read
                // them after each assignment, including null.
                this.RaisePropertyChanged("CanNotEdit");
                this.RaisePropertyChanged("IsEnabled");
            }
        }
        public ProjectNotifyCenter ProjectNotifyCenter { get; set; }

        public AxesVarWorkSheet CurrentAxesVarWorkSheet
        {
            get { return this.currentAxesVarWorkSheet; }

            set
            {
                // Assigning the same sheet again does nothing, so its handlers are not subscribed
                // twice.
                if (this.currentAxesVarWorkSheet != value)
                {
                    // Handlers are detached from the old sheet before the field changes, so the
                    // old sheet no longer drives this model.
                    if (this.currentAxesVarWorkSheet != null && this.currentAxesVarWorkSheet.VariableWorkSheet != null)
                    {
                        this.currentAxesVarWorkSheet.PropertyChanged -= CurrentAxesVarWorkSheet_PropertyChanged;
                        this.currentAxesVarWorkSheet.VariableWorkSheet.CollectionChanged -= AxisParametersCollectionChanged;
                    }

                    this.currentAxesVarWorkSheet = value;

                    this.RaisePropertyChanged(() => this.AxesVariableTableIsEnabled);

                    // Handlers are attached only when the sheet has a VariableWorkSheet. A sheet
                    // without one is kept but not listened to.
                    if (this.currentAxesVarWorkSheet != null && this.currentAxesVarWorkSheet.VariableWorkSheet != null)
                    {
                        this.currentAxesVarWorkSheet.PropertyChanged += CurrentAxesVarWorkSheet_PropertyChanged;
                        this.currentAxesVarWorkSheet.VariableWorkSheet.CollectionChanged += AxisParametersCollectionChanged;
                    }
                }
            }
        }

        private void CurrentAxesVarWorkSheet_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A Name change is copied into the basic settings view model's AxisVarName, so that
            // view follows a rename of the sheet. Other property names are ignored.
            var axesVarSheet = sender as AxesVarWorkSheet;
            if (e.PropertyName == "Name")
            {
                ((this.AxesBasicSettingView as AxesBasicSettingView).DataContext as AxesBasicSettingViewModel).AxisVarName = axesVarSheet.Name;
            }
        }

        /// <summary>
        /// Each settings view is typed as object and stored through the base class's GetProperty
        /// and SetProperty, keyed by the property expression.
        /// </summary>
        public object AxesBasicSettingView
        {
            get { return this.GetProperty(() => this.AxesBasicSettingView); }
            set { this.SetProperty(() => this.AxesBasicSettingView, value); }
        }

        public object AxisUnitSettingView
        {
            get { return this.GetProperty(() => this.AxisUnitSettingView); }
            set { this.SetProperty(() => this.AxisUnitSettingView, value); }
        }

        public object AxisPositionLimitsSettingView
        {
            get { return this.GetProperty(() => this.AxisPositionLimitsSettingView); }
            set { this.SetProperty(() => this.AxisPositionLimitsSettingView, value); }
        }

        public object AxisHomingSettingView
        {
            get { return this.GetProperty(() => this.AxisHomingSettingView); }
            set { this.SetProperty(() => this.AxisHomingSettingView, value); }
        }

        public object AxisPositionConterSettingView
        {
            get { return this.GetProperty(() => this.AxisPositionConterSettingView); }
            set { this.SetProperty(() => this.AxisPositionConterSettingView, value); }
        }

        public object AxesWarningSettingView
        {
            get { return this.GetProperty(() => this.AxesWarningSettingView); }
            set { this.SetProperty(() => this.AxesWarningSettingView, value); }
        }

        public object AxisMonitorSettingView
        {
            get { return this.GetProperty(() => this.AxisMonitorSettingView); }
            set { this.SetProperty(() => this.AxisMonitorSettingView, value); }
        }

        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            // No command handler is supplied for any command.
            return null;
        }

        private void DeviceDataChanged(object sender, PropertyChangedEventArgs args)
        {
            // Only the device's CanNotEdit change matters. It is re-raised here together with
            // IsEnabled, the same pair the AxesDeviceInfoObject setter raises.
            if (args.PropertyName == "CanNotEdit")
            {
                this.RaisePropertyChanged("CanNotEdit");
                this.RaisePropertyChanged("IsEnabled");
            }
        }

        private void AxisParametersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
        }
    }
}
