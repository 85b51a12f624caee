/*
 * Wraps one axis setting as a dockable motion panel. The constructor builds a panel view model
 * whose content is a WinForms host holding the given control. It also subscribes to device data
 * changes, host key presses, panel open and close, and language changes. The panel title is
 * rebuilt from the device name plus the node text or identifier name when the device is renamed or
 * the language changes. Dispose removes the subscriptions and deletes the axis group from the
 * package. It disposes the value and control only when this item owns them, then closes and
 * disposes the view model.
 */
using System;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.Interface;
using PelreLin.Designer.Application.Package.Axis;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.Motion.Universal.Commands;
using Control = System.Windows.Forms.Control;

namespace PelreLin.DranoVel.Motion.Universal
{
	/// <summary>
	/// Defines class to describe an axis item
	/// </summary>
	internal class AxisItem : MotionItem, IAxisItem
	{
		#region Fields

		/// <summary>
		/// Captured once, so Dispose unsubscribes from the same manager instance it subscribed to.
		/// </summary>
		private readonly ILanguageManager _languageManager = UIFrameworkManager.LanguageManager;

		private bool _isDisposed;
		/// <summary>
		/// When false, Dispose leaves Value alone and only removes its axis group.
		/// </summary>
		private readonly bool _isValueOwner;

		private readonly DevicePackageAxis _package;
		private readonly IAxisService _service;

		#endregion Fields

		#region Properties

		public override bool IsDisposed => _isDisposed;

		public IAxisSetting Value { get; }

		public override LayoutPanelViewModel ViewModel { get; }

		#endregion Properties

		#region Methods

		/// <summary>
		/// Passes a null control, so the host starts with no child.
		/// </summary>
		public AxisItem(IAxisService service, IAxisSetting value, bool isValueOwner = true)
			: this(service, value, null, isValueOwner)
		{
		}

		public AxisItem(IAxisService service, IAxisSetting value, Control control, bool isValueOwner = true, bool isControlOwner = true)
		{
			this.IsControlOwner = isControlOwner;
			_isValueOwner = isValueOwner;

			this.ViewControl = control;
			_service = service;
			_package = service.Package;
			Value = value;

			this.ViewModel = new MotionPanelViewModel
			{
				DisplayName = (Value as IAxisNodeTextDisplay)?.NodeText.RString ?? value.IdentifierName.RString,
				IsEnableDisposeWhenClosed = false,
				IsClosed = true
			};

			// The DataContext lets bindings inside the host reach the panel view model.
			this.Host = new WindowsFormsHost { Child = control, DataContext = this.ViewModel };
			this.ViewModel.Content = this.Host;

			service.Device.DataChanged += OnDeviceDataChanged;
			this.Host.PreviewKeyDown += OnViewPreviewKeyDown;
			this.ViewModel.Opened += OnViewModelOpened;
			this.ViewModel.Closed += OnViewModelClosed;
			this._languageManager.LanguageChanged += OnLanguageChanged;
		}

		public override bool OpenPropertyDialog()
		{
			return false;
		}

		protected override Control CreateControl()
		{
			return _service.Package.CreateUserControl(Value);
		}

		protected override void Dispose(bool disposing)
		{
			if (this._isDisposed)
			{
				return;
			}

			if (disposing)
			{
				_service.Device.DataChanged -= OnDeviceDataChanged;
				this._languageManager.LanguageChanged -= OnLanguageChanged;

				// Runs whether or not Value is owned; only the Dispose call below depends on
				// ownership.
				_package.DeleteAxisGroup(Value);

				if (this._isValueOwner)
				{
					((IDisposable)Value).Dispose();
				}

				if (this.IsControlOwner && this.ViewControl != null)
				{
					this.ViewControl.Dispose();
					// Cleared so nothing later touches the disposed control.
					this.ViewControl = null;
				}

				this.Host.PreviewKeyDown -= OnViewPreviewKeyDown;
				this.Host.Dispose();

				// Closed before the Closed handler is detached, so OnViewModelClosed still runs
				// for an open panel.
				if (this.ViewModel.IsOpened)
				{
					this.ViewModel.Close();
				}

				this.ViewModel.Content = null;
				this.ViewModel.Opened -= OnViewModelOpened;
				this.ViewModel.Closed -= OnViewModelClosed;
				this.ViewModel.Dispose();
			}

			// Set even when disposing is false, so any repeated call returns at the guard.
			this._isDisposed = true;
		}

		private void OnDeviceDataChanged(IDevice device, DeviceEventArgs args)
		{
			// The handler is only meant for this service's device; an event from any other device
			// throws.
			if (!ReferenceEquals(_service.Device, device))
			{
				throw new InvalidOperationException("Device mismatch.");
			}

			// Only a rename reported by the device itself updates the title; for example, device
			// "D1" with node text "X" gives "D1 X".
			if (SourceId.Device == args.SourceId && "Name" == args.Message)
			{
				ViewModel.DisplayName = device.Name + " " + ((Value as IAxisNodeTextDisplay)?.NodeText.RString ?? Value.IdentifierName.RString);
			}
		}

		private void OnLanguageChanged(object sender, EventArgs e)
		{
			if (null != this.ViewControl)
			{
				MultiLanguage.Change(this.ViewControl, this._languageManager.CurrentCulture);
			}

			// Rebuilt unconditionally after a language switch, in the same device-plus-text form
			// used for renames.
			ViewModel.DisplayName = this._service.Device.Name + " " + ((Value as IAxisNodeTextDisplay)?.NodeText.RString ?? Value.IdentifierName.RString);
		}

		#endregion Methods
	}
}
