/*
 * Builds and maintains the items behind a temperature-controller monitor view. For fixed lists of
 * device parameter addresses, it looks up each parameter definition, wraps it in a
 * TcTemperatureMonitorItem tied to the communication channel, and hands the items to the
 * TcTemperatureMonitor view model by position. Edits to setup items arrive through
 * PropertyChanged. They are written to the device, followed by targeted re-reads and view
 * switching, and a failed write triggers an error entry and a read-back. A background thread
 * started by StartMonitorTask does one full read, then polls the monitor area while the view is
 * open and online, and starts tasks that poll run and auto-tuning status. Device reads run on the
 * calling thread, but the Apply methods that push results into the view model are queued on the
 * WPF dispatcher.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Tc.Function.Communication;
using PelreLin.DranoVel.Tc.Product;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;

namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureMonitor
{
    /// <summary>
    /// Expected lifecycle: construct with a resource, call StartMonitorTask once the view is open
    /// and the device is online, and call StopMonitorTask after the view is closed or the device is
    /// offline. Call Dispose to detach the item handlers. Apart from the start and stop methods,
    /// public members assume the constructor ran to completion, because they use the item lists
    /// without null checks.
    /// </summary>
    public class TcTemperatureMonitorItemManager : ViewModelBase, IDisposable
    {
        #region Variable and Property
        /// <summary>
        /// These three references stay null when the constructor returns early on a missing
        /// resource, communication object or parameter setting, and so do all item lists.
        /// </summary>
        private TcTemperatureMonitor temperatureMonitor = null;
        private ITcTemperatureMonitorResource temperatureMonitorResource = null;
        private ITcCommunication tcCommunication = null;
        private LEDStatus tcLedStatus;
        /// <summary>
        /// Guards Dispose(bool) so that the unsubscribe runs at most once, whether it is reached
        /// from Dispose() or from the finalizer.
        /// </summary>
        private bool disposedValue = false;

        #region 定义 Monitor Thread
        /// <summary>
        /// Null means no monitor thread has been started, or the last one was joined by
        /// StopMonitorTask. StartMonitorTask uses this to refuse a second thread.
        /// </summary>
        private Thread monitorThread = null;
        #endregion

        #region 定义 Monitor Item List
        /// <summary>
        /// Each list is filled from the matching address list below, in the same order, and an
        /// address with no parameter definition is skipped. The Apply methods read several lists by
        /// index, so a skipped address shifts every later item into the wrong slot.
        /// </summary>
        private List<TcTemperatureMonitorItem> deviceInfoItemList = null;
        private List<TcTemperatureMonitorItem> monitorAreaItemList = null;
        private List<TcTemperatureMonitorItem> alarmSetupItemList = null;
        private List<TcTemperatureMonitorItem> generalSetupItemList = null;
        private List<TcTemperatureMonitorItem> funcSetupItemList_PID = null;
        private List<TcTemperatureMonitorItem> funcSetupItemList_ONOFF = null;
        private List<TcTemperatureMonitorItem> funcSetupItemList_Manual = null;
        private List<TcTemperatureMonitorItem> funcSetupItemList_Program = null;
        private List<TcTemperatureMonitorItem> tuningSetupItemList = null;
        private List<TcTemperatureMonitorItem> specialSetupItemList = null;
        #endregion

        #region 定义 ParameterAddress
        /// <summary>
        /// ApplyDeviceInfoItem assigns index 0 to StationNo and index 1 to FwVersion, so both
        /// addresses must resolve.
        /// </summary>
        private readonly List<int> deviceParameterAddress = new List<int>()
        {
            4209,
            4143,
        };
        /// <summary>
        /// Only the first five positions are assigned to view-model properties (PV, SV, the two
        /// outputs and the lamp item). The four items after them are still polled with the monitor
        /// area on every cycle. Address 4097 also appears in the setup list, which yields a second,
        /// separate item for the same register.
        /// </summary>
        private readonly List<int> monitorParameterAddress = new List<int>()
        {
            4096, // //?: PV (Input1 Value)
            4097, // //?: SV
            4114, // //?: OUT1
            4115, // //?: OUT2
            4138, // //?: Lamp Info
            4146, // //?: Setup1
            4147, // //?: Setup2
            4148, // //?: Setup3
            4149, // //?: Setup4
        };
        /// <summary>
        /// Positions 0 to 2 form the first alarm group and 3 to 5 the second.
        /// HandleAlarmModeDisableCases keys on the mode addresses 4128 and 4129 to lock or unlock
        /// the matching upper and lower items.
        /// </summary>
        private readonly List<int> alarmParameterAddress = new List<int>()
        {
            4128, // //?: ALARM MODE 1
            4132, // //?: ALARM1 UPPER
            4133, // //?: ALARM1 LOWER
            4129, // //?: ALARM MODE 2
            4134, // //?: ALARM2 UPPER
            4135, // //?: ALARM2 LOWER
        };
        /// <summary>
        /// ApplyGeneralSetupItem splits this list by position: when all nine resolve, 4101, 4200,
        /// 4201, 4202 and 2067 go to ItemsSource_Control, and 4100, 4097, 4098 and 4099 go to
        /// ItemsSource_Input. Later lookups rely on that split, for example 4200 and 2067 are
        /// searched in ItemsSource_Control and 4100 in ItemsSource_Input.
        /// </summary>
        private readonly List<int> setupParameterAddress = new List<int>()
        {
            4101, // //?: Control Mode
            4200, // //?: Run/Stop
            4201, // //?: Output1 Alarm
            4202, // //?: Output2 Alarm
            2067, // //?: Auto-Tuning
            4100, // //?: Input Type
            4097, // //?: SV (Set Point)
            4098, // //?: Input H Correction
            4099, // //?: Input L Correction
        };
        /// <summary>
        /// The Program list uses the same addresses but gets its own item objects.
        /// GetItemListForFunctionParameter picks 4103 or 4104 from here, and
        /// GetItemForHeatCoolOutput picks 4110 and 4111.
        /// </summary>
        private readonly List<int> funcParameterAddress_PID = new List<int>()
        {
            4105, // //?: PID Setup
            4106, // //?: LBA Function
            4107, // //?: LBA Time
            4103, // //?: Internal SV
            4108, // //?: SV Mode
            4104, // //?: SV Ramp Time
            4110, // //?: Heat/Cool Coef.
            4111, // //?: Heat/Cool DBand
        };
        /// <summary>
        /// GetItemListForFunctionParameter uses 4112 for output 1 and 4113 for output 2 when the
        /// control mode index is 1, and GetItemForHeatCoolOutput takes only 4111 from this list.
        /// </summary>
        private readonly List<int> funcParameterAddress_ONOFF = new List<int>()
        {
            4112,
            4113, // //?: SV Ramp Down Time
            4111, // //?: Heat/Cool DBand
        };
        /// <summary>
        /// 4114 and 4115 also appear in the monitor list, but the items built here are distinct
        /// objects, so a poll of the monitor area does not refresh them.
        /// </summary>
        private readonly List<int> funcParameterAddress_Manual = new List<int>()
        {
            4114, // //?: Initial Output
            4103, // //?: SV Reach Output HOLD
            4115, // //?: Preset OUT1
            4104, // //?: SV Ramp Time
            4116, // //?: Preset OUT2
            4117, // //?: Preset OUT3
        };
        private readonly List<int> funcParameterAddress_Program = new List<int>()
        {
            4105, // //?: PID Setup
            4106, // //?: LBA Function
            4107, // //?: LBA Time
            4103, // //?: Internal SV
            4108, // //?: SV Mode
            4104, // //?: SV Ramp Time
            4110, // //?: Heat/Cool Coef.
            4111, // //?: Heat/Cool DBand
        };
        /// <summary>
        /// The decimal-point item built in InitializeSpecialSetupItem is appended to
        /// ItemsSource_Tuning after this list is applied, which is why lookups by
        /// DOT_NUMBER_PARAM_VIRTUAL_ADDRESS search ItemsSource_Tuning.
        /// </summary>
        private readonly List<int> funcParameterAddress_Tuning = new List<int>()
        {
            2065, // //?: AT Mode
            4118, // //?: Setting Suit No.
        };
        #endregion

        private int spinWaitWindow = 300; // ONLY FOR SPINWAIT USAGE.
        /// <summary>
        /// SpinWait.SpinUntil with a predicate that always returns false simply waits out the full
        /// timeout in milliseconds. Each polling loop therefore pauses 500 ms after its reads, so
        /// one cycle lasts 500 ms plus the time the reads take.
        /// </summary>
        private int monitorTaskWindow = 500; // ONLY FOR SPINWAIT USAGE.
        #endregion

        #region Event
        public event EventHandler OnMonitorItemChanged;
        #endregion

        #region Constructor and Destructor
        /// <summary>
        /// The steps must run in this order: build every list, assign the lists to the view model,
        /// prime the decimal-separator handling, attach the change handlers, and only then derive
        /// the output, dual-output, alarm and decimal views from the current item values.
        /// </summary>
        public TcTemperatureMonitorItemManager(TcTemperatureMonitor temperatureMonitor, ITcTemperatureMonitorResource tcResource)
        {
            // Returning here leaves every field null. Dispose still works because
            // UnsubcribeAllMonitorItemEvents checks each list for null, but most other public
            // methods would throw.
            if (tcResource == null) return;
            if (tcResource.Communication == null) return;
            if (tcResource.ParameterSetting == null) return;

            this.temperatureMonitor = temperatureMonitor;
            this.temperatureMonitorResource = tcResource;
            this.tcCommunication = this.temperatureMonitorResource.Communication;

            #region Initialize
            this.InitializeDeviceInfoItem();
            this.InitializeMonitorAreaItem();
            this.InitializeAlarmSetupItem();
            this.InitializeGeneralSetupItem();
            this.InitializeFunctionSetupItem();
            this.InitializeTuningSetupItem();
            this.InitializeSpecialSetupItem();
            #endregion

            #region Apply
            // ApplyTuningSetupItem must run before ApplySpecialSetupItem, because the special
            // items are appended to ItemsSource_Tuning, which is only assigned by the tuning step.
            this.ApplyDeviceInfoItem();
            this.ApplyMonitorAreaItem();
            this.ApplyAlarmSetupItem();
            this.ApplyGeneralSetupItem();
            this.ApplyFunctionSetupItem();
            this.ApplyTuningSetupItem();
            this.ApplySpecialSetupItem();
            #endregion

            #region
            this.temperatureMonitor.RecordAllDynamicDecimalSeparatorItems();

            // The 4100 item is dereferenced without a null check, so the constructor throws if
            // that address was missing from the parameter setting or if the general list was split
            // differently.
            var itemInputType = this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Input, 4100);
            this.temperatureMonitor.ReloadSensorTypeForAllDecimalSeparatorItems(itemInputType.Value);
            #endregion

            // Handlers are attached only after every ItemsSource list is assigned, because
            // OnSetupAreaPropertyChanged looks items up in those lists.
            this.SubcribeAllMonitorItemEvents();

            #region
            TcTemperatureMonitorItem itemHeatCOEF;
            TcTemperatureMonitorItem itemDBand;
            // Reads the control mode from ItemsSource_Control, so the general setup items must
            // already be applied. The items returned depend on that mode and may be null.
            this.GetItemForHeatCoolOutput(out itemHeatCOEF, out itemDBand);

            var itemOutput1 = this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Control, 4201);
            var itemOutput2 = this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Control, 4202);
            this.temperatureMonitor.SwitchOutputAlarmArea(itemOutput1, itemOutput2);
            // Dual output is shown only when one output index is 0 and the other is 1. For example
            // (0,1) or (1,0) gives true, while (1,1) or (2,0) gives false.
            if ((itemOutput1.SelectIndex == 0 && itemOutput2.SelectIndex == 1) || (itemOutput1.SelectIndex == 1 && itemOutput2.SelectIndex == 0))
            {
                this.temperatureMonitor.SwitchDualOutputArea(true, itemHeatCOEF, itemDBand);
            }
            else
            {
                this.temperatureMonitor.SwitchDualOutputArea(false, itemHeatCOEF, itemDBand);
            }
            #endregion

            #region
            this.HandleAlarmModeDisableCases(this.temperatureMonitor.AlarmMode_1);
            this.HandleAlarmModeDisableCases(this.temperatureMonitor.AlarmMode_2);
            #endregion

            #region
            var itemDotNumber = this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Tuning, TcTemperatureMonitorItem.DOT_NUMBER_PARAM_VIRTUAL_ADDRESS);
            if (itemDotNumber != null)
            {
                this.temperatureMonitor.SwitchDecimalSeparatorItems(itemDotNumber.Value);
            }
            #endregion

        }

        /// <summary>
        /// Only the PropertyChanged handlers are released here. The monitor thread and any running
        /// poll tasks are not stopped by Dispose, so call StopMonitorTask separately.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                this.UnsubcribeAllMonitorItemEvents();

                disposedValue = true;
            }
        }

        /// <summary>
        /// Both this finalizer and Dispose() route through Dispose(bool), and disposedValue keeps
        /// the second call from detaching handlers again.
        /// </summary>
        ~TcTemperatureMonitorItemManager()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in 'Dispose(bool disposing)' method
            Dispose(disposing: true);
        }
        #endregion

        #region Initialize
        /// <summary>
        /// All Initialize methods follow the same pattern: a fresh list, one item per resolvable
        /// address in address order, and silent skipping of addresses the parameter setting does
        /// not know.
        /// </summary>
        private void InitializeDeviceInfoItem()
        {
            this.deviceInfoItemList = new List<TcTemperatureMonitorItem>();
            foreach (var address in this.deviceParameterAddress)
            {
                var parameterItem = this.temperatureMonitorResource.ParameterSetting.GetParameterByAddress(address);
                if (parameterItem != null)
                {
                    // Passing tcCommunication lets each item later read and write its own register
                    // through UploadValue and DownloadValue.
                    TcTemperatureMonitorItem newItem = new TcTemperatureMonitorItem(parameterItem, this.tcCommunication);
                    this.deviceInfoItemList.Add(newItem);
                }
            }
        }

        private void InitializeMonitorAreaItem()
        {
            this.monitorAreaItemList = new List<TcTemperatureMonitorItem>();
            foreach (var address in this.monitorParameterAddress)
            {
                var parameterItem = this.temperatureMonitorResource.ParameterSetting.GetParameterByAddress(address);
                if (parameterItem != null)
                {
                    TcTemperatureMonitorItem newItem = new TcTemperatureMonitorItem(parameterItem, this.tcCommunication);
                    this.monitorAreaItemList.Add(newItem);
                }
            }
        }

        private void InitializeAlarmSetupItem()
        {
            this.alarmSetupItemList = new List<TcTemperatureMonitorItem>();
            foreach (var address in this.alarmParameterAddress)
            {
                var parameterItem = this.temperatureMonitorResource.ParameterSetting.GetParameterByAddress(address);
                if (parameterItem != null)
                {
                    TcTemperatureMonitorItem newItem = new TcTemperatureMonitorItem(parameterItem, this.tcCommunication);
                    this.alarmSetupItemList.Add(newItem);
                }
            }
        }

        private void InitializeGeneralSetupItem()
        {
            this.generalSetupItemList = new List<TcTemperatureMonitorItem>();
            foreach (var address in this.setupParameterAddress)
            {
                var parameterItem = this.temperatureMonitorResource.ParameterSetting.GetParameterByAddress(address);
                if (parameterItem != null)
                {
                    TcTemperatureMonitorItem newItem = new TcTemperatureMonitorItem(parameterItem, this.tcCommunication);
                    this.generalSetupItemList.Add(newItem);
                }
            }
        }

        /// <summary>
        /// Builds the four function lists independently. The PID and Program lists share addresses
        /// but hold separate item objects, so an upload into one does not change the other.
        /// </summary>
        private void InitializeFunctionSetupItem()
        {
            #region
            this.funcSetupItemList_PID = new List<TcTemperatureMonitorItem>();
            foreach (var address in this.funcParameterAddress_PID)
            {
                var parameterItem = this.temperatureMonitorResource.ParameterSetting.GetParameterByAddress(address);
                if (parameterItem != null)
                {
                    TcTemperatureMonitorItem newItem = new TcTemperatureMonitorItem(parameterItem, this.tcCommunication);
                    this.funcSetupItemList_PID.Add(newItem);
                }
            }
            #endregion

            #region
            this.funcSetupItemList_ONOFF = new List<TcTemperatureMonitorItem>();
            foreach (var address in this.funcParameterAddress_ONOFF)
            {
                var parameterItem = this.temperatureMonitorResource.ParameterSetting.GetParameterByAddress(address);
                if (parameterItem != null)
                {
                    TcTemperatureMonitorItem newItem = new TcTemperatureMonitorItem(parameterItem, this.tcCommunication);
                    this.funcSetupItemList_ONOFF.Add(newItem);
                }
            }
            #endregion

            #region
            this.funcSetupItemList_Manual = new List<TcTemperatureMonitorItem>();
            foreach (var address in this.funcParameterAddress_Manual)
            {
                var parameterItem = this.temperatureMonitorResource.ParameterSetting.GetParameterByAddress(address);
                if (parameterItem != null)
                {
                    TcTemperatureMonitorItem newItem = new TcTemperatureMonitorItem(parameterItem, this.tcCommunication);
                    this.funcSetupItemList_Manual.Add(newItem);
                }
            }
            #endregion

            #region
            this.funcSetupItemList_Program = new List<TcTemperatureMonitorItem>();
            foreach (var address in this.funcParameterAddress_Program)
            {
                var parameterItem = this.temperatureMonitorResource.ParameterSetting.GetParameterByAddress(address);
                if (parameterItem != null)
                {
                    TcTemperatureMonitorItem newItem = new TcTemperatureMonitorItem(parameterItem, this.tcCommunication);
                    this.funcSetupItemList_Program.Add(newItem);
                }
            }
            #endregion
        }

        private void InitializeTuningSetupItem()
        {
            this.tuningSetupItemList = new List<TcTemperatureMonitorItem>();
            foreach (var address in this.funcParameterAddress_Tuning)
            {
                var parameterItem = this.temperatureMonitorResource.ParameterSetting.GetParameterByAddress(address);
                if (parameterItem != null)
                {
                    TcTemperatureMonitorItem newItem = new TcTemperatureMonitorItem(parameterItem, this.tcCommunication);
                    this.tuningSetupItemList.Add(newItem);
                }
            }
        }

        /// <summary>
        /// The decimal-point parameter comes from a dedicated lookup rather than an address list,
        /// and its item is built with the true flag and without the communication object used for
        /// the other items.
        /// </summary>
        private void InitializeSpecialSetupItem()
        {
            this.specialSetupItemList = new List<TcTemperatureMonitorItem>();

            TcTemperatureMonitorItem newItem;
            #region Decimal Separator
            var dotNumberParameter = this.temperatureMonitorResource.ParameterSetting.GetDotNumberParameter();
            if (dotNumberParameter != null)
            {
                newItem = new TcTemperatureMonitorItem(dotNumberParameter, true);
                this.specialSetupItemList.Add(newItem);
            }
            #endregion
        }
        #endregion

        #region Apply
        /// <summary>
        /// Called once from the constructor and again on the dispatcher after each full online
        /// read, so SwitchFirmwareParseLogic re-runs with the freshly uploaded firmware item.
        /// Indexing [0] and [1] assumes both device addresses resolved.
        /// </summary>
        private void ApplyDeviceInfoItem()
        {
            if (this.deviceInfoItemList != null)
            {
                this.temperatureMonitor.StationNo = this.deviceInfoItemList[0];
                this.temperatureMonitor.FwVersion = this.deviceInfoItemList[1];

                var currentItem = this.temperatureMonitor.FwVersion;
                if (currentItem != null)
                {
                    this.temperatureMonitor.SwitchFirmwareParseLogic(currentItem);
                }
            }
        }

        /// <summary>
        /// Queued on the dispatcher after every monitor-area poll, so the PV status and lamp area
        /// are recomputed from the latest values roughly every 500 ms. The list must hold at least
        /// five items.
        /// </summary>
        private void ApplyMonitorAreaItem()
        {
            if (this.monitorAreaItemList != null)
            {
                this.temperatureMonitor.PV = this.monitorAreaItemList[0];
                this.temperatureMonitor.SV = this.monitorAreaItemList[1];
                this.temperatureMonitor.OutputValue_1 = this.monitorAreaItemList[2];
                this.temperatureMonitor.OutputValue_2 = this.monitorAreaItemList[3];
                this.temperatureMonitor.LampInfo = this.monitorAreaItemList[4];

                var currentItem = this.temperatureMonitor.PV;
                if (currentItem != null)
                {
                    // The value is narrowed to a signed 16-bit short before SwitchPVStatus sees
                    // it.
                    this.temperatureMonitor.SwitchPVStatus((short)currentItem.Value);
                }

                var itemLampInfo = this.temperatureMonitor.LampInfo;
                if (itemLampInfo != null)
                {
                    this.temperatureMonitor.SwitchLampMonitorArea(itemLampInfo.Value);
                }
            }
        }

        /// <summary>
        /// The upper and lower items are assigned before the mode checks because
        /// HandleAlarmModeDisableCases writes IsReadOnly on them. The list must hold all six alarm
        /// items.
        /// </summary>
        private void ApplyAlarmSetupItem()
        {
            if (this.alarmSetupItemList != null)
            {
                this.temperatureMonitor.AlarmMode_1 = this.alarmSetupItemList[0];
                this.temperatureMonitor.AlarmUpper_1 = this.alarmSetupItemList[1];
                this.temperatureMonitor.AlarmLower_1 = this.alarmSetupItemList[2];
                this.temperatureMonitor.AlarmMode_2 = this.alarmSetupItemList[3];
                this.temperatureMonitor.AlarmUpper_2 = this.alarmSetupItemList[4];
                this.temperatureMonitor.AlarmLower_2 = this.alarmSetupItemList[5];

                this.HandleAlarmModeDisableCases(this.temperatureMonitor.AlarmMode_1);
                this.HandleAlarmModeDisableCases(this.temperatureMonitor.AlarmMode_2);
            }
        }

        /// <summary>
        /// GetRange needs at least nine items, otherwise it throws ArgumentException. Each call
        /// produces new shallow-copy lists holding the same item objects, so every general-area
        /// refresh replaces ItemsSource_Control and ItemsSource_Input and re-selects the function
        /// setup area from the control-mode SelectIndex.
        /// </summary>
        private void ApplyGeneralSetupItem()
        {
            if (this.generalSetupItemList != null)
            {
                this.temperatureMonitor.ItemsSource_Control = this.generalSetupItemList.GetRange(0, 5);
                this.temperatureMonitor.ItemsSource_Input = this.generalSetupItemList.GetRange(5, 4);

                var itemControlMode = this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Control, 4101);
                if (itemControlMode != null)
                {
                    this.temperatureMonitor.SwitchFunctionSetupArea(itemControlMode.SelectIndex);
                }
            }
        }

        /// <summary>
        /// Each function list is passed as a whole and then looked up by address through the
        /// ItemsSource_Functions properties.
        /// </summary>
        private void ApplyFunctionSetupItem()
        {
            #region PID
            if (this.funcSetupItemList_PID != null)
            {
                this.temperatureMonitor.ItemsSource_Functions_PID = this.funcSetupItemList_PID;
            }
            #endregion

            #region ONOFF
            if (this.funcSetupItemList_ONOFF != null)
            {
                this.temperatureMonitor.ItemsSource_Functions_ONOFF = this.funcSetupItemList_ONOFF;
            }
            #endregion

            #region Manual
            if (this.funcSetupItemList_Manual != null)
            {
                this.temperatureMonitor.ItemsSource_Functions_Manual = this.funcSetupItemList_Manual;
            }
            #endregion

            #region Program
            if (this.funcSetupItemList_Program != null)
            {
                this.temperatureMonitor.ItemsSource_Functions_PROG = this.funcSetupItemList_Program;
            }
            #endregion
        }

        private void ApplyTuningSetupItem()
        {
            if (this.tuningSetupItemList != null)
            {
                this.temperatureMonitor.ItemsSource_Tuning = this.tuningSetupItemList;
            }
        }

        /// <summary>
        /// Appends the special items onto whatever list ItemsSource_Tuning holds, so this must run
        /// after ApplyTuningSetupItem. Because it is called only from the constructor, the append
        /// happens once.
        /// </summary>
        private void ApplySpecialSetupItem()
        {
            if (this.specialSetupItemList != null)
            {
                if (this.temperatureMonitor.ItemsSource_Tuning != null)
                {
                    this.temperatureMonitor.ItemsSource_Tuning.AddRange(this.specialSetupItemList);
                }
            }
        }
        #endregion

        #region Function
        /// <summary>
        /// Returns null for a null list or when no item has the address. If several items share the
        /// address, the first one in list order wins.
        /// </summary>
        public TcTemperatureMonitorItem GetMonitorItemInList(List<TcTemperatureMonitorItem> sourceList, Int32 targetAddress)
        {
            TcTemperatureMonitorItem targetItem = null;

            if (sourceList != null)
            {
                targetItem = sourceList.FirstOrDefault(x => x.Address == targetAddress);
            }

            return targetItem;
        }

        public TcTemperatureMonitorItem GetMonitorItemInList(List<TcTemperatureMonitorItem> sourceList, string targetKey)
        {
            TcTemperatureMonitorItem targetItem = null;

            return targetItem;
        }

        /// <summary>
        /// Flattens every setup list except the device-info and monitor-area lists, in alarm,
        /// general, function, tuning and special order. AddRange throws on a null list, so the
        /// constructor must have completed.
        /// </summary>
        public List<TcTemperatureMonitorItem> GetAllMonitorSetupItemList()
        {
            // Except Monitor Area Item List
            List<TcTemperatureMonitorItem> tmpList = new List<TcTemperatureMonitorItem>();

            #region
            tmpList.AddRange(this.alarmSetupItemList);
            tmpList.AddRange(this.generalSetupItemList);
            tmpList.AddRange(this.funcSetupItemList_PID);
            tmpList.AddRange(this.funcSetupItemList_ONOFF);
            tmpList.AddRange(this.funcSetupItemList_Manual);
            tmpList.AddRange(this.funcSetupItemList_Program);
            tmpList.AddRange(this.tuningSetupItemList);
            tmpList.AddRange(this.specialSetupItemList);
            #endregion

            return tmpList;
        }

        /// <summary>
        /// Writes every setup item's current Value back to the device. The general setup list,
        /// which includes the control mode (4101) and run/stop (4200), is written last.
        /// </summary>
        public void ReDownloadAllMonitorSetupItem()
        {
            this.DownloadItemList(this.tuningSetupItemList);
            this.DownloadItemList(this.specialSetupItemList);
            this.DownloadItemList(this.funcSetupItemList_PID);
            this.DownloadItemList(this.funcSetupItemList_ONOFF);
            this.DownloadItemList(this.funcSetupItemList_Manual);
            this.DownloadItemList(this.funcSetupItemList_Program);

            this.DownloadItemList(this.alarmSetupItemList);

            this.DownloadItemList(this.generalSetupItemList);
        }

        /// <summary>
        /// Writes each item's in-memory Value through the resource in list order. The foreach
        /// throws on a null list.
        /// </summary>
        private void DownloadItemList(List<TcTemperatureMonitorItem> downloadItemList)
        {
            foreach (var downloadItem in downloadItemList)
            {
                downloadItem.DownloadValue(downloadItem.Value, this.temperatureMonitorResource);
            }
        }

        /// <summary>
        /// Re-reads descriptions and combo-box entries from the parameter setting for every list,
        /// pairing each list with the address list it was built from. The special items rename
        /// themselves without external data.
        /// </summary>
        public void RefreshAllMonitorItemName()
        {
            this.ReInitializeMonitorItems(this.deviceInfoItemList, this.deviceParameterAddress);

            this.ReInitializeMonitorItems(this.monitorAreaItemList, this.monitorParameterAddress);

            this.ReInitializeMonitorItems(this.alarmSetupItemList, this.alarmParameterAddress);

            this.ReInitializeMonitorItems(this.generalSetupItemList, this.setupParameterAddress);

            this.ReInitializeMonitorItems(this.funcSetupItemList_PID, this.funcParameterAddress_PID);
            this.ReInitializeMonitorItems(this.funcSetupItemList_ONOFF, this.funcParameterAddress_ONOFF);
            this.ReInitializeMonitorItems(this.funcSetupItemList_Manual, this.funcParameterAddress_Manual);
            this.ReInitializeMonitorItems(this.funcSetupItemList_Program, this.funcParameterAddress_Program);

            this.ReInitializeMonitorItems(this.tuningSetupItemList, this.funcParameterAddress_Tuning);

            this.ReInitializeMonitorItems(this.specialSetupItemList);
        }

        /// <summary>
        /// For each address, finds the first item with that address and copies in the parameter's
        /// description and combo-box items. An address the parameter setting no longer knows leaves
        /// its item's old name in place.
        /// </summary>
        private void ReInitializeMonitorItems(List<TcTemperatureMonitorItem> itemList, List<int> itemAddress)
        {
            foreach (var address in itemAddress)
            {
                var parameterItem = this.temperatureMonitorResource.ParameterSetting.GetParameterByAddress(address);
                if (parameterItem != null)
                {
                    var monitorItem = itemList.FirstOrDefault(x => x.Address == address);
                    if (monitorItem != null)
                    {
                        monitorItem.Rename(parameterItem.Description);
                        monitorItem.RenameComboboxItems(parameterItem.ComboboxItem);
                    }
                }
            }
        }

        /// <summary>
        /// Null entries are skipped. Rename and RenameComboboxItems are called without arguments
        /// because these items are not tied to an address list.
        /// </summary>
        private void ReInitializeMonitorItems(List<TcTemperatureMonitorItem> specialItemList)
        {
            foreach (TcTemperatureMonitorItem specialItem in specialItemList)
            {
                if (specialItem != null)
                {
                    specialItem.Rename();
                    specialItem.RenameComboboxItems();
                }
            }
        }
        #endregion

        /// <summary>
        /// Mirrors an externally reported run/stop LED state into the 4200 item without writing it
        /// back to the device. If the item is not in ItemsSource_Control, only the stored status
        /// changes.
        /// </summary>
        public void OnRunStopStatusChanged(LEDStatus ledStatus)
        {
            this.tcLedStatus = ledStatus;
            var itemRunStop = this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Control, 4200);
            if (itemRunStop != null)
            {
                // STOP and UNKNOWN both map to 0, RUN maps to 1, and any other status leaves the
                // item unchanged.
                if (ledStatus == LEDStatus.STOP || ledStatus == LEDStatus.UNKNOWN)
                {
                    // IsUpdatedByComm is raised only around the assignment.
                    // OnSetupAreaPropertyChanged skips its download while the flag is true, so a
                    // state reported by the device is not echoed back as a command.
                    itemRunStop.IsUpdatedByComm = true;
                    itemRunStop.Value = 0;
                    itemRunStop.IsUpdatedByComm = false;
                }
                else if (ledStatus == LEDStatus.RUN)
                {
                    itemRunStop.IsUpdatedByComm = true;
                    itemRunStop.Value = 1;
                    itemRunStop.IsUpdatedByComm = false;
                }
            }
        }

        private void HandleRunStopCommandBehaviourCases(TcTemperatureMonitorItem itemRunStop)
        {
            System.Threading.SpinWait.SpinUntil(() => { return false; }, this.spinWaitWindow); // waiting key io status
            itemRunStop.UploadValue(this.temperatureMonitorResource);
        }

        /// <summary>
        /// For 4128, a Value of 0 makes both alarm-1 limit items read-only and any other value
        /// unlocks them. 4129 does the same for the alarm-2 limits, and other addresses are
        /// ignored. For example, 4129 with Value 0 locks AlarmUpper_2 and AlarmLower_2.
        /// </summary>
        private void HandleAlarmModeDisableCases(TcTemperatureMonitorItem itemAlarmMode)
        {
            if (itemAlarmMode.Address != null)
            {
                switch (itemAlarmMode.Address)
                {
                    case 4128:
                        if (itemAlarmMode.Value == 0)
                        {
                            this.temperatureMonitor.AlarmUpper_1.IsReadOnly = true;
                            this.temperatureMonitor.AlarmLower_1.IsReadOnly = true;
                        }
                        else
                        {
                            this.temperatureMonitor.AlarmUpper_1.IsReadOnly = false;
                            this.temperatureMonitor.AlarmLower_1.IsReadOnly = false;
                        }
                        break;
                    case 4129:
                        if (itemAlarmMode.Value == 0)
                        {
                            this.temperatureMonitor.AlarmUpper_2.IsReadOnly = true;
                            this.temperatureMonitor.AlarmLower_2.IsReadOnly = true;
                        }
                        else
                        {
                            this.temperatureMonitor.AlarmUpper_2.IsReadOnly = false;
                            this.temperatureMonitor.AlarmLower_2.IsReadOnly = false;
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 0: PID Setup, 1: ON/OFF Setup, 2: Manual Setup, 3: Program Setup
        /// </summary>
        /// <param name="isOutput1"></param>
        private List<TcTemperatureMonitorItem> GetItemListForFunctionParameter(bool isOutput1)
        {
            // Picks the function items for one output by control-mode SelectIndex. For example,
            // mode 2 gives [4114, 4103] from the Manual list for output 1 and [4115, 4104] for
            // output 2. Any index outside 0 to 3 returns null instead of a list, and entries can
            // be null when an address is missing. The control-mode item itself is not
            // null-checked.
            var functionItemList = new List<TcTemperatureMonitorItem>();

            var itemControlMode = this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Control, 4101);
            if (isOutput1)
            {
                switch (itemControlMode.SelectIndex)
                {
                    case 0:
                        functionItemList.Add(this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Functions_PID, 4103));
                        break;
                    case 1:
                        functionItemList.Add(this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Functions_ONOFF, 4112));
                        break;
                    case 2:
                        functionItemList.Add(this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Functions_Manual, 4114)); // Initial Output
                        functionItemList.Add(this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Functions_Manual, 4103));
                        break;
                    case 3:
                        functionItemList.Add(this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Functions_PROG, 4103));
                        break;
                    default:
                        functionItemList = null;
                        break;
                }
            }
            else
            {
                switch (itemControlMode.SelectIndex)
                {
                    case 0:
                        functionItemList.Add(this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Functions_PID, 4104));
                        break;
                    case 1:
                        functionItemList.Add(this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Functions_ONOFF, 4113));
                        break;
                    case 2:
                        functionItemList.Add(this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Functions_Manual, 4115));
                        functionItemList.Add(this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Functions_Manual, 4104));
                        break;
                    case 3:
                        functionItemList.Add(this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Functions_PROG, 4104));
                        break;
                    default:
                        functionItemList = null;
                        break;
                }
            }

            return functionItemList;
        }

        /// <summary>
        /// Mode 0 and mode 3 give both items from the PID or Program list, mode 1 gives only the
        /// dead-band item from the ONOFF list, and mode 2 or any other index sets both outputs to
        /// null. SwitchDualOutputArea receives whatever this produces.
        /// </summary>
        private void GetItemForHeatCoolOutput(out TcTemperatureMonitorItem itemCOEF, out TcTemperatureMonitorItem itemDBand)
        {
            var itemControlMode = this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Control, 4101);
            switch (itemControlMode.SelectIndex)
            {
                case 0:
                    itemCOEF = this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Functions_PID, 4110);
                    itemDBand = this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Functions_PID, 4111);
                    break;
                case 1:
                    itemCOEF = null;
                    itemDBand = this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Functions_ONOFF, 4111);
                    break;
                case 2:
                    itemCOEF = null;
                    itemDBand = null;
                    break;
                case 3:
                    itemCOEF = this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Functions_PROG, 4110);
                    itemDBand = this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Functions_PROG, 4111);
                    break;
                default:
                    itemCOEF = null;
                    itemDBand = null;
                    break;
            }
        }
        #region PropertyChanged Event
        /// <summary>
        /// Attached to every monitor-area item, but it takes no action, so polled monitor values
        /// never trigger writes.
        /// </summary>
        private void OnMonitorAreaPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

        }

        /// <summary>
        /// Runs on whichever thread raised the change, and any OnlineUpdatedMonitorItems call made
        /// from here performs its uploads synchronously on that thread. The DisplayValue branch
        /// handles text fields and the SelectIndex branch handles combo boxes.
        /// </summary>
        private void OnSetupAreaPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("DisplayValue"))
            {
                TcTemperatureMonitorItem itemTextValue = sender as TcTemperatureMonitorItem;
                if (itemTextValue != null)
                {
                    // Only user edits of TextIntEdit items are written. Changes made while
                    // IsUpdatedByComm is set, and items of other template types, pass through
                    // untouched.
                    if (itemTextValue.Type == ValueTemplateType.TextIntEdit && !itemTextValue.IsUpdatedByComm)
                    {
                        // DownloadValue reports success as a bool. On success the item is re-read
                        // to pick up dependent values, and on failure the UI value is restored
                        // from the device.
                        bool isDownloadSucceeded = itemTextValue.DownloadValue(itemTextValue.Value, this.temperatureMonitorResource);
                        if (isDownloadSucceeded)
                        {
                            if (itemTextValue.Address == 4097)
                            {
                                // just for UploadValue HI/LO Range after SV
                                itemTextValue.UploadValue(this.temperatureMonitorResource);
                            }
                            if ((itemTextValue.Address == 4098 || itemTextValue.Address == 4099))
                            {
                                // just for UploadValue Input1 Value after H/L Correction
                                var itemMonitorPV = this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Input, 4097);
                                itemMonitorPV.UploadValue(this.temperatureMonitorResource);
                            }
                        }
                        else
                        {
                            // Download NG
                            if ((itemTextValue.Address == 4097) ||
                                (itemTextValue.Address == 4098 || itemTextValue.Address == 4099) ||
                                (itemTextValue.Address == 4132 || itemTextValue.Address == 4133 || itemTextValue.Address == 4134 || itemTextValue.Address == 4135))
                            {
                                // Only SV (4097), the correction items (4098, 4099) and the four
                                // alarm limits (4132 to 4135) add an error-list entry and show the
                                // error panel. A failure on any other text item is only reloaded
                                // and logged.
                                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("BOP_Download") + " " + UIFrameworkManager.LanguageManager.GetString("CMS_DEBUG_PARAMETER") + " \"" + itemTextValue.Name + "\" " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED") + " - " + itemTextValue.CommunicationExceptionMessage));
                                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                            }
                            string reloadValue = String.Empty;
                            // BeginInvoke queues the re-read on the UI dispatcher and returns at
                            // once, so the item is restored asynchronously after the failed write.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { reloadValue = itemTextValue.UploadValue(this.temperatureMonitorResource); }));
                            LogService.Warn("[" + this.temperatureMonitorResource.DeviceName + "] [UploadValue] Reload after DownloadValue failure: Address = " + itemTextValue.Address + ", CommValue = " + itemTextValue.Value + ", reloadValue = " + reloadValue);
                        }
                    }
                }
            }
            else if (e.PropertyName.Equals("SelectIndex"))
            {
                TcTemperatureMonitorItem itemSelect = sender as TcTemperatureMonitorItem;
                if (itemSelect != null)
                {
                    // Combo boxes are written by SelectIndex, not Value. The view switching after
                    // the write block still runs when the change came from communication, so
                    // device-driven changes also update the layout.
                    if (itemSelect.Type == ValueTemplateType.ComboBoxEdit)
                    {
                        if (!itemSelect.IsUpdatedByComm)
                        {
                            bool isDownloadSucceeded = itemSelect.DownloadValue(itemSelect.SelectIndex, this.temperatureMonitorResource);
                            if (isDownloadSucceeded)
                            {
                                #region
                                // After a control-mode write, the general area is re-read and then
                                // only the function area matching the new Value is refreshed, for
                                // example Value 1 re-reads the ONOFF list.
                                if (itemSelect.Address == 4101)
                                {
                                    this.OnlineUpdatedMonitorItems(MonitorAreaType.GeneralSetupArea);

                                    switch (itemSelect.Value)
                                    {
                                        case 0:
                                            this.OnlineUpdatedMonitorItems(MonitorAreaType.PIDSetupArea);
                                            break;
                                        case 1:
                                            this.OnlineUpdatedMonitorItems(MonitorAreaType.ONOFFSetupArea);
                                            break;
                                        case 2:
                                            this.OnlineUpdatedMonitorItems(MonitorAreaType.ManualSetupArea);
                                            break;
                                        case 3:
                                            this.OnlineUpdatedMonitorItems(MonitorAreaType.ProgramSetupArea);
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                // Starting run/stop polls 4200 on a thread-pool task until the
                                // device no longer reports 1.
                                if (itemSelect.Address == 4200)
                                {
                                    Task.Factory.StartNew(() => { this.MonitorTaskForRun(itemSelect); });
                                }
                                // Auto-tuning is tracked only when it was switched on (Value 1).
                                // Switching it off starts no task.
                                if (itemSelect.Address == 2067 && itemSelect.Value == 1)
                                {
                                    Task.Factory.StartNew(() => { this.MonitorTaskForAutoTuning(itemSelect); });
                                }
                                if (itemSelect.Address == 4100 || itemSelect.Address == 2065)
                                {
                                    this.OnlineUpdatedMonitorItems(MonitorAreaType.GeneralSetupArea);
                                }
                                // A new alarm mode can change which limits apply, so the alarm
                                // area is re-read before the limits are locked or unlocked to
                                // match.
                                if (itemSelect.Address == 4128 || itemSelect.Address == 4129)
                                {
                                    this.OnlineUpdatedMonitorItems(MonitorAreaType.AlarmSetupArea);

                                    this.HandleAlarmModeDisableCases(itemSelect);
                                }
                                #endregion
                            }
                            else
                            {
                                // Download NG
                                if (!(itemSelect.Address == 4200) &&
                                    !(itemSelect.Address == 2067))
                                {
                                    // Run/stop (4200) and auto-tuning (2067) failures are left out
                                    // of the error list. They are still reloaded from the device
                                    // and logged below.
                                    UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("BOP_Download") + " " + UIFrameworkManager.LanguageManager.GetString("CMS_DEBUG_PARAMETER") + " \"" + itemSelect.Name + "\" " + UIFrameworkManager.LanguageManager.GetString("BOP_FAILED") + " - " + itemSelect.CommunicationExceptionMessage));
                                    UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                                }
                                string reloadValue = String.Empty;
                                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { reloadValue = itemSelect.UploadValue(this.temperatureMonitorResource); }));
                                LogService.Warn("[" + this.temperatureMonitorResource.DeviceName + "] [UploadValue] Reload after DownloadValue failure: Address = " + itemSelect.Address + ", CommValue = " + itemSelect.Value + ", reloadValue = " + reloadValue);
                            }
                        }

                        // isItemViewChanged folds a control-mode change into the same relayout
                        // that an output alarm change (4201, 4202) triggers.
                        var isItemViewChanged = false;
                        if (itemSelect.Address == 4101)
                        {
                            isItemViewChanged = true;
                            this.temperatureMonitor.SwitchFunctionSetupArea(itemSelect.SelectIndex);
                        }
                        if (isItemViewChanged || itemSelect.Address == 4201 || itemSelect.Address == 4202)
                        {
                            this.OnlineUpdatedMonitorItems(MonitorAreaType.AlarmSetupArea);

                            // Neither output item is null-checked, so these addresses must be
                            // present in ItemsSource_Control.
                            var itemOutput1 = this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Control, 4201);
                            var itemOutput2 = this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Control, 4202);
                            this.temperatureMonitor.SwitchOutputAlarmArea(itemOutput1, itemOutput2);

                            // ~~~~~~~ Output 1
                            var functionItemListOUT1 = this.GetItemListForFunctionParameter(true);
                            // An output alarm index of 2 hides that output's function parameters,
                            // and any other index shows them. For example, index 2 on output 1 and
                            // 0 on output 2 hides the output-1 list and shows the output-2 list.
                            if (itemOutput1.SelectIndex != 2) // Output Alarm = NONE
                            {
                                this.temperatureMonitor.SwitchFunctionParameterArea(true, functionItemListOUT1);
                            }
                            else
                            {
                                this.temperatureMonitor.SwitchFunctionParameterArea(false, functionItemListOUT1);
                            }

                            // ~~~~~~~ Output 2
                            var functionItemListOUT2 = this.GetItemListForFunctionParameter(false);
                            if (itemOutput2.SelectIndex != 2) // Output Alarm = NONE
                            {
                                this.temperatureMonitor.SwitchFunctionParameterArea(true, functionItemListOUT2);
                            }
                            else
                            {
                                this.temperatureMonitor.SwitchFunctionParameterArea(false, functionItemListOUT2);
                            }

                            TcTemperatureMonitorItem itemHeatCOEF;
                            TcTemperatureMonitorItem itemDBand;
                            this.GetItemForHeatCoolOutput(out itemHeatCOEF, out itemDBand);
                            // Uses the same rule as the constructor: dual-output items are shown
                            // only for the output pair (0,1) or (1,0).
                            if ((itemOutput1.SelectIndex == 0 && itemOutput2.SelectIndex == 1) || (itemOutput1.SelectIndex == 1 && itemOutput2.SelectIndex == 0))
                            {
                                this.temperatureMonitor.SwitchDualOutputArea(true, itemHeatCOEF, itemDBand);
                            }
                            else
                            {
                                this.temperatureMonitor.SwitchDualOutputArea(false, itemHeatCOEF, itemDBand);
                            }
                        }
                        if (itemSelect.Address == 4100)
                        {
                            // Dot Switch
                            if (!this.temperatureMonitor.ReloadSensorTypeForAllDecimalSeparatorItems(itemSelect.Value))
                            {
                                // Runs only when ReloadSensorTypeForAllDecimalSeparatorItems
                                // returns false. The dot-number item's current value is then
                                // re-applied on a thread-pool task.
                                var itemDotNumber = this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Tuning, TcTemperatureMonitorItem.DOT_NUMBER_PARAM_VIRTUAL_ADDRESS);
                                if (itemDotNumber != null)
                                {
                                    Task.Factory.StartNew(() => { this.temperatureMonitor.SwitchDecimalSeparatorItems(itemDotNumber.Value); });
                                }
                            }

                            // Records the display text of the selected input type on the parameter
                            // definition, matching the combo entry whose value string equals the
                            // item's Value.
                            var itemInputType = this.temperatureMonitorResource.ParameterSetting.GetParameterByAddress(4100);
                            var typeDescription = itemInputType.ComboboxItem.FirstOrDefault(x => x.Value.ToString() == itemSelect.Value.ToString());
                            itemInputType.BufferValueText = typeDescription.Key;
                        }
                        // A change of the dot-number item re-applies decimal separators on a
                        // thread-pool task with the new value.
                        if (itemSelect.Address == TcTemperatureMonitorItem.DOT_NUMBER_PARAM_VIRTUAL_ADDRESS)
                        {
                            Task.Factory.StartNew(() => { this.temperatureMonitor.SwitchDecimalSeparatorItems(itemSelect.Value); });
                        }
                    }
                }
            }
        }
        #endregion
        #region PropertyChanged Even Subcribe/Unsubcribe
        /// <summary>
        /// Setup lists are combined without null checks because this runs only at the end of a
        /// completed constructor. The special item is added through specialSetupItemList.
        /// </summary>
        private void SubcribeAllMonitorItemEvents()
        {
            if (this.monitorAreaItemList != null)
            {
                foreach (var monitorItem in this.monitorAreaItemList)
                    monitorItem.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.OnMonitorAreaPropertyChanged);
            }

            #region Setup Area
            List<TcTemperatureMonitorItem> setupParameterItemList = new List<TcTemperatureMonitorItem>();
            setupParameterItemList.AddRange(this.alarmSetupItemList);
            setupParameterItemList.AddRange(this.generalSetupItemList);
            setupParameterItemList.AddRange(this.funcSetupItemList_PID);
            setupParameterItemList.AddRange(this.funcSetupItemList_ONOFF);
            setupParameterItemList.AddRange(this.funcSetupItemList_Manual);
            setupParameterItemList.AddRange(this.funcSetupItemList_Program);
            setupParameterItemList.AddRange(this.tuningSetupItemList);
            setupParameterItemList.AddRange(this.specialSetupItemList);
            if (setupParameterItemList.Count > 0)
            {
                foreach (var setupParameterItem in setupParameterItemList)
                    setupParameterItem.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.OnSetupAreaPropertyChanged);
            }
            #endregion
        }
        /// <summary>
        /// Each list is null-checked here, unlike in the subscribe method, because Dispose can run
        /// on an instance whose constructor returned early. Removal works with a new delegate
        /// instance because delegates compare equal by target and method.
        /// </summary>
        private void UnsubcribeAllMonitorItemEvents()
        {
            if (this.monitorAreaItemList != null)
            {
                foreach (var monitorItem in this.monitorAreaItemList)
                    monitorItem.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.OnMonitorAreaPropertyChanged);
            }

            #region Setup Area
            List<TcTemperatureMonitorItem> setupParameterItemList = new List<TcTemperatureMonitorItem>();
            if (this.alarmSetupItemList != null)
            {
                setupParameterItemList.AddRange(this.alarmSetupItemList);
            }
            if (this.generalSetupItemList != null)
            {
                setupParameterItemList.AddRange(this.generalSetupItemList);
            }
            if (this.funcSetupItemList_PID != null)
            {
                setupParameterItemList.AddRange(this.funcSetupItemList_PID);
            }
            if (this.funcSetupItemList_ONOFF != null)
            {
                setupParameterItemList.AddRange(this.funcSetupItemList_ONOFF);
            }
            if (this.funcSetupItemList_Manual != null)
            {
                setupParameterItemList.AddRange(this.funcSetupItemList_Manual);
            }
            if (this.funcSetupItemList_Program != null)
            {
                setupParameterItemList.AddRange(this.funcSetupItemList_Program);
            }
            if (this.tuningSetupItemList != null)
            {
                setupParameterItemList.AddRange(this.tuningSetupItemList);
            }
            if (this.specialSetupItemList != null)
            {
                setupParameterItemList.AddRange(this.specialSetupItemList);
            }
            if (setupParameterItemList.Count > 0)
            {
                foreach (var setupParameterItem in setupParameterItemList)
                    setupParameterItem.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(this.OnSetupAreaPropertyChanged);
            }
            #endregion
        }
        #endregion

        #region TcMonitor Thread
        /// <summary>
        /// Does nothing while the device is offline. Each case re-reads the named lists and then
        /// queues the matching Apply method. MonitorArea is the case polled every cycle, and All is
        /// used for the initial read.
        /// </summary>
        public void OnlineUpdatedMonitorItems(MonitorAreaType areaType = MonitorAreaType.All)
        {
            if (this.temperatureMonitor.IsOnline)
            {
                switch (areaType)
                {
                    case MonitorAreaType.MonitorArea:
                        this.ParallelOnlineUpdateForMonitorList(this.monitorAreaItemList, new Action(this.ApplyMonitorAreaItem));
                        break;
                    case MonitorAreaType.AlarmSetupArea:
                        this.ParallelOnlineUpdateForMonitorList(this.alarmSetupItemList, new Action(this.ApplyAlarmSetupItem));
                        break;
                    case MonitorAreaType.GeneralSetupArea:
                        this.ParallelOnlineUpdateForMonitorList(this.generalSetupItemList, new Action(this.ApplyGeneralSetupItem));
                        break;
                    case MonitorAreaType.FunctionSetupArea:
                        this.ParallelOnlineUpdateForMonitorList(this.funcSetupItemList_PID, new Action(this.ApplyFunctionSetupItem));
                        this.ParallelOnlineUpdateForMonitorList(this.funcSetupItemList_ONOFF, new Action(this.ApplyFunctionSetupItem));
                        this.ParallelOnlineUpdateForMonitorList(this.funcSetupItemList_Manual, new Action(this.ApplyFunctionSetupItem));
                        this.ParallelOnlineUpdateForMonitorList(this.funcSetupItemList_Program, new Action(this.ApplyFunctionSetupItem));
                        break;
                    case MonitorAreaType.PIDSetupArea:
                        this.ParallelOnlineUpdateForMonitorList(this.funcSetupItemList_PID, new Action(this.ApplyFunctionSetupItem));
                        break;
                    case MonitorAreaType.ONOFFSetupArea:
                        this.ParallelOnlineUpdateForMonitorList(this.funcSetupItemList_ONOFF, new Action(this.ApplyFunctionSetupItem));
                        break;
                    case MonitorAreaType.ManualSetupArea:
                        this.ParallelOnlineUpdateForMonitorList(this.funcSetupItemList_Manual, new Action(this.ApplyFunctionSetupItem));
                        break;
                    case MonitorAreaType.ProgramSetupArea:
                        this.ParallelOnlineUpdateForMonitorList(this.funcSetupItemList_Program, new Action(this.ApplyFunctionSetupItem));
                        break;
                    case MonitorAreaType.TuningSetupArea:
                        this.ParallelOnlineUpdateForMonitorList(this.tuningSetupItemList, new Action(this.ApplyTuningSetupItem));
                        break;
                    case MonitorAreaType.AllSetupArea:
                        this.ParallelOnlineUpdateForMonitorList(this.alarmSetupItemList, new Action(this.ApplyAlarmSetupItem));
                        this.ParallelOnlineUpdateForMonitorList(this.generalSetupItemList, new Action(this.ApplyGeneralSetupItem));
                        this.ParallelOnlineUpdateForMonitorList(this.funcSetupItemList_PID, new Action(this.ApplyFunctionSetupItem));
                        this.ParallelOnlineUpdateForMonitorList(this.funcSetupItemList_ONOFF, new Action(this.ApplyFunctionSetupItem));
                        this.ParallelOnlineUpdateForMonitorList(this.funcSetupItemList_Manual, new Action(this.ApplyFunctionSetupItem));
                        this.ParallelOnlineUpdateForMonitorList(this.funcSetupItemList_Program, new Action(this.ApplyFunctionSetupItem));
                        this.ParallelOnlineUpdateForMonitorList(this.tuningSetupItemList, new Action(this.ApplyTuningSetupItem));
                        break;
                    // All covers the device info, monitor area and every setup list. The special
                    // item is read only if it is contained in the tuning list.
                    case MonitorAreaType.All:
                    default:
                        this.ParallelOnlineUpdateForMonitorList(this.deviceInfoItemList, new Action(this.ApplyDeviceInfoItem));
                        this.ParallelOnlineUpdateForMonitorList(this.monitorAreaItemList, new Action(this.ApplyMonitorAreaItem));
                        this.ParallelOnlineUpdateForMonitorList(this.alarmSetupItemList, new Action(this.ApplyAlarmSetupItem));
                        this.ParallelOnlineUpdateForMonitorList(this.generalSetupItemList, new Action(this.ApplyGeneralSetupItem));
                        this.ParallelOnlineUpdateForMonitorList(this.funcSetupItemList_PID, new Action(this.ApplyFunctionSetupItem));
                        this.ParallelOnlineUpdateForMonitorList(this.funcSetupItemList_ONOFF, new Action(this.ApplyFunctionSetupItem));
                        this.ParallelOnlineUpdateForMonitorList(this.funcSetupItemList_Manual, new Action(this.ApplyFunctionSetupItem));
                        this.ParallelOnlineUpdateForMonitorList(this.funcSetupItemList_Program, new Action(this.ApplyFunctionSetupItem));
                        this.ParallelOnlineUpdateForMonitorList(this.tuningSetupItemList, new Action(this.ApplyTuningSetupItem));
                        break;
                }
            }
        }

        /// <summary>
        /// Uploads each item one after another on the calling thread, skipping the rest once the
        /// device goes offline. Only if it is still online afterwards is the apply action queued on
        /// the dispatcher. A null or empty list does nothing, not even the apply.
        /// </summary>
        private void ParallelOnlineUpdateForMonitorList(List<TcTemperatureMonitorItem> parallelList, Action applyItemsMethod = null)
        {
            if (parallelList != null && parallelList.Count > 0)
            {
                foreach (var item in parallelList) // Get All Items
                {
                    if (this.temperatureMonitor.IsOnline)
                    {
                        item.UploadValue(this.temperatureMonitorResource);
                    }
                }
                if (this.temperatureMonitor.IsOnline)
                {
                    // BeginInvoke defers the view-model assignments to the UI thread, so the
                    // caller continues without waiting for them.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => applyItemsMethod?.Invoke()));
                }
            }
        }

        /// <summary>
        /// Uses a background thread so it does not keep the process alive. A second call while a
        /// thread exists is ignored, and after StopMonitorTask a new thread can be started.
        /// </summary>
        public void StartMonitorTask()
        {
            if (this.monitorThread == null)
            {
                this.monitorThread = new Thread(new ThreadStart(this.MonitorTask));
                this.monitorThread.IsBackground = true;
                this.monitorThread.Start();
                LogService.Info("[" + this.temperatureMonitorResource.DeviceName + "] [TcTemperatureMonitor] StartMonitorTask()...");
            }
        }

        /// <summary>
        /// Join blocks until MonitorTask returns, which happens only after IsViewOpened or IsOnline
        /// turns false. That flag must change first or this call waits indefinitely. The run and
        /// auto-tuning tasks are not joined.
        /// </summary>
        public void StopMonitorTask()
        {
            if (this.monitorThread != null)
            {
                this.monitorThread.Join();
                this.monitorThread = null;
                // Clear LED and DisplayValue
                {
                    // After the thread has stopped, the lamps are cleared and PV and SV are zeroed
                    // so the view shows no stale reading. PV and SV must be non-null here.
                    this.temperatureMonitor.IsLampOn_Run = false;
                    this.temperatureMonitor.IsLampOn_Err = false;
                    this.temperatureMonitor.IsLampOn_O1 = false;
                    this.temperatureMonitor.IsLampOn_O2 = false;
                    this.temperatureMonitor.IsLampOn_AT = false;
                    this.temperatureMonitor.PV.Value = 0;
                    this.temperatureMonitor.SV.Value = 0;
                    this.temperatureMonitor.PV.DisplayValue = "0";
                    this.temperatureMonitor.SV.DisplayValue = "0";
                }
                LogService.Info("[" + this.temperatureMonitorResource.DeviceName + "] [TcTemperatureMonitor] StopMonitorTask()...");
            }
        }

        /// <summary>
        /// The initial read uploads synchronously on this thread, while the Apply methods are only
        /// queued to the dispatcher. The run and auto-tune items are then checked and their
        /// tracking tasks started, and the loop polls the monitor area until the view closes or the
        /// device goes offline.
        /// </summary>
        private void MonitorTask()
        {
            #region Initial Read
            this.OnlineUpdatedMonitorItems(MonitorAreaType.All); // Initial Read
            var itemRunStatus = this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Control, 4200);
            // The 4200 and 2067 items are dereferenced without null checks, so both must be
            // present in ItemsSource_Control.
            if (itemRunStatus.Value == 1)
            {
                Task.Factory.StartNew(() => { this.MonitorTaskForRun(itemRunStatus); });
            }
            var itemAutoTune = this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Control, 2067);
            if (itemAutoTune.Value == 1)
            {
                Task.Factory.StartNew(() => { this.MonitorTaskForAutoTuning(itemAutoTune); });
            }
            // Re-applies the input type and decimal separators from the values just read, as the
            // constructor did with the values present at construction.
            var itemInputType = this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Input, 4100);
            this.temperatureMonitor.ReloadSensorTypeForAllDecimalSeparatorItems(itemInputType.Value);
            var itemDotNumber = this.GetMonitorItemInList(this.temperatureMonitor.ItemsSource_Tuning, TcTemperatureMonitorItem.DOT_NUMBER_PARAM_VIRTUAL_ADDRESS);
            if (itemDotNumber != null)
            {
                this.temperatureMonitor.SwitchDecimalSeparatorItems(itemDotNumber.Value);
            }
            #endregion

            #region Monitor
            while (this.temperatureMonitor.IsViewOpened && this.temperatureMonitor.IsOnline)
            {
                this.OnlineUpdatedMonitorItems(MonitorAreaType.MonitorArea);

                SpinWait.SpinUntil(() => { return false; }, this.monitorTaskWindow);
            }
            #endregion
        }

        /// <summary>
        /// Polls the run/stop item every 500 ms until the view closes, the device goes offline or
        /// the item no longer reads 1. It only logs why it stopped.
        /// </summary>
        private void MonitorTaskForRun(TcTemperatureMonitorItem itemRunStop)
        {
            #region DEBUG AT
            LogService.Info("        [" + this.temperatureMonitorResource.DeviceName + "] [TcTemperatureMonitor] MonitorTaskForRun(): Running START");
            #endregion

            while (this.temperatureMonitor.IsViewOpened && this.temperatureMonitor.IsOnline && (itemRunStop.Value == 1))
            {
                itemRunStop.UploadValue(this.temperatureMonitorResource);
                SpinWait.SpinUntil(() => { return false; }, this.monitorTaskWindow);
            }
            if (!this.temperatureMonitor.IsViewOpened)
            {
                #region DEBUG AT
                LogService.Info("        [" + this.temperatureMonitorResource.DeviceName + "] [TcTemperatureMonitor] MonitorTaskForRun(): TcTemperatureMonitor View closed");
                #endregion  
            }
            else if (itemRunStop.Value != 1 || !this.temperatureMonitor.IsOnline)
            {
                #region DEBUG AT
                LogService.Info("        [" + this.temperatureMonitorResource.DeviceName + "] [TcTemperatureMonitor] MonitorTaskForRun(): Run END");
                #endregion
            }
        }

        /// <summary>
        /// Polls the auto-tuning item every 500 ms and mirrors its value on the AT lamp until the
        /// view closes, the device goes offline or the value leaves 1.
        /// </summary>
        private void MonitorTaskForAutoTuning(TcTemperatureMonitorItem itemAutoTune)
        {
            #region DEBUG AT
            LogService.Info("        [" + this.temperatureMonitorResource.DeviceName + "] [TcTemperatureMonitor] MonitorTaskForAutoTuning(): Auto-Tuning START");
            #endregion

            while (this.temperatureMonitor.IsViewOpened && this.temperatureMonitor.IsOnline && (itemAutoTune.Value == 1))
            {
                itemAutoTune.UploadValue(this.temperatureMonitorResource);
                this.temperatureMonitor.SwitchATLampArea(itemAutoTune.Value);
                SpinWait.SpinUntil(() => { return false; }, this.monitorTaskWindow);
            }

            // Force Value to 0 after AT Finished
            if (!this.temperatureMonitor.IsViewOpened)
            {
                #region DEBUG AT
                LogService.Info("        [" + this.temperatureMonitorResource.DeviceName + "] [TcTemperatureMonitor] MonitorTaskForAutoTuning(): TcTemperatureMonitor View closed");
                #endregion
            }
            else if (itemAutoTune.Value == 0 || !this.temperatureMonitor.IsOnline)
            {
                // A non-zero value here means the loop ended because the device went offline, so
                // the item is reset to 0 on the dispatcher instead of waiting for a device read.
                if (itemAutoTune.Value != 0)
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { itemAutoTune.Value = 0; }));
                }
                this.temperatureMonitor.SwitchATLampArea(itemAutoTune.Value);
                // Re-reads the PID and Program areas, which hold the items that can change after
                // tuning. Both calls do nothing when the device is offline.
                this.OnlineUpdatedMonitorItems(MonitorAreaType.PIDSetupArea);
                this.OnlineUpdatedMonitorItems(MonitorAreaType.ProgramSetupArea);
                #region DEBUG AT
                LogService.Info("        [" + this.temperatureMonitorResource.DeviceName + "] [TcTemperatureMonitor] MonitorTaskForAutoTuning(): Auto-Tune END");
                #endregion
            }

        }
        #endregion
    }
}
