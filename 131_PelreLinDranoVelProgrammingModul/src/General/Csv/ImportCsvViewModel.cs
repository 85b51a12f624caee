/*
 * Hosts the CSV import dialog. The constructor places an ImportFileView backed by
 * ImportCsvFileViewModel into ContentView. The confirm command is enabled only while that view
 * model reports a checked node. Confirming hands each matching device the children of its node for
 * CSV import and then raises Confirmed, while cancelling only raises Cancel.
 */
using PelreLin.DranoVel.Programming.Function;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.Modules.General.Csv
{
    public class ImportCsvViewModel : ViewModelBase
    {
        private string filePath;
        private ICommand confirmCommand;
        private ICommand cancelCommand;
        /// <summary>
        /// Previous and Next start hidden, while okVisibility keeps the enum default,
        /// Visibility.Visible.
        /// </summary>
        Visibility previousVisibility = Visibility.Hidden;
        Visibility nextVisibility = Visibility.Hidden;
        Visibility okVisibility;
        ImportFileView importFileView = new ImportFileView();
        private   IEnumerable<IProgrammingDevice> deviceList;
        ITreeViewManager treeViewManager;

        public ImportCsvViewModel(IEnumerable<IProgrammingDevice> deviceList, string filePath, ITreeViewManager treeViewManager)
        {
            this.deviceList = deviceList;
            this.filePath = filePath;
            this.treeViewManager = treeViewManager;
            importFileView.DataContext = new ImportCsvFileViewModel(deviceList, treeViewManager);
            ContentView = importFileView;
        }

        public event EventHandler Confirmed;

        public event EventHandler Cancel;

        public Visibility PreviousVisibility
        {
            get { return previousVisibility; }
            set { SetProperty(ref previousVisibility, value, () => this.PreviousVisibility); }
        }

        public Visibility NextVisibility
        {
            get { return nextVisibility; }
            set { SetProperty(ref nextVisibility, value, () => this.NextVisibility); }
        }

        public Visibility OkVisibility
        {
            get
            {
                return okVisibility;
            }
            set
            {
                SetProperty(ref okVisibility, value, () => this.OkVisibility);
            }
        }

        public object ContentView
        {
            get { return GetProperty(() => ContentView); }
            set { SetProperty(() => ContentView, value); }
        }

        public ICommand ConfirmCommand
        {
            get
            {
                // The command is created on first access and then reused.
                return confirmCommand ?? (confirmCommand = DelegateCommandFactory.Create(OnConfirm, CanConfirmExecute));
            }
        }

        /// <summary>
        /// Requires ContentView to be a FrameworkElement whose DataContext implements
        /// ICheckedState; otherwise this call throws.
        /// </summary>
        private bool CanConfirmExecute()
        {
            return ((ContentView as FrameworkElement).DataContext as ICheckedState).CheckState;
        }

        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = DelegateCommandFactory.Create(OnCancel, true));
            }
        }

        /// <summary>
        /// Matches top-level nodes to devices by comparing the node's label with
        /// DeviceInfoObject.Name. Each match passes that node's whole ChildNodes collection,
        /// checked or not, together with filePath to ImportCsvToProjectTree. Nodes without a
        /// matching device are ignored.
        /// </summary>
        public void OnConfirm()
        {
            foreach (var node in (importFileView.DataContext as ImportCsvFileViewModel).Nodes)
            {
                foreach (IProgrammingDevice device in this.deviceList)
                {
                    if (node.DisplayName.Equals(device.DeviceInfoObject.Name))
                    {
                        if (device != null)
                        {
                            device.ImportCsvToProjectTree(filePath, node.ChildNodes);
                        }
                    }
                }
            }

            // Raised only after every matching device has been processed.
            if (this.Confirmed != null)
            {
                this.Confirmed(this, new EventArgs());
            }
        }

        public void OnCancel()
        {
            if (this.Cancel != null)
            {
                this.Cancel(this, new EventArgs());
            }
        }
    }
}
