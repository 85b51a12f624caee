/*
 * Collects one device-info entry from each device repository and each file manager into a single
 * observable list for binding, with repositories first and file managers after them. A change
 * event from any source rebuilds the whole list on the UI dispatcher. A language change renames
 * the entries from localized strings, chosen by file format. Dispose removes all these handlers
 * and empties the list.
 */
using PelreLin.DranoVel.DranoVel.Common.DeviceRepository;
using PelreLin.DranoVel.Product.FileManager;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;

namespace PelreLin.DIAStudio.DIAStudio.Common.DeviceRepository
{
    public class FileListViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Kept so the list can be rebuilt on change and the handlers removed on dispose; either
        /// list may be null, and a null list is skipped everywhere.
        /// </summary>
        private List<PelreLin.DranoVel.Product.FileManager.IDeviceRepository> deviceRepositories;
        private List<IFileManager> fileManagers;
        private bool disposedValue;

        /// <summary>
        /// Holds one entry per repository and per file manager, in constructor order; it is null
        /// after Dispose.
        /// </summary>
        public ObservableCollection<PelreLin.DranoVel.Product.FileManager.IDeviceInfo> AllFiles
        {
            get; set;
        }

        public FileListViewModel(List<PelreLin.DranoVel.Product.FileManager.IDeviceRepository> deviceRepositories, List<IFileManager> fileManagers)
        {
            this.deviceRepositories = deviceRepositories;
            this.fileManagers = fileManagers;

            AllFiles = new ObservableCollection<IDeviceInfo>();

            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;

            if (deviceRepositories != null)
                foreach(var repo in deviceRepositories)
                {
                    repo.DeviceInfosChanged += FileManager_DeviceInfosChanged;
                    // Each source adds its single DeviceInfos value, not a list of files, so two
                    // repositories and one file manager give three entries.
                    AllFiles.Add(repo.DeviceInfos);
                }

            if (fileManagers != null)
                foreach(var mgr in fileManagers)
                {
                    mgr.DeviceInfosChanged += FileManager_DeviceInfosChanged;
                    AllFiles.Add(mgr.DeviceInfos);
                }
        }

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            if(AllFiles!=null)
                foreach(var device in AllFiles)
                {
                    // Only these four formats are renamed; entries of any other format keep their
                    // current name.
                    switch(device.FileFormat)
                    {
                        case PelreLin.DranoVel.Product.FileManager.FileFormat.DDF:
                            device.SetDeviceName(UIFrameworkManager.LanguageManager.GetString(@"BOP_DDF"));
                            break;
                        case PelreLin.DranoVel.Product.FileManager.FileFormat.EDS_CANopen:
                            device.SetDeviceName(UIFrameworkManager.LanguageManager.GetString(@"BOP_EDS_CANOPEN"));
                            break;
                        case PelreLin.DranoVel.Product.FileManager.FileFormat.EDS_EIP:
                            device.SetDeviceName(UIFrameworkManager.LanguageManager.GetString(@"BOP_EDS_EIP"));
                            break;
                        case PelreLin.DranoVel.Product.FileManager.FileFormat.ESI:
                            device.SetDeviceName(UIFrameworkManager.LanguageManager.GetString(@"BOP_ESI"));
                            break;
                    }
                }
        }

        /// <summary>
        /// Every source shares this handler, and it is not told which source changed, so the whole
        /// list is rebuilt.
        /// </summary>
        private void FileManager_DeviceInfosChanged()
        {
            // BeginInvoke queues the rebuild asynchronously on the application dispatcher, so the
            // bound collection is changed only on that thread.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                // Read into a local and checked because a queued rebuild can run after Dispose has
                // set the list to null.
                var files = AllFiles;
                if (files == null)
                    return;
                // Clearing and refilling in the same order as the constructor keeps repositories
                // ahead of file managers.
                files.Clear();

                if (deviceRepositories != null)
                    foreach (var repo in deviceRepositories)
                        files.Add(repo.DeviceInfos);
                if (fileManagers != null)
                    foreach (var mgr in fileManagers)
                        files.Add(mgr.DeviceInfos);
            }));
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes any later Dispose call do nothing.
            if (!disposedValue)
            {
                // Removing the handlers stops the language manager and the sources from calling
                // into this instance after disposal.
                UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManager_LanguageChanged;
                if (deviceRepositories != null)
                {
                    foreach (var repo in deviceRepositories)
                    {
                        repo.DeviceInfosChanged -= FileManager_DeviceInfosChanged;
                    }
                }
                if (fileManagers != null)
                {
                    foreach (var mgr in fileManagers)
                    {
                        mgr.DeviceInfosChanged -= FileManager_DeviceInfosChanged;
                    }

                    if (fileManagers != null)
                        fileManagers.Clear();
                    fileManagers = null;
                }
                AllFiles?.Clear();
                AllFiles = null;

                disposedValue = true;
            }
        }
        public void Dispose()
        {
            // 請勿變更這個程式碼。請將清除程式碼放入 'Dispose(bool disposing)' 方法
            Dispose(disposing: true);
            // Finalization is skipped because explicit disposal has already done the cleanup.
            GC.SuppressFinalize(this);
        }
    }
}
