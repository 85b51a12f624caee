/*
 * Serves as the base for tool nodes attached to one device. Most members are virtual defaults that
 * do nothing or return null or false until a subclass overrides them. The constructor subscribes
 * to the device's verify-result and online events, which re-notify IsConnected and route to the
 * Online or Offline hooks. Dispose removes those subscriptions and clears references, so it must
 * run before the node is dropped if the device outlives it.
 */
using System;
using System.Collections.Generic;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Xml.Linq;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System.Windows;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Product.Function.Communication;

namespace PelreLin.DranoVel.Tc.Function
{
    public abstract class TcNodeBase : NotifyPropertyChangedModel, IToolNode, IDisposable
    {
        /// <summary>
        /// Null when the constructor received null, and reset to null by Dispose; every member that
        /// reads it checks for null first.
        /// </summary>
        private ITcDeviceInfo deviceInfo;

        public virtual bool Enable { get; protected set; }

        public virtual object PasswordWindows { get; protected set; }

        public virtual string Name { get; protected set; }

        /// <summary>
        /// Null by default, in which case Communication_UnpredictedFailOccurred skips the download
        /// branch; UploadItem works the same way for the upload branch.
        /// </summary>
        public virtual DownloadItem DownloadItem
        {
            get
            {
                return null;
            }
        }

        public virtual UploadItem UploadItem
        {
            get
            {
                return null;
            }
        }

        public virtual IFindReplace FindReplace
        {
            get
            {
                return null;
            }
        }

        public virtual bool HasToBeRetainData
        {
            get
            {
                return false;
            }
        }

        public virtual ITreeNodeItem FunctionNodeItem { get; protected set; }

        public virtual Dictionary<string, IToolNode> ToolNode
        {
            get
            {
                return null;
            }
        }

        public event EventHandler OnDataChanged;

        public event EventHandler OnRemoveToolNode;

        public event Action<IToolNode, bool> OnUploadFromDeviceFinished;
        public event Action<IToolNode> OnUploadFromDeviceStoped;
        public event Action<IToolNode, bool> OnDownloadToDeviceFinished;
        public event Action<IToolNode> OnDownloadToDeviceStoped;

        protected TcNodeBase(ITcDeviceInfo deviceInformation)
        {
            deviceInfo = deviceInformation;

            // Both subscriptions need Communication to be non-null, so a device with no
            // Communication never triggers Online or Offline here, even if it raises
            // OnlineChanged.
            if (deviceInfo != null && deviceInfo.Communication != null)
            {
                deviceInfo.Communication.VerifyResultChanged += Communication_VerifyResultChanged;
                deviceInfo.OnlineChanged += OnlineChange;
            }

            // Uses the runtime type, so a subclass named FooNode gets the name "FooNode" unless it
            // assigns Name itself.
            Name = GetType().Name;
        }

        #region IDisposable Support
        /// <summary>
        /// Set once the cleanup has run, so a second Dispose call, or the finalizer after Dispose,
        /// does nothing.
        /// </summary>
        private bool disposedValue = false; // 偵測多餘的呼叫

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Uses the same condition as the constructor, so handlers are removed only where
                // they were added; deviceInfo is cleared only inside this branch.
                if (deviceInfo != null && deviceInfo.Communication != null)
                {
                    deviceInfo.Communication.VerifyResultChanged -= Communication_VerifyResultChanged;
                    deviceInfo.OnlineChanged -= OnlineChange;
                    deviceInfo = null;
                }
                Name = null;
                PasswordWindows = null;
                // Setting the events to null drops all their subscribers, so this node no longer
                // keeps them reachable.
                OnDataChanged = null;
                OnRemoveToolNode = null;
                disposedValue = true;
            }
        }

        // 添加這個程式碼的目的在正確地實作可處置的模式。
        ~TcNodeBase()
        {
            // 請勿更改此程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 中。
            Dispose(false);
        }

        // 添加這個程式碼的目的在正確地實作可處置的模式。
        public virtual void Dispose()
        {
            // 請勿更改這個程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 中。
            Dispose(true);
            // The cleanup has already run, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }
        #endregion


        public virtual void AppendXml(XElement source)
        {

        }
        public virtual void ParserXml(XElement source)
        {

        }

        public virtual object GetLatestProjectStructure()
        {
            // Subclasses that are asked for a project structure must override this, because the
            // base throws.
            throw new NotImplementedException();
        }

        public virtual void LoadProjectStructure(Project_Device projectDevice)
        {
        }

        /// <summary>
        /// Reads IsOnline at the moment the event arrives instead of using the event arguments,
        /// then calls Online when the device reports online and Offline otherwise.
        /// </summary>
        protected virtual void OnlineChange(object sender, EventArgs e)
        {
            if (IsOnline)
            {
                Online();
            }
            else
            {
                Offline();
            }
        }

        protected virtual void Online()
        {

        }

        protected virtual void Offline()
        {

        }

        public virtual void DownloadToDevice(object information)
        {

        }

        public virtual void UploadFromDevice(object information)
        {

        }

        public virtual void StartDownloadToDevice(object information)
        {

        }

        public virtual void StopDownloadToDevice(object information)
        {

        }

        public virtual void StartUploadFromDevice(object information)
        {

        }

        public virtual void StopUploadFromDevice(object information)
        {

        }

        public virtual void Communication_UnpredictedFailOccurred()
        {
            // Sets both the transfer status and the check status to Failure, so an item shows as
            // failed in both places.
            if (DownloadItem != null)
            {
                DownloadItem.SetStatus(DownloadStatus.Failure);
                DownloadItem.CheckStatus = CheckStatus.Failure;
            }

            if (UploadItem != null)
            {
                UploadItem.SetStatus(UploadStatus.Failure);
                UploadItem.CheckStatus = CheckStatus.Failure;
            }
        }

        public virtual void InitialDownloadItem()
        {

        }

        public virtual void InitialUploadItem()
        {

        }

        public virtual void AppendTreeNode(ITreeNodeItem sourceNode)
        {

        }

        public virtual FrameworkElement GetView()
        {
            return null;
        }

        #region Process Variable
        public virtual bool IsConnected
        {
            get
            {
                // True only when the link is up and the last verification result is Matched. For
                // example, a connected device whose last result is anything other than Matched
                // gives false.
                if (deviceInfo != null && deviceInfo.Communication != null)
                {
                    if (deviceInfo.Communication.IsConnected
                    && deviceInfo.Communication.LastVerifyResult == VerifyDeviceResultType.Matched)
                        return true;
                    else
                        return false;
                }
                return false;
            }
        }

        public virtual bool IsOnline
        {
            get
            {
                // False once Dispose has cleared deviceInfo.
                return deviceInfo != null && deviceInfo.IsOnLine;
            }
        }

        private void Communication_VerifyResultChanged(VerifyDeviceResultType obj)
        {
            // The new result is ignored here; raising PropertyChanged makes bindings read
            // IsConnected again, which fetches the current state.
            RaisePropertyChanged(() => IsConnected);
        }
        #endregion

        #region 處理移除node後的動作
        public virtual void CleanBeforeRemoveToolNode()
        {
            // Only raises the event, and the subscribers do the cleanup; after Dispose the event
            // is null, so nothing fires.
            OnRemoveToolNode?.Invoke(this, EventArgs.Empty);
        }
        #endregion
    }
}
