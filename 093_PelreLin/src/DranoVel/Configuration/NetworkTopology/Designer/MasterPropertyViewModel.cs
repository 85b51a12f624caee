/*
 * Presents a CANopen master's settings for a tab view and sends or reads the device's working
 * mode. Most properties read and write straight through to the master object and config model
 * passed to the constructor, raising a change notification for each edited property. The Set and
 * Load commands both go through DoWorkMode, which first checks the communication link. SetWorkMode
 * and GetWorkMode then subscribe a completion handler, start the request and spin-wait until that
 * handler raises a shared flag or a timeout passes, and then unsubscribe. The handlers report the
 * outcome through CurrentCANopenMode, message boxes and the error list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DIAStudio.UIFramework;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TabView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Threading;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
	public class MasterPropertyViewModel : UIViewModelBase, ITabItemViewModel
	{
		#region Fields

		/// <summary>
		/// Taken from the config model in the constructor, so setters such as NodeID, BaudRate and
		/// SyncCycle change the model's own master object.
		/// </summary>
		private CANopenMaster master;
		/// <summary>
		/// Mode sent by the Set command; Load reports the device's mode only through
		/// CurrentCANopenMode and leaves this value unchanged.
		/// </summary>
		private WorkingMode _workMode;
		private ICommand _setCommand;
		private ICommand _loadCommand;

		#endregion // Fields

		#region Properties

		public bool Enable
		{
			get { return GetProperty(() => Enable); }
			set { SetProperty(() => Enable, value); }
		}

		public string CurrentCANopenMode
		{
			get { return GetProperty(() => CurrentCANopenMode); }
			set { SetProperty(() => CurrentCANopenMode, value); }
		}

		public CANopenConfigInfoModel CANopenConfigInfoModel { get; set; }

		#endregion // Properties

		#region ITabItemViewModel Implementation

		public object Content
		{
			get { return new MasterPropertyView(); }
		}

		public object ContentId
		{
			get { return Guid.NewGuid(); }
		}

		public uint NodeID
		{
		    get { return master.NodeId; }
			set
			{
			    // Returning early on an equal value avoids raising a change notification when
			    // nothing changed.
			    if (this.master.NodeId == value)
				    return;

			    this.master.NodeId = value;
			    RaisePropertyChanged("NodeID");
			}
		}

		public string Name
		{
			get { return CANopenConfigInfoModel != null ? CANopenConfigInfoModel.DeviceName : string.Empty;  }
			set
			{
				CANopenConfigInfoModel.DeviceName = value;
				RaisePropertyChanged("Name");
			}
		}

		public string DeviceName
		{
			get { return CANopenConfigInfoModel.ProdType; }
		}

		public uint BaudRate
		{
			get { return master.Baudrate; }
			set
			{
			    if (master.Baudrate == value)
				    return;

			    master.Baudrate = value;
			    RaisePropertyChanged("BaudRate");
			    // The selected index is derived from BaudRate, so a bound selector is told to
			    // refresh as well.
			    RaisePropertyChanged("SelectedIndexBaudRate");
			}
		}

        /// <summary>
        /// Index is the position of the first dictionary value whose text equals BaudRate's text;
        /// with values 125000, 250000, 500000 and BaudRate 250000 the getter returns 1, and setting
        /// 2 writes 500000. Out-of-range indexes are ignored by the setter. Getter and setter both
        /// walk the dictionary in enumeration order, so they agree while it is unchanged.
        /// </summary>
        public int SelectedIndexBaudRate
        {
            get
            {
				int index = 0;

				foreach (var item in SupportedBaudRateDict.Values)
				{
					if(String.Equals(item.ToString(), this.BaudRate.ToString()))
					{
						return index;
					}
					else
					{
						index++;
					}
				}

                return (int)this.BaudRate;
            }
            set
            {
                if (value >= 0 && value < this.SupportedBaudRateDict.Count)
                    this.BaudRate = Convert.ToUInt32(this.SupportedBaudRateDict.ElementAt(value).Value);
            }

        }

        private bool isLoadingDecoratorVisible = false;
        public bool IsLoadingDecoratorVisible
        {
            get { return this.isLoadingDecoratorVisible; }
            set
            {
                this.isLoadingDecoratorVisible = value;
                this.RaisePropertyChanged("IsLoadingDecoratorVisible");
            }
        }

		public Dictionary<string, object> SupportedBaudRateDict
		{
			get
			{
				// With no supported rates a new empty dictionary is returned, so the index setter
				// rejects every value.
				if (this.CANopenConfigInfoModel.SupportedBitRateDict != null)
				{
					return this.CANopenConfigInfoModel.SupportedBitRateDict;
				}
				else
				{
					return new System.Collections.Generic.Dictionary<string, object>();
				}
			}
		}

		public string SyncCycle
		{
			get { return master.SyncPeriod.ToString(); }
			set
			{
				// Convert.ToUInt32 turns null into 0 and throws for non-numeric or negative text.
				master.SyncPeriod = Convert.ToUInt32(value);
				RaisePropertyChanged("SyncCycle");
			}
		}

		public bool IsHeartbeat
		{
			get { return master.CheckedHeartbeat; }
			set
			{
				master.CheckedHeartbeat = value;
				RaisePropertyChanged("IsHeartbeat");
			}
		}

		public string HeartbeatProducerTime
		{
			get { return master.HBProducerTime.ToString(); }
			set
			{
				// Values above 65535 make Convert.ToUInt16 throw, so the master keeps its old
				// time.
				master.HBProducerTime = Convert.ToUInt16(value);
				RaisePropertyChanged("HeartbeatProducerTime");
			}
		}

		public uint MinStationId
		{
			get { return CANopenConfigInfoModel.MinStationId; }
		}

		public uint MaxStationId
		{
			get { return CANopenConfigInfoModel.MaxStationId; }
		}

		public WorkingMode WorkingMode
		{
			get { return _workMode; }
			set
			{
				_workMode = value;
				RaisePropertyChanged("WorkingMode");
			}
		}

		public ICommand SetCommand
		{
			get { return _setCommand ?? (_setCommand = DelegateCommandFactory.Create(() => { DoWorkMode(WorkModeOperation.Set); })); }
		}

		public ICommand LoadCommand
		{
			get { return _loadCommand ?? (_loadCommand = DelegateCommandFactory.Create(() => { DoWorkMode(WorkModeOperation.Get); })); }
		}

		#endregion // ITabItemViewModel Implementation

		#region Constructor

		/// <summary>
		/// The model must not be null, because its CANopenMaster is read immediately; the working
		/// mode starts as Master.
		/// </summary>
		public MasterPropertyViewModel(CANopenConfigInfoModel canOpenConfigInfoModel)
		{
			this.CANopenConfigInfoModel = canOpenConfigInfoModel;
			this.master = canOpenConfigInfoModel.CANopenMaster;

			this.DisplayName = UIFrameworkManager.LanguageManager.GetString("NWC_CANopen_MASTER_PROPERTY");

			_workMode = WorkingMode.Master;
		}

		#endregion // Constructor

		#region Method

		/// <summary>
		/// Reloads the tab title so it follows the newly selected language.
		/// </summary>
		protected override void OnLanguageChanged()
		{
			this.DisplayName = UIFrameworkManager.LanguageManager.GetString("NWC_CANopen_MASTER_PROPERTY");

			base.OnLanguageChanged();
		}


		/// <summary>
		/// When the link check fails, the current-mode text is cleared and an error box is shown
		/// without any request being sent. Otherwise the flag is reset before dispatching, so a
		/// completion left over from an earlier request cannot end the new wait.
		/// </summary>
		private void DoWorkMode(WorkModeOperation workModeOperation)
		{
			this.IsLoadingDecoratorVisible = true;
			if (this.CANopenConfigInfoModel.PlcCommProcMgr.VerifyCommgrCommunication() == Communication.CommProcessMgr.VerifyCommgrResultType.VERIFY_COMM_OK)
			{
				this.isFinishWorkModeOperationCommunication = false;

				if (workModeOperation == WorkModeOperation.Set)
				{
					SetWorkMode();
				}
				else if (workModeOperation == WorkModeOperation.Get)
				{
					GetWorkMode();
				}
			}
			else
			{
				this.CurrentCANopenMode = string.Empty;
				MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_ERROR_CHECK_SETTING"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), "", MessageBoxButton.OK, MessageBoxImage.Error);
			}
			this.IsLoadingDecoratorVisible = false;
		}

		private bool isFinishWorkModeOperationCommunication = false;

		/// <summary>
		/// The handler is attached before ExeSetWorkingMode is called, so a completion raised
		/// during that call is still seen.
		/// </summary>
		private void SetWorkMode()
		{
			this.CANopenConfigInfoModel.PlcCommProcMgr.OnFinishSetWorkingMode += PlcCommProcMgr_OnFinishSetWorkingMode;
			this.CANopenConfigInfoModel.PlcCommProcMgr.ExeSetWorkingMode(this._workMode, this.master);

            // 等待CommProgess Action回 這邊要收到回應在往下執行, 因為要先更新通訊上面的Label寫模式
			System.Threading.SpinWait.SpinUntil(() => { return isFinishWorkModeOperationCommunication; }, 30000);

			// After a 30000 ms timeout, SpinUntil returns false and the method carries on;
			// detaching here stops the handler from reacting to a later completion.
			this.CANopenConfigInfoModel.PlcCommProcMgr.OnFinishSetWorkingMode -= PlcCommProcMgr_OnFinishSetWorkingMode;
		}

		private void GetWorkMode()
		{
			// The current-mode text is cleared first, so it stays empty when the reply fails,
			// times out or reports a mode other than Master or Slave.
			this.CurrentCANopenMode = string.Empty;
			this.CANopenConfigInfoModel.PlcCommProcMgr.OnFinishGetWorkingMode += PlcCommProcMgr_OnFinishGetWorkingMode;
			this.CANopenConfigInfoModel.PlcCommProcMgr.ExeGetWorkingMode();


			// Waits at most 5000 ms, a shorter wait than the 30000 ms used by SetWorkMode.
			System.Threading.SpinWait.SpinUntil(() => { return isFinishWorkModeOperationCommunication; }, 5000);

			this.CANopenConfigInfoModel.PlcCommProcMgr.OnFinishGetWorkingMode -= PlcCommProcMgr_OnFinishGetWorkingMode;
		}

		/// <summary>
		/// The flag is raised before the display update is handed to InvokeHelper.Invoke, which
		/// ends the spin wait in GetWorkMode. For a Failure result the mode text is cleared, and an
		/// error-list entry is added only for the one exception code checked here.
		/// </summary>
		private void PlcCommProcMgr_OnFinishGetWorkingMode(WorkingMode workMode, string exception, ResultStatus result)
		{
			isFinishWorkModeOperationCommunication = true;

			InvokeHelper.Invoke((obj) =>
			{
				switch (result)
				{
					case ResultStatus.Success:
						if (workMode == WorkingMode.Master)
						{
							this.CurrentCANopenMode = UIFrameworkManager.LanguageManager.GetString("NWC_Canopen_WorkMode_Master");
						}
						else if (workMode == WorkingMode.Slave)
						{
							this.CurrentCANopenMode = UIFrameworkManager.LanguageManager.GetString("NWC_Canopen_WorkMode_Slave");
						}
						break;
					case ResultStatus.Failure:
						this.CurrentCANopenMode = string.Empty;
						if (exception == "0200.0007")
						{
							UIFrameworkManager.ErrorListManager.AddItem(
								new ErrorListItem(
									ErrorListType.ErrorList,
									ErrorListItemType.Output,
									UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL"),
									"CANopen DS301",
									this.master.Name));

							UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.ErrorList);
						}
						break;
				}
			}, null, false);
		}

		/// <summary>
		/// A Success result shows a confirmation box whose text comes from the
		/// NWC_Canopen_Re_PowerOn key. A Failure result maps each of three exception codes to a
		/// localized message and always adds an error-list entry; for any other code errorMsg stays
		/// empty and the entry is added with that empty text.
		/// </summary>
		private void PlcCommProcMgr_OnFinishSetWorkingMode(string exception, ResultStatus result)
		{
			isFinishWorkModeOperationCommunication = true;

			switch (result)
			{
				case ResultStatus.Failure:
					string errorMsg = string.Empty;
					if (exception == "0200.0007")
					{
						errorMsg = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL");
					}
					else if (exception == "0200.0019")
					{
						errorMsg = UIFrameworkManager.LanguageManager.GetString("COM_E_NO_RESPONSE");
					}
					else if (exception == "0200.0018")
					{
						errorMsg = UIFrameworkManager.LanguageManager.GetString("COM_E_UNKNOWN_ERROR");
					}

					UIFrameworkManager.ErrorListManager.AddItem(
						new ErrorListItem(
							 ErrorListType.ErrorList,
							 ErrorListItemType.Output,
							errorMsg, "CANopen DS301", this.master.Name));
					UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.ErrorList);
					break;
				case ResultStatus.Success:
					{
						MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("NWC_Canopen_Re_PowerOn"),
					UIFrameworkManager.LanguageManager.GetString("BOP_Confirmation"), "", MessageBoxButton.OK, MessageBoxImage.Information);
					}
					break;
			}
		}
		#endregion

		protected override void OnDispose()
		{
			base.OnDispose();
		}

		~MasterPropertyViewModel()
		{
		}
	}
}
