/*
 * Connects to a drive controller on a background thread and tracks the controller's password and
 * ID lock state for a caller. ConntectPlc checks the communication manager, then asks for
 * controller information; the handler caches the returned device data, which CheckPassword and
 * CheckPlcID need before they send anything. Those two methods choose a set or a cancel command
 * from the cached lock flags. The finish handlers report each result through the plcPassword and
 * plcID callbacks and update the cached flags to match.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Vfd.Function.Communication;
using System;
using System.Threading;

namespace PelreLin.DranoVel.Vfd.Function.Security
{
    public class VfdConnector : IDisposable
    {
        private IVfdCommunication VfdCommunication;
        private CommProcessManager ProcessManager;
        private DeviceInfomation PLCsysData;

        /// <summary>
        /// Remaining password attempts; -1 stands for no retry count.
        /// </summary>
        private int _retryTime;
        public int RetryTime { get => _retryTime; set => this._retryTime = value; }

        /// <summary>
        /// Arguments are the locked state, the remaining attempts or -1, and whether the call comes
        /// from the controller-information read (true) or from a set or cancel result (false).
        /// </summary>
        public Action<bool, int,bool> plcPassword;
        /// <summary>
        /// Arguments are the locked state and whether the call comes from the
        /// controller-information read.
        /// </summary>
        public Action<bool, bool> plcID;
        public Action<bool> connectStatus;

        public VfdConnector(IVfdCommunication vfdCommunication)
        {
            VfdCommunication = vfdCommunication;
            ProcessManager = vfdCommunication?.ProcessManager;
        }

        /// <summary>
        /// Returns at once, so connectStatus is raised on the new thread and must be assigned. A
        /// null ProcessManager counts as Comm_Setup_Error and reports false.
        /// </summary>
        public void ConntectPlc(object source, EventArgs arg)
        {
            Thread runThread = new Thread(() => {
                VerifyCommgrResultType commResult = ProcessManager?.VerifyCommgrCommunication() ?? VerifyCommgrResultType.Comm_Setup_Error;
                if(commResult == VerifyCommgrResultType.VERIFY_COMM_OK)
                {
                    // The handler is subscribed before the request so the reply cannot be missed.
                    // The handler unsubscribes itself, so repeated connects do not stack handlers.
                    ProcessManager.OnFinishGetControllerInformation += ProcessManager_OnFinishGetControllerInformation;
                    ProcessManager.ExeControllerInformation();
                    connectStatus.Invoke(true);
                }
                else
                {
                    connectStatus.Invoke(false);
                }
            });
            runThread.Start();
        }

        public void CheckPassword(string password, int retryCount = -1)
        {
            if (plcPassword == null || PLCsysData == null)
                return;

            if (VfdCommunication.IsEthernetInterface && VfdCommunication.CheckEthernetConnected() == false)
                return;

            // PLCsysData is null until controller information has been received, so calling this
            // earlier does nothing. PasswdLock 0 means no password is set, so this sets one;
            // otherwise the password is used to remove it.
            if (PLCsysData.PasswdLock == 0) //no setting
            {
                // The default of -1 sets a password with retry disabled. For example, retryCount 3
                // enables retry with 3 attempts and sets RetryTime to 3.
                if (retryCount < 0)
                {
                    ProcessManager?.ExeControllerPasswordSetting(PasswordRetry.Disable, 0, PasswordLockStatus.NeedPassword, password);
                    RetryTime = -1;
                }
                else
                {
                    ProcessManager?.ExeControllerPasswordSetting(PasswordRetry.Enable, retryCount, PasswordLockStatus.NeedPassword, password);
                    RetryTime = retryCount;
                }
            }

            else //lock
            {
                ProcessManager?.ExeControllerPasswordCancel(password);

            }
        }

        /// <summary>
        /// Returns true once a command has been issued, not when it succeeds; the outcome arrives
        /// later through plcID.
        /// </summary>
        public bool CheckPlcID(string id)
        {
            if(plcID == null || PLCsysData == null)
                return false;

            if (VfdCommunication.IsEthernetInterface && VfdCommunication.CheckEthernetConnected() == false)
                return false;

            // PLCIDLock 1 sends a cancel; any other value sends a set.
            if (PLCsysData.PLCIDLock == 1) //lock
            {
                ProcessManager?.ExeControllerIDCancel(id);
            }

            else //no setting
            {
                ProcessManager?.ExeControllerIDSet(id);
            }

            return true;
        }

        public void ProcessManager_OnFinishGetControllerInformation(DeviceInfomation PLCsysData, string responseMessage, ResultStatus status)
        {
            ProcessManager.OnFinishGetControllerInformation -= ProcessManager_OnFinishGetControllerInformation;
            // Stored even when null, which clears earlier data and makes both Check methods do
            // nothing.
            this.PLCsysData = PLCsysData;
            if (PLCsysData != null)
            {
                RetryTime = PLCsysData.PWDRemainCount;
                // When the controller supports an attempt count, the remaining count is passed on;
                // otherwise -1 is passed.
                if (PLCsysData.PasswdLock == (byte)PasswdLockStatus.Lock_With_Verify)
                {
                    if (PLCsysData.SupportPWDCount)
                    {
                        plcPassword?.Invoke(true, PLCsysData.PWDRemainCount, true);
                    }
                    else
                    {
                        plcPassword?.Invoke(true, -1, true);
                    }
                }
                else
                {
                    plcPassword?.Invoke(false, -1, true);
                }

                if (PLCsysData.PLCIDLock == 0x01)
                {
                    plcID?.Invoke(true, true);
                }
                else
                {
                    plcID?.Invoke(false, true);
                }
            }
        }

        public void ProcessManager_OnFinishPasswordSettingEvent(string responseMessage, ResultStatus status)
        {
            if (status == ResultStatus.Success)
            {

                plcPassword.Invoke(true, RetryTime,false);
                // Updating the cached flag makes the next CheckPassword take the cancel branch.
                PLCsysData.PasswdLock = (byte)PasswdLockStatus.Lock_With_Verify;
            }
        }

        public void ProcessManager_OnFinishPasswordCancelEvent(string responseMessage, ResultStatus status)
        {
            if (status == ResultStatus.Success)
            {
                plcPassword.Invoke(false, -1,false);
                PLCsysData.PasswdLock = (byte)PasswdLockStatus.No_Lock;
            }
            else
            {
                // A failed cancel uses up one attempt, so 3 becomes 2. A value of -1 would drop to
                // -2 and is set back to -1, so no retry count stays -1.
                RetryTime -= 1;
                if (RetryTime < -1)
                {
                    RetryTime = -1;
                }
                plcPassword.Invoke(true, RetryTime,false);
            }
        }

        public void ProcessManager_OnFinishPLCIDSettingEvent(string responseMessage, ResultStatus status)
        {
            if (status == ResultStatus.Success)
            {
                plcID.Invoke(true, false);
                // Updating the cached flag makes the next CheckPlcID send a cancel.
                PLCsysData.PLCIDLock = (byte)PlcIDStatus.LockWithVerify;
            }
            else
            {
                // A failed set reports the ID as still unlocked.
                plcID.Invoke(false, false);
            }
        }

        public void ProcessManager_OnFinishPLCIDCancelEvent(string responseMessage, ResultStatus status)
        {
            if (status == ResultStatus.Success)
            {
                plcID.Invoke(false, false);
                PLCsysData.PLCIDLock = (byte)PlcIDStatus.NoLock;
            }
            else
            {
                // A failed cancel reports the ID as still locked.
                plcID.Invoke(true, false);
            }
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Only clears the cached device data; the flag makes repeated calls do nothing.
        /// </summary>
        public virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                PLCsysData = null;

                disposedValue = true;
            }
        }

        /// <summary>
        /// Runs the same cleanup when the object is collected without Dispose having been called.
        /// </summary>
        ~VfdConnector()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
