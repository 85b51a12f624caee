/*
 * Holds the parameter model for one device and drives its upload and download. The constructor
 * builds parameter groups from a per-culture cache or from the device's parameter XML and flattens
 * them into totalParameter, keyed by group name. It then hooks value-change events on every
 * parameter, and association events on those that have association items. GetUploadItem and
 * GetDownloadItem build a tree of first-level group items, each paired with its parameters;
 * UploadFromDevice and DownloadToDevice then turn the selected items' parameters into a
 * CommProcessMgr.ParameterDataInfo. Per-address callbacks complete group items and advance a
 * percentage, and finish callbacks either write uploaded values into the parameters or mark the
 * run failed. The class also opens the editor and popup views, imports and exports encrypted
 * parameter files, and re-labels groups when the UI language changes.
 */
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Quamevik.Communication;
using PelreLin.DranoVel.Quamevik.Function.HWConfig.Parameter.Utility.FileFormatManager;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Linq;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System.Collections;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using Application = System.Windows.Application;
using CommProcessMgr = PelreLin.DranoVel.Communication.CommProcessMgr;


namespace PelreLin.DranoVel.Quamevik.Function.HWConfig.Parameter
{
	/// <summary>
	/// Per-device parameter unit. It is IDisposable because it subscribes to the language manager
	/// and to events on every parameter, and those links must be cut when the tree node is removed.
	/// </summary>
	public class QuamevikParameterSetting : QuamevikNodeBase, IDisposable, IQuamevikParameterSetting
	{
		/// <summary>
		///     xml node name.
		/// </summary>
		public const string NODE_NAME = "ParameterSetting";

		public const string COMPARE_NODE_NAME = "COMPARE";
		/// <summary>
		/// Tree node handed in by AppendTreeNode. Its double-click opens the editor, and it is also
		/// passed to the editor's view model.
		/// </summary>
		private ITreeNodeItem sourceNode;
		/// <summary>
		/// Device resource supplying the description, register data, parameter XML, name and online
		/// state. It is set once in the constructor and never replaced.
		/// </summary>
		private IQuamevikParameterSettingResource QuamevikResource;
		/// <summary>
		/// Group name mapped to that group's parameters, filled by ParserDdfXml. Keys follow the
		/// current UI language because ReloadParserDdfXml re-keys them. The field is null after
		/// Dispose.
		/// </summary>
		private Dictionary<string, IParameterItem[]> totalParameter = new Dictionary<string, IParameterItem[]>();
		/// <summary>
		/// Groups in the order they were parsed. ReloadParserDdfXml pairs them by index with
		/// freshly parsed groups, so that order must stay stable.
		/// </summary>
		private List<QuamevikParameterGroup> groups = new List<QuamevikParameterGroup>();
		private HWProductFunction ProductFunction;
		private string ProductType;
		/// <summary>
		/// First-level upload items selected for the current run. Its count is the divisor for
		/// uploadItemProgress.
		/// </summary>
		private List<UploadItem> uploadItemList = new List<UploadItem>();
		/// <summary>
		/// First-level download items selected for the current run. Its count is the divisor for
		/// downloadItemProgress.
		/// </summary>
		private List<DownloadItem> downloadItemList = new List<DownloadItem>();
		/// <summary>
		/// Parameters queued for the current upload, rebuilt by each UploadFromDevice call.
		/// </summary>
		private List<IParameterItem> uploadParameterList = new List<IParameterItem>();
		/// <summary>
		/// Parameters queued for the current download. OnFinishDownloadEvent walks this list when
		/// the transfer fails.
		/// </summary>
		private List<IParameterItem> downloadParameterList = new List<IParameterItem>();
		/// <summary>
		/// Pairs each first-level upload item with the parameters of every group whose key contains
		/// that item's name. The callbacks use it to find which item a parameter belongs to.
		/// </summary>
		private List<KeyValuePair<UploadItem, List<IParameterItem>>> firstLevelGroupUploadParam = new List<KeyValuePair<UploadItem, List<IParameterItem>>>();
		/// <summary>
		/// Download counterpart of firstLevelGroupUploadParam. Here a group joins an item only when
		/// the first segment of its key equals the item's name exactly.
		/// </summary>
		private List<KeyValuePair<DownloadItem, List<IParameterItem>>> firstLevelGroupDownloadParam = new List<KeyValuePair<DownloadItem, List<IParameterItem>>>();
		/// <summary>
		/// Customer groups keyed by name. ParserDdfXml resets it so that it holds only the
		/// selected-parameter group.
		/// </summary>
		private Dictionary<string, ParameterCustomerGroup> customerParameterGroup = new Dictionary<string, ParameterCustomerGroup>();
		/// <summary>
		/// Root of the upload tree, created lazily by GetUploadItem and cached after that.
		/// </summary>
		private UploadItem uploadItem;
		/// <summary>
		/// Root of the download tree, created lazily by GetDownloadItem and cached after that.
		/// </summary>
		private DownloadItem downloadItem;
		/// <summary>
		/// Set to true by SpecifyDownloadToDevice_CommunicationSetting and cleared again by
		/// DownloadToDevice.
		/// </summary>
		private bool isCommSettingDownloadActivated = false;
		/// <summary>
		/// Groups with ids Group-1, Group-2 and Group-3. They are kept out of the download tree and
		/// sent only by SpecifyDownloadToDevice_CommunicationSetting. The list is null until
		/// GetDownloadItem or that method fills it.
		/// </summary>
		private List<QuamevikParameterGroup> communicationSettingParamGroupList = null;
		/// <summary>
		/// Percentage of selected upload items finished. Each finished item adds 100 divided by the
		/// number of selected items.
		/// </summary>
		private double uploadItemProgress = 0;
		private double downloadItemProgress = 0;
		/// <summary>
		/// Tri-state answer for the label-difference check: true always executes, false always
		/// cancels, and null asks the user with a message box.
		/// </summary>
		private bool? LabelDifferentStillExecuteIsChecked = null;
		/// <summary>
		/// Set when the label-difference check is answered with cancel, and reset at the start of
		/// every upload and download.
		/// </summary>
		private bool isCancelCommunicate = false;
		/// <summary>
		/// Register data from the resource. It must be loaded before ParserDdfXml because group
		/// construction and the settings popup both use it.
		/// </summary>
		private List<RegisterUnit> registerList;
		/// <summary>
		/// Cached editor view. The view model's Closed handler clears it, so the next open builds a
		/// new view.
		/// </summary>
		private QuamevikParameterSettingView parameterSettingView;

		/// <summary>
		/// Invoked at the end of OnFinishUploadEvent with the transfer result, whether the transfer
		/// succeeded or failed.
		/// </summary>
		public Action<CommProcessMgr.ResultStatus> OnFinishCPUParameterRecover;

		/// <summary>
		/// Invoked at the end of OnFinishDownloadEvent with the transfer result, whether the
		/// transfer succeeded or failed.
		/// </summary>
		public Action<CommProcessMgr.ResultStatus> OnFinishCPUParameterDonwload;


		public Dictionary<string, IParameterItem[]> TotalParameter
		{
			get { return this.totalParameter; }
		}

		public IParameterGroup[] Groups
		{
			// Returns a new array on every call, so callers cannot change the internal list. It
			// returns null after Dispose has set groups to null.
			get { IParameterGroup[] groups = this.groups?.ToArray(); return groups; }
		}

		public Dictionary<string, ParameterCustomerGroup> CustomerParameterGroup
		{
			get { return this.customerParameterGroup; }
		}

		public SelectedParameterGroup SelectedParameterGroup
		{
			get { return this.selectedParameterGroup; }
		}

		public override UploadItem UploadItem
		{
			get { return this.uploadItem; }
		}

		public override DownloadItem DownloadItem
		{
			get { return this.downloadItem; }
		}

		public bool IsCommSettingDownloadActivated
		{
			get { return this.isCommSettingDownloadActivated; }
		}

		public List<QuamevikParameterGroup> CommunicationSettingParamGroupList
		{
			get { return this.communicationSettingParamGroupList; }
		}

		public void OnMainUpload(){}

		public void OnMainDownload(){}

		/// <summary>
		/// Raised by OnParameterValuesChanged with the changed parameter as sender and null event
		/// args.
		/// </summary>
		public event EventHandler OnParameterDataChanged;

		public const string FILE_EXTENSION = "par";

		public const string CUSTOMERPARAMETERLIST = "Customer Parameter List";

		public const string SELECTEDLIST = "Selected List";

		private bool enableHiddenParameter = false;

		private SelectedParameterGroup selectedParameterGroup;

		private Obledex.IO.Csv csv = null;

		private bool isUpdateContinuouslyCommandExecute;

		/// <summary>
		/// Construction order matters. Register data must exist before ParserDdfXml builds the
		/// groups, and the groups must exist before the loop below can subscribe to their
		/// parameters. The description is cast with "as" to DeviceDescription, so any other
		/// description type leaves null and the property access throws.
		/// </summary>
		public QuamevikParameterSetting(IQuamevikParameterSettingResource deviceInfor)
			:base(deviceInfor)
		{
			DateTime dtStart = DateTime.Now;
			UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;

			QuamevikResource = deviceInfor;
			this.ProductFunction = (QuamevikResource.DeviceDescription as Product.DDF.DeviceDescription).Product.ProductFunction;
			this.ProductType = (QuamevikResource.DeviceDescription as Product.DDF.DeviceDescription).Product.ProdType;
			// The backing field already starts false, and the setter raises events only when the
			// value changes, so this assignment raises no list events.
			this.EnableHiddenParameter = false;
			ErrorListManager = UIFrameworkManager.ErrorListManager;

			this.csv = new Obledex.IO.Csv();

			this.registerList = QuamevikResource.GetDeviceRegisterData();

			ParserDdfXml();

			// The foreach uses an explicit cast, so every entry in totalParameter must be a
			// QuamevikParameter or the constructor throws InvalidCastException. Parameters with
			// association items get their association rules applied once here, so hide and enable
			// states match their initial values.
			foreach (var outKeyValueParameter in this.totalParameter)
			{
				foreach (QuamevikParameter quamevikParameter in this.totalParameter[outKeyValueParameter.Key])
				{
					quamevikParameter.OnParameterValuesChanged += OnParameterValuesChanged;

					if (quamevikParameter.AssociationItemsList != null && quamevikParameter.AssociationItemsList.Count > 0)
					{
						quamevikParameter.OnAssociateParametersChanged += OnAssociateParametersChanged;
						DoUpdateParameterSettingByAssocitionItem(quamevikParameter);
					}
				}
			}

			// The log message names the product type when one is known and falls back to the
			// product function name otherwise.
			TimeSpan tsSConsuming = DateTime.Now - dtStart;
			if (this.ProductType != null)
			{
				LogService.Info("The QuamevikParameterSetting of device [" + this.ProductType + "] Loading Time Consuming is: " + tsSConsuming.ToString() + " sec.");
			}
			else
			{
				LogService.Info("The QuamevikParameterSetting[" + this.ProductFunction.ToString() + "] Loading Time Consuming is: " + tsSConsuming.ToString() + " sec.");
			}
		}

		/// <summary>
		/// The finalizer calls Dispose. Every step there null-checks its field and then nulls it,
		/// so a run after CleanBeforeRemoveToolNode finds nothing left to release.
		/// </summary>
		~QuamevikParameterSetting()
		{
			Dispose();
		}

		public override void CleanBeforeRemoveToolNode()
		{
			Dispose();
		}

