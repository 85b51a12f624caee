using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.ECam.Model;
using PelreLin.Designer.Application.Package.ECam;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.Layout;

namespace PelreLin.DranoVel.Motion.Universal
{
    /// <summary>
    /// Defines a <see cref="ECam"/> motion item.
    /// </summary>
    internal partial class ECamItem : MotionItem, IECamItem
    {
        #region fields

        /// <summary>The language manager.</summary>
        private readonly ILanguageManager _languageManager = UIFrameworkManager.LanguageManager;

        /// <summary>The value is disposed.</summary>
        private bool _isDisposed = false;

        /// <summary>The value is owner.</summary>
        private readonly bool _isValueOwner = false;

        /// <summary>The <see cref="ECam"/> package.</summary>
        private readonly DevicePackageECam _package = null;

        /// <summary>The <see cref="ECam"/> service.</summary>
        private readonly IECamService _service = null;

        /// <summary>The view model.</summary>
        private readonly MotionPanelViewModel _viewModel = null;

        #endregion fields

        #region properties

        /// <summary>
        /// Gets a value indicating whether this instance is disposed.
        /// </summary>
        public override bool IsDisposed => _isDisposed;

        /// <summary>
        /// Gets the <see cref="ECam"/> motion.
        /// </summary>
        public IECamData Value { get; }

        /// <summary>
        /// Gets the <see cref="ECam"/> variable: structure.
        /// </summary>
        public Variable Variable { get; }

        /// <summary>
        /// Worksheet the linked variable is removed from on dispose; null when the item was built
        /// without one, and then nothing is removed.
        /// </summary>
        public GlobalVarWorkSheet VariableWorksheet { get; }

        /// <summary>
        /// Gets the view model.
        /// </summary>
        public override LayoutPanelViewModel ViewModel => _viewModel;

