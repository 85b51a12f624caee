/*
 * Shows and edits the general data of one EtherCAT slave: its name, station address, comment,
 * identity fields, and what each of its ports connects to. UpdateFocus stores the focused building
 * block, finds its node in the network, clears the previous bindings and port subscriptions, then
 * InitDataBindings binds the controls to the node and subscribes to its ports.
 * Port_PropertyChanged refreshes the port labels, or rebuilds the port A selector, when a
 * connection changes. Calls made before the handle exists only store the focus, and the Load
 * handler replays them. On a Network_ASFECAT network the address is locked, and an axis-mode
 * selector can appear whose change handler asks for confirmation and calls
 * ChangeDeviceToSpecialApiPart.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.XtraEditors;

using PelreLin.DranoVel.Network.EtherCAT;
using PelreLin.DranoVel.UIFramework;

using MoreLinq;

using SolsaVel.Common.Utility;
using SolsaVel.Common.CustomUI;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Language;
using SolsaVel.Network.Structure.Node;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage
{
	internal sealed partial class UserControl_General_Slave : XtraUserControl, ICaption, ISkinChangeable
	{
		#region Fields

		/// <summary>
		/// All node lookups and all address and connection changes go through this network from the
		/// constructor.
		/// </summary>
		private PelreLin.DranoVel.Network.EtherCAT.Network _network;
		/// <summary>
		/// The node whose data is bound to the controls. ClearDataBindings unsubscribes from this
		/// node's ports, so it must still point at the previously bound node when bindings are
		/// cleared.
		/// </summary>
		private NodeInfo_ECAT_DeviceBase _lastestUpdateFocusNode;
		/// <summary>
		/// Kept even when the handle does not exist yet, so the Load handler can replay the focus.
		/// </summary>
		private BuildingBlock _currentFocus;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="UserControl_General_Slave"/> class.
		/// </summary>
		public UserControl_General_Slave(PelreLin.DranoVel.Network.EtherCAT.Network network)
		{
			_network = network;
			InitializeComponent();
		}

		#endregion

		#region Properties

		public string Caption
		{
			get { return UserInterface.General; }
		}

		/// <summary>
		/// Set by UpdateFocus; Disabled turns off the whole control.
		/// </summary>
		internal UiState UiState { get; set; }

		#endregion

		#region Public Methods

		public void ChangeSkin()
		{
		}

		public void UpdateFocus(BuildingBlock buildingBlock, UiState uiState)
		{
			_currentFocus = buildingBlock;
			UiState = uiState;
			// Before the handle exists, only the focus and state are stored;
			// UserControl_General_Slave_Load calls this method again with them.
			if (!IsHandleCreated)
			{
				return;
			}
			if (_currentFocus == null)
			{
				return;
			}

			UiState = uiState;
			this.Enabled = uiState != UiState.Disabled;

			// WinForms rejects a second binding on the same control property, and port handlers
			// would be attached twice, so the old bindings must go before InitDataBindings adds
			// new ones.
			ClearDataBindings();

			// Only a NodeInfo_ECAT_DeviceBase node is bound. If the id is not found or the node is
			// another type, the controls stay cleared and _lastestUpdateFocusNode keeps the
			// previous node.
			var device = _network.Nodes.FirstOrDefault(x => x.Id == buildingBlock.NodeId);
			if (device != null)
			{
				var capture = device as NodeInfo_ECAT_DeviceBase;
				if (capture != null)
				{
					_lastestUpdateFocusNode = capture;
					InitDataBindings();
				}
			}
		}
		#endregion

		#region Private Methods

		private void InitDataBindings()
		{
			// A port that exists and whose PhysicsType is not None gets enabled labels, a change
			// subscription, and the connected device name or NotConnected. A missing or None port
			// gets disabled labels showing NotAvailable.
			Action<PortEtherCAT, LabelControl, LabelControl> bindingPorts = (portEcat, labelControlPort, labelControlPortTitle) =>
			{
				if (portEcat != null && portEcat.PhysicsType != PhysicsType.None)
				{
					labelControlPort.Enabled = true;
					labelControlPortTitle.Enabled = true;
					portEcat.PropertyChanged += Port_PropertyChanged;
					if (portEcat.ConnectTo != null)
					{
						labelControlPort.Text = ((NodeInfo_ECAT_DeviceBase)portEcat.ConnectTo.Node).Information.Name;
					}
					else
					{
						labelControlPort.Text = UserInterface.NotConnected;
					}
				}
				else
				{
					labelControlPortTitle.Enabled = false;
					labelControlPort.Enabled = false;
					labelControlPort.Text = UserInterface.NotAvailable;
				}
			};

			// OnPropertyChanged pushes each edit into the node as soon as the control value
			// changes, without waiting for validation.
			labelControlDeviceName.DataBindings.Add(new Binding("Text", _lastestUpdateFocusNode.Information, "Name", false, DataSourceUpdateMode.OnPropertyChanged));
			spinEditSlaveAddress.DataBindings.Add(new Binding("EditValue", _lastestUpdateFocusNode.Information, "StationAddress", false, DataSourceUpdateMode.OnPropertyChanged));
			// On Network_ASFECAT the address editor is disabled and given the not-editable back
			// color. Other networks get it enabled with a white background.
			var network_ASFECAT = _network as Network_ASFECAT;
			if (network_ASFECAT != null)
			{
				spinEditSlaveAddress.Enabled = false;
				spinEditSlaveAddress.BackColor = SolsaVel.Common.CustomUI.Appearance.AutoColorDefine.FromSkin.CANNOT_EDIT_BACK;
				if (_network.OverwriteManager != null)
				{
					// The axis-mode selector is shown only when the overwrite manager reports this
					// device's ESI entry as being in a customized setting.
					if (_network.OverwriteManager.IsDeviceInCustomizedSetting(_lastestUpdateFocusNode.DeviceInfo.EsiDevice))
					{
						labelControlSpecialSetting.Visible = true;
						lookUpEditAxisMode.Visible = true;

						// Each choice's text is formatted with the address range for that mode:
						// the white-list min and max for CUSTOM_API, and the third-party min and
						// max for COMMON_USAGE.
						var source = new List<KeyValuePair<DeltaDriveStatus, String>>()
						{
							new KeyValuePair<DeltaDriveStatus, String>(DeltaDriveStatus.CUSTOM_API, String.Format(
								UIFrameworkManager.LanguageManager.GetString("ECAT_FECAT_STATUS_API"),
								network_ASFECAT.WhiteListSlaveMinimumStationAddress,
								network_ASFECAT.WhiteListSlaveMaximumStationAddress)),
							new KeyValuePair<DeltaDriveStatus, String>(DeltaDriveStatus.COMMON_USAGE, String.Format(
								UIFrameworkManager.LanguageManager.GetString("ECAT_FECAT_STATUS_GENERAL"),
								network_ASFECAT.ThirdPartySlaveMinimumStationAddress,
								network_ASFECAT.ThirdPartySlaveMaximumStationAddress))
						};
						UtilityView.SetLookUpEditAsComboBox(lookUpEditAxisMode, source);

						// The current address picks the initial mode: inside the range for devices
						// not in a defined group means COMMON_USAGE, otherwise CUSTOM_API. The
						// changing handler uses the same rule and returns early when the values
						// match, so this assignment raises no prompt.
						if (_network.OverwriteManager.Restriction.NumberRestriction.NumberRestrictionForDeviceNotInDefinedGroup.IsSlaveAddressInRange(_lastestUpdateFocusNode.Information.StationAddress))
						{
							lookUpEditAxisMode.EditValue = DeltaDriveStatus.COMMON_USAGE;
						}
						else
						{
							lookUpEditAxisMode.EditValue = DeltaDriveStatus.CUSTOM_API;
						}
					}
					else
					{
						labelControlSpecialSetting.Visible = false;
						lookUpEditAxisMode.Visible = false;
					}
				}
				else
				{
					labelControlSpecialSetting.Visible = false;
					lookUpEditAxisMode.Visible = false;
				}
			}
			else
			{
				spinEditSlaveAddress.Enabled = true;
				spinEditSlaveAddress.BackColor = Color.White;
				labelControlSpecialSetting.Visible = false;
				lookUpEditAxisMode.Visible = false;
			}
			// The comment binds to the node itself, not to its Information object.
			memoEditComment.DataBindings.Add(new Binding("Text", _lastestUpdateFocusNode, "Comment", false, DataSourceUpdateMode.OnPropertyChanged));

			labelControlDescription.Text = _lastestUpdateFocusNode.Information.Description;
			labelControlVendor.Text = _lastestUpdateFocusNode.Information.VendorName;
			// A product code of 26 shows as "0x0000001A (26)".
			labelControlProductCode.Text = string.Format("0x{0:X8} ({0})", _lastestUpdateFocusNode.Information.ProductCode);
			labelControlPhysics.Text = _lastestUpdateFocusNode.Physics.ToString();
			labelControlRevisionNumber.Text = string.Format("0x{0:X8} ({0})", _lastestUpdateFocusNode.Information.RevisionNo);

			// Port A is subscribed here rather than through bindingPorts, because its display is
			// the selector that InitLookUpEditPortADataBinding rebuilds.
			_lastestUpdateFocusNode.PortA.PropertyChanged += Port_PropertyChanged;

			InitLookUpEditPortADataBinding();
			bindingPorts(_lastestUpdateFocusNode.PortB, labelControlPortB, labelControlPortTitleB);
			bindingPorts(_lastestUpdateFocusNode.PortC, labelControlPortC, labelControlPortTitleC);
			bindingPorts(_lastestUpdateFocusNode.PortD, labelControlPortD, labelControlPortTitleD);
		}

		/// <summary>
		/// When port A is connected, this puts the lookup editor back into cell 0,0 if a label
		/// holds that cell. It then lists the peer's ports that are available, have the same IsMII
		/// as the link port, are not port A, and are free or already linked to this node. When port
		/// A is not connected, a new NotConnected label replaces the editor.
		/// </summary>
		private void InitLookUpEditPortADataBinding()
		{
			if (_lastestUpdateFocusNode.PortA.ConnectTo != null)
			{
				var labelControlCache = tableLayoutPanelPortA.Controls[0] as LabelControl;
				if (labelControlCache != null)
				{
					tableLayoutPanelPortA.Controls.Remove(labelControlCache);

					tableLayoutPanelPortA.Controls.Add(lookUpEditPortA, 0, 0);
				}

				var otherDevice = _lastestUpdateFocusNode.PortA.ConnectTo.Node;
				// The link port is the port on the peer whose connection points back to this node.
				var linkPort = otherDevice.Ports
					.Where(x => x.ConnectTo?.Node.Id == _lastestUpdateFocusNode.Id)
					.FirstOrDefault();
				var availablePortList = otherDevice.Ports
					.Where(x => x.IsAvailable && x.IsMII == linkPort.IsMII && x.Port != Port.A && (x.ConnectTo == null || x.ConnectTo.Node.Id == _lastestUpdateFocusNode.Id)).ToList();
				// If the link port is not in the filtered list, the index is -1 and no item is
				// selected.
				var selectedIndex = availablePortList.IndexOf(linkPort);

				// A device peer supplies Information.Name and a master peer supplies DeviceName.
				// Any other peer type leaves the editor's items unchanged.
				if (otherDevice is NodeInfo_ECAT_DeviceBase)
				{
					var nodeName = (otherDevice as NodeInfo_ECAT_DeviceBase).Information.Name;
					IList<KeyValuePair<Enum, string>> source = GetPortAComboBoxSelection(nodeName, availablePortList);
					UtilityView.SetLookUpEditAsComboBox(lookUpEditPortA, source);
					lookUpEditPortA.ItemIndex = selectedIndex;
				}
				else if (otherDevice is NodeInfo_ECAT_Master)
				{
					var nodeName = (otherDevice as NodeInfo_ECAT_Master).DeviceName;
					IList<KeyValuePair<Enum, string>> source = GetPortAComboBoxSelection(nodeName, availablePortList);
					UtilityView.SetLookUpEditAsComboBox(lookUpEditPortA, source);
					lookUpEditPortA.ItemIndex = selectedIndex;
				}
			}
			else
			{
				var lookUpEditCache = tableLayoutPanelPortA.Controls[0] as LookUpEdit;
				if (lookUpEditCache != null)
				{
					tableLayoutPanelPortA.Controls.Remove(lookUpEditPortA);
					var label = new LabelControl()
					{
						Text = UserInterface.NotConnected,
						Dock = DockStyle.Fill
					};

					tableLayoutPanelPortA.Controls.Add(label, 0, 0);
				}
			}
		}
		/// <summary>
		/// Each entry is keyed by the port enum. A node named Drive1 and port B give the text
		/// "Drive1[Port:B]".
		/// </summary>
		private IList<KeyValuePair<Enum, string>> GetPortAComboBoxSelection(string nodeName, IEnumerable<PortEtherCAT> availablePortList)
		{
			var list = new List<KeyValuePair<Enum, string>>();
			foreach (var item in availablePortList)
			{
				var pair = new KeyValuePair<Enum, string>(item.Port, nodeName + "[Port:" + item.Port.ToString() + "]");
				list.Add(pair);
			}

			return list;
		}
		/// <summary>
		/// Any property change on a subscribed port refreshes that port's display, whatever the
		/// property name. Port A rebuilds the selector; ports B to D show the peer's name, or
		/// NotConnected when there is no peer or the peer is not a NodeInfo_ECAT_DeviceBase.
		/// </summary>
		private void Port_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			Action<LabelControl, NodeInfo_ECAT_DeviceBase> updateConnectToPortText = (label, node) =>
			{
				label.Text = (node == null) ? UserInterface.NotConnected : node.Information.Name;
			};

			var device = (sender as PortEtherCAT).ConnectTo?.Node as NodeInfo_ECAT_DeviceBase;

			switch ((sender as PortEtherCAT).Port)
			{
				default:
					break;
				case Port.A:
					InitLookUpEditPortADataBinding();
					break;
				case Port.B:
					updateConnectToPortText(labelControlPortB, device);
					break;
				case Port.C:
					updateConnectToPortText(labelControlPortC, device);
					break;
				case Port.D:
					updateConnectToPortText(labelControlPortD, device);
					break;
			}
		}
		/// <summary>
		/// Dispose also calls this. It unsubscribes from every port of the last node, including
		/// ports that bindingPorts skipped; removing a handler that was never added has no effect
		/// in C#.
		/// </summary>
		private void ClearDataBindings()
		{
			labelControlDeviceName.DataBindings.Clear();
			spinEditSlaveAddress.DataBindings.Clear();
			memoEditComment.DataBindings.Clear();
			if (_lastestUpdateFocusNode != null)
			{
				foreach (var item in _lastestUpdateFocusNode.Ports)
				{
					item.PropertyChanged -= Port_PropertyChanged;
				}
			}
		}
		/// <summary>
		/// Sends the typed address to the network. On failure it shows the error, restores
		/// OldEditValue and cancels validation so focus stays in the editor. The finally block sets
		/// Cancel even if the dialog or the restore throws, because those exceptions are swallowed.
		/// </summary>
		private void SpinEditSlaveAddress_Validating(object sender, CancelEventArgs e)
		{
			var result = this._network.SetDeviceStationAddress(_lastestUpdateFocusNode.Id, uint.Parse(spinEditSlaveAddress.EditValue.ToString()));
			if (!result.Result)
			{
				try
				{
					SolsaVel.Common.CustomUI.MyRestrictMessageBox.ShowDialog(
						result.ErrorMessage,
						SolsaVel.Language.Common.Error,
						MessageBoxButtons.OK,
						MessageBoxIcon.Warning,
						MessageBoxDefaultButton.Button1);
					spinEditSlaveAddress.EditValue = spinEditSlaveAddress.OldEditValue;
				}
				catch
				{
				}
				finally
				{
					e.Cancel = true;
				}
			}
		}
		/// <summary>
		/// Calls SetDeviceStationAddress again with the current value and shows its error message
		/// as the editor's error text.
		/// </summary>
		private void SpinEditSlaveAddress_InvalidValue(object sender, DevExpress.XtraEditors.Controls.InvalidValueExceptionEventArgs e)
		{
			var result = this._network.SetDeviceStationAddress(_lastestUpdateFocusNode.Id, uint.Parse(spinEditSlaveAddress.EditValue.ToString()));
			e.ErrorText = result.ErrorMessage;
		}
		/// <summary>
		/// Finds the selected port on the peer by comparing enum names as strings. A reconnect is
		/// tried only when that port is not already linked to this node: the first call passes
		/// false, and the call with true runs only if the first call's result succeeds.
		/// </summary>
		private void LookUpEditPortA_EditValueChanged(object sender, EventArgs e)
		{
			var args = e as DevExpress.XtraEditors.Controls.ChangingEventArgs;
			var newValue = args != null ? args.NewValue : lookUpEditPortA.EditValue;
			var connectTo = _lastestUpdateFocusNode.PortA.ConnectTo;

			if (connectTo != null)
			{
				var linkPort = connectTo.Node.Ports.FirstOrDefault(x => x.Port.ToString().Equals(newValue?.ToString()));
				if (linkPort != null)
				{
					if (linkPort.ConnectTo?.Node != _lastestUpdateFocusNode)
					{
						if (_network.ReconnectNodeToAvailablePort(_lastestUpdateFocusNode.Id, connectTo.Node.Id, linkPort.Port, false).Result)
						{
							_network.ReconnectNodeToAvailablePort(_lastestUpdateFocusNode.Id, connectTo.Node.Id, linkPort.Port, true);
						}
					}
				}
			}
		}
		/// <summary>
		/// Replays any focus that UpdateFocus stored before the handle existed.
		/// </summary>
		private void UserControl_General_Slave_Load(object sender, EventArgs e)
		{
			UpdateFocus(_currentFocus, UiState);
		}
		/// <summary>
		/// Ignores values that are not DeltaDriveStatus and networks that are not Network_ASFECAT.
		/// It returns early when the new mode equals the mode implied by the current address.
		/// Otherwise it asks for confirmation, and cancelling leaves the old value.
		/// </summary>
		private void LookUpEditAxisMode_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
		{
			DeltaDriveStatus driveStatus;
			var obj = e.NewValue;
			if (obj is DeltaDriveStatus)
			{
				driveStatus = (DeltaDriveStatus)obj;
			}
			else
			{
				return;
			}
			var network_ASFECAT = _network as Network_ASFECAT;
			if (network_ASFECAT == null)
			{
				return;
			}
			DeltaDriveStatus hasDriveStatus;
			if (_network.OverwriteManager.Restriction.NumberRestriction.NumberRestrictionForDeviceNotInDefinedGroup.IsSlaveAddressInRange(_lastestUpdateFocusNode.Information.StationAddress))
			{
				hasDriveStatus = DeltaDriveStatus.COMMON_USAGE;
			}
			else
			{
				hasDriveStatus = DeltaDriveStatus.CUSTOM_API;
			}
			if (hasDriveStatus == driveStatus)
			{
				return;
			}
			if (MyRestrictMessageBox.ShowDialog(
				UIFrameworkManager.LanguageManager.GetString("ECAT_FECAT_STATUS_SWITCHING_WARNING"),
				SolsaVel.Language.Common.Warning,
				MessageBoxButtons.OKCancel,
				MessageBoxIcon.Exclamation,
				MessageBoxDefaultButton.Button1) != DialogResult.OK)
			{
				e.Cancel = true;
				return;
			}
			// Starts as OK, so an enum value with no case leaves the change accepted.
			MyResult result = MyResult.OK();
			switch (driveStatus)
			{
				case DeltaDriveStatus.COMMON_USAGE:
					result = network_ASFECAT.ChangeDeviceToSpecialApiPart(_lastestUpdateFocusNode.Id, false);
					break;
				case DeltaDriveStatus.CUSTOM_API:
					result = network_ASFECAT.ChangeDeviceToSpecialApiPart(_lastestUpdateFocusNode.Id, true);
					break;
			}
			// On failure the error is shown and the change is cancelled, so the selector keeps its
			// previous mode.
			if (!result)
			{
				MyRestrictMessageBox.ShowDialog(
					result.ErrorMessage,
					SolsaVel.Language.Common.Error,
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation,
					MessageBoxDefaultButton.Button1);
				e.Cancel = true;
				return;
			}
		}
		#endregion
	}
}
