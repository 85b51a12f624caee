/*
 * Builds and shows a three-level product tree (vendor, product type, product), with a search box
 * that filters and highlights it, a details panel for the focused product, and a right-click menu.
 * AttachNodeInfoShell has to run before ShowProductList or ReloadProductList, because both pass
 * the stored shell to Operator.GetNodeOperator. ShowProductList rebuilds the flat ProdList and
 * binds it to treeList. Focus changes fill the details panel through ShowDeviceDescription.
 * Double-click, Enter and the Add Multiple item raise events carrying the node's DeviceId and
 * text. SetUiState enables the control only in the Disconnect state, and the right-click menu
 * opens only in that state.
 */
using Obledex.Diagram.Shared;
using SolsaVel.Common.Interface.ProductList;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using SolsaVel.Define.Enum;
using SolsaVel.Define.Project;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Language;
using SolsaVel.Network.DeviceBase;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Obledex.Diagram.Base.DeviceView.ProductList
{
    public sealed partial class UserControl_ProductList : XtraUserControl, ICaption
    {
		public string Caption => UserInterface.ProductList;

		/// <summary>
		/// Set only by AttachNodeInfoShell and read by ShowProductList and ReloadProductList to
		/// find the node operator.
		/// </summary>
		private NodeInfoShell _nodeInfoShell;

		/// <summary>
		/// Model
		/// </summary>
		public UiState UiState { get; private set; } = UiState.Disconnect;
		/// <summary>
		/// Flat list bound to treeList and replaced on each ShowProductList. Each node points to
		/// its parent through ParentID, which holds the parent's ID; vendor nodes use -1.
		/// </summary>
		public BindingList<ProductListCustomNode> ProdList { get; private set; }
		/// <summary>
		/// Raised by a double-click or Enter, only while the focused node is a product node, with
		/// that node's DeviceId and Text.
		/// </summary>
		public event Action<int, string> Notify_MouseDoubleClickByProductList;
		/// <summary>
		/// Raised by the Add Multiple menu item with the focused node's DeviceId and Text.
		/// </summary>
		public event Action<int, string> Notify_BarButtonAddMultipleByProductList;
		/// <summary>
		/// Called just before the menu opens for a childless focused node, with its text. The first
		/// value sets the Add Multiple item's visibility and the second enables it.
		/// </summary>
		public event Func<string, (BarItemVisibility, bool)> Notify_CanAddMultipleModuleByProductList;

		#region [ Initialize ]

		public UserControl_ProductList()
        {
            InitializeComponent();

            // ハンドルを一度生成させる。
            treeList.ForceInitialize();
            treeList.OptionsView.ShowHorzLines = false;
            treeList.OptionsView.ShowVertLines = false;

            // Row height is the scaled value of 23 plus 8. For example, if
            // DPI.LogicalToDeviceUnits(23) returns 35, rows are 43 pixels.
            // TreeList_CustomDrawNodeCell uses RowHeight as the icon height, so this also sizes
            // the icons.
            treeList.RowHeight = DPI.LogicalToDeviceUnits(23) + 8;

            // Highlights the row under the mouse pointer.
            treeList.OptionsSelection.EnableAppearanceHotTrackedRow = DefaultBoolean.True;
            // Centers the header text of every column the tree has after ForceInitialize.
            foreach (TreeListColumn c in treeList.Columns)
            {
                c.AppearanceHeader.TextOptions.HAlignment = HorzAlignment.Center;
            }

            // パネルを VS2012風にしたときに SplitContainerControl の FixedPanel に Panel1 が指定されていると
            // Panel2 を閉じれなくなりました。
            this.splitContainerControl1.FixedPanel = SplitFixedPanel.None;
            // Replaces the designer's splitter position of 513 with a DPI-scaled 600.
            this.splitContainerControl1.SplitterPosition = DPI.LogicalToDeviceUnits(600);

            // 画面から隠したときに自動スクロールで Invalidate() が頻繁に呼ばれる対処
            this.xtraScrollableControlInformation.AutoScroll = false;

            // The tree stays empty until ShowProductList binds data.
            InitForm();
        }

		/// <summary>
		/// A new ProdList is created first, and the finally block binds it even on an early return
		/// or an exception. With no main module or no hardware configuration, the tree ends up
		/// empty. An exception still propagates after the binding.
		/// </summary>
		public void ShowProductList()
        {
            ProdList = new BindingList<ProductListCustomNode>();
            try
            {
                // Only the main module's catalog is listed here, while ReloadProductList refreshes
                // the catalogs of all modules.
                var moduleBase = Operator.GetNodeOperator(_nodeInfoShell).GetMainModuleBase();

                if (moduleBase == null || moduleBase.FieldBus.HardwareConfiguration == null)
                {
                    return;
                }

                IEnumerable<IDeviceViewProductInfo> ProductList = null;

                // The hardware configuration supplies the catalog itself when it implements
                // IProductCatalog. Otherwise the list is looked up for Modbus TCP by the CPU's
                // product code from its description data.
                if (moduleBase.FieldBus.HardwareConfiguration is IProductCatalog productCatalog)
                {
                    ProductList = productCatalog.Catalogs;
                }
                else
                {
                    ProductList = DiaReader.GetDeviceViewProductListByCpuProductCode(ProtocolType.ModbusTCP, moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device.ProdCode);
                }

                // Called before any node of this rebuild is created, so the IDs used below as
                // ParentID links are issued after the reset.
                ProductListCustomNode.ResetId();
                foreach (var product in ProductList)
                {
                    // Vendor nodes are matched by name, so each vendor appears once. For example,
                    // products A (VendorX, Type1), B (VendorX, Type2) and C (VendorX, Type1) give
                    // one vendor node, two type nodes and three product nodes.
                    ProductListCustomNode vendorNode = ProdList.FirstOrDefault(x => x.Type == ProductListNodeType.Vendor && x.Text.Equals(product.VendorName));
                    if (vendorNode == null)
                    {
                        vendorNode = new ProductListCustomNode(-1, product.VendorName, ProductListNodeType.Vendor);
                        ProdList.Add(vendorNode);
                    }

                    // Type nodes are matched only within the current vendor, so the same type
                    // under two vendors gives two separate nodes.
                    ProductListCustomNode productTypeNode = ProdList.FirstOrDefault(x => x.ParentID == vendorNode.ID && x.Type == ProductListNodeType.ProductType && x.Text.Equals(product.ProductType.GetDisplayName()));
                    if (productTypeNode == null)
                    {
                        productTypeNode = new ProductListCustomNode(vendorNode.ID, product.ProductType.GetDisplayName(), ProductListNodeType.ProductType);
                        ProdList.Add(productTypeNode);
                    }

                    // Product nodes are added without any duplicate check and are the only nodes
                    // that carry a DeviceId and an icon.
                    ProductListCustomNode productNode = new ProductListCustomNode(productTypeNode.ID, product.ProductName, ProductListNodeType.ProductName, product.DeviceId, product.ProductIcon);
                    ProdList.Add(productNode);
                }
            }
            finally
            {
                // BeginUpdate and EndUpdate wrap the rebinding and expansion so the tree redraws
                // once.
                treeList.BeginUpdate();
                treeList.DataSource = ProdList;
                treeList.ExpandToLevel(1); // 第１レベルを閉じて表示する。
                treeList.EndUpdate();

                // Hides the details panel after rebinding so it does not go on showing the
                // previous product.
                ClearDeviceDescription();
            }
        }
        /// <summary>
        /// Must be called before ShowProductList or ReloadProductList.
        /// </summary>
        public void AttachNodeInfoShell(NodeInfoShell nodeInfoShell)
        {
            _nodeInfoShell = nodeInfoShell;
        }

        /// <summary>
        /// Asks every module whose configuration is an IProductCatalog to reload, then rebuilds the
        /// tree from the main module.
        /// </summary>
        public void ReloadProductList()
        {
            var modules = Operator.GetNodeOperator(_nodeInfoShell).GetAllModuleBaseList();
            foreach (var module in modules)
            {
                if (module.FieldBus.HardwareConfiguration is IProductCatalog productCatalog)
                {
                    productCatalog.ReloadCatalogs();
                }
            }
            ShowProductList();
        }

        /// <summary>
        /// Only visibility changes. The last image and description text stay set until the next
        /// product is shown.
        /// </summary>
        public void ClearDeviceDescription()
        {
            labelDevice.Visible = false;
            labelDescription.Visible = false;
            pictureBoxDevice.Visible = false;
            labelDescriptionInfo.Visible = false;
        }

        /// <summary>
        /// The search box is attached to treeList as its client, and TreeList_CustomDrawNodeCell
        /// reads this text for highlighting, so clearing it removes both the filter and the
        /// highlight.
        /// </summary>
        public void ClearSearch()
        {
            searchControl1.Text = string.Empty;
        }

        public void UnsubscribeEvents()
        {
        }

		#endregion

		#region [ Event ]
		
		/// <summary>
		/// Acts on the focused node rather than on the point that was clicked. Vendor and type
		/// nodes raise nothing.
		/// </summary>
		private void TreeList1_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (treeList.FocusedNode == null)
				return;

			var dataRecord = treeList.GetDataRecordByNode(treeList.FocusedNode) as ProductListCustomNode;
			if (dataRecord.Type == ProductListNodeType.ProductName)
			{
				this.Notify_MouseDoubleClickByProductList(dataRecord.DeviceId, dataRecord.Text);
			}
        }

        private void BarButtonItemExpandAll_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.treeList.ExpandAll();
        }

        /// <summary>
        /// After collapsing everything, expanding level 0 opens the vendor nodes again so their
        /// product types stay visible.
        /// </summary>
        private void BarButtonItemCollapseAll_ItemClick(object sender, ItemClickEventArgs e)
        {
            this.treeList.CollapseAll();
            this.treeList.ExpandToLevel(0);
        }

        /// <summary>
        /// PopupMenu1_BeforePopup enables this item only for a childless focused node and only when
        /// the subscriber agrees.
        /// </summary>
        private void BarButtonAddMultiple_ItemClick(object sender, ItemClickEventArgs e)
        {
            var dataRecord = treeList.GetDataRecordByNode(treeList.FocusedNode) as ProductListCustomNode;
            this.Notify_BarButtonAddMultipleByProductList(dataRecord.DeviceId, dataRecord.Text);
        }

        /// <summary>
        /// With no focused node, and for nodes that have children, Add Multiple is disabled. Its
        /// Visibility is set only on the childless path, so otherwise it keeps the value from the
        /// last query.
        /// </summary>
        private void PopupMenu1_BeforePopup(object sender, CancelEventArgs e)
        {
            if (treeList.FocusedNode == null)
            {
                barButtonAddMultiple.Enabled = false;
                return;
            }
            if (treeList.FocusedNode.Nodes.Any() == false)
            {
                var dataRecord = treeList.GetDataRecordByNode(treeList.FocusedNode) as ProductListCustomNode;
                // Only the node's text is passed to the subscriber, not its DeviceId.
                var (displayStatus, isAnyProductTypes) = Notify_CanAddMultipleModuleByProductList.Invoke(dataRecord.Text.ToString());
                barButtonAddMultiple.Enabled = isAnyProductTypes;
                barButtonAddMultiple.Visibility = displayStatus;
            }
            else
            {
                barButtonAddMultiple.Enabled = false;
            }
        }
        #region [ DragAndDrop ]

        // DragOver イベントで DragDropEffects を DragDropEffects.None にすると、
        // ドラッグ中のマウスポインタが禁止カーソルになり、ツリー上へのドロップは受け付けない。
        private void TreeList1_DragOver(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;
        }
        private void TreeList1_CalcNodeDragImageIndex(object sender, CalcNodeDragImageIndexEventArgs e)
        {
            e.ImageIndex = -1; // Disable Image with dragging
        }
        /// <summary>
        /// Drop is refused here as well as in DragOver, so nothing can be dropped onto the tree.
        /// </summary>
        private void TreeList1_DragDrop(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;
        }
        /// <summary>
        /// Only childless nodes, which are product nodes, can start a drag. Vendor and type nodes
        /// cannot.
        /// </summary>
        private void TreeList1_BeforeDragNode(object sender, BeforeDragNodeEventArgs e)
        {
            if (e.Node == null || e.Node.HasChildren)
            {
                e.CanDrag = false;   // Drag禁止
            }
        }
        #endregion

        /// <summary>
        /// Runs FilterSearch so the tree is expanded and focus leaves any row the filter has
        /// hidden.
        /// </summary>
        private void ComboBoxEditProtocol_EditValueChanged(object sender, EventArgs e)
        {
            FilterSearch(true);
        }

        /// <summary>
        /// Expand All and Collapse All are enabled only when the tree has nodes. The menu opens at
        /// the mouse pointer's screen position.
        /// </summary>
        private void ShowPopupMenu()
        {
            if (treeList.Nodes.Any())
            {
                barButtonItemExpandAll.Enabled = true;
                barButtonItemCollapseAll.Enabled = true;
            }
            else
            {
                barButtonItemExpandAll.Enabled = false;
                barButtonItemCollapseAll.Enabled = false;
            }
            popupMenu.ShowPopup(Cursor.Position);
        }

        /// <summary>
        /// Enter on a product node raises the same notification as a double-click.
        /// </summary>
        private void TreeList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                if (treeList.FocusedNode == null)
                    return;

                var dataRecord = treeList.GetDataRecordByNode(treeList.FocusedNode) as ProductListCustomNode;
                if (dataRecord.Type == ProductListNodeType.ProductName)
                {
                    this.Notify_MouseDoubleClickByProductList(dataRecord.DeviceId, dataRecord.Text);
                }
            }
        }

        private void ComboBoxEditProtocol_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                FilterSearch(true);
            }
        }

        /// <summary>
        /// With isFocusNext false, or with no data or no nodes, this method does nothing but the
        /// update pair. Otherwise it expands the tree and moves focus to the first row if the
        /// filter has hidden the focused node.
        /// </summary>
        private void FilterSearch(bool isFocusNext)
        {
            // BeginUpdate comes before the try, so every early return still reaches the matching
            // EndUpdate in the finally block.
            treeList.BeginUpdate(); // 更新を停止
            try
            {
                if (!isFocusNext)
                {
                    return;
                }

                if (treeList == null)
                {
                    return;
                }

                if (treeList.DataSource == null)
                {
                    return;
                }

                if (!treeList.Nodes.Any())
                {
                    return;
                }

                // Expanding everything makes matches inside collapsed branches visible.
                treeList.ExpandAll();

                TreeListNode focusNode = treeList.FocusedNode;
                if (focusNode == null)
                {
                    return;
                }

                // A focused node that the filter hid would leave the details panel showing a row
                // the user cannot see.
                if (focusNode.Visible == false)
                {
                    treeList.MoveFirst();
                }

            }
            finally
            {
                treeList.EndUpdate(); // 更新再開
            }
        }

        /// <summary>
        /// A null node hides the panel. A product node shows its image and description. Any other
        /// node hides everything and turns AutoScroll off.
        /// </summary>
        private void ShowDeviceDescription(TreeListNode focusedNode)
        {
            if (focusedNode == null)
            {
                ClearDeviceDescription();
                return;
            }

            var dataRecord = treeList.GetDataRecordByNode(focusedNode) as ProductListCustomNode;
            if (dataRecord.Type == ProductListNodeType.ProductName)
            {
                labelDevice.Visible = true;
                pictureBoxDevice.Visible = true;

                // The image is looked up by the node's DeviceId and product name, not taken from
                // the node's ProductIcon.
                var image = DiaReader.GetSimulateIcon(dataRecord.DeviceId, dataRecord.Text);
                // If the device has no image, the picture and description are hidden and the
                // method returns here. AutoScroll is left as it was.
                if (image == null)
                {
                    pictureBoxDevice.Visible = false;
                    labelDescription.Visible = false;
                    labelDescriptionInfo.Visible = false;
                    return;
                }

                var originalImage = image;
                // The image is scaled to a fixed height and keeps its aspect ratio through integer
                // division. For example, a 300×200 image with a base height of 120 becomes
                // 180×120.
                var baseImageHeight = DPI.LogicalToDeviceUnits(120);

                pictureBoxDevice.Image = originalImage;
                pictureBoxDevice.Size = new Size(originalImage.Width * baseImageHeight / originalImage.Height, baseImageHeight);

                labelDescription.Visible = true;
                labelDescriptionInfo.Visible = true;
                labelDescriptionInfo.Text = DiaReader.GetDeviceDescription(dataRecord.DeviceId, dataRecord.Text);
                // AutoSize lets the unwrapped description text widen the label, which the
                // scrollable panel can then scroll.
                labelDescriptionInfo.AutoSize = true;
            }
            else
            {
                // Vendor and type nodes have no device data, so the whole panel is hidden.
                labelDevice.Visible = false;
                labelDescription.Visible = false;
                pictureBoxDevice.Visible = false;
                labelDescriptionInfo.Visible = false;
            }

            // AutoScroll=true の場合、画面から表示を隠したときに自動スクロールで Invalidate() が頻繁に呼ばれる
            // （原因は DevExpress 独自の SmoothScrollHelper がバックグラウンドで実行していることらしい）。
            // その対処として、必要になるまで AutoScroll を false にしておく。
            // なお、レイアウト順位を入れ替えるとバグが回避できそうだが、左パネルに内容を詰め込むとパネルの幅が広がるので対処できない。
            xtraScrollableControlInformation.AutoScroll = (dataRecord.Type == ProductListNodeType.ProductName);
        }

        public void ChangeSkin()
        {
        }

        /// <summary>
        /// Setting the current state again does nothing. Disconnect enables the control, while
        /// Connecting, Connected and Monitoring disable it. Any other value updates UiState but
        /// leaves Enabled as it was.
        /// </summary>
        public void SetUiState(UiState uiState)
        {
            if (UiState == uiState)
            {
                return;
            }

            UiState = uiState;
            switch (uiState)
            {
                case UiState.Disconnect:
                    this.SafeInvoke(() => { Enabled = true; });
                    break;
                case UiState.Connecting:
                case UiState.Connected:
                case UiState.Monitoring:
                    this.SafeInvoke(() => { Enabled = false; });
                    break;
            }
        }

        private void InitForm()
        {
            treeList.Nodes.Clear();
        }

        /// <summary>
        /// The designer sets SelectNodesOnRightClick, so the node under the pointer is selected
        /// before the menu opens. Outside the Disconnect state, right-click does nothing.
        /// </summary>
        private void TreeList_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (UiState != UiState.Disconnect)
                {
                    return;
                }
                ShowPopupMenu();
            }
        }

        /// <summary>
        /// Draws a "-" or "+" centered in the button bounds, shrunk by 2 pixels at the top and
        /// bottom. It is white for the Dark skin and black otherwise. Handled stops the default
        /// button from being drawn.
        /// </summary>
        private void TreeList_CustomDrawNodeButton(object sender, CustomDrawNodeButtonEventArgs e)
        {
            Rectangle r = Rectangle.Inflate(e.Bounds, 0, -2);
            string s = e.Expanded == true ? "-" : "+";
            var sf = new StringFormat()
            {
                Alignment = StringAlignment.Center,
                LineAlignment = StringAlignment.Center
            };
            if (EnvironmentSettingInfo.Instance.GeneralInfo.Skin == EnvironmentSettingThemeStyle.Dark)
            {
                e.Cache.DrawString(s, new System.Drawing.Font("Verdana", 8, FontStyle.Bold), new SolidBrush(Color.White), r, sf);
            }
            else
            {
                e.Cache.DrawString(s, new System.Drawing.Font("Verdana", 8, FontStyle.Bold), new SolidBrush(Color.Black), r, sf);
            }          
            e.Handled = true;
        }

        private void TreeList_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            ShowDeviceDescription(treeList.FocusedNode);
        }

        private void TreeList_ColumnFilterChanged(object sender, System.EventArgs e)
        {
            treeList.ExpandAll();
        }

        /// <summary>
        /// Product nodes without an icon return before Handled is set, so the tree draws them with
        /// its default painting. Vendor and type nodes get a folder icon chosen by skin.
        /// </summary>
        private void TreeList_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            var dataRecord = (ProductListCustomNode)treeList.GetDataRecordByNode(e.Node);
            if (dataRecord == null)
            {
                return;
            }

            //Device Icon
            Image productIcon = null;

            if (dataRecord.Type == ProductListNodeType.ProductName)
            {
                var image = dataRecord.ProductIcon;
                if (image == null)
                {
                    return;
                }
                productIcon = image;
            }
            else
            {
                if (EnvironmentSettingInfo.Instance.GeneralInfo.Skin == EnvironmentSettingThemeStyle.Dark)
                {
                    productIcon = Diagram.Base.DeviceView.Properties.Resources.folder_dark_76x76;
                }
                else
                {
                    productIcon = Diagram.Base.DeviceView.Properties.Resources.folder_light_76x76;

                }
            }

            // Icons are scaled to the full row height.
            var iconHeight = treeList.RowHeight;

            DrawNodeCell();

            /// <summary>
            /// NodeCell を描画する。
            /// </summary>
            void DrawNodeCell()
            {
                // 背景
                e.Cache.FillRectangle(e.Appearance.GetBackBrush(e.Cache), e.Bounds);

                // Each helper returns the right edge of what it drew, and the next helper starts
                // from that edge.
                var x = e.Bounds.X;

                x = DrawNodeCellImage(x, productIcon);
                x = DrawNodeCellText(x, e.CellText, searchControl1.Text);

                e.Handled = true;
            }

            /// <summary>
            /// NodeCell のアイコンを描画する。
            /// </summary>
            /// <param name="x"></param>
            /// <param name="image"></param>
            /// <returns>描画したイメージの右端のＸ座標</returns>
            int DrawNodeCellImage(int x, Image image)
            {
                if (image == null)
                {
                    return x;
                }

                // 左側にスペース
                var xMargin = x + 4;

                // 矩形のサイズ設定
                Rectangle rect = e.Bounds;
                // Starts 4 pixels inside the cell's left edge.
                rect.X = xMargin;
                // Centers the icon vertically. When the cell is as tall as the row, the offset is
                // 0.
                rect.Y = e.Bounds.Y + (e.Bounds.Height - iconHeight) / 2;
                // Width follows the image's aspect ratio. For example, a 76×76 folder icon at a
                // row height of 43 is drawn 43×43.
                rect.Width = image.Width * iconHeight / image.Height; // 元画像の縦横比でリサイズ
                rect.Height = iconHeight;

                e.Cache.DrawImage(image, rect);

                return rect.Right;
            }

            /// <summary>
            /// NodeCell のテキストを描画する。
            /// </summary>
            /// <param name="x"></param>
            /// <param name="s"></param>
            /// <param name="searchText"></param>
            /// <returns>描画したテキストの右端のＸ座標</returns>
            int DrawNodeCellText(int x, string s, string searchText)
            {
                if (string.IsNullOrEmpty(s))
                {
                    return x;
                }

                // 左側にスペース
                var xMargin = x + 5;

                // 矩形のサイズ設定
                Rectangle rect = e.Bounds; // 描画範囲
                rect.X = xMargin; // 左端
                // Shrinks the width by the amount the left edge moved, so the text does not run
                // past the cell's right edge.
                rect.Width = rect.Width - (rect.X - e.Bounds.X); //右端（子Node以降は切り詰める）

                if (!string.IsNullOrEmpty(searchText))
                {
                    // 検索文字列がヒットしているか？
                    if (TryFindText(e.CellText, searchControl1.Text, out int index))
                    {
                        // 検索文字列がヒットしているので、背景色と前景色を指定して修飾して描画する。
                        AppearanceDefault highLightAppearance = LookAndFeelHelper.GetHighlightSearchAppearance(UserLookAndFeel.Default, true);
                        // Draws the text with the matched part in the skin's search-highlight
                        // colors, starting at the index TryFindText found.
                        e.Cache.Paint.DrawMultiColorString(e.Cache, rect, s, searchControl1.Text, e.Appearance, e.Appearance.GetStringFormat(), highLightAppearance.ForeColor, highLightAppearance.BackColor, false, index);
                    }
                    else
                    {
                        // 検索文字列がヒットしていないので、テキストを描画
                        e.Cache.DrawString(s, e.Appearance.Font, e.Appearance.GetForeBrush(e.Cache), rect, e.Appearance.GetStringFormat());
                    }
                }
                else
                {
                    // 検索文字列が空なので、テキストを描画
                    e.Cache.DrawString(s, e.Appearance.Font, e.Appearance.GetForeBrush(e.Cache), rect, e.Appearance.GetStringFormat());
                }

                // The returned right edge is measured from the text's size. DrawNodeCell stores it
                // but draws nothing after it.
                var w = (int)e.Cache.CalcTextSize(s, e.Appearance.GetFont()).Width;
                var x2 = rect.X + w; // 右端

                return x2;
            }
        }

        /// <summary>
        /// 検索文字列がテキストに含まれるかを調べ、ヒット位置を返す。
        /// </summary>
        internal static bool TryFindText(string text, string pattern, out int index)
        {
            // Null or empty text or pattern gives -1 and false. An exact match gives index 0.
            index = 0;
            if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(pattern))
            {
                index = -1;
                return false;
            }

            if (text.Equals(pattern))
            {
                return true;
            }

            // Other matches are case-insensitive. For example, the text "Widget" with the pattern
            // "DG" gives index 2 and true.
            index = text.IndexOf(pattern, StringComparison.OrdinalIgnoreCase);
            return index > -1;
        }
        #endregion
    }
}
