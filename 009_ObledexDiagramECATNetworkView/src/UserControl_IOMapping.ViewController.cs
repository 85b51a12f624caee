/*
 * Backs an I/O mapping tree-list editor with a bindable list of row view models, in one of two
 * modes. The per-device mode builds rows from a single device's mapping collection. The network
 * mode gathers every device node's mappings into one master list. The controller subscribes to the
 * relevant collection-changed events, rebuilds the rows when they fire and then invokes
 * RefreshDataSource so the owner can redraw. Each row wraps one mapping, forwards its Symbol and
 * Comment change notifications, and sends symbol edits through the mapping's validation, restoring
 * the old value on rejection; AutoFillSymbol generates sanitized, length-limited, unique symbols
 * for empty entries.
 */
using DevExpress.Utils.Extensions;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using Obledex.Diagram.ECAT.NetworkView.EditAreaPage;
using SolsaVel;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Interface;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Language;
using Message = SolsaVel.Language.Message;
using SolsaVel.Network.EtherCAT;
using SolsaVel.Network.EtherCAT.IoMapping;
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;


namespace Obledex.Diagram.ECAT.NetworkView
{
    /// <summary>
    /// The constructor picks the mode: the device constructor leaves _network null, and the network
    /// constructor leaves _nodeInfo null. Most methods below branch on which of the two is set.
    /// </summary>
    internal class UserControl_IOMapping_ViewController : CommonEditAreaTreeList_ViewController<UserControl_IOMapping_ViewModel>
    {
        /// <summary>
        /// Device whose mappings are shown in per-device mode; null in network mode.
        /// </summary>
        private readonly NodeInfo_ECAT_DeviceBase _nodeInfo;
        /// <summary>
        /// Flattened mappings of all device nodes in network mode; null in per-device mode.
        /// RebuildMasterList keeps this same instance and refills it in place.
        /// </summary>
        private readonly ObservableCollectionEx<IoMappingInfo> _ioMappingMasterList;
        /// <summary>
        /// Network whose nodes feed the master list; null in per-device mode.
        /// </summary>
        private readonly SolsaVel.Network.EtherCAT.Network _network;
        
        /// <summary>
        /// Rows bound to the tree list. The instance is cleared and refilled rather than replaced,
        /// so the binding stays attached to one list.
        /// </summary>
        private BindingListEx<UserControl_IOMapping_ViewModel> _viewModelList;

        public UserControl_IOMapping_ViewController(NodeInfo_ECAT_DeviceBase nodeInfo)
        {
            _nodeInfo = nodeInfo;
            // Leaving the master list null makes Dispose skip its network unsubscription block.
            _ioMappingMasterList = null;
            _viewModelList = new BindingListEx<UserControl_IOMapping_ViewModel>();
            // The rows are built before subscribing, so the first row set does not pass through
            // CollectionChanged.
            InitializeViewModel();

            if (nodeInfo != null)
            {
                // Any add, remove, replace, move or reset on the device's mappings rebuilds all
                // rows through InitializeViewModel.
                _nodeInfo.IoMapping.IoMappings.CollectionChanged += CollectionChanged;
            }
        }


        public UserControl_IOMapping_ViewController(SolsaVel.Network.EtherCAT.Network network)
        {
            _network = network;
            _nodeInfo = null;
            _viewModelList = new BindingListEx<UserControl_IOMapping_ViewModel>();
            // GetIoMappingMasterList reads _network, so it has to run after the assignment above;
            // it also subscribes to each device's non-empty mapping collection.
            _ioMappingMasterList = GetIoMappingMasterList();
            InitializeViewModelMaster();

            if (network != null)
            {
                // Slave additions and removals rebuild the master list; this handler is shared
                // with the per-device collections subscribed in GetIoMappingMasterList.
                _network.Slaves.CollectionChanged += CollectionChanged;
            }
        }


        #region 繼承自 | ICommonEditAreaPageViewController

        public override BindingListEx<UserControl_IOMapping_ViewModel> ViewModelList => _viewModelList;

        #endregion 繼承自 | ICommonEditAreaPageViewController


        #region 屬性

