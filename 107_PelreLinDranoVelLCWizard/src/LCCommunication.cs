/*
 * Wraps five caller-supplied delegates that carry out upload, download, online monitoring, user
 * commands and connection checks against a logic controller, and turns each ILCCommDataInfo result
 * into a bool plus out values. Each public method checks that its delegate is present, invokes it
 * with the caller's data, and copies ResultRowData, CommMsg and IsSucsessful out of what comes
 * back. When the delegate is absent or returns null, the method returns false. The delegate fields
 * are set once in the constructor and cleared by Dispose. CurrentLCCommDataInfo is a plain holder
 * that none of these methods reads.
 */
using PelreLin.DranoVel.LCWizard.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.LCWizard
{
    public class LCCommunication : ILCCommunication, IDisposable
    {
        #region Delegate Field
        /// <summary>
        /// Any of these delegates may be null; the matching ModuleMethod then returns false without
        /// invoking anything.
        /// </summary>
        private Func<ILCCommDataInfo, ILCCommDataInfo> delegate_Comm_Upload = null;
        private Func<ILCCommDataInfo, ILCCommDataInfo> delegate_Comm_Download = null;
        private Func<bool, List<ILCCommDataInfo>, List<ILCCommDataInfo>> delegate_Comm_OnlineMonitor = null;
        private Func<ILCCommDataInfo, ILCCommDataInfo> delegate_Comm_UserCommand = null;
        private Func<ILCCommDataInfo, ILCCommDataInfo> delegate_Comm_CheckConnectionStatus = null;
        #endregion


        #region Private Field
        private ILCCommDataInfo currentLCCommDataInfo = null;
        /// <summary>
        /// Set by the first Dispose call, so a later call skips the clearing block.
        /// </summary>
        private bool disposedValue;
        #endregion

        #region Public Property
        public ILCCommDataInfo CurrentLCCommDataInfo
        {
            get { return currentLCCommDataInfo; }
            set { currentLCCommDataInfo = value; }
        }

        #endregion

        #region Constructor
        public LCCommunication(
             Func<ILCCommDataInfo, ILCCommDataInfo> comm_Upload,
             Func<ILCCommDataInfo, ILCCommDataInfo> comm_Download,
             Func<bool, List<ILCCommDataInfo>, List<ILCCommDataInfo>> comm_OnlineMonitor,
             Func<ILCCommDataInfo, ILCCommDataInfo> comm_UserCommand,
             Func<ILCCommDataInfo, ILCCommDataInfo> comm_CheckConnectionStatus)
             
        {
            delegate_Comm_Upload = comm_Upload;
            delegate_Comm_Download = comm_Download;
            delegate_Comm_OnlineMonitor = comm_OnlineMonitor;
            delegate_Comm_UserCommand = comm_UserCommand;
            delegate_Comm_CheckConnectionStatus = comm_CheckConnectionStatus;
           
        }
        #endregion


        #region Dispose
        /// <summary>
        /// Clears the upload, download, monitor and user-command delegates; after this, those four
        /// ModuleMethods fail their null check and return false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (this.delegate_Comm_Upload != null)
                {
                    this.delegate_Comm_Upload = null;
                }

                if (this.delegate_Comm_Download != null)
                {
                    this.delegate_Comm_Download = null;
                }

                if (this.delegate_Comm_OnlineMonitor != null)
                {
                    this.delegate_Comm_OnlineMonitor = null;
                }

                if (this.delegate_Comm_UserCommand != null)
                {
                    this.delegate_Comm_UserCommand = null;
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 不要更改此代码。请将清理代码放入“Dispose(bool disposing)”方法中
            Dispose(disposing: true);
            // Tells the runtime not to run a finalizer for this object once it has been disposed.
            GC.SuppressFinalize(this);
        }
        #endregion

        #region 操作Module的方法

        /// <summary>
        /// Communication转换过程： <para/>
        /// ModuleMethod_UPload： <para/>
        ///     逻辑控制器的所有上传选项通讯转换 -> (调用Module的delegate_Comm_Upload) (默认一次包含所有上传，不再循环) <para/>
        /// </summary>
        /// <returns></returns>
        public virtual bool ModuleMethod_Upload(ILCCommDataInfo lcCommDataInfo, out byte[] uploadedAllParamByteArray, out string commMsg)
        {
            bool res = false;
            // Both outputs start as null, so the caller gets null bytes and a null message when
            // the delegate is missing or returns null.
            uploadedAllParamByteArray = null;
            commMsg = null;
            ILCCommDataInfo upLoadByteArray = null;
            //先判断是否存在该方法
            if (delegate_Comm_Upload != null)
            {
                // 逻辑控制器的所有上传选项通讯转换（默认一次包含所有上传，不再循环）
                upLoadByteArray = this.delegate_Comm_Upload.Invoke(lcCommDataInfo);

                if (upLoadByteArray != null)
                {
                    // A single array carries every uploaded parameter, because the delegate
                    // handles all upload options in one call.
                    uploadedAllParamByteArray = upLoadByteArray.ResultRowData;
                    res = upLoadByteArray.IsSucsessful;
                    commMsg = upLoadByteArray.CommMsg;
                }
            }

            return res;
        }

        public virtual bool ModuleMethod_Download(ILCCommDataInfo lcCommDataInfo, out string commMsg)
        {
            bool res = false;
            ILCCommDataInfo downLoadResult = null;
            // Unlike the upload method, the message starts as empty rather than null.
            commMsg = string.Empty;

            //先判断是否存在该方法
            if (delegate_Comm_Download != null)
            {
                downLoadResult = this.delegate_Comm_Download.Invoke(lcCommDataInfo);
                if (downLoadResult != null)
                {
                    res = downLoadResult.IsSucsessful;
                    commMsg = downLoadResult.CommMsg;
                }
            }
            return res;
        }

        public virtual bool ModuleMethod_OnlineMonitor(bool isOnline, List<ILCCommDataInfo> lcCommDataInfoList, out List<byte[]> monitorByteArrayList, out string commMsg)
        {
            bool res = false;
            List<ILCCommDataInfo> onlineMonitorResultList = null;
            // The list is created up front, so the caller receives an empty list rather than null
            // on every failure path.
            monitorByteArrayList = new List<byte[]>();
            commMsg = string.Empty;
            if (delegate_Comm_OnlineMonitor != null)
            {
                onlineMonitorResultList = this.delegate_Comm_OnlineMonitor.Invoke(isOnline, lcCommDataInfoList);
                // A null or empty result list counts as failure.
                if (onlineMonitorResultList != null && onlineMonitorResultList.Count() > 0)
                {
                    // The overall result starts from the first entry's IsSucsessful; later entries
                    // can only lower it to false, never raise it.
                    res = onlineMonitorResultList.FirstOrDefault().IsSucsessful;
                    foreach (ILCCommDataInfo eachMonitorResult in onlineMonitorResultList)
                    {
                        // Raw data is added even when it is null, so the output list keeps one
                        // entry per result in the same order. For example, three results where the
                        // second has no data give [a, null, c], and false when isOnline is true.
                        monitorByteArrayList.Add(eachMonitorResult.ResultRowData);

                        if(eachMonitorResult?.ResultRowData == null)
                        {
                            // When offline, missing data does not turn the result false.
                            if (isOnline)
                            {
                                res = false;
                            }
                        }

                        if (!string.IsNullOrEmpty(eachMonitorResult.CommMsg))
                        {
                            // Each non-empty message is followed by a newline, so messages "A" and
                            // "B" become "A\nB\n".
                            commMsg += eachMonitorResult.CommMsg + "\n";
                        }
                    }
                }
                else
                {
                    res = false;
                }
                
            }
            return res;
        }

        public virtual bool ModuleMethod_UserCommand(ILCCommDataInfo lcCommDataInfo, out string commMsg)
        {
            bool res = false;
            ILCCommDataInfo userCommandResult = null;
            commMsg = string.Empty;

            //先判断是否存在该方法
            if (delegate_Comm_UserCommand != null)
            {
                userCommandResult = this.delegate_Comm_UserCommand.Invoke(lcCommDataInfo);
                if (userCommandResult != null)
                {
                    //通訊成功置顯示message會是空
                    if (string.IsNullOrEmpty(userCommandResult.CommMsg))
                    {
                        res = true;
                    }
                    else
                    {
                        commMsg = userCommandResult.CommMsg;
                    }
                }
            }
            return res;
        }

        public virtual bool ModuleMethod_CheckConnectionStatus(ILCCommDataInfo lcCommDataInfo, out string commMsg)
        {
            bool res = false;
            commMsg = string.Empty;
            //先判断是否存在该方法
            if (delegate_Comm_CheckConnectionStatus != null)
            {
                //user程式可以得知發生任何失敗與錯誤在外部丟出Exception，並於commDataInfo設定失敗資訊
                delegate_Comm_CheckConnectionStatus.Invoke(lcCommDataInfo);
                
                // The delegate's return value is ignored, and status is read back from the object
                // that was passed in. The delegate must therefore write CommMsg and IsSucsessful
                // onto lcCommDataInfo itself. There is no catch here, so an exception the delegate
                // throws reaches the caller.
                commMsg = lcCommDataInfo.CommMsg;
               res = lcCommDataInfo.IsSucsessful;
            }
            return res;
        }
        #endregion
    }
}
