/*
 * Backs the position planning table document: it edits the table's protection password, imports
 * and exports table files, and sends the table to a controller or reads it back through a
 * communication process manager. Export and download first run address checks over the four axis
 * lists and stop with an error box if any field is illegal. Download and upload are started here
 * but finish in handlers raised by the communication manager. The isLocalDownload and
 * isLocalUpload flags make those handlers act only on operations this instance started. Results go
 * to the build error list.
 */
using PelreLin.DranoVel.PositionPlanTable;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using Microsoft.Win32;
using Caliburn.Micro;
using System;
using System.Collections.ObjectModel;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using PelreLin.DranoVel.Communication.Setup;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.CommProcessUtility;
using ProgressStatus = PelreLin.DranoVel.Communication.CommProcessMgr.ProgressStatus;


namespace PelreLin.DranoVel.PositionPlanTable.Model
{
    public class PositionPlanningTableViewModel : DeviceDocumentPanelViewModel, ICommandRerouter
    {
        #region 事件
        /// <summary>
        /// Parameterless delegate for OnGotoPositionEvent; subscribers are raised from
        /// PlcPassWordErrorEnent when an error list entry for a PLC password mismatch invokes its
        /// callback.
        /// </summary>
        public delegate void GotoPositionHandler(); //宣告不帶參數的委派
        public event GotoPositionHandler OnGotoPositionEvent;
        /// <summary>
        /// Number of handlers attached to OnGotoPositionEvent, read from the delegate's invocation
        /// list. It is 0 when no handler is attached, because an event with no subscribers is null.
        /// Example: with two handlers subscribed, the count is 2.
        /// </summary>
        public int GotoPositionHandlerCount
        {
            get
            {
                if (OnGotoPositionEvent == null) return 0;
                return OnGotoPositionEvent.GetInvocationList().Length;
            }
        }
        #endregion

        #region 參數
        /// <summary>
        /// Global Variable Manager
        /// </summary>
        public GlobalVarManager GlobalVarManager { get; set; }

        /// <summary>
        /// Address Manager
        /// </summary>
        public AddressManager AddressManager { get; set; }

        /// <summary>
        /// 控制器管理器
        /// </summary>
        public PositionPlanTableManager PositionPlanTableManager
        {
            get { return GetProperty(() => PositionPlanTableManager); }
            // The Opened handler is detached from the old manager before the swap, so a replaced
            // manager can no longer refresh this view model. SetProperty receives
            // OnPositionPlanTableManagerChange as its change callback.
            set
            {
                if(PositionPlanTableManager != null)
                {
                    PositionPlanTableManager.Opened -= PositionPlanTableManager_Opened;
                }
                SetProperty(() => PositionPlanTableManager, value, OnPositionPlanTableManagerChange);

                if (value != null)
                {
                    // The getter now returns the value just stored, so the handler is attached to
                    // the new manager.
                    PositionPlanTableManager.Opened += PositionPlanTableManager_Opened;
                }
            }
        }

        public PelreLin.DranoVel.Communication.CommProcessMgr.CommProcessManager CommunicationProcessMgr
        {
            get { return GetProperty(() => CommunicationProcessMgr); }
            // Attaches the five progress and finish handlers when the new manager is non-null.
            // OnDispose detaches the same five, so the two lists must stay in step when a handler
            // is added or removed.
            set
            {
                SetProperty(() => CommunicationProcessMgr, value);
                if (CommunicationProcessMgr != null)
                {
                    CommunicationProcessMgr.OnProgressPositionTableWriteToFlashEvent += CommunicationProcessMgr_OnProgressPositionTableWriteToFlashEvent;
                    CommunicationProcessMgr.OnFinishDownloadPositionTableEvent += CommunicationProcessMgr_OnFinishDownloadPositionTableEvent;

                    CommunicationProcessMgr.OnProgressPositionTableUploadEvent += CommunicationProcessMgr_OnProgressPositionTableUploadEvent;
                    CommunicationProcessMgr.OnFinishUploadPositionTableEvent += CommunicationProcessMgr_OnFinishUploadPositionTableEvent;
                    CommunicationProcessMgr.OnFinishAskPositionPasswordEvent += CommunicationProcessMgr_OnFinishAskPositionPasswordEvent;
                }
                RaisePropertyChanged("CommunicationProcessMgr");
            }
        }