		/// <summary>
		/// Releases in this order: the editor panel, the selected and customer groups, the
		/// parameter groups, and then each parameter's association and settings-popup
		/// subscriptions. After this, totalParameter and groups are null, so the lookup helpers no
		/// longer work.
		/// </summary>
		public virtual void Dispose()
		{
			if (UIFrameworkManager.LanguageManager != null)
			{
				UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManager_LanguageChanged;
			}

			if (this.parameterSettingView != null)
			{
				// The editor is closed through its document-panel view model, which removes it
				// from the layout before it is disposed.
				DocumentPanelViewModel documentPanelViewModel = this.parameterSettingView.DataContext as DocumentPanelViewModel;
				if (documentPanelViewModel != null)
				{
					documentPanelViewModel.Close();
					documentPanelViewModel.Dispose();
					documentPanelViewModel = null;
				}
				this.parameterSettingView = null;
			}

			if (this.selectedParameterGroup != null)
			{
				this.selectedParameterGroup.Dispose();
				this.selectedParameterGroup = null;
			}

			if (this.customerParameterGroup != null)
			{
				foreach (var outKeyValueCustomerParam in this.customerParameterGroup)
				{
					if (outKeyValueCustomerParam.Value != null)
					{
						outKeyValueCustomerParam.Value.Dispose();
					}
				}
				this.customerParameterGroup = null;
			}

			if (this.groups != null)
			{
				foreach (QuamevikParameterGroup quamevikParameter in this.groups)
				{
					if (quamevikParameter != null)
					{
						quamevikParameter.Dispose();
					}
				}
				this.groups = null;
			}

			if (this.totalParameter != null)
			{
				foreach (var outKeyValueParameter in this.totalParameter)
				{
					if (outKeyValueParameter.Value != null)
					{
						foreach (var param in outKeyValueParameter.Value)
						{
							QuamevikParameter quamevikParameter = param as QuamevikParameter;

							if (quamevikParameter != null)
							{
								//unbind association event message
								quamevikParameter.OnAssociateParametersChanged -= OnAssociateParametersChanged;
								quamevikParameter.ShowSettingTriggered -= ShowParameterSettingView;

								quamevikParameter.Dispose();
							}
						}
					}
				}
				this.totalParameter = null;
			}

			this.uploadItemList = null;
			this.downloadItemList = null;
			this.uploadParameterList = null;
			this.downloadParameterList = null;
			this.firstLevelGroupUploadParam = null;
			this.firstLevelGroupDownloadParam = null;
			this.registerList = null;
			this.csv = null;

			// Assigning null to an event field from inside the class drops every subscriber at
			// once.
			this.CustomerGroupCollectionChanged = null;
			this.GroupListChanged = null;
			this.ParametersListChanged = null;
			this.DeviceMonitorStatusChanged = null;

			this.OnParameterDataChanged = null;
			this.OnFinishCPUParameterRecover = null;
		}

		public void ShowCompareItemSelectedView()
		{
			ParametersUnitLib.ShowCompareItemSelectedView(this.QuamevikResource.DeviceName);
		}

