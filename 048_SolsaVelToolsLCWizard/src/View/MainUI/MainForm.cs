/*
 * Hosts the main window for one supported module type. The constructor checks its arguments for
 * one of four opening modes, then builds two communication channels to the module, then fills a
 * navigation tree and three docked views (parameter tabs, calibration tabs, monitor) that the tree
 * switches between. A CommunicationPropertyObservable built over one channel raises property
 * changes that the form, the channel status panel, the parameter pages and the calibration process
 * pages subscribe to. The static MyDataCommunication, built over the other channel, serves the
 * device check, the uploads and the calibration command. Closing removes those subscriptions,
 * stops status detection, releases the static communication if this form created it, and then runs
 * the caller's callback.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Communication.AsSeries;
using SolsaVel.DescriptionFile.DdfParameter;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Operator;
using SolsaVel.Network.ProjectConverter.HWCONFIG.ParameterRW;
using SolsaVel.Tools.LCWizard.Common;
using SolsaVel.Tools.LCWizard.Communication;
using SolsaVel.Tools.LCWizard.Data;
using SolsaVel.Language;
using SolsaVel.Tools.LCWizard.View.MainUI.CalibrationProcess;
using U = SolsaVel.Tools.LCWizard.View.MainUI.Monitoring;
using SolsaVel.Tools.LCWizard.View.MainUI.Channel;
using SolsaVel.Tools.LCWizard.View.MainUI.ParameterSetting;
using SolsaVel.Tools.LCWizard.View.MainUI.Tab;
using W = SolsaVel.Common.Communication.Connector;

namespace SolsaVel.Tools.LCWizard.View.MainUI
{
	/// <summary>
	///     MainForm main
	/// </summary>
	internal sealed partial class MainForm : MyRestoreXtraForm, IDisposable, IOnPropertyChanged
	{
		/// <summary>
		/// Caller-supplied callback, invoked as the very last step of MainForm_FormClosed, after
		/// both communications have been released.
		/// </summary>
		private readonly Action _onFormClosed;

		/// <summary>
		/// KeepCommunication
		/// </summary>
		private CommunicationPropertyObservable _communicationPropertyObservable;

		/// <summary>
		///     Controller    - Controller form UI and Business Logic
		/// </summary>
		private ViewController _viewController;

		/// <summary>
		///     _monitor
		/// </summary>
		private U.UserControl_Monitor _monitor;

		/// <summary>
		/// Channel Information 欄位
		/// </summary>
		private UserControl_ChannelStatus _userControl_ChannelStatus;

		/// <summary>
		/// Parameter Setting tab (初始化於 InitialChannelTabParameterSetting())
		/// </summary>
		private UserControl_Tab _tabParameterSetting;

		/// <summary>
		/// Calibration Process Tab (初始化於 InitialChannelTabCalibrationProcess()
		/// </summary>
		private UserControl_Tab _tabCalibrationProcess;

		/// <summary>
		/// 與模組通訊用
		/// </summary>
		private ModuleCommunication _moduleCommunication;

		/// <summary>
		/// 與模組通訊用
		/// </summary>
		private ModuleCommunication _moduleCommunicationKeeping;

		/// <summary>
		/// One single-entry dictionary per parameter setting group, kept so FormClosed can remove
		/// each page's PropertyChanged subscription.
		/// </summary>
		private readonly List<Dictionary<DataSource, UserControl_TabPage>> _userControlParameterSettingList =
			new List<Dictionary<DataSource, UserControl_TabPage>>();

		/// <summary>
		/// Exactly two dictionaries, one holding ids 3 and 5 and one holding ids 4 and 6, filled by
		/// InitialChannelTabCalibrationProcess.
		/// </summary>
		private readonly List<Dictionary<DataSource, UserControl_TabPage>> _userControlCalibrationList =
			new List<Dictionary<DataSource, UserControl_TabPage>>();

		/// <summary>
		/// _operator
		/// </summary>
		private NodeOperatorAS _nodeOperator;

		/// <summary>
		/// Connector 連線方式
		/// </summary>
		private W.IConnector _conn;

		/// <summary>
		/// 開檔用
		/// </summary>
		private ParameterDataCreator _parameterDataCreator;

		/// <summary>
		/// 此表單建立的 MyDataCommunication
		/// </summary>
		private DataCommunication _ownDataCommunication;

		/// <summary>
		/// 取得模組名稱
		/// </summary>
		public string ModuleName { get; set; } = string.Empty;

		/// <summary>
		/// MainForm constructor
		/// </summary>
		/// <param name="theme">主題</param>
		/// <param name="moduleId">使用模組 Id
		///     <para>
		///         <see cref="SupportModule.AS02LC_A" />
		///     </para>
		/// </param>
		/// <param name="bid">節點打工站號</param>
		/// <param name="sid">節點序號</param>
		/// <param name="connector">
		/// 與模組的通訊方式
		///     <para>目前支援 <see cref="W.COMMGR" />、 <see cref="W.TcpClientConnector" />,其餘丟出例外</para>
		/// </param>
		/// <param name="onFormClosed">表單關閉時，要做的動作 委派方法</param>
		/// <param name="moduleBase">開檔會使用到的資訊，目前上層 Assigner只給 Online的才有 COMMGR，類組態給入null</param>
		/// <param name="nodeOperator">連線需要用到的，目前上層 Assigner只給 Online的才有 COMMGR，類組態給入null</param>
		/// <param name="ddfPath">要打開的 ddf檔路徑，類組態需使用</param>
		/// <param name="openBy">
		/// LC Wizard開啟方式
		/// <para>
		///    0、3 - 需給入 moduleBase 與 nodeOperator
		///    1、2 - 需給入 ddfPath
		/// </para>
		/// </param>
		public MainForm(
			Define.Enum.EnvironmentSettingThemeStyle theme, int moduleId, int bid, int sid, W.IConnector connector,
			Action onFormClosed, ModuleBase moduleBase = null, NodeOperatorAS nodeOperator = null,
			string ddfPath = null, int openBy = 0, short slaveId = 0, string ddfVersion = null)
		{
			// The skin is set on the DevExpress default look and feel before InitializeComponent,
			// so the controls are created under the chosen theme.
			if (theme == Define.Enum.EnvironmentSettingThemeStyle.Light)
			{
				DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName = "Visual Studio 2013 Blue";
			}
			else
			{
				DevExpress.LookAndFeel.UserLookAndFeel.Default.SkinName = "Visual Studio 2013 Dark";
			}

			DPICompatibility();
			InitializeComponent();
			// Only module id 800 is accepted and anything else throws. ModuleId is static and must
			// be set before InitialCommunication and InitialUi, which branch on it, and before the
			// nested ViewController, which passes it to GroupDataCreator.
			if (moduleId == 800)
			{
				ModuleName = "AS02LC-A";
				ModuleId = SupportModule.AS02LC_A;
			}
			else
			{
				throw new NotImplementedException("Unsupported module");
			}

			// CheckArgs fills _conn, DdfParameterValueList, ModuleBaseData, _nodeOperator and
			// LcOpenByWho, which InitialCommunication reads, so it has to run first; an invalid
			// combination throws and the form is never finished.
			CheckArgs(connector, moduleBase, nodeOperator, ddfPath, openBy, ddfVersion);
			CenterToParent();
			_onFormClosed = onFormClosed;

			TreeListIndex.ForceInitialize();
			// Must come before InitialUi, because the UI builders subscribe to
			// _communicationPropertyObservable, which is created here.
			InitialCommunication(_conn, bid, sid, slaveId);
			InitialUi();
			// WhenUserOpenLC is async void, so it runs up to its first await, and the rest
			// continues on the UI thread after the constructor has returned.
			WhenUserOpenLC();
		}

		/// <summary>
		/// 是否為線上模式
		/// </summary>
		public bool IsInOnlineMode { get; private set; }

		/// <summary>
		/// 被選中的模組，目前只在 LC 系列才有值
		/// </summary>
		public static SupportModule ModuleId { get; set; }

		/// <summary>
		/// 測試是否開啟成功
		/// </summary>
		public static DataCommunication MyDataCommunication { get; private set; }

		/// <summary>
		/// 顯示哪個模組的 Parameter
		/// </summary>
		public static LcOpenBy LcOpenByWho { get; private set; }

		/// <summary>
		/// 模組是否還在校正進行中
		/// </summary>
		public static bool? IsEnableCabrationEnabled { get; set; }

		/// <summary>
		/// 線上模式下,模組的 MID SID
		/// </summary>
		public ModuleBase ModuleBaseData { get; private set; }

		/// <summary>
		/// 取得 DevicesSettingsData
		/// </summary>
		public IEnumerable<IDdfParameterValue> DdfParameterValueList { get; private set; }

		/// <summary>
		/// 讓主表單與 StatusBar 可以依照 Module的狀態而改變
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		public void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only the two connection properties are handled here; every other notification from
			// the observable is left to the subscribed child controls.
			if (e.PropertyName == nameof(_communicationPropertyObservable.IsConnected) ||
				e.PropertyName == nameof(_communicationPropertyObservable.ConnectExceptionErrorMessage))
			{
				if (e.PropertyName == nameof(_communicationPropertyObservable.ConnectExceptionErrorMessage))
				{
					barStaticItemConnectErrorMessage.Caption =
						_communicationPropertyObservable.ConnectExceptionErrorMessage;

					// The caption is always updated, so an empty message clears the status text;
					// only a non-empty message also opens a modal error dialog.
					if (_communicationPropertyObservable.ConnectExceptionErrorMessage != string.Empty)
					{
						MyRestrictMessageBox.ShowDialog(this,
							_communicationPropertyObservable.ConnectExceptionErrorMessage,
							DisplayMessageUiText.Error.GetDisplayName());
					}
				}

				if (e.PropertyName == nameof(_communicationPropertyObservable.IsConnected))
				{
					if (_communicationPropertyObservable.IsConnected == true)
					{
						// IsInOnlineMode changes only here, when the observable reports
						// IsConnected, and not when the Online button is clicked.
						IsInOnlineMode = true;

						simpleButtonOnline.LookAndFeel.UseDefaultLookAndFeel = false;
						simpleButtonOnline.Appearance.BackColor = Color.DarkGreen;
						simpleButtonOnline.Appearance.Options.UseBackColor = true;

						barStaticItemConnectStatus.Caption = DisplayUiText.Online.GetDisplayName();
						barStaticItemConnectStatus.ImageOptions.Image =
							Properties.Resources.filterbyargument_chart_16x16;

						// Import and export stay disabled while connected and are enabled again in
						// the offline branch below.
						simpleButtonExport.Enabled = false;
						simpleButtonImport.Enabled = false;
					}
					else
					{
						IsInOnlineMode = false;

						simpleButtonOnline.LookAndFeel.UseDefaultLookAndFeel = true;
						// A default Color together with UseBackColor set to false returns the
						// button to the skin's own appearance.
						simpleButtonOnline.Appearance.BackColor = new Color();
						simpleButtonOnline.Appearance.Options.UseBackColor = false;

						barStaticItemConnectStatus.ImageOptions.Image =
							Properties.Resources.ignoremasterfilter_16x16;

						barStaticItemConnectStatus.Caption =
							DisplayUiText.Offline.GetDisplayName();

						simpleButtonExport.Enabled = true;
						simpleButtonImport.Enabled = true;
					}
				}
			}
		}

		/// <summary>
		/// 初始化主Form會使用到的所有 UI
		/// </summary>
		private void InitialUi()
		{
			// The tree's view models come from the module name and the static ModuleId set in the
			// constructor: one root node and three group nodes.
			_viewController = new ViewController(ModuleName); // Initial ViewModel

			InitialChannelTableLayoutData();

			TreeListIndex.OptionsBehavior.Editable = false;
			TreeListIndex.OptionsSelection.EnableAppearanceFocusedCell = false;
			TreeListIndex.OptionsView.ShowIndicator = false;
			TreeListIndex.OptionsView.ShowColumns = false;
			TreeListIndex.OptionsView.ShowHorzLines = true;
			TreeListIndex.OptionsView.ShowVertLines = false;
			TreeListIndex.TreeLineStyle = DevExpress.XtraTreeList.LineStyle.Percent50;

			// If binding focuses a node, TreeListMainIndex_FocusedNodeChanged fires before the tab
			// views exist; that handler returns early while any of them is null.
			TreeListIndex.DataSource = _viewController.ViewModelList;

			// All three views share Panel2 and dock Fill; the parameter tab starts visible and the
			// other two start hidden.
			InitialChannelTabParameterSetting();
			splitContainerControl.Panel2.Controls.Add(_tabParameterSetting);
			_tabParameterSetting.Visible = true;
			_tabParameterSetting.Dock = DockStyle.Fill;

			InitialChannelTabCalibrationProcess();
			splitContainerControl.Panel2.Controls.Add(_tabCalibrationProcess);
			_tabCalibrationProcess.Visible = false;
			_tabCalibrationProcess.Dock = DockStyle.Fill;

			_monitor = new U.UserControl_Monitor();
			splitContainerControl.Panel2.Controls.Add(_monitor);
			// FormClosed removes this subscription again, so the monitor must stay assigned until
			// then.
			_communicationPropertyObservable.PropertyChanged += _monitor.OnPropertyChanged;
			_monitor.Visible = false;
			_monitor.Dock = DockStyle.Fill;

			_communicationPropertyObservable.PropertyChanged += OnPropertyChanged;
			// The form starts offline; the button colour and status caption change only once the
			// observable reports a connection.
			IsInOnlineMode = false;
			TreeListIndex.ExpandAll();
		}

		/// <summary>
		/// 初始化與模組的通訊節點
		/// </summary>
		/// <param name="connector"></param>
		/// <param name="bid"></param>
		/// <param name="sid"></param>
		/// <param name="slaveId"></param>
		private void InitialCommunication(W.IConnector connector, int bid, int sid, short slaveId)
		{
			// Two separate channels are built: one for commands and uploads through
			// MyDataCommunication, and one for the observable's status polling.
			if (ModuleId == SupportModule.AS02LC_A)
			{
				W.IConnector connectorKeeping = null;
				W.IConnector connectorNew = null;

				// With COMMGR, one channel gets a clone and the other gets the passed-in instance;
				// with a ModbusMaster over TcpClientConnector, both get fresh clones; any other
				// connector throws.
				if (connector is W.COMMGR comgr)
				{
					connectorKeeping = Auxiliary.ConnectorCloner.Clone(comgr);
					connectorNew = comgr;
				}
				else if (connector is W.ModbusMaster modbus && modbus.Connector is W.TcpClientConnector)
				{
					connectorKeeping = Auxiliary.ConnectorCloner.Clone(modbus);
					connectorNew = Auxiliary.ConnectorCloner.Clone(modbus);
				}
				else
				{
					throw new ArgumentException(nameof(connector), "LC Wizard currently only supports communication via COMMGR or standalone TCP");
				}

				if (LcOpenByWho == LcOpenBy.HwConfig4_AsEipRtu)
				{
					bid = 0; // LCWizard 專屬的 Bid為 0，但原本的 Bid不能為 0
				}

				// _moduleCommunication (on connectorKeeping) backs MyDataCommunication, and
				// _moduleCommunicationKeeping (on connectorNew, with the extra true argument)
				// backs the observable.
				_moduleCommunication =
					new As02lcCommunication(connectorKeeping, slaveId, bid, sid);
				_moduleCommunicationKeeping =
					new As02lcCommunication(connectorNew, slaveId, bid, sid, true);

				// Only one MyDataCommunication exists per process, so one left by an earlier form
				// is closed and replaced; _ownDataCommunication records that this form now owns
				// the new one.
				if (MyDataCommunication != null)
				{
					MyDataCommunication.CloseCommunication();
					MyDataCommunication = null;
				}

				MyDataCommunication = new As02lcDataCommunication(
				   DdfParameterValueList, _moduleCommunication as As02lcCommunication, _nodeOperator);
				_ownDataCommunication = MyDataCommunication;

				// The observable wraps its own As02lcDataCommunication over the second channel, so
				// status polling never goes through MyDataCommunication.
				_communicationPropertyObservable = new CommunicationPropertyObservable(
					new As02lcDataCommunication(DdfParameterValueList,
						_moduleCommunicationKeeping as As02lcCommunication, _nodeOperator));
			}
			else
			{
				throw new NotImplementedException();
			}
		}


		private void InitialChannelTableLayoutData()
		{
			if (ModuleId == SupportModule.AS02LC_A)
			{
				// The channel status panel subscribes to the observable and sits in panelChannel,
				// which occupies column 2 of the operator row.
				_userControl_ChannelStatus = new UserControl_ChannelStatus();
				_communicationPropertyObservable.PropertyChanged += _userControl_ChannelStatus.OnPropertyChanged;
				panelChannel.Controls.Add(_userControl_ChannelStatus);
			}
			else
			{
				throw new NotImplementedException();
			}
		}

		private void InitialChannelTabParameterSetting()
		{
			_tabParameterSetting = new UserControl_Tab();
			if (ModuleId == SupportModule.AS02LC_A)
			{
				// Each sub-group becomes one page. Id 2 gets the general setting page, which also
				// receives ModuleBaseData (null when opened from a ddf file); ids 0 and 1 get the
				// parameter page; any other id throws.
				var groups = GroupDataCreator.GetGroupData(ModuleId, MainTreeNodeId.ParameterSetting);
				foreach (var item in groups.Sub1GroupList)
				{
					UserControl_TabPage userControl = null;
					if (item.Id == 2)
					{
						userControl = new UserControl_GeneralSetting(ModuleBaseData,
							DdfParameterValueList, item);
					}
					else if (item.Id == 0 ||
						item.Id == 1)
					{
						userControl = new UserControl_ParameterSetting(DdfParameterValueList, item);
					}
					else
					{
						throw new NotImplementedException();
					}

					userControl.Dock = DockStyle.Fill;
					_communicationPropertyObservable.PropertyChanged += userControl.OnPropertyChanged;
					// Each page goes into its own one-entry dictionary keyed by its group id cast
					// to DataSource, so groups 0, 1 and 2 give three dictionaries.
					var source = new Dictionary<DataSource, UserControl_TabPage>
					{
						{
							(DataSource) ((ISub1Group) userControl.Group).Id,
							userControl
						}
					};
					_userControlParameterSettingList.Add(source);
				}

				_tabParameterSetting.AddPages(_userControlParameterSettingList);
			}
			else
			{
				throw new NotImplementedException();
			}
		}

		private void InitialChannelTabCalibrationProcess()
		{
			_tabCalibrationProcess = new UserControl_Tab();
			if (ModuleId == SupportModule.AS02LC_A)
			{
				// The pages are paired into two dictionaries: ids 3 and 5 go into the first and
				// ids 4 and 6 into the second, so groups 3, 4, 5 and 6 give {3, 5} and {4, 6}. A
				// repeated id makes Dictionary.Add throw.
				Dictionary<DataSource, UserControl_TabPage> keyValuePairs1 =
					new Dictionary<DataSource, UserControl_TabPage>();

				Dictionary<DataSource, UserControl_TabPage> keyValuePairs2 =
					new Dictionary<DataSource, UserControl_TabPage>();

				var groups = GroupDataCreator.GetGroupData(ModuleId, MainTreeNodeId.CalibrationProcess);
				foreach (var item in groups.Sub1GroupList)
				{
					UserControl_TabPage userControl = null;
					switch (item.Id)
					{
						// The setup pages (ids 3 and 4) are not subscribed to the observable; only
						// the process pages (ids 5 and 6) receive its property changes.
						case 3:
						case 4:
							userControl = new UserControl_Calibration_Setup(
								DdfParameterValueList, item);
							break;
						case 5:
						case 6:
							userControl = new UserControl_CalibrationProcess(DdfParameterValueList, item);
							_communicationPropertyObservable.PropertyChanged += userControl.OnPropertyChanged;
							break;
						default:
							throw new NotImplementedException();
					}

					if (userControl != null)
					{
						userControl.Dock = DockStyle.Fill;
					}

					switch (item.Id)
					{
						case 3:
						case 5:
							keyValuePairs1.Add((DataSource)item.Id, userControl);
							break;
						case 4:
						case 6:
							keyValuePairs2.Add((DataSource)item.Id, userControl);
							break;
						default:
							throw new NotImplementedException();
					}


				}

				_userControlCalibrationList.Add(keyValuePairs1);
				_userControlCalibrationList.Add(keyValuePairs2);
				// AddPages receives both dictionaries in list order, the 3/5 pair first.
				_tabCalibrationProcess.AddPages(_userControlCalibrationList);
			}
			else
			{
				throw new NotImplementedException();
			}
		}

		private void TreeListMainIndex_FocusedNodeChanged(object sender, DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
		{
			// FocusedNode can be null before any row is focused, for example while the data source
			// is being bound.
			if (TreeListIndex.FocusedNode == null) //如果當下還沒有選中的節點
			{
				return;
			}

			if (_tabCalibrationProcess == null || _tabParameterSetting == null || _monitor == null)
			{
				return;
			}

			// The root, recognised by IsRootNode, and the node with ID 2 show the parameter tab;
			// ID 3 shows calibration; ID 4 shows the monitor; any other ID throws. The child IDs
			// are the group ids returned by GroupDataCreator.
			var mainForm = TreeListIndex.GetDataRecordByNode(TreeListIndex.FocusedNode) as VM_MainForm;
			if (mainForm.IsRootNode || mainForm.ID == 2)
			{
				_tabCalibrationProcess.Visible = false;
				_monitor.Visible = false;

				// Because all three views dock Fill in Panel2, BringToFront puts the chosen one on
				// top as well as making it visible.
				_tabParameterSetting.BringToFront();
				_tabParameterSetting.Visible = true;
			}
			else if (mainForm.ID == 3)
			{
				_monitor.Visible = false;
				_tabParameterSetting.Visible = false;

				_tabCalibrationProcess.BringToFront();
				_tabCalibrationProcess.Visible = true;
			}
			else if (mainForm.ID == 4)
			{
				_tabCalibrationProcess.Visible = false;
				_tabParameterSetting.Visible = false;

				_monitor.BringToFront();
				_monitor.Visible = true;
				// The monitor is told the current online state each time it is shown.
				_monitor.UpateFocus(IsInOnlineMode);
			}
			else
			{
				throw new NotImplementedException();
			}
		}

		private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// Polling stops first, and then every handler added in InitialUi and the tab builders
			// is removed; removing a handler that was never added, as for the calibration setup
			// pages, has no effect on a delegate.
			_communicationPropertyObservable?.StopGetModuleStatusDetect();
			if (_communicationPropertyObservable != null)
			{
				_communicationPropertyObservable.PropertyChanged -=
					_monitor.OnPropertyChanged;
				_communicationPropertyObservable.PropertyChanged
					-= OnPropertyChanged;
				_communicationPropertyObservable.PropertyChanged -= _userControl_ChannelStatus.OnPropertyChanged;
				foreach (var item in _userControlParameterSettingList)
				{
					foreach (var item1 in item.Values)
					{
						_communicationPropertyObservable.PropertyChanged
							-= item1.OnPropertyChanged;
					}
				}

				foreach (var item in _userControlCalibrationList)
				{
					foreach (var item1 in item.Values)
					{
						_communicationPropertyObservable.PropertyChanged
							-= item1.OnPropertyChanged;
					}
				}
			}



			// The static communication is closed and cleared, only while this form still owns it,
			// so that a later MainForm does not close it a second time.
			if (MyDataCommunication != null && ReferenceEquals(MyDataCommunication, _ownDataCommunication))
			{
				MyDataCommunication.CloseCommunication();
				MyDataCommunication = null;
			}

			// The callback runs only after the subscriptions are removed and any owned static
			// communication is closed.
			_onFormClosed?.Invoke();
		}

		/// <summary>
		/// The button toggles: when offline it checks the device and starts status detection only
		/// on a true result; when online it stops detection. In both cases the UI updates only when
		/// the observable reports IsConnected.
		/// </summary>
		private async void SimpleButtonOnline_Click(object sender, EventArgs e)
		{
			if (!IsInOnlineMode)
			{
				var result = await MyDataCommunication.IsRightDeviceAsync();
				if (result.Result == true)
				{
					_communicationPropertyObservable?.StartGetModuleStatusDetect();
				}
				else if (result.ErrorMessage == null
				|| result.ErrorMessage == string.Empty)
				{
					// A non-true result with a null or empty message shows the device-mismatch
					// text; a non-empty message is shown as it is.
					MyRestrictMessageBox.ShowDialog(this,
								DisplayMessageUiText.NotMatchDeviceSeriesId.GetDisplayName(),
								DisplayMessageUiText.Error.GetDisplayName());
				}
				else
				{
					MyRestrictMessageBox.ShowDialog(this,
						result.ErrorMessage,
						DisplayMessageUiText.Error.GetDisplayName());
				}
			}
			else
			{
				_communicationPropertyObservable?.StopGetModuleStatusDetect();
			}
		}

		/// <summary>
		/// 當使用者打開 LC Wizard之時詢問要不要將模組上的資料 Upload
		/// 理由:為了避免一打開就是最原始的資料
		/// </summary>
		private async void WhenUserOpenLC()
		{
			// If the device check is not true, nothing is asked and nothing is uploaded.
			var result = await MyDataCommunication.IsRightDeviceAsync();
			if (result.Result == true) // 代表是連對裝置了
			{
				if (MyRestrictMessageBox.ShowDialog(
					this, DisplayMessageUiText.AskUserIfUpdateAllDdfValue.GetDisplayName(),
					DisplayMessageUiText.Information.GetDisplayName(),
					MessageBoxButtons.YesNo,
					MessageBoxIcon.Information) == DialogResult.Yes)
				{
					// Uploads run one group at a time, each awaited before the next, with the
					// parameter setting groups first.
					var list1 = GroupDataCreator.GetGroupData(
						ModuleId, MainTreeNodeId.ParameterSetting).Sub1GroupList;
					foreach (var item in list1)
					{
						await MyDataCommunication.ParameterSettingUploadAsync(item);
					}

					var list2 = GroupDataCreator.GetGroupData(
						ModuleId, MainTreeNodeId.CalibrationProcess).Sub1GroupList;
					foreach (var item in list2)
					{
						// From the calibration groups, only ids 3 and 4 (the setup pages) are
						// uploaded.
						if (item.Id == 3 || item.Id == 4)
						{
							await MyDataCommunication.ParameterSettingUploadAsync(item);
						}
					}
				}
			}
		}

		/// <summary>
		/// 測試建構子傳入的變數是否合法
		/// </summary>
		/// <param name="connector"></param>
		/// <param name="moduleBase"></param>
		/// <param name="nodeOperator"></param>
		/// <param name="ddfPath"></param>
		/// <param name="openBy"></param>
		private void CheckArgs(W.IConnector connector, ModuleBase moduleBase, NodeOperatorAS nodeOperator, string ddfPath, int openBy, string ddfVersion)
		{
			// A null connector throws in every opening mode.
			if (connector != null)
			{
				_conn = connector;
			}
			else
			{
				throw new ArgumentException(nameof(connector));
			}

			// Modes 0 and 3 take their values from the module's hardware configuration, so the
			// form works on the same list object as ModuleBaseData; a missing moduleBase or
			// nodeOperator throws.
			if (openBy == 0 || openBy == 3)
			{
				if (moduleBase != null && nodeOperator != null)
				{
					ModuleBaseData = moduleBase;
					DdfParameterValueList =
						ModuleBaseData.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList;
					_nodeOperator = nodeOperator;
				}
				else
				{
					throw new NotImplementedException();
				}
			}
			else if (openBy == 1 || openBy == 2)
			{
				// Modes 1 and 2 require an existing ddf file. It is loaded and switched to the
				// version most compatible with ddfVersion, or to the latest when none is given.
				// ModuleBaseData and _nodeOperator stay null in these modes.
				if (ddfPath != null && System.IO.File.Exists(ddfPath))
				{
					_parameterDataCreator = new ParameterDataCreator();
					_parameterDataCreator.LoadFromFile(ddfPath, false);

					if (ddfVersion != null)
						_parameterDataCreator.ChangeToMostCompatibleDdfVersion(ddfVersion);
					else
						_parameterDataCreator.ChangeToLatestDdfVersion();

					DdfParameterValueList = _parameterDataCreator.GetDdfParameterValuesList();
				}
				else
				{
					throw new NotImplementedException();
				}
			}
			else
			{
				throw new NotImplementedException();
			}

			// LcOpenByWho is static and is set only after every check passes, so a failed
			// construction leaves the previous value in place.
			LcOpenByWho = (LcOpenBy)openBy;
		}

		private void DPICompatibility()
		{
			// The window size is 880 by 600 logical units, converted to device units.
			Size = new Size(DPI.LogicalToDeviceUnits(880), DPI.LogicalToDeviceUnits(600));
		}

		/// <summary>
		/// 詢問使用者，要不要繼續打開 LC Wizard，若開啟則將 Cabration 關閉
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private async void MainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			// The module is consulted only while calibration is flagged as enabled; in every other
			// case closing goes ahead untouched.
			if (IsEnableCabrationEnabled != null && (bool)IsEnableCabrationEnabled)
			{
				if (MyDataCommunication != null)
				{
					if (MyDataCommunication is As02lcDataCommunication tool)
					{
						var lightSignalResult =
							tool.GetModuleStatus(As02LcModuleStatus.LightSignal, out var lightSignalResultResult);
						ushort? result;
						if (lightSignalResult.Result == true)
						{
							// Only the first element of the LightSignal read is used.
							result = (ushort)lightSignalResultResult[0];
						}
						else
						{
							result = null;
						}

						// BitConverter.GetBytes on a little-endian machine puts the low byte at
						// index 0. The prompt is offered only when Tool.GetBit reports bit 3 of
						// that byte as false.
						if (
							result != null &&
							// 因為高低位元需分開做轉換 - Code,低 bit，高 bit
							Tool.GetBit(BitConverter.GetBytes((ushort)result)[0], 3) ==
							false)
						{
							if (MyRestrictMessageBox.ShowDialog(this,
									DisplayMessageUiText.AskUserCloseCabrationEnabled.GetDisplayName(),
									DisplayMessageUiText.Information.GetDisplayName(),
									MessageBoxButtons.YesNo,
									MessageBoxIcon.Information) == DialogResult.Yes)
							{
								// Cancel must be set before the await, because the handler hands
								// control back to the closing logic at its first await. Clearing
								// the flag lets the later Close() pass straight through this
								// handler.
								e.Cancel = true;
								IsEnableCabrationEnabled = false;
								await tool.SetUserCommandAsync(
									As02LcCalibrationCR201Command.CloseAdjustCalibrationFunction,
									DataSource.ParameterSettingChannel1);
								Close();
								return;
							}
						}
					}
				}

				// For any other outcome (no communication, a failed read, the bit set, or the
				// answer No) the flag is cleared and the close goes ahead.
				IsEnableCabrationEnabled = false;
			}
		}

		/// <summary>
		/// Import，希望使用者打開檔案時，可以自己判斷是否符合模組
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SimpleButtonImport_Click(object sender, EventArgs e)
		{
			OpenFileDialog theDialog = new OpenFileDialog();
			theDialog.Filter = @"Files (*.dep)|*.dep";

			if (theDialog.ShowDialog(this) == DialogResult.OK)
			{
				string filePath = theDialog.FileName;
				// The extension comparison is case-sensitive, so a name ending in ".DEP" is
				// rejected.
				if (!Path.GetExtension(filePath).Equals(".dep"))
				{
					MyRestrictMessageBox.ShowDialog(DisplayMessageUiText.FileNotMatch.GetDisplayName(), DisplayMessageUiText.Error.GetDisplayName(),
						MessageBoxButtons.OK, MessageBoxIcon.Error);
					return;
				}

				string json = File.ReadAllText(filePath);

				try
				{
					// Errors from deserialization or SetValue are caught below and shown; values
					// already set before the error stay set.
					var file = json.DeserializeObject<AsParameterInfo>();
					// Modes 0 and HwConfig4 compare against the hardware configuration's product
					// name and write into its list; the other modes compare against the ModuleId
					// display name and the list loaded from the file.
					if ((int)LcOpenByWho == 0 || LcOpenByWho == LcOpenBy.HwConfig4_AsEipRtu)
					{
						// 確定打開的模組與內容值是相同型號
						if (!file.DeviceName.Equals(ModuleBaseData.FieldBus.HardwareConfiguration.ProductInfo
							.Name))
						{
							MyRestrictMessageBox.ShowDialog(DisplayMessageUiText.ModuleNameCannotBeMatched.GetDisplayName(),
								DisplayMessageUiText.Error.GetDisplayName(),
								MessageBoxButtons.OK, MessageBoxIcon.Error);
							return;
						}
						else
						{
							foreach (var parameter in file.ParameterList)
							{
								// Parameters are matched by Param_N; a number missing from the
								// list is skipped, and the rest are still applied.
								var v = ModuleBaseData.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList.FirstOrDefault(x =>
									x.Param_N == parameter.ParamN);
								if (v == null)
								{
									string.Format(DisplayMessageUiText.ParamNotFound.GetDisplayName(), parameter.ParamN.ToString());
								}
								else
								{
									v.SetValue(parameter.Value);
								}
							}
						}
					}
					else
					{
						// 確定打開的模組與內容值是相同型號
						if (!file.DeviceName.Equals(ModuleId.GetDisplayName())) // 沒有打中
						{
							MyRestrictMessageBox.ShowDialog(DisplayMessageUiText.ModuleNameCannotBeMatched.GetDisplayName(),
								DisplayMessageUiText.Error.GetDisplayName(),
								MessageBoxButtons.OK, MessageBoxIcon.Error);
							return;
						}
						else
						{
							foreach (var parameter in file.ParameterList)
							{
								var v = DdfParameterValueList.FirstOrDefault(x =>
									x.Param_N == parameter.ParamN);
								if (v == null)
								{
									string.Format(DisplayMessageUiText.ParamNotFound.GetDisplayName(), parameter.ParamN.ToString());
								}
								else
								{
									v.SetValue(parameter.Value);
								}
							}

						}
					}
					// The success message is shown even when some parameters were skipped.
					MyRestrictMessageBox.ShowDialog(DisplayMessageUiText.ParametersImported.GetDisplayName(),
						DisplayMessageUiText.Information.GetDisplayName(),
						MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				catch (Exception exception)
				{
					MyRestrictMessageBox.ShowDialog(
						exception.Message, DisplayMessageUiText.Error.GetDisplayName(),
						MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}
		}

		/// <summary>
		/// Export，直接打開存檔選單，並輸出 Json格式，避免 Wizard與 Assigner不相容
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void SimpleButtonExport_Click(object sender, EventArgs e)
		{
			// Export mirrors import's split by opening mode, writing each value with its number
			// cast to ushort, its parameter name and an empty Address.
			if ((int)LcOpenByWho == 0 || LcOpenByWho == LcOpenBy.HwConfig4_AsEipRtu)
			{
				var file = new AsParameterInfo()
				{
					DeviceName = ModuleBaseData.FieldBus.HardwareConfiguration.ProductInfo.Name,
					Version = ModuleBaseData.FieldBus.HardwareConfiguration.CurrentDdfVersion
				};

				var paramfileList = new List<ParameterInfo.ParameterFileInformation>();
				foreach (var parameter in ModuleBaseData.FieldBus.HardwareConfiguration.ParameterBehavior.DdfParameterValueList)
				{
					var p = new ParameterInfo.ParameterFileInformation()
					{
						ParamN = (ushort)parameter.Param_N,
						Description = parameter.Parameter.Name,
						Address = string.Empty,
						Value = parameter.Value
					};
					paramfileList.Add(p);
				}

				file.ParameterList = paramfileList;
				string json = file.SerializeObject(false);

				// The save dialog suggests the device name as the file name, and WriteAllText
				// replaces any existing file.
				var theDialog = new SaveFileDialog
				{
					FileName = file.DeviceName,
					Filter = @"Files (*.dep)|*.dep"
				};
				if (theDialog.ShowDialog(this) == DialogResult.OK)
				{
					File.WriteAllText(theDialog.FileName, json);
					MyRestrictMessageBox.ShowDialog(DisplayMessageUiText.ParametersExported.GetDisplayName(),
						DisplayMessageUiText.Information.GetDisplayName(),
						MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
			else
			{
				// The version comes from _parameterDataCreator, which CheckArgs creates only in
				// modes 1 and 2.
				var file = new AsParameterInfo()
				{
					DeviceName = ModuleId.GetDisplayName(),
					Version = _parameterDataCreator.CurrentDdfVersion
				};

				var paramfileList = new List<ParameterInfo.ParameterFileInformation>();
				foreach (var parameter in DdfParameterValueList)
				{
					var p = new ParameterInfo.ParameterFileInformation()
					{
						ParamN = (ushort)parameter.Param_N,
						Description = parameter.Parameter.Name,
						Address = string.Empty,
						Value = parameter.Value
					};
					paramfileList.Add(p);
				}

				file.ParameterList = paramfileList;
				string json = file.SerializeObject(false);

				var theDialog = new SaveFileDialog
				{
					FileName = file.DeviceName,
					Filter = @"Files (*.dep)|*.dep"
				};
				if (theDialog.ShowDialog(this) == DialogResult.OK)
				{
					File.WriteAllText(theDialog.FileName, json);
					MyRestrictMessageBox.ShowDialog(DisplayMessageUiText.ParametersExported.GetDisplayName(),
						DisplayMessageUiText.Information.GetDisplayName(),
						MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
		}
	}
}