        /// <summary>
        /// 當管理者狀態變化時
        /// </summary>
        private void OnPositionPlanTableManagerChange()
        {
            // Runs when a manager is assigned and whenever the manager raises Opened. A non-empty
            // stored password switches the panel to the finished state. That write also reruns
            // CheckDisplay through the PasswordSettingFinish setter.
            if (this.Password.Password != string.Empty)
            {
                PasswordSettingFinish = true;
            }

            // An empty property name tells WPF bindings that every property changed, so all bound
            // values, including Password and PassWord, are reread from the current manager.
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Password model of the current manager; null while no manager is assigned, because of the
        /// null-conditional access.
        /// </summary>
        public PasswordModel Password
        {
            get { return this.PositionPlanTableManager?.Password; }
        }

        /// <summary>
        /// 設定檔案密碼
        /// </summary>
        public string PassWord
        {
            get { return this.Password.Password; }
            set
            {
                // Writes only on an actual change, so assigning the same value neither raises
                // PropertyChanged nor marks the document modified through ModifiedInvoke.
                if (this.Password.Password != value)
                {
                    this.Password.Password = value;
                    RaisePropertyChanged("PassWord");
                    ModifiedInvoke(true);
                }
            }
        }

        /// <summary>
        /// set password
        /// </summary>
        private string inputPLCPassword = string.Empty;
        /// <summary>
        /// Text of the first password box. setPasswordExecute compares it with CheckPassword when
        /// creating a password, and with the stored PassWord when removing one.
        /// </summary>
        public string SetPassword
        {
            get => setPassword;
            set
            {
                setPassword = value;
                RaisePropertyChanged("SetPassword");
            }
        }

        /// <summary>
        /// check password
        /// </summary>
        private string setPassword = string.Empty;
        /// <summary>
        /// Confirmation text; setPasswordExecute reads it only while no password is set, and it
        /// must then equal SetPassword.
        /// </summary>
        public string CheckPassword
        {
            get => checkPassword;
            set
            {
                checkPassword = value;
                RaisePropertyChanged("CheckPassword");
            }
        }

        private string checkPassword = string.Empty;
        public bool DisplayPassword
        {
            get => displayPassword;
            set
            {
                displayPassword = value;
                RaisePropertyChanged("DisplayPassword");
            }
        }
        /// <summary>
        /// 密碼狀態
        /// </summary>
        public string PasswordStatue
        {
            get => passwordStatue;
            set
            {
                passwordStatue = value;
                RaisePropertyChanged("PasswordStatue");
            }
        }

        private string passwordStatue = string.Empty;
        private string inputUploadPassword = string.Empty;

        /// <summary>
        /// Switches between masked and plain-text password boxes. The setter reruns CheckDisplay
        /// before raising its own change, so the visibility flags are already updated when bindings
        /// react.
        /// </summary>
        public bool ShowWord
        {
            get => showWord;
            set
            {
                showWord = value;
                CheckDisplay();
                RaisePropertyChanged("ShowWord");
            }
        }

        /// <summary>
        /// True once the table has a password. It is set after a successful creation and by
        /// OnPositionPlanTableManagerChange for a table that carries one, and cleared after a
        /// successful removal. Every write reruns CheckDisplay.
        /// </summary>
        public bool PasswordSettingFinish
        {
            get => passwordSettingFinish;
            set
            {
                passwordSettingFinish = value;
                CheckDisplay();
                RaisePropertyChanged("PasswordSettingFinish");
            }
        }

        /// <summary>
        /// This and the following Show flags are visibility state for the view, written by
        /// CheckDisplay; setPasswordExecute also writes LabelShow.
        /// </summary>
        public bool SetPasswordShow
        {
            get => setPasswordShow;
            set
            {
                setPasswordShow = value;
                RaisePropertyChanged("SetPasswordShow");
            }
        }

        public bool CheckPasswordShow
        {
            get => checkPasswordShow;
            set
            {
                checkPasswordShow = value;
                RaisePropertyChanged("CheckPasswordShow");
            }
        }

        public bool SetTextShow
        {
            get => setTextShow;
            set
            {
                setTextShow = value;
                RaisePropertyChanged("SetTextShow");
            }
        }

        public bool CheckTextShow
        {
            get => checkTextShow;
            set
            {
                checkTextShow = value;
                RaisePropertyChanged("CheckTextShow");
            }
        }

        public bool LabelShow
        {
            get => labelShow;
            set
            {
                labelShow = value;
                RaisePropertyChanged("LabelShow");
            }
        }

        /// <summary>
        /// PLC password typed by the user; copied into PrjPLCPWD for both the download and the
        /// upload options.
        /// </summary>
        public string InputPLCPassword
        {
            get => inputPLCPassword;
            set
            {
                inputPLCPassword = value;
                RaisePropertyChanged("InputPLCPassword");
            }
        }
        /// <summary>
        /// Target of PrintDocument; it must be assigned before printing, because the call goes
        /// straight to it.
        /// </summary>
        public PositionTableViewModel PositionTableViewModel { get; set; }

        #endregion

        #region Field
        private bool displayPassword;
        private bool showWord;
        private bool passwordSettingFinish;
        private bool setPasswordShow;
        /// <summary>
        /// These defaults match the state CheckDisplay produces when ShowWord and
        /// PasswordSettingFinish are both false: only the masked confirmation box and the label are
        /// visible.
        /// </summary>
        private bool checkPasswordShow = true;
        private bool setTextShow;
        private bool checkTextShow;
        private bool labelShow = true;

        /// <summary>
        /// Set when this instance starts a download or an upload and checked by the finish
        /// handlers, so results of operations started elsewhere are ignored.
        /// </summary>
        private bool isLocalDownload=false;
        private bool isLocalUpload = false;

        private string machineID;
        private string label;
        private string plcPWD;
        /// <summary>
        /// Password popup opened for an upload; the upload finish handler closes it and clears this
        /// field on success.
        /// </summary>
        private PopupWindowView tempWindows;
        #endregion

        #region 建構, 解構

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="globalVarManager"></param>
        /// <param name="addressManager"></param>
        public PositionPlanningTableViewModel(GlobalVarManager globalVarManager, AddressManager addressManager, DeviceInfoObject deviceInfoObject)
        {
            // deviceInfoObject must be non-null, since its PropertyChanged event is subscribed at
            // once; OnDispose removes that subscription.
            GlobalVarManager = globalVarManager;
            AddressManager = addressManager;
            passwordStatue = "未啟動密碼保護";
            DeviceInfoObject = deviceInfoObject;
            DeviceInfoObject.PropertyChanged += DeviceInfoObject_PropertyChanged;
        }

        /// <summary>
        /// destructor
        /// </summary>
        ~PositionPlanningTableViewModel()
        {
        }

        private void DeviceInfoObject_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // IsEnable is computed from CanNotEdit, so its binding is refreshed here whenever the
            // source flag changes.
            if (e.PropertyName == "CanNotEdit")
            {
                RaisePropertyChanged("IsEnable");
            }
        }

