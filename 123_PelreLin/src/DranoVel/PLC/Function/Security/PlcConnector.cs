/*
 * Reads a PLC's lock state on a background thread and reports it through three public delegates,
 * then sends password and ID set or cancel commands based on that state. ConntectPlc checks
 * communication, subscribes a one-shot handler and requests controller information. The handler
 * stores the result in PLCsysData, which CheckPassword and CheckPlcID need before they do
 * anything. The ProcessManager_OnFinish*Event handlers take command results, report them through
 * the delegates and update the stored lock values, so the next check picks the opposite command.
 * RetryTime carries the remaining password attempts between these calls.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Plc.Product;
using System;
using System.Threading;

namespace PelreLin.DranoVel.Plc.Function.Security
{
    public class PlcConnector : IDisposable
    {
        private IPlcResource deviceResource;
        /// <summary>
        /// Last controller information received. It stays null until the information handler runs
        /// and is cleared by Dispose, so the check methods send nothing while it is null.
        /// </summary>
        private DeviceInfomation PLCsysData;
        /// <summary>
        /// Remaining password attempts, or -1 when there is no count. It is set from the controller
        /// data and by CheckPassword, and lowered by one on a failed cancel.
        /// </summary>
        private int _retryTime;
        public PlcConnector(IPlcResource deviceResource)
        {
            this.deviceResource = deviceResource;
        }
        public int RetryTime
        {
            get
            {
                return _retryTime;
            }
            set
            {
                _retryTime = value;
            }
        }
        /// <summary>
        /// The signature matches an event handler, so this can be attached to an event. The work
        /// runs on a new thread, so connectStatus is raised off the caller's thread and listeners
        /// that touch UI must marshal themselves.
        /// </summary>
        public void ConntectPlc(object source, System.EventArgs arg)
        {
            Thread conntecThread = new Thread(() =>
            {
                if (deviceResource.Communication.ProcessManager.VerifyCommgrCommunication() == PelreLin.DranoVel.Communication.CommProcessMgr.VerifyCommgrResultType.VERIFY_COMM_OK)
                {
                    // Subscribing before ExeControllerInformation means a handler is attached
                    // before the result can arrive; the handler removes itself on its first call.
                    deviceResource.Communication.ProcessManager.OnFinishGetControllerInformation += ProcessManager_OnFinishGetControllerInformation;//註冊 回傳系統資訊事件
                    deviceResource.Communication.ProcessManager.ExeControllerInformation();
                    // Reports true as soon as the request is issued, before the controller
                    // information has come back.
                    connectStatus(true);
                }
                else
                {
                    connectStatus(false);
                }
            });
            conntecThread.Start();
        }
        /// <summary>
        /// Arguments are whether the password lock is reported as on, the remaining attempt count
        /// or -1, and true when the report comes from the information read rather than from a set
        /// or cancel result.
        /// </summary>
        public Action<bool, int, bool> plcPassword;
        /// <summary>
        /// Arguments are whether the stored ID lock value is 1, and true when the report comes from
        /// the information read rather than from a set or cancel result.
        /// </summary>
        public Action<bool, bool> plcID;
        public Action<bool> connectStatus;
        /// <summary>
        /// Check PLC Password
        /// </summary>
        /// <param name="password"></param>
        /// <param name="retryCount"></param>
        public void CheckPassword(string password, int retryCount = -1)
        {
            // Needs a password listener and stored controller data, otherwise it returns without
            // sending anything. A PasswdLock of 0 sends a setting command; any other value sends a
            // cancel with the given password.
            if (plcPassword != null && PLCsysData != null)
            {
                if (PLCsysData.PasswdLock == (byte)0)
                {
                    // A negative retryCount turns the retry limit off. With -1 it sends Disable
                    // with 0 attempts and sets RetryTime to -1; with 3 it sends Enable with 3 and
                    // sets RetryTime to 3.
                    if (retryCount < 0)
                    {
                        deviceResource.Communication.ProcessManager.ExeControllerPasswordSetting(PasswordRetry.Disable, 0, PasswordLockStatus.DisableByUser, password); //直接設定密碼
                        RetryTime = -1;
                    }
                    else
                    {
                        deviceResource.Communication.ProcessManager.ExeControllerPasswordSetting(PasswordRetry.Enable, retryCount, PasswordLockStatus.DisableByUser, password); //直接設定密碼
                        RetryTime = retryCount;
                    }
                }
                else
                {
                    deviceResource.Communication.ProcessManager.ExeControllerPasswordCancel(password); ; //直接解除密碼
                }
            }
        }
        /// <summary>
        /// Check PLC ID
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool CheckPlcID(string id)
        {
            // Sends a cancel when PLCIDLock is 1 and a set otherwise; the outcome arrives through
            // the PLCID result handlers. Returns true on every path, so the return value says
            // nothing about success.
            if (plcID != null && PLCsysData != null)
            {
                if (PLCsysData.PLCIDLock == (byte)1)
                {
                    deviceResource.Communication.ProcessManager.ExeControllerIDCancel(id); ; //直接解除PCLID 
                }
                else
                {
                    deviceResource.Communication.ProcessManager.ExeControllerIDSet(id); //直接設定PCLID 
                }
                return true;
            }
            return true;
        }
        public void ProcessManager_OnFinishGetControllerInformation(DeviceInfomation PLCsysData, string responseMessage, ResultStatus status)
        {
            // Removing itself first means each subscription handles a single information result.
            deviceResource.Communication.ProcessManager.OnFinishGetControllerInformation -= ProcessManager_OnFinishGetControllerInformation;//解除註冊 回傳系統資訊事件
            this.PLCsysData = PLCsysData;
            if (PLCsysData != null)
            {
                // Seeds RetryTime with the controller's remaining count, so a later failed cancel
                // counts down from it.
                RetryTime = PLCsysData.PWDRemainCount;
            }
            if (PLCsysData != null)
            {
                //Get account authority
                if (PLCsysData.PasswdLock == (byte)16)
                {
                    // A PasswdLock of 16 reports the lock as on, passing the count only when
                    // SupportPWDCount is set and -1 otherwise. Any other PasswdLock value reports
                    // it as off with -1.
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

                //Get PLC's ID
                if (PLCsysData.PLCIDLock == (byte)1)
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
            // Only success is reported. The stored PasswdLock becomes 16, so a later CheckPassword
            // sends a cancel instead of another setting.
            if (status == ResultStatus.Success)
            {
                plcPassword(true, RetryTime, false);
                PLCsysData.PasswdLock = (byte)16;
            }
        }
        public void ProcessManager_OnFinishPasswordCancelEvent(string responseMessage, ResultStatus status)
        {
            if (status == ResultStatus.Success)
            {
                plcPassword(false, -1, false);
                PLCsysData.PasswdLock = (byte)0;
            }
            else
            {
                // A failed cancel costs one attempt: RetryTime 3 becomes 2 and is reported with
                // the lock still on. With no count (-1) it goes to -2.
                RetryTime--;
                plcPassword(true, RetryTime, false);
            }
        }
        public void ProcessManager_OnFinishPLCIDSettingEvent(string responseMessage, ResultStatus status)
        {
            if (status == ResultStatus.Success)
            {
                plcID(true, false);
                // Updating the stored PLCIDLock flips the next CheckPlcID from a set to a cancel.
                PLCsysData.PLCIDLock = (byte)1;
            }
            else
            {
                plcID(false, false);
            }
        }
        public void ProcessManager_OnFinishPLCIDCancelEvent(string responseMessage, ResultStatus status)
        {
            if (status == ResultStatus.Success)
            {
                plcID(false, false);
                // Storing 0 makes the next CheckPlcID send a set.
                PLCsysData.PLCIDLock = (byte)0;
            }
            else
            {
                plcID(true, false);
            }
        }

        #region IDispose

        private bool disposedValue;

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        public virtual void Dispose(bool disposing)
        {
            // Only drops the stored controller data; after this the check methods return without
            // sending commands.
            if (!disposedValue)
            {
                PLCsysData = null;
                disposedValue = true;
            }
        }

        ~PlcConnector()
        {
            // 請勿變更此程式碼。請將清除程式碼放入 'Dispose(bool disposing)' 方法
            Dispose(disposing: false);
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            // 請勿變更此程式碼。請將清除程式碼放入 'Dispose(bool disposing)' 方法
            Dispose(disposing: true);
        }

        #endregion IDispose
    }
}
