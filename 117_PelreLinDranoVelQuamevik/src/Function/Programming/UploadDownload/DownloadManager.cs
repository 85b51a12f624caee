namespace PelreLin.DranoVel.Quamevik.Function.Programming.UploadDownload
{
    #region Using Directives

    using PelreLin.DranoVel.Communication.CommProcessMgr;
    using PelreLin.DranoVel.CornerProgramming.Compilation;
    using PelreLin.DranoVel.Product.Function;
    using PelreLin.DranoVel.UIFramework;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    #endregion

    /// <summary>
    /// Provides a class for handle Plc Upload and Download status.
    /// </summary>
    public class DownloadManager : IDisposable
    {
        private DownloadItem downloadItem;
        private Dictionary<string, DownloadItem> downloadItemDic = new Dictionary<string, DownloadItem>();
        private CornerCompilationManager compileFunction;
        private IQuamevikControllerResource quamevikResource;

        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadManager" /> class.
        /// </summary>
        public DownloadManager(IQuamevikControllerResource quamevikResource, CornerCompilationManager compileFunction)
        {
            this.quamevikResource = quamevikResource;
            this.compileFunction = compileFunction;
            UIFrameworkManager.LanguageManager.LanguageChanged += this.LanguageManager_LanguageChanged;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is connected.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is connected; otherwise, <c>false</c>.
        /// </value>
        private bool IsConnected { get; set; }

        /// <summary>
        /// Handles the LanguageChanged event of the LanguageManager control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            // Names are refreshed only once the root item exists, and the resource key of each
            // entry is looked up again in the new language.
            if (this.downloadItem != null)
            {
                foreach (KeyValuePair<string, DownloadItem> item in this.downloadItemDic)
                {
                    item.Value.Name = UIFrameworkManager.LanguageManager.GetString(item.Key);
                }
            }
        }

        /// <summary>
        /// Gets the download item.
        /// </summary>
        /// <returns>return the DownloadItem</returns>
        public DownloadItem GetDownloadItem()
        {
            //// Create Root Node
            if (this.downloadItem == null)
            {
                this.downloadItem = new DownloadItem(UIFrameworkManager.LanguageManager.GetString("PRG_Programming"), string.Empty, false);
                this.downloadItem.PropertyChanged += this.ProgrammingDownloadItem_PropertyChanged;
                // The dictionary maps resource keys to items so that LanguageChanged can relabel
                // them; the null check above means each key is added only once.
                this.downloadItemDic.Add("PRG_Programming", this.downloadItem);
            }

            return this.downloadItem;
        }

        /// <summary>
        /// Plcs the start download to device.
        /// </summary>
        public void StartDownloadToDevice()
        {
        }

        /// <summary>
        /// Plcs the stop download to device.
        /// </summary>
        public void StopDownloadToDevice()
        {
        }

        /// <summary>
        /// Initial DownloadItem
        /// </summary>
        public void InitialDownloadItem()
        {
            // The compile result is checked only after the communication check passes, so a failed
            // connection does not report a compile status as well.
            if (this.downloadItem != null
                && this.quamevikResource.VerifyCommunicationResult(this.downloadItem))
            {
                this.quamevikResource.VerifyProgrammingCompileResult(this.downloadItem);
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the ProgrammingDownloadItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void ProgrammingDownloadItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // The sync only runs while the item's name still equals the localized
            // "PRG_Programming" string.
            if (e.PropertyName == "IsSelected" && this.downloadItem.Name.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_Programming")))
            {
                DownloadItem parentItem = this.downloadItem.ParentNode;
                // The EtherCAT sibling is found by its literal name, so it is matched only where
                // its name is exactly "EtherCAT".
                var ethercatItem = parentItem?.ChildItems?.FirstOrDefault(item => item.Name == "EtherCAT");

                if (ethercatItem != null)
                {
                    // The value is written only when it differs, so that a change cannot bounce
                    // back through a PropertyChanged handler on the sibling.
                    if (ethercatItem.IsSelected != this.downloadItem.IsSelected)
                    {
                        ethercatItem.IsSelected = this.downloadItem.IsSelected;
                    }
                }
            }
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="DownloadManager"/> is reclaimed by garbage collection
        /// </summary>
        public void Dispose()
        {
            // This detaches from the global LanguageManager, so that it no longer keeps this
            // manager alive after Dispose.
            UIFrameworkManager.LanguageManager.LanguageChanged -= this.LanguageManager_LanguageChanged;

            if (this.downloadItem != null)
            {
                this.downloadItem.PropertyChanged -= this.ProgrammingDownloadItem_PropertyChanged;
                this.downloadItem.Dispose();
                this.downloadItem = null;
            }
        }

        /// <summary>
        /// Checks the connection platform and the compilation is match.
        /// </summary>
        /// <returns>Return true if tool chain and platform both are matched</returns>
        public bool CheckIsToolChainPlatformMatched()
        {
            bool isMatched = false;

            // When the device is not connected or there is no compiled build, this returns false
            // without comparing platforms.
            if (this.quamevikResource.Communication.IsConnected && this.compileFunction.IsCompiled)
            {
                Corner.TargetPlatforms cornerPlatform = this.compileFunction.CornerBuildPath.CornerPlatform;

                // A simulator connection needs a Simulator build, and any other connection needs a
                // Controller build; every other platform value is a mismatch.
                if (this.quamevikResource.Communication.CheckIsConnectedQuamevikSimulatorDriver())
                {
                    if (cornerPlatform == Corner.TargetPlatforms.Simulator)
                    {
                        isMatched = true;
                    }
                }
                else
                {
                    if (cornerPlatform == Corner.TargetPlatforms.Controller)
                    {
                        isMatched = true;
                    }
                }
            }

            return isMatched;
        }
    }
}