        /// <summary>
        /// 控制器命令
        /// </summary>
        private ObservableCollection<ICommandModel> contextMenuCommands;
        public ObservableCollection<ICommandModel> ContextMenuCommands
        {
            get
            {
                // Created on first read and cached; this class adds no commands to it.
                if (this.contextMenuCommands == null)
                {
                    this.contextMenuCommands = new ObservableCollection<ICommandModel>();
                }
                return this.contextMenuCommands;
            }
        }

        private DelegateCommand setPasswordCommand;
        public DelegateCommand SetPasswordCommand
        {
            get
            {
                // Each command is created on first access and then reused, so the view always
                // binds to the same instance.
                if (this.setPasswordCommand == null)
                {
                    this.setPasswordCommand = new DelegateCommand(this.setPasswordExecute);
                }
                return this.setPasswordCommand;
            }
        }
        private DelegateCommand cancelPasswordCommand;
        public DelegateCommand CancelPasswordCommand
        {
            get
            {
                if (this.cancelPasswordCommand == null)
                {
                    this.cancelPasswordCommand = new DelegateCommand(this.cancelPasswordExecute);
                }
                return this.cancelPasswordCommand;
            }
        }

        private DelegateCommand saveFileCommand;
        public DelegateCommand SaveFileCommand
        {
            get
            {
                if (this.saveFileCommand == null)
                {
                    this.saveFileCommand = new DelegateCommand(this.SaveFileExecute);
                }
                return this.saveFileCommand;
            }
        }
        private DelegateCommand openFileCommand;
        public DelegateCommand OpenFileCommand
        {
            get
            {
                if (this.openFileCommand == null)
                {
                    this.openFileCommand = new DelegateCommand(this.OpenFileExecute);
                }
                return this.openFileCommand;
            }
        }

        private DelegateCommand downloadCommand;
        public DelegateCommand DownloadCommand
        {
            get
            {
                if (this.downloadCommand == null)
                {
                    this.downloadCommand = new DelegateCommand(this.DownloadExecute);
                }
                return this.downloadCommand;
            }
        }

        private DelegateCommand uploadCommand;
        public DelegateCommand UploadCommand
        {
            get
            {
                if (this.uploadCommand == null)
                {
                    this.uploadCommand = new DelegateCommand(this.UploadExecute);
                }
                return this.uploadCommand;
            }
        }


    /// <summary>
    /// Forwards the modified flag to the manager, so a manager must be assigned before a password
    /// change.
    /// </summary>
    private void ModifiedInvoke(bool state)
        {
            this.PositionPlanTableManager.ModifiedInvoke(state);
        }

        #endregion

        /// <summary>
        /// Chooses the visible password controls from two flags. Before a password exists, only the
        /// confirmation box shows, masked (CheckPasswordShow) or as text (CheckTextShow). Once one
        /// exists, the label hides and only the entry box shows, masked (SetPasswordShow) or as
        /// text (SetTextShow). Example: ShowWord true with PasswordSettingFinish false leaves only
        /// CheckTextShow true. LabelShow is only set to false here; setPasswordExecute sets it back
        /// to true on removal.
        /// </summary>
        private void CheckDisplay()
        {
            if (ShowWord == true && PasswordSettingFinish == false)
            {
                SetPasswordShow = false;
                CheckPasswordShow = false;
                SetTextShow = false;
                CheckTextShow = true;
            }
            else if (ShowWord == false && PasswordSettingFinish == false)
            {
                SetPasswordShow = false;
                CheckPasswordShow = true;
                SetTextShow = false;
                CheckTextShow = false;
            }
            else if (ShowWord == true && PasswordSettingFinish == true)
            {
                LabelShow = false;
                SetPasswordShow = false;
                CheckPasswordShow = false;
                SetTextShow = true;
                CheckTextShow = false;
            }
            else if (ShowWord == false && PasswordSettingFinish == true)
            {
                LabelShow = false;
                SetPasswordShow = true;
                CheckPasswordShow = false;
                SetTextShow = false;
                CheckTextShow = false;
            }
        }