        #endregion properties

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ECamItem"/> class.
        /// </summary>
        /// <param name="service">The <see cref="ECam"/> service.</param>
        /// <param name="value">The <see cref="ECam"/> value.</param>
        /// <param name="isValueOwner">A value indicating whether the <see cref="ECam"/> value is owner.</param>
        public ECamItem(IECamService service, IECamData value, bool isValueOwner = true)
            : this(service, value, variableManager: null, variableWorksheet: null, isValueOwner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ECamItem"/> class.
        /// </summary>
        /// <param name="service">The <see cref="ECam"/> service.</param>
        /// <param name="value">The <see cref="ECam"/> value.</param>
        /// <param name="control">The control.</param>
        /// <param name="isValueOwner">A value indicating whether the <see cref="ECam"/> value is owner.</param>
        /// <param name="isControlOwner">A value indicating whether the control is owner.</param>
        public ECamItem(IECamService service, IECamData value, Control control, bool isValueOwner = true, bool isControlOwner = true)
            : this(service, value, control, variableManager: null, variableWorksheet: null, isValueOwner, isControlOwner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ECamItem"/> class.
        /// </summary>
        /// <param name="service">The <see cref="ECam"/> service.</param>
        /// <param name="value">The <see cref="ECam"/> value.</param>
        /// <param name="variableManager">The global variable manager.</param>
        /// <param name="variableWorksheet">The global variable worksheet.</param>
        /// <param name="isValueOwner">A value indicating whether the <see cref="ECam"/> value is owner.</param>
        public ECamItem(IECamService service, IECamData value, GlobalVarManager variableManager, GlobalVarWorkSheet variableWorksheet, bool isValueOwner = true)
            : this(service, value, control: null, variableManager, variableWorksheet, isValueOwner, isControlOwner: true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ECamItem"/> class.
        /// </summary>
        /// <param name="service">The <see cref="ECam"/> service.</param>
        /// <param name="value">The <see cref="ECam"/> value.</param>
        /// <param name="control">The control.</param>
        /// <param name="variableManager">The global variable manager.</param>
        /// <param name="variableWorksheet">The global variable worksheet.</param>
        /// <param name="isValueOwner">A value indicating whether the <see cref="ECam"/> value is owner.</param>
        /// <param name="isControlOwner">A value indicating whether the control is owner.</param>
        public ECamItem(IECamService service, IECamData value, Control control, GlobalVarManager variableManager, GlobalVarWorkSheet variableWorksheet, bool isValueOwner = true, bool isControlOwner = true)
        {
            // Ownership flags are set first so that Dispose knows what to release even for a
            // partly used item.
            this.IsControlOwner = isControlOwner;

            _isValueOwner = isValueOwner;
            this.ViewControl = control;
            _service = service;
            _package = service.Package;
            this.VariableWorksheet = variableWorksheet;
            // The variable is looked up before Value is assigned, so the lookup works from the
            // passed value, not the property.
            this.Variable = this.GetVariable(value, variableManager, variableWorksheet);
            this.Value = value;

            if (control != null)
            {
                // A supplied control must derive from XtraUserControlBase, or this cast throws;
                // its edit view model is handed to the panel view model.
                _viewModel = new MotionPanelViewModel(service, ((XtraUserControlBase)control).GetViewModel());
            }
            else
            {
                // Without a control the panel starts empty; the control is created lazily the
                // first time the panel is opened.
                _viewModel = new MotionPanelViewModel(service);
            }

            // Title format is "device identifier (id)", for example "Axis1 Cam_A (3)"; the device
            // rename handler rebuilds the same format, so change both together.
            _viewModel.DisplayName = string.Format("{0} {1} ({2})", service.Device.Name, value.IdentifierName.RString, value.Id.Value);
            _viewModel.IsEnableDisposeWhenClosed = false;
            // The panel starts closed and is not disposed when closed, so the item can reopen the
            // same view model many times.
            _viewModel.IsClosed = true;

            // The host may start with a null child; the opened handler fills it in once the
            // control exists.
            this.Host = new WindowsFormsHost() { Child = control, DataContext = _viewModel };
            this.ViewModel.Content = this.Host;

            //EVENT: DEVICE
            service.Device.DataChanged += this.OnDeviceDataChanged;

            //EVENT: VIEW
            this.Host.PreviewKeyDown += this.OnViewPreviewKeyDown;

            //EVENT: VIEWMODEL
            this.ViewModel.Opened += this.OnViewModelOpened;
            // Every handler attached here is detached in Dispose; keep the two lists matched or
            // the device and language manager keep this item alive.
            this.ViewModel.Closed += this.OnViewModelClosed;

            //EVENT: LANGUAGE
            _languageManager.LanguageChanged += this.OnLanguageChanged;
        }

        #endregion constructors

        #region methods

        /// <summary>
        /// Opens the <see cref="ECam"/> property dialog.
        /// </summary>
        /// <returns>A value indicating whether the property dialog is opened.</returns>
        public override bool OpenPropertyDialog()
        {
            // While online, the dialog is refused and the caller gets false.
            if (_service.IsOnline == true)
                return false;

            // For a locked profile whose panel is not in the layout, the binding control is
            // cleared during the dialog so it does not update a control that is not shown.
            if (this.Value.SecurityMgr.IsLock() == true && UIFrameworkManager.LayoutManager.Layouts.Contains(this.ViewModel) == false
                && this.Value is ECamData data)
            {
                object value = data.BindingControl;
                data.BindingControl = null;
                try
                {
                    _package.OpenECamPropertyDialog(this.Value);
                }
                finally
                {
                    // Restored in finally so the binding survives even if the dialog throws.
                    data.BindingControl = value;
                }
            }
            else
            {
                _package.OpenECamPropertyDialog(this.Value);
            }
            return true;
        }

        /// <summary>
        /// Creates the control.
        /// </summary>
        /// <returns>The instance of <see cref="Control"/> class.</returns>
        protected override Control CreateControl()
        {
            return _service.Package.CreateUserControl(this.Value);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the item and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Guard makes repeated Dispose calls a no-op.
            if (_isDisposed == true)
                return;

            if (disposing == true)
            {
                //EVENT: DEVICE
                _service.Device.DataChanged -= this.OnDeviceDataChanged;

                //EVENT: LANGUAGE
                _languageManager.LanguageChanged -= this.OnLanguageChanged;

                // Disposing the item deletes its cam data from the package and its linked variable
                // from the worksheet, so disposing is a removal, not just a cleanup.
                _package.DeleteECamData(this.Value);

                this.VariableWorksheet?.RemoveVariable(this.Variable);

                // The value is disposed only when this item owns it; a shared value stays alive
                // for its other holders.
                if (_isValueOwner == true)
                    this.Value.Dispose();

                if (this.IsControlOwner == true && this.ViewControl != null)
                {
                    this.ViewControl.Dispose();
                    this.ViewControl = null;
                }

                //EVENT: VIEW
                this.Host.PreviewKeyDown -= this.OnViewPreviewKeyDown;

                // The host is disposed before the view model is closed; the view model's content
                // is cleared afterwards so it no longer points at the disposed host.
                this.Host.Dispose();

                //EVENT: VIEWMODEL
                if (this.ViewModel.IsOpened == true)
                    this.ViewModel.Close();
                this.ViewModel.Content = null;
                this.ViewModel.Opened -= this.OnViewModelOpened;
                this.ViewModel.Closed -= this.OnViewModelClosed;
                this.ViewModel.Dispose();
            }

            // Marked disposed even when disposing is false, so a later explicit Dispose does
            // nothing.
            _isDisposed = true;
        }

        /// <summary>
        /// Handles the device data changed event.
        /// </summary>
        private void OnDeviceDataChanged(IDevice device, DeviceEventArgs args)
        {
            // The handler is only attached to the service device, so any other sender is treated
            // as a wiring error.
            if (_service.Device != device)
                throw new InvalidOperationException("Device mismatch.");

            // Only project renames of the device change the title; other device messages are
            // ignored.
            if (args.SourceId == SourceId.Project && args.Message == "Name")
            {
                this.ViewModel.DisplayName = string.Format("{0} {1} ({2})", device.Name, this.Value.IdentifierName.RString, this.Value.Id.Value);
            }
        }

        /// <summary>
        /// Handles the language changed event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event data.</param>
        private void OnLanguageChanged(object sender, EventArgs e)
        {
            // Before the panel is first opened there is no control, so there is nothing to
            // translate.
            if (this.ViewControl != null)
            {
                MultiLanguage.Change(this.ViewControl, _languageManager.CurrentCulture);
                // Re-fetched after the language change so the panel view model points at the
                // control's current edit view model.
                _viewModel.EcamCommandEdit = ((XtraUserControlBase)this.ViewControl).GetViewModel();
            }
        }

        /// <summary>
        /// Handles the view model opened event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event data.</param>
        protected override void OnViewModelOpened(object sender, EventArgs e)
        {
            // The control is created only once; later opens reuse it.
            if (this.ViewControl == null)
            {
                this.ViewControl = this.CreateControl();
                _viewModel.EcamCommandEdit = ((XtraUserControlBase)this.ViewControl).GetViewModel();
                this.Host.Child = this.ViewControl;
            }
        }

        #endregion methods
    }
}
