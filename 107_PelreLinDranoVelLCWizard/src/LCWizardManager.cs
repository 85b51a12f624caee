/*
 * Drives a load-cell wizard dialog for one module. The constructor splits the resource's keyed
 * parameter lists into measurement items and calibration channels, flattens every parameter into
 * one list, and wires their events to handlers that send single command values through a
 * communication manager. OpenLCWizard builds a fresh view and modal popup on each call and starts
 * a background connection check. When the popup closes, it hands the parameters back through
 * SyncDataBackOnClosed, goes offline if needed and drops the view. While online,
 * UpdateOnlineMonitor receives blocks of controller bytes and decodes weight, tare, decimal
 * position and status lamps into the view and items. Dispose unhooks the events and releases the
 * objects built here.
 */
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.LCWizard.GUI;
using PelreLin.DranoVel.LCWizard.Function;
using PelreLin.DranoVel.LCWizard.Interface;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreLin.DranoVel.LCWizard
{
    /// <summary>
    /// One instance serves one ILCWizardResource. OpenLCWizard may be called again after a close,
    /// because each call builds a new view and popup. The parameter lists, channels and measurement
    /// items built in the constructor are kept and reused until Dispose.
    /// </summary>
    public class LCWizardManager : IDisposable
    {
        /// <summary>
        /// Shared resource: its IsOnline, IsControllerConnected and AllLCParameterGroups are
        /// written by this class, and the reference is set to null at the end of Dispose.
        /// </summary>
        private ILCWizardResource lcResource;
        /// <summary>
        /// Fixed to 2 when parameter groups are built, and used only as the channel count given to
        /// MonitorItem.
        /// </summary>
        private int ChannelNumber;
        private ILCModuleInfo lcModuleInfo;
        /// <summary>
        /// Looks parameters up by Id for import and applies association rules when a buffer value
        /// changes. It is created from the same dictionary as the lists below.
        /// </summary>
        private LCParameterSetting lcParameterSetting;
        /// <summary>
        /// Typed as the interface but created as ASLCCommunicationManager, which is the type
        /// Dispose casts to when releasing it.
        /// </summary>
        private ILCCommunicationManager LCCommunicationManager;
        /// <summary>
        /// Holds one root group when the dictionary has entries, otherwise an empty list. The same
        /// list instance is handed to the resource.
        /// </summary>
        private List<ILCParameterGroup> AllLCParameterGroups;
        /// <summary>
        /// Every parameter item from every dictionary entry, in enumeration order. This is the list
        /// passed to SyncDataBackOnClosed and disposed at the end.
        /// </summary>
        private List<ILCParameterItem> AllParameterList;
        /// <summary>
        /// Null until OpenLCWizard and again after the popup closes. The command handlers below set
        /// its loading overlay and assume it is set.
        /// </summary>
        private PopupWindowView LCWizardPopUpWindowView;
        /// <summary>
        /// Built with ChannelNumber channels. It holds the status lamps decoded in
        /// UpdateOnlineMonitor and is reset whenever the online state is changed or lost.
        /// </summary>
        private MonitorItem MonitorItem;
        /// <summary>
        /// One entry per odd dictionary key, in key order. Index i here pairs with monitor channel
        /// i when stability lamps are synced.
        /// </summary>
        private List<ICalibrationChannel> CalibrationChannelList;
        /// <summary>
        /// One entry per even dictionary key, in key order. Indexes 0 and 1 receive the decimal
        /// positions read from the controller.
        /// </summary>
        private List<IParamMeasurementItem> ParamMeasurementItemList;

        /// <summary>
        /// Passed as the position and source of each error list entry this class adds.
        /// </summary>
        private string modulePosition;
        private string MODULE_LC_WIZARD;
        public ILCWizardResource LCResource { get => lcResource; }

        /// <summary>
        /// 與控制器的連線狀態。
        /// </summary>
        public bool IsOnline
        {
            // Also false when the resource is null, which is the case after Dispose, so callers
            // reading it then see offline.
            get => lcResource != null && lcResource.IsOnline;
        }

        /// <summary>
        /// 負責比對所有參數輸入值是否合法之使用者介面。用來執行參數資料之上層傳下層事件，並定義介面間的漂亮外觀及操作方式。
        /// </summary>
        public LCWizardUserControlView LCWizardUserControlView { get; private set; }     

        /// <summary>
        /// LCModuleMethod內部成員。
        /// </summary>
        public event Func<List<ILCParameterItem>, bool> SyncDataBackOnClosed;

        /// <summary>
        /// LCModuleMethod內部成員。
        /// </summary>
        public Action LCWizardPopUpWindowViewClosed { get; set; }

        /// <summary>
        /// The order of steps matters here. GetAllParameterGroup fills the channel list,
        /// measurement list and monitor item, and AllParameterList and lcParameterSetting must also
        /// exist before InitialRegisterEvent runs. InitialRegisterEvent subscribes to those objects
        /// and uses lcParameterSetting to apply association rules.
        /// </summary>
        public LCWizardManager(ILCWizardResource lcResource)
        {
            // Resource            
            this.lcResource = lcResource;
            // lcResource is dereferenced here without a check, so it must not be null.
            this.lcModuleInfo = lcResource.LCModuleInfo;

            // register Group list
            this.AllLCParameterGroups = this.GetAllParameterGroup(this.lcModuleInfo.ModuleName, lcResource.AllLCParameterDicts);
            // The resource gets the same list instance, so clearing it in Dispose also empties the
            // resource's copy.
            lcResource.AllLCParameterGroups = this.AllLCParameterGroups;

            // register ParameterList
            this.AllParameterList = this.GetAllParameterList(lcResource.AllLCParameterDicts);

            // 負責各類型 LC Wizard GUI 邏輯的物件
            this.lcParameterSetting = new LCParameterSetting(lcResource.AllLCParameterDicts);

            // register event
            this.InitialRegisterEvent();

            // register communication class
            this.LCCommunicationManager = new ASLCCommunicationManager(this.lcResource);
        }

        /// <summary>
        /// 開啟LC Wizard視窗，與控制器通訊以監控資訊。
        /// </summary>
        /// <param name="lcParameterDicts"></param>
        public void OpenLCWizard(Dictionary<int, List<ILCParameterItem>> lcParameterDicts)
        {
            // Forces the offline state before syncing and building the view, so a new session
            // always starts offline and monitoring begins only through the online button.
            this.lcResource.IsOnline = false;

            // 跟控制器比對緩衝區的值
            this.lcResource.SyncParametersBufferValue(lcParameterDicts);

            // User control View
            this.LCWizardUserControlView = new LCWizardUserControlView(this.ParamMeasurementItemList,
                this.CalibrationChannelList, this.MonitorItem, this.lcResource);

            // Popup window view
            this.LCWizardPopUpWindowView = new PopupWindowView();
            // The popup is rebuilt on every call. Its content is the view created above, and its
            // texts come from the language manager.
            this.LCWizardPopUpWindowView.SplashScreenLoadingText = UIFrameworkManager.LanguageManager.GetString("BOP_Loading");
            this.LCWizardPopUpWindowView.CustomContent = this.LCWizardUserControlView;
            this.LCWizardPopUpWindowView.SizeToContent = SizeToContent.WidthAndHeight;
            this.LCWizardPopUpWindowView.ShowIcon = false;
            // The popup is owned by the main window and centred on it. ShowDialog below makes it
            // modal to that owner.
            this.LCWizardPopUpWindowView.Owner = Application.Current.MainWindow;
            this.LCWizardPopUpWindowView.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.LCWizardPopUpWindowView.ResizeMode = ResizeMode.NoResize;
            this.LCWizardPopUpWindowView.Title = UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_LC_WIZARD");
            LogService.InfoFormat("[" + lcModuleInfo.ModuleName + "(" + lcModuleInfo.BID + ", " + lcModuleInfo.SID + ")" + "]" + " LC Wizard has been opened.");
            // Routes the view model's buttons to handlers. DisposeView removes exactly these five
            // subscriptions when the popup closes, so any handler added here must also be removed
            // there.
            this.LCWizardUserControlView.VM.OnlineBtnClick += this.ExecuteSetOnlineStatus;
            this.LCWizardUserControlView.VM.ImportBtnClick += this.ExecuteImportLCModuleData;
            this.LCWizardUserControlView.VM.ExportBtnClick += this.ExecuteExportLCModuleData;
            this.LCWizardUserControlView.VM.UploadBtnClick += this.ExecuteUploadLCModule;
            this.LCWizardUserControlView.VM.DownloadBtnClick += this.ExecuteDownloadLCModule;
            // Escape goes through Close, so it passes the same Closing check as any other way of
            // closing the window.
            this.LCWizardPopUpWindowView.KeyDown += delegate(object s, KeyEventArgs e)
            {
                if (e.Key == Key.Escape)
                {
                    this.LCWizardPopUpWindowView.Close();
                }
            };
            // Closing is vetoed only while a calibration is active. The user must first confirm,
            // and then the calibration is aborted. If the abort fails, the user is asked again
            // whether to close anyway. Any answer other than Yes cancels the close.
            this.LCWizardPopUpWindowView.Closing += delegate(object s, System.ComponentModel.CancelEventArgs e)
            {
                ICalibrationChannel channel;
                // channel receives the active calibration channel, so that the same channel is the
                // one aborted below.
                if (LCWizardUserControlView.VM.IsCalibrationProcessActive(out channel))
                {
                    if (MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_LC_WIZARD_STR_WHETHER_CLOSE_WIZARD_CALIBRATION_EXECUTED"),
                        UIFrameworkManager.LanguageManager.GetString("BOP_Confirmation"), string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question,
                        MessageBoxResult.No, ButtonType.Cancel) == MessageBoxResult.Yes)
                    {   // 確認是否要禁能校正
                        // 假如禁能失敗，就要試試看強制關閉視窗嗎？
                        if (!LCWizardUserControlView.VM.AbortCalibrationProcess(channel))
                        {
                            // Reached only after the user agreed and the abort returned false. Yes
                            // here lets the close continue even though the abort failed.
                            if (MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_LC_WIZARD_STR_WHETHER_CLOSE_WIZARD_COMM_FAIL"),
                                UIFrameworkManager.LanguageManager.GetString("BOP_Error"), null, MessageBoxButton.YesNo, MessageBoxImage.Question,
                                MessageBoxResult.No, ButtonType.Cancel) != MessageBoxResult.Yes)
                            {
                                e.Cancel = true;

                                // DXWindowsClosingResetEvent is queued on the dispatcher rather
                                // than called directly, so it runs only after this Closing handler
                                // has returned with Cancel set.
                                Application.Current.Dispatcher.BeginInvoke(new Action(() => LCWizardPopUpWindowView.DXWindowsClosingResetEvent()));
                                return;
                            }
                        }
                    }
                    else
                    {
                        // The user answered No at the first prompt, so the calibration is left
                        // running and the window stays open, with the same deferred reset.
                        e.Cancel = true;
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => LCWizardPopUpWindowView.DXWindowsClosingResetEvent()));
                        return;
                    }
                }
            };
            // Runs once per opened popup, in this order: hand the parameters back to subscribers,
            // log, notify the owner, go offline if still online, then drop the view.
            this.LCWizardPopUpWindowView.Closed += delegate(object s, EventArgs e)
            {
                // The sync result is ignored here. With several subscribers, a multicast Func
                // would return only the last one's result anyway.
                SyncDataBackOnClosed?.Invoke(AllParameterList);
                LogService.InfoFormat("[" + lcModuleInfo.ModuleName + "(" + lcModuleInfo.BID + ", " + lcModuleInfo.SID + ")" + "]" + " LC Wizard has been closed.");
                LCWizardPopUpWindowViewClosed?.Invoke();
                // ExecuteSetOnlineStatus(false) asks the controller to stop monitoring. It runs
                // before DisposeView so the view's buttons can still be refreshed.
                if (this.IsOnline)
                {   // 將連線狀態設為斷線
                    ExecuteSetOnlineStatus(!this.IsOnline);
                }                               

                // GUI 事件解除訂閱
                DisposeView();
            };

            // 檢查連線狀態並顯示
            Task nowConnectionCheckTask = new Task(CheckConnectionStatus);
            // The connection check runs on a worker task started before ShowDialog, because
            // ShowDialog blocks this method until the popup closes. As a result, the check and its
            // prompts may appear while the dialog is already showing.
            nowConnectionCheckTask.Start();
            this.LCWizardPopUpWindowView.ShowDialog();
        }

        /// <summary>
        /// 於Online初始化前該Module需做之事項
        /// </summary>
        public void DownloadModelPreProcess()
        {
            this.LCCommunicationManager.DownloadPreProcess();
        }

        /// <summary>
        /// 若是online的話，更新監控列表中的錯誤、危險資訊。
        /// </summary>
        public void UpdateOnlineMonitor(List<ILCCommDataInfo> lcCommDataInfoList, List<byte[]> monitorByteArrayList)
        {
            // 若當前在online狀態且操作出錯就要斷線，否則只要在online狀態才可以執行監控的動作
            if (this.lcResource.IsOnline && (lcCommDataInfoList?.FirstOrDefault()?.IsSucsessful == false || monitorByteArrayList == null))
            {
                // Failure branch: taken when the resource is online and either the first comm
                // record reports IsSucsessful false or no byte blocks arrived. A null or empty
                // info list alone does not trigger it, since the null-conditional chain then
                // yields null, not false. Monitoring is dropped locally without a controller call,
                // the connection flag follows the first record's IsControllerMatched (left
                // unchanged when null), and the lamps are reset.
                this.lcResource.IsOnline = false;
                this.CheckandRefreshCtrllerConnectedStatus(lcCommDataInfoList?.FirstOrDefault()?.IsControllerMatched);
                this.MonitorItem.ResetLamp();

                // message box
                string msg = lcCommDataInfoList?.FirstOrDefault()?.CommMsg + "\n" + UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_LC_WIZARD_ONLINE_FAIL");
                // The first record's comm message, possibly empty, is shown above the localized
                // online-failure text, and the same text goes to the error list.
                MessageBoxService.Show(msg, UIFrameworkManager.LanguageManager.GetString("BOP_Error"), string.Empty,
                     MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, ButtonType.OK);

                // Error msg
                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.Main, ErrorListItemType.Error, msg,
                        this.modulePosition, MODULE_LC_WIZARD, null, null, null, null, null));
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);

                LogService.InfoFormat("[" + lcModuleInfo.ModuleName + "(" + lcModuleInfo.BID + ", " + lcModuleInfo.SID + ")" + "]" + " LC Wizard - online stop");
            }
            else if (this.IsOnline)
            {
                // Success branch: each comm record i is matched by StartAddress to a monitor
                // block, and monitorByteArrayList[i] holds that block's bytes. Both lists must
                // therefore be index-aligned, with the byte list at least as long, and the info
                // list is read here without a null check. Records with other addresses are
                // skipped.
                ASCRMappingInfo cRMapping = new ASCRMappingInfo();
                for (int i = 0; i < lcCommDataInfoList.Count; i++)
                {
                    int dataLength;
                    int postition;
                    byte[] destinationArr;

                    // 重量-動態
                    if (lcCommDataInfoList[i].StartAddress == cRMapping.CR_ADDR_MODULE_MONITOR_WEIGH.StartAddress)
                    {
                        // Weight block: two 4-byte floats, with the actual weight at offset 0 and
                        // the set weight at offset 4.
                        dataLength = 4;
                        postition = 0;
                        destinationArr = new byte[dataLength];
                        Array.Copy(monitorByteArrayList[i], postition, destinationArr, 0, dataLength);

                        // Each float arrives as two 16-bit words, each big-endian, with the low
                        // word first. Swapping the bytes inside each pair gives little-endian
                        // order: bytes 00 00 3F 80 become 00 00 80 3F, which ToSingle reads as
                        // 1.0.
                        if (BitConverter.IsLittleEndian)
                        {
                            Array.Reverse(destinationArr, 0, 2); // 0,1 2,3
                            Array.Reverse(destinationArr, 2, 2);
                        }

                        float actW = BitConverter.ToSingle(destinationArr, 0);
                        // ToString uses the current culture, and the '.' is then replaced by the
                        // language manager's separator. For example, 1.5 is shown as 1,5 when that
                        // separator is a comma.
                        string actWActWStr = actW.ToString().Replace(".", UIFrameworkManager.LanguageManager.CurrentDecimalSeparator);

                        // The same 4-byte buffer is reused for the set weight. Array.Copy
                        // overwrites all four bytes before the swap.
                        postition += dataLength;
                        Array.Copy(monitorByteArrayList[i], postition, destinationArr, 0, dataLength);

                        if (BitConverter.IsLittleEndian)
                        {
                            Array.Reverse(destinationArr, 0, 2); // 0,1 2,3
                            Array.Reverse(destinationArr, 2, 2);
                        }

                        float setW = BitConverter.ToSingle(destinationArr, 0);
                        string actWSetWStr = setW.ToString().Replace(".", UIFrameworkManager.LanguageManager.CurrentDecimalSeparator);
                        this.LCWizardUserControlView.VM.SetWeight(actWActWStr, actWSetWStr);
                    }

                    // 皮重
                    else if (lcCommDataInfoList[i].StartAddress == cRMapping.CR_ADDR_MODULE_MONITOR_TARE.StartAddress)
                    {
                        // Tare values start at byte 8 of the block and are packed, in list order,
                        // only for measurement items that use the measurement function. With items
                        // 0 and 2 using it and item 1 not, item 0 reads bytes 8–11 and item 2
                        // reads bytes 12–15.
                        int initDataLength = 8;

                        foreach (var measuerItem in this.ParamMeasurementItemList)
                        {
                            // 該通道有使用到測量用料斗
                            if (measuerItem.IsMeasurementFuncNeeded)
                            {
                                dataLength = 4;
                                destinationArr = new byte[dataLength];
                                Array.Copy(monitorByteArrayList[i], initDataLength, destinationArr, 0, dataLength);

                                if (BitConverter.IsLittleEndian)
                                {
                                    Array.Reverse(destinationArr, 0, 2); // 0,1 2,3
                                    Array.Reverse(destinationArr, 2, 2);
                                }

                                // The offset advances only inside this branch, so skipped items
                                // consume no bytes.
                                initDataLength += dataLength;
                                float tareWeight = BitConverter.ToSingle(destinationArr, 0);
                                string tareWeightStr = tareWeight.ToString().Replace(".", UIFrameworkManager.LanguageManager.CurrentDecimalSeparator);
                                measuerItem.SetTareWeight(tareWeightStr);
                            }
                        }
                    }

                    // 兩通道的設定小數點位置
                    else if (lcCommDataInfoList[i].StartAddress == cRMapping.CR_ADDR_MODULE_MONITOR_DOT.StartAddress)
                    {
                        // Decimal positions: two big-endian 16-bit integers, channel 1 at offset 0
                        // and channel 2 at offset 2. ParamMeasurementItemList needs at least two
                        // entries here.
                        dataLength = 2;
                        postition = 0;
                        destinationArr = new byte[dataLength];
                        Array.Copy(monitorByteArrayList[i], postition, destinationArr, 0, dataLength);

                        if (BitConverter.IsLittleEndian)
                        {
                            // Reversing the two bytes converts big-endian to host order: 00 02
                            // becomes 02 00, which ToInt16 reads as 2.
                            Array.Reverse(destinationArr);
                        }

                        int channel1DotPointLength = BitConverter.ToInt16(destinationArr, 0);
                        this.ParamMeasurementItemList[0].SetDotPosition(channel1DotPointLength);

                        postition += dataLength;
                        Array.Copy(monitorByteArrayList[i], postition, destinationArr, 0, dataLength);

                        if (BitConverter.IsLittleEndian)
                        {
                            Array.Reverse(destinationArr);
                        }

                        int channel2DotPointLength = BitConverter.ToInt16(destinationArr, 0);
                        this.ParamMeasurementItemList[1].SetDotPosition(channel2DotPointLength);
                        // Both positions are also passed to the view model together, after each
                        // measurement item has received its own value.
                        this.LCWizardUserControlView.VM.SetDotPosition(channel1DotPointLength, channel2DotPointLength);
                    }

                    // 狀態燈號
                    else if (lcCommDataInfoList[i].StartAddress == cRMapping.CR_ADDR_MODULE_MONITOR_STATUS.StartAddress)
                    {
                        // Status block: the first two bytes, reversed on little-endian hosts, are
                        // handed to the monitor item, which derives the lamp states from them.
                        dataLength = 2;
                        postition = 0;
                        destinationArr = new byte[dataLength];
                        Array.Copy(monitorByteArrayList[i], postition, destinationArr, 0, dataLength);

                        if (BitConverter.IsLittleEndian)
                        {
                            Array.Reverse(destinationArr);
                        }

                        this.MonitorItem.SetMonitorLamps(destinationArr);
                        // Runs after the lamps are set, so the calibration steps pick up each
                        // channel's newly computed stability image.
                        this.SyncCalibrationWithMonitorLamp();
                    }
                }
            }
        }

        /// <summary>
        /// 取得所有的參數群組清單。
        /// </summary>
        /// <param name="moduleName">模組名稱</param>
        /// <param name="lcParamDicts">模型參數清單</param>
        /// <returns></returns>
        private List<ILCParameterGroup> GetAllParameterGroup(string moduleName, Dictionary<int, List<ILCParameterItem>> lcParamDicts)
        {
            // Builds the measurement items and calibration channels and stores them in fields as a
            // side effect. The returned list holds one root group named after the module with
            // three localized child groups, or is empty when there is no data.
            List<ICalibrationChannel> calibrationChannelList = new List<ICalibrationChannel>();
            List<IParamMeasurementItem> paramMeasurementItemList = new List<IParamMeasurementItem>();
            List<ILCParameterGroup> resultList = new List<ILCParameterGroup>();
            ILCParameterGroup parentGroup = new LCParameterGroup(moduleName);

            // Sub type group
            // 參數設定
            ILCParameterGroup parameterSettingGroup = new LCParameterGroup(UIFrameworkManager.LanguageManager.GetString("CMS_PARAMETER_SETTING"));

            // 校正
            ILCParameterGroup calibrationGroup = new LCParameterGroup(UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_LC_WIZARD_CALIBRATION"));

            // 監控
            ILCParameterGroup monitorGroup = new LCParameterGroup(UIFrameworkManager.LanguageManager.GetString("BOP_Monitor"));

            // With a null or empty dictionary, the channel list, measurement list and monitor item
            // stay null, and InitialRegisterEvent skips them through its null checks.
            if (lcParamDicts != null && lcParamDicts.Count() > 0)
            {
                int indexForCalibration = 0;
                int indexForMesure = 0;

                // Keys are read as lcParamDicts[i] for i from 0 to Count-1, so the keys must be
                // exactly 0..Count-1; a gap raises KeyNotFoundException. Even keys become
                // measurement items and odd keys become calibration channels. For example, six
                // keys 0..5 give measurement items 0, 1, 2 from keys 0, 2, 4 and channels 0, 1, 2
                // from keys 1, 3, 5.
                for (int i = 0; i < lcParamDicts.Count; i++)
                {
                    if (i % 2 == 0)
                    {   // make param measurement (The index is even number)
                        List<ILCParameterItem> lcParamList = new List<ILCParameterItem>();

                        // Items are copied into a new list, so later changes to the dictionary's
                        // lists do not change this item's list, though the item objects themselves
                        // are shared.
                        foreach (var lcParamItem in lcParamDicts[i])
                        {
                            lcParamList.Add(lcParamItem);
                        }

                        ParamMeasurementItem measurementItem;
                        // Key 4 is built with the third constructor argument false; the comment
                        // ties this to the capacity estimator having no function-enable parameter.
                        if (i == 4)
                        {   // 計量料斗[公斤]=>因為容量估測器不需要功能啟用參數
                            measurementItem = new ParamMeasurementItem(indexForMesure, lcParamList, false);
                            indexForMesure++;
                        }
                        else
                        {
                            measurementItem = new ParamMeasurementItem(indexForMesure, lcParamList);
                            indexForMesure++;
                        }

                        // 三個計量料斗
                        paramMeasurementItemList.Add(measurementItem);
                    }
                    else
                    {   // make calibration channel (The index is odd number)
                        List<ILCParameterItem> lcParamList = new List<ILCParameterItem>();
                        foreach (var lcParamItem in lcParamDicts[i])
                        {
                            lcParamList.Add(lcParamItem);
                        }

                        // The channel index counts odd keys on its own, so key 3 becomes channel
                        // 1.
                        CalibrationChannel chanel = new CalibrationChannel(indexForCalibration, lcParamList);
                        calibrationChannelList.Add(chanel);
                        indexForCalibration++;
                    }
                }

                CalibrationChannelList = calibrationChannelList;
                ParamMeasurementItemList = paramMeasurementItemList;
                // The channel count is fixed at 2 regardless of how many entries the dictionary
                // has, and MonitorItem is built with it.
                this.ChannelNumber = 2;
                this.MonitorItem = new MonitorItem(this.ChannelNumber);

                // sub type add to module group
                parentGroup.AddChild(parameterSettingGroup);
                parentGroup.AddChild(calibrationGroup);
                parentGroup.AddChild(monitorGroup);
                resultList.Add(parentGroup);
            }

            return resultList;
        }

        /// <summary>
        /// 取得所有參數清單。
        /// </summary>
        /// <param name="allLCParameterDicts">模型參數</param>
        /// <returns></returns>
        private List<ILCParameterItem> GetAllParameterList(Dictionary<int, List<ILCParameterItem>> allLCParameterDicts)
        {
            // Flattens every value list in dictionary enumeration order. A null or empty
            // dictionary yields an empty list, never null.
            List<ILCParameterItem> parameterItemList = new List<ILCParameterItem>();
            if (allLCParameterDicts != null && allLCParameterDicts.Count() > 0)
            {
                foreach (KeyValuePair<int, List<ILCParameterItem>> keyValuePair in allLCParameterDicts)
                {
                    parameterItemList.AddRange(keyValuePair.Value);
                }
            }

            return parameterItemList;
        }

        /// <summary>
        /// 顯示控制器的連線狀態。
        /// </summary>
        private void CheckConnectionStatus()
        {
            // Runs on the worker task started by OpenLCWizard. The connection flag and button
            // states are refreshed first, so they already match the result when a prompt appears.
            string msg = string.Empty;
            bool isConnected = this.LCCommunicationManager.CheckConnectionStatus(out msg);
            this.CheckandRefreshCtrllerConnectedStatus(isConnected);

            // Show message box
            if (isConnected)
            {
                // Show message: 顯示是否刷新所有參數資料的文字方塊
                this.OpenWizardMessage();
            }
            else
            {
                // The manager's message stays in front of the localized not-connected text,
                // separated by a new line.
                msg += "\n" + UIFrameworkManager.LanguageManager.GetString("COM_E_COMMUNICATION_SETTING_NOT_CONNECTED");
                MessageBoxService.Show(msg, UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), string.Empty,
                     MessageBoxButton.OK, MessageBoxImage.Exclamation, MessageBoxResult.OK, ButtonType.OK);

                // Error msg
                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.Main, ErrorListItemType.Error, msg,
                        this.modulePosition, MODULE_LC_WIZARD, null, null, null, null, null));
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
            }
        }

        /// <summary>
        /// 檢查並更新控制器是否存在的介面狀態。
        /// </summary>
        /// <param name="isConnected"></param>
        private void CheckandRefreshCtrllerConnectedStatus(bool? isConnected)
        {
            // Null means the result is unknown, such as an empty comm info list, and leaves the
            // stored flag and the buttons unchanged. When the view or its VM is null, only the
            // flag is stored.
            if (isConnected != null)
            {
                this.lcResource.IsControllerConnected = isConnected.Value;
                this.LCWizardUserControlView?.VM?.RefreshCtrllerConnectedButtonsStatus();
            }
        }

        /// <summary>
        /// 開啟LC Wizard時詢問使用者是否要從控制器讀取參數資料。
        /// </summary>
        private void OpenWizardMessage()
        {
            // The default answer is No, and Yes runs ExecuteUploadLCModule. Any exception,
            // including one from showing the prompt, is caught and dropped, so the worker task
            // ends without surfacing it.
            try
            {
                string mes = UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_LC_WIZARD_STR_WHETHER_ALL_PARAM_UPLOAD");
                string cap = UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION");
                string dataId = string.Empty;

                var dialogRes = MessageBoxService.Show(mes, cap, dataId, MessageBoxButton.YesNo, MessageBoxImage.Asterisk,
                    MessageBoxResult.No, ButtonType.Cancel);
                if (dialogRes == MessageBoxResult.Yes)
                {
                    this.ExecuteUploadLCModule();
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 取消註冊事件。
        /// </summary>
        private void DisposeView()
        {
            // View event
            if (this.LCWizardUserControlView?.VM != null)
            {
                // Removes the five handlers added in OpenLCWizard. The VM is checked first because
                // Dispose also calls this after the view may already be gone.
                this.LCWizardUserControlView.VM.OnlineBtnClick -= this.ExecuteSetOnlineStatus;
                this.LCWizardUserControlView.VM.ImportBtnClick -= this.ExecuteImportLCModuleData;
                this.LCWizardUserControlView.VM.ExportBtnClick -= this.ExecuteExportLCModuleData;
                this.LCWizardUserControlView.VM.UploadBtnClick -= this.ExecuteUploadLCModule;
                this.LCWizardUserControlView.VM.DownloadBtnClick -= this.ExecuteDownloadLCModule;
            }

            // GUI clear
            this.LCWizardUserControlView?.Dispose();
            // Both references are cleared, and a later OpenLCWizard builds new ones. Until then,
            // the command handlers that use the popup must not run.
            this.LCWizardUserControlView = null;
            this.LCWizardPopUpWindowView = null;
        }

        /// <summary>
        /// 註冊事件。
        /// </summary>
        private void InitialRegisterEvent()
        {
            // Runs once, from the constructor, after the lists and lcParameterSetting exist.
            if (this.AllParameterList?.Count() > 0)
            {
                // ILCParameterItem param event
                foreach (var param in this.AllParameterList)
                {
                    // Every parameter is hooked so that value edits re-apply association rules in
                    // Param_PropertyChanged.
                    param.PropertyChanged += this.Param_PropertyChanged;

                    // 假如參數個數大於0，所有可輸入的參數在一開始的時候都要判定連動關係，否則已讀入或使用者輸入的參數值無法判定連動關係。
                    if (param.AssociationItemsList?.Count() > 0)
                    {
                        // Applied once at start for parameters that have association items, so
                        // values already loaded affect their linked parameters before any edit.
                        this.lcParameterSetting.DoUpdateParameterSettingByAssocitionItem(param);
                    }
                }
            }

            // ILCParameterGroup calibration event
            if (this.CalibrationChannelList?.Count() > 0)
            {
                // Calibration channels raise start, finish and step requests carrying a command
                // value, and each is forwarded to the controller by a handler below.
                foreach (var item in this.CalibrationChannelList)
                {
                    item.StartCalibrationEvent += this.ExecuteStartCalibration;
                    item.FinishCalibrationEvent += this.ExecuteCompleteCalibration;
                    item.TriggerChannelStepCalibrationEvent += this.ExecuteChannelStepCalibration;
                }
            }

            // 參數量測 event
            if (this.ParamMeasurementItemList?.Count() > 0)
            {
                foreach (var item in this.ParamMeasurementItemList)
                {
                    // Measurement items raise tare, clear-tare and zero requests carrying a
                    // command value, which are forwarded the same way.
                    item.SubstructTareEvent += this.ExecuteSubstructTare;
                    item.ClearSubstructionTareEvent += this.ExecuteClearSubstructionTare;
                    item.ZeroExecutionEvent += this.ExecuteSetZero;
                }
            }
        }

        /// <summary>
        /// 移除註冊事件。
        /// </summary>
        private void ClearRegisterEvent()
        {
            // Called from Dispose. Besides removing this class's handlers, it sets the step, tare,
            // clear-tare and zero events to null, which also drops any other subscribers those
            // items had.
            if (this.AllParameterList?.Count() > 0)
            {
                // ILCParameterItem param event
                foreach (var param in this.AllParameterList)
                {
                    param.PropertyChanged -= this.Param_PropertyChanged;
                }
            }

            // ILCParameterGroup calibration event
            if (this.CalibrationChannelList?.Count() > 0)
            {
                foreach (var item in this.CalibrationChannelList)
                {
                    item.TriggerChannelStepCalibrationEvent -= this.ExecuteChannelStepCalibration;
                    item.TriggerChannelStepCalibrationEvent = null;
                }
            }

            // 參數量測 event
            if (this.ParamMeasurementItemList?.Count() > 0)
            {
                foreach (var item in this.ParamMeasurementItemList)
                {
                    item.SubstructTareEvent -= this.ExecuteSubstructTare;
                    item.SubstructTareEvent = null;
                    item.ClearSubstructionTareEvent -= this.ExecuteClearSubstructionTare;
                    item.ClearSubstructionTareEvent = null;
                    item.ZeroExecutionEvent -= this.ExecuteSetZero;
                    item.ZeroExecutionEvent = null;
                }
            }
        }

        /// <summary>
        /// 當ILCParameterItem屬性改變時所做的事。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Param_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a change of BufferValueText on a parameter that has association items triggers
            // re-evaluation; other property names are ignored.
            if (sender is ILCParameterItem)
            {
                var lcModuleParameter = sender as ILCParameterItem;

                // 當值有改變時且有相關連的群組
                if (e.PropertyName == "BufferValueText" && lcModuleParameter != null)
                {
                    if (lcModuleParameter.AssociationItemsList?.Count() > 0)
                    {
                        this.lcParameterSetting.DoUpdateParameterSettingByAssocitionItem(lcModuleParameter);
                    }
                }
            }
        }

        /// <summary>
        /// 執行上傳動作，並監看上傳後的結果顯示為何(對應IDOM：029-001-eLC_Wizard_操作流程_Rev1.0.0_weighing s)。
        /// </summary>
        /// <returns></returns>
        private bool ExecuteUploadLCModule()
        {
            // The overlay is shown for the duration of the call and is hidden before any message
            // box, so it does not stay over the prompt. It is hidden again at the end and on
            // exceptions, where false is returned.
            bool success = false;
            try
            {
                this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = true;
                string msg = string.Empty;
                string caption = string.Empty;
                string dataId = string.Empty;

                // 上傳緩衝區的值
                bool isControllerMatched = false;
                // Upload also reports whether the controller matched, and that flag is stored
                // before the result is reported.
                success = this.LCCommunicationManager.Upload(out isControllerMatched, out msg);
                this.CheckandRefreshCtrllerConnectedStatus(isControllerMatched);

                if (success)
                {   // upload 成功    
                    // A message box and an error list entry appear only when the manager returned
                    // text; a success with no text is only logged. Successes are added as Message
                    // items and failures as Error items.
                    if (!string.IsNullOrEmpty(msg))
                    {
                        this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = false;
                        // message box
                        caption = UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION");
                        MessageBoxService.Show(msg, caption, dataId, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK, ButtonType.OK);

                        // Error msg
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.Main, ErrorListItemType.Message, msg,
                               this.modulePosition, MODULE_LC_WIZARD, null, null, null, null, null));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                    }

                    LogService.InfoFormat("[" + lcModuleInfo.ModuleName + "(" + lcModuleInfo.BID + ", " + lcModuleInfo.SID + ")" + "]" + " LC Wizard - Module Upload was successfully.");
                }
                else
                {   // upload 失敗
                    if (!string.IsNullOrEmpty(msg))
                    {
                        this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = false;

                        // message box
                        caption = UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                        MessageBoxService.Show(msg, caption, dataId, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, ButtonType.OK);

                        // Error msg
                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.Main, ErrorListItemType.Error, msg,
                               this.modulePosition, MODULE_LC_WIZARD, null, null, null, null, null));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                    }

                    LogService.InfoFormat("[" + lcModuleInfo.ModuleName + "(" + lcModuleInfo.BID + ", " + lcModuleInfo.SID + ")" + "]" + " LC Wizard - Module Upload was failure. CommMsg: " + msg);
                }

                this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = false;
                return success;                
            }
            catch (Exception)
            {
                this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = false;
                return false;
            }
        }

        /// <summary>
        /// 執行全刷動作，並監看刷新後的結果顯示為何(對應IDOM：029-001-eLC_Wizard_操作流程_Rev1.0.0_weighing s)。
        /// </summary>
        /// <returns></returns>
        private bool ExecuteDownloadLCModule()
        {
            // Before sending, the parameters are handed to SyncDataBackOnClosed to update the
            // buffer. With no subscriber or a false result, nothing is sent, no message is shown
            // and false is returned.
            bool success = false;
            string msg = string.Empty;
            string caption = string.Empty;
            string dataId = string.Empty;
            bool isControllerMatched = false;

            try
            {
                this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = true;

                // 將所有參數資料同步進緩衝區
                bool isSyncSuccessful = this.SyncDataBackOnClosed?.Invoke(this.AllParameterList) ?? false;
                if (isSyncSuccessful)
                {
                    // 刷新緩衝區裡的值
                    success = this.LCCommunicationManager.Download(out isControllerMatched, out msg);
                    // Reporting follows the same rules as upload: the manager's text decides
                    // whether a box and an error list entry appear, success is added as Message
                    // and failure as Error, and both outcomes are logged.
                    this.CheckandRefreshCtrllerConnectedStatus(isControllerMatched);

                    if (success)
                    {   // refresh 成功
                        if (!string.IsNullOrEmpty(msg))
                        {
                            this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = false;

                            // message box
                            caption = UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION");
                            MessageBoxService.Show(msg, caption, dataId, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK, ButtonType.OK);

                            // Error msg
                            UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.Main, ErrorListItemType.Message, msg,
                                   this.modulePosition, MODULE_LC_WIZARD, null, null, null, null, null));
                            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);                           
                        }

                        LogService.InfoFormat("[" + lcModuleInfo.ModuleName + "(" + lcModuleInfo.BID + ", " + lcModuleInfo.SID + ")" + "]" + " LC Wizard - Module Download was successfully.");
                    }
                    else
                    {   // refresh 失敗
                        if (!string.IsNullOrEmpty(msg))
                        {
                            this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = false;

                            // message box
                            caption = UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                            dataId = null;
                            MessageBoxService.Show(msg, caption, dataId, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, ButtonType.OK);

                            // Error msg
                            UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.Main, ErrorListItemType.Error, msg,
                                   this.modulePosition, MODULE_LC_WIZARD, null, null, null, null, null));
                            UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                        }

                        LogService.InfoFormat("[" + lcModuleInfo.ModuleName + "(" + lcModuleInfo.BID + ", " + lcModuleInfo.SID + ")" + "]" + " LC Wizard - Module Download was failure. CommMsg: " + msg);
                    }
                }

                this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = false;
                return success;                             
            }
            catch (Exception)
            {
                // On an exception, the value of success at that moment is returned, so an
                // exception after a successful Download still returns true.
                this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = false;
                return success;
            }
        }

        /// <summary>
        /// 執行減皮重的動作。
        /// </summary>
        /// <param name="crValue"></param>
        /// <returns></returns>
        private bool ExecuteSubstructTare(short crValue)
        {
            // crValue is the command value chosen by the measurement item and is sent unchanged
            // through UserCommand. A failure shows the generic communication error but adds no
            // error list entry.
            this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = true;
            bool success = this.LCCommunicationManager.UserCommand(crValue);
            if (success)
            {
                LogService.InfoFormat("[" + lcModuleInfo.ModuleName + "(" + lcModuleInfo.BID + ", " + lcModuleInfo.SID + ")" + "]" + " LC Wizard - Substruct Tare was successfully.");
            }
            else
            {
                string msg = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL");
                string caption = UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                string dataId = string.Empty;

                // Show msg
                MessageBoxService.Show(msg, caption, dataId, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, ButtonType.OK);
                LogService.InfoFormat("[" + lcModuleInfo.ModuleName + "(" + lcModuleInfo.BID + ", " + lcModuleInfo.SID + ")" + "]" + " LC Wizard - Substruct Tare was failure.");
            }

            this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = false;
            return success;
        }

        /// <summary>
        /// 執行取消減皮重的動作。
        /// </summary>
        /// <param name="crValue"></param>
        /// <returns></returns>
        private bool ExecuteClearSubstructionTare(short crValue)
        {
            // Same flow as ExecuteSubstructTare; only the log text differs, and the command value
            // decides what the controller does.
            this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = true;
            bool success = this.LCCommunicationManager.UserCommand(crValue);
            if (success)
            {
                LogService.InfoFormat("[" + lcModuleInfo.ModuleName + "(" + lcModuleInfo.BID + ", " + lcModuleInfo.SID + ")" + "]" + " LC Wizard - Clear Substruction Tare was successfully.");
            }
            else
            {
                string msg = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL");
                string caption = UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                string dataId = string.Empty;

                // Show msg
                MessageBoxService.Show(msg, caption, dataId, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, ButtonType.OK);
                LogService.InfoFormat("[" + lcModuleInfo.ModuleName + "(" + lcModuleInfo.BID + ", " + lcModuleInfo.SID + ")" + "]" + " LC Wizard - Clear Substruction Tare was failure.");
            }

            this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = false;
            return success;
        }

        /// <summary>
        /// 執行歸零的動作。
        /// </summary>
        /// <param name="crValue"></param>
        /// <returns></returns>
        private bool ExecuteSetZero(short crValue)
        {
            // Same flow again for the zero request raised by a measurement item; success is only
            // logged.
            this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = true;
            bool success = this.LCCommunicationManager.UserCommand(crValue);
            if (success)
            {
                LogService.InfoFormat("[" + lcModuleInfo.ModuleName + "(" + lcModuleInfo.BID + ", " + lcModuleInfo.SID + ")" + "]" + " LC Wizard - Set Zero was successfully.");
            }
            else
            {
                string msg = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL");
                string caption = UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                string dataId = string.Empty;

                // Show msg
                MessageBoxService.Show(msg, caption, dataId, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, ButtonType.OK);
                LogService.InfoFormat("[" + lcModuleInfo.ModuleName + "(" + lcModuleInfo.BID + ", " + lcModuleInfo.SID + ")" + "]" + " LC Wizard - Set Zero was failure.");
            }

            this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = false;
            return success;
        }

        /// <summary>
        /// 通知控制器啟動校正。
        /// </summary>
        /// <param name="crValue">C/R值</param>
        /// <returns></returns>
        private bool ExecuteStartCalibration(short crValue)
        {
            // Request from a calibration channel. The overlay covers the UserCommand call; success
            // is only logged, while failure is also shown in a box.
            this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = true;
            bool success = this.LCCommunicationManager.UserCommand(crValue);
            if (success)
            {
                LogService.InfoFormat("[" + lcModuleInfo.ModuleName + "(" + lcModuleInfo.BID + ", " + lcModuleInfo.SID + ")" + "]" + " LC Wizard - Enable Calibration was successfully.");
            }
            else
            {
                string msg = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL");
                string caption = UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                string dataId = string.Empty;

                // Show msg
                MessageBoxService.Show(msg, caption, dataId, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, ButtonType.OK);
                LogService.InfoFormat("[" + lcModuleInfo.ModuleName + "(" + lcModuleInfo.BID + ", " + lcModuleInfo.SID + ")" + "]" + " LC Wizard - Enable Calibration was failure.");
            }

            this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = false;
            return success;
        }

        /// <summary>
        /// 通知控制器結束校正。
        /// </summary>
        /// <param name="crValue"></param>
        /// <returns></returns>
        private bool ExecuteCompleteCalibration(short crValue)
        {
            // Sent when a channel finishes calibration, using the same flow as the start request.
            this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = true;
            bool success = this.LCCommunicationManager.UserCommand(crValue);
            if (success)
            {
                LogService.InfoFormat("[" + lcModuleInfo.ModuleName + "(" + lcModuleInfo.BID + ", " + lcModuleInfo.SID + ")" + "]" + " LC Wizard - Disable Calibration was successfully.");
            }
            else
            {
                string msg = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL");
                string caption = UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                string dataId = string.Empty;

                // Show msg
                MessageBoxService.Show(msg, caption, dataId, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, ButtonType.OK);
                LogService.InfoFormat("[" + lcModuleInfo.ModuleName + "(" + lcModuleInfo.BID + ", " + lcModuleInfo.SID + ")" + "]" + " LC Wizard - Disable Calibration was failure.");
            }

            this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = false;
            return success;
        }

        /// <summary>
        /// 通知控制器啟動校正中的某步驟。
        /// </summary>
        /// <param name="crValue">C/R值</param>
        /// <returns></returns>
        private bool ExecuteChannelStepCalibration(short crValue)
        {
            // Each calibration step sends its own value, and that value is written into both log
            // lines so individual steps can be told apart.
            this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = true;
            bool success = this.LCCommunicationManager.UserCommand(crValue);
            if (success)
            {
                LogService.InfoFormat("[" + lcModuleInfo.ModuleName + "(" + lcModuleInfo.BID + ", " + lcModuleInfo.SID + ")" + "]" + " LC Wizard - Calibration Step " + crValue + " was successfully.");
            }
            else
            {
                string msg = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL");
                string caption = UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                string dataId = string.Empty;

                // Show msg
                MessageBoxService.Show(msg, caption, dataId, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, ButtonType.OK);
                LogService.InfoFormat("[" + lcModuleInfo.ModuleName + "(" + lcModuleInfo.BID + ", " + lcModuleInfo.SID + ")" + "]" + " LC Wizard - Calibration Step " + crValue + " was failure.");
            }

            this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = false;
            return success;
        }

        /// <summary>
        /// 執行連線與斷線動作。
        /// </summary>
        /// <param name="isOnline"></param>
        /// <returns></returns>
        private bool ExecuteSetOnlineStatus(bool isOnline)
        {
            // Used by the online button with the requested state and by the Closed handler with
            // false. OnlineMonitor is attempted in both directions, the controller-matched flag is
            // stored first, and the lamps are reset whatever the outcome.
            bool success = false;
            string msg = string.Empty;
            bool isControllerMatched = false;
            success = this.LCCommunicationManager.OnlineMonitor(isOnline, out isControllerMatched, out msg);
            this.CheckandRefreshCtrllerConnectedStatus(isControllerMatched);
            this.MonitorItem.ResetLamp();

            string sucMsg = string.Empty;
            if (success)
            {
                // Only on success does the resource take the requested state, and
                // UpdateOnlineMonitor checks that state before decoding any data.
                this.lcResource.IsOnline = isOnline;

                if (isOnline)
                {
                    sucMsg = "[" + lcModuleInfo.ModuleName + "(" + lcModuleInfo.BID + ", " + lcModuleInfo.SID + ")" + "]" + " LC Wizard - set online successfully .";
                }
                else
                {
                    sucMsg = "[" + lcModuleInfo.ModuleName + "(" + lcModuleInfo.BID + ", " + lcModuleInfo.SID + ")" + "]" + " LC Wizard - set offline successfully.";
                }

                LogService.InfoFormat(sucMsg);
            }
            else
            {
                // Update monitor list
                this.lcResource.IsOnline = false;
                // On failure, the resource is set offline even when going offline was requested.
                // The manager's text is followed directly by the localized failure text, and the
                // result goes to both the box and the error list.
                msg += UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_LC_WIZARD_ONLINE_FAIL");
                string caption = UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                string dataId = string.Empty;

                // Show msg
                MessageBoxService.Show(msg, caption, dataId, MessageBoxButton.OK, MessageBoxImage.Hand, MessageBoxResult.OK, ButtonType.OK);

                // Error msg
                UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.Main, ErrorListItemType.Error, msg,
                        this.modulePosition, MODULE_LC_WIZARD, null, null, null, null, null));
                UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);

                if (isOnline)
                {
                    sucMsg = "[" + lcModuleInfo.ModuleName + "(" + lcModuleInfo.BID + ", " + lcModuleInfo.SID + ")" + "]" + " LC Wizard - set online fail.";
                }
                else
                {
                    sucMsg = "[" + lcModuleInfo.ModuleName + "(" + lcModuleInfo.BID + ", " + lcModuleInfo.SID + ")" + "]" + " LC Wizard - set offline fail.";
                }

                LogService.InfoFormat(sucMsg);
            }

            return success;
        }
       
        /// <summary>
        /// 將燈號與校正之規範比較後，若校正規範要求燈號量測其穩定性，則各校正步驟Wizard GUI會顯示監控的量測穩定性圖像。
        /// </summary>
        private void SyncCalibrationWithMonitorLamp()
        {
            // Monitor channels and calibration channels are paired by index, so there must be at
            // least as many calibration channels as monitor channels, which is two.
            List<IMonitorChannel> monitorItem = this.MonitorItem.MonitorChannelList;

            // 規劃量測成果列表表格中，量測結果是否穩定的影像
            for (int i = 0; i < monitorItem.Count; i++)
            {
                this.SetCalibrationProcessStableMeasurementLamp(i, monitorItem[i].MeasureStabilityImagePath);
            }
        }

        /// <summary>
        /// 設置校正過程列表(對應校正上下限量測結果穩定、校正上下限X3)的量測穩定性。
        /// </summary>
        /// <param name="ch">通道編號</param>
        /// <param name="stableMeasurementImgPath">量測穩定性的圖像</param>
        private void SetCalibrationProcessStableMeasurementLamp(int ch, string stableMeasurementImgPath)
        {
            // Every step of the channel gets the same image path: the one from the monitor channel
            // with the same index.
            foreach (var item in this.CalibrationChannelList[ch].CalibrationSteps)
            {
                item.SetStableMeasurementLamp(stableMeasurementImgPath);
            }
        }

        /// <summary>
        /// 執行匯出lc module data。
        /// </summary>
        /// <returns></returns>
        private bool ExecuteExportLCModuleData()
        {
            bool result = false;

            try
            {
                string messageText;
                string caption = string.Empty;
                string exMessage = string.Empty;

                // As with download, parameters are first handed to SyncDataBackOnClosed. If that
                // yields false or has no subscriber, the export is skipped without a message.
                this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = true;

                // 將所有參數資料同步進緩衝區
                bool isSyncSuccessful = this.SyncDataBackOnClosed?.Invoke(this.AllParameterList) ?? false;
                if (isSyncSuccessful)
                {
                    // The module's export result is tri-state: true reports success, false reports
                    // an error, and null counts as cancelled and is only logged.
                    bool? exportResult = this.lcModuleInfo.ModuleMethod_Param_Export();
                    if (exportResult == true)
                    {
                        messageText = UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_EXPORTSUCCESSFUL");
                        caption = UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION");
                        MessageBoxService.Show(messageText, caption, exMessage, MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK, ButtonType.OK);

                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.Main, ErrorListItemType.Message, messageText, this.modulePosition, MODULE_LC_WIZARD));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                        LogService.InfoFormat("[" + this.lcModuleInfo.ModuleName + "(" + this.lcModuleInfo.BID + ", " + this.lcModuleInfo.SID + ")" + "]" + " LC Wizard - Export LC Module Parameter Data was successfully.");
                    }
                    else if (exportResult == false)
                    {
                        messageText = UIFrameworkManager.LanguageManager.GetString("BOP_FILE_CAN_NOT_BE_EXPORTED");
                        caption = UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                        MessageBoxService.Show(messageText, caption, exMessage, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, ButtonType.OK);

                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.Main, ErrorListItemType.Error, messageText, this.modulePosition, MODULE_LC_WIZARD));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                        LogService.InfoFormat("[" + this.lcModuleInfo.ModuleName + "(" + this.lcModuleInfo.BID + ", " + this.lcModuleInfo.SID + ")" + "]" + " LC Wizard - Export LC Module Parameter Data was failure.");
                    }
                    else
                    {
                        LogService.InfoFormat("[" + this.lcModuleInfo.ModuleName + "(" + this.lcModuleInfo.BID + ", " + this.lcModuleInfo.SID + ")" + "]" + " LC Wizard - Export LC Module Parameter Data was cancelled.");
                    }
                }

                this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = false;
                return result;
            }
            catch (Exception)
            {
                this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = false;
                return result;
            }
        }

        /// <summary>
        /// 執行匯入lc module info。
        /// </summary>
        /// <returns></returns>
        private bool ExecuteImportLCModuleData()
        {
            bool resultSuccess = false;

            try
            {
                string messageText;
                string caption = string.Empty;
                string exMessage = string.Empty;

                this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = true;
                // Import needs no prior sync. Only the first entry of the returned collection is
                // used: its key is the outcome and its value is the imported parameters.
                var addLCModuleFromXmlFunc = this.lcModuleInfo.ModuleMethod_Param_Import();

                if (addLCModuleFromXmlFunc != null)
                {
                    var addLCModuleFromXml = addLCModuleFromXmlFunc.FirstOrDefault();
                    var result = addLCModuleFromXml.Key;
                    var lcParameterList = addLCModuleFromXml.Value;

                    // On success, the imported buffer values are copied onto the existing
                    // parameters before the success message is shown.
                    if (result == true)
                    {
                        // 假如讀取成功後要做什麼動作
                        this.ReloadParameterData(lcParameterList);
                        messageText = UIFrameworkManager.LanguageManager.GetString("CMS_INFO_PAR_IMPORTSUCCESSFUL");
                        caption = UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION");
                        MessageBoxService.Show(messageText, caption, exMessage, MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK, ButtonType.OK);

                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.Main, ErrorListItemType.Message, messageText, this.modulePosition, MODULE_LC_WIZARD));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                        LogService.InfoFormat("[" + this.lcModuleInfo.ModuleName + "(" + this.lcModuleInfo.BID + ", " + this.lcModuleInfo.SID + ")" + "]" + " LC Wizard - Import LC Module Parameter Data was successfully.");
                    }
                    else if (result == false)
                    {
                        messageText = UIFrameworkManager.LanguageManager.GetString("BOP_Err_Caption_File_Imported");
                        caption = UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                        MessageBoxService.Show(messageText, caption, exMessage, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, ButtonType.OK);

                        UIFrameworkManager.ErrorListManager.AddItem(new ErrorListItem(ErrorListType.Main, ErrorListItemType.Error, messageText, this.modulePosition, MODULE_LC_WIZARD));
                        UIFrameworkManager.ErrorListManager.ShowLayout(ErrorListType.Main);
                        LogService.InfoFormat("[" + this.lcModuleInfo.ModuleName + "(" + this.lcModuleInfo.BID + ", " + this.lcModuleInfo.SID + ")" + "]" + " LC Wizard - Import LC Module Parameter Data was failure.");
                    }
                    else
                    {
                        // A null outcome is treated as cancelled and is only logged.
                        LogService.InfoFormat("[" + this.lcModuleInfo.ModuleName + "(" + this.lcModuleInfo.BID + ", " + this.lcModuleInfo.SID + ")" + "]" + " LC Wizard - Import LC Module Parameter Data was cancelled.");
                    }
                }
                else
                {
                    // A null collection shows the import error box but, unlike the other failure
                    // paths, adds no error list entry.
                    messageText = UIFrameworkManager.LanguageManager.GetString("BOP_Err_Caption_File_Imported");
                    caption = UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                    MessageBoxService.Show(messageText, caption, exMessage, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK, ButtonType.OK);

                    LogService.InfoFormat("[" + this.lcModuleInfo.ModuleName + "(" + this.lcModuleInfo.BID + ", " + this.lcModuleInfo.SID + ")" + "]" + " LC Wizard - Import LC Module Parameter Data was failure.");
                }

                this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = false;
                return resultSuccess;
            }
            catch (Exception)
            {
                this.LCWizardPopUpWindowView.IsLoadingDecoratorVisible = false;
                return resultSuccess;
            }
        }

        /// <summary>
        /// 重新從Resource讀取模型參數資料。
        /// </summary>
        /// <param name="lcParameterList">重新讀取的lc module的參數資料</param>
        /// <returns></returns>
        private bool ReloadParameterData(List<ILCParameterItem> lcParameterList)
        {
            bool result = false;

            try
            {
                // Each imported item is matched by Id to the live parameter, and only its
                // BufferValueText is copied. A null or empty list is a successful no-op.
                if (lcParameterList != null && lcParameterList.Count() > 0)
                {
                    foreach (ILCParameterItem param in lcParameterList)
                    {
                        // 新讀入的參數資料對應至參數List並更新bufferValueText值。
                        var targetParam = lcParameterSetting.GetParameterById(param.Id);
                        // If the setter raises PropertyChanged for BufferValueText,
                        // Param_PropertyChanged re-applies the association rules for that
                        // parameter. A lookup that returns null makes this line throw, and the
                        // catch turns that into false with the earlier items already updated.
                        targetParam.BufferValueText = param.BufferValueText;
                    }
                }

                result = true;
                return result;
            }
            catch (Exception)
            {
                return result;
            }
        }

        #region IDisposable Support
        /// <summary>
        /// Set at the end of Dispose(bool), so repeated calls do nothing.
        /// </summary>
        private bool disposedValue = false; // 偵測多餘的呼叫

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Events are unhooked and the view is dropped before the objects they belong to
                // are disposed below.
                this.ClearRegisterEvent();
                this.DisposeView();

                // Clears the owner's callbacks, so no further close or sync notifications reach
                // it.
                this.SyncDataBackOnClosed = null;
                this.LCWizardPopUpWindowViewClosed = null;

                // Clearing this list also empties the list the resource received in the
                // constructor, since both hold the same instance.
                if (this.AllLCParameterGroups?.Count() > 0)
                {
                    foreach (ILCParameterGroup group in this.AllLCParameterGroups)
                    {
                        group.Dispose();
                    }

                    this.AllLCParameterGroups?.Clear();
                    this.AllLCParameterGroups = null;
                }

                // All project file
                if (this.AllParameterList?.Count() > 0)
                {
                    foreach (ILCParameterItem item in this.AllParameterList)
                    {
                        item.Dispose();
                    }

                    this.AllParameterList?.Clear();
                    this.AllParameterList = null;
                }

                // Lc Module UC
                if (this.lcModuleInfo != null)
                {
                    (this.lcModuleInfo as LCModuleInfo)?.Dispose();
                    // Only a concrete LCModuleInfo is disposed, but the reference is cleared
                    // either way.
                    this.lcModuleInfo = null;
                }

                // Lc Parameter setting
                if (this.lcParameterSetting != null)
                {
                    this.lcParameterSetting.Dispose();
                    this.lcParameterSetting = null;
                }

                // LC communication
                if (this.LCCommunicationManager != null)
                {
                    (this.LCCommunicationManager as ASLCCommunicationManager)?.Dispose();
                    // Disposed only when it is the ASLCCommunicationManager created in the
                    // constructor; the reference is cleared either way.
                    this.LCCommunicationManager = null;
                }

                if (this.CalibrationChannelList?.Count() > 0)
                {
                    foreach (ICalibrationChannel item in this.CalibrationChannelList)
                    {
                        item.Dispose();
                    }

                    this.CalibrationChannelList?.Clear();
                    this.CalibrationChannelList = null;
                }

                if (this.ParamMeasurementItemList?.Count() > 0)
                {
                    foreach (IParamMeasurementItem item in this.ParamMeasurementItemList)
                    {
                        item.Dispose();
                    }

                    this.ParamMeasurementItemList?.Clear();
                    this.ParamMeasurementItemList = null;
                }

                if (this.MonitorItem != null)
                {
                    this.MonitorItem.Dispose();
                    this.MonitorItem = null;
                }

                // The resource itself is only released, not disposed. From here on, IsOnline reads
                // false.
                this.lcResource = null;
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