        /// <summary>
        /// Works in two modes chosen by PasswordSettingFinish: it creates a password when none
        /// exists and removes it when one does.
        /// </summary>
        private void setPasswordExecute()
        {
            if (PasswordSettingFinish == false)
            {
                // Both entries must match and be 4 to 16 characters long. On success the value
                // goes through PassWord, which marks the document modified. The two boxes are then
                // cleared.
                if (SetPassword == CheckPassword && SetPassword != string.Empty && SetPassword.Length >= 4 && SetPassword.Length <= 16 && CheckPassword.Length >= 4 && CheckPassword.Length <= 16)
                {
                    PassWord = SetPassword;
                    PasswordSettingFinish = true;
                    SetPassword = string.Empty;
                    CheckPassword = string.Empty;
                }
                else if (SetPassword == string.Empty && CheckPassword == string.Empty)
                {
                    // Two empty boxes get their own message. This test comes before the length
                    // rule, which would otherwise catch them.
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_POSITIONPLANTABLE_PASSWORD_EMPTY"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                }
                else if (SetPassword.Length < 4 || SetPassword.Length > 16 || CheckPassword.Length < 4 || CheckPassword.Length > 16)
                {
                    // Catches any entry outside 4 to 16 characters. Example: "abc" in both boxes
                    // matches but has length 3 and lands here. One empty box with the other filled
                    // also lands here, because the empty one has length 0.
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_POSITIONPLANTABLE_PASSWORD_LENGTH_NOT_IN_RANGE"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                }
                else
                {
                    // Reached only when both lengths are valid but the entries differ, e.g. "abcd"
                    // and "abce".
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_POSITIONPLANTABLE_PASSWORD_NOT_MATCH"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
                }
            }
            else
            {
                // Removal needs SetPassword to equal the stored password; on a mismatch nothing
                // changes and no message appears. On success PassWord is cleared, which marks the
                // document modified, and the label is shown again.
                if (SetPassword == PassWord)
                {
                    SetPassword = string.Empty;
                    PassWord = string.Empty;
                    PasswordSettingFinish = false;
                    LabelShow = true;
                }
            }
        }

        private void cancelPasswordExecute()
        {
            // Clears only the two entry boxes; the stored password and PasswordSettingFinish keep
            // their values.
            SetPassword = string.Empty;
            CheckPassword = string.Empty;
        }

        #region SaveFile
        private void SaveFileExecute()
        {
            // The table is validated before the dialog opens, so an invalid table never reaches
            // the file picker. The manager's XML is written encrypted through CryptionService to
            // the chosen path. Cancelling the dialog writes nothing.
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "Export Designer Position Planning Table(*.dpnt)|*.dpnt";
            sfd.Title = UIFrameworkManager.LanguageManager.GetString("BOP_EXPORT");
            if (CheckVaribleExist())
            {
                if (sfd.ShowDialog() == true)
                {
                    CryptionService.EncryptXml(PositionPlanTableManager.SaveOritationToXML(), sfd.FileName);
                }
            }
            else
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_POSITION_TABLE_IS_INVALID"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
            }
            #endregion
        }

        #region OpenFile
        private void OpenFileExecute()
        {
            OpenFileDialog ofd = new OpenFileDialog();
            // Offers both formats; the suffix test below decides how the chosen file is read.
            ofd.Filter = "Export Designer Position Planning Table (*.dpnt)|*.dpnt|Export Position Planning Table (*.pnt)|*.pnt";

            if (ofd.ShowDialog() == true)
            {
                // Compares the last five characters with ".dpnt" one by one, so the test is
                // case-sensitive. "table.dpnt" is decrypted and passed to LoadFile, while
                // "TABLE.DPNT" matches neither branch and nothing is loaded.
                if (ofd.FileName[ofd.FileName.Length - 1] == 't' && ofd.FileName[ofd.FileName.Length - 2] == 'n' && ofd.FileName[ofd.FileName.Length - 3] == 'p' && ofd.FileName[ofd.FileName.Length - 4] == 'd' && ofd.FileName[ofd.FileName.Length - 5] == '.')
                {
                    var xDoc = CryptionService.DecryptXml(ofd.FileName);
                    this.PositionPlanTableManager.LoadFile(xDoc);
                }
                else if (ofd.FileName[ofd.FileName.Length - 1] == 't' && ofd.FileName[ofd.FileName.Length - 2] == 'n' && ofd.FileName[ofd.FileName.Length - 3] == 'p' && ofd.FileName[ofd.FileName.Length - 4] == '.')
                {
                    // A ".pnt" file is handed to LoadIspFile by path, without decryption. A
                    // ".dpnt" name cannot reach this branch, because its fourth-to-last character
                    // is 'd', not '.'.
                    this.PositionPlanTableManager.LoadIspFile(ofd.FileName);
                }
            }
        }

        #endregion

        #region Download
        private void DownloadExecute()
        {
            // 1. check Commgr
            var verifyCommgrCMD = CommunicationProcessMgr.VerifyCommgrCommunication();
            // Each failed connection check shows a warning and returns before anything is sent;
            // only results outside the five listed cases go on.
            switch (verifyCommgrCMD)
            {
                case VerifyCommgrResultType.Commgr_Not_Started:
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_E_COMMGR_NOT_START "), UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Warning); return;
                case VerifyCommgrResultType.Without_ConnectVM:
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_E_COMMUNICATION_SETTING_NOT_CONNECTED"), UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Warning); return;
                case VerifyCommgrResultType.Comm_Setup_Error:
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_ERROR_CHECK_SETTING "), UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Warning); return;
                case VerifyCommgrResultType.Find_Device_Fail:
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_FOUND"), UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Warning); return;
                case VerifyCommgrResultType.Find_Another_Device:
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_MATCHED"), UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Warning); return;
                default:
                    break;
            }
            // Marks the download as started here, so
            // CommunicationProcessMgr_OnFinishDownloadPositionTableEvent reports its result; that
            // handler clears the flag.
            isLocalDownload = true;
            if (CheckVaribleExist())
            {
                var procOption = new DownloadProgOption();
                // The manager encodes the table into the byte code that goes into the download
                // option.
                byte[] downloadByteCode = PositionPlanTableManager.EncodeForDownload();
                procOption.SetPositionPlanTableByteCode(ref downloadByteCode);
                // SerialNumber is parsed as hexadecimal into a UInt16 and then converted to Int16.
                // Example: "1A2B" gives 6699 both times. Convert throws OverflowException for
                // values above 0xFFFF in the first step and above 0x7FFF in the second, so the
                // serial must stay within that range.
                procOption.PrjMachineID = Convert.ToInt16(Convert.ToUInt16(DeviceInfoObject.SerialNumber, 16));
                procOption.PrjPLCPWD = InputPLCPassword;
                procOption.CheckPLCLabel = false;

                // This call only starts the download; its result arrives later through
                // OnFinishDownloadPositionTableEvent.
                CommunicationProcessMgr.ExeDownloadPositionPlanTable(procOption);
            }
            else
            {
                MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("MOT_PT_ERROR_POSITION_TABLE_IS_INVALID"), UIFrameworkManager.LanguageManager.GetString("BOP_Error"), MessageBoxImage.Error);
            }

        }
        #endregion

