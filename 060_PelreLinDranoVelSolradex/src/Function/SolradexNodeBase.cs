/*
 * Supplies default behaviour for device tool nodes. It provides empty stubs for project XML,
 * upload, download and tree integration that subclasses override, plus connection state and a
 * per-tool cache of plugin views. The constructor subscribes to the resource's verification events
 * and to language changes, and Dispose removes both subscriptions. GetView(toolName, treeNode)
 * creates a view through the plugin service once per tool name and keeps it until its document
 * panel closes. It also keeps the latest view's tooltip in step with the current language.
 */
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Collections.Generic;
using System.Windows;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Solradex.Plugin;
using System.Xml.Linq;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Modules.Layout;

namespace PelreLin.DranoVel.Solradex.Function
{
    public abstract class SolradexNodeBase : NotifyPropertyChangedModel,IToolNode, IDisposable
    {
        #region Field

        /// <summary>
        /// Resource passed to the constructor, which may be null. Dispose clears it only when it
        /// has a Communication.
        /// </summary>
        internal ISolradexResource deviceReource;

        /// <summary>
        /// Views keyed by tool name. An entry is removed when its document panel closes, so the
        /// next GetView builds a fresh view.
        /// </summary>
        private Dictionary<string, object> toolViews = new Dictionary<string, object>();
        /// <summary>
        /// The view most recently returned by GetView; its tooltip is refreshed on language change.
        /// </summary>
        FrameworkElement toolView;
        /// <summary>
        /// Tree node supplied to GetView. It stays null while GetView is only called without one.
        /// </summary>
        ITreeNodeItem sourceNode;

        #endregion

        internal ISolradexResource SolradexResource
        {
            get { return this.deviceReource; }
        }

        public IDevice Device
        {
            get { return this.deviceReource?.Device; }
        }

        public virtual DownloadItem DownloadItem
        {
            get { return null; }
        }

        public virtual UploadItem UploadItem
        {
            get { return null; }
        }

        public virtual bool IsConnected
        {
            // True only when Communication exists, is connected, and its last verification result
            // is Matched. A connected but unmatched device counts as not connected.
            get { return this.deviceReource != null && this.deviceReource.Communication != null ? this.deviceReource.Communication.IsConnected && this.deviceReource.Communication.LastVerifyResult == VerifyDeviceResultType.Matched : false; }
        }

        public virtual bool IsOnline
        {
            // Reads the device's own online flag and does not use the verification result that
            // IsConnected checks.
            get { return this.deviceReource != null && this.deviceReource.Device != null && this.deviceReource.Device.IsOnLine; }
        }

        public virtual bool Enable
        {
            get;
            protected set;
        }

        public string Name
        {
            get;
            protected set;
        }

        public virtual object PasswordWindows
        {
            get;
            protected set;
        }

        public virtual string ToolName
        {
            get;
            protected set;
        }

        public virtual IFindReplace FindReplace
        {
            get { return null; }
        }

        public virtual bool HasToBeRetainData
        {
            get { return false; }
        }

        public event EventHandler OnRemoveToolNode;

        public virtual event EventHandler OnDataChanged;
 
        protected SolradexNodeBase(ISolradexResource resource)
        {
            this.deviceReource = resource;

            // This subscription is what lets IsConnected raise change notifications. Without a
            // Communication, no such notification is ever raised.
            if (this.deviceReource != null && this.deviceReource.Communication != null)
                this.deviceReource.Communication.VerifyResultChanged += Communication_VerifyResultChanged;

            // Defaults to the runtime type name, e.g. "SolradexJogger".
            this.Name = this.GetType().Name;

            // A direct subscription to the shared manager, so the manager holds this node until
            // Dispose removes the handler.
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// The disposing flag is not consulted, so the finalizer runs the same cleanup, including
        /// the event removals.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (this.deviceReource != null && this.deviceReource.Communication != null)
                {
                    this.deviceReource.Communication.VerifyResultChanged -= Communication_VerifyResultChanged;
                    this.deviceReource = null;
                }

                UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManager_LanguageChanged;

                this.toolViews = null;
                this.Name = null;
                this.PasswordWindows = null;
                this.ToolName = null;
                this.OnDataChanged = null;
                // Clearing the events drops all outside handlers, so a later
                // CleanBeforeRemoveToolNode notifies no one.
                this.OnRemoveToolNode = null;

                this.disposedValue = true;
            }
        }

