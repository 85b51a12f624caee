/*
 * Tracks which of eight long-running drive functions are active, one bool flag per FuncExe value,
 * all guarded by a single lock. Callers report changes through SetFunctionExecutionStatus, query
 * one flag with GetFunctionExecutionStatus, or collect every active flag with
 * IsAnyFunctionBeingExecuted before starting something that would conflict. Only a change to the
 * oscilloscope flag notifies listeners, through the OscilloscopeCaptureStatusChanged delegate.
 * IsAvailble is a plain flag that this class never reads; VfdResource uses it to decide whether to
 * feed the status at all.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Vfd
{
    /// <summary>
    /// 功能執行狀態類別.
    /// </summary>
    public class VfdFunctionExecutionStatus : PelreLin.DranoVel.UIFramework.Mvvm.ViewModelBase
    {
        #region 私有成員宣告

        /// <summary>
        /// 鎖定變數.
        /// </summary>
        private readonly object objLock = new object();

        /// <summary>
        /// 示波器擷取中狀態.
        /// </summary>
        private bool isOscilloscopeCapturing;

        /// <summary>
        /// 參數上傳中狀態;.
        /// </summary>
        private bool isParamterUploading;

        /// <summary>
        /// 參數下載中狀態.
        /// </summary>
        private bool isParamterDownloading;

        /// <summary>
        /// 參數監視中狀態.
        /// </summary>
        private bool isParamterMonitoring;

        /// <summary>
        /// 連線AsDoInverter狀態.
        /// </summary>
        private bool isDeviceOnline;

        /// <summary>
        /// 讀取AsDoInverter Temp其他參數中狀態.
        /// </summary>
        private bool isDeviceInfoUpdating;

        /// <summary>
        /// 連線BuiltInPlc狀態.
        /// </summary>
        private bool isBuiltInPlcOnline;

        /// <summary>
        /// 讀取BuiltInPlc Temp其他參數中狀態.
        /// </summary>
        private bool isBuiltInPlcInfoUpdating;
        #endregion 私有成員宣告

        #region 公開事件宣告
        /// <summary>
        /// 示波器擷取狀態改變事件.
        /// </summary>
        public System.Action OscilloscopeCaptureStatusChanged;

        /// <summary>
        /// Gets or sets 功能是否可用.
        /// </summary>
        public bool IsAvailble { get; set; }
        #endregion 公開事件宣告

        #region 建構式

        /// <summary>
        /// Initializes a new instance of the <see cref="VfdFunctionExecutionStatus" /> class.
        /// </summary>
        public VfdFunctionExecutionStatus()
        {
        }

        #endregion 建構式

        /// <summary>
        /// 設定功能執行狀態.
        /// </summary>
        /// <param name="funcExe">功能類型.</param>
        /// <param name="status">狀態.</param>
        public void SetFunctionExecutionStatus(FuncExe funcExe, bool status)
        {
            // The same lock object guards all three methods, so a reader never sees a flag
            // half-way through being written by another thread.
            lock (objLock)
            {
                // A FuncExe value not listed here is ignored and changes no flag.
                switch (funcExe)
                {
                    case FuncExe.OscilloscopeCapturing:
                        this.isOscilloscopeCapturing = status;
                        // The callback runs inside the lock and on every call, even when status is
                        // unchanged. A handler that calls back into this object on the same thread
                        // can re-enter the lock, because C# locks are reentrant.
                        this.OscilloscopeCaptureStatusChanged?.Invoke();
                        break;

                    case FuncExe.ParamterUploading:
                        this.isParamterUploading = status;
                        break;

                    case FuncExe.ParamterDownloading:
                        this.isParamterDownloading = status;
                        break;

                    case FuncExe.ParamterMonitoring:
                        this.isParamterMonitoring = status;
                        break;

                    case FuncExe.DeviceOnline:
                        this.isDeviceOnline = status;
                        break;

                    case FuncExe.DeviceInfoUpdating:
                        this.isDeviceInfoUpdating = status;
                        break;

                    case FuncExe.BuiltInPlcOnline:
                        this.isBuiltInPlcOnline = status;
                        break;

                    case FuncExe.BuiltInPlcInfoUpdating:
                        this.isBuiltInPlcInfoUpdating = status;
                        break;
                }
            }
        }

        /// <summary>
        /// 取得指定功能是否正在執行.
        /// </summary>
        /// <param name="funcExe">功能類型.</param>
        /// <returns>正在執行回傳true,反之則為false.</returns>
        public bool GetFunctionExecutionStatus(FuncExe funcExe)
        {
            lock (objLock)
            {
                // The value starts as true, so any FuncExe value not matched below is reported as
                // running.
                var result = true;
                switch (funcExe)
                {
                    case FuncExe.OscilloscopeCapturing:
                        result = this.isOscilloscopeCapturing;
                        break;

                    case FuncExe.ParamterUploading:
                        result = this.isParamterUploading;
                        break;

                    case FuncExe.ParamterDownloading:
                        result = this.isParamterDownloading;
                        break;

                    case FuncExe.ParamterMonitoring:
                        result = this.isParamterMonitoring;
                        break;

                    case FuncExe.DeviceOnline:
                        result = this.isDeviceOnline;
                        break;

                    case FuncExe.DeviceInfoUpdating:
                        result = this.isDeviceInfoUpdating;
                        break;

                    case FuncExe.BuiltInPlcOnline:
                        result = this.isBuiltInPlcOnline;
                        break;

                    case FuncExe.BuiltInPlcInfoUpdating:
                        result = this.isBuiltInPlcInfoUpdating;
                        break;
                }

                // The value is returned while the lock is still held, so it matches the state at
                // the moment it was read.
                return result;
            }
        }

        /// <summary>
        /// 取得功能是否有功能正在執行.
        /// </summary>
        /// <param name="funcExe">正在執行的功能類型清單.</param>
        /// <returns>有功能正在執行回傳true,反之則為false.</returns>
        public bool IsAnyFunctionBeingExecuted(out List<FuncExe> funcExe)
        {
            lock (objLock)
            {
                bool result = false;
                // A new list is created on every call, so callers always get a non-null list,
                // empty when the result is false.
                funcExe = new List<FuncExe>();
                // Flags are checked in a fixed order, which sets the list order. Example: with
                // uploading and device online both set, the list is [ParamterUploading,
                // DeviceOnline] and the method returns true.
                if (this.isOscilloscopeCapturing)
                {
                    funcExe.Add(FuncExe.OscilloscopeCapturing);
                    result = true;
                }

                if (this.isParamterUploading)
                {
                    funcExe.Add(FuncExe.ParamterUploading);
                    result = true;
                }

                if (this.isParamterDownloading)
                {
                    funcExe.Add(FuncExe.ParamterDownloading);
                    result = true;
                }

                if (this.isParamterMonitoring)
                {
                    funcExe.Add(FuncExe.ParamterMonitoring);
                    result = true;
                }

                if (this.isDeviceOnline)
                {
                    funcExe.Add(FuncExe.DeviceOnline);
                    result = true;
                }

                if (this.isDeviceInfoUpdating)
                {
                    funcExe.Add(FuncExe.DeviceInfoUpdating);
                    result = true;
                }

                if (this.isBuiltInPlcOnline)
                {
                    funcExe.Add(FuncExe.BuiltInPlcOnline);
                    result = true;
                }

                if (this.isBuiltInPlcInfoUpdating)
                {
                    funcExe.Add(FuncExe.BuiltInPlcInfoUpdating);
                    result = true;
                }

                // True exactly when the list holds at least one entry.
                return result;
            }
        }
    }
}