        /// <summary>
        /// Null in network mode, which makes InitializeViewModel clear the rows and return.
        /// </summary>
        private ObservableCollectionEx<IoMappingInfo> IoMappingList => _nodeInfo?.IoMapping?.IoMappings;

        #endregion 屬性


        #region 公開方法

      

        /// <summary>
        /// Rows of any other type get null colors; otherwise the row view model decides.
        /// </summary>
        public override void GetCellColor(object viewModel, string columnFieldName, out CellForeColor? foreColor, out CellBackColor? backColor)
        {
            UserControl_IOMapping_ViewModel castViewModel = viewModel as UserControl_IOMapping_ViewModel;

            if (castViewModel == null)
            {
                foreColor = null;
                backColor = null;
                return;
            }

            var color = castViewModel.GetCellColor(columnFieldName);
            foreColor = color.Item1;
            backColor = color.Item2;
        }

        /// <summary>
        /// Rows of any other type are not selectable; matching rows allow selection only in Symbol
        /// and Comment.
        /// </summary>
        public override bool IsCellContentSelectable(object viewModel, string columnFieldName)
        {
            UserControl_IOMapping_ViewModel castViewModel = viewModel as UserControl_IOMapping_ViewModel;

            if (castViewModel == null)
            {
                return false;
            }

            return castViewModel.IsCellContentSelectable(columnFieldName);

        }

        public override bool IsCellEditable(object viewModel, string columnFieldName)
        {
            UserControl_IOMapping_ViewModel castViewModel = viewModel as UserControl_IOMapping_ViewModel;

            if (castViewModel == null)
            {
                return false;
            }

            return castViewModel.IsCellEditable(columnFieldName);
        }

        /// <summary>
        /// Detaches what the constructors and list builders attached: the row relays, the
        /// collection-changed subscriptions and each mapping's CheckSymbolLegal handler. It then
        /// drops RefreshDataSource so that no refresh is raised afterwards.
        /// </summary>
        public override void Dispose()
        {
            _viewModelList.ForEach(x => x.Dispose());

            #region 取消註冊 | IoMapping

            if (_nodeInfo != null)
            {
                _nodeInfo.IoMapping.IoMappings.CollectionChanged -= CollectionChanged;
            }

            if (_network != null)
            {
                _network.Slaves.CollectionChanged -= CollectionChanged;
            }

            if (IoMappingList != null)
            {
                foreach (var ioMapping in IoMappingList)
                {
                    // Removes the device delegate that InitializeViewModel hooked onto each
                    // mapping.
                    ioMapping.CheckSymbolLegal -= _nodeInfo.CheckSymbolLegal;
                }
            }


            #endregion 取消註冊 | IoMapping

            #region 取消註冊 | IoMappingList


            // Only network mode has a master list. This walks the network's device nodes and
            // unsubscribes using the same non-empty check that GetIoMappingMasterList used when
            // subscribing.
            if (_ioMappingMasterList != null)
            {
                foreach (var node in _network.Nodes)
                {
                    if (node is NodeInfo_ECAT_DeviceBase slave)
                    {
                        if (slave != null)
                        {
                            if (slave?.IoMapping != null)
                            {
                                if (slave.IoMapping.IoMappings.Any())
                                {
                                    slave.IoMapping.IoMappings.CollectionChanged -= CollectionChanged;
                                }

                                foreach (var ioMapping in slave?.IoMapping?.IoMappings)
                                {
                                    ioMapping.CheckSymbolLegal -= slave.CheckSymbolLegal;
                                }
                            }
                        }
                    }
                }
            }


            #endregion 取消註冊 | IoMappingList

            RefreshDataSource = null;
        }

        #endregion 公開方法


        #region 共有方法
        /// <summary>
        /// Each assignment goes through the row's Symbol setter, so the empty value is passed to
        /// the mapping's SetNewValue. If it is rejected, the error dialog appears and the old
        /// symbol is restored.
        /// </summary>
        public void ClearSymbol()
        {
            foreach (UserControl_IOMapping_ViewModel item in _viewModelList)
            {
                item.Symbol = string.Empty;
            }
        }