        ~SolradexNodeBase()
        {
            Dispose(false);
        }

        public virtual void Dispose()
        {
            Dispose(true);
        }
        #endregion

        public virtual void AppendXml(XElement source)
        {
        }

        public virtual void ParserXml(XElement source)
        {
        }

        public virtual void UploadFromDevice(object information)
        {
        }

        public virtual void DownloadToDevice(object information)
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

        /// <summary>
        /// Gets the object handed to the view of the assigned tool.
        /// </summary>
        public virtual object GetConfigTool(string toolName)
        {
            // By default, the node itself is the view's data object.
            return this;
        }

        /// <summary>
        /// Returns the cached view for toolName if there is one; otherwise it creates, caches and
        /// returns a new view. Either way, the result becomes toolView.
        /// </summary>
        protected FrameworkElement GetView(string toolName, ITreeNodeItem treeNode = null)
        {
            FrameworkElement tool = null;

            if (!this.toolViews.ContainsKey(toolName))
            {
                // The plugin named toolName must exist, implement ISolradexPluginView and return a
                // FrameworkElement, or this throws.
                tool = (SolradexPluginService.CreatePluginInstance(typeof(ISolradexPluginView).Name, toolName) as ISolradexPluginView).GetView(this.GetConfigTool(toolName)) as FrameworkElement;

                // A view whose DataContext is not a DocumentPanelViewModel is still cached. It
                // gets no Closed hook, though, so it stays cached for the node's lifetime.
                var documentViewModel = tool.DataContext as DocumentPanelViewModel;

                this.toolViews.Add(toolName, tool);

                // treeNode is applied only when the view is first created; passing it for an
                // already cached view has no effect.
                if (treeNode != null)
                {
                    this.sourceNode = treeNode;

                    documentViewModel.ContentId = treeNode.ContentId;
                    documentViewModel.ToolTip = treeNode.GetTreeNodeLayerDisplayName();
                }

                if (documentViewModel != null)
                {
                    // The lambda captures toolName, so each panel removes only its own entry when
                    // it closes, which lets that view be rebuilt later.
                    documentViewModel.Closed += (sender, e) =>
                    {
                        if (this.toolViews.ContainsKey(toolName))
                        {
                            this.toolViews.Remove(toolName);
                        }
                    };
                }
            }
            else
            {
                // The cached view is returned as is, keeping the ContentId and ToolTip set when it
                // was created.
                tool = this.toolViews[toolName] as FrameworkElement;
            }

            this.toolView = tool;

            return tool;
        }

        public virtual void CleanBeforeRemoveToolNode()
        {
            // With no subscribers, or after Dispose has cleared the event, nothing is raised.
            this.OnRemoveToolNode?.Invoke(this, null);
        }

        private void Communication_VerifyResultChanged(VerifyDeviceResultType obj)
        {
            RaisePropertyChanged(() => this.IsConnected);
        }

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            // Only the view most recently returned by GetView is refreshed. The refresh uses the
            // tree node stored by the latest creation that supplied one.
            if (this.toolView != null && this.sourceNode != null)
            {
                var documentViewModel = this.toolView.DataContext as DocumentPanelViewModel;

                documentViewModel.ToolTip = this.sourceNode.GetTreeNodeLayerDisplayName();
            }
        }

        public virtual object GetLatestProjectStructure()
        {
            return null;
        }

        public void LoadProjectStructure(Project_Device projectDevice)
        {
        }
    }
}