        #region Upload
        private void UploadExecute()
        {
            // 1. check Commgr
            var verifyCommgrCMD = CommunicationProcessMgr.VerifyCommgrCommunication();
            // Same connection checks as DownloadExecute, with the same early returns.
            switch (verifyCommgrCMD)
            {
                case VerifyCommgrResultType.Commgr_Not_Started:
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_E_COMMGR_NOT_START "), UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Warning); return;
                case VerifyCommgrResultType.Without_ConnectVM:
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_E_COMMUNICATION_SETTING_NOT_CONNECTED"), UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Warning); return;
                case VerifyCommgrResultType.Comm_Setup_Error:
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_ERROR_CHECK_SETTING "), UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Warning); return;
                case VerifyCommgrResultType.Find_Device_Fail:
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_FOUND"), UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Warning); return;
                case VerifyCommgrResultType.Find_Another_Device:
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_MATCHED"), UIFrameworkManager.LanguageManager.GetString("MOT_WARNING"), MessageBoxImage.Warning); return;
                default:
                    break;
            }
            // Upload takes two round trips. This call asks the controller whether the table is
            // password locked, and CommunicationProcessMgr_OnFinishAskPositionPasswordEvent
            // continues from there. The flag must be set first, because that handler ignores
            // results while it is false.
            isLocalUpload = true;
            CommunicationProcessMgr.ExeControllerAskPositionPassword();
        }

        /// <summary>
        /// Shows a modal popup for the table password. Each SetPassword from the popup's view model
        /// starts an upload with that password while the popup stays open. The upload finish
        /// handler closes it through tempWindows on success, so after a failure another password
        /// can be entered. Cancel clears the stored password and closes the popup.
        /// </summary>
        private void ShowUploadPasswordView()
        {
            var subWindow = new UploadPasswordView();
            var pWindow = new PopupWindowView
            {
                Title = UIFrameworkManager.LanguageManager.GetString("MOT_POSITIONPLANTABLE_POSITIONPLANTABLE_PASSWORD_CHECK"),
                CustomContent = subWindow,
                SizeToContent = System.Windows.SizeToContent.WidthAndHeight,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen,
                ShowIcon = false,
                ResizeMode = System.Windows.ResizeMode.NoResize
            };
            // Kept so CommunicationProcessMgr_OnFinishUploadPositionTableEvent can close this
            // popup.
            this.tempWindows = pWindow;
            var viewModel = new UploadPasswordViewModel();
            subWindow.DataContext = viewModel;
            viewModel.SetPassword += (v) => { inputUploadPassword = v; Upload(inputUploadPassword); };
            viewModel.Cancel += (s,e) => { inputUploadPassword = string.Empty; pWindow.Close(); };
            // ShowDialog blocks the calling code until the popup closes.
            pWindow.ShowDialog();
        }

        /// <summary>
        /// Only stores the password; it starts no upload.
        /// </summary>
        private void ViewModel_SetPassword(string obj)
        {
            this.inputUploadPassword = obj;
        }

        /// <summary>
        /// Upload for a table that reports no password lock: sends the program id and the PLC
        /// password, but no table password.
        /// </summary>
        private void Upload()
        {
            var procOption = new UploadProgOption();
            procOption.PrjPLCID = DeviceInfoObject.ProgramId;
            procOption.PrjPLCPWD = InputPLCPassword;
            CommunicationProcessMgr.ExeUploadPositionPlanTable(procOption);
        }

        /// <summary>
        /// Same as Upload(), but the option also carries the table password from the popup.
        /// </summary>
        private void Upload(string password)
        {
            var procOption = new UploadProgOption();
            procOption.PrjPLCID = DeviceInfoObject.ProgramId;
            procOption.PrjPLCPWD = InputPLCPassword;
            procOption.PositionPlanTablePWD = password;
            CommunicationProcessMgr.ExeUploadPositionPlanTable(procOption);
        }
        #endregion

        /// <summary>
        /// 檢查表格中的變數是否存在
        /// </summary>
        private bool CheckVaribleExist()
        {
            // All four lists must pass. The && operator stops at the first failing list, so later
            // lists are not checked once one fails, while each list check visits all of its items.
            if (SingleAxisCheckVaribleExist() && SingleAxisMutiProcessCheckVaribleExist() && DoubleAxisListCheckVaribleExist() && DoubleAxisCircleListCheckVaribleExist())
                return true;
            else
                return false;
        }