        /// <summary>
        /// Fills only empty symbols. Network mode covers editable devices' mappings; per-device
        /// mode covers the single device's rows. Example: the name "Status Word 1" becomes
        /// "_Status_Word_1", and names longer than 40 characters are cut to 35 and receive a
        /// 5-digit counter such as "00000".
        /// </summary>
        public void AutoFillSymbol()
        {
            // Network mode writes to the mappings directly. The uniqueness check below looks at
            // _viewModelList, which in this mode holds rows for every device's mappings.
            if (_network != null && _nodeInfo == null)
            {           
                // One counter is shared by every device and every entry in this call, so suffixes
                // keep rising across the whole fill.
                int index = 0;

                foreach (var node in _network.Nodes)
                {
                    // Only NodeInfo_ECAT_Device nodes are filled here, while the master list is
                    // built from NodeInfo_ECAT_DeviceBase nodes.
                    if (node is NodeInfo_ECAT_Device slave)
                    {
                        if (slave != null)
                        {
                            if (slave?.IoMapping != null)
                            {
                                // Devices whose mapping is not editable are skipped entirely.
                                if (slave.IoMapping.IsEditable)
                                {
                                    foreach (var ioMapping in slave?.IoMapping?.IoMappings)
                                    {
                                        if (string.IsNullOrEmpty(ioMapping.Symbol))
                                        {
                                            string autoSymbol = "_" + ioMapping.Name;
                                            // Every character other than an ASCII letter or digit
                                            // becomes an underscore; for example, "_[In] Value"
                                            // becomes "__In__Value".
                                            autoSymbol = Regex.Replace(autoSymbol, "[^A-Za-z0-9]", "_", RegexOptions.IgnoreCase);

                                            // Each pass shortens underscore runs, so the loop
                                            // repeats until none remain; "__In__Value" ends as
                                            // "_In_Value".
                                            while (autoSymbol.Contains("__"))
                                            {
                                                autoSymbol = autoSymbol.Replace("__", "_");
                                            }

                                            // Strips trailing underscores but keeps at least one
                                            // character, so a name made only of symbols ends as
                                            // "_".
                                            while (autoSymbol.Length > 1 && autoSymbol.Right(1).Equals("_"))
                                            {
                                                autoSymbol = autoSymbol.Substring(0, autoSymbol.Length - 1);
                                            }

                                            // The uncut, sanitized form serves as the stem for
                                            // every numbered retry below.
                                            string baseSymbol = autoSymbol;
                                            int maxLength = 40;
                                            int indexLength = 5;

                                            // Example: a 50-character stem keeps its first 35
                                            // characters plus "00000" when index is 0, giving 40
                                            // characters. Because the counter ends in a digit,
                                            // TrimEnd has nothing to remove here.
                                            if (autoSymbol.Length > maxLength)
                                            {
                                                autoSymbol = autoSymbol.Substring(0, maxLength - indexLength) + index.ToString().PadLeft(indexLength, '0');
                                                index++;
                                                autoSymbol = autoSymbol.TrimEnd('_');
                                            }

                                            // Retries with the next counter value while any row
                                            // already shows this symbol. The stem is cut to at
                                            // most 35 characters, so a colliding "_Speed" becomes,
                                            // for example, "_Speed00003".
                                            while (_viewModelList.Any(x => x.Symbol == autoSymbol))
                                            {
                                                autoSymbol = baseSymbol.Substring(0, Math.Min(baseSymbol.Length, maxLength - indexLength)) + index.ToString().PadLeft(indexLength, '0');
                                                index++;
                                                autoSymbol = autoSymbol.TrimEnd('_');
                                            }

                                            MyResult result;
                                            if (slave.CheckSymbolLegal != null)
                                            {
                                                // The device's own legality check runs last. Each
                                                // rejection builds a new candidate from the stem and
                                                // the next counter value, and that candidate is
                                                // checked again.
                                                result = slave.CheckSymbolLegal(ioMapping.Id, autoSymbol);

                                                while (!result.Result)
                                                {
                                                    autoSymbol = baseSymbol.Substring(0, Math.Min(baseSymbol.Length, maxLength - indexLength)) + index.ToString().PadLeft(indexLength, '0');
                                                    index++;
                                                    autoSymbol = autoSymbol.TrimEnd('_');

                                                    result = slave.CheckSymbolLegal(ioMapping.Id, autoSymbol);
                                                }
                                            }

                                            // Written straight to the mapping rather than through
                                            // a row's Symbol setter, so SetNewValue and its error
                                            // dialog are not involved.
                                            ioMapping.Symbol = autoSymbol;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Per-device mode works on the rows and fills nothing when the device's mapping is
                // not editable.
                if(_nodeInfo.IoMapping.IsEditable==true)
                {
                    // Unlike network mode, this counter restarts at zero on each call and is
                    // shared by all rows of the device.
                    int index = 0;
                    foreach (var item in _viewModelList)
                    {
                        if (string.IsNullOrEmpty(item.Symbol))
                        {
                            string autoSymbol = "_" + item.Name;
                            autoSymbol = Regex.Replace(autoSymbol, "[^A-Za-z0-9]", "_", RegexOptions.IgnoreCase);

                            while (autoSymbol.Contains("__"))
                            {
                                autoSymbol = autoSymbol.Replace("__", "_");
                            }

                            while (autoSymbol.Length > 1 && autoSymbol.Right(1).Equals("_"))
                            {
                                autoSymbol = autoSymbol.Substring(0, autoSymbol.Length - 1);
                            }

                            string baseSymbol = autoSymbol;
                            int maxLength = 40;
                            int indexLength = 5;

                            if (autoSymbol.Length > maxLength)
                            {
                                autoSymbol = autoSymbol.Substring(0, maxLength - indexLength) + index.ToString().PadLeft(indexLength, '0');
                                index++;
                                autoSymbol = autoSymbol.TrimEnd('_');
                            }

                            while (_viewModelList.Any(x => x.Symbol == autoSymbol))
                            {
                                autoSymbol = baseSymbol.Substring(0, Math.Min(baseSymbol.Length, maxLength - indexLength)) + index.ToString().PadLeft(indexLength, '0');
                                index++;
                                autoSymbol = autoSymbol.TrimEnd('_');
                            }

                            if (item.Item is IoMappingInfo ioMapping)
                            {
                                // The legality check runs only when the device is a
                                // NodeInfo_ECAT_Device with a CheckSymbolLegal delegate; otherwise
                                // the row-uniqueness result is used as is.
                                if (_nodeInfo is NodeInfo_ECAT_Device slave)
                                {
                                    if (slave != null && slave.CheckSymbolLegal != null)
                                    {
                                        var result = slave.CheckSymbolLegal(ioMapping.Id, autoSymbol);

                                        while (!result.Result)
                                        {
                                            autoSymbol = baseSymbol.Substring(0, Math.Min(baseSymbol.Length, maxLength - indexLength)) + index.ToString().PadLeft(indexLength, '0');
                                            index++;
                                            autoSymbol = autoSymbol.TrimEnd('_');

                                            result = slave.CheckSymbolLegal(ioMapping.Id, autoSymbol);
                                        }
                                    }
                                }
                            }

                            // Assigned through the row setter, so the mapping's SetNewValue
                            // validates the value again. A rejection shows the error dialog and
                            // restores the previous symbol.
                            item.Symbol = autoSymbol;
                        }
                    }
                }
               
            }
        }
        #endregion 共有方法


        #region 私有方法

        /// <summary>
        /// Flattens every device node's mappings in node order. It subscribes this controller to
        /// each non-empty mapping collection and hooks the device's CheckSymbolLegal onto each
        /// mapping, so callers must undo both before calling again, as RebuildMasterList does.
        /// </summary>
        private ObservableCollectionEx<IoMappingInfo> GetIoMappingMasterList()
        {
            var result = new ObservableCollectionEx<IoMappingInfo>();

            // A null network yields an empty list, so the network constructor still completes with
            // no rows.
            if (_network == null)
            {
                return result;
            }

            #region Master => Slave
            foreach (var node in _network.Nodes)
            {
                if (node is NodeInfo_ECAT_DeviceBase slave)
                {
                    if (slave != null)
                    {
                        if (slave?.IoMapping != null)
                        {
                            // Only non-empty collections are subscribed, and Dispose applies the
                            // same check when unsubscribing.
                            if (slave.IoMapping.IoMappings.Any())
                            {
                                slave.IoMapping.IoMappings.CollectionChanged += CollectionChanged;
                            }

                            foreach (var ioMapping in slave?.IoMapping?.IoMappings)
                            {
                                ioMapping.CheckSymbolLegal += slave.CheckSymbolLegal;
                                result.Add(ioMapping);
                            }
                        }
                    }
                }
            }
            #endregion Master => Slave

            return result;
        }

        /// <summary>
        /// Rebuilds the rows from the device's mappings in per-device mode. List notifications are
        /// muted during the refill and followed by a single ResetBindings, so the bound grid
        /// redraws once instead of once per row.
        /// </summary>
        private void InitializeViewModel()
        {
            // With no device mappings, stale rows are cleared before returning. The network view
            // rebuilds its master list in CollectionChanged instead of calling this method.
            if (IoMappingList == null && _viewModelList.Any())
            {
                _viewModelList.Clear();
            }

            if (IoMappingList == null)
            {
                return;
            }

            try
            {
                #region 顯式停用 | ViewModelList ListChanged 事件

                _viewModelList.RaiseListChangedEvents = false;

                #endregion 顯式停用 | ViewModelList ListChanged 事件

                #region 弄清楚 | 初始化 IoMapping

                _viewModelList?.Clear();

                foreach (var ioMapping in IoMappingList)
                {
                    // Hooks the device's CheckSymbolLegal onto the mapping's CheckSymbolLegal;
                    // Dispose removes it again.
                    ioMapping.CheckSymbolLegal += _nodeInfo.CheckSymbolLegal;

                    // Rows are flat, so -1 is passed as the parent ID.
                    var viewModel = new UserControl_IOMapping_ViewModel(ioMapping, -1);
                    _viewModelList.Add(viewModel);
                }


                #endregion 弄清楚 | 初始化 IoMapping
            }
            finally
            {
                #region 顯式啟用 | ViewModelList ListChanged 事件

                // Placed in finally so that notifications come back on even if building a row
                // throws.
                _viewModelList.RaiseListChangedEvents = true;
                _viewModelList.ResetBindings();

                #endregion 顯式啟用 | ViewModelList ListChanged 事件
            }


        }

        /// <summary>
        /// Replaces the rows with one per master-list entry. A missing or empty master list returns
        /// without touching the existing rows, which is why RebuildMasterList clears them itself in
        /// that case.
        /// </summary>
        private void InitializeViewModelMaster()
        {
            if (_ioMappingMasterList == null || !_ioMappingMasterList.Any())
            {
                return;
            }


            try
            {
                #region 顯式停用 | ViewModelList ListChanged 事件

                _viewModelList.RaiseListChangedEvents = false;

                #endregion 顯式停用 | ViewModelList ListChanged 事件

                #region 初始化 | Network => Master => Slave, IoMapping

                _viewModelList?.Clear();
                foreach (var ioMapping in _ioMappingMasterList)
                {
                    var viewModel = new UserControl_IOMapping_ViewModel(ioMapping, -1);
                    _viewModelList.Add(viewModel);
                }
                #endregion
            }
            finally
            {
                #region 顯式啟用 | ViewModelList ListChanged 事件
                // Unlike InitializeViewModel, this does not call ResetBindings; RebuildMasterList
                // calls it after this method returns.
                _viewModelList.RaiseListChangedEvents = true;

                #endregion 顯式啟用 | ViewModelList ListChanged 事件
            }
        }


        /// <summary>
        /// Rebuilds network mode from scratch. It detaches from every device's collection and
        /// mappings, refills the master list in place from GetIoMappingMasterList (which reattaches
        /// them) and then rebuilds the rows.
        /// </summary>
        private void RebuildMasterList()
        {
            foreach (var node in _network.Nodes)
            {
                if (node is NodeInfo_ECAT_DeviceBase slave && slave.IoMapping != null)
                {
                    // Unsubscribing first keeps GetIoMappingMasterList from adding this handler a
                    // second time to the same collection.
                    slave.IoMapping.IoMappings.CollectionChanged -= CollectionChanged;
                    foreach (var ioMapping in slave.IoMapping.IoMappings)
                    {
                        ioMapping.CheckSymbolLegal -= slave.CheckSymbolLegal;
                    }
                }
            }

            // The list is cleared and refilled rather than replaced, because the field is
            // readonly.
            _ioMappingMasterList.Clear();
            foreach (var ioMapping in GetIoMappingMasterList())
            {
                _ioMappingMasterList.Add(ioMapping);
            }

            if (_ioMappingMasterList.Any())
            {
                InitializeViewModelMaster();
            }
            else
            {
                _viewModelList.Clear();
            }
            // A single reset follows either path, because InitializeViewModelMaster turns
            // notifications back on without resetting.
            _viewModelList.ResetBindings();
        }

        #endregion 私有方法

        #region Eventhandler
        /// <summary>
        /// Shared by the device mapping collections and the network's slave collection. Every
        /// action type triggers a full rebuild for the current mode, then RefreshDataSource lets
        /// the owner refresh.
        /// </summary>
        private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                    case NotifyCollectionChangedAction.Reset:
                    case NotifyCollectionChangedAction.Add:
                    case NotifyCollectionChangedAction.Remove:
                    case NotifyCollectionChangedAction.Replace:
                    case NotifyCollectionChangedAction.Move:
                    // Network mode is recognised by a null device together with a set network.
                    if (_nodeInfo == null && _network != null)
                    {
                        RebuildMasterList();
                    }
                    else
                    {
                        InitializeViewModel();
                    }
                    RefreshDataSource?.Invoke();
                    break;
            }
        }
        #endregion
    }

    /// <summary>
    /// Row view model over one mapping. Read-only columns come from the mapping and fall back to
    /// empty strings when it is null, while Symbol and Comment are editable and their change
    /// notifications are forwarded from the mapping.
    /// </summary>
    public class UserControl_IOMapping_ViewModel : PropertyObservable, IDisposable
    {
        /// <summary>
        /// Shared by all instances, so row IDs keep rising over the process lifetime and are not
        /// reused when rows are rebuilt.
        /// </summary>
        protected static int _autoId = 1;
       

        public UserControl_IOMapping_ViewModel(IIoMappingInfo data, int parentID)
        {
            // The data object is cast to PropertyObservable for the relay subscription, which
            // Dispose removes again.
            Item = data;
            (Item as PropertyObservable).PropertyChanged += ViewModel_PropertyChanged;
            ID = _autoId++;  
            ParentID = parentID;
        }

        [Display(AutoGenerateField = false)]
        public IIoMappingInfo Item { get; private set; }

        [Display(AutoGenerateField = false)]
        public int ID { get; protected set; }

        [Display(AutoGenerateField = false)]
        public int ParentID { get; protected set; }
        #region 繼承的、首要的屬性

        [Display(Name = nameof(Name))]
        public string Name
        {
            get
            {
                if (Item != null)
                {
                    return Item.Name;
                }
                return string.Empty;
            }
        }

        [Display(Name = nameof(DataType))]
        public string DataType
        {
            get
            {
                if (Item != null)
                {
                    return Item.DataType;
                }
                return string.Empty;
            }
        }

        [Display(Name = nameof(Offset))]
        public string Offset
        {
            get
            {
                if (Item != null)
                {
                    return Item.Offset;
                }
                return string.Empty;
            }
        }

        /// <summary>
        /// Shown under the display name Size; for example, BitLen 1 gives "1 bit" and BitLen 16
        /// gives "16 bits".
        /// </summary>
        [Display(Name = nameof(Size))]
        public string BitLenText
        {
            get
            {
                if (Item != null)
                {
                    return Item.BitLen + " " + (Item.BitLen > 1 ? "bits" : "bit");
                }
                return string.Empty;
            }
        }

        [Display(Name = nameof(Symbol))]
        public string Symbol
        {
            get
            {
                if (Item != null)
                {
                    return Item.Symbol;
                }
                return string.Empty;
            }
            // Validation happens in the mapping's SetNewValue. On failure, an error dialog is
            // shown and the previous symbol is written back directly, and PropertyChanged is
            // raised in either case so the cell shows the kept value.
            set
            {
                var oldValue = Item.Symbol;
                var result = Item.SetNewValue(value);

                if (result.Result == false)
                {
                    MyRestrictMessageBox.ShowDialog(
                        Message.ErrorSymbol,
                        Common.Error,
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Error,
                        MessageBoxDefaultButton.Button1);

                    Item.Symbol = oldValue;
                }

                OnPropertyChanged("Symbol");
            }
        }

        [Display(Name = nameof(Comment))]
        public string Comment
        {
            get
            {
                if (Item != null)
                {
                    return Item.Comment;
                }
                return string.Empty;
            }
            set
            {
                // Assigned without validation; the editor from CustomNodeCellEdit limits the text
                // to 1000 characters.
                Item.Comment = value;
                OnPropertyChanged("Comment");
            }
        }




        /// <summary>
        /// Every row is visible unless a derived class overrides this.
        /// </summary>
        [Display(AutoGenerateField = false)]
        public virtual bool Visible => true;

        public bool IsSymbolEditable => Item.IsSymbolEditable;

        #endregion 繼承的、首要的屬性



        #region 公開方法
        public (CellForeColor, CellBackColor) GetCellColor(string columnFieldName)
        {
            var foreColor = CellForeColor.Normal;
            var backColor = CellBackColor.LeafEnabled;

            // Symbol cells that hold a value use the edited color; all cells share the same
            // background.
            if (columnFieldName == nameof(Symbol) && Symbol != string.Empty)
            {
                foreColor = CellForeColor.Edited;
            }

            return (foreColor, backColor);
        }

        /// <summary>
        /// Handler for the tree list's custom cell editor event. Symbol gets a text editor that is
        /// focusable and writable only when the mapping allows symbol edits, Comment always gets a
        /// writable editor capped at 1000 characters, and every other column gets a read-only,
        /// unfocusable one.
        /// </summary>
        public void CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            TreeList tree = sender as TreeList;

            if (tree == null)
                return;

            UserControl_IOMapping_ViewModel dataRecord = tree.GetDataRecordByNode(e.Node) as UserControl_IOMapping_ViewModel;

            if (dataRecord == null)
                return;

            string fieldName = e.Column.FieldName;

            if (fieldName == nameof(Symbol))
            {
                RepositoryItemTextEdit repositoryItemTextEdit = new RepositoryItemTextEdit
                {
                    AllowFocused = dataRecord.IsSymbolEditable,
                    ReadOnly = !dataRecord.IsSymbolEditable,
                };

                repositoryItemTextEdit.Validating += TextItem_Validating_Symbol;

                e.RepositoryItem = repositoryItemTextEdit;
            }
            else if (fieldName == nameof(Comment))
            {
                RepositoryItemTextEdit repositoryItemTextEdit = new RepositoryItemTextEdit
                {
                    AllowFocused = true,
                    ReadOnly = false,
                    MaxLength = 1000
                };

                e.RepositoryItem = repositoryItemTextEdit;
            }
          
            else
            {
                RepositoryItemTextEdit repositoryItemTextEdit = new RepositoryItemTextEdit
                {
                    AllowFocused = false,
                    ReadOnly = true,
                };
                e.RepositoryItem = repositoryItemTextEdit;
            }

        }

        public void Dispose()
        {
            (Item as PropertyObservable).PropertyChanged -= ViewModel_PropertyChanged;
        }

        public virtual bool IsCellContentSelectable(string columnFieldName)
        {
            switch (columnFieldName)
            {
                case nameof(Symbol): return true;
                case nameof(Comment): return true;
            }

            return false;
        }

        /// <summary>
        /// Symbol is reported editable regardless of IsSymbolEditable; the per-row restriction
        /// comes from the editor chosen in CustomNodeCellEdit.
        /// </summary>
        public virtual bool IsCellEditable(string columnFieldName)
        {
            switch (columnFieldName)
            {
                case nameof(Symbol): return true;
                case nameof(Comment): return true;             
            }

            return false;
        }
        #endregion 公開方法


        #region 私有方法

      

        /// <summary>
        /// Re-raises the mapping's Symbol and Comment changes under the row's own property names so
        /// that bound cells update; other property names are ignored.
        /// </summary>
        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(Symbol): OnPropertyChanged(nameof(Symbol)); break;
                case nameof(Comment): OnPropertyChanged(nameof(Comment)); break;
            }
        }

        #endregion 私有方法



        #region 自行分割的文字元件


                private void TextItem_Validating_Symbol(object sender, CancelEventArgs e)
                {
                }
               
                #endregion 自行分割的文字元件
    }
}
