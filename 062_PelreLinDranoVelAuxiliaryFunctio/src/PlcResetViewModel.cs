namespace PelreLin.DranoVel.Auxiliary.Function.PlcReset
{
    using System;
    using System.Linq.Expressions;
    using System.Threading;
    using System.Windows.Input;

    using PelreLin.DranoVel.Communication.CommProcessMgr;
    using PelreLin.DranoVel.Communication.Setup;
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Mvvm;

    using Localization = PelreLin.DranoVel.UIFramework.UIFrameworkManager;

    /// <summary>
    /// The plc reset view model.
    /// </summary>
    public class PlcResetViewModel : UIViewModelBase, IDisposable
    {
        #region Fields

        /// <summary>
        /// The set command.
        /// </summary>
        private ICommand _setCommand;

        /// <summary>
        /// The cancel command.
        /// </summary>
        private ICommand _cancelCommand;
        /// <summary>
        /// plc reset command
        /// </summary>
        private ICommand _radioCommand;
        /// <summary>
        /// The process manager.
        /// </summary>
        private CommProcessManager processManager;
        /// <summary>
        /// The format type.
        /// </summary>
        private FormatType formatType;

        /// <summary>
        /// The disposed value.
        /// </summary>
        private bool disposedValue;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcResetViewModel"/> class.
        /// </summary>
        /// <param name="ProcessManager">
        /// The process manager.
        /// </param>
        public PlcResetViewModel(CommProcessManager ProcessManager)
        {
            // With no manager nothing is subscribed, and a later reset shows the check-setting
            // message because the connection check fails.
            if (ProcessManager != null)
            {
                this.processManager = ProcessManager;
                // Removing before adding keeps each handler attached at most once. Removing a
                // handler that is not attached does nothing.
                this.processManager.OnFinishProgramCleanEvent -= this.CommunicationProcessMgr_OnFinishProgramCleanEvent;
                this.processManager.OnFinishPLCResetEvent -= this.CommunicationProcessMgr_OnFinishPLCResetEvent;
                this.processManager.OnFinishProgramCleanEvent += this.CommunicationProcessMgr_OnFinishProgramCleanEvent;
                this.processManager.OnFinishPLCResetEvent += this.CommunicationProcessMgr_OnFinishPLCResetEvent;
            }
        }

        #endregion

        #region Public Events

        /// <summary>
        /// The cancel.
        /// </summary>
        public event EventHandler Cancel;
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                // The command is created on first read and cached, so the binding always gets the
                // same instance.
                return this._cancelCommand ?? (this._cancelCommand = DelegateCommandFactory.Create(() => this.OnCancel(), true));
            }
        }

        /// <summary>
        /// Gets the set command.
        /// </summary>
        public ICommand SetCommand
        {
            get
            {
                // Clicking OK starts the reset on a separate thread, and each click starts another
                // thread.
                return this._setCommand ?? (this._setCommand = DelegateCommandFactory.Create(this.DispatchReset, true));
            }
        }

        /// <summary>
        /// Gets or sets the plc format type.
        /// </summary>
        public FormatType PLCFormatType
        {
            get
            {
                return this.formatType;
            }

            set
            {
                // The notification is raised only on an actual change.
                if (this.formatType != value)
                {
                    this.formatType = value;
                    this.RaisePropertyChanged("PLCFormatType");
                }
            }
        }

        /// <summary>
        /// Gets or sets the command status.
        /// </summary>
        public string CommandStatus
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
        /// Gets or sets a value indicating whether loading decorator visible.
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
        #endregion

        #region Methods

        /// <summary>
        /// Executing setting by on reset.
        /// </summary>
        private void DispatchReset()
        {
            // This runs off the UI thread so the dialog stays responsive while the controller is
            // contacted. A new Thread is a foreground thread, so it keeps the process alive until
            // it ends.
            Thread dispatchThread = new Thread(this.ResetCommand);
            dispatchThread.Start();
        }

        /// <summary>
        /// The reset command.
        /// </summary>
        private void ResetCommand()
        {
            // The splash covers both the connection check and the action, and it is cleared below
            // whichever branch ran.
            this.IsLoadingDecoratorVisible = true;

            // Any result other than VERIFY_COMM_OK, or a missing manager, ends with the generic
            // check-setting message and no action sent.
            if (this.IsCommunicationConnect(this.processManager))
            {
                // A format type that matches neither branch sends nothing and leaves the status
                // text unchanged.
                if (this.PLCFormatType == FormatType.ProgramCleaning)
                {
                    this.processManager?.ExeControllerProgramClear();
                }
                else if (this.PLCFormatType == FormatType.Format)
                {
                    this.processManager?.ExeControllerResetModule();
                }
            }
            else
            {
                this.CommandStatus = Localization.LanguageManager.GetString("COM_ERROR_CHECK_SETTING");
            }

            this.IsLoadingDecoratorVisible = false;
        }

        private bool IsCommunicationConnect(CommProcessManager processManager)
        {
            // With a null manager the left side is null, which never equals VERIFY_COMM_OK, so the
            // result is false.
            if (processManager?.VerifyCommgrCommunication() == VerifyCommgrResultType.VERIFY_COMM_OK)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Each connection result maps to its own message. VERIFY_COMM_OK and any other unlisted
        /// value give an empty string.
        /// </summary>
        private string CommunicationFail(VerifyCommgrResultType ConnStatus)
        {
            string responseStatus = string.Empty;

            switch (ConnStatus)
            {
                case VerifyCommgrResultType.Commgr_Not_Started:
                    {
                        responseStatus = Localization.LanguageManager.GetString("COM_E_COMMGR_NOT_START");
                    }

                    break;

                case VerifyCommgrResultType.Without_ConnectVM:
                    {
                        responseStatus = Localization.LanguageManager.GetString("COM_E_COMMUNICATION_SETTING_NOT_CONNECTED");
                    }

                    break;

                case VerifyCommgrResultType.Comm_Setup_Error:
                    {
                        responseStatus = Localization.LanguageManager.GetString("COM_ERROR_CHECK_SETTING");
                    }

                    break;

                case VerifyCommgrResultType.Find_Device_Fail:
                    {
                        responseStatus = Localization.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_FOUND");
                    }

                    break;

                case VerifyCommgrResultType.Find_Another_Device:
                    {
                        responseStatus = Localization.LanguageManager.GetString("COM_SETUP_CONNECTION_STATUS_DEVICE_NOT_MATCHED");
                    }

                    break;

                default:

                    break;
            }

            return responseStatus;
        }

        #region Prism method

        /// <summary>
        /// Execute cancel command 
        /// </summary>
        internal void OnCancel()
        {
            // PlcResetManager closes the dialog on this event. With no subscriber, nothing
            // happens.
            this.Cancel?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The communication process mgr _ on finish program clean event.
        /// </summary>
        /// <param name="responseMessage">
        /// The response message.
        /// </param>
        /// <param name="status">
        /// The status.
        /// </param>
        private void CommunicationProcessMgr_OnFinishProgramCleanEvent(string responseMessage, ResultStatus status)
        {
            // On success, a CS_Stop or CS_Run reply shows the reported operation mode followed by
            // the clear message. Any other reply shows the clear message alone.
            if (status == ResultStatus.Success)
            {
                if (responseMessage == "CS_Stop")
                {
                    this.CommandStatus = Localization.LanguageManager.GetString("CMS_SystemErrorInfo_OPERATION_MODE") + " : " + Localization.LanguageManager.GetString("PRG_SET_OFF") + Environment.NewLine + Localization.LanguageManager.GetString("COM_PLC_PROGRAM_CLEAR");
                }
                else if (responseMessage == "CS_Run")
                {
                    this.CommandStatus = Localization.LanguageManager.GetString("CMS_SystemErrorInfo_OPERATION_MODE") + " : " + Localization.LanguageManager.GetString("PRG_SET_ON") + Environment.NewLine + Localization.LanguageManager.GetString("COM_PLC_PROGRAM_CLEAR");
                }
                else
                {
                    this.CommandStatus = Localization.LanguageManager.GetString("COM_PLC_PROGRAM_CLEAR");
                }
            }
            else if (responseMessage == "0200.0021")
            {
                // Failure replies are matched by code. 0200.0023 and 0200.0024 share one message,
                // and any other failure counts as a communication failure.
                this.CommandStatus = Localization.LanguageManager.GetString("COM_E_CANT_CLEAR_ERROR");
            }
            else if (responseMessage == "0200.0023")
            {
                this.CommandStatus = Localization.LanguageManager.GetString("COM_E_NEED_COMPARE_PLCID_PASSWORD");
            }
            else if (responseMessage == "0200.0024")
            {
                this.CommandStatus = Localization.LanguageManager.GetString("COM_E_NEED_COMPARE_PLCID_PASSWORD");
            }
            else
            {
                this.CommandStatus = Localization.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL");
            }
        }

        /// <summary>
        /// The communication process mgr _ on finish plc reset event.
        /// </summary>
        /// <param name="responseMessage">
        /// The response message.
        /// </param>
        /// <param name="status">
        /// The status.
        /// </param>
        private void CommunicationProcessMgr_OnFinishPLCResetEvent(string responseMessage, ResultStatus status)
        {
            // A timeout is reported the same way as success for a reset.
            if (status == ResultStatus.Success || status == ResultStatus.Timeout)
            {
                this.CommandStatus = Localization.LanguageManager.GetString("COM_PLC_INITIAL");
            }
            else if (responseMessage == "0200.0021")
            {
                // Only code 0200.0021 has its own message here. Every other failure counts as a
                // communication failure.
                this.CommandStatus = Localization.LanguageManager.GetString("COM_E_CANT_CLEAR_ERROR");
            }
            else
            {
                this.CommandStatus = Localization.LanguageManager.GetString("COM_E_CONTROLLER_COMMUNICATION_FAIL");
            }
        }
        #endregion
        #endregion

        #region IDisposable Support

        /// <summary>
        /// The dispose.
        /// </summary>
        /// <param name="disposing">
        /// The disposing.
        /// </param>
        public virtual void Dispose(bool disposing)
        {
            // This runs once, and later calls, including the one from the finalizer, change
            // nothing.
            if (!this.disposedValue)
            {
                if (this.processManager != null)
                {
                    this.processManager.OnFinishProgramCleanEvent -= this.CommunicationProcessMgr_OnFinishProgramCleanEvent;
                    this.processManager.OnFinishPLCResetEvent -= this.CommunicationProcessMgr_OnFinishPLCResetEvent;
                }

                // With the manager cleared, a reset started afterwards fails the connection check
                // and shows the check-setting message.
                this.processManager = null;
                this.disposedValue = true;
            }
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="PlcResetViewModel"/> class.
        /// </summary>
        ~PlcResetViewModel()
        {
            // 請勿變更這個程式碼。請將清除程式碼放在上述的 Dispose(bool disposing) 中。
            this.Dispose(false);
        }

        /// <summary>
        /// This code added to correctly implement the disposable pattern.
        /// </summary>
        public void Dispose()
        {
            // 請勿變更這個程式碼。請將清除程式碼放在上述的 Dispose(bool disposing) 中。
            this.Dispose(true);
        }
        #endregion
    }
}
