/*
 * Wraps an import view whose data context is an ImportCsvFileViewModel built from the same device
 * list and tree manager. Confirm is enabled only while that inner model reports a checked state.
 * On confirm, each of its nodes is matched by name to the devices, and every matching
 * active-controller device imports the CSV file into the project tree using that node's children.
 * Both actions end by raising an event for the host to handle.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Function;
using PelreLin.DranoVel.Programming.Modules.General;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.IspProgramming.Function
{
    public  class ImportCsvViewModel:ViewModelBase
    {
        ImportFileView importFileView = new ImportFileView();
        private Visibility previousVisibility = Visibility.Hidden;
        private Visibility nextVisibility = Visibility.Hidden;
        /// <summary>
        /// With no initializer this starts at the enum default, Visible, unlike the other
        /// visibilities, which start Hidden.
        /// </summary>
        private Visibility okVisibility;
        private Visibility showDeviceDifferenceMsg = Visibility.Hidden;
        private string filePath;
        private ICommand confirmCommand = null;
        private ICommand cancelCommand = null;
        public event EventHandler Confirmed;
        public event EventHandler Cancel;
        private IEnumerable<IProgrammingDevice> deviceList;
        ITreeViewManager treeViewManager;
        public ImportCsvViewModel(IEnumerable<IProgrammingDevice> deviceList, string filePath, ITreeViewManager treeViewManager)
        {
            this.deviceList = deviceList;
            this.filePath = filePath;
            this.treeViewManager = treeViewManager;
            // CanConfirmExecute later reads ContentView's DataContext as ICheckedState, so this
            // inner model must expose that interface.
            importFileView.DataContext = new ImportCsvFileViewModel(deviceList, treeViewManager);

            this.ContentView = importFileView;
        }

        public Visibility PreviousVisibility
        {
            get { return previousVisibility; }
            set { this.SetProperty(ref previousVisibility, value, () => PreviousVisibility); }
        }
        public Visibility NextVisibility
        {
            get { return nextVisibility; }
            set { this.SetProperty(ref nextVisibility, value, () => NextVisibility); }
        }
        public Visibility OkVisibility
        {
            get { return okVisibility; }
            set { this.SetProperty(ref okVisibility, value, () => OkVisibility); }
        }
        public object ContentView
        {
            get { return this.GetProperty(() => ContentView); }
            set { this.SetProperty(() => ContentView, value); }
        }
        public Visibility ShowDeviceDifferenceMsg
        {
            get { return showDeviceDifferenceMsg; }
            set { this.SetProperty(ref showDeviceDifferenceMsg, value, () => ShowDeviceDifferenceMsg); }
        }
        public ICommand ConfirmCommand
        {
            get
            {
                // Created once on first read and cached, so every binding shares one command and
                // its CanConfirmExecute check.
                return confirmCommand
                 ?? (confirmCommand = DelegateCommandFactory.Create(OnConfirm, CanConfirmExecute));
            }
        }

        private bool CanConfirmExecute()
        {
            var model = (ContentView as FrameworkElement).DataContext as ICheckedState;
            return (model.CheckState);
        }

        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand
                 ?? (cancelCommand = DelegateCommandFactory.Create(OnCancel, true));
            }
        }
        public void OnConfirm()
        {
       

            foreach (var node in (importFileView.DataContext as ImportCsvFileViewModel).Nodes)
            {
                
                foreach (var item in deviceList)
                {
                    // Names are compared exactly and case-sensitively; if several devices share a
                    // node's name, each one is considered.
                    if (node.DisplayName.Equals(item.DeviceInfoObject.Name) && item != null)
                    {
                        var model = item as IProgrammingDevice;
                        // Devices not flagged as active controllers are skipped without any
                        // notice.
                        if (model.IsActiveControllerFucntion)
                        {
                            // The same file path is passed for every matching node, along with
                            // only that node's child nodes.
                            model.ImportCsvToProjectTree(filePath, node.ChildNodes);

                        }

                    }
                }

            }
            // Raised after the loops finish, even when no node matched a device.
            Confirmed?.Invoke(this, new EventArgs());
        }
        public void OnCancel()
        {
            // Cancel changes no state and only notifies subscribers.
            Cancel?.Invoke(this, new EventArgs());
        }
    }
}
