/*
 * Drives the PLC memory reset dialog, which offers two actions selected by a localized label:
 * clearing the program or initialising the PLC. The constructor subscribes to the process
 * manager's two finish events, so the view model must be disposed to detach them. SetCommand runs
 * the reset on a new thread. That thread verifies communication, then either starts the chosen
 * controller operation or shows a failure text. When the operation finishes, the finish events set
 * CommandStatus from its result. Cancel is raised so that the owner can close the dialog.
 */
using PelreLin.DranoVel.Plc.Product;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Input;

namespace PelreLin.DranoVel.Plc.Function.PlcReset
{
    /// <summary>
    /// The ViewModel for PlcResetView
    /// </summary>
    public class PlcResetViewModel : UIViewModelBase, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Event for Triggering cancel action
        /// </summary>
        public event EventHandler Cancel;

        /// <summary>
        /// Supplies the communication process manager used for verification, for both reset
        /// operations and for the finish events.
        /// </summary>
        private IPlcResource deviceResource;

        private ICommand _setCommand;
        private ICommand _cancelCommand;
        /// <summary>
        /// Each command is created on first read and then cached in its field.
        /// </summary>
        private ICommand _radioCommand;
        /// <summary>
        /// Property for Resetname : Program clean , PLC reset
        /// </summary>
        public string Name { get; set; } = UIFrameworkManager.LanguageManager.GetString("HWC_PROGRAM_CLEAN");

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="resource">IPlcResource</param>
        public PlcResetViewModel(IPlcResource resource)
        {
            this.deviceResource = resource;
            // Both handlers stay attached until Dispose(true) removes them. Until then the process
            // manager holds a reference to this instance and keeps calling its handlers.
            this.deviceResource.Communication.ProcessManager.OnFinishProgramCleanEvent += this.CommunicationProcessMgr_OnFinishProgramCleanEvent;
            this.deviceResource.Communication.ProcessManager.OnFinishPLCResetEvent += this.CommunicationProcessMgr_OnFinishPLCResetEvent;
        }

        /// <summary>
        /// ICommand for Cancel
        /// </summary>
        public ICommand CancelCommand
        {
            get { return this._cancelCommand ?? (this._cancelCommand = DelegateCommandFactory.Create(OnCancel)); }
        }

        /// <summary>
        /// ICommand for define what to Reset
        /// </summary>
        public ICommand RadioCommand
        {
            // Passes the command parameter to ExecuteMethod, which uses it as the new action
            // label.
            get { return this._radioCommand ?? (this._radioCommand = DelegateCommandFactory.Create<object>(ExecuteMethod)); }
        }
        /// <summary>
        /// ICommand for Reset PLC
        /// </summary>
        public ICommand SetCommand
        {
            get { return this._setCommand ?? (this._setCommand = DelegateCommandFactory.Create(DispatchReset)); }
        }

        /// <summary>
        /// String to send comand 
        /// </summary>
        public String CommandStatus
        {
            get
            {
                return this.GetProperty(() => this.CommandStatus);
            }

            set
            {
                this.SetProperty(() => this.CommandStatus, value);
            }
        }

        /// <summary>
        /// Property to show loading icon 
        /// </summary>
        public bool IsLoadingDecoratorVisible
        {
            get
            {
                return this.GetProperty(() => this.IsLoadingDecoratorVisible);
            }
            set
            {
                this.SetProperty(() => this.IsLoadingDecoratorVisible, value);
            }
        }

        private void DispatchReset()
        {
            // Runs the reset on a separate thread, so the UI thread is not blocked while
            // verification and the controller call run.
            var thread = new System.Threading.Thread(ResetCommand);
            thread.Start();
        }

        /// <summary>
        /// Reset Info from comand and deviceResource.ProcessManager
        /// </summary>
        private void ResetCommand()
        {
            // The loading indicator stays visible for the whole verify-and-start sequence and is
            // hidden at the end on both result branches.
            this.IsLoadingDecoratorVisible = true;
            var result = this.deviceResource.Communication.ProcessManager.VerifyCommgrCommunication();

            switch (result)
            {
                case PelreLin.DranoVel.Communication.CommProcessMgr.VerifyCommgrResultType.VERIFY_COMM_OK:
                    // Compares the current label with the localized initial-PLC text. A match
                    // starts the reset module; any other label, including the default
                    // program-clean text, starts a program clear. For example, after the user
                    // picks the initial-PLC option, Name equals the HWC_INITIAL_PLC text and
                    // ExeControllerResetModule runs.
                    if (Name == UIFrameworkManager.LanguageManager.GetString("HWC_INITIAL_PLC"))
                    {
                        // Completion is reported later through the finish events, so this path
                        // leaves CommandStatus unchanged.
                        deviceResource.Communication.ProcessManager.ExeControllerResetModule();
                    }
                    else
                    {
                        deviceResource.Communication.ProcessManager.ExeControllerProgramClear();
                    }

                    break;
                default:
                    // Any verify result other than OK is turned into a message; a result with no
                    // mapping gives an empty string.
                    this.CommandStatus = this.CommunicationFail(result);
                    break;
            }

            this.IsLoadingDecoratorVisible = false;
        }