		/// <summary>
		/// Built only once. Later calls return the cached tree, so firstLevelGroupUploadParam keeps
		/// the pairing from the first build. For example, keys "A\B" and "A\C" produce one child
		/// item "A" that collects the parameters of both groups.
		/// </summary>
		private UploadItem GetUploadItem()
		{
			if (this.uploadItem == null && this.totalParameter != null)
			{
				this.uploadItem = new UploadItem(UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"), string.Empty);
				uploadItem.RetainDisabled = true;

				List<string> groupList = new List<string>();
				List<string> groupNameList = new List<string>();

				this.firstLevelGroupUploadParam.Clear();

				foreach (var parameterItem in this.totalParameter)
				{
					// Hidden groups get no upload item. GetGroupbyNamePath must resolve every key,
					// otherwise reading IsHiddenParameterGroup throws.
					if ((this.GetGroupbyNamePath(parameterItem.Key) as QuamevikParameterGroup).IsHiddenParameterGroup) continue;

					UploadItem groupUploadItem = null;
					// The item name is the first segment of the backslash-separated group path.
					string[] groupString = parameterItem.Key.Split('\\');
					groupUploadItem = new UploadItem(groupString[0], groupString[0]);
					groupUploadItem.RetainDisabled = true;
					// Only the first key under a given top-level name creates an item. Later keys
					// with the same first segment are skipped, because the query below has already
					// gathered their parameters.
					if (!groupNameList.Contains(groupUploadItem.Name))
					{
						groupUploadItem.ParentNode = this.uploadItem;
						uploadItem.SetChildItem(groupUploadItem);
						groupUploadItem.SetStatus(UploadStatus.None);
						groupNameList.Add(groupUploadItem.Name);

						var groupParamList =
						from paramList in this.totalParameter
						where paramList.Key.Contains(groupUploadItem.Name)
						select new List<IParameterItem>(paramList.Value);

						List<IParameterItem> totalGroupParamList = new List<IParameterItem>();
						foreach (var groupParam in groupParamList)
						{
							foreach (var param in groupParam)
							{
								totalGroupParamList.Add(param);
							}
						}
						// A fresh list is stored, so later changes to totalGroupParamList cannot
						// alter the pairing.
						this.firstLevelGroupUploadParam.Add(new KeyValuePair<UploadItem, List<IParameterItem>>(groupUploadItem, new List<IParameterItem>(totalGroupParamList)));
					}
				}
			}

			return this.uploadItem;
		}

		/// <summary>
		/// Same lazy, build-once pattern as GetUploadItem. Two differences: groups with ids
		/// Group-1, Group-2 and Group-3 are diverted into communicationSettingParamGroupList
		/// instead of becoming items, and a group joins an item only when its key's first segment
		/// equals the item name.
		/// </summary>
		private DownloadItem GetDownloadItem()
		{
			if (this.downloadItem == null && this.totalParameter != null)
			{
				this.downloadItem = new DownloadItem(UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"), string.Empty);
				this.downloadItem.RetainDisabled = true;

				List<string> groupList = new List<string>();
				List<string> groupNameList = new List<string>();

				this.firstLevelGroupDownloadParam.Clear();

				foreach (var parameterItem in this.totalParameter)
				{
					QuamevikParameterGroup quamevikParamGroup = this.GetGroupbyNamePath(parameterItem.Key) as QuamevikParameterGroup;
					if (quamevikParamGroup.IsHiddenParameterGroup) continue;

					string groupIdPrefix = "Group-";
					if (quamevikParamGroup.Id == groupIdPrefix + "1" || quamevikParamGroup.Id == groupIdPrefix + "2" || quamevikParamGroup.Id == groupIdPrefix + "3")
					{
						if (this.communicationSettingParamGroupList == null)
						{
							this.communicationSettingParamGroupList = new List<QuamevikParameterGroup>();
						}
						this.communicationSettingParamGroupList.Add(quamevikParamGroup);
						// The continue keeps these groups out of the download tree entirely.
						continue;
					}

					DownloadItem groupDownloadItem = null;
					string[] groupString = parameterItem.Key.Split('\\');
					groupDownloadItem = new DownloadItem(groupString[0], groupString[0]);
					groupDownloadItem.RetainDisabled = true;
					if (!groupNameList.Contains(groupDownloadItem.Name))
					{
						groupDownloadItem.ParentNode = downloadItem;
						downloadItem.SetChildItem(groupDownloadItem);
						// New group items start with no check status, no after-download device
						// state and no download status.
						groupDownloadItem.CheckStatus = CheckStatus.None;
						groupDownloadItem.DeviceStatusAfterDownload = DeviceStatusAfterDownload.None;
						groupDownloadItem.SetStatus(DownloadStatus.None);
						groupNameList.Add(groupDownloadItem.Name);
						var groupParamList =
						from paramList in this.totalParameter
						where paramList.Key.Split('\\')[0] == groupDownloadItem.Name
						select new List<IParameterItem>(paramList.Value);

						List<IParameterItem> totalGroupParamList = new List<IParameterItem>();
						foreach (var groupParam in groupParamList)
						{
							foreach (var param in groupParam)
							{
								totalGroupParamList.Add(param);
							}
						}
						this.firstLevelGroupDownloadParam.Add(new KeyValuePair<DownloadItem, List<IParameterItem>>(groupDownloadItem, new List<IParameterItem>(totalGroupParamList)));
					}
				}
			}

			return this.downloadItem;
		}

		/// <summary>
		/// Recursively resets an item and all of its descendants: empty description, no progress,
		/// no result, no check status, and upload status None. A null item is ignored.
		/// </summary>
		public void RefreshUploadItem(UploadItem uploadItem)
		{
			if (uploadItem != null)
			{
				uploadItem.Description = string.Empty;
				uploadItem.ProgressStatus = ProgressStatus.None;
				uploadItem.ResultStatus = ResultStatus.None;
				uploadItem.CheckStatus = CheckStatus.None;
				uploadItem.SetStatus(UploadStatus.None);

				if (uploadItem.ChildItemCount > 0)
				{
					foreach (var child in uploadItem.ChildItems)
					{
						RefreshUploadItem(child);
					}
				}
			}
		}

		/// <summary>
		/// Download counterpart of RefreshUploadItem. It also clears DeviceStatusAfterDownload on
		/// every node.
		/// </summary>
		public void RefreshDownloadItem(DownloadItem downloadItem)
		{
			if (downloadItem != null)
			{
				downloadItem.Description = string.Empty;
				downloadItem.ProgressStatus = ProgressStatus.None;
				downloadItem.ResultStatus = ResultStatus.None;
				downloadItem.CheckStatus = CheckStatus.None;
				downloadItem.DeviceStatusAfterDownload = DeviceStatusAfterDownload.None;
				downloadItem.SetStatus(DownloadStatus.None);

				if (downloadItem.ChildItemCount > 0)
				{
					foreach (var child in downloadItem.ChildItems)
					{
						RefreshDownloadItem(child);
					}
				}
			}
		}

		/// <summary>
		/// Passes the resource rather than a bool, so UploadFromDevice sets the label-difference
		/// answer to null and the user is asked.
		/// </summary>
		public override void StartUploadFromDevice(object information)
		{
			UploadFromDevice(QuamevikResource);
		}

		/// <summary>
		/// A bool argument presets the label-difference answer, and anything else clears it.
		/// Nothing happens until GetUploadItem has built the tree. Each selected first-level item
		/// is marked Uploading, and its parameters are queued in uploadParameterList.
		/// </summary>
		public override void UploadFromDevice(object information)
		{
			if (information is bool)
			{
				this.LabelDifferentStillExecuteIsChecked = (bool?)information;
			}
			else
			{
				this.LabelDifferentStillExecuteIsChecked = null;
			}

			if (this.uploadItem != null)
			{
				// Progress, the cancel flag and both lists are reset, so nothing carries over from
				// an earlier run.
				this.uploadItemProgress = 0;
				this.isCancelCommunicate = false;
				this.uploadItemList.Clear();
				this.uploadParameterList.Clear();

				for (int uploadItemCount = 0; uploadItemCount < this.uploadItem.ChildItemCount; uploadItemCount++)
				{
					UploadItem paramUploadItem = this.uploadItem.GetChildItem(uploadItemCount);

					if (paramUploadItem != null && paramUploadItem.IsSelected == true)
					{
						// GUI増加：Upload中メッセージ
						Application.Current.Dispatcher.Invoke(() =>
						{
							paramUploadItem.ProgressStatus = ProgressStatus.None;
							paramUploadItem.ResultStatus = ResultStatus.None;
							paramUploadItem.SetStatus(UploadStatus.Uploading);
						});

						this.uploadItemList.Add(paramUploadItem);

						// Find returns a default pair with a null Value when no item matches,
						// which is why the list is checked for null.
						var groupData = this.firstLevelGroupUploadParam.Find(x => x.Key.Name == paramUploadItem.Name);

						var paramList = groupData.Value;

						if (paramList != null)
						{
							foreach (QuamevikParameter param in paramList)
							{
								// Before a bit-field parent is queued, its children's bits are
								// packed into its byte value.
								if ((param.FieldType == FieldType.Bit))
								{
									SetAllBitParamToParentParamData(param, this);
								}
								this.uploadParameterList.Add(param as IParameterItem);

							}
						}
					}
				}

				// OnLabelNameDiffEvent sets isCancelCommunicate when the user declines. In that
				// case every collected item is marked completed-but-failed, and the root shows the
				// label-difference text.
				if (this.isCancelCommunicate == true)
				{
					// GUI増加：Info - 操作が取り消されました。
					foreach (var paramUploadItem in this.uploadItemList)
					{
						Application.Current.Dispatcher.Invoke(() =>
						{
							paramUploadItem.ProgressStatus = ProgressStatus.Completed;
							paramUploadItem.ResultStatus = ResultStatus.Failure;
							paramUploadItem.SetStatus(UploadStatus.Failure);
						});
					}
					this.uploadItem.SetStatus(UploadStatus.Failure);
					this.uploadItem.Description = UIFrameworkManager.LanguageManager.GetString("HWC_PLC_LABEL_DIFFERENT");
				}
				else
				{
					// The queued parameters are turned into the address and type list used for the
					// transfer.
					this.uploadItem.SetStatus(UploadStatus.Uploading);
					CommProcessMgr.ParameterDataInfo cpuParameterDataInfo;
					SetCPUUploadParameterDataInfo(out cpuParameterDataInfo);
				}
			}
		}

		public override void StartDownloadToDevice(object information)
		{
			// Passes the resource rather than a bool, so the label-difference answer becomes null
			// and the user is asked.
			DownloadToDevice(this.QuamevikResource);
		}

		/// <summary>
		/// Mirrors UploadFromDevice for download. Only selected first-level items are queued; the
		/// communication-setting groups are never among them because GetDownloadItem left them out
		/// of the tree.
		/// </summary>
		public override void DownloadToDevice(object information)
		{
			if (information is bool)
			{
				this.LabelDifferentStillExecuteIsChecked = (bool?)information;
			}
			else
			{
				this.LabelDifferentStillExecuteIsChecked = null;
			}

			if (this.downloadItem != null)
			{
				this.downloadItemProgress = 0;
				this.isCancelCommunicate = false;
				this.downloadItemList.Clear();
				this.downloadParameterList.Clear();

				for (int downloadItemCount = 0; downloadItemCount < this.downloadItem.ChildItemCount; downloadItemCount++)
				{
					DownloadItem paramDownloadItem = this.downloadItem.GetChildItem(downloadItemCount);

					if (paramDownloadItem != null && paramDownloadItem.IsSelected == true)
					{
						// GUI増加：Download中メッセージ
						Application.Current.Dispatcher.Invoke(() =>
						{
							paramDownloadItem.ProgressStatus = ProgressStatus.None;
							paramDownloadItem.ResultStatus = ResultStatus.None;
							paramDownloadItem.SetStatus(DownloadStatus.Downloading);
						});

						this.downloadItemList.Add(paramDownloadItem);

						var groupData = this.firstLevelGroupDownloadParam.Find(x => x.Key.Name == paramDownloadItem.Name);

						var paramList = groupData.Value;

						if (paramList != null)
						{
							foreach (QuamevikParameter param in paramList)
							{
								if ((param.FieldType == FieldType.Bit))
								{
									SetAllBitParamToParentParamData(param, this);
								}
								this.downloadParameterList.Add(param as IParameterItem);

							}
						}
					}
				}

				if (this.isCancelCommunicate == true)
				{
					// GUI増加：Info - 操作が取り消されました。
					foreach (var paramDownloadItem in this.downloadItemList)
					{
						Application.Current.Dispatcher.Invoke(() =>
						{
							paramDownloadItem.ProgressStatus = ProgressStatus.Completed;
							paramDownloadItem.ResultStatus = ResultStatus.Failure;
							paramDownloadItem.SetStatus(DownloadStatus.Failure);
						});
					}
					this.downloadItem.SetStatus(DownloadStatus.Failure);
					this.downloadItem.Description = UIFrameworkManager.LanguageManager.GetString("HWC_PLC_LABEL_DIFFERENT");
				}
				else
				{
					// Unlike the upload path, the root's Downloading status is also set on the UI
					// thread.
					Application.Current.Dispatcher.Invoke(() =>
					{
						this.downloadItem.SetStatus(DownloadStatus.Downloading);
					});

					CommProcessMgr.ParameterDataInfo cpuParameterDataInfo;
					SetCPUDownloadParameterDataInfo(out cpuParameterDataInfo);

					// The flag is cleared once a regular download has been prepared, so later code
					// can tell the two kinds of download apart.
					this.isCommSettingDownloadActivated = false;
				}
			}
		}

		/// <summary>
		/// Only runs when the last transfer was not cancelled. SpinUntil with a condition that is
		/// always false simply blocks the calling thread for about 1000 ms. If the
		/// communication-setting groups are known, their parameters replace downloadParameterList
		/// and are prepared for transfer; otherwise this call only collects those groups for a
		/// later call.
		/// </summary>
		public void SpecifyDownloadToDevice_CommunicationSetting()
		{
			if (this.isCancelCommunicate == false)
			{
				this.isCommSettingDownloadActivated = true;
				SpinWait.SpinUntil(() => { return false; }, 1000);
				if (this.CommunicationSettingParamGroupList != null)
				{
					LogService.Info("[" + this.DeviceName + "] - QuamevikParameterSetting.SpecifyDownloadToDevice_CommunicationSetting(): Started");

					// Clearing the list first means the rollback in
					// OnFinishDownloadEvent_CommunicationSetting touches only these parameters.
					this.downloadParameterList.Clear();


					foreach (QuamevikParameterGroup paramGroup in this.CommunicationSettingParamGroupList)
					{
						foreach (QuamevikParameter quamevikParameter in paramGroup.Parameters)
						{
							if (quamevikParameter != null)
							{
								this.downloadParameterList.Add(quamevikParameter as IParameterItem);
							}
						}
					}

					CommProcessMgr.ParameterDataInfo cpuParameterDataInfo;
					SetCPUDownloadParameterDataInfo(out cpuParameterDataInfo);
				}
				else
				{
					// This branch fills communicationSettingParamGroupList from totalParameter but
					// prepares no transfer on this call.
					if (totalParameter != null)
					{
						foreach (var parameterItem in this.totalParameter)
						{
							QuamevikParameterGroup quamevikParamGroup = this.GetGroupbyNamePath(parameterItem.Key) as QuamevikParameterGroup;
							string groupIdPrefix = "Group-";
							if (quamevikParamGroup.Id == groupIdPrefix + "1" || quamevikParamGroup.Id == groupIdPrefix + "2" || quamevikParamGroup.Id == groupIdPrefix + "3")
							{
								if (this.communicationSettingParamGroupList == null)
								{
									this.communicationSettingParamGroupList = new List<QuamevikParameterGroup>();
								}
								this.communicationSettingParamGroupList.Add(quamevikParamGroup);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Prefers Param-0 when it sits at address 1024. Otherwise it uses whichever parameter is
		/// mapped to address 1024. It returns an empty string when neither exists.
		/// </summary>
		private string GetCurrentDeviceLabelName()
		{
			string curLabelName = "";
			QuamevikParameter labelParam = GetParameterById("Param-0", false) as QuamevikParameter;

			if (labelParam != null && labelParam.Address == 1024)
			{
				curLabelName = labelParam.BufferValueText;
			}
			else
			{
				labelParam = this.GetParameterByAddress(1024) as QuamevikParameter;
				if (labelParam != null)
				{
					curLabelName = labelParam.BufferValueText;
				}
			}
			return curLabelName;
		}

		/// <summary>
		/// Children are found by id "&lt;parent&gt;.0", "&lt;parent&gt;.1" and so on, until one is
		/// missing. Each child's low Size bits are copied in order into the parent. For example,
		/// child .0 with Size 3 fills parent bits 0–2, and child .1 with Size 5 fills bits 3–7.
		/// BitArray numbers bits from the least significant bit of byte 0. The sum of child sizes
		/// must not exceed the parent's bit count, or the indexer throws.
		/// </summary>
		private void SetAllBitParamToParentParamData(QuamevikParameter parentQuamevikParameter, IQuamevikParameterSetting parameterSetting)
		{
			QuamevikParameterSetting quamevikParameterSetting = parameterSetting as QuamevikParameterSetting;
			int subIndex = 0;
			int totalBitSize = 0;
			QuamevikParameter subParam = quamevikParameterSetting.GetParameterById(parentQuamevikParameter.Id + "." + subIndex.ToString(), false) as QuamevikParameter;

			while (subParam != null)
			{
				// The parent's bits are rebuilt from its current bytes on each pass, and the
				// result is written back each time, so earlier children's bits are kept.
				BitArray parentParamBitValue = new BitArray(parentQuamevikParameter.ByteArrayValue);
				BitArray subParamBitValue = new BitArray(subParam.ByteArrayValue);

				// 取得子Parameter所有Bit，設定至Parent Bit
				for (int bitIdx = 0; bitIdx < subParam.Size; bitIdx++)
				{
					parentParamBitValue[bitIdx + totalBitSize] = subParamBitValue[bitIdx];
				}

				byte[] paramValue = new byte[parentQuamevikParameter.ByteArrayValue.Length];

				parentParamBitValue.CopyTo(paramValue, 0);
				parentQuamevikParameter.ByteArrayValue = paramValue;

				totalBitSize += subParam.Size;

				subIndex += 1;
				subParam = quamevikParameterSetting.GetParameterById(parentQuamevikParameter.Id + "." + subIndex.ToString(), false) as QuamevikParameter;
			}
		}

		/// <summary>
		/// Inverse of SetAllBitParamToParentParamData. Consecutive runs of the parent's bits are
		/// copied into the children "&lt;parent&gt;.0", "&lt;parent&gt;.1" and so on, each run as
		/// long as that child's Size.
		/// </summary>
		private void GetAllUploadBitParamFromParentParamData(QuamevikParameter parentQuamevikParameter)
		{
			int subIndex = 0;
			int totalBitSize = 0;
			QuamevikParameter subParam = GetParameterById(parentQuamevikParameter.Id + "." + subIndex.ToString(), false) as QuamevikParameter;
			while (subParam != null)
			{
				BitArray parentParamBitValue = new BitArray(parentQuamevikParameter.ByteArrayValue);
				BitArray subParamBitValue = new BitArray(subParam.ByteArrayValue);

				// 取得Parent Bit，設定至子Parameter所有Bit
				for (int bitIdx = 0; bitIdx < subParam.Size; bitIdx++)
				{
					subParamBitValue[bitIdx] = parentParamBitValue[bitIdx + totalBitSize];
				}

				byte[] paramValue = new byte[subParam.ByteArrayValue.Length];

				subParamBitValue.CopyTo(paramValue, 0);
				subParam.ByteArrayValue = paramValue;

				totalBitSize += subParam.Size;

				subIndex += 1;
				subParam = this.GetParameterById(parentQuamevikParameter.Id + "." + subIndex.ToString(), false) as QuamevikParameter;
			}
		}

		/// <summary>
		/// Bit children are replaced by their parent, because the transfer is by parent address.
		/// Each parameter's first-level item is marked Running the first time one of its parameters
		/// is seen. The address is then registered with a value type chosen by ParameterType.
		/// Strings also carry their Size, and types not listed in the switch are not registered.
		/// The address is cast to ushort, so it must fit in 0–65535.
		/// </summary>
		private void SetCPUUploadParameterDataInfo(out CommProcessMgr.ParameterDataInfo outParameterDataInfo)
		{
			CommProcessMgr.ParameterDataInfo cpuParameterDataInfo = new CommProcessMgr.ParameterDataInfo();

			foreach (QuamevikParameter param in this.uploadParameterList)
			{
				QuamevikParameter quamevikParameter = param;
				if (quamevikParameter.Id.Contains('.'))
				{
					string[] bitID = quamevikParameter.Id.Split('.');
					quamevikParameter = this.GetParameterById(bitID[0], false) as QuamevikParameter;
				}

				// The owning item is found by list membership of the (parent) parameter. A
				// parameter that belongs to no item would leave Key null here.
				var groupDatas = this.firstLevelGroupUploadParam.Find(x => x.Value.Contains(quamevikParameter as IParameterItem));

				var paramUploadItem = groupDatas.Key;

				// UploadFromDevice reset every selected item to None, so this check sets Running
				// once per item, not once per parameter.
				if ((int)paramUploadItem.ProgressStatus == (int)ProgressStatus.None)
				{
					Application.Current.Dispatcher.Invoke(() =>
					{
						paramUploadItem.ProgressStatus = ProgressStatus.Running;
						paramUploadItem.ResultStatus = ResultStatus.None;
					});
				}

				switch (quamevikParameter.ParameterType)
				{
					case Product.DescriptionFile.ParameterType.String:
						cpuParameterDataInfo.Add((ushort)quamevikParameter.Address, typeof(string), quamevikParameter.Size);
						break;
					case Product.DescriptionFile.ParameterType.Int16:
						cpuParameterDataInfo.Add<Int16>((ushort)quamevikParameter.Address);
						break;
					case Product.DescriptionFile.ParameterType.UInt16:
						cpuParameterDataInfo.Add<UInt16>((ushort)quamevikParameter.Address);
						break;
					case Product.DescriptionFile.ParameterType.Int32:
						cpuParameterDataInfo.Add<Int32>((ushort)quamevikParameter.Address);
						break;
					case Product.DescriptionFile.ParameterType.UInt32:
						cpuParameterDataInfo.Add<UInt32>((ushort)quamevikParameter.Address);
						break;
					case Product.DescriptionFile.ParameterType.Float:
						cpuParameterDataInfo.Add<float>((ushort)quamevikParameter.Address);
						break;
					case Product.DescriptionFile.ParameterType.Double:
						cpuParameterDataInfo.Add<double>((ushort)quamevikParameter.Address);
						break;
				}
			}

			outParameterDataInfo = cpuParameterDataInfo;
		}

		/// <summary>
		/// Download counterpart of SetCPUUploadParameterDataInfo. Values are sent as raw bytes
		/// rather than as types, and the owning item is null-checked before its status is updated.
		/// </summary>
		private void SetCPUDownloadParameterDataInfo(out CommProcessMgr.ParameterDataInfo outParameterDataInfo)
		{
			CommProcessMgr.ParameterDataInfo cpuParameterDataInfo = new CommProcessMgr.ParameterDataInfo();

			foreach (QuamevikParameter param in this.downloadParameterList)
			{
				QuamevikParameter quamevikParameter = param;
				if (quamevikParameter.Id.Contains('.'))
				{
					string[] bitID = quamevikParameter.Id.Split('.');
					quamevikParameter = this.GetParameterById(bitID[0], false) as QuamevikParameter;
				}

				var groupDatas = this.firstLevelGroupDownloadParam.Find(x => x.Value.Contains(quamevikParameter as IParameterItem));

				if (groupDatas.Key != null)
				{
					var paramDownloadItem = groupDatas.Key;

					if ((int)paramDownloadItem.ProgressStatus == (int)ProgressStatus.None)
					{
						Application.Current.Dispatcher.Invoke(() =>
						{
							paramDownloadItem.ProgressStatus = ProgressStatus.Running;
							paramDownloadItem.ResultStatus = ResultStatus.None;
						});
					}
				}

				if (quamevikParameter.FieldType != FieldType.Bit)
				{
					cpuParameterDataInfo.Add((ushort)quamevikParameter.Address, quamevikParameter.ByteArrayValue);
				}
				else
				{
					// Clone works on a copy, so the parameter's own byte array is not reversed. On
					// little-endian hosts the byte order is reversed so the packed bit value goes
					// out with its highest byte first.
					byte[] reverseData = quamevikParameter.ByteArrayValue.Clone() as byte[];
					if (BitConverter.IsLittleEndian)
					{
						Array.Reverse(reverseData);
					}
					cpuParameterDataInfo.Add((ushort)quamevikParameter.Address, reverseData);
				}

				// Records the displayed text before the transfer, so the finish handlers have a
				// last value to restore.
				quamevikParameter.LastValueText = quamevikParameter.ValueText;
			}

			outParameterDataInfo = cpuParameterDataInfo;

		}

		// 落差詢問
		private CommProcessMgr.UserAction OnLabelNameDiffEvent(CommProcessMgr.UserAction curAction)
		{
			CommProcessMgr.UserAction retAction = CommProcessMgr.UserAction.None;

			if (this.LabelDifferentStillExecuteIsChecked == true)
			{
				retAction = CommProcessMgr.UserAction.Execute;
			}
			else if (this.LabelDifferentStillExecuteIsChecked == false)
			{
				retAction = CommProcessMgr.UserAction.Cancel;
				this.isCancelCommunicate = true;
			}
			else
			{
				var msg = UIFrameworkManager.LanguageManager.GetString("HWC_PLC_LABEL_DIFFERENT") + "\n" +
						  UIFrameworkManager.LanguageManager.GetString("HWC_MSG_CONFIRM_EXECUTE") + "\n";
				var caption = UIFrameworkManager.LanguageManager.GetString("HWC_HWconfig") + ": ";

				// A No answer cancels; Yes, and any other result, executes.
				if (MessageBoxService.Show(
						msg,
						caption,
						string.Empty,
						MessageBoxButton.YesNo,
						MessageBoxImage.Asterisk) == MessageBoxResult.No)
				{
					retAction = CommProcessMgr.UserAction.Cancel;
					this.isCancelCommunicate = true;
				}
				else
				{
					retAction = CommProcessMgr.UserAction.Execute;
				}
			}
			return retAction;
		}

		/// <summary>
		/// The reported address is mapped to a parameter, and a bit child is replaced by its
		/// parent. The number after '-' in the id starts a run of "number" consecutive ids. For
		/// example, Param-40 with number 3 covers Param-40, Param-41 and Param-42. Convert.ToInt16
		/// throws OverflowException for ids above 32767.
		/// </summary>
		private void OnParameterUploadEvent(bool status, int address, int number)
		{
			QuamevikParameter singleParam = this.GetParameterByAddress(address) as QuamevikParameter;

			if (singleParam != null)
			{
				if (singleParam.Id.Contains('.'))
				{
					string[] bitID = singleParam.Id.Split('.');
					singleParam = this.GetParameterById(bitID[0], false) as QuamevikParameter;
				}

				Int16 paramId = Convert.ToInt16(singleParam.Id.Split('-')[1]);
				int endParamId = paramId + number;

				for (int i = paramId; i < (endParamId); i++)
				{
					singleParam = this.GetParameterById("Param-" + i.ToString(), false) as QuamevikParameter;

					var groupDatas = this.firstLevelGroupUploadParam.Find(x => x.Value.Contains(singleParam as IParameterItem));

					var paramUploadItem = groupDatas.Key;

					if (paramUploadItem != null)
					{
						if (status)
						{
							var groupParamList = groupDatas.Value;
							var lastParam = groupParamList.Last();
							// An item completes only when its last parameter is reported and it is
							// still Running, so each item adds progress once.
							if (singleParam == lastParam as QuamevikParameter && paramUploadItem.ProgressStatus == ProgressStatus.Running)
							{
								Application.Current.Dispatcher.Invoke(() =>
								{
									paramUploadItem.ProgressStatus = ProgressStatus.Completed;
									paramUploadItem.ResultStatus = ResultStatus.Success;
									paramUploadItem.SetStatus(UploadStatus.Success);
									// With three selected items, each adds about 33.33. The cast
									// to int shows 33, then 66, then 99 or 100.
									this.uploadItemProgress += ((1.0 / (uploadItemList.Count()) * 100));
									this.uploadItem.SetStatus((int)this.uploadItemProgress);
									// The threshold absorbs floating-point error: three additions
									// of 33.333… can come to just under 100. The root is then set
									// to 100 and Success.
									if (this.uploadItemProgress >= 99.995)
									{
										this.uploadItemProgress = 100;
										this.uploadItem.SetStatus(UploadStatus.Success);
									}
								});
							}
						}
						else
						{
							//IDEA-1840 CPU接收Upload伺服器的多筆資料時失敗，讓剩餘需Upload顯示為Fail
							if (paramUploadItem.ProgressStatus == ProgressStatus.Running)
							{
								Application.Current.Dispatcher.Invoke(() =>
								{
									paramUploadItem.ProgressStatus = ProgressStatus.Completed;
									paramUploadItem.ResultStatus = ResultStatus.Failure;
									paramUploadItem.SetStatus(UploadStatus.Failure);
									this.uploadItemProgress += ((1.0 / (uploadItemList.Count()) * 100));
									this.uploadItem.SetStatus((int)this.uploadItemProgress);
									if (this.uploadItemProgress >= 99.995)
									{
										this.uploadItemProgress = 100;
										this.uploadItem.SetStatus(UploadStatus.Failure);
									}
								});
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Same address-to-range mapping as OnParameterUploadEvent. On success, each parameter in
		/// the range commits its buffer: LastValue takes Value, and Value takes BufferValue. If the
		/// reported address was a bit child, the children of each parameter in the range commit
		/// too.
		/// </summary>
		private void OnParameterDownloadEvent(bool status, int address, int number)
		{
			bool isBit = false;
			QuamevikParameter singleParam = this.GetParameterByAddress(address) as QuamevikParameter;

			if (singleParam != null)
			{
				if (singleParam.Id.Contains('.'))
				{
					isBit = true;
					string[] bitID = singleParam.Id.Split('.');
					singleParam = this.GetParameterById(bitID[0], false) as QuamevikParameter;
				}

				string[] paramIdString = singleParam.Id.Split('-');
				Int16 startParamId = Convert.ToInt16(paramIdString[1]);
				int endParamId = startParamId + number;

				for (int i = startParamId; i < (endParamId); i++)
				{
					singleParam = this.GetParameterById("Param-" + i.ToString(), false) as QuamevikParameter;

					var groupDatas = this.firstLevelGroupDownloadParam.Find(x => x.Value.Contains(singleParam as IParameterItem));

					var paramDownloadItem = groupDatas.Key;

					if (paramDownloadItem != null)
					{
						if (status)
						{
							//CPU 回應Download成功後才將parameter記憶；
							singleParam = this.GetParameterById(paramIdString[0] + "-" + i.ToString(), false) as QuamevikParameter;
							// Assign lastvalue
							singleParam.LastValue = singleParam.Value;
							singleParam.LastValueText = singleParam.ValueText;
							// Assign value
							singleParam.Value = singleParam.BufferValue;
							// BeginInvoke queues the text update without waiting. Password fields
							// display one '*' per character of the buffered text, so a 6-character
							// password shows "******".
							Application.Current.Dispatcher.BeginInvoke(new Action(() =>
							{
								if (singleParam.Configure.IsFieldTypePassword)
								{
									string hidePwd = string.Empty;
									string pwd = singleParam.BufferValueText;
									foreach (var c in pwd)
									{
										hidePwd += "*";
									}
									singleParam.ValueText = hidePwd;
								}
								else
								{
									singleParam.ValueText = singleParam.BufferValueText;
								}
							}));

							// 有Bit的需要全部儲存
							if (isBit)
							{
								int subIndex = 0;
								QuamevikParameter subParam = this.GetParameterById(singleParam.Id + "." + subIndex.ToString(), false) as QuamevikParameter;
								while (subParam != null)
								{
									// Assign lastvalue
									subParam.LastValue = subParam.Value;
									subParam.LastValueText = subParam.ValueText;
									//Assign value
									subParam.Value = subParam.BufferValue;

									subIndex += 1;
									subParam = this.GetParameterById(singleParam.Id + "." + subIndex.ToString(), false) as QuamevikParameter;
								}
							}

							// As in the upload callback, the item completes only when its last
							// parameter succeeds, and each completion adds 100 divided by the
							// number of selected items to downloadItemProgress.
							var paramList = groupDatas.Value;

							var lastParam = paramList.Last();
							if (singleParam == lastParam as QuamevikParameter && paramDownloadItem.ProgressStatus == ProgressStatus.Running)
							{
								Application.Current.Dispatcher.Invoke(() =>
								{
									paramDownloadItem.ProgressStatus = ProgressStatus.Completed;
									paramDownloadItem.ResultStatus = ResultStatus.Success;
									paramDownloadItem.SetStatus(DownloadStatus.Success);
									this.downloadItemProgress += ((1.0 / (downloadItemList.Count()) * 100));
									this.downloadItem.SetStatus((int)this.downloadItemProgress);
									if (this.downloadItemProgress >= 99.995)
									{
										this.downloadItemProgress = 100;
										this.downloadItem.SetStatus(DownloadStatus.Success);
									}
								});
							}
						}
						else
						{
							//IDEA-1839 CPU接收Download伺服器的多筆資料時失敗，讓剩餘需Download顯示為Fail
							if (paramDownloadItem.ProgressStatus == ProgressStatus.Running)
							{
								Application.Current.Dispatcher.Invoke(() =>
								{
									paramDownloadItem.ProgressStatus = ProgressStatus.Completed;
									paramDownloadItem.ResultStatus = ResultStatus.Failure;
									paramDownloadItem.SetStatus(DownloadStatus.Failure);
									this.downloadItemProgress += ((1.0 / (downloadItemList.Count()) * 100));
									this.downloadItem.SetStatus((int)this.downloadItemProgress);
									if (this.downloadItemProgress >= 99.995)
									{
										this.downloadItemProgress = 100;
										this.downloadItem.SetStatus(DownloadStatus.Failure);
									}
								});
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Success callback for the communication-setting download. It uses the same id-range
		/// mapping but has no items, no progress tracking and no bit handling. Display text is
		/// copied from the buffer without masking.
		/// </summary>
		private void OnParameterDownloadEvent_CommunicationSetting(bool status, int address, int number)
		{
			QuamevikParameter singleParam = this.GetParameterByAddress(address) as QuamevikParameter;
			if (singleParam != null)
			{
				Int16 paramId = Convert.ToInt16(singleParam.Id.Split('-')[1]);
				int endParamId = paramId + number;

				for (int i = paramId; i < (endParamId); i++)
				{
					singleParam = this.GetParameterById("Param-" + i.ToString(), false) as QuamevikParameter;

					if (status)
					{
						// Assign lastvalue
						singleParam.LastValue = singleParam.Value;
						singleParam.LastValueText = singleParam.ValueText;
						// Assign value
						singleParam.Value = singleParam.BufferValue;
						Application.Current.Dispatcher.Invoke(() =>
						{
							singleParam.ValueText = singleParam.BufferValueText;
						});
					}
				}
			}
		}

		/// <summary>
		/// On success, every returned value is written into the parameter at its Modbus address,
		/// and both the displayed value and the buffer are set. Each parameter is handled inside
		/// its own try block, so a conversion error is reported to the error list and the loop
		/// moves on to the next address.
		/// </summary>
		private void OnFinishUploadEvent(List<CommProcessMgr.ParameterDataInfo.CPUParameter> paramList, CommProcessMgr.ResultStatus result)
		{
			if (result == CommProcessMgr.ResultStatus.Success)
			{
				foreach (var cpuParameter in paramList)
				{
					QuamevikParameter oriParam = this.GetParameterByAddress(cpuParameter.ModbusAddress) as QuamevikParameter;
					object transData = cpuParameter.GetValue();
					try
					{
						if (cpuParameter.ValueType.ToString() == "System.String")
						{
							// File-path fields take the converted value as is and skip the byte
							// decoding below.
							if (oriParam.FieldType == FieldType.ImportExportFilePath)
							{
								Application.Current.Dispatcher.Invoke(() =>
								{
									oriParam.ValueText = Convert.ToString(transData);
									oriParam.BufferValueText = Convert.ToString(transData);
								});

								continue;
							}
							byte[] raw = cpuParameter.RawData;
							// Raw bytes are decoded as UTF-8 and all NUL padding is removed.
							String strData = Encoding.UTF8.GetString(raw).Replace("\0", string.Empty);
							Application.Current.Dispatcher.Invoke(() =>
							{
								oriParam.ValueText = strData;
								oriParam.BufferValueText = strData;
							});

							// Password fields hold Base64 text. The decoded plain text stays in
							// the buffer, and the display shows one '*' per character. Text that
							// is not valid Base64 throws FormatException and lands in the catch.
							if (oriParam.Configure.IsFieldTypePassword)
							{
								byte[] orgCryptoPwd = Convert.FromBase64String(strData);
								string strPwd = string.Empty;
								if (orgCryptoPwd.Length > 0)
								{
									strPwd = Encoding.UTF8.GetString(orgCryptoPwd).Replace("\0", string.Empty);
								}
								string hiddenPwd = string.Empty;
								foreach (var c in strPwd)
								{
									hiddenPwd += "*";
								}

								Application.Current.Dispatcher.Invoke(() =>
								{
									oriParam.ValueText = hiddenPwd;
									oriParam.BufferValueText = strPwd;
								});
							}
						}
						else if (oriParam.Id.Contains('.'))
						{
							string[] bitID = oriParam.Id.Split('.');
							oriParam = this.GetParameterById(bitID[0], false) as QuamevikParameter;
							Application.Current.Dispatcher.Invoke(() =>
							{
								oriParam.Value = Convert.ToDouble(transData);
								oriParam.BufferValue = Convert.ToDouble(transData);
							});

							GetAllUploadBitParamFromParentParamData(oriParam);

							int subIndex = 0;
							QuamevikParameter bitParam = this.GetParameterById(oriParam.Id + "." + subIndex.ToString(), false) as QuamevikParameter;
							while (bitParam != null)
							{
								Application.Current.Dispatcher.Invoke(() =>
								{
									bitParam.Value = bitParam.BufferValue;
								});
								subIndex += 1;
								bitParam = this.GetParameterById(oriParam.Id + "." + subIndex.ToString(), false) as QuamevikParameter;
							}
						}
						// Unsigned long (UINT32)格式選用雙字swap (總表格式: 高低字組交換) => IP Address除外, Unsigned long (UINT32)
						else if (oriParam.ParameterType == Product.DescriptionFile.ParameterType.UInt32 && !oriParam.Configure.IsFieldTypeIPAddress && !oriParam.Configure.IsFieldTypeRegisterComboBox && !oriParam.Configure.IsFieldTypeRegisterStateComboBox ||
								oriParam.ParameterType == Product.DescriptionFile.ParameterType.Int32)
						{
							// Bytes are swapped within each 2-byte word. For example, raw 00 01 00
							// 02 becomes 01 00 02 00. Read as little-endian, that is 0x00020001 =
							// 131073, so the first word ends up as the low half of the value.
							byte[] raw = cpuParameter.RawData;
							byte[] highByte = raw.Skip(0).Take(2).ToArray();
							byte[] lowByte = raw.Skip(2).Take(2).ToArray();
							Array.Reverse(highByte);
							Array.Reverse(lowByte);

							Array.Copy(highByte, 0, raw, 0, 2);
							Array.Copy(lowByte, 0, raw, 2, 2);

							double transValue = 0;
							if (oriParam.ParameterType == Product.DescriptionFile.ParameterType.UInt32)
							{
								transValue = System.BitConverter.ToUInt32(raw, 0);
							}
							else
							{
								transValue = System.BitConverter.ToInt32(raw, 0);
							}

							Application.Current.Dispatcher.Invoke(() =>
							{
								oriParam.Value = transValue;
								oriParam.BufferValue = transValue;
							});
						}
						else
						{
							Application.Current.Dispatcher.Invoke(() =>
							{
								oriParam.Value = Convert.ToDouble(transData);
								oriParam.BufferValue = Convert.ToDouble(transData);
							});
						}
					}
					catch (Exception e)
					{
						//IDEA - 252 【Smart Studio】數值轉換有誤，改成能夠被捕捉到，並提示此處為有問題的代碼區段
						this.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, e.Message, this.GetType().Name));
						this.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, "The RawData from ModbusAddress " +
							cpuParameter.ModbusAddress + " caused converting error, please check the Parameter Type and Size of source DDF data.", this.GetType().Name));

						UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
					}
				}
			}
			else
			{
				// On failure, every selected item that has not completed is marked failed, and the
				// root shows Failure.
				foreach (var param in this.uploadItemList)
				{
					//IDEA-1840 CPU接收Upload伺服器的多筆資料時失敗，讓剩餘需Upload顯示為Fail
					if (param.ProgressStatus != ProgressStatus.Completed)
					{
						Application.Current.Dispatcher.Invoke(() =>
						{
							param.ProgressStatus = ProgressStatus.Completed;
							param.ResultStatus = ResultStatus.Failure;
							param.SetStatus(UploadStatus.Failure);
						});
					}
				}

				this.uploadItem.SetStatus(UploadStatus.Failure);
			}

			//已經連上線的參數裝置，回呼Upload結果
			if (this.OnFinishCPUParameterRecover != null)
			{
				this.OnFinishCPUParameterRecover(result);
			}
		}

		/// <summary>
		/// On failure, the downloaded parameters go through the restore step below, every selected
		/// item is marked failed, and the root shows Failure. On success, the root shows Success
		/// and its description is cleared. The callback runs in both cases.
		/// </summary>
		private void OnFinishDownloadEvent(CommProcessMgr.ResultStatus result)
		{
			if (result != CommProcessMgr.ResultStatus.Success)
			{
				foreach (QuamevikParameter singleParam in this.downloadParameterList)
				{
					if (String.IsNullOrEmpty(singleParam.LastValueText))
					{
						singleParam.Value = singleParam.LastValue;
						Application.Current.Dispatcher.Invoke(() =>
						{
							singleParam.ValueText = singleParam.LastValueText;
						});
					}
				}

				foreach (var param in this.downloadItemList)
				{
					Application.Current.Dispatcher.Invoke(() =>
					{
						param.ProgressStatus = ProgressStatus.Completed;
						param.ResultStatus = ResultStatus.Failure;
						param.SetStatus(DownloadStatus.Failure);
					});
				}

				this.downloadItem.SetStatus(DownloadStatus.Failure);
			}
			else
			{
				this.downloadItem.SetStatus(DownloadStatus.Success);
				this.downloadItem.Description = string.Empty;
			}

			//已經連上線的參數裝置，回呼Download結果
			if (this.OnFinishCPUParameterDonwload != null)
			{
				this.OnFinishCPUParameterDonwload(result);
			}
		}

		/// <summary>
		/// Finish callback for the communication-setting download. It applies the same restore step
		/// on failure, sets no item statuses, and writes the closing log line that pairs with the
		/// "Started" entry.
		/// </summary>
		private void OnFinishDownloadEvent_CommunicationSetting(CommProcessMgr.ResultStatus result)
		{
			if (result != CommProcessMgr.ResultStatus.Success)
			{
				foreach (QuamevikParameter singleParam in this.downloadParameterList)
				{
					if (String.IsNullOrEmpty(singleParam.LastValueText))
					{
						singleParam.Value = singleParam.LastValue;
						Application.Current.Dispatcher.Invoke(() =>
						{
							singleParam.ValueText = singleParam.LastValueText;
						});
					}
				}
			}
			LogService.Info("[" + this.DeviceName + "] - QuamevikParameterSetting.SpecifyDownloadToDevice_CommunicationSetting(): Ended (result = " + result.ToString() + ")");
		}

		/// <summary>
		/// A language change re-labels groups and parameter configurations from the data for the
		/// new culture.
		/// </summary>
		private void LanguageManager_LanguageChanged(object sender, EventArgs e)
		{
			ReloadParserDdfXml();
		}

		private void OnParameterValuesChanged(object sender, EventArgs e)
		{

			if (this.OnParameterDataChanged != null)
			{
				this.OnParameterDataChanged(sender, null);
			}
		}

		private void OnAssociateParametersChanged(object sender, EventArgs e)
		{
			QuamevikParameter quamevikParameter = sender as QuamevikParameter;
			DoUpdateParameterSettingByAssocitionItem(quamevikParameter);
		}

		/// <summary>
		/// Read-only parameters are skipped. For ItemSelective fields, every target is first reset
		/// to its configured hidden state, so hides left by an earlier choice do not linger. Each
		/// association group's Hide and Enable rules are applied, then the targets' own rules run
		/// one level deep (isSubItem stops further recursion), and then the source's rules are
		/// applied again so they take precedence over the targets'.
		/// </summary>
		private void DoUpdateParameterSettingByAssocitionItem(QuamevikParameter quamevikParameter, bool isSubItem = false)
		{
			if (quamevikParameter != null && !quamevikParameter.IsReadOnly)
			{
				if (quamevikParameter.AssociationItemsList != null && quamevikParameter.AssociationItemsList.Count > 0)
				{
					//先將所有隱藏參數還原為預設
					if (quamevikParameter.FieldType == FieldType.ItemSelective)
					{
						foreach (var associationGroup in quamevikParameter.AssociationItemsList)
						{
							foreach (var associationItem in associationGroup.AssociationItemsList)
							{
								//IDEA-2005 【Smart Studio】PP02_DIA46 Parameter【252】[Input 01 Configure] 重複點選下拉式選單兩組關聯項，【428】沒有隱藏
								QuamevikParameter quamevikParam = this.GetParameterById(associationItem.DstParamNo, true) as QuamevikParameter;
								if(quamevikParam != null)
								{
									quamevikParam.IsHiddenParameter = quamevikParam.Configure.IsHiddenParameter;
								}
							}
						}
					}

					foreach (var associationGroup in quamevikParameter.AssociationItemsList)
					{
						if (associationGroup.Control == AssociationControl.Hide || associationGroup.Control == AssociationControl.Enable)
						{
							ParametersUnitLib.UpdateParameterSettingByAssocitionItem(associationGroup, quamevikParameter, this);
						}

						if (!isSubItem)
						{
							foreach (var associationItem in associationGroup.AssociationItemsList)
							{
								QuamevikParameter quamevikParam = this.GetParameterById(associationItem.DstParamNo, true) as QuamevikParameter;
								DoUpdateParameterSettingByAssocitionItem(quamevikParam, true);
							}
						}

						if (associationGroup.Control == AssociationControl.Hide || associationGroup.Control == AssociationControl.Enable
							|| associationGroup.Control == AssociationControl.None)
						{
							ParametersUnitLib.UpdateParameterSettingByAssocitionItem(associationGroup, quamevikParameter, this);
						}
					}
				}
			}
		}

		public override void AppendTreeNode(ITreeNodeItem sourceNode)
		{
			this.sourceNode = sourceNode;
			this.sourceNode.DoubleClick = new Action(OnShowParameterSettingView);
		}

		/// <summary>
		/// The editor does not open while the device is online or when it has no parameters; an
		/// information entry is shown instead. Otherwise the cached view is reused: it is added as
		/// a document panel if the layout lacks it, and just activated if it is already there.
		/// </summary>
		protected void OnShowParameterSettingView()
		{
			if (this.QuamevikResource.IsOnLine)
			{
				ErrorListManager.AddItem(
					ErrorListType.Main,
					ErrorListItemType.Information,
					UIFrameworkManager.LanguageManager.GetString("HWC_MSG_NOT_OPEN_PARAMETER_IN_ON_LINE"),
					UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"),
					this.QuamevikResource.DeviceName,
					string.Empty
				);

				ErrorListManager.ShowLayout(ErrorListType.Main);
			}
			else if (this.totalParameter.Count() == 0)
			{
				ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Information, UIFrameworkManager.LanguageManager.GetString("CMS_PAR_NOPARDEVICE") + " (" + this.DeviceName + ")", string.Empty));
				UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
			}
			else
			{
				if (this.parameterSettingView == null)
				{
					QuamevikParameterSettingView quamevikParamSettingView = new QuamevikParameterSettingView();
					QuamevikParameterSettingViewModel vm = new QuamevikParameterSettingViewModel(this, this.QuamevikResource, this.sourceNode);
					quamevikParamSettingView.DataContext = vm;
					
					this.parameterSettingView = quamevikParamSettingView;

					// Clearing the cache on close means the next open builds a new view and view
					// model.
					vm.Closed += (object sender, EventArgs e) =>
					{
						this.parameterSettingView = null;
					};
				}

				QuamevikParameterSettingViewModel quamevikParamViewModel = this.parameterSettingView.DataContext as QuamevikParameterSettingViewModel;

				if(UIFrameworkManager.LayoutManager.Layouts.Contains(quamevikParamViewModel) == false)
				{
					UIFrameworkManager.LayoutManager.AddDocumentPanel(this.parameterSettingView);
				}
				else
				{
					quamevikParamViewModel.IsActive = true;
				}
			}
		}

		/// <summary>
		/// Activates the open editor and then selects the Param-5 entry in it.
		/// </summary>
		private void OnClickJumpToParameter()
		{
			if (this.parameterSettingView != null)
			{
                SetViewModelActive();
                SetFocusOnParameter("Param-5");
            }
		}

		private void SetViewModelActive()
		{
            QuamevikParameterSettingViewModel vm = this.parameterSettingView.DataContext as QuamevikParameterSettingViewModel;
			if (vm != null)
			{
				vm.IsActive = true;
			}
		}

		/// <summary>
		/// Runs on a worker task. It waits about 50 ms, then on the UI thread searches each
		/// top-level group recursively for the target's group by name, and selects that group and
		/// then the parameter. If the parameter or its group is not found, nothing is selected.
		/// </summary>
		private void SetFocusOnParameter(string targetParamId)
		{
			Task.Factory.StartNew(() =>
			{
				SpinWait.SpinUntil(() => { return false; }, 50);
				Application.Current.Dispatcher.Invoke(() =>
				{
					QuamevikParameterSettingViewModel vm = this.parameterSettingView.DataContext as QuamevikParameterSettingViewModel;
					if (vm != null)
					{
						var paramViewModel = vm.ParameterViewModel;
						if (paramViewModel != null)
						{
							QuamevikParameter targetParam = GetParameterById(targetParamId, false) as QuamevikParameter;

							if (targetParam != null)
							{
								ParameterGroup targetGroup = null;
								foreach (ParameterGroup group in paramViewModel.ParameterGroups)
								{
									var tmpTargetGroup = group.GetChildItemByRecursive(targetParam.ParameterGroup.Name);
									if (tmpTargetGroup != null)
									{
										targetGroup = tmpTargetGroup;
										break;
									}
								}

								if (targetGroup != null)
								{
									paramViewModel.SetSelectedGroup(targetGroup);
									paramViewModel.SetSelectedParameterItem(targetParam, true);
								}
							}
						}
					}
				});
			});
		}

		/// <summary>
		/// Opens or activates the editor and returns it. The result is null when the device is
		/// online or has no parameters, because no view is then created.
		/// </summary>
		public override System.Windows.FrameworkElement GetView()
		{
			this.OnShowParameterSettingView();
			return this.parameterSettingView;
		}

		public void CloseQuamevikParameterSettingView()
		{
			if (this.parameterSettingView != null)
			{
				QuamevikParameterSettingViewModel vm = this.parameterSettingView.DataContext as QuamevikParameterSettingViewModel;
                vm?.Close();
            }
		}

		#region IParametersUnit

		/// <summary>
		/// Returns one group id per key in totalParameter. Hidden groups are included only while
		/// EnableHiddenParameter is true.
		/// </summary>
		public List<string> GetGroupIdList()
        {
			List<string> quamevikGroupIdList = new List<string>();
			if (this.TotalParameter != null)
			{
				foreach (var parameterItem in this.TotalParameter)
				{
					IParameterGroup infGroup = this.GetGroupbyNamePath(parameterItem.Key);

					if (!infGroup.IsHiddenParameterGroup || (infGroup.IsHiddenParameterGroup && this.EnableHiddenParameter))
					{
						quamevikGroupIdList.Add(infGroup.Id);
					}
				}
			}

			return quamevikGroupIdList;
		}

		public List<string> GetParametersIdbyGroupId(string groupId)
		{
			return null;
		}

		public IErrorListManager ErrorListManager { get; set; }

		public IParameterItem GetParameter(string parameterId)
		{
			return this.GetParameterById(parameterId, false);
		}

		public IParameterItem GetParameter(int parameterId)
		{
			// Builds the id from the number, so 12 becomes "Param-12".
			return GetParameter("Param-" + parameterId.ToString());
		}

		public IParameterItem GetParameter(int parameterId, int parameterBit)
		{
			// Builds a bit-child id, so (12, 3) becomes "Param-12.3".
			return GetParameter("Param-" + parameterId.ToString() + "." + parameterBit.ToString());
		}

		public IParameterItem GetParameterByAddress(int address)
		{
			return ParametersUnitLib.GetParameterByAddress(address, this.totalParameter);
		}

		public bool GetValueText(int groupNum, int itemNum, out string parameterValueText)
		{
			bool isSuccess = false;
			parameterValueText = string.Empty;
			return isSuccess;
		}

		public bool GetValue(int groupNum, int itemNum, out double parameterValue)
		{
			bool isSuccess = false;
			parameterValue = (double)0;
			return isSuccess;
		}

		public bool GetValue(ref IParameterItem parameter, bool isShowResultMessage = true)
		{
			return false;
		}

		public bool SetValue(int groupNum, int itemNum, string parameterValueText, bool isSelectedParameter = false, bool isShowResaultMessage = true)
		{
			bool isSuccess = false;
			string resultString = string.Empty;
			return isSuccess;
		}

		public bool SetValue(ref IParameterItem parameter, bool isShowResultMessage = true)
		{
			return false;
		}

		public void Module_AppendXml(XElement source)
		{
			AppendXml(source);
		}

		public void Module_ParserXml(XElement source)
		{
			ParserXml(source);
		}

		/// <summary>
		/// Changing the value raises a Reset for both the group list and the parameter list, so
		/// views re-read what is visible. Setting the same value raises nothing.
		/// </summary>
		public virtual bool EnableHiddenParameter
		{
			get
			{
				return this.enableHiddenParameter;
			}
			set
			{
				if (this.enableHiddenParameter != value)
				{
					this.enableHiddenParameter = value;
					if (this.GroupListChanged != null)
					{
						this.GroupListChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
					}

					if (this.ParametersListChanged != null)
					{
						this.ParametersListChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
					}
				}
			}
		}

		public string DeviceName
		{
			get { return this.QuamevikResource.DeviceName; }
		}

		public bool IsMaxValueVisible
		{
			get { return true; }
		}

		public bool IsMinValueVisible
		{
			get { return true; }
		}

		public bool AllowSettingCustomerGroup
		{
			get { return true; }
		}

		public bool AllowUpdateContinuously
		{
			get { return false; }
		}

		public bool AllowDownload
		{
			get { return false; }
		}

		public bool AllowUpload
		{
			get { return false; }
		}

		public bool AllowWrite
		{
			get { return false; }
		}

		public bool AllowRead
		{
			get { return false; }
		}
		/// <summary>
		/// Getter-only auto-property with no assignment in this class, so it reads false.
		/// </summary>
		public bool IsDeviceBeginMonitor { get; }

		public bool NeedUpdateAllParams
		{
			get { return false; }
		}

		public bool IsBufferValueEnable
		{
			get { return true; }
		}

		public event NotifyCollectionChangedEventHandler CustomerGroupCollectionChanged;

		public event EventHandler GroupListChanged;

		public event EventHandler ParametersListChanged;

		public event EventHandler DeviceMonitorStatusChanged;

		public event EventHandler AssociationChanging;

		public event EventHandler AssociationChanged;

		#endregion

		#region IViewableParametersUnit

		public List<string> GetGroupNamePathList()
		{
			return ParametersUnitLib.GetGroupNameList(this.TotalParameter, this.EnableHiddenParameter, this.Groups);
		}

		public IParameterGroup GetGroupbyNamePath(string groupName)
		{
			return ParametersUnitLib.GetGroupbyName(groupName, this.Groups);
		}

		public List<IParameterItem> GetParametersbyGroupNamePath(string groupName)
		{
			return ParametersUnitLib.GetParametersbyGroupName(groupName, this.TotalParameter);
		}

		/// <summary>
		/// With isDdfId set, the number gets the "Param-" prefix, so "7" becomes "Param-7".
		/// </summary>
		public IParameterItem GetParameterById(string parameterId, bool isDdfId = false)
		{
			if (isDdfId)
			{
				parameterId = "Param-" + parameterId;
			}
			return ParametersUnitLib.GetParameterById(parameterId, this.TotalParameter);
		}

		public List<string> GetCustomerGroupNameList()
		{
			return ParametersUnitLib.GetCustomerGroupNameList(this.customerParameterGroup);
		}

		public ParameterCustomerGroup GetCustomerGroupbyName(string groupId)
		{
			return ParametersUnitLib.GetCustomerGroupbyName(groupId, this.customerParameterGroup);
		}

		public List<IParameterItem> GetAllParameters(IParametersUnit parametersUnit)
		{
			return ParametersUnitLib.GetAllParameters(parametersUnit);
		}

		/// <summary>
		/// Flattens all groups into one list in dictionary enumeration order. It throws if the
		/// dictionary, or any of its arrays, is null.
		/// </summary>
		public List<IParameterItem> GetAllParameters(Dictionary<string, IParameterItem[]> totalParameter)
		{
			List<IParameterItem> allParameters = new List<IParameterItem>();

			foreach (var outKeyValueIParameter in totalParameter)
			{
				foreach (IParameterItem inKeyValueIParameter in outKeyValueIParameter.Value.ToList())
				{
					allParameters.Add(inKeyValueIParameter as IParameterItem);
				}
			}

			return allParameters;
		}

		public virtual Dictionary<IParameterItem, bool> GetValue(IEnumerable<IParameterItem> item)
		{
			return new Dictionary<IParameterItem, bool>();
		}

		public virtual Dictionary<IParameterItem, bool> SetValue(IEnumerable<IParameterItem> item)
		{
			return new Dictionary<IParameterItem, bool>();
		}

		/// <summary>
		/// Decrypts the chosen file and loads each ParameterSetting element whose DeviceDescription
		/// product code, product class and version all equal this device's. After loading, it
		/// raises Reset for customer groups, groups and parameters. A non-matching element adds an
		/// error entry. Any exception, such as a missing DeviceDescription element, shows the same
		/// inappropriate-file error and is logged.
		/// </summary>
		public void ImportParameters()
		{
			try
			{
				OpenFileDialog openFileDialog = new OpenFileDialog();
				string filter = string.Format("Parameter files|*.diapar");
				openFileDialog.Filter = filter;
				if (openFileDialog.ShowDialog() == DialogResult.OK)
				{
					string fileName = openFileDialog.FileName;
					if (!System.IO.Path.HasExtension(fileName))
					{
						// A name without an extension gets ".par" added before the existence
						// check.
						fileName += ".par";
					}

					if (File.IsExist_File(fileName))
					{
						XDocument doc = CryptionService.DecryptXml(fileName);
						foreach (XElement element in doc.Descendants(NODE_NAME))
						{
							var deviceDescription = element.Element("DeviceDescription");
							var prodCode = deviceDescription.Attribute("ProductCode")?.Value;
							var prodClass = deviceDescription.Attribute("ProductClass")?.Value;
							var curVersion = deviceDescription.Attribute("CurrentVersion")?.Value;

							if (prodCode == this.QuamevikResource.DeviceDescription.Product.ProdCode && prodClass == this.QuamevikResource.DeviceDescription.Product.ProdClassCode && curVersion == this.QuamevikResource.DeviceDescription.CurrentVersion)
							{
								ParserXml(element);
								if (this.CustomerGroupCollectionChanged != null)
								{
									this.CustomerGroupCollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
								}

								if (this.GroupListChanged != null)
								{
									this.GroupListChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
								}

								if (this.ParametersListChanged != null)
								{
									this.ParametersListChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
								}

								this.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Information, UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_IMPORTSUCCESSFUL"), string.Empty));
								UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
							}
							else
							{
								this.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE"), string.Empty));
								UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				this.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE"), string.Empty));
				UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
				LogService.Error(ex.Message);
			}
		}

		/// <summary>
		/// Loads a matching file into a separate QuamevikParameterSetting built from the same
		/// resource, for comparison. It returns null when the dialog is cancelled, the file does
		/// not match or loading fails. The out path is set in every case and stays empty when the
		/// dialog is cancelled. The returned instance subscribes to language changes in its
		/// constructor, so it keeps that subscription until it is disposed.
		/// </summary>
		public IParametersUnit ImportCompareParameters(out string compareFilePath)
		{
			QuamevikParameterSetting outParam = null;
			string fileName = string.Empty;
			OpenFileDialog openFileDialog = new OpenFileDialog();
			string filter = string.Format("Parameter files|*.diapar");
			openFileDialog.Filter = filter;
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				fileName = openFileDialog.FileName;
				if (!System.IO.Path.HasExtension(fileName))
				{
					fileName += ".par";
				}

				if (File.IsExist_File(fileName))
				{
					try
					{
						XDocument doc = CryptionService.DecryptXml(fileName);
						if (doc != null)
						{
							foreach (XElement element in doc.Descendants(NODE_NAME))
							{
								var deviceDescription = element.Element("DeviceDescription");
								var prodCode = deviceDescription.Attribute("ProductCode")?.Value;
								var prodClass = deviceDescription.Attribute("ProductClass")?.Value;
								var curVersion = deviceDescription.Attribute("CurrentVersion")?.Value;

								if (prodCode == this.QuamevikResource.DeviceDescription.Product.ProdCode && prodClass == this.QuamevikResource.DeviceDescription.Product.ProdClassCode && curVersion == this.QuamevikResource.DeviceDescription.CurrentVersion)
								{
									if (element != null)
									{
										// When several elements match, each one builds a new
										// instance and the last one is returned.
										outParam = new QuamevikParameterSetting(this.QuamevikResource);
										outParam.ParserXml(element);
										this.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Information, UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_IMPORTSUCCESSFUL"), string.Empty));
										UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
									}

								}
								else
								{
									this.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE"), string.Empty));
									UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
								}
							}
						}
					}
					catch (Exception ex)
					{
						this.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE"), string.Empty));
						UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
						LogService.Error(ex.Message);
					}
				}
			}
			compareFilePath = fileName;
			return outParam;
		}

		/// <summary>
		/// Writes a ParameterSetting root carrying the assembly version, the current time and the
		/// DeviceDescription attributes that both importers compare. AppendXml then adds the
		/// parameter data, and the document is written encrypted. Failures show the exception
		/// message and are logged.
		/// </summary>
		public void ExportParameters()
		{
			try
			{
				SaveFileDialog saveFileDialog = new SaveFileDialog();
				string filter = string.Format("Parameter files|*.diapar");
				saveFileDialog.Filter = filter;
				if (saveFileDialog.ShowDialog() == DialogResult.OK)
				{
					string fileName = saveFileDialog.FileName;

					XDocument doc = new XDocument(
								new XDeclaration("1.0", "utf-8", "yes"),
								new XComment("Quamevik parameter file"));

					XElement element = new XElement(NODE_NAME);

					if (element != null)
					{
						string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
						element.Add(new XAttribute("SwVersion", version));
						element.Add(new XAttribute("Date", DateTime.Now));

						var deviceDescriptionElement = new XElement("DeviceDescription",
							new XAttribute("CurrentVersion", this.QuamevikResource.DeviceDescription.CurrentVersion),
							new XAttribute("ProductCode", this.QuamevikResource.DeviceDescription.Product.ProdCode),
							new XAttribute("ProductClass", this.QuamevikResource.DeviceDescription.Product.ProdClassCode)
							);

						element.Add(deviceDescriptionElement);
					}

					doc.Add(element);

					this.AppendXml(element);
					CryptionService.EncryptXml(doc, fileName);
					this.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Information, UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_EXPORTSUCCESSFUL"), string.Empty));
					UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
				}
			}
			catch (Exception ex)
			{
				this.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, ex.Message, string.Empty));
				UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
				LogService.Error(ex.Message);
			}
		}

		public override void AppendXml(XElement source)
		{
			// Serialising is left entirely to the format manager, which reads this instance
			// through its public members.
			QuamevikParamFormatManager.Save(this, source);
		}

		public override void ParserXml(XElement source)
		{
			// Loading replaces values through the format manager. Callers raise the list events
			// themselves afterwards.
			QuamevikParamFormatManager.Load(this, source);
		}
		#endregion IViewableParametersUnit

		#region IMSXViewableParametersUnit

		public bool NeedDownloadNewParamListFile { get; set; }

		/// <summary>
		/// The cache is keyed by culture and then by product code, and only its first entry is
		/// checked. That entry's key must equal the device's current version; otherwise the
		/// parameter XML is parsed. The XML path takes every ParameterGroup element but only the
		/// first OrphanParameterGroup.
		/// </summary>
		public void ParserDdfXml()
		{
			bool hasCache = false;
			KeyValuePair<string, Dictionary<QuamevikParameterGroup, List<QuamevikConfiguration>>> firstPair = new KeyValuePair<string, Dictionary<QuamevikParameterGroup, List<QuamevikConfiguration>>>();

			if (QuamevikConfiguration.TotalConfiguration.Count > 0)
			{
				string currentCulture = UIFrameworkManager.LanguageManager.CurrentCulture.ToString();
				hasCache = QuamevikConfiguration.TotalConfiguration.ContainsKey(currentCulture) && QuamevikConfiguration.TotalConfiguration[currentCulture].ContainsKey(this.QuamevikResource.DeviceDescription.Product.ProdCode);
				if (hasCache)
				{
					firstPair = QuamevikConfiguration.TotalConfiguration[currentCulture][this.QuamevikResource.DeviceDescription.Product.ProdCode].ElementAt(0);
				}
			}

			if(hasCache && firstPair.Key == this.QuamevikResource.DeviceDescription.CurrentVersion)
			{
				foreach (KeyValuePair<QuamevikParameterGroup, List<QuamevikConfiguration>> pairQuamevikParameter in firstPair.Value)
				{
					QuamevikParameterGroup quamevikParamGroup = new QuamevikParameterGroup(pairQuamevikParameter);
					this.groups.Add(quamevikParamGroup.ShallowCopy());
				}
			}
			else
			{
				XElement document = this.QuamevikResource.ReadParameterData();
				var parameterGroupElements = document?.Descendants("ParameterGroup");
				if (document != null && parameterGroupElements != null)
				{

					foreach (var parameterGroupElement in parameterGroupElements)
					{
						QuamevikParameterGroup quamevikParamGroup = new QuamevikParameterGroup(this.QuamevikResource.DeviceDescription.Product.ProdCode, this.QuamevikResource.DeviceDescription.CurrentVersion, parameterGroupElement, this.registerList);
						this.groups.Add(quamevikParamGroup.ShallowCopy());
					}
				}

				var parameterGroupOrphanElements = document?.Descendants("OrphanParameterGroup");
				// When document is null, the && stops before Count, so the null sequence is never
				// read.
				if (document != null && parameterGroupOrphanElements.Count() > 0)
				{
					QuamevikParameterGroup quamevikOrphanParameterGroup = new QuamevikParameterGroup(this.QuamevikResource.DeviceDescription.Product.ProdCode, this.QuamevikResource.DeviceDescription.CurrentVersion, parameterGroupOrphanElements.ElementAt(0), this.registerList);
					this.groups.Add(quamevikOrphanParameterGroup.ShallowCopy());
				}
			}


			if (this.Groups != null)
			{
				foreach (QuamevikParameterGroup parameterGroup in this.groups)
				{
					try
					{
						// A duplicate group name makes Add throw ArgumentException. The error is
						// logged, and that group stays in groups but is left out of
						// totalParameter.
						this.totalParameter.Add(parameterGroup.Name,  parameterGroup.Parameters);
					}
					catch (Exception ex)
					{
						LogService.Error("QuamevikParameterSetting: ParserDdfXml() occur exception...\n" + ex);
					}

					// Orphan groups are always fully hidden, and their parameters get no
					// settings-popup handler.
					if (parameterGroup.IsOrphanParameterGroup)
					{
						parameterGroup.IsHiddenParameterGroup = true;
						parameterGroup.IsHalfHiddenParameterGroup = false;
					}
					else
					{
						foreach (QuamevikParameter quamevikParameter in parameterGroup.Parameters)
						{
							quamevikParameter.ShowSettingTriggered += ShowParameterSettingView;
						}
					}
				}

				// The selected-parameter group is recreated, and the customer groups are reset to
				// hold only it.
				this.selectedParameterGroup = new SelectedParameterGroup(this);

				this.customerParameterGroup.Clear();
				this.customerParameterGroup.Add(this.selectedParameterGroup.Name, this.selectedParameterGroup);
			}
		}

		/// <summary>
		/// Parses the groups again for the new culture, in the same way as ParserDdfXml, without
		/// changing any values. Only when the group counts match are groups paired by index. Each
		/// existing parameter array is moved to the new group name, and each parameter, paired by
		/// index, takes the new configuration. If the counts differ, nothing changes. Any exception
		/// is logged.
		/// </summary>
		public void ReloadParserDdfXml()
		{
			try
			{
				List<QuamevikParameterGroup> groupsOfNewLanguage = new List<QuamevikParameterGroup>();
				bool hasCache = false;
				KeyValuePair<string, Dictionary<QuamevikParameterGroup, List<QuamevikConfiguration>>> firstPair = new KeyValuePair<string, Dictionary<QuamevikParameterGroup, List<QuamevikConfiguration>>>();

				if (QuamevikConfiguration.TotalConfiguration.Count > 0)
				{
					string currentCulture = UIFrameworkManager.LanguageManager.CurrentCulture.ToString();
					hasCache = QuamevikConfiguration.TotalConfiguration.ContainsKey(currentCulture) && QuamevikConfiguration.TotalConfiguration[currentCulture].ContainsKey(this.QuamevikResource.DeviceDescription.Product.ProdCode);
					if (hasCache)
					{
						firstPair = QuamevikConfiguration.TotalConfiguration[currentCulture][this.QuamevikResource.DeviceDescription.Product.ProdCode].ElementAt(0);
					}
				}

				if (hasCache && firstPair.Key == this.QuamevikResource.DeviceDescription.CurrentVersion)
				{
					foreach (KeyValuePair<QuamevikParameterGroup, List<QuamevikConfiguration>> pairQuamevikParameter in firstPair.Value)
					{
						QuamevikParameterGroup quamevikParamGroup = new QuamevikParameterGroup(pairQuamevikParameter);
						groupsOfNewLanguage.Add(quamevikParamGroup);
					}
				}
				else
				{
					XElement document = this.QuamevikResource.ReadParameterData();

					var parameterGroupElements = document?.Descendants("ParameterGroup");
					if (document != null && parameterGroupElements != null)
					{

						foreach (var parameterGroupElement in parameterGroupElements)
						{
							QuamevikParameterGroup quamevikParamGroup = new QuamevikParameterGroup(this.QuamevikResource.DeviceDescription.Product.ProdCode, this.QuamevikResource.DeviceDescription.CurrentVersion, parameterGroupElement, this.registerList);
							groupsOfNewLanguage.Add(quamevikParamGroup);
						}
					}

					var parameterGroupOrphanElements = document?.Descendants("OrphanParameterGroup");
					if (document != null && parameterGroupOrphanElements.Count() > 0)
					{
						QuamevikParameterGroup quamevikOrphanParameterGroup = new QuamevikParameterGroup(this.QuamevikResource.DeviceDescription.Product.ProdCode, this.QuamevikResource.DeviceDescription.CurrentVersion, parameterGroupOrphanElements.ElementAt(0), this.registerList);
						groupsOfNewLanguage.Add(quamevikOrphanParameterGroup);
					}
				}

				if (this.Groups != null)
				{
					//check that the parameter configuration of the ddf file has been updated.
					if (this.groups?.ToArray().Length == groupsOfNewLanguage?.ToArray().Length)
					{
						for (int groupNum = 0; groupNum < this.Groups.Count(); groupNum++)
						{
							QuamevikParameterGroup parameterGroup = this.Groups[groupNum] as QuamevikParameterGroup;
							QuamevikParameterGroup newParameterGroup = groupsOfNewLanguage.ToArray()[groupNum];
							IParameterItem[] backup = this.totalParameter[parameterGroup.Name];

							// The parameter array is moved rather than rebuilt, so values, buffers
							// and subscriptions are kept and only the key changes. For example, a
							// group known as "X" in the old language is re-keyed under its
							// new-language name with the same objects.
							this.totalParameter.Remove(parameterGroup.Name);
							this.totalParameter[newParameterGroup.Name] = backup;

							parameterGroup.Name = newParameterGroup.Name;
							for (int paramNum = 0; paramNum < parameterGroup.Parameters.Count(); paramNum++)
							{
								QuamevikParameter parameter = parameterGroup.Parameters[paramNum] as QuamevikParameter;
								QuamevikParameter newParameter = newParameterGroup.Parameters[paramNum] as QuamevikParameter;

								if (parameter != null && newParameter != null)
								{
									// Assign configure
									parameter.Configure = newParameter.Configure;

									//Cover the combobox string
									if (parameter.Configure.IsFieldTypeComboBox || parameter.Configure.IsFieldTypeRegisterStateComboBox)
									{
										// Combo-box text is regenerated from the numeric buffer,
										// so it appears in the new language.
										parameter.BufferValueText = parameter.Configure.ConvertComboBoxValueToString(parameter.BufferValue);
									}

									// Assign BufferValueText to ValueText
									if (!String.IsNullOrEmpty(parameter.ValueText))
									{
										// Only a parameter that already shows text is refreshed,
										// so a blank display stays blank.
										parameter.ValueText = parameter.BufferValueText;
									}
								}
							}
						}
						if (this.parameterSettingView != null)
						{
							QuamevikParameterSettingViewModel vm = this.parameterSettingView.DataContext as QuamevikParameterSettingViewModel;
							if (vm != null)
							{
								// The editor rebuilds its parameter view model on the UI thread.
								System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
								{
									vm.ReloadParameterViewModel(this);
								}));
							}
						}

						if (this.GroupListChanged != null)
						{
							this.GroupListChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
						}

						if (this.ParametersListChanged != null)
						{
							this.ParametersListChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
						}
					}
				}
			}
			catch (Exception ex)
			{
				LogService.Error("LanguageManager_LanguageChanged(): ReloadParserDdfXml() occur exception...\n" + ex);
			}
		}

		/// <summary>
		/// A duplicate name adds an error entry and returns null. Otherwise the group is created
		/// through ParametersUnitLib, and an Add notification carrying the new group is raised.
		/// </summary>
		public IParameterCustomerGroup CreateCustomerGroup(string groupName)
		{
			ParameterCustomerGroup parameterCustomerGroup = null;

			if (!this.customerParameterGroup.ContainsKey(groupName))
			{
				parameterCustomerGroup = ParametersUnitLib.CreateCustomerGroup(groupName, this.customerParameterGroup, this);
				if (this.CustomerGroupCollectionChanged != null)
				{
					this.CustomerGroupCollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new IParameterCustomerGroup[] { parameterCustomerGroup }));
				}
			}
			else
			{
				this.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, "The customized name is duplicated", string.Empty));
				UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
			}

			return parameterCustomerGroup;
		}

		/// <summary>
		/// Unknown names are ignored. A removal raises a Remove notification carrying the group
		/// that was removed.
		/// </summary>
		public void RemoveCustomerGroup(string groupName)
		{
			if (this.customerParameterGroup.ContainsKey(groupName))
			{
				ParameterCustomerGroup parameterCustomerGroup = ParametersUnitLib.RemoveCustomerGroup(groupName, this.customerParameterGroup);
				if (this.CustomerGroupCollectionChanged != null)
				{
					this.CustomerGroupCollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new IParameterCustomerGroup[] { parameterCustomerGroup }));
				}
			}
		}

		public void ReplaceSelectedToDefault()
		{
			ParametersUnitLib.ReplaceSelectedToDefault(this);
		}

		public void ReplaceAllToDefault()
		{
            ParametersUnitLib.ReplaceAllToDefault(this);
		}

        /// <summary>
        /// Opens a modal popup for one parameter, built from its id, Idx, group and the register
        /// data. The argument must be a QuamevikParameter, or reading parameter.Id throws. Confirm
        /// and Cancel both close the window and dispose the view model, and ShowDialog blocks until
        /// then.
        /// </summary>
        public void ShowParameterSettingView(object obj)
        {
            QuamevikParameter parameter = obj as QuamevikParameter;

            QuamevikShowSettingView view = new QuamevikShowSettingView();

            QuamevikShowSettingViewModel vm = new QuamevikShowSettingViewModel(parameter.Id, parameter.Idx, parameter.ParameterGroup,this.registerList);
            view.DataContext = vm;

            var window = new PopupWindowView();
            window.Title = UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING");

            window.Content = view;
            window.SizeToContent = SizeToContent.WidthAndHeight;
           
            window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            window.ResizeMode = ResizeMode.NoResize;
            window.Owner = Window.GetWindow(Application.Current.MainWindow);

            vm.Confirmed += (s, e) => { window.Close(); vm.Dispose(); };
            vm.Canceled += (s, e) => { window.Close(); vm.Dispose(); };
            window.ShowIcon = false;
            window.ShowDialog();
        }

		/// <summary>
		/// Always passes, with empty error and warning messages.
		/// </summary>
		public bool PreDownloadCheck(out string errorMessage, out string warningMessage)
		{
			errorMessage = string.Empty;
			warningMessage = string.Empty;

			return true;
		}

		/// <summary>
		/// Always passes, with empty error and warning messages.
		/// </summary>
		public bool PreUploadCheck(out string errorMessage, out string warningMessage)
		{
			errorMessage = string.Empty;
			warningMessage = string.Empty;

			return true;
		}

		#endregion
	}
}
