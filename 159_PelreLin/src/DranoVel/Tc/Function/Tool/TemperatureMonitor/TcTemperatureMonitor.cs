/*
 * Drives a temperature controller monitor panel. It adds a tree node that opens a document view,
 * listens to the device communication's LED and value events, and turns raw register values into
 * lamp flags, panel visibility, firmware text and PV status text for data binding. The
 * TcTemperatureMonitorItemManager built in the constructor owns the monitor items and the monitor
 * task; Online starts that task only while the view is open, and Offline stops it. Decimal
 * handling needs RecordAllDynamicDecimalSeparatorItems to run first, because the reload and switch
 * methods work only on the list it builds. Setup values go to and come from an encrypted XML file
 * keyed by item address, and Dispose removes the event handlers, closes the panel and disposes the
 * manager.
 */
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Tc.Product;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureMonitor
{
    public class TcTemperatureMonitor : TcNodeBase, IDisposable
    {
        #region Enum PVStatus

        /// <summary>
        /// Special PV readings that SwitchPVStatus turns into localized text in place of a number;
        /// any value not listed here is treated as a normal reading.
        /// </summary>
        public enum PVStatus : short
        {
            ValueNotFound = -32766,
            SensorNotFound = -32765,
            SensorTypeError = -32764,
            CanNotMeasurement = -32762,
            CanNotReadWriteRigister = -32761
        }

        #endregion Enum PVStatus

        #region Xml const

        /// <summary>
        /// Root element name of the setup file; ImportMonitorSetupData only reads elements with
        /// this exact name.
        /// </summary>
        public const string NODE_NAME = "TcTemperatureMonitor";
        public const string ITEM_NODE_NAME = "MonitorSetupItem";
        /// <summary>
        /// Used both in the file dialog filter and as the extension appended on import when the
        /// chosen name has none.
        /// </summary>
        public const string FILE_EXTENSION = "diatcmnt";
        /// <summary>
        /// Name of the root attribute that holds the format version; import only accepts a root
        /// whose attribute equals FORMAT_VERSION_1001.
        /// </summary>
        internal const string FORMAT_VERSION_NODE = "FormatVersion";

        internal const string FORMAT_VERSION_1001 = "V1.0.01";

        #endregion Xml const

        #region Private Member
        private ITreeNodeItem temperatureMonitorTreeNode;
        private ITcTemperatureMonitorResource temperatureMonitorResource;
        private TcTemperatureMonitorView temperatureMonitorView;

        /// <summary>
        /// Created once in the constructor and set to null in Dispose; most handlers check it for
        /// null, so events that arrive after disposal do nothing.
        /// </summary>
        public TcTemperatureMonitorItemManager TcMonitorManager;

        /// <summary>
        /// Stays null until RecordAllDynamicDecimalSeparatorItems runs; the sensor type reload and
        /// the mask switch both skip their work while it is null or empty.
        /// </summary>
        private List<TcTemperatureMonitorItem> allDecimalSeparatorItems;
        #endregion Private Member

        /// <summary>
        /// True from the moment the view is created in OnShowTemperatureMonitorView until its
        /// Closed handler or Dispose clears it.
        /// </summary>
        public bool IsViewOpened
        {
            get { return temperatureMonitorView != null; }
        }

        public IErrorListManager ErrorListManager { get; set; }

        #region Binding Properties
        /// <summary>
        /// Bound values are stored through the base class GetProperty/SetProperty. The lamp flags
        /// are written by the Switch*Area methods below, and the visibility flags by
        /// SwitchFunctionSetupArea and SwitchOutputAlarmArea.
        /// </summary>
        public int PointerPosition
        {
            get { return GetProperty(() => PointerPosition); }
            set { SetProperty(() => PointerPosition, value); }
        }

        public TcTemperatureMonitorItem StationNo
        {
            get { return GetProperty(() => StationNo); }
            set { SetProperty(() => StationNo, value); }
        }

        public TcTemperatureMonitorItem FwVersion
        {
            get { return GetProperty(() => FwVersion); }
            set { SetProperty(() => FwVersion, value); }
        }

        public TcTemperatureMonitorItem PV
        {
            get { return GetProperty(() => PV); }
            set { SetProperty(() => PV, value); }
        }

        public TcTemperatureMonitorItem SV
        {
            get { return GetProperty(() => SV); }
            set { SetProperty(() => SV, value); }
        }

        public TcTemperatureMonitorItem OutputValue_1
        {
            get { return GetProperty(() => OutputValue_1); }
            set { SetProperty(() => OutputValue_1, value); }
        }

        public TcTemperatureMonitorItem OutputValue_2
        {
            get { return GetProperty(() => OutputValue_2); }
            set { SetProperty(() => OutputValue_2, value); }
        }

        public TcTemperatureMonitorItem LampInfo
        {
            get { return GetProperty(() => LampInfo); }
            set { SetProperty(() => LampInfo, value); }
        }
        public bool IsLampOn_Degree_C
        {
            get { return GetProperty(() => IsLampOn_Degree_C); }
            set { SetProperty(() => IsLampOn_Degree_C, value); }
        }

        public bool IsLampOn_Degree_F
        {
            get { return GetProperty(() => IsLampOn_Degree_F); }
            set { SetProperty(() => IsLampOn_Degree_F, value); }
        }

        public bool IsLampOn_Run
        {
            get { return GetProperty(() => IsLampOn_Run); }
            set { SetProperty(() => IsLampOn_Run, value); }
        }

        public bool IsLampOn_Err
        {
            get { return GetProperty(() => IsLampOn_Err); }
            set { SetProperty(() => IsLampOn_Err, value); }
        }

        public bool IsLampOn_O1
        {
            get { return GetProperty(() => IsLampOn_O1); }
            set { SetProperty(() => IsLampOn_O1, value); }
        }

        public bool IsLampOn_O2
        {
            get { return GetProperty(() => IsLampOn_O2); }
            set { SetProperty(() => IsLampOn_O2, value); }
        }
        
        public bool IsLampOn_AT
        {
            get { return GetProperty(() => IsLampOn_AT); }
            set { SetProperty(() => IsLampOn_AT, value); }
        }

        public bool IsLampOn_Alarm_1
        {
            get { return GetProperty(() => IsLampOn_Alarm_1); }
            set { SetProperty(() => IsLampOn_Alarm_1, value); }
        }

        public bool IsLampOn_Alarm_2
        {
            get { return GetProperty(() => IsLampOn_Alarm_2); }
            set { SetProperty(() => IsLampOn_Alarm_2, value); }
        }

        public TcTemperatureMonitorItem AlarmMode_1
        {
            get { return GetProperty(() => AlarmMode_1); }
            set { SetProperty(() => AlarmMode_1, value); }
        }

        public TcTemperatureMonitorItem AlarmUpper_1
        {
            get { return GetProperty(() => AlarmUpper_1); }
            set { SetProperty(() => AlarmUpper_1, value); }
        }

        public TcTemperatureMonitorItem AlarmLower_1
        {
            get { return GetProperty(() => AlarmLower_1); }
            set { SetProperty(() => AlarmLower_1, value); }
        }

        public TcTemperatureMonitorItem AlarmMode_2
        {
            get { return GetProperty(() => AlarmMode_2); }
            set { SetProperty(() => AlarmMode_2, value); }
        }

        public TcTemperatureMonitorItem AlarmUpper_2
        {
            get { return GetProperty(() => AlarmUpper_2); }
            set { SetProperty(() => AlarmUpper_2, value); }
        }

        public TcTemperatureMonitorItem AlarmLower_2
        {
            get { return GetProperty(() => AlarmLower_2); }
            set { SetProperty(() => AlarmLower_2, value); }
        }
        public List<TcTemperatureMonitorItem> ItemsSource_Control
        {
            get { return GetProperty(() => ItemsSource_Control); }
            set { SetProperty(() => ItemsSource_Control, value); }
        }

        public List<TcTemperatureMonitorItem> ItemsSource_Input
        {
            get { return GetProperty(() => ItemsSource_Input); }
            set { SetProperty(() => ItemsSource_Input, value); }
        }

        public List<TcTemperatureMonitorItem> ItemsSource_Functions_PID
        {
            get { return GetProperty(() => ItemsSource_Functions_PID); }
            set { SetProperty(() => ItemsSource_Functions_PID, value); }
        }

        public List<TcTemperatureMonitorItem> ItemsSource_Functions_ONOFF
        {
            get { return GetProperty(() => ItemsSource_Functions_ONOFF); }
            set { SetProperty(() => ItemsSource_Functions_ONOFF, value); }
        }

        public List<TcTemperatureMonitorItem> ItemsSource_Functions_Manual
        {
            get { return GetProperty(() => ItemsSource_Functions_Manual); }
            set { SetProperty(() => ItemsSource_Functions_Manual, value); }
        }

        public List<TcTemperatureMonitorItem> ItemsSource_Functions_PROG
        {
            get { return GetProperty(() => ItemsSource_Functions_PROG); }
            set { SetProperty(() => ItemsSource_Functions_PROG, value); }
        }

        public List<TcTemperatureMonitorItem> ItemsSource_Tuning
        {
            get { return GetProperty(() => ItemsSource_Tuning); }
            set { SetProperty(() => ItemsSource_Tuning, value); }
        }

        public bool IsOutputVisible_1
        {
            get { return GetProperty(() => IsOutputVisible_1); }
            set { SetProperty(() => IsOutputVisible_1, value); }
        }

        public bool IsOutputVisible_2
        {
            get { return GetProperty(() => IsOutputVisible_2); }
            set { SetProperty(() => IsOutputVisible_2, value); }
        }

        public bool IsAlarmVisible_1
        {
            get { return GetProperty(() => IsAlarmVisible_1); }
            set { SetProperty(() => IsAlarmVisible_1, value); }
        }

        public bool IsAlarmVisible_2
        {
            get { return GetProperty(() => IsAlarmVisible_2); }
            set { SetProperty(() => IsAlarmVisible_2, value); }
        }

        public bool IsVisible_PID
        {
            get { return GetProperty(() => IsVisible_PID); }
            set { SetProperty(() => IsVisible_PID, value); }
        }

        public bool IsVisible_ONOFF
        {
            get { return GetProperty(() => IsVisible_ONOFF); }
            set { SetProperty(() => IsVisible_ONOFF, value); }
        }

        public bool IsVisible_Manual
        {
            get { return GetProperty(() => IsVisible_Manual); }
            set { SetProperty(() => IsVisible_Manual, value); }
        }

        public bool IsVisible_PROG
        {
            get { return GetProperty(() => IsVisible_PROG); }
            set { SetProperty(() => IsVisible_PROG, value); }
        }
        #endregion Binding Properties

        #region ctor/dtor/Dispose
        /// <summary>
        /// Order matters here: the resource must be stored before InitialMonitorFunctions, which
        /// passes it to the item manager, and before InitialMonitorEvents, which subscribes to its
        /// Communication object.
        /// </summary>
        public TcTemperatureMonitor(ITcTemperatureMonitorResource deviceInfor) : base(deviceInfor)
        {
            this.temperatureMonitorResource = deviceInfor;
            this.ErrorListManager = UIFrameworkManager.ErrorListManager;
            this.InitialMonitorFunctions();
            this.InitialMonitorEvents();
        }

        ~TcTemperatureMonitor()
        {
            Dispose();
        }        
        #endregion ctor/dtor/Dispose

        #region TcNodeBase Members
        /// <summary>
        /// Tool node removal goes through the same teardown as Dispose.
        /// </summary>
        public override void CleanBeforeRemoveToolNode()
        {
            Dispose();
        }

        /// <summary>
        /// Runs from CleanBeforeRemoveToolNode and from the finalizer, so each step checks for null
        /// and can run more than once. Handlers are removed first, so no later event reaches a
        /// manager that is being disposed. The panel is then closed and the manager disposed and
        /// set to null.
        /// </summary>
        public virtual void Dispose()
        {
            if (UIFrameworkManager.LanguageManager != null)
            {
                UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManager_LanguageChanged;
            }
            if (temperatureMonitorResource.Communication != null)
            {
                temperatureMonitorResource.Communication.LEDStatusChange -= Communication_LEDStatusChange;
                temperatureMonitorResource.Communication.ValueChange -= Communication_ValueChange;
            }
            if (temperatureMonitorView != null)
            {
                // The view's DataContext is set to a TcTemperatureMonitorViewModel when the view
                // is created. The cast to DocumentPanelViewModel only closes the panel when that
                // view model is of this type.
                DocumentPanelViewModel documentPanelTcTemperatureMonitor = temperatureMonitorView.DataContext as DocumentPanelViewModel;
                if (documentPanelTcTemperatureMonitor != null)
                {
                    documentPanelTcTemperatureMonitor.Close();
                    documentPanelTcTemperatureMonitor.Dispose();
                    documentPanelTcTemperatureMonitor = null;
                }
                temperatureMonitorView = null;
            }
            if (TcMonitorManager != null)
            {
                TcMonitorManager.Dispose();
                TcMonitorManager = null;
            }
        }

        #region Handle Event
        /// <summary>
        /// Item names are localized text, so they are rebuilt on a language switch, with the
        /// loading decorator shown while this runs.
        /// </summary>
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            if (TcMonitorManager != null)
            {
                UIFrameworkManager.LoadingDecoratorManager.Start();
                TcMonitorManager.RefreshAllMonitorItemName();
                UIFrameworkManager.LoadingDecoratorManager.Stop();
            }
        }

        /// <summary>
        /// Forwards the device run/stop LED state to the manager; nothing happens once the manager
        /// has been disposed.
        /// </summary>
        private void Communication_LEDStatusChange(LEDStatus ledStatus)
        {
            if (TcMonitorManager != null)
            {
                TcMonitorManager.OnRunStopStatusChanged(ledStatus);
            }
        }

        private void Communication_ErrorStatusChange(ErrorStatus errorStatus)
        {

        }

        /// <summary>
        /// A null status value carries no lamp bits and is ignored; any other value is decoded by
        /// SwitchLampStatusArea.
        /// </summary>
        private void Communication_ValueChange(short? statusValue)
        {
            if (TcMonitorManager != null && statusValue.HasValue)
            {
                SwitchLampStatusArea(statusValue.Value);
            }
        }
        #endregion Handle Event

        /// <summary>
        /// The node key combines the device ID with a new GUID, so each call creates a distinct
        /// node. Double-clicking the node opens the monitor view.
        /// </summary>
        public override void AppendTreeNode(ITreeNodeItem sourceNode)
        {
            temperatureMonitorTreeNode = sourceNode;
            temperatureMonitorTreeNode = TreeNodeItem.Create(temperatureMonitorResource.DeviceID.ToString() + "_" + Guid.NewGuid().ToString());
            temperatureMonitorTreeNode.Key = "CMS_TEMPERATURE_MONITOR";
            temperatureMonitorTreeNode.Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Commission/Monitor/CMS_MonitorTable.ico"));
            temperatureMonitorTreeNode.DoubleClick = OnShowTemperatureMonitorView;
            sourceNode.Nodes.Add(temperatureMonitorTreeNode);
        }

        /// <summary>
        /// Returns null when the device is not connected, because OnShowTemperatureMonitorView then
        /// shows only a warning and never creates the view.
        /// </summary>
        public override FrameworkElement GetView()
        {
            OnShowTemperatureMonitorView();
            return temperatureMonitorView;
        }

        /// <summary>
        /// The view and its view model are created on first use and reused after that. Closing the
        /// panel clears the view reference and takes the monitor offline, so the next call builds a
        /// fresh view. A view that is not in the layout is added as a document panel and monitoring
        /// starts if the node is online; a view already in the layout is only activated.
        /// </summary>
        protected void OnShowTemperatureMonitorView()
        {
            if (IsConnected)
            {
                if (temperatureMonitorView == null)
                {
                    temperatureMonitorView = new TcTemperatureMonitorView();
                    TcTemperatureMonitorViewModel temperatureMonitorViewModel = new TcTemperatureMonitorViewModel(this, temperatureMonitorResource, temperatureMonitorTreeNode);
                    temperatureMonitorView.DataContext = temperatureMonitorViewModel;
                    temperatureMonitorViewModel.Closed += (sender, e) =>
                    {
                        temperatureMonitorView = null;
                        if (IsOnline)
                        {
                            Offline();
                        }
                    };
                }
                TcTemperatureMonitorViewModel temperatureTable = temperatureMonitorView.DataContext as TcTemperatureMonitorViewModel;
                if (!UIFrameworkManager.LayoutManager.Layouts.Contains(temperatureTable))
                {
                    UIFrameworkManager.LayoutManager.AddDocumentPanel(temperatureMonitorView, true);
                    if (IsOnline)
                    {
                        Online();
                    }
                }
                else
                {
                    temperatureTable.IsActive = true;
                }
            }
            else
            {
                // Not connected: a warning built from three localized strings (title, failure,
                // not-connected reason) is shown, and no view is created.
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("CMS_TEMPERATURE_MONITOR") + "\n\n" + UIFrameworkManager.LanguageManager.GetString("COM_DEVICE_COMMUNICATION_FAIL") + "\n" + UIFrameworkManager.LanguageManager.GetString("COM_E_COMMUNICATION_SETTING_NOT_CONNECTED"),
                UIFrameworkManager.LanguageManager.GetString("CMS_WARNING"), MessageBoxImage.Warning);
            }
        }

        //Firmware
        public void SwitchFirmwareParseLogic(TcTemperatureMonitorItem itemFWVer)
        {
            // Reads the value from the item passed in but writes the text to the FwVersion
            // property. The value is formatted as hexadecimal, and its last two hex digits become
            // the minor part. For example, 261 gives "105", shown as "1.05", while 37 gives "25",
            // shown as "0.25".
            string resultStr = itemFWVer.Value.ToString("X");
            if (resultStr.Length > 2)
            {
                string firstPart = resultStr.Substring(0, resultStr.Length - 2);
                string secondPart = resultStr.Substring(resultStr.Length - 2, 2);
                FwVersion.DisplayValue = firstPart + @"." + secondPart;
            }
            else
            {
                FwVersion.DisplayValue = "0." + resultStr;
            }
        }
        //PV 特殊狀態
        public void SwitchPVStatus(short pvStatusValue)
        {
            // Each listed status sets PV's text to a localized message and shrinks the font to 24
            // so the text fits. Any other value leaves DisplayValue unchanged and restores the
            // normal size of 48, the same size Online and Offline set.
            switch ((PVStatus)pvStatusValue)
            {
                case PVStatus.ValueNotFound:
                    PV.DisplayValue = UIFrameworkManager.LanguageManager.GetString("CMS_TEMPERATURE_MONITOR_PV_8002");
                    AdjustedPVFontSize(24);
                    break;
                case PVStatus.SensorNotFound:
                    PV.DisplayValue = UIFrameworkManager.LanguageManager.GetString("CMS_TEMPERATURE_MONITOR_PV_8003");
                    AdjustedPVFontSize(24);
                    break;
                case PVStatus.SensorTypeError:
                    PV.DisplayValue = UIFrameworkManager.LanguageManager.GetString("CMS_TEMPERATURE_MONITOR_PV_8004");
                    AdjustedPVFontSize(24);
                    break;
                case PVStatus.CanNotMeasurement:
                    PV.DisplayValue = UIFrameworkManager.LanguageManager.GetString("CMS_TEMPERATURE_MONITOR_PV_8006");
                    AdjustedPVFontSize(24);
                    break;
                case PVStatus.CanNotReadWriteRigister:
                    PV.DisplayValue = UIFrameworkManager.LanguageManager.GetString("CMS_TEMPERATURE_MONITOR_PV_8007");
                    AdjustedPVFontSize(24);
                    break;
                default:
                    AdjustedPVFontSize(48);
                    break;
            }
        }

        public void SwitchLampStatusArea(short statusInfo)
        {
            // The short is split into bits through its bytes, with bit 0 as the least significant
            // bit on a little-endian machine. Bit 0 is Run, bit 1 Err, bit 2 O2 and bit 3 O1. For
            // example, 5 (binary 0101) turns Run and O2 on and Err and O1 off.
            BitArray lampINfoSwitch = new BitArray(BitConverter.GetBytes(statusInfo));
            IsLampOn_Run = lampINfoSwitch[0];
            IsLampOn_Err = lampINfoSwitch[1];
            IsLampOn_O1 = lampINfoSwitch[3];
            IsLampOn_O2 = lampINfoSwitch[2];
            RaisePropertyChanged("IsLampOn_Run");
            RaisePropertyChanged("IsLampOn_Err");
            RaisePropertyChanged("IsLampOn_O1");
            RaisePropertyChanged("IsLampOn_O2");
        }

        /// <summary>
        /// Only exactly 1 turns the AT lamp on; 0, 2 or any other value turns it off.
        /// </summary>
        public void SwitchATLampArea(int isLightOnValue)
        {
            if (isLightOnValue == 1)
            {
                IsLampOn_AT = true;
            }
            else
            {
                IsLampOn_AT = false;
            }
            RaisePropertyChanged("IsLampOn_AT");
        }

        public void SwitchLampMonitorArea(int lampInfo)
        {
            // An int gives four bytes, and only bits 1 to 4 are read: bit 1 is Alarm 2, bit 2 °C,
            // bit 3 °F and bit 4 Alarm 1. For example, 18 (binary 10010) turns on both alarm lamps
            // and neither unit lamp. Change notifications are raised explicitly only for the two
            // alarm lamps.
            BitArray lampINfoSwitch = new BitArray(BitConverter.GetBytes(lampInfo));
            IsLampOn_Alarm_2 = lampINfoSwitch[1];
            IsLampOn_Degree_C = lampINfoSwitch[2];
            IsLampOn_Degree_F = lampINfoSwitch[3];
            IsLampOn_Alarm_1 = lampINfoSwitch[4];
            RaisePropertyChanged("IsLampOn_Alarm_1");
            RaisePropertyChanged("IsLampOn_Alarm_2");
        }

        /// <summary>
        /// Indexes 0 to 3 show exactly one panel: PID, ON/OFF, Manual or PROG. Any other index,
        /// including a negative one, hides all four.
        /// </summary>
        public void SwitchFunctionSetupArea(int controlMethodIndex)
        {
            switch (controlMethodIndex)
            {
                case 0:
                    IsVisible_PID = true;
                    IsVisible_ONOFF = false;
                    IsVisible_Manual = false;
                    IsVisible_PROG = false;
                    break;
                case 1:
                    IsVisible_PID = false;
                    IsVisible_ONOFF = true;
                    IsVisible_Manual = false;
                    IsVisible_PROG = false;
                    break;
                case 2:
                    IsVisible_PID = false;
                    IsVisible_ONOFF = false;
                    IsVisible_Manual = true;
                    IsVisible_PROG = false;
                    break;
                case 3:
                    IsVisible_PID = false;
                    IsVisible_ONOFF = false;
                    IsVisible_Manual = false;
                    IsVisible_PROG = true;
                    break;
                default:
                    IsVisible_PID = false;
                    IsVisible_ONOFF = false;
                    IsVisible_Manual = false;
                    IsVisible_PROG = false;
                    break;
            }
        }

        /// <summary>
        /// Each channel shows either its output area or its alarm area, never both. Selection index
        /// 2 shows the alarm area, and any other index shows the output area. Both items must be
        /// non-null.
        /// </summary>
        public void SwitchOutputAlarmArea(TcTemperatureMonitorItem itemMode_1, TcTemperatureMonitorItem itemMode_2)
        {
            if (itemMode_1.SelectIndex == 2)
            {
                IsOutputVisible_1 = false;
                IsAlarmVisible_1 = true;
            }
            else
            {
                IsOutputVisible_1 = true;
                IsAlarmVisible_1 = false;
            }

            if (itemMode_2.SelectIndex == 2)
            {
                IsOutputVisible_2 = false;
                IsAlarmVisible_2 = true;
            }
            else
            {
                IsOutputVisible_2 = true;
                IsAlarmVisible_2 = false;
            }
        }

        /// <summary>
        /// Sets the same visibility on every item in the list; an empty list changes nothing.
        /// </summary>
        public void SwitchFunctionParameterArea(bool isTurnOn, List<TcTemperatureMonitorItem> itemList)
        {
            foreach (TcTemperatureMonitorItem item in itemList)
            {
                item.IsVisible = isTurnOn;
            }
        }

        /// <summary>
        /// Each item may be null independently; a null item is skipped and the other is still
        /// updated.
        /// </summary>
        public void SwitchDualOutputArea(bool isTurnOn, TcTemperatureMonitorItem itemCOEF, TcTemperatureMonitorItem itemDBand)
        {
            if (itemCOEF != null)
            {
                itemCOEF.IsVisible = isTurnOn;
            }
            if (itemDBand != null)
            {
                itemDBand.IsVisible = isTurnOn;
            }
        }

        //帶小數Item 記錄 DotNumber 所在屬性
        public void RecordAllDynamicDecimalSeparatorItems()
        {
            // A new list is built on each call, so items whose DotNumber has dropped to 0 are
            // removed. The nine single properties are read without null checks and must already be
            // set. Of the lists, only ItemsSource_Input and ItemsSource_Tuning are scanned.
            allDecimalSeparatorItems = new List<TcTemperatureMonitorItem>();
            if (PV.DotNumber > 0)
            {
                allDecimalSeparatorItems.Add(PV);
            }
            if (SV.DotNumber > 0)
            {
                allDecimalSeparatorItems.Add(SV);
            }
            if (LampInfo.DotNumber > 0)
            {
                allDecimalSeparatorItems.Add(LampInfo);
            }
            if (AlarmMode_1.DotNumber > 0)
            {
                allDecimalSeparatorItems.Add(AlarmMode_1);
            }
            if (AlarmUpper_1.DotNumber > 0)
            {
                allDecimalSeparatorItems.Add(AlarmUpper_1);
            }
            if (AlarmLower_1.DotNumber > 0)
            {
                allDecimalSeparatorItems.Add(AlarmLower_1);
            }
            if (AlarmMode_2.DotNumber > 0)
            {
                allDecimalSeparatorItems.Add(AlarmMode_2);
            }
            if (AlarmUpper_2.DotNumber > 0)
            {
                allDecimalSeparatorItems.Add(AlarmUpper_2);
            }
            if (AlarmLower_2.DotNumber > 0)
            {
                allDecimalSeparatorItems.Add(AlarmLower_2);
            }
            if (ItemsSource_Input != null && ItemsSource_Input.Count > 0)
            {
                foreach (TcTemperatureMonitorItem setupItem in ItemsSource_Input)
                {
                    if (setupItem.DotNumber > 0)
                    {
                        allDecimalSeparatorItems.Add(setupItem);
                    }
                }
            }
            if (ItemsSource_Tuning != null && ItemsSource_Tuning.Count > 0)
            {
                foreach (TcTemperatureMonitorItem setupItem in ItemsSource_Tuning)
                {
                    if (setupItem.DotNumber > 0)
                    {
                        allDecimalSeparatorItems.Add(setupItem);
                    }
                }
            }
        }

        //Reload SensorType
        public bool ReloadSensorTypeForAllDecimalSeparatorItems(int newSensorTypeValue)
        {
            // Returns false when the list was never recorded or is empty. Otherwise every item is
            // told the new sensor type, and the returned flag is the result of the last item's
            // call only.
            bool isResetSensorType = false;
            if (allDecimalSeparatorItems != null && allDecimalSeparatorItems.Count > 0)
            {
                foreach (TcTemperatureMonitorItem decimalItem in allDecimalSeparatorItems)
                {
                   isResetSensorType =  decimalItem.ChangeCurrentSensorType(newSensorTypeValue);
                }
            }
            return isResetSensorType;
        }

        //動態DotNumber
        public void SwitchDecimalSeparatorItems(int pointerPosition)
        {
            // For each item, the position sets a mask and then the dot count. For example, 2 gives
            // a mask of up to four integer digits and an optional two-digit fraction, as in
            // 1234.56. Positions outside 0 to 4 fall back to six integer digits with no fraction.
            if (allDecimalSeparatorItems != null && allDecimalSeparatorItems.Count > 0)
            {
                foreach (TcTemperatureMonitorItem decimalItem in allDecimalSeparatorItems)
                {
                    // The online state is checked before each item. If the device goes offline
                    // partway through, the loop stops at once, and items already updated keep
                    // their new mask and dot count.
                    if (!temperatureMonitorResource.IsOnLine)
                    {
                        return;
                    }
                    switch (pointerPosition)
                    {
                        case 0://XXXXXX
                            decimalItem.ChangeTypeMask(@"-?\d{0,6}");
                            break;
                        case 1://XXXXX.X
                            decimalItem.ChangeTypeMask(@"-?\d{0,5}(\R.\d{0,1})?");
                            break;
                        case 2://XXXX.XX
                            decimalItem.ChangeTypeMask(@"-?\d{0,4}(\R.\d{0,2})?");
                            break;
                        case 3://XXX.XXX
                            decimalItem.ChangeTypeMask(@"-?\d{0,3}(\R.\d{0,3})?");
                            break;
                        case 4://XX.XXXX
                            decimalItem.ChangeTypeMask(@"-?\d{0,2}(\R.\d{0,4})?");
                            break;
                        default://XXXXXX
                            decimalItem.ChangeTypeMask(@"-?\d{0,6}");
                            break;
                    }
                    decimalItem.RefreshDotNumber(pointerPosition);
                }
            }
        }

        #region online/offline
        /// <summary>
        /// Only acts while the manager exists. The monitor task is stopped, IsOnline is announced
        /// to bindings, and the PV font goes back to 48 in case a status message had shrunk it.
        /// </summary>
        protected override void Offline()
        {
            if (TcMonitorManager != null)
            {
                UIFrameworkManager.LoadingDecoratorManager.Start();
                TcMonitorManager.StopMonitorTask();
                RaisePropertyChanged("IsOnline");
                AdjustedPVFontSize(48);
                UIFrameworkManager.LoadingDecoratorManager.Stop();
            }
        }

        /// <summary>
        /// Monitoring starts only while the view is open, so going online with the panel closed
        /// does nothing. OnShowTemperatureMonitorView calls this again once the panel is shown. The
        /// manager is used without a null check, so it relies on the instance having been set up by
        /// the constructor and not yet disposed.
        /// </summary>
        protected override void Online()
        {
            if (temperatureMonitorView != null)
            {
                UIFrameworkManager.LoadingDecoratorManager.Start();
                AdjustedPVFontSize(48);
                TcMonitorManager.StartMonitorTask();
                RaisePropertyChanged("IsOnline");
                UIFrameworkManager.LoadingDecoratorManager.Stop();
            }
        }
        #endregion online/offline

        //Monitor Setup Import/Export
        public void ExportMonitorSetupData()
        {
            // Any exception, including one from the dialog, the XML build or encryption, is logged
            // by message only, and no success entry is added.
            try
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                string filter = string.Format("TC Monitor Setup Data files|*.{0}", FILE_EXTENSION);
                saveFileDialog.Filter = filter;
                // Cancelling the dialog writes nothing.
                if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string fileName = saveFileDialog.FileName;
                    XDocument xmlDoc = new XDocument(
                        new XDeclaration("1.0", "utf-8", "yes"),
                        new XComment("TC Monitor Setup Data file"));
                    XElement xmlNode = new XElement(NODE_NAME);
                    if (xmlNode != null)
                    {
                        // The root records the assembly version, the current time, the device name
                        // and the format version. Import checks only the format version.
                        string swVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                        xmlNode.Add(new XAttribute("SwVersion", swVersion));
                        xmlNode.Add(new XAttribute("Date", DateTime.Now));
                        xmlNode.Add(new XAttribute("DeviceName", temperatureMonitorResource.DeviceName),
                                    new XAttribute(FORMAT_VERSION_NODE, FORMAT_VERSION_1001));
                        // Each setup item becomes one element holding its address and value. With
                        // no items, the file still has the root and its attributes.
                        List<TcTemperatureMonitorItem> monitorSetupItemList = TcMonitorManager.GetAllMonitorSetupItemList();
                        if (monitorSetupItemList.Count > 0)
                        {
                            foreach (TcTemperatureMonitorItem monitorSetupItem in monitorSetupItemList)
                            {
                                XElement itemXmlNode = new XElement(ITEM_NODE_NAME,
                                    new XAttribute("Address", monitorSetupItem.Address),
                                    new XAttribute("Value", monitorSetupItem.Value));
                                xmlNode.Add(itemXmlNode);
                            }
                        }
                    }
                    xmlDoc.Add(xmlNode);
                    // The document is written encrypted, so the file can only be read back through
                    // CryptionService.DecryptXml.
                    CryptionService.EncryptXml(xmlDoc, fileName);
                    ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Information, UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_EXPORTSUCCESSFUL"), ""));
                    UIFrameworkManager.ErrorListManager.ShowLayout();
                    LogService.Info(UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_EXPORTSUCCESSFUL"));
                }
            }
            catch (Exception e)
            {
                LogService.Error(e.Message);
            }
        }

        public void ImportMonitorSetupData()
        {
            try
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                string filter = string.Format("TC Monitor Setup Data files|*.{0}", FILE_EXTENSION);
                openFileDialog.Filter = filter;
                if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string fileName = openFileDialog.FileName;
                    // A name typed without an extension gets the setup extension appended before
                    // the existence check. A missing file ends the import with no message.
                    if (System.IO.Path.HasExtension(fileName) == false)
                        fileName += "." + FILE_EXTENSION;
                    if (System.IO.File.Exists(fileName))
                    {
                        // The finally block below stops the loading decorator even when decryption
                        // or parsing throws. The exception then reaches the outer catch, where
                        // only its message is logged.
                        UIFrameworkManager.LoadingDecoratorManager.Start();
                        try
                        {
                            XDocument xmlDoc = CryptionService.DecryptXml(fileName);
                            foreach (XElement xmlNode in xmlDoc.Descendants(NODE_NAME))
                            {
                                // A root without the format version attribute makes this line
                                // throw, and the rest of the file is skipped. A root with a
                                // different version adds an error entry instead.
                                if (xmlNode.Attribute(FORMAT_VERSION_NODE).Value == FORMAT_VERSION_1001)
                                {
                                    IEnumerable<XElement> monitorSetupItemXmlNodeList = xmlNode?.Descendants(ITEM_NODE_NAME);
                                    if (monitorSetupItemXmlNodeList != null)
                                    {
                                        List<TcTemperatureMonitorItem> monitorSetupItemList = TcMonitorManager.GetAllMonitorSetupItemList();
                                        foreach (XElement itemXmlNode in monitorSetupItemXmlNodeList)
                                        {
                                            int itemAddress;
                                            string itemAddressStr = itemXmlNode.Attribute("Address")?.Value;
                                            string itemValueStr = itemXmlNode.Attribute("Value")?.Value;
                                            // Entries whose address or value does not parse as an
                                            // int are skipped. Every item that shares an address
                                            // gets the value. When the file lists one address
                                            // twice, the later entry wins because elements are
                                            // read in document order.
                                            if (int.TryParse(itemAddressStr, out itemAddress))
                                            {
                                                List<TcTemperatureMonitorItem> currentTargetItemList = monitorSetupItemList.FindAll(x => x.Address == itemAddress);
                                                if (currentTargetItemList != null && currentTargetItemList.Count > 0)
                                                {
                                                    foreach (TcTemperatureMonitorItem currentItem in currentTargetItemList)
                                                    {
                                                        if (currentItem != null)
                                                        {
                                                            int itemValue;
                                                            if (int.TryParse(itemValueStr, out itemValue))
                                                            {
                                                                currentItem.Value = itemValue;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // All setup items are sent to the device once per matching
                                        // root, after every value from that root has been applied.
                                        TcMonitorManager.ReDownloadAllMonitorSetupItem();
                                        ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Information, UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_IMPORTSUCCESSFUL"), ""));
                                        UIFrameworkManager.ErrorListManager.ShowLayout();
                                    }
                                }
                                else
                                {
                                    ErrorListManager.AddItem(new ErrorListItem(ErrorListItemType.Error, UIFrameworkManager.LanguageManager.GetString("CMS_ERROR_PAR_IMPORTINAPPROPRIATEFILE"), ""));
                                    UIFrameworkManager.ErrorListManager.ShowLayout();
                                }
                            }
                        }
                        finally
                        {
                            UIFrameworkManager.LoadingDecoratorManager.Stop();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                LogService.Error(e.Message);
            }
        }
        #endregion Public Function

        #region Initializer
        private void InitialMonitorFunctions()
        {
            // The manager is created before PV and SV are read. Both properties are used right
            // after it without null checks, so they must already hold items at this point.
            TcMonitorManager = new TcTemperatureMonitorItemManager(this, temperatureMonitorResource);
            PV.Value = 0; //先給(0~225) 讓畫面有值，Monitor Routine 到時在依實際狀況Mapping
            SV.Value = 0; //先給(0~225) 讓畫面有值，Monitor Routine 到時在依實際狀況Mapping
        }

        /// <summary>
        /// Each subscription made here is removed in Dispose under the same null checks.
        /// </summary>
        private void InitialMonitorEvents()
        {
            if (UIFrameworkManager.LanguageManager != null)
            {
                UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
            }
            if (temperatureMonitorResource.Communication != null)
            {
                temperatureMonitorResource.Communication.LEDStatusChange += Communication_LEDStatusChange;
                temperatureMonitorResource.Communication.ValueChange += Communication_ValueChange;
            }
        }
        #endregion Initializer

        #region UI Update
        private void AdjustedPVFontSize(double size)
        {
            // BeginInvoke queues the change on the UI thread without waiting for it, so this
            // method can be called from the monitor side. The view is checked when the queued
            // action runs, because it may have been closed in the meantime.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (temperatureMonitorView != null)
                {
                    if (temperatureMonitorView.tb_pv != null)
                    {
                        temperatureMonitorView.tb_pv.FontSize = size;
                    }
                }
            }));
        }
        #endregion UI Update
    }
}