        private bool CanExecuteMethod(object parameter)
        {
            if (parameter != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Maps each of the five listed verify failures to its localized text. Any other value
        /// falls through and returns string.Empty.
        /// </summary>
        private string CommunicationFail(PelreLin.DranoVel.Communication.CommProcessMgr.VerifyCommgrResultType ConnStatus)
        {
            string ErrorCode = string.Empty;
            switch (ConnStatus)
            {
                case PelreLin.DranoVel.Communication.CommProcessMgr.VerifyCommgrResultType.Commgr_Not_Started:
                    ErrorCode = UIFrameworkManager.LanguageManager.GetString("COM_E_COMMGR_NOT_START");
                    break;
                case PelreLin.DranoVel.Communication.CommProcessMgr.VerifyCommgrResultType.Without_ConnectVM:
                    ErrorCode = UIFrameworkManager.LanguageManager.GetString("COM_E_COMMUNICATION_SETTING_NOT_CONNECTED");
                    break;
                case PelreLin.DranoVel.Communication.CommProcessMgr.VerifyCommgrResultType.Comm_Setup_Error:
                    ErrorCode = UIFrameworkManager.LanguageManager.GetString("COM_ERROR_CHECK_SETTING");
                    break;
                case PelreLin.DranoVel.Communication.CommProcessMgr.VerifyCommgrResultType.Find_Device_Fail:
                    ErrorCode = UIFrameworkManager.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_FOUND");
                    break;
                case PelreLin.DranoVel.Communication.CommProcessMgr.VerifyCommgrResultType.Find_Another_Device:
                    ErrorCode = UIFrameworkManager.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_MATCHED");
                    break;
            }

            return ErrorCode;
        }

        /// <summary>
        /// The parameter is cast to string, so a non-string parameter throws InvalidCastException.
        /// Choosing a different action clears the previous status text; choosing the same one again
        /// keeps it.
        /// </summary>
        private void ExecuteMethod(object parameter)
        {
            if (Name != (string)parameter)
            {
                Name = (string)parameter;
                this.CommandStatus = string.Empty;
            }
        }

        /// <summary>
        /// Raises Cancel and does no cleanup itself; the subscriber decides what closing means, and
        /// with no subscriber nothing happens. It is internal so the manager's Escape handler can
        /// call it.
        /// </summary>
        internal void OnCancel()
        {
            this.Cancel?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Event function to modify info by the return status of ”program clean“
        /// </summary>
        /// <param name="responseMessage">The response message of communication of scope</param>
        /// <param name="status">status</param>
        private void CommunicationProcessMgr_OnFinishProgramCleanEvent(string responseMessage, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus status)
        {
            // Success shows the cleared message. Any other status is explained from the response
            // code: one code maps to a localized text, two codes get fixed English texts, and any
            // other code gives a generic communication failure.
            if (status == PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus.Success)
            {
                this.CommandStatus = UIFrameworkManager.LanguageManager.GetString("COM_PLC_PROGRAM_CLEAR");
            }
            else
            {
                switch (responseMessage)
                {
                    case "0200.0021":
                        this.CommandStatus = UIFrameworkManager.LanguageManager.GetString("COM_E_CANT_CLEAR_ERROR");
                        break;
                    case "0200.0023":
                        this.CommandStatus = "Please compare PLC ID with program ID";
                        break;
                    case "0200.0024":
                        this.CommandStatus = "Please compare PLC passwords";
                        break;
                    default:
                        this.CommandStatus = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL");
                        break;
                }
            }
        }

        /// <summary>
        /// Event function to modify info by the return status of ”plc reset“
        /// </summary>
        /// <param name="responseMessage">The response message of communication of scope</param>
        /// <param name="status">status</param>
        private void CommunicationProcessMgr_OnFinishPLCResetEvent(string responseMessage, PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus status)
        {
            // Unlike program clean, an Aborted status also counts as a finished initialisation and
            // shows the same message as Success.
            if (status == PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus.Success || status == PelreLin.DranoVel.Communication.CommProcessMgr.ResultStatus.Aborted)
            {
                this.CommandStatus = UIFrameworkManager.LanguageManager.GetString("COM_PLC_INITIAL");
            }
            else
            {
                // Only one failure code has its own text here; every other code gives the generic
                // communication failure.
                switch (responseMessage)
                {
                    case "0200.0021":
                        this.CommandStatus = UIFrameworkManager.LanguageManager.GetString("COM_E_CANT_CLEAR_ERROR");
                        break;
                    default:
                        this.CommandStatus = UIFrameworkManager.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL");
                        break;
                }
            }
        }

        #region IDispose
        private bool disposedValue = false;

        /// <summary>
        /// Dispose function to release resource (virtual function could be rewritten)
        /// </summary>
        /// <param name="disposing">bool</param>
        public virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                // Handlers are detached only on an explicit Dispose; the finalizer passes false
                // and leaves them attached. The null checks cover a resource that has no
                // communication object or process manager.
                if (disposing)
                {
                    if (this.deviceResource?.Communication?.ProcessManager != null)
                    {
                        this.deviceResource.Communication.ProcessManager.OnFinishProgramCleanEvent -= this.CommunicationProcessMgr_OnFinishProgramCleanEvent;
                        this.deviceResource.Communication.ProcessManager.OnFinishPLCResetEvent -= this.CommunicationProcessMgr_OnFinishPLCResetEvent;
                    }
                }

                // Set after the handlers are detached, so a second Dispose call does nothing.
                this.disposedValue = true;
            }
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~PlcResetViewModel()
        {
            this.Dispose(false);
        }

        /// <summary>
        /// Dispose function
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }
        #endregion
    }
}
