/*
 * Edits one node's connection setting on the right-hand panel: driver name, station address
 * (0–255), and target IP address and port chosen from a lookup or a tree of rows. The constructor
 * fills the driver and station lists, starts a FileSystemWatcher on the driver info file, and adds
 * the connectivity options. Redraw reads the node's CommgrConnectorSource through
 * InvokeGetConnectorSetting(NodeId), binds it to the editors, and builds the tree from a
 * ViewControllerIpList. Clicks, key-ups, searches and lookup changes all write the chosen address
 * into TargetIpAddressInfo.DisplayName. Destroy must run when the panel is dropped, and
 * Dispose(true) calls it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using SolsaVel.Common.Communication;
using SolsaVel.Common.Communication.ConnectorSource;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;

namespace Obledex.Diagram.Shared.Forms.CommunicationSetting.COMMGR
{
    internal sealed partial class UserControl_COMMGR : UserControlRightSide
    {
        #region 初始化與權限

        /// <summary>
        /// Created with the control but configured only by MonitorCommgrFile; if the driver info
        /// path is empty it is never pointed at a file and raises no events.
        /// </summary>
        private FileSystemWatcher _watcher = new FileSystemWatcher();
        /// <summary>
        /// Keeps the exact delegate that was subscribed, so Destroy can unsubscribe that same
        /// instance.
        /// </summary>
        private FileSystemEventHandler _fileSystemEventHandler;


        /// <summary>
        /// InitializeComponent has to run first because every later step touches designer-created
        /// controls; no node is bound until NodeId is set and Redraw is called.
        /// </summary>
        public UserControl_COMMGR(IList<Form_CommunicationSetting.ConnectivityOption> connectivityOptionList)
        {
            InitializeComponent();

            //設定監聽驅動資訊檔,
            //當檔案異動時, 重新刷新 UI
            MonitorCommgrFile();

            InitializeView();

            //放入ConnectivityOption列表
            PutConnectivityOption(connectivityOptionList);
        }


        /// <summary>
        /// Tells the base type that this panel is the COMMGR connectivity option.
        /// </summary>
        internal override Form_CommunicationSetting.ConnectivityOption WhoAmI
        {
            get { return Form_CommunicationSetting.ConnectivityOption.COMMGR; }
        }


        /// <summary>
        /// Hands the designer's connectivity-option lookup to the base type; it still returns the
        /// control after RemoveConnectivityOptionUi has taken it out of the layout.
        /// </summary>
        protected override LookUpEdit LookUpEditConnectivityOption
        {
            get { return this.lookUpEditConnectivityOption; }
        }
        #endregion 初始化與權限




        //======================================================================
        //右側即時更新.
        //在重畫UI之前先解除所有資料來源的綁定.

        /// <summary>
        ///     將ConnectivityOption UI畫面初始至Driver畫面
        ///     並依指定的NodeId顯示設定內容
        /// </summary>
        public override void Redraw()
        {
            // An empty Guid means no node is selected; the method returns before
            // ClearDataBindings, so any earlier bindings stay live.
            if (NodeId == default(Guid))
                return;

            // The driver handler is detached first because the Text binding below changes the
            // selection, and the handler would otherwise call Redraw again from inside Redraw;
            // finally re-attaches it on every exit, including the early returns and exceptions
            // swallowed by the empty catch.
            try
            {
                //驅動選項選擇連線 觸發重畫UI
                this.comboBoxDriver.SelectedIndexChanged -= ComboBoxDriver_SelectedIndexChanged;

                //解除所有UI的綁定資料來源
                ClearDataBindings();

                // If the setting's DataSource is not a CommgrConnectorSource, the editors are left
                // unbound after the clear above, and only the tree focus is updated.
                CommgrConnectorSource targetInfo = 
                    this.InvokeGetConnectorSetting(NodeId).DataSource as CommgrConnectorSource;
                if (targetInfo == null)
                {
                    FocusedNode();
                    return;
                }
                // OnPropertyChanged pushes each Text change into DriverName and SlaveID
                // immediately, instead of waiting for the editor to be validated.
                this.comboBoxDriver.DataBindings.Add("Text", targetInfo, "DriverName",
                    false, DataSourceUpdateMode.OnPropertyChanged);
                this.comboBoxStationAddress.DataBindings.Add("Text", targetInfo, "SlaveID",
                    false, DataSourceUpdateMode.OnPropertyChanged);

                // GetIpList fills this list for the node's DriverId and returns false when it
                // cannot.
                List<IpAddressInfo> ipAddressInfoList = new List<IpAddressInfo>();
                // If the IP list cannot be loaded, the driver and station bindings stay in place
                // and _viewControllerIpList is cleared, but the lookup source and the tree keep their
                // values from the previous node.
                if (!CommgrSetInfo.GetIpList(targetInfo.DriverId, ipAddressInfoList, true))
                {
                    // Clearing this makes every handler below return early until a later Redraw
                    // succeeds.
                    _viewControllerIpList = null;
                    return;
                }

                //base on ipAddressInfoList init grid view model
                _viewControllerIpList = new ViewControllerIpList(targetInfo, ipAddressInfoList);

                // The lookup's items are DisplayName strings, so its EditValue is a string, which
                // is bound two-way to TargetIpAddressInfo.DisplayName.
                this.lookUpEdit_IpAddress.Properties.DataSource = 
                    ipAddressInfoList.Select(x => x.DisplayName);
                this.lookUpEdit_IpAddress.DataBindings.Add(
                    nameof(lookUpEdit_IpAddress.EditValue),
                    targetInfo.TargetIpAddressInfo, 
                    nameof(targetInfo.TargetIpAddressInfo.DisplayName), 
                    false, DataSourceUpdateMode.OnPropertyChanged);
                // The lookup and the tree are enabled or disabled together, both following
                // IsShowIpAddress.
                this.lookUpEdit_IpAddress.DataBindings.Add(
                    nameof(lookUpEdit_IpAddress.Enabled),
                    targetInfo, 
                    nameof(targetInfo.IsShowIpAddress), 
                    false, DataSourceUpdateMode.OnPropertyChanged);

                // BeginUpdate and EndUpdate batch the data-source swap into one repaint.
                treeList1.BeginUpdate();
                treeList1.DataSource = _viewControllerIpList.VM_ModelList;

                this.treeList1.DataBindings.Add(
                    nameof(treeList1.Enabled),
                    targetInfo, 
                    nameof(targetInfo.IsShowIpAddress), 
                    false, DataSourceUpdateMode.OnPropertyChanged);
                this.treeList1.EndUpdate();

                // ForceInitialize creates the nodes now, so the FocusedNode call that follows has
                // rows to search.
                this.treeList1.ForceInitialize();

                FocusedNode();
            }
            catch (Exception)
            {
            }
            finally
            {
                //驅動選項選擇連線 觸發重畫UI
                this.comboBoxDriver.SelectedIndexChanged += ComboBoxDriver_SelectedIndexChanged;
            }
        }


        /// <summary>
        ///     右側即時更新.
        ///     Redraw前先解除綁定資料來源, 以免資料源異動後造成Redraw內容異動
        ///     與之前設置的內容
        /// </summary>
        public override void ClearDataBindings()
        {
            // Only the four binding collections are cleared; the lookup's item source and the
            // tree's DataSource are left as they are.
            this.comboBoxDriver.DataBindings.Clear();
            this.comboBoxStationAddress.DataBindings.Clear();
            this.lookUpEdit_IpAddress.DataBindings.Clear();
            this.treeList1.DataBindings.Clear();
        }

        public override void RemoveConnectivityOptionUi()
        {
            // Hides the layout item, removes it from its group, and takes the editor out of
            // layoutControl1.
            this.layoutControlItemConnectivityOption.Visibility =
                LayoutVisibility.Never;
            this.layoutControlItemConnectivityOption.Parent.Remove(this.layoutControlItemConnectivityOption);
            this.layoutControl1.Controls.Remove(this.lookUpEditConnectivityOption);
        }




        internal override Guid NodeId { get; set; }

        /// <summary>
        /// Null until a Redraw gets an IP list; every user-action handler checks it before touching
        /// CommgrSetting.
        /// </summary>
        ViewControllerIpList _viewControllerIpList;

        
        /// <summary>
        ///     當UI區塊不再被使用時, 例如用關閉Form或更換UI畫面, 此function需被執行
        ///     來移除有註冊的event,透過設計器產生和有自行新增的event都需要被移除
        /// </summary>
        public override void Destroy()
        {
            // Turns off events and unsubscribes, but does not dispose the watcher. Calling it a
            // second time, as Dispose does after an explicit Destroy, only removes a handler that
            // is no longer there.
            if (_watcher != null)
            {
                _watcher.EnableRaisingEvents = false;
                _watcher.Changed -= _fileSystemEventHandler;
            }
            ClearDataBindings();
        }

        private void InitializeView()
        {
            // Hides the lookup popup's footer.
            this.lookUpEdit_IpAddress.Properties.ShowFooter = false;
            InitializeComboBoxDriver();
            InitializeComboBoxStationAddress();
        }

        private void InitializeComboBoxStationAddress()
        {
            // Clearing first lets RefreshUi refill the list without duplicates; the items are the
            // ints 0 to 255, which is 256 entries.
            this.comboBoxStationAddress.Properties.Items.Clear();
            for (int i = 0; i < 256; i++)
            {
                this.comboBoxStationAddress.Properties.Items.Add(i);
            }
        }

        private void InitializeComboBoxDriver()
        {
            this.comboBoxDriver.Properties.Items.Clear();

            List<string> list = new List<string>();
            // The list is filled through the ref parameter and then sorted with the default string
            // comparer before being added.
            CommgrSetInfo.GetDriverNameList(ref list);
            list = list.OrderBy(x => x).ToList();
            foreach (string driver in list)
            {
                this.comboBoxDriver.Properties.Items.Add(driver);
            }
        }

        /// <summary>
        /// False until the first SelectedIndexChanged that gets past the checks in the handler; it
        /// is never reset, so every later change triggers Redraw.
        /// </summary>
        private bool hasFiredComboBoxDriver_SelectedIndexChanged = false;

        //切換驅動時,會觸發 control 的 Redraw, 需要在 Redraw 期間移除
        private void ComboBoxDriver_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Example: the first pick "A" sets DriverName to "A" and skips Redraw; switching to
            // "B" sets DriverName to "B", and Redraw then reloads the IP list using
            // targetInfo.DriverId.
            ComboBoxEdit cbe = sender as ComboBoxEdit;
            if (string.IsNullOrWhiteSpace(cbe.Text))
                return;

            if (this._viewControllerIpList == null)
                return;

            //切換驅動
            string selectedDriverType = cbe.Text;
            if (this._viewControllerIpList.CommgrSetting.DriverName != selectedDriverType)
                this._viewControllerIpList.CommgrSetting.DriverName = selectedDriverType;

            // 當使用者初次選擇驅動時，下拉選單的 SelectedIndexChanged 事件就會被觸發，此時不需要更新 UI ；
            // 當使用者再次更換驅動名稱時，下拉選單的SelectedIndexChanged 事件被觸發時，此時則需要更新 UI
            if (this.hasFiredComboBoxDriver_SelectedIndexChanged)
            {
                //沒有除非是初次使用者選擇驅動時不需要重畫 UI, 
                //之後大部份時間是使用者只是選擇其它 IP 位置，並不是挑選不同驅動
                //DO NOT remove redraw, because GRID need to be reinitiated,
                Redraw();
            }

            this.hasFiredComboBoxDriver_SelectedIndexChanged = true;
        }

        #region userActions

        private void TreeList1_NodeCellStyle(object sender, 
            DevExpress.XtraTreeList.GetCustomNodeCellStyleEventArgs e)
        {
            // Only the focused row gets the skin's selected back colour.
            if (e.Node.Focused)
                e.Appearance.BackColor = AutoColorDefine.FromSkin.SELECTED;
        }


        

        /// <summary>
        /// The IP lookup's change handler writes the chosen display string into
        /// TargetIpAddressInfo.DisplayName, then focuses the tree row whose IpAddress and Port
        /// equal those of the same TargetIpAddressInfo.
        /// </summary>
        private void LookUpEdit_IpAddress_EditValueChanged(object sender, EventArgs e)
        {
            if (sender == null)
                return;

            LookUpEdit lookUpEdit = sender as LookUpEdit;
            if (string.IsNullOrWhiteSpace(lookUpEdit.EditValue?.ToString()))
                return;

            if (this._viewControllerIpList == null)
                return;

            this._viewControllerIpList.CommgrSetting.TargetIpAddressInfo.DisplayName =
                lookUpEdit.EditValue.ToString();


            FocusedNode();
        }

        private void FocusedNode()
        {
            // With no lookup value there is nothing to match, so the focus is left unchanged.
            if (this.lookUpEdit_IpAddress.EditValue == null)
                return;

            // Searches only the top-level Nodes collection for the first row whose IpAddress and
            // Port both match; when nothing matches, the current focus stays.
            TreeListNode treeListNode = this.treeList1.Nodes.FirstOrDefault(x =>
                (this.treeList1.GetDataRecordByNode(x) as VM_TreeListIpRow).IpAddress == _viewControllerIpList.CommgrSetting.TargetIpAddressInfo.IpAddress && (this.treeList1.GetDataRecordByNode(x) as VM_TreeListIpRow).Port == _viewControllerIpList.CommgrSetting.TargetIpAddressInfo.Port
            );

            if (treeListNode != null)
                this.treeList1.FocusedNode = treeListNode;
        }

        #endregion //userActions

        #region Monitor 驅動資訊檔 若有更動時,進行畫面重繪

        private void MonitorCommgrFile()
        {
            // An empty path leaves the watcher off, so the lists refresh only when the control is
            // rebuilt.
            string commgrFilePath = CommgrSetInfo.GetDriverInfoPath();
            if (commgrFilePath == string.Empty)
                return;

            _watcher.Path = Path.GetDirectoryName(commgrFilePath);
            // The filter is the bare file name, so other files in the same directory are ignored.
            _watcher.NotifyFilter = NotifyFilters.LastWrite | NotifyFilters.LastAccess;
            _watcher.Filter = Path.GetFileName(commgrFilePath);

            _fileSystemEventHandler = OnCommgrFileChanged;
            _watcher.Changed += _fileSystemEventHandler;

            _watcher.EnableRaisingEvents = true;
        }

        /// <summary>
        /// 驅動資訊檔被異動時,畫面刷新
        /// </summary>
        /// <param name="source"></param>
        /// <param name="e"></param>
        private void OnCommgrFileChanged(object source, FileSystemEventArgs e)
        {
            // One save can raise several Changed events, and each one queues its own RefreshUi.
            if (e.ChangeType == WatcherChangeTypes.Changed)
            {
                MethodInvoker invoker = new MethodInvoker(this.RefreshUi);
                // FileSystemWatcher raises Changed on a thread-pool thread, so the refresh is
                // marshalled to the UI thread with BeginInvoke; BeginInvoke needs the control's
                // window handle to exist; without a live handle the refresh is skipped.
                try
                {
                    BeginInvoke(invoker);
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        /// <summary>
        /// Reloads both item lists from the driver info file, then redraws so that the bindings set
        /// the selections again for the current node.
        /// </summary>
        private void RefreshUi()
        {
            // Get latest driver name list
            InitializeComboBoxDriver();

            // Get latest combox station address
            InitializeComboBoxStationAddress();

            if (NodeId == default(Guid))
                return;
            Redraw();
        }

        #endregion //Monitor 驅動資訊檔


        /// <summary>
        /// Copies the focused row's address into the target only when IpAddress or Port differs,
        /// building the text through IpAddressInfo(ip, port).DisplayName. The arguments are never
        /// read, which is why SearchControl_TextChanged can pass null.
        /// </summary>
        private void TreeList1_KeyUp(object sender, KeyEventArgs e)
        {
            if (this.treeList1.FocusedNode == null)
                return;

            VM_TreeListIpRow dataRecord = this.treeList1.GetDataRecordByNode(this.treeList1.FocusedNode) as VM_TreeListIpRow;
            if (dataRecord == null)
                return;
            if (this._viewControllerIpList == null)
                return;

            if (this._viewControllerIpList.CommgrSetting.TargetIpAddressInfo.IpAddress != dataRecord.IpAddress 
                || this._viewControllerIpList.CommgrSetting.TargetIpAddressInfo.Port != dataRecord.Port)
                this._viewControllerIpList.CommgrSetting.TargetIpAddressInfo.DisplayName =
                    new IpAddressInfo(dataRecord.IpAddress, dataRecord.Port).DisplayName;
        }

        private void SearchControl_TextChanged(object sender, EventArgs e)
        {
            // Filtering moves the focus to the first visible top-level row and then writes that
            // row as the target; if no row is visible, the focus becomes null and KeyUp returns
            // early.
            this.treeList1.ApplyFindFilter(this.searchControl.Text);

            this.treeList1.FocusedNode = this.treeList1.Nodes.FirstOrDefault(x => x.Visible);
            TreeList1_KeyUp(null, null);
        }

        /// <summary>
        /// Does the same write-back as TreeList1_KeyUp, for mouse clicks.
        /// </summary>
        private void TreeList1_MouseClick(object sender, MouseEventArgs e)
        {

            if (this.treeList1.FocusedNode == null)
                return;

            VM_TreeListIpRow dataRecord = this.treeList1.GetDataRecordByNode(this.treeList1.FocusedNode) as VM_TreeListIpRow;
            if (dataRecord == null)
                return;

            if (this._viewControllerIpList == null)
                return;

            if (this._viewControllerIpList.CommgrSetting.TargetIpAddressInfo.IpAddress != dataRecord.IpAddress
                || this._viewControllerIpList.CommgrSetting.TargetIpAddressInfo.Port != dataRecord.Port)
                this._viewControllerIpList.CommgrSetting.TargetIpAddressInfo.DisplayName =
                    new IpAddressInfo(dataRecord.IpAddress, dataRecord.Port).DisplayName;
        }



        private void TreeList1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Only a double-click on a cell calls RaiseNotify_OnRequireClose; double-clicks on
            // headers or empty space do nothing.
            if (this.treeList1.CalcHitInfo(e.Location).HitInfoType == HitInfoType.Cell)
                RaiseNotify_OnRequireClose();
        }

        private void TreeList1_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter calls RaiseNotify_OnRequireClose whichever row is focused, even when no row is
            // focused.
            if (e.KeyCode == Keys.Enter)
                RaiseNotify_OnRequireClose();
        }

        private void TreeList1_PopupMenuShowing(object sender, DevExpress.XtraTreeList.PopupMenuShowingEventArgs e)
        {
            var tree = sender as TreeList;
            // Blocks the context menu only when the hit is on a column header; other areas keep
            // their menu.
            if (tree != null && tree.CalcHitInfo(e.Point).HitInfoType == HitInfoType.Column)
            {
                e.Allow = false;
            }
        }
    }
}