        /// <summary>
        /// 檢查表格中單軸資料是否存在
        /// </summary>
        private bool SingleAxisCheckVaribleExist()
        {
            // pass is only ever cleared, never set back, so one illegal field makes the result
            // false while the loop still checks the remaining items.
            bool pass = true;
            foreach (SingleAxis item in PositionPlanTableManager.PositionItem.AxisList)
            {
                // The address mode decides which strings are checked: position only for the plain
                // modes, position and velocity for the _Speed modes, and additionally separate
                // acceleration and deceleration times for the ACC_DEC modes. Items in any other
                // mode are not checked.
                if (item.AddressModeChoies == AddressMode.AbsolutePositionAddress || item.AddressModeChoies == AddressMode.RelativePositionAddress)
                {
                    if (PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.GoalPositionString, GlobalVarManager, AddressManager))
                        pass = false;
                }
                else if (item.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed || item.AddressModeChoies == AddressMode.RelativePositionAddress_Speed)
                {
                    if (PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.GoalPositionString, GlobalVarManager, AddressManager))
                        pass = false;
                    if (PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.GoalVelocityString, GlobalVarManager, AddressManager))
                        pass = false;
                }
                else if (item.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time || item.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time)
                {
                    if (PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.GoalPositionString, GlobalVarManager, AddressManager))
                        pass = false;
                    if (PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.GoalVelocityString, GlobalVarManager, AddressManager))
                        pass = false;
                    // Time fields use IsAccDecTimeDeviceIllegal instead of
                    // IsObjectSymbolDeviceIllegal.
                    if (PositionPlanTableChecker.IsAccDecTimeDeviceIllegal(item.AccelerationTimeString, GlobalVarManager, AddressManager))
                        pass = false;
                    if (PositionPlanTableChecker.IsAccDecTimeDeviceIllegal(item.DecelerationTimeString, GlobalVarManager, AddressManager))
                        pass = false;
                }

            }
            return pass;
        }

        /// <summary>
        /// 檢查表格中單軸Multi資料是否存在
        /// </summary>
        private bool SingleAxisMutiProcessCheckVaribleExist()
        {
            bool pass = true;
            // Same rules as the single-axis check, except that the ACC_DEC modes check one
            // combined AccelerationDecelerationTimeString.
            foreach (SingleAxisMutiProcess item in PositionPlanTableManager.PositionItem.AxisListMuti)
            {
                if (item.AddressModeChoies == AddressMode.AbsolutePositionAddress || item.AddressModeChoies == AddressMode.RelativePositionAddress)
                {
                    if (PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.GoalPositionString, GlobalVarManager, AddressManager))
                        pass = false;
                }
                else if (item.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed || item.AddressModeChoies == AddressMode.RelativePositionAddress_Speed)
                {
                    if (PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.GoalPositionString, GlobalVarManager, AddressManager))
                        pass = false;
                    if (PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.GoalVelocityString, GlobalVarManager, AddressManager))
                        pass = false;
                }
                else if (item.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time || item.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time)
                {
                    if (PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.GoalPositionString, GlobalVarManager, AddressManager))
                        pass = false;
                    if (PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.GoalVelocityString, GlobalVarManager, AddressManager))
                        pass = false;
                    if (PositionPlanTableChecker.IsAccDecTimeDeviceIllegal(item.AccelerationDecelerationTimeString, GlobalVarManager, AddressManager))
                        pass = false;
                }

            }
            return pass;
        }

        /// <summary>
        /// 檢查表格中雙軸資料是否存在
        /// </summary>
        private bool DoubleAxisListCheckVaribleExist()
        {
            bool pass = true;
            // Same rules as the multi-process check, applied to DoubleAxisList.
            foreach (DoubleAxis item in PositionPlanTableManager.PositionItem.DoubleAxisList)
            {
                if (item.AddressModeChoies == AddressMode.AbsolutePositionAddress || item.AddressModeChoies == AddressMode.RelativePositionAddress)
                {
                    if (PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.GoalPositionString, GlobalVarManager, AddressManager))
                        pass = false;
                }
                else if (item.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed || item.AddressModeChoies == AddressMode.RelativePositionAddress_Speed)
                {
                    if (PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.GoalPositionString, GlobalVarManager, AddressManager))
                        pass = false;
                    if (PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.GoalVelocityString, GlobalVarManager, AddressManager))
                        pass = false;
                }
                else if (item.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time || item.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time)
                {
                    if (PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.GoalPositionString, GlobalVarManager, AddressManager))
                        pass = false;
                    if (PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.GoalVelocityString, GlobalVarManager, AddressManager))
                        pass = false;
                    if (PositionPlanTableChecker.IsAccDecTimeDeviceIllegal(item.AccelerationDecelerationTimeString, GlobalVarManager, AddressManager))
                        pass = false;
                }
            }

            return pass;
        }

        /// <summary>
        /// 檢查表格中雙軸Circle資料是否存在
        /// </summary>
        private bool DoubleAxisCircleListCheckVaribleExist()
        {
            bool pass = true;
            // Circle items use TangentialVelocityString instead of a goal velocity. Their ACC_DEC
            // modes check no time field, only position and tangential velocity.
            foreach (DoubleAxisCircle item in PositionPlanTableManager.PositionItem.DoubleAxisCircleList)
            {
                if (item.AddressModeChoies == AddressMode.AbsolutePositionAddress || item.AddressModeChoies == AddressMode.RelativePositionAddress)
                {
                    if (PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.GoalPositionString, GlobalVarManager, AddressManager))
                        pass = false;
                }
                else if (item.AddressModeChoies == AddressMode.AbsolutePositionAddress_Speed || item.AddressModeChoies == AddressMode.RelativePositionAddress_Speed)
                {
                    if (PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.GoalPositionString, GlobalVarManager, AddressManager))
                        pass = false;
                    if (PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.TangentialVelocityString, GlobalVarManager, AddressManager))
                        pass = false;
                }
                else if (item.AddressModeChoies == AddressMode.AbsolutePositionAddress_Velocity_ACC_DEC_Time || item.AddressModeChoies == AddressMode.RelativePositionAddress_Velocity_ACC_DEC_Time)
                {
                    if (PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.GoalPositionString, GlobalVarManager, AddressManager))
                        pass = false;
                    if (PositionPlanTableChecker.IsObjectSymbolDeviceIllegal(item.TangentialVelocityString, GlobalVarManager, AddressManager))
                        pass = false;
                }
            }

            return pass;
        }

        #region IEdit
        /// <summary>
        /// 是否可以編輯
        /// </summary>
        public bool IsEnable
        {
            // Inverse of DeviceInfoObject.CanNotEdit. The setter discards any value, so bindings
            // cannot change it, and DeviceInfoObject_PropertyChanged raises its change
            // notification.
            get { return !DeviceInfoObject.CanNotEdit; }
            set
            {
            }
        }
        #endregion

        /// <summary>
        /// 釋放
        /// </summary>
        protected override void OnDispose()
        {

            // Undoes the subscriptions made by the constructor and the two manager setters, so
            // those objects no longer hold or call the disposed view model.
            if (DeviceInfoObject != null)
            {
                DeviceInfoObject.PropertyChanged -= DeviceInfoObject_PropertyChanged;
            }

            if (CommunicationProcessMgr != null)
            {
                CommunicationProcessMgr.OnProgressPositionTableWriteToFlashEvent -= CommunicationProcessMgr_OnProgressPositionTableWriteToFlashEvent;
                CommunicationProcessMgr.OnFinishDownloadPositionTableEvent -= CommunicationProcessMgr_OnFinishDownloadPositionTableEvent;

                CommunicationProcessMgr.OnProgressPositionTableUploadEvent -= CommunicationProcessMgr_OnProgressPositionTableUploadEvent;
                CommunicationProcessMgr.OnFinishUploadPositionTableEvent -= CommunicationProcessMgr_OnFinishUploadPositionTableEvent;
                CommunicationProcessMgr.OnFinishAskPositionPasswordEvent -= CommunicationProcessMgr_OnFinishAskPositionPasswordEvent;
                // Assigning null through the setter skips its subscription block and still raises
                // PropertyChanged.
                CommunicationProcessMgr = null;
            }

            if (PositionPlanTableManager != null)
            {
                PositionPlanTableManager.Opened -= PositionPlanTableManager_Opened;
            }

            // Drops all OnGotoPositionEvent subscribers, so GotoPositionHandlerCount is 0
            // afterwards.
            OnGotoPositionEvent = null;
        }

        /// <summary>
        /// Callback of the PLC password mismatch entries in the error list; it raises
        /// OnGotoPositionEvent only when the event has subscribers.
        /// </summary>
        public void PlcPassWordErrorEnent()
        {
            if (GotoPositionHandlerCount != 0)
            {
                OnGotoPositionEvent?.Invoke();
            }
        }

        /// <summary>
        /// Acts only on downloads this instance started, and clears the flag whatever the result. A
        /// LastFail with code "0200.0006" is logged with the PLC password message and the
        /// PlcPassWordErrorEnent callback. Any other LastFail is logged with the generic failure
        /// text and its code. Every other status is logged as success. Each branch then shows the
        /// build error list.
        /// </summary>
        private void CommunicationProcessMgr_OnFinishDownloadPositionTableEvent(string arg1, ResultStatus arg2)
        {
            if (isLocalDownload)
            {
                if (arg2 == ResultStatus.LastFail)
                {
                    if (arg1.Equals("0200.0006"))
                    {
                        IoC.Get<IErrorListManager>()
                            .AddItem(ErrorListType.Build, ErrorListItemType.Error,
                                UIFrameworkManager.LanguageManager.GetString("BOP_DOWNLOAD_PLC_PWD_INCONSISTENT"), UIFrameworkManager.LanguageManager.GetString("MOT_Position_Table"), this.DisplayName, arg1, null, null, null, PlcPassWordErrorEnent);
                        IoC.Get<IErrorListManager>()
                            .ShowLayout(ErrorListType.Build);
                    }
                    else
                    {
                        IoC.Get<IErrorListManager>()
                            .AddItem(ErrorListType.Build, ErrorListItemType.Error,
                                UIFrameworkManager.LanguageManager.GetString("BOP_DOWNLOAD_FAIL"), UIFrameworkManager.LanguageManager.GetString("MOT_Position_Table"), this.DisplayName, arg1);
                        IoC.Get<IErrorListManager>()
                            .ShowLayout(ErrorListType.Build);
                    }
                }
                else
                {
                    IoC.Get<IErrorListManager>()
                        .AddItem(ErrorListType.Build, ErrorListItemType.Info,
                            UIFrameworkManager.LanguageManager.GetString("BOP_DOWNLOAD_SUCCESS"), UIFrameworkManager.LanguageManager.GetString("MOT_Position_Table"), this.DisplayName, "");
                    IoC.Get<IErrorListManager>()
                        .ShowLayout(ErrorListType.Build);
                }
                isLocalDownload = false;
            }
        }

        private void CommunicationProcessMgr_OnProgressPositionTableWriteToFlashEvent(ProgressStatus arg1, int arg2, int arg3)
        {
        }

        /// <summary>
        /// The flag is cleared before the result is examined, so a status other than LastPass or
        /// LastFail leaves it false and logs nothing. On LastPass the received byte code is decoded
        /// into the manager, the popup is closed and success is logged. All of this runs inside
        /// Dispatcher.Invoke, so the manager and the window are touched on the UI thread.
        /// </summary>
        private void CommunicationProcessMgr_OnFinishUploadPositionTableEvent(UploadResult arg1, ResultStatus arg2)
        {
            if (isLocalUpload)
            {
                isLocalUpload = false;
                if (arg2 == ResultStatus.LastPass)
                {
                    var receivePositionByteArray = arg1.UploadByteCode;
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        this.PositionPlanTableManager.DecodeForUpload(receivePositionByteArray);
                        if (tempWindows != null)
                        {
                            this.tempWindows.Close();
                            this.tempWindows = null;
                        }
                        IoC.Get<IErrorListManager>()
                            .AddItem(ErrorListType.Build, ErrorListItemType.Info,
                                UIFrameworkManager.LanguageManager.GetString("BOP_UPLOAD_SUCCESS"), UIFrameworkManager.LanguageManager.GetString("MOT_Position_Table"), this.DisplayName, "");
                        IoC.Get<IErrorListManager>()
                            .ShowLayout(ErrorListType.Build);
                    });
                }
                else if (arg2 == ResultStatus.LastFail)
                {
                    // Code "0200.0006" is reported with the PLC password message and the
                    // PlcPassWordErrorEnent callback; other codes are reported with the generic
                    // upload failure text.
                    if (arg1.UploadLastErrorMsg.Equals("0200.0006"))
                    {
                        IoC.Get<IErrorListManager>()
                            .AddItem(ErrorListType.Build, ErrorListItemType.Error,
                                UIFrameworkManager.LanguageManager.GetString("BOP_UPLOAD_PLC_PWD_INCONSISTENT"), UIFrameworkManager.LanguageManager.GetString("MOT_Position_Table"), this.DisplayName, arg1.UploadLastErrorMsg, null, null, null, PlcPassWordErrorEnent);
                        IoC.Get<IErrorListManager>()
                            .ShowLayout(ErrorListType.Build);
                    }
                    else
                    {
                        IoC.Get<IErrorListManager>()
                            .AddItem(ErrorListType.Build, ErrorListItemType.Error,
                                UIFrameworkManager.LanguageManager.GetString("BOP_UPLOAD_FAIL"), UIFrameworkManager.LanguageManager.GetString("MOT_Position_Table"), this.DisplayName, arg1.UploadLastErrorMsg);
                        IoC.Get<IErrorListManager>()
                            .ShowLayout(ErrorListType.Build);
                    }
                    // Restored after a failure, so the result of another attempt, such as one
                    // started again from the still-open password popup, is still handled here.
                    isLocalUpload = true;
                }
            }
        }
        private void CommunicationProcessMgr_OnProgressPositionTableUploadEvent(ProgressStatus arg1, int arg2, int arg3)
        {
        }

        /// <summary>
        /// Second step of UploadExecute; it acts only on this instance's request with a LastPass
        /// result. NeedPassword opens the password popup on the UI thread. Any other lock status
        /// uploads at once without a table password. Other results start nothing and leave
        /// isLocalUpload set.
        /// </summary>
        private void CommunicationProcessMgr_OnFinishAskPositionPasswordEvent(PasswordLockStatus arg1, ResultStatus arg2)
        {
            if (isLocalUpload)
            {
                if (arg2 == ResultStatus.LastPass)
                {
                    if (arg1 == PasswordLockStatus.NeedPassword)
                    {
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            ShowUploadPasswordView(); 
                        });
                    }
                    else
                    {
                        Upload();
                    }
                }
            }
        }


        /// <summary>
        /// Reruns the manager-change refresh whenever the current manager raises Opened.
        /// </summary>
        private void PositionPlanTableManager_Opened(object sender, EventArgs e)
        {
            this.OnPositionPlanTableManagerChange();
        }

        #region ICommandRerouter 實作
        /// <summary>
        /// Returns null for every command, so this panel supplies no handler for rerouting.
        /// </summary>
        public ICommandHandler GetCommandHandler(CommandViewModel command)
        {
            return null;
        }
        #endregion ICommandRerouter 實作
        
        #region Print
        /// <summary>
        /// Printing is delegated to PositionTableViewModel, and CanPrintDocument always returns
        /// true.
        /// </summary>
        public override bool PrintDocument(object sender)
        {
            return this.PositionTableViewModel.PrintDocument(sender);
        }

        public override bool CanPrintDocument(object sender)
        {
            return true;
        }
        #endregion
    }
}
