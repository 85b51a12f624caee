/*
 * Backs a tab that edits the ordered list of initial SDO entries for the current slave held in a
 * CANopenConfigInfoModel. The constructor and UpdateView wrap each SDO in an SDOItem inside an
 * observable collection. Every change to that collection, and every change to an item's Data
 * property, replaces the slave's InitSdos with a fresh list in display order. New entries come
 * from a modal AddSDOListView dialog whose Confirm event feeds OnConfirm, which enforces a cap and
 * skips duplicate Index/SubIndex pairs. Delete and move commands act on the selected item, and
 * moves run as remove-then-insert so they pass through the same sync path.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer.Document.ViewModels.CANopen;
using PelreLin.DranoVel.Configuration.NetworkTopology.Designer.Document.Views.CANopen;
using PelreLin.DIAStudio.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DIAStudio.UIFramework;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TabView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    public class InitSDOViewModel : UIViewModelBase, ITabItemViewModel
    {
        #region Field
        private ICommand addSDOListCommand;
        private ICommand deleteSDOCommand;
        private ICommand moveUpSDOCommand;
        private ICommand moveDownSDOCommand;

        /// <summary>
        /// Cap checked only by OnConfirm; the constructor and UpdateView load any number of entries
        /// without checking it.
        /// </summary>
        private readonly int INIT_SDO_COUNT = 20;
        private ObservableCollection<SDOItem> sdoList = new ObservableCollection<SDOItem>();
        #endregion

        #region Constructors
        public InitSDOViewModel(CANopenConfigInfoModel canOpenConfigInfoModel, string edsFileName = "")
        {
            this.CANopenConfigInfoModel = canOpenConfigInfoModel;
            this.DisplayName = UIFrameworkManager.LanguageManager.GetString("NWC_CANopen_INIT_SDO");
            // Runs before the CollectionChanged handler is attached, so these Adds neither rewrite
            // the model nor subscribe the items to the Data-change handler.
            canOpenConfigInfoModel?.CurCANopenSlave?.InitSdos?.ForEach(x =>
            {
                sdoList.Add(new SDOItem
                {
                    SDO = x
                });
            });

            InitSDOItem.CollectionChanged += InitSDOItem_CollectionChanged;
        }

        ~InitSDOViewModel()
        {
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// A new Guid is returned on every read, so the id never matches a previous read.
        /// </summary>
        public object ContentId => Guid.NewGuid();

        /// <summary>
        /// Each read builds a new InitSDOView instance.
        /// </summary>
        public object Content => new InitSDOView();

        public ICommand AddSDOListCommand
        {
            get
            {
                // Created once on first read and then cached; the command can always execute, as
                // can the three below.
                return this.addSDOListCommand ?? (this.addSDOListCommand = DelegateCommandFactory.Create(this.AddSDOListExecute, () => true));
            }
        }

        public ICommand DeleteSDOCommand
        {
            get
            {
                return this.deleteSDOCommand ?? (this.deleteSDOCommand = DelegateCommandFactory.Create(this.DeleteSDOExecute, () => true));
            }
        }
        public ICommand MoveUpSDOCommand
        {
            get
            {
                return this.moveUpSDOCommand ?? (this.moveUpSDOCommand = DelegateCommandFactory.Create(this.MoveUpSDOExecute, () => true));
            }
        }

        public ICommand MoveDownSDOCommand
        {
            get
            {
                return this.moveDownSDOCommand ?? (this.moveDownSDOCommand = DelegateCommandFactory.Create(this.MoveDownSDOExecute, () => true));
            }
        }
        public bool Enable
        {
            get { return GetProperty(() => Enable); }
            set { SetProperty(() => Enable, value); }
        }
        #endregion

        #region PCD Properties

        public CANopenConfigInfoModel CANopenConfigInfoModel { get; set; }
        
        public ObservableCollection<SDOItem> InitSDOItem
        {
            get { return sdoList; }
        }
        public SDOItem SelectedInitSDOItem
        {
            get { return GetProperty(() => SelectedInitSDOItem); }
            set { SetProperty(() => SelectedInitSDOItem, value); }
        }

        public SDOItem FocusedRow
        {
            get { return GetProperty(() => FocusedRow); }
            set { SetProperty(() => FocusedRow, value); }
        }
        #endregion

        #region Private Method

        private void OnConfirm(SDOItem obj)
        {
            {
                // With the cap of 20, a list holding 19 entries accepts one more, and a list
                // holding 20 shows the warning instead.
                if (InitSDOItem.Count < INIT_SDO_COUNT)
                {
                    // An entry whose Index and SubIndex both match an existing row is dropped
                    // without any message.
                    if (InitSDOItem.Where(x => x.Index == obj.Index && x.SubIndex == obj.SubIndex).Any() == false)
                    {
                        // The Add raises CollectionChanged, which subscribes the item and writes
                        // the new list back to the model.
                        InitSDOItem.Add(obj);
                        RaisePropertyChanged("InitSDOItem");
                    }
                }
                else
                {
                    MessageBoxService.Show(UIFrameworkManager.LanguageManager.GetString("NWC_CANOPEN_SDOMAX"), UIFrameworkManager.LanguageManager.GetString("BOP_Warning"), MessageBoxImage.Warning);
                }
            }
        }

        /// <summary>
        /// Copies the wrapped SDOs into a new list in the collection's current order; this is what
        /// the model receives.
        /// </summary>
        public List<SDO> GetSDOList()
        {
            List<SDO> s = new List<SDO>();
            foreach (var item in InitSDOItem)
            {
                s.Add(item.SDO);
            }
            return s;

        }

        /// <summary>
        /// Clear raises a Reset, which the handler does not unsubscribe from. After that, each Add
        /// raises its own event, so the model is rewritten once for the Clear and once per added
        /// SDO.
        /// </summary>
        public void UpdateView(List<SDO> initSdo)
        {
            sdoList.Clear();
            initSdo?.ForEach(x =>
            {
                sdoList.Add(new SDOItem
                {
                    SDO = x
                });
            });
        }

        #endregion

        #region Override
        protected override void OnLanguageChanged()
        {
            this.DisplayName = UIFrameworkManager.LanguageManager.GetString("NWC_CANopen_INIT_SDO");
            base.OnLanguageChanged();
        }

        /// <summary>
        /// Reset and Move actions skip both loops but still reach the write-back at the end.
        /// </summary>
        private void InitSDOItem_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    (item as SDOItem).PropertyChanged += SdoItem_PropertyChanged;
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    (item as SDOItem).PropertyChanged -= SdoItem_PropertyChanged;
                }
            }
            // The whole list is replaced rather than patched, so the model's order always follows
            // the grid's order.
            this.CANopenConfigInfoModel.CurCANopenSlave.InitSdos = GetSDOList();

        }
        private void SdoItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only Data edits are written back; changes to any other item property leave the model
            // untouched.
            if (e.PropertyName == "Data")
            {
                this.CANopenConfigInfoModel.CurCANopenSlave.InitSdos = GetSDOList();
            }
        }
        #endregion

        #region Command

        private void AddSDOListExecute()
        {
            var view = new AddSDOListView();
            var winView = new PopupWindowView();

            winView.Title = "Initial SDO";
            winView.CustomContent = view;
            winView.SizeToContent = SizeToContent.WidthAndHeight;
            winView.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            winView.ShowIcon = false;
            winView.ResizeMode = ResizeMode.NoResize;
            winView.KeyDown += D_KeyDown;
            // ShowDialog below blocks until one of the handlers closes the window.
            var v = new AddSDOListViewModel(1, CANopenConfigInfoModel.CurCANopenSlave.EdsFileName);
            view.DataContext = v;
            // Handlers run in subscription order, so the window closes before OnConfirm adds the
            // item or shows the cap warning.
            v.Confirm += (v1) =>
            {
                winView.Close();
            };
            v.Confirm += OnConfirm;
            // Cancel disposes the dialog's view model; closing by Escape or by Confirm does not.
            v.Cancel += (s, e) =>
            {
                v.Dispose();
                view = null;
                winView.Close();
            };

            winView.ShowDialog();

        }

        /// <summary>
        /// Escape closes the popup directly without raising the dialog's Cancel event.
        /// </summary>
        private void D_KeyDown(object sender, KeyEventArgs e)
        {
            var w = sender as PopupWindowView;
            var v = (w.CustomContent as FrameworkElement)?.DataContext;
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                w.Close();
            }
        }

        private void DeleteSDOExecute()
        {
            if (SelectedInitSDOItem != null)
            {
                int i = InitSDOItem.IndexOf(SelectedInitSDOItem);
                // Raises a Remove, which unsubscribes the item and writes the shortened list to
                // the model.
                InitSDOItem.RemoveAt(i);
                RaisePropertyChanged("InitSDOItem");
            }
        }
        private void MoveUpSDOExecute()
        {
            if (SelectedInitSDOItem != null)
            {
                int i = InitSDOItem.IndexOf(SelectedInitSDOItem);
                // The first row cannot move up. For example, with the selection at index 2, the
                // item is removed and reinserted at index 1, and the selection follows it there.
                if (i != 0)
                {
                    var t = InitSDOItem[i];
                    // The remove and the insert each raise a collection event, so the model is
                    // rewritten twice and the item is unsubscribed and then subscribed again.
                    InitSDOItem.RemoveAt(i);
                    InitSDOItem.Insert(i - 1, t);
                    // Selection and focus are set again to the moved item at its new index.
                    SelectedInitSDOItem = InitSDOItem[i - 1];
                    FocusedRow = InitSDOItem[i - 1];
                    RaisePropertyChanged("InitSDOItem");
                }
            }
        }

        private void MoveDownSDOExecute()
        {
            if (SelectedInitSDOItem != null)
            {
                int i = InitSDOItem.IndexOf(SelectedInitSDOItem);
                // The last row cannot move down; otherwise the item shifts one place toward the
                // end, mirroring MoveUpSDOExecute.
                if (i != InitSDOItem.Count - 1)
                {
                    var t = InitSDOItem[i];
                    InitSDOItem.RemoveAt(i);
                    InitSDOItem.Insert(i + 1, t);
                    SelectedInitSDOItem = InitSDOItem[i + 1];
                    FocusedRow = InitSDOItem[i + 1];
                    RaisePropertyChanged("InitSDOItem");
                }
            }
        }
        #endregion

        protected override void OnDispose()
        {
            base.OnDispose();
            // Detached before the items are disposed, so the teardown does not write back to the
            // model.
            sdoList.CollectionChanged -= InitSDOItem_CollectionChanged;
            // Iterates over a ToList copy and disposes each SDOItem.
            sdoList.ToList().ForEach(sdoitem =>
            {
                sdoitem.Dispose();
                sdoitem = null;
            });
            // After this, InitSDOItem returns null, so the view model must not be used again.
            sdoList = null;
        }
    }
}
