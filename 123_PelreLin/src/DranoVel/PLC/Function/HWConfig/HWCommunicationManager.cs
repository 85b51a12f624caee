/*
 * Converts the hardware configuration's virtual racks into physical module records for download to
 * the controller, and runs the online checks around that communication. The constructor takes the
 * communication process manager from the plc resource and then wires events, so a change to one of
 * the module setting manager's view-loading or on-screen properties calls the abstract
 * TriggerHWOnline. During rack conversion, each module whose parameters are found is added to
 * ModuleParameterList by rack and slot. SetDownloadInfoToParameterEditor later hands the converted
 * rack list and that dictionary to the parameter unit. Derived classes supply the scan, online and
 * rack-format steps, and Dispose unhooks the property handler and drops the held references.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.EnumData;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DIAStudio.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.Plc.Function.Parameter;
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.ProjectFile.Latest;
using RegisterType = PelreLin.DranoVel.Configuration.CommonModel.EnumData.RegisterType; // Latest also has one (log rows)
using PelreLin.DranoVel.Localization.Resources;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using System.Xml.Linq;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
using PelreLin.DranoVel.Plc.Function.HWConfig;
using PelreLin.DranoVel.Plc.Function.Parameter;

namespace PelreLin.DranoVel.Plc.Function.HWConfig
{
    /// <summary>
    /// It is used for implementing Communication-relative methods, and can be triggered by 2 roles. 
    /// One is by pressing the buttons in the Ribbon area, and the another one is triggered by HW configuration data changed.
    /// </summary>
    public abstract class HWCommunicationManager : NotifyPropertyChanged, IHWCommunicationManager
	{
		/// <summary>
		/// Raised only through RaiseConfirmConnectionCPUToRTU, with this manager as sender and
		/// empty arguments.
		/// </summary>
		public event EventHandler ConfirmConnectionCPUToRTU;

		/// <summary>
		/// Raised through RaiseDownloadRTUParameterCompleted; handlers receive only the module
		/// whose download finished, with no sender.
		/// </summary>
		public event Action<IControllerModuleBase> DownloadRTUParameterCompleted;

		/// <summary>
		/// Volatile, so a read on one thread sees the latest value written on another instead of a
		/// cached copy.
		/// </summary>
		protected volatile bool IsHWRealGoOnLine = false;

		/// <summary>
		/// Result of the last label-name check, written by the finish-event handler and returned by
		/// IsOnlineCheckPassLabelName.
		/// </summary>
		private bool IsOnlineCheckRlt_LabelName;

		/// <summary>
		/// Set true by the finish-event handler; the polling loop in IsOnlineCheckPassLabelName
		/// waits on it.
		/// </summary>
		private bool IsOnlineCheckRlt_LabelName_Finished;

		/// <summary>
		/// Captured at construction, so the instance must be built on a thread that has a
		/// synchronization context, such as the UI thread; without one,
		/// FromCurrentSynchronizationContext throws InvalidOperationException.
		/// </summary>
		protected TaskScheduler CurrentScheduler { get; } = TaskScheduler.FromCurrentSynchronizationContext();

		protected CommProcessManager CommunicationProcessMgr { get; private set; }

		/// <summary>
		/// Single sink for the log lines, error-list entries and message boxes used throughout this
		/// class.
		/// </summary>
		protected HWMsg HWMsg { get; } = new HWMsg();

		/// <summary>
		/// Filled by ConvVirtualRackToPhyModule, one entry per module whose parameters were found.
		/// </summary>
		protected Dictionary<ModuleLocation, PlcParameterSetting> ModuleParameterList { get; private set; } = new Dictionary<ModuleLocation, PlcParameterSetting>();

		protected XElement CpuIOMappingXml { get; set; }

		protected HWModuleManager HWModuleManager { get; private set; }

		protected ModuleSettingManager ModuleSettingManager { get; private set; }

		protected IPlcResource PlcResource { get; private set; }

		/// <summary>
		/// Prefix for message box text: the localized hardware-configuration caption followed by a
		/// colon and a space.
		/// </summary>
		protected string Title => Language.HWC_HWconfig + ": ";

		public Func<string, string> GetRTUCommunicationIPAddress { get; set; }

		/// <summary>
		/// it is raised by HW Online.
		/// </summary>
		public virtual event EventHandler IOScanedEvent;


		protected const int NULL_LOOP_COUNT_FOR_COMMUNICATION_DELAY = 0;

		protected abstract void Event_HW_IOScan(FieldbusType selectedRemoteNetworkView);

		/// <summary>
		/// Called each time one of the three watched ModuleSettingManager properties changes.
		/// </summary>
		protected abstract void TriggerHWOnline();

		/// <summary>
		/// Supplies the IOModuleDataInfo that SetDownloadInfoToParameterEditor passes to the
		/// parameter unit.
		/// </summary>
		protected abstract IOModuleDataInfo ConvVirtualRackListToProtocolFormat(VirtualRackList rackList);

		protected abstract void HWOnline(bool isGoOnLine, FieldbusType selectedRemoteNetworkView);

		public abstract bool IsOnlineCheckPassHWArrangement();
		/// <summary>
		/// The three references are stored before InitialEvents runs because the hooks it calls
		/// subscribe to ModuleSettingManager. Those hooks are virtual and run before any derived
		/// constructor body, so overrides see only base-class state at that point.
		/// </summary>
		public HWCommunicationManager(IPlcResource plcResource, ModuleSettingManager msManager, HWModuleManager hwModuleMgr)
		{
			PlcResource = plcResource;
			ModuleSettingManager = msManager;
			HWModuleManager = hwModuleMgr;

			CommunicationProcessMgr = plcResource.Communication.ProcessManager;
			InitialEvents();
		}

		/// <summary>
		/// The base version returns a new empty list; overrides fill in the four tuple items.
		/// </summary>
		public virtual List<Tuple<bool, int, string, List<uint>>> GetModulesErrorCode()
		{
			var rlt = new List<Tuple<bool, int, string, List<uint>>>();
			return rlt;
		}

		/// <summary>
		/// Rejects a null module, then forwards with no rack and no confirmation message. The base
		/// Event_RequestToIOScan is empty, so a scan happens only when a derived class overrides
		/// it.
		/// </summary>
		public void ScanRtuScm(FieldbusType fieldbusType, IControllerModuleBase controllerModuleBase)
		{
			if (controllerModuleBase == null)
			{
				throw new ArgumentNullException(nameof(controllerModuleBase));
			}

			Event_RequestToIOScan(fieldbusType, null, controllerModuleBase, false);
		}

		protected virtual void Event_RequestToIOScan(FieldbusType fieldbusType, IVirtualRack rack, IControllerModuleBase mainModule, bool IsShowConfirmMsg)
		{

		}

		/// <summary>
		/// Any of the three view-state properties triggers an online refresh; every other property
		/// name is ignored.
		/// </summary>
		protected void UpdateActionWhenViewChange(object sender, PropertyChangedEventArgs e)
		{
			switch (e.PropertyName)
			{
				case nameof(ModuleSettingManager.IsViewLoadingDone_ModuleSettingBaseTableView):
				case nameof(ModuleSettingManager.IsViewLoadingDone_ModuleSettingBaseView):
				case nameof(ModuleSettingManager.IsViewShowOnScreen):
					TriggerHWOnline();
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// An override should call this base method so that view changes still reach
		/// TriggerHWOnline; Dispose removes this handler unconditionally.
		/// </summary>
		protected virtual void InitEventOfModuleSettingManager()
		{
			ModuleSettingManager.PropertyChanged += UpdateActionWhenViewChange;
		}

		protected virtual void InitEventOfHWModuleManager()
		{
		}

		protected void RaiseConfirmConnectionCPUToRTU()
		{
			// The null-conditional invoke makes raising with no subscribers a no-op.
			ConfirmConnectionCPUToRTU?.Invoke(this, EventArgs.Empty);
		}

		protected void RaiseDownloadRTUParameterCompleted(IControllerModuleBase module)
		{
			DownloadRTUParameterCompleted?.Invoke(module);
		}

		/// <summary>
		/// Module setting events are wired before hardware module events.
		/// </summary>
		private void InitialEvents()
		{
			InitEventOfModuleSettingManager();
			InitEventOfHWModuleManager();
		}


		/// <summary>
		/// Shows the loading icon while the process manager verifies the link and clears it before
		/// any report. It returns true only for VERIFY_COMM_OK. A missing process manager or any
		/// other result adds an error-list entry, shows a warning box and returns false.
		/// </summary>
		protected bool IsCommunicationWork()
		{
			var rlt = false;

			ModuleSettingManager.PopLoadingIcon = true;

			if (CommunicationProcessMgr != null)
			{
				var isCommrWork = CommunicationProcessMgr.VerifyCommgrCommunication();
				if (isCommrWork == VerifyCommgrResultType.VERIFY_COMM_OK)
				{
					rlt = true;
				}
				else
				{
					rlt = false;
				}
			}
			else
			{
				rlt = false;
			}

			ModuleSettingManager.PopLoadingIcon = false;

			if (!rlt)
			{
				// The error-list entry is tagged with the CPU's project tree display name.
				HWMsg.MessageToErrorList(ErrorListItemType.Error, PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("HWC_MSG_CONFIRM_COMMUICATION_SETTING"), PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_HWconfig"), ModuleSettingManager.CpuHWinfo.mainDeviceProjectTreeNodeDisplayName);
				string strMsg = Title + "\r\n" + PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("HWC_MSG_CONFIRM_COMMUICATION_SETTING");
				HWMsg.MessageBox(strMsg, PelreLin.DranoVel.UIFramework.UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning"), MessageBoxImage.Warning);
			}

			return rlt;
		}


		/// <summary>
		/// Passes ModuleParameterList as filled by earlier ConvVirtualRackToPhyModule calls, after
		/// the abstract conversion of the current rack list.
		/// </summary>
		public void SetDownloadInfoToParameterEditor()
		{
			var info = ConvVirtualRackListToProtocolFormat(ModuleSettingManager.VirtualRackList);

			PlcResource.ParameterUnit.SetIOModuleDataInfo(info);
			PlcResource.ParameterUnit.SetModuleParameterList(ModuleParameterList);
		}

		/// <summary>
		/// Falls back to Local and writes a log line when the manager or its remote-network model
		/// is missing.
		/// </summary>
		public FieldbusType GetCurrentFieldbusType()
		{
			FieldbusType fieldType = FieldbusType.Local;

			if (ModuleSettingManager != null && ModuleSettingManager.ModuleRemoteNetwork != null)
			{
				fieldType = ModuleSettingManager.ModuleRemoteNetwork.SelectedNetwork;
			}
			else
			{
				HWMsg.WriteToLog("Fail to get teh current selected SelectedNetwork");
			}

			return fieldType;
		}

		/// <summary>
		/// In HW, we will trigger few parts to read formula code. One is from parameter when Parameter View loading done,another one is from HW.
		/// Normal case, HW will perform 1st case onle, but during COde 1.46's conversion, some parameter code will be deleted, except regenerating formula code.
		/// This will cause open parameter happened before HW initial, and result in CPU&Parameter MishMash issue.
		/// Till to 1.49, we still have HW build new Parameter, the benefit will be clean Parameter & HW configuartion each other, the risk will be start up process happened somehow.
		/// Eventually, We can't cancel out Parameter's module code trigger.
		/// Here, we still to cancel out future parameter update code triggered.
		/// </summary>
		/// <param name="registerOrNot"></param>
		public virtual void RegisterUploadEventFromParameter(bool registerOrNot)
		{
		}

		/// <summary>
		/// BeginInvoke queues the rack-list update on the UI dispatcher and returns at once. The
		/// null checks run inside the queued action, when it executes, not at call time.
		/// </summary>
		protected void OnLine_RemoveSyncBackModuleList(bool isGoOnLine, FieldbusType selectedRemoteNetworkView)
		{
			//Work around to prevent cross thread exception.
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				if (ModuleSettingManager != null && ModuleSettingManager.VirtualRackList != null)
				{
					ModuleSettingManager.VirtualRackList.OnLine_RemoveSyncBackModuleList(isGoOnLine, selectedRemoteNetworkView);
				}
			}));
		}

		/// <summary>
		/// Resets both flags, subscribes, starts the check and then polls. For example, a finish
		/// event after 2.5 s ends the wait in the third round and returns the handler's result. The
		/// handler is removed before returning, so later events no longer reach the flags.
		/// </summary>
		public bool IsOnlineCheckPassLabelName()
		{
			int i = 0;
			IsOnlineCheckRlt_LabelName = false;
			IsOnlineCheckRlt_LabelName_Finished = false;
			// Subscribing before the check starts means a finish event raised synchronously inside
			// ExeControllerLabelNameCheck is still caught.
			CommunicationProcessMgr.OnFinishLabelNameCheckEvent += CommunicationProcessMgr_OnFinishLabelNameCheckEvent;
			CommunicationProcessMgr.ExeControllerLabelNameCheck();
			// Blocks the calling thread for at most 10 rounds of up to 1000 ms each. If no finish
			// event arrives in that time, the method returns false.
			for (; !IsOnlineCheckRlt_LabelName_Finished && i < 10; i++)
			{
				SpinWait.SpinUntil(() => IsOnlineCheckRlt_LabelName_Finished, 1000);
			}
			CommunicationProcessMgr.OnFinishLabelNameCheckEvent -= CommunicationProcessMgr_OnFinishLabelNameCheckEvent;
			return IsOnlineCheckRlt_LabelName;
		}

		/// <summary>
		/// With Success status, the check's own boolean is passed through; any other status counts
		/// as a failed check. The finished flag is set last, after the result is stored.
		/// </summary>
		private void CommunicationProcessMgr_OnFinishLabelNameCheckEvent(bool arg1, ResultStatus arg2)
		{
			if (arg2 == ResultStatus.Success)
			{
				IsOnlineCheckRlt_LabelName = arg1;
			}
			else
			{
				IsOnlineCheckRlt_LabelName = false;
			}
			IsOnlineCheckRlt_LabelName_Finished = true;
		}

		/// <summary>
		/// The base version returns an already completed task and ignores the token; overrides do
		/// the actual download.
		/// </summary>
		public virtual Task DownloadAllEIPRtuParamtersAsync(CancellationToken cancellationToken = default(CancellationToken))
		{
			return Task.CompletedTask;
		}

		public virtual void UploadAllEIPRtuParamters()
		{
		}

		#region Protected

		/// <summary>
		/// Appends one PhysicalModule per non-dummy module. For each module whose parameters are
		/// found, it records the module in ModuleParameterList and attaches its download data. Rack
		/// types other than main and remote give an empty collection.
		/// </summary>
		public ObservableCollection<PhysicalModule> ConvVirtualRackToPhyModule(IVirtualRack srcRack, int rackIndex)
		{
			ObservableCollection<PhysicalModule> modules = new ObservableCollection<PhysicalModule>();
			int moduleCount = srcRack.ModuleLists.Count;
			//Main Rack
			if (srcRack.RackType == EnumRackType.VIRTUAL_MAIN)
			{
				var cpuIdx = srcRack.RetIndexOfCPUModule();
				// The CPU's index is the reference for main-rack slot numbers; a main rack with no
				// MainCPU module throws NullReferenceException on the next line.
				var cpuModule = srcRack.ModuleLists.FirstOrDefault(x => x.ModuleType == HWProductFunction.MainCPU);
				int rackNo = cpuModule.Index;

				foreach (IControllerModuleBase controllerBase in srcRack.ModuleLists)
				{
					// Skips the CPU itself and dummy modules. Every main-rack module is reported
					// as rack 1.
					if (controllerBase.Index != rackNo && !controllerBase.IsDummyModule)
					{
						int rackPosNo = 1; //Main rack no
						int slotNo;
						// A module after the CPU takes its distance from it as its slot: CPU at
						// index 2 and module at index 5 give slot 3. A module before the CPU gets
						// slot 8 minus its index only on the device type tested next, so index 1
						// gives slot 7; on other devices it is skipped.
						if (controllerBase.Index > rackNo)
						{
							slotNo = controllerBase.Index - rackNo;
						}
						else if (PlcResource.Device is PLC.DVP_ES3 && controllerBase.Index < rackNo)
						{
							slotNo = 8 - controllerBase.Index;
						}
						else
						{
							continue;
						}

						PhysicalModule physicalModule = ConvPLCModuleToPhyModule(controllerBase, rackPosNo, slotNo);
						// Insert at Count appends, so modules keep rack order.
						modules.Insert(modules.Count, physicalModule);

						var isGetParam = false;
						// The out flag reports whether the lookup succeeded, and paraIns is used
						// only when it is true.
						var paraIns = HWModuleManager.GetParameterByModuleID(controllerBase.ID, out isGetParam);

						if (isGetParam)
						{
							InsertModuleInfoIntoModuleParameterList(rackPosNo, slotNo, paraIns);

							physicalModule.ParameterData = paraIns.GetParameterDataForCommunicationDownload(true);
						}
						else
						{
							HWMsg.WriteToLog("HWConfig: Don't find parameter info,Rack No:" + rackPosNo + " Slot No:" + slotNo + " PartName :" + controllerBase.ModuleType);
						}
					}
				}
			}
			//Remote Rack
			else if (srcRack.RackType == EnumRackType.VIRTUAL_REMOTE)
			{
				// Remote racks are numbered from 2 upward: rackIndex 0 becomes rack 2 and
				// rackIndex 1 becomes rack 3, since rack 1 is the main rack.
				int rackPosNo = rackIndex + 2;
				for (int i = 0; i < moduleCount; i++)
				{
					// The slot is the raw list position, so dummy modules still take a number:
					// with a dummy at position 1, the next real module gets slot 2.
					int slotNo = i;
					var mmodule = srcRack.ModuleLists[i];
					if (!mmodule.IsDummyModule)
					{
						PhysicalModule pModule = ConvRemoteRackPLCModuleToPhyModule(mmodule, rackPosNo, slotNo, srcRack.FieldBusType);
						modules.Insert(modules.Count, pModule);

						var isGetParam = false;
						var paraIns = HWModuleManager.GetParameterByModuleID(mmodule.ID, out isGetParam);
						if (isGetParam)
						{
							InsertModuleInfoIntoModuleParameterList(rackPosNo, slotNo, paraIns);

							pModule.ParameterData = paraIns.GetParameterDataForCommunicationDownload(true);
						}
						else
						{
							HWMsg.WriteToLog("HWConfig: Don't find parameter info,Remote Rack No:" + rackPosNo + " Slot No:" + slotNo + " PartName :" + mmodule.ModuleType);
						}
					}
				}
			}

			return modules;
		}

		/// <summary>
		/// Builds the download record for a main-rack module. A null module yields a record with an
		/// empty ConfigData and default rack and slot.
		/// </summary>
		protected PhysicalModule ConvPLCModuleToPhyModule(IControllerModuleBase srcModule, int rackNo, int slotNo)
		{
			PhysicalModule physicalModule = new PhysicalModule();
			ConfigData config = new ConfigData();
			physicalModule.ConfigData = config;

			if (srcModule != null)
			{
				physicalModule.RackNo = rackNo;
				physicalModule.SlotNo = slotNo;
				physicalModule.IsSupportFunctionCard = srcModule.IsSupportExtenCard;

				// The product code is the serial number up to the first '|'. The module ID is that
				// code from its third character on, read as hex, so "AB1234|x" gives 0x1234. More
				// than four hex digits there makes ushort.Parse throw OverflowException.
				string ProdCode = srcModule.DDF.Product.SerialNumber;
				if (ProdCode.Contains("|"))
				{
					ProdCode = ProdCode.Split('|')[0];
				}
				physicalModule.ConfigData.moduleID = ushort.Parse(ProdCode.Substring(2), NumberStyles.HexNumber);
				// The dot-separated hex parts fill the array from its end, so "1.2A.03" gives {0,
				// 0x01, 0x2A, 0x03}. More than four parts push the index below zero and throw.
				byte[] version = new byte[4];
				var len = version.Length;
				foreach (var x in srcModule.DDF.CurrentVersion.Split('.').Select(y => Byte.Parse(y, NumberStyles.HexNumber)).Reverse())
				{
					version[--len] = x;
				}
				physicalModule.ConfigData.version = version;
				// Every start and length field is zeroed, so only those picked by the register
				// types below carry values.
				physicalModule.ConfigData.xStartNo = 0;
				physicalModule.ConfigData.xLength = 0;
				physicalModule.ConfigData.yStartNo = 0;
				physicalModule.ConfigData.yLength = 0;
				physicalModule.ConfigData.dInStartNo = 0;
				physicalModule.ConfigData.dInLength = 0;
				physicalModule.ConfigData.dOutStartNo = 0;
				physicalModule.ConfigData.dOutLength = 0;
				physicalModule.ConfigData.buffer1_D_StartNo = 0;
				physicalModule.ConfigData.buffer2_D_StartNo = 0;

				// Word registers go to the D-in fields with a 16-bit start. Discrete inputs go to
				// the X fields, whose start is cast to byte, so a start of 300 keeps only its low
				// 8 bits (44). Lengths are byte casts in both cases.
				switch (srcModule.RegInputType)
				{
					case RegisterType.Register:
						physicalModule.ConfigData.dInStartNo = (ushort)srcModule.RegInputAddressStart;
						physicalModule.ConfigData.dInLength = (byte)srcModule.RegInputAddressLength;
						break;
					case RegisterType.DiscreteInput:
						physicalModule.ConfigData.xStartNo = (byte)srcModule.RegInputAddressStart;
						physicalModule.ConfigData.xLength = (byte)srcModule.RegInputAddressLength;
						break;
					case RegisterType.None:
						break;
					default:
						HWMsg.WriteToLog("HWConfig: input register type error of " + srcModule.ModuleName + "Rack No:" + rackNo + " Slot No:" + slotNo + " type :" + srcModule.RegInputType);
						break;
				}

				// The output side mirrors the input side: registers go to the D-out fields and
				// coils to the Y fields. Unknown types are only logged and leave the fields at
				// zero.
				switch (srcModule.RegOutputType)
				{
					case RegisterType.Register:
						physicalModule.ConfigData.dOutStartNo = (ushort)srcModule.RegOutputAddressStart;
						physicalModule.ConfigData.dOutLength = (byte)srcModule.RegOutputAddressLength;
						break;
					case RegisterType.Coil:
						physicalModule.ConfigData.yStartNo = (byte)srcModule.RegOutputAddressStart;
						physicalModule.ConfigData.yLength = (byte)srcModule.RegOutputAddressLength;
						break;
					case RegisterType.None:
						break;
					default:
						HWMsg.WriteToLog("HWConfig: output register type error of " + srcModule.ModuleName + "Rack No:" + rackNo + " Slot No:" + slotNo + " type :" + srcModule.RegOutputType);
						break;
				}

				// For a PLC module with an extension card, the input start of each of the first
				// two function cards, where present, becomes a buffer start. Slots 0 and 1 are
				// indexed without a count check, so the list must hold at least two entries.
				if (srcModule.IsSupportExtenCard == true && srcModule.ModuleType == HWProductFunction.PLC)
				{
					if (srcModule.FCCardBaseList[0] != null)
					{
						var fc = srcModule.FCCardBaseList[0];
						physicalModule.ConfigData.buffer1_D_StartNo = (ushort)(fc.RegInputAddressStart);
					}
					if (srcModule.FCCardBaseList[1] != null)
					{
						var fc = srcModule.FCCardBaseList[1];
						physicalModule.ConfigData.buffer2_D_StartNo = (ushort)(fc.RegInputAddressStart);
					}
					var isGetParam = false;
					var paraIns = HWModuleManager.GetParameterByModuleID(srcModule.ID, out isGetParam);
					//Code 1.47, Plc Digital Out not support any more;
					//Disable temporarily.
					string searchParam = string.Format("Param-{0}", ParameterGroup.DigChOutput);
					if ((paraIns as Function.Parameter.PlcParameterSetting)?.GetParameterById(searchParam, false) != null)
					{
					}
				}
				else if (srcModule.ModuleType == HWProductFunction.PLC)
				{
					// Without extension-card support, only the first card is read, and a null or
					// empty card list leaves buffer1 at zero.
					if (srcModule.FCCardBaseList?.Count > 0 && srcModule.FCCardBaseList[0] != null)
					{
						var fc = srcModule.FCCardBaseList[0];
						physicalModule.ConfigData.buffer1_D_StartNo = (ushort)(fc.RegInputAddressStart);
					}
				}
			}

			return physicalModule;
		}

		/// <summary>
		/// Each call creates a new ModuleLocation key, and that class overrides neither Equals nor
		/// GetHashCode. So a repeated rack and slot pair is stored as a separate entry rather than
		/// rejected by Add. A parameter instance that is not a PlcParameterSetting is stored as
		/// null.
		/// </summary>
		protected void InsertModuleInfoIntoModuleParameterList(int rackNo, int slotNo, IPlcParameterSetting parameterInstance)
		{
			var location = new ModuleLocation();
			location.RackNo = rackNo;
			location.SlotNo = slotNo;
			ModuleParameterList.Add(location, parameterInstance as PlcParameterSetting);
		}

		/// <summary>
		/// Remote-rack counterpart of ConvPLCModuleToPhyModule. The register and function-card
		/// handling is the same, but the module ID and version are taken differently.
		/// </summary>
		protected PhysicalModule ConvRemoteRackPLCModuleToPhyModule(IControllerModuleBase srcModule, int rackNo, int slotNo, FieldbusType fieldbusType)
		{
			PhysicalModule physicalModule = new PhysicalModule();
			ConfigData config = new ConfigData();
			physicalModule.ConfigData = config;

			if (srcModule != null)
			{
				physicalModule.RackNo = rackNo;
				physicalModule.SlotNo = slotNo;
				physicalModule.IsSupportFunctionCard = srcModule.IsSupportExtenCard;
				ushort moduleId = 0;

				// The module ID is the four characters at positions 10 to 13 of the product code,
				// read as hex; a shorter code throws ArgumentOutOfRangeException.
				moduleId = ushort.Parse(srcModule.DDF.Product.ProdCode.Substring(10, 4), NumberStyles.HexNumber);
				physicalModule.ConfigData.moduleID = moduleId;

				// For EtherNet/IP, dots and leading zeros are stripped, the last digit is dropped,
				// and the last four digits (left-padded with zeros) fill the two low bytes.
				// Example: "01.02.03" becomes "10203", then "1020", giving {0, 0, 0x10, 0x20}.
				if (fieldbusType == FieldbusType.EtherNetIP)
				{
					var ver = srcModule.DDF.CurrentVersion.Replace(".", string.Empty).TrimStart('0');
					if (string.IsNullOrEmpty(ver))
					{
						physicalModule.ConfigData.version = new byte[4];
					}
					ver = ver.Substring(0, ver.Length - 1).Trim();
					if (string.IsNullOrEmpty(ver))
					{
						physicalModule.ConfigData.version = new byte[4];
					}
					if (ver.Length >= 4)
					{
						ver = ver.Substring(ver.Length - 4);
					}
					else
					{
						ver = ver.PadLeft(4, '0');
					}
					byte ver1 = byte.Parse(ver.Substring(0, 2), NumberStyles.HexNumber);
					byte ver2 = byte.Parse(ver.Substring(2, 2), NumberStyles.HexNumber);
					physicalModule.ConfigData.version = new byte[] { 0, 0, ver1, ver2 };
				}
				else
				{
					// Other fieldbuses put the first three dot-separated hex parts into the last
					// three bytes, so "1.2.3" gives {0, 1, 2, 3}; fewer than three parts throw
					// IndexOutOfRangeException.
					string[] verComponent = srcModule.DDF.CurrentVersion.ToString().Split('.');
					byte ver1 = byte.Parse(verComponent[0], NumberStyles.HexNumber);
					byte ver2 = byte.Parse(verComponent[1], NumberStyles.HexNumber);
					byte ver3 = byte.Parse(verComponent[2], NumberStyles.HexNumber);
					physicalModule.ConfigData.version = new byte[] { 0, ver1, ver2, ver3 };
				}

				physicalModule.ConfigData.xStartNo = 0;
				physicalModule.ConfigData.xLength = 0;
				physicalModule.ConfigData.yStartNo = 0;
				physicalModule.ConfigData.yLength = 0;
				physicalModule.ConfigData.dInStartNo = 0;
				physicalModule.ConfigData.dInLength = 0;
				physicalModule.ConfigData.dOutStartNo = 0;
				physicalModule.ConfigData.dOutLength = 0;
				physicalModule.ConfigData.buffer1_D_StartNo = 0;
				physicalModule.ConfigData.buffer2_D_StartNo = 0;

				switch (srcModule.RegInputType)
				{
					case RegisterType.Register:
						physicalModule.ConfigData.dInStartNo = (ushort)srcModule.RegInputAddressStart;
						physicalModule.ConfigData.dInLength = (byte)srcModule.RegInputAddressLength;
						break;
					case RegisterType.DiscreteInput:
						physicalModule.ConfigData.xStartNo = (byte)srcModule.RegInputAddressStart;
						physicalModule.ConfigData.xLength = (byte)srcModule.RegInputAddressLength;
						break;
					case RegisterType.None:
						break;
					default:
						HWMsg.WriteToLog("HWConfig: input register type error of " + srcModule.ModuleName + "Rack No:" + rackNo + " Slot No:" + slotNo + " type :" + srcModule.RegInputType);
						break;
				}

				switch (srcModule.RegOutputType)
				{
					case RegisterType.Register:
						physicalModule.ConfigData.dOutStartNo = (ushort)srcModule.RegOutputAddressStart;
						physicalModule.ConfigData.dOutLength = (byte)srcModule.RegOutputAddressLength;
						break;
					case RegisterType.Coil:
						physicalModule.ConfigData.yStartNo = (byte)srcModule.RegOutputAddressStart;
						physicalModule.ConfigData.yLength = (byte)srcModule.RegOutputAddressLength;
						break;
					case RegisterType.None:
						break;
					default:
						HWMsg.WriteToLog("HWConfig: output register type error of " + srcModule.ModuleName + "Rack No:" + rackNo + " Slot No:" + slotNo + " type :" + srcModule.RegOutputType);
						break;
				}

				if (srcModule.IsSupportExtenCard == true && srcModule.ModuleType == HWProductFunction.PLC)
				{
					if (srcModule.FCCardBaseList[0] != null)
					{
						var fc = srcModule.FCCardBaseList[0];
						physicalModule.ConfigData.buffer1_D_StartNo = (ushort)(fc.RegInputAddressStart);
					}
					if (srcModule.FCCardBaseList[1] != null)
					{
						var fc = srcModule.FCCardBaseList[1];
						physicalModule.ConfigData.buffer2_D_StartNo = (ushort)(fc.RegInputAddressStart);
					}
					var isGetParam = false;
					var paraIns = HWModuleManager.GetParameterByModuleID(srcModule.ID, out isGetParam);

					//Code 1.47, Plc Digital Out not support any more;
					//Disable temporarily.
					string searchParam = string.Format("Param-{0}", ParameterGroup.DigChOutput);
					if ((paraIns as Function.Parameter.PlcParameterSetting)?.GetParameterById(searchParam, false) != null)
					{
					}
				}
				else if (srcModule.ModuleType == HWProductFunction.PLC)
				{
					if (srcModule.FCCardBaseList?.Count > 0 && srcModule.FCCardBaseList[0] != null)
					{
						var fc = srcModule.FCCardBaseList[0];
						physicalModule.ConfigData.buffer1_D_StartNo = (ushort)(fc.RegInputAddressStart);
					}
				}
			}

			return physicalModule;
		}

		#endregion Protected

		#region IDisposable

		private bool _isDisposed = false;
		/// <summary>
		/// A second call returns at once. Only the disposing path releases references; the
		/// finalizer path just sets the flag, following the standard dispose pattern.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (_isDisposed)
			{
				return;
			}
			if (disposing)
			{
				// The handler is removed before the manager reference is cleared, since the
				// reverse order would dereference null.
				ModuleSettingManager.PropertyChanged -= UpdateActionWhenViewChange;
				ModuleSettingManager = null;
				ModuleParameterList.Clear();
				ModuleParameterList = null;
				HWModuleManager = null;
				PlcResource = null;
				CommunicationProcessMgr = null;
			}
			_isDisposed = true;
		}

		/// <summary>
		/// Runs only if Dispose was never called, because Dispose suppresses finalization.
		/// </summary>
		~HWCommunicationManager()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Key type for ModuleParameterList, compared by reference because it has no equality
		/// overrides.
		/// </summary>
		public class ModuleLocation
		{
			public int RackNo { get; set; }
			public int SlotNo { get; set; }
		}

		/// <summary>
		/// Parameter groups of the PLC that the module conversion looks up by name ("Param-" + name).
		/// DigChOutput is the PLC's digital output channel group, no longer supported since code 1.47.
		/// </summary>
		private enum ParameterGroup
		{
			DigChOutput
		}
		#endregion IDisposable
	}
}
