/*
 * Presents a CertificationManagement's trust and optional lists to the view as separate
 * collections that follow the model. The constructor copies the current entries and subscribes to
 * the model lists' CollectionChanged events. Each event is sent to the UI thread and replayed onto
 * the matching local list. The move commands change only the model lists, so their effect reaches
 * the view through those events. Dispose must be called to drop the subscriptions.
 */
using PelreLin.DranoVel.DevExpressExtension.Grid;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace PelreLin.DranoVel.Plc.Function.IndustrialInternetOfThings.Certification
{
    public class CertificationViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Backing fields for the command properties, each created on the first read of its getter
        /// unless a setter has already assigned one.
        /// </summary>
        private ICommand moveRightCommand;
        private ICommand moveLeftCommand;
        private ICommand clearAllCommand;
        private ICommand uploadCommand;
        private ICommand downloadCommand;

        /// <summary>
        /// Shared with the caller, not copied, so the move commands change the caller's lists
        /// directly.
        /// </summary>
        private CertificationManagement _serverCertification;

        public ObservableCollection<CertificateItem> TrustList { get; }
        public ObservableCollection<CertificateItem> OptionalList { get; }

        /// <summary>
        /// Not filled by this class; the move commands act on whatever the view puts in these.
        /// </summary>
        public ObservableCollection<CertificateItem> SelectedTrustItems { get; }
        public ObservableCollection<CertificateItem> SelectedOptionalItems { get; }

        public ICommand MoveRightCommand
        {
            get { return moveRightCommand ?? (moveRightCommand = DelegateCommandFactory.Create(OnMoveRight)); }
            set { moveRightCommand = value; }
        }

        private void OnMoveRight()
        {
            if (SelectedTrustItems != null)
            {
                // Iterates a snapshot so the loop is not disturbed if the selection changes while
                // items move; each item is added to the optional list before it is removed from
                // the trust list, so selecting A and B appends A, then B.
                foreach (var item in SelectedTrustItems.ToList())
                {
                    _serverCertification.OptionalList.Add(item);
                    _serverCertification.TrustList.Remove(item);
                }
            }
        }

        public ICommand MoveLeftCommand
        {
            get { return moveLeftCommand ?? (moveLeftCommand = DelegateCommandFactory.Create(OnMoveLeft)); }
            set { moveLeftCommand = value; }
        }

        private void OnMoveLeft()
        {
            if (SelectedOptionalItems != null)
            {
                // Mirror of OnMoveRight: take a snapshot of the selection, add each item to the
                // model's trust list, then remove it from the model's optional list.
                foreach (var item in SelectedOptionalItems.ToList())
                {
                    _serverCertification.TrustList.Add(item);
                    _serverCertification.OptionalList.Remove(item);
                }
            }
        }

        public ICommand ClearAllCommand
        {
            get { return clearAllCommand ?? (clearAllCommand = DelegateCommandFactory.Create(OnClearAll)); }
            set { clearAllCommand = value; }
        }

        private void OnClearAll()
        {
        }

        public ICommand UploadCommand
        {
            get { return uploadCommand ?? (uploadCommand = DelegateCommandFactory.Create(OnUpload)); }
            set { uploadCommand = value; }
        }

        private void OnUpload()
        {
        }

        public ICommand DownloadCommand
        {
            get { return downloadCommand ?? (downloadCommand = DelegateCommandFactory.Create(OnDownload)); }
            set { downloadCommand = value; }
        }

        private void OnDownload()
        {
        }

        public CertificationViewModel(CertificationManagement serverCertification)
        {
            _serverCertification = serverCertification;

            TrustList = new ObservableCollection<CertificateItem>();
            OptionalList = new ObservableCollection<CertificateItem>();
            SelectedOptionalItems = new ObservableCollection<CertificateItem>();
            SelectedTrustItems = new ObservableCollection<CertificateItem>();

            // Runs after all four collections exist, since it fills TrustList and OptionalList.
            InitialViewModel();
        }

        public void Dispose()
        {
            // Unsubscribing releases this view model from the model's collections; the model's
            // lists are left as they are, and only the local copies and selections are cleared.
            _serverCertification.TrustList.CollectionChanged -= TrustList_CollectionChanged;
            _serverCertification.OptionalList.CollectionChanged -= OptionalList_CollectionChanged;

            TrustList.Clear();
            OptionalList.Clear();
            SelectedOptionalItems.Clear();
            SelectedTrustItems.Clear();
        }

        private void InitialViewModel()
        {
            // Copies the same item references rather than new objects, so property changes on an
            // item show in both the model and the view lists.
            foreach (CertificateItem item in _serverCertification.TrustList)
            {
                TrustList.Add(item);
            }
            _serverCertification.TrustList.CollectionChanged += TrustList_CollectionChanged;

            foreach (CertificateItem item in _serverCertification.OptionalList)
            {
                OptionalList.Add(item);
            }
            _serverCertification.OptionalList.CollectionChanged += OptionalList_CollectionChanged;
        }

        private void TrustList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Invoke runs the update synchronously on the UI thread, so a change made on a worker
            // thread waits until the bound collection is updated; it needs Application.Current to
            // be set.
            Application.Current.Dispatcher.Invoke(() =>
            {
                ObservableCollectionChanged(TrustList, e);
            });
        }

        private void OptionalList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                ObservableCollectionChanged(OptionalList, e);
            });
        }

        /// <summary>
        /// Replays a model change onto a local list. Added items go to the end whatever
        /// NewStartingIndex says, removals match by Id, and Reset clears the list; Move and Replace
        /// have no case, so such changes are not reflected locally.
        /// </summary>
        private void ObservableCollectionChanged(ObservableCollection<CertificateItem> certificateItems, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // no need to check the dulplicate id
                    foreach (CertificateItem item in e.NewItems)
                    {
                        certificateItems.Add(item);
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (CertificateItem item in e.OldItems)
                    {
                        // ensure to remove data regardless the data is in different objects
                        CertificateItem certificateItem = certificateItems.FirstOrDefault(x => x.Id == item.Id);
                        if (certificateItem != null)
                        {
                            certificateItems.Remove(certificateItem);
                        }
                    }
                    break;

                case NotifyCollectionChangedAction.Reset:
                    certificateItems.Clear();
                    break;
            }
        }
    }
}
