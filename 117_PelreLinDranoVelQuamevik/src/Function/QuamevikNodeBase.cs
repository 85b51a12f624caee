/*
 * Abstract base for one device feature node that tracks whether its device is connected and
 * reports the outcome of transfers to and from the device. The constructor stores the device info
 * it is given and subscribes to two events: the communication object's verify-result change and
 * the language change. Dispose removes both subscriptions again. IsConnected is worked out from
 * the communication object, and every verify-result change raises a property-changed notification
 * for it. Most download, upload, XML and tree members are empty virtual hooks that return null or
 * do nothing until a subclass overrides them. The Invoke* methods raise the finish and stop
 * events, so a transfer's result reaches its subscribers.
 */
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Windows;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Quamevik.Function
{
    /// <summary>
    /// 進行設備功能的抽象類別，
    /// </summary>
    public abstract class QuamevikNodeBase : NotifyPropertyChangedModel, IToolNode, IDisposable
    {
        /// <summary>
        /// Device this node belongs to; it may be null, and every status getter checks for null
        /// first and then answers false.
        /// </summary>
        internal IQuamevikDeviceInfo deviceInfo = null;

        #region IDisposable Support
        /// <summary>
        /// Guard so that a second Dispose call, or the finalizer running after Dispose, does
        /// nothing.
        /// </summary>
        private bool disposedValue = false; // 偵測多餘的呼叫

        /// <summary>
        /// Detaches both event handlers and clears the name, the password window and two events so
        /// that subscribers are no longer referenced. The disposing flag is not read, so the
        /// finalizer path does the same work.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (deviceInfo != null && deviceInfo.Communication != null)
                {
                    // Matches the += in the constructor; without it the communication object keeps
                    // this node reachable through the delegate and keeps raising IsConnected
                    // notifications on it.
                    deviceInfo.Communication.VerifyResultChanged -= Communication_VerifyResultChanged;
                    deviceInfo = null;
                }

                // LanguageManager is reached through a static member, so a subscription left in
                // place would keep this node alive for as long as that manager exists.
                UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManager_LanguageChanged;
                Name = null;
                PasswordWindows = null;

                // Clearing these events drops references to their subscribers; the upload and
                // download finish and stop events are left as they are.
                OnDataChanged = null;
                OnRemoveToolNode = null;
                disposedValue = true;
            }
        }

        /// <summary>
        /// Runs only when Dispose was never called, because Dispose suppresses finalization.
        /// </summary>
        ~QuamevikNodeBase()
        {
            // 變更此程式碼以在上方的 Dispose (bool disposing) 中撰寫清除程式碼。
            Dispose(false);
        }

        public virtual void Dispose()
        {
            // 變更此程式碼以在上方的 Dispose (bool disposing) 中撰寫清除程式碼。
            Dispose(true);
            // Cleanup has already run, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }
        #endregion

        /// <summary>
        /// 啟用設備功能
        /// </summary>
        public virtual bool Enable { get; protected set; }

        /// <summary>
        /// 密碼輸入視窗
        /// </summary>
        public virtual object PasswordWindows { get; protected set; }

        /// <summary>
        /// 此模組的描述
        /// </summary>
        public virtual string Name { get; protected set; }

        /// <summary>
        /// 下載的項目，註：下載設備中，有多個項目可以下載被用到的欄位，
        /// </summary>
        public virtual DownloadItem DownloadItem { get { return null; } }

        /// <summary>
        /// 上傳的項目，註：上傳設備中，有多個項目可以上傳被用到的欄位，
        /// </summary>
        public virtual UploadItem UploadItem { get { return null; } }

        /// <summary>
        /// 配合搜尋方法介面
        /// </summary>
        public virtual IFindReplace FindReplace { get { return null; } }


        /// <summary>
        /// 在左邊的DranoVelTreeView子項目，註：如裝置有function則要回傳自己才可以由views設計區切換
        /// </summary>
        public virtual ITreeNodeItem FunctionNodeItem { get; protected set; }

        /// <summary>
        /// 指出設備是否已經連線成功
        /// </summary>
        public virtual bool IsConnected
        {
            // True only when the transport reports connected and the last verify result is
            // VerifyIP. For example, connected with any other verify result gives false, and a
            // missing device info or communication object also gives false.
            get
            {
                if (deviceInfo != null && deviceInfo.Communication != null)
                {
                    if (deviceInfo.Communication.IsConnected
                        && deviceInfo.Communication.LastVerifyResult == VerifyDeviceResultType.VerifyIP)    // ODU 自訂校驗通訊成功
                    {
                        return true;
                    }
                    else
                        return false;
                }

                return false;
            }
        }

        /// <summary>
        /// 指出設備是否在線上
        /// </summary>
        public virtual bool IsOnline
        {
            // Mirrors the device info's IsOnLine flag and gives false when there is no device
            // info. This class raises no change notification for it.
            get
            {
                if (deviceInfo != null && deviceInfo.IsOnLine)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// 功能的資料是否有更新
        /// </summary>
        public virtual event EventHandler OnDataChanged;
        /// <summary>
        /// Raised by CleanBeforeRemoveToolNode and cleared in Dispose.
        /// </summary>
        public event EventHandler OnRemoveToolNode;

        /// <summary>
        /// 如果有從設備上載成功會觸發這個事件
        /// </summary>
        public event Action<IToolNode, bool> OnUploadFromDeviceFinished;
        /// <summary>
        /// 如果使用者取消上載動作會觸發這個事件
        /// </summary>
        public event Action<IToolNode> OnUploadFromDeviceStoped;

        /// <summary>
        /// 如果有下載成功會觸發這個事件
        /// </summary>
        public event Action<IToolNode, bool> OnDownloadToDeviceFinished;
        /// <summary>
        /// 如果使用者取消下動作會觸發這個事件
        /// </summary>
        public event Action<IToolNode> OnDownloadToDeviceStoped;


        /// <summary>
        /// 是否要在斷電時保留資料
        /// </summary>
        public virtual bool HasToBeRetainData { get { return false; } }

        /// <summary>
        /// 架構與上層的关联
        /// </summary>
        /// <remarks>
        /// 这個是為了解決，外部要使用設備內部屬性而建立的方法．
        /// Ex:要控制那個設備的那個tag的值可以藉由IQuamevikDeviceInfo來取得。
        /// </remarks>
        /// <param name="deviceInformation">所屬設備參照</param>
        protected QuamevikNodeBase(IQuamevikDeviceInfo deviceInformation)
        {
            // A null argument is accepted; the node then has no verify subscription, and
            // IsConnected and IsOnline stay false.
            deviceInfo = deviceInformation;
            if (deviceInfo != null && deviceInfo.Communication != null)
            {
                // Lets bound views refresh IsConnected whenever the device is re-verified.
                deviceInfo.Communication.VerifyResultChanged += Communication_VerifyResultChanged;
            }

            // Default name is the runtime type's name, so each subclass gets its own class name
            // unless it sets Name itself.
            Name = this.GetType().Name;

            // Every construction adds a handler, and only Dispose removes it, so each node must be
            // disposed.
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
        }


        /// <summary>
        /// 供檔案儲存時附加在Device檔中此comoponent的資訊
        /// </summary>
        /// <param name="source"></param>
        public virtual void AppendXml(XElement source) { }

        /// <summary>
        /// 由檔案開啟時取得此component的資訊
        /// </summary>
        /// <param name="source">由xml轉的物件，通常是指XElement</param>
        public virtual void ParserXml(XElement source) { }

        /// <summary>
        /// 下載到设备
        /// </summary>
        /// <param name="information">各下載的資訊</param>
        public virtual void DownloadToDevice(object information) { }

        /// <summary>
        /// 從設備上傳
        /// </summary>
        /// <param name="information">各上傳的資訊</param>
        public virtual void UploadFromDevice(object information) { }

        /// <summary>
        /// 開始下載到设备
        /// </summary>
        /// <param name="information">各下載的資訊</param>
        public virtual void StartDownloadToDevice(object information) { }

        /// <summary>
        /// 停止下載
        /// </summary>
        /// <param name="information">各下載的資訊</param>
        public virtual void StopDownloadToDevice(object information) { }

        /// <summary>
        /// 開始上载设备
        /// </summary>
        /// <param name="information">各上傳的資訊</param>
        public virtual void StartUploadFromDevice(object information) { }

        /// <summary>
        /// 停止上傳
        /// </summary>
        /// <param name="information">各上傳的資訊</param>
        public virtual void StopUploadFromDevice(object information) { }

        /// <summary>
        /// 下載預確認的清單
        /// </summary>
        public virtual void InitialDownloadItem() { }

        /// <summary>
        /// 上傳預確認的清單
        /// </summary>
        public virtual void InitialUploadItem() { }

        /// <summary>
        /// 附加建立工具區的子節點
        /// </summary>
        public virtual void AppendTreeNode(ITreeNodeItem sourceNode) { }

        /// <summary>
        /// 取得可視化的設計區
        /// </summary>
        /// <returns>WIN的元件</returns>
        public virtual FrameworkElement GetView()
        {
            // No design view by default; a subclass returns its own element.
            return null;
        }

        /// <summary>
        /// 與設備中斷時要發動的動作
        /// </summary>
        public virtual void CleanBeforeRemoveToolNode()
        {
            // Passes this node as sender and null as the event arguments.
            OnRemoveToolNode?.Invoke(this, null);
        }

        /// <summary>
        /// 下載結束時，要執行的動作
        /// </summary>
        public virtual void InvokeDownloadFinish(bool result = true)
        {
            // result defaults to true; subscribers receive this node and the success flag.
            OnDownloadToDeviceFinished?.Invoke(this, result);
        }

        /// <summary>
        /// 下載結束時，要執行的動作
        /// </summary>
        public virtual void InvokeDownloadStop()
        {
            // Signals a cancelled download and carries no result flag.
            OnDownloadToDeviceStoped?.Invoke(this);
        }

        /// <summary>
        /// 上傳結束時，要執行的動作
        /// </summary>
        public virtual void InvokeUploadFinish(bool result = true)
        {
            // Same pattern as InvokeDownloadFinish, for the upload side.
            OnUploadFromDeviceFinished?.Invoke(this, result);
        }

        /// <summary>
        /// 上傳結束時，要執行的動作
        /// </summary>
        public virtual void InvokeUploadStop()
        {
            // Signals a cancelled upload.
            OnUploadFromDeviceStoped?.Invoke(this);
        }

        /// <summary>
        /// The new verify result is ignored; the handler only tells bindings to re-read
        /// IsConnected, which queries LastVerifyResult again.
        /// </summary>
        private void Communication_VerifyResultChanged(VerifyDeviceResultType obj)
        {
            RaisePropertyChanged(() => IsConnected);
        }

        /// <summary>
        /// 語系已變更，請更新UI
        /// </summary>
        protected void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// 载入专案档
        /// </summary>
        /// <param name="projectDevice"></param>
        public void LoadProjectStructure(Project_Device projectDevice)
        {

        }

        /// <summary>
        /// Base nodes have no project structure to provide and return null.
        /// </summary>
        public virtual object GetLatestProjectStructure()
        {
            return null;
        }
    }
}
