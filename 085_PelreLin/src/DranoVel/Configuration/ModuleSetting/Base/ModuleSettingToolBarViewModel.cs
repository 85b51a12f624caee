/*
 * A toolbar view model that exposes download, upload, online, network-change, I/O-scan, detail,
 * register-rearrange and hand-mode commands and forwards each to the ModuleSettingManager given to
 * its constructor. The constructor subscribes to change notifications from the manager, its remote
 * network, its virtual rack list, the selected rack and the main rack. Those handlers copy
 * ContentId, re-raise SelectedNetwork, or rebuild the toolbar items. Each rebuild is posted to the
 * UI dispatcher, so the items change asynchronously. Dispose detaches the same handlers and clears
 * the manager reference.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Input;
using System.ComponentModel;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.ProjectFile.Latest;
using System.Windows;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using DevExpress.Xpf.Bars;

namespace PelreLin.DranoVel.Configuration.ModuleSetting.Base
{
	public class ModuleSettingToolBarViewModel : DocumentPanelViewModel, IDisposable
	{
		#region Event
		public Action<bool> IsEnableHandModel;
        #endregion

        #region Field

        /// <summary>
        /// Shared manager that every property, command and handler reads through; Dispose sets it
        /// to null after unsubscribing.
        /// </summary>
        private ModuleSettingManager moduleSettingManager;

		/// <summary>
		/// Command fields start null and are filled on the first read of the matching property, so
		/// later reads and bindings get the same cached command instance.
		/// </summary>
		private ICommand downloadCommand;
		private ICommand uploadCommand;
		private ICommand onlineCommand;
		private ICommand nwChangeCommand;
		private ICommand ioScanCommand;
		private ICommand showDetailCommand;
		private ICommand registerReArrangeCommand;
		private ICommand hwHandModeCommand;

		/// <summary>
		/// Backing value for IsBarItemVisible, set once from the constructor argument; changing it
		/// later raises no property change.
		/// </summary>
		private bool isBarItemVisible = false;

		#endregion Field

		#region Properties

        #region IsChecked_HWHandMode
        /// <summary>
        /// OnHWHandMode takes no command parameter and copies this value to the manager, so the
        /// value that takes effect is whatever the toggle binding last wrote here.
        /// </summary>
        public bool IsChecked_HWHandMode
        {
            get { return GetProperty<bool>(() => IsChecked_HWHandMode); }
            set { SetProperty<bool>(() => IsChecked_HWHandMode, value); }
        } 
        #endregion

        #region HasRemoteRack
        /// <summary>
        /// Read from the manager's rack list on every access; this class raises no change
        /// notification for it.
        /// </summary>
        public bool HasRemoteRack 
        {
            get 
            {
                return moduleSettingManager.VirtualRackList.HasRemoteRack;
            } 
        }
        #endregion

		#region HWHandModeCommand
		public ICommand HWHandModeCommand
        {
            get
            {
                // The null-coalescing assignment builds the command only once, pairing the execute
                // method with its can-execute check; the other command properties follow the same
                // pattern.
                return hwHandModeCommand ??
                       (hwHandModeCommand = DelegateCommandFactory.Create(OnHWHandMode, CanHWHandModeExecute));
            }
        }
		#endregion

		#region DownloadCommand
		public ICommand DownloadCommand
		{
			get
			{
				return downloadCommand ??
				       (downloadCommand = DelegateCommandFactory.Create(OnDownload, CanDownloadCommadExecute));
			}
		}
		#endregion

		#region UploadCommand
		public ICommand UploadCommand
		{
			get
			{
				return uploadCommand ??
				       (uploadCommand = DelegateCommandFactory.Create(OnUpload, CanUploadCommadExecute));

			}
		}
		#endregion

		#region IOScanCommand
		public ICommand IOScanCommand
		{
			get
			{
				return ioScanCommand ?? 
					   (ioScanCommand = DelegateCommandFactory.Create(IOScan,CanIOScanCommadExecute));
			}
		} 
		#endregion

		#region OnlineCommand
		public ICommand OnlineCommand
		{
			get
			{
				return onlineCommand ??
				       (onlineCommand = DelegateCommandFactory.Create(Online, CanOnlineCommadExecute));
			}
		} 
		#endregion 

		#region NWChangeCmd
		public ICommand NWChangeCmd
		{
			get
			{
				return nwChangeCommand ??
				       (nwChangeCommand = DelegateCommandFactory.Create(NWChanged, CanNWChangedCommandExecute));
			}
		} 
		#endregion
		
		#region ShowDetailCommand
		public ICommand ShowDetailCommand
		{
			get
			{
				return showDetailCommand ??
				       (showDetailCommand = DelegateCommandFactory.Create(ShowDetailsInfo, CanShowDetailsInfo));
			}
		} 
		#endregion
		
		#region RegisterRearrange
		public ICommand RegisterRearrange
		{
			get
			{
				return registerReArrangeCommand ??
				       (registerReArrangeCommand = DelegateCommandFactory.Create(RegisterReArrange, CanRegisterReArrangeExecute));
			}
		} 
		#endregion

		#region IsBarItemVisible
		/// <summary>
		/// Plain field-backed property with no change notification, so bindings read the value in
		/// effect when they first evaluate.
		/// </summary>
		public bool IsBarItemVisible
		{
			get
			{
				return isBarItemVisible;
			}
			set
			{
				isBarItemVisible = value;
			}
		} 
		#endregion

		#region IsResetRegisterVisible
		/// <summary>
		/// Both conditions must hold: with toolbar options visible but no remote rack, for example,
		/// the reset-register item stays hidden.
		/// </summary>
		public bool IsResetRegisterVisible
		{
			get
			{
				return IsBarItemVisible && HasRemoteRack;
			}
		} 
		#endregion

		#region SelectedNetwork
		public Dictionary<FieldbusType, string> SupportNetworkList
        {
            get
            {
                return moduleSettingManager.ModuleRemoteNetwork.SupportNetworkList;
            }
        }

        /// <summary>
        /// Proxies the manager's remote network, so the value lives in the manager and not in this
        /// view model.
        /// </summary>
        public FieldbusType SelectedNetwork
        {
            get
            {
                return moduleSettingManager.ModuleRemoteNetwork.SelectedNetwork;
            }
            set
            {
                // The confirmation runs on every set, even when the new value equals the current
                // one. If the user answers No, the manager keeps its old network and no
                // notification is raised here.
                if (IsUserWantChangeNetwork_CleanCurrentRemoteRackListBeforeChangeNetwork())
                {
                    // The network changes only after the confirmation step has already removed the
                    // remote racks for the old network.
                    moduleSettingManager.ModuleRemoteNetwork.Set_SelectedNetwork(value);

                    RaisePropertyChanged("SelectedNetwork");
                }
            }
        }
        #endregion

        #region ToolBar Properties

        #region ToolBarItemCollection
        /// <summary>
        /// Assigned once in the constructor; CreateToolBarItems then clears and refills this same
        /// collection instead of replacing it.
        /// </summary>
        public BarItemCollection ToolBarItemCollection
        {
            get { return GetProperty<BarItemCollection>(() => ToolBarItemCollection); }
            private set { SetProperty<BarItemCollection>(() => ToolBarItemCollection, value); }
        }
        #endregion

        #endregion

        #endregion

        #region Constructor
        /// <summary>
        /// Creates the item collection before any handler can fire, because every handler path ends
        /// in CreateToolBarItems, which writes to it.
        /// </summary>
        public ModuleSettingToolBarViewModel(ModuleSettingManager moduleMgr, bool toolBarOptionVisible = true)
		{
            this.ToolBarItemCollection = new BarItemCollection();
            this.IsBarItemVisible = toolBarOptionVisible;
            this.moduleSettingManager = moduleMgr;

			// Initial copy of ContentId; UpdateViewChange keeps it in sync afterwards.
			ContentId = moduleSettingManager.ContentId;

			moduleSettingManager.ModuleRemoteNetwork.PropertyChanged += moduleSettingManager_ModuleRemoteNetwork_PropertyChanged;

			moduleSettingManager.PropertyChanged += UpdateViewChange;

            moduleSettingManager.VirtualRackList.PropertyChanged += VirtualRackList_PropertyChanged;
            // Subscribes to the rack selected at construction time.
            // VirtualRackList_PropertyChanged re-subscribes when the selection changes.
            moduleSettingManager.VirtualRackList.SelectedRack.PropertyChanged += SelectedRack_PropertyChanged;

            moduleSettingManager.VirtualRackList.MainRack.Event_ChangeFunctionCard += Method_MainRack_ChangeFunctionCard;

            // The first build is only queued on the dispatcher, so the collection is still empty
            // when the constructor returns.
            CreateToolBarItems();

            // Only sets the toggle's local state; the manager is not updated until the hand-mode
            // command executes.
            IsChecked_HWHandMode = false;
        }
		#endregion

        #region Methods


        /// <summary>
        /// Rebuilds the toolbar items whenever the language changes.
        /// </summary>
        protected override void OnLanguageChanged()
        {
            CreateToolBarItems();
        }
        #endregion

        #region Event Handler

        /// <summary>
        /// Reacts to two manager properties only. A ContentId change is mirrored onto this panel.
        /// An IsEnableOnLine change rebuilds the items so they reflect the online state.
        /// </summary>
        void UpdateViewChange(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ContentId")
            {
                ContentId = moduleSettingManager.ContentId;
            }
            else if (e.PropertyName == "IsEnableOnLine")
            {
                CreateToolBarItems();
            }
		}

		// ★force update Binding info for UI refresh
		void moduleSettingManager_ModuleRemoteNetwork_PropertyChanged(object sender, 
			PropertyChangedEventArgs e)
		{
			// SelectedNetwork is read from the manager, so this view model must raise its own
			// notification for bindings to see a change made elsewhere.
			if (e.PropertyName == "SelectedNetwork")
			{
				RaisePropertyChanged("SelectedNetwork");
			}
		}

        //// Remeber to subscribe the Rack instance for registering focus event.
        void VirtualRackList_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Removing the handler before adding it keeps at most one subscription on the current
            // rack when the same rack is reported again.
            if (e.PropertyName == "SelectedRack")
            {
                moduleSettingManager.VirtualRackList.SelectedRack.PropertyChanged -= SelectedRack_PropertyChanged;
                moduleSettingManager.VirtualRackList.SelectedRack.PropertyChanged += SelectedRack_PropertyChanged;
            }
        }

        //// Reset the option list after selecting another Current Rack.
        void SelectedRack_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the selected module triggers a rebuild; other rack property changes
            // are ignored.
            if (sender != null && e.PropertyName == "SelectedModule")
            {
                CreateToolBarItems();
            }
        }

        // ★ force update Module Option ToolBar after changing funcion card
        void Method_MainRack_ChangeFunctionCard(Configuration.CommonModel.Hardware.IControllerModuleBase srcModule)
        {
            // Changing the main rack's function card rebuilds the toolbar, whichever module raised
            // the event.
            CreateToolBarItems();
        }

        #endregion Event Handler

        #region Messages
        bool AlertMessage_Restriction(FieldbusType fieldbus)
        {
            bool result = false;
            string msgDownlading = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_GOING_DOWNLOAD");
            string msgOverWriteOtherNetworkSetting = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_OVERWRITE_OTHER_NETWORK_SETTING");
            string msgConfirmExecute = UIFrameworkManager.LanguageManager.GetString("HWC_MSG_CONFIRM_EXECUTE");

            string assebleinfo = msgDownlading + "\n" + msgOverWriteOtherNetworkSetting
                                            + "\n" + msgConfirmExecute;

            if (MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("HWC_HWconfig") + ": "
                                            +"\r\n"+ assebleinfo,
                                          UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxQuestion"),
                                           "",
                                          MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.YesNo)
                                          == MessageBoxResult.Yes)
            {
                result = true;
            }

            return result;
        }

        #endregion Messages

        #region Commands

        #region Download
        protected void OnDownload()
        {
            // Download, upload, online and I/O scan all pass the network currently held by the
            // manager.
            moduleSettingManager.Download(SelectedNetwork);
        }

        public bool CanDownloadCommadExecute()
        {
            return (moduleSettingManager.CanDownloadCommadExecute());
        }
        #endregion

        #region Upload
        protected void OnUpload()
        {
            moduleSettingManager.Upload(SelectedNetwork);
        }

        public bool CanUploadCommadExecute()
        {
            return (moduleSettingManager.CanUploadCommadExecute());
        }
        #endregion

        #region Online
        protected void Online()
        {
            // Toggles online mode by passing the inverse of the manager's current IsEnableOnLine
            // state.
            moduleSettingManager.SetOnlineMode(SelectedNetwork, !moduleSettingManager.IsEnableOnLine);
        }

        protected bool CanOnlineCommadExecute()
        {
            return (moduleSettingManager.CanOnlineCommadExecute());
        }
        #endregion

        #region NWChange
        /// <summary>
        /// Shows a Yes/No dialog that warns the remote units will be removed. Only on Yes does it
        /// empty the remote racks and return true, which lets the SelectedNetwork setter proceed.
        /// </summary>
        private bool IsUserWantChangeNetwork_CleanCurrentRemoteRackListBeforeChangeNetwork()
        {
            bool result = false;
            FieldbusType currentFieldbus = moduleSettingManager.ModuleRemoteNetwork.SelectedNetwork;

            var msg = UIFrameworkManager.LanguageManager.GetString("HWC_HWconfig") + ": ";
            if (MessageBoxService.Show(msg + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_RTU_WILL_BE_REMOVED") + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_CONFIRM_CHANGE_FIELDBUS"),
                                       UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxQuestion"),
                                       "",
                                       MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.YesNo)
                                      == MessageBoxResult.Yes)
            {
                // SelectedNetwork is still the old network at this point, so the racks removed are
                // those of the network being replaced.
                moduleSettingManager.VirtualRackList.RemoveRemoteRacksToZero(SelectedNetwork);
                result = true;
            }

            return result;
        }

        protected void NWChanged()
        {
            // Unlike the SelectedNetwork setter, this command asks for no confirmation and hands
            // the current network to the manager.
            moduleSettingManager.OnNetworkChange(SelectedNetwork);
        }

        protected bool CanNWChangedCommandExecute()
        {
            return (moduleSettingManager.CanNWChangeCmdExecute());
        }
        #endregion

        #region IOScan
        protected void IOScan()
        {
            moduleSettingManager.IOScan(SelectedNetwork);
        }

        protected bool CanIOScanCommadExecute()
        {
            return (moduleSettingManager.CanIOScanCommadExecute());
        }
        #endregion

        #region ShowDetail
        /// <summary>
        /// Flips the manager's detail visibility on each execution; for example, true becomes false
        /// and false becomes true.
        /// </summary>
        protected void ShowDetailsInfo()
        {
            if (moduleSettingManager.IsDetailVisible == true)
            {
                moduleSettingManager.IsDetailVisible = false;
            }
            else
            {
                moduleSettingManager.IsDetailVisible = true;
            }
        }

        protected bool CanShowDetailsInfo()
        {
            return true;
        }
        #endregion

        #region RegisterRearrange
        protected void RegisterReArrange()
        {
            // Register rearrangement runs only after the user confirms. The manager's allocator
            // then resets the I/O assignment for the current network.
            if (MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("HWC_HWconfig") + ": "
                                            + "\r\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MSG_ADDRESS_REARRANGE"),
                                          UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxQuestion"),
                                           "",
                                          MessageBoxButton.YesNo, MessageBoxImage.Question, ButtonType.YesNo)
                                          == MessageBoxResult.Yes)
            {
                moduleSettingManager.ModuleRegisterAllocator.ResetIO(SelectedNetwork);
            }
        }

        protected bool CanRegisterReArrangeExecute()
        {
            // Rearranging is allowed only while the manager is offline.
            return !moduleSettingManager.IsEnableOnLine;
        }
        #endregion

        #region HWHandModeCommand

        private void OnHWHandMode()
        {
            // Pushes the toggle's current checked state into the manager.
            moduleSettingManager.IsEnableHandModelInView = IsChecked_HWHandMode;
        }

        private bool CanHWHandModeExecute()
        {
            return true;
        }

        #endregion

        #endregion Commands

        #region Private Interface
        private void CreateToolBarItems()
        {
            // The rebuild is posted to the application dispatcher instead of run inline, so
            // handlers raised from any thread can request it, and the collection is always
            // modified on the UI thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Every rebuild starts from scratch with a button and a separator, so repeated
                // rebuilds never accumulate items.
                this.ToolBarItemCollection.Clear();
                this.ToolBarItemCollection.Add(new BarButtonItem());
                this.ToolBarItemCollection.Add(new BarItemSeparator());

                // Module-specific items are added only when a module is selected. The
                // null-conditional also lets a rebuild queued before Dispose run after the manager
                // reference is cleared, leaving just the two fixed items.
                if (this.moduleSettingManager?.VirtualRackList.SelectedRack.SelectedModule != null)
                {
                    PopUpMenuStyleVM style = new PopUpMenuStyleVM(
                        this.moduleSettingManager.VirtualRackList.SelectedRack, 
                        this.moduleSettingManager.VirtualRackList.SelectedRack.SelectedModule, 
                        this.moduleSettingManager);

                    // PopUpMenuStyleVM supplies the items for the selected rack and module; they
                    // are appended after the fixed items in the order returned.
                    foreach (var item in style.GetToolBarItems())
                    {
                        this.ToolBarItemCollection.Add(item);
                    }
                }
            }));

        }
        #endregion

        #region IDisponse
        /// <summary>
        /// Guards Dispose so a second call, or the finalizer after an explicit Dispose, does
        /// nothing.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// The disposing flag is not checked, so the explicit Dispose call and the finalizer run
        /// the same cleanup.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Closes the panel before the event handlers are detached.
                this.Close();

				if (moduleSettingManager != null)
				{
					moduleSettingManager.ModuleRemoteNetwork.PropertyChanged -= moduleSettingManager_ModuleRemoteNetwork_PropertyChanged;
					moduleSettingManager.PropertyChanged -= UpdateViewChange;

					moduleSettingManager.VirtualRackList.PropertyChanged -= VirtualRackList_PropertyChanged;
					// Detaches from the rack that is selected now, which is the one
					// VirtualRackList_PropertyChanged last subscribed to.
					moduleSettingManager.VirtualRackList.SelectedRack.PropertyChanged -= SelectedRack_PropertyChanged;

					moduleSettingManager.VirtualRackList.MainRack.Event_ChangeFunctionCard -= Method_MainRack_ChangeFunctionCard;

					// Clearing the reference lets a rebuild still queued on the dispatcher skip
					// its module items.
					this.moduleSettingManager = null; 
				}

                disposedValue = true;
            }
        }

        // これは、Dispose(bool disposing) にアンマネージ リソースを解放するコードが含まれる場合にのみ、オーバーライドします。
        ~ModuleSettingToolBarViewModel()
        {
            // このコードを変更しないでください。クリーンアップ コードを Dispose(bool disposing) に記述してください。
            Dispose(false);
        }

        /// <summary>
        /// Explicit disposal runs the shared cleanup with disposing set to true.
        /// </summary>
        public void Dispose()
        {
            // このコードを変更しないでください。クリーンアップ コードを Dispose(bool disposing) に記述してください。
            Dispose(true);
        } 
        #endregion
	}
}
