/*
 * Exposes one download-tree entry for the EtherCAT part of a download, created lazily on first
 * read and wired to a property-change handler. Once the entry exists, InitialDownloadItem runs the
 * resource's communication and compile checks on it. When both pass, it flags a warning if the
 * adapter disables all slaves while downloading. Selecting or clearing the entry is mirrored onto
 * its sibling Programming entry, and Dispose detaches the handler.
 */
using System;
using System.ComponentModel;
using System.Linq;
using PelreLin.DranoVel.EtherCATComponentAdapter;
using PelreLin.DranoVel.Quamevik.Function.Communication;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Quamevik.Function.EtherCAT
{
    public class EtherCATDownload : IDisposable
    {
        /// <summary>
        /// Backing field for DownloadItem; null until the getter first runs and again after
        /// Dispose.
        /// </summary>
        private DownloadItem downloadItem;
        private bool disposedValue;
        public DownloadItem DownloadItem
        {
            get
            {
                if (downloadItem == null)
                {
                    // Built with the fixed name "EtherCAT"; the PropertyChanged handler matches on
                    // that same name, so the two strings must stay equal.
                    downloadItem = new DownloadItem("EtherCAT", string.Empty, false, string.Empty);
                    downloadItem.PropertyChanged += EtherCATDownloadItem_PropertyChanged;
                }
                return downloadItem;
            }
        }

        private readonly IQuamevikEtherCATResource quamevikResource;
        private readonly IEtherCATAdapter _etherCATManager;
        public EtherCATDownload(IQuamevikEtherCATResource quamevikResource, IEtherCATAdapter etherCATAdapter)
        {
            this.quamevikResource = quamevikResource;
            _etherCATManager = etherCATAdapter;
        }

        public void InitialDownloadItem()
        {
            // Reads the field rather than the property, so nothing happens unless DownloadItem was
            // read first; && stops at the first false result, so the compile check runs only after
            // the communication check passes.
            if (downloadItem != null
                && quamevikResource.VerifyCommunicationResult(downloadItem)
                && quamevikResource.VerifyProgrammingCompileResult(downloadItem))
            {
                VerifyDisableSlaveFunctionIsOpen();
            }
        }

        private void VerifyDisableSlaveFunctionIsOpen()
        {
            if(_etherCATManager.HasDisableAllSlaveWhileDownloading)
            {
                downloadItem.CheckStatus = CheckStatus.Warning;
                downloadItem.Description = UIFrameworkManager.LanguageManager.GetString("MOT_DOWNLOAD_DISABLE_SLAVE_FUNCTION_IS_OPEN");
            }
        }

        public bool GenerateDownloadFile(string path)
        {
            // Blocks the calling thread on Result until the adapter's download task completes,
            // then returns its boolean outcome.
            return _etherCATManager.Communication.Download(path).Result;
        }

        private void EtherCATDownloadItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(downloadItem.IsSelected) && downloadItem.Name == "EtherCAT")
            {
                // The sibling is found by comparing each child's Name with the localized
                // "PRG_Programming" string; with no parent, no children or no match, the selection
                // is not mirrored.
                var programmingItem = downloadItem.ParentNode?.ChildItems 
                    ?.FirstOrDefault(item => item.Name.Equals(UIFrameworkManager.LanguageManager.GetString("PRG_Programming")));

                if (programmingItem != null)
                {
                    // Writing only when the values differ leaves an already matching sibling
                    // untouched.
                    if(programmingItem.IsSelected != downloadItem.IsSelected)
                    {
                        programmingItem.IsSelected = downloadItem.IsSelected;
                    }
                }
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (downloadItem != null)
                    {
                        downloadItem.PropertyChanged -= EtherCATDownloadItem_PropertyChanged;
                    }
                }
                // Cleared whether or not disposing is true; disposedValue then turns repeat calls
                // into no-ops.
                downloadItem = null;
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
