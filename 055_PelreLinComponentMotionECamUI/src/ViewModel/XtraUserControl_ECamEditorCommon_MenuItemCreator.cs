/*
 * Supplies the right-click menu for the cam curve chart. BarButtonCreator makes BarButtonItems
 * bound to one BarManager, while ViewModel_EditCurveGraphicMenuItemCommon builds a fixed set of
 * buttons once in its constructor and chooses which ones to show on each right-click.
 * CreateMenuItem inspects the chart hit: a control point node gets removal and line-conversion
 * items, a tappet point gets tappet removal, and any other spot gets insert items, with the
 * properties button appended last behind a separator. CreateMenuItem stores the hit info and
 * location in fields, and the click handlers read them later, so a click acts on the target of the
 * most recent menu.
 */
using PelreLin.Component.Common.MultiLangMsg;
using PelreLin.Component.Motion.ECam.Model;
using DevExpress.XtraBars;
using DevExpress.XtraCharts;
using System.ComponentModel;
using System.Windows;

namespace PelreLin.Component.Motion.ECam.UI.ViewModel
{
    /// <summary>
    /// 按鈕建立工廠，所有與物件模式相關按鈕的原始碼產生位置
    /// </summary>
    public class BarButtonCreator
    {
        #region Private Fields

        private BarManager _BarManager;

        #endregion Private Fields

        #region Public Constructors

        public BarButtonCreator(BarManager barManager)
        {
            _BarManager = barManager;
        }

        #endregion Public Constructors

        #region Public Methods

        /// <summary>
        /// Passes the shared BarManager to the BarButtonItem constructor together with the caption.
        /// </summary>
        public BarButtonItem CreateButton(string caption)
        {
            return new BarButtonItem(_BarManager, caption);
        }

        #endregion Public Methods
    }

    public class ViewModel_EditCurveGraphicMenuItemCommon : ViewModel_EditCurveGraphicMenuItem
    {
        #region Private Fields

        private ViewModel_ECamController _Controller;
        private ECamProperties _CamProp;
        /// <summary>
        /// Hit info from the latest CreateMenuItem call. The click handlers read its
        /// SeriesPoint.Tag to find the clicked node or tappet point.
        /// </summary>
        private ChartHitInfo hitInfo;
        /// <summary>
        /// Chart location from the latest CreateMenuItem call. It is used as the insertion point
        /// for control points, lines and tappet points.
        /// </summary>
        private Vector Location;

        #endregion Private Fields

        #region Internal Constructors

        internal ViewModel_EditCurveGraphicMenuItemCommon(ViewModel_ECamController controller)
        {
            _Controller = controller;
            // This is null when the controller is null or when its Properties are not
            // ECamProperties. In that case CreateMenuItem adds nothing to the menu.
            _CamProp = controller?.ECamData.SuperManager.Properties as ECamProperties;
            var manager = new System.ComponentModel.ComponentResourceManager(typeof(XtraUserControl_ECamEditorCommon));

            // 按鈕(右鍵選單):刪除 control point
            Button_RemoveControlPoint = new BarButtonItem()
            {
                Caption = ResourceECam.MenuItem_RemoveControlPoint,
            };
            this.Button_RemoveControlPoint.ImageOptions.Image = ResourceComponentECamUIMsg.BOP_Delete_16;
            this.Button_RemoveControlPoint.ItemClick += MenuItem_RemoveControlPoint_ItemClick;

            // 按鈕(右鍵選單):加入 control point
            Button_InsertControlPoint = new BarButtonItem()
            {
                Caption = ResourceECam.MenuItem_AddControlPoint,
            };
            // 按鈕(右鍵選單)加入 繪製 control point 的按鈕影像
            this.Button_InsertControlPoint.ImageOptions.Image = ResourceComponentECamUIMsg.BOP_Add_16;
            // 設定滑鼠左鍵按下去時的委派事件
            this.Button_InsertControlPoint.ItemClick += MenuItem_AddControlPoint_ItemClick;

            // 按鈕(右鍵選單):加入直線
            Button_AddALine = new BarButtonItem()
            {
                Caption = ResourceECam.MenuItem_AddALine,
            };
            // 按鈕(右鍵選單)加入 繪製直線的按鈕影像
            this.Button_AddALine.ImageOptions.Image = ResourceComponentECamUIMsg.InserLine_16;
            // 設定滑鼠左鍵按下去時的委派事件
            this.Button_AddALine.ItemClick += MenuItem_AddALine_ItemClick;

            // 按鈕(右鍵選單):加入 Tappet 穿越點
            Button_AddTappetPoint = new BarButtonItem()
            {
                Caption = ResourceECam.MenuItem_AddATappetPoint,
            };
            // 按鈕(右鍵選單)加入 Tappet 穿越點的按鈕影像
            this.Button_AddTappetPoint.ImageOptions.Image = ResourceComponentECamUIMsg.InsertTp;
            // 設定滑鼠左鍵按下去時的委派事件
            this.Button_AddTappetPoint.ItemClick += MenuItem_AddTappetPoint_ItemClick;

            // 按鈕(右鍵選單):刪除 Tappet 穿越點
            this.Button_RemoveTappetPoint = new BarButtonItem()
            {
                Caption = ResourceECam.MenuItem_RemoveTappetPoint,
            };
            this.Button_RemoveTappetPoint.ImageOptions.Image = ResourceComponentECamUIMsg.BOP_Delete_16;
            this.Button_RemoveTappetPoint.ItemClick += MenuItem_RemoveTappetPoint_ItemClick;

            //右鍵選項
            this.Button_ECamOption = new BarButtonItem()
            {
                Caption = ResourceECam.MenuItem_Properties
            };
            // No ItemClick handler is attached to this button in this class; it is exposed as an
            // internal property.
            this.Button_ECamOption.ImageOptions.Image = ResourceComponentECamUIMsg.CMS_SettingSetting_16;

            Button_SetToALine = new BarButtonItem()
            {
                Caption = ResourceECam.MenuItem_SetToALine,
            };
            // This item converts the node's curve through SetCurveToPolynomial5Line.
            // Button_RemoveALine below reverts the curve through SetCurveToPolynomial5.
            this.Button_SetToALine.ItemClick += MenuItem_Button_SetToPolynomial5Line_ItemClick;

            // 按鈕(右鍵選單):取消直線
            Button_RemoveALine = new BarButtonItem()
            {
                Caption = ResourceECam.MenuItem_RemoveALine,
            };
            this.Button_RemoveALine.ItemClick += MenuItem_Button_SetToPolynomial5_ItemClick;
        }

        #endregion Internal Constructors

        #region Internal Properties

        internal BarButtonItem Button_ECamOption { get; }

        #endregion Internal Properties

        #region Private Properties

        private BarButtonItem Button_RemoveControlPoint { get; }

        private BarButtonItem Button_InsertControlPoint { get; }

        private BarButtonItem Button_AddALine { get; }

        private BarButtonItem Button_AddTappetPoint { get; }

        private BarButtonItem Button_RemoveTappetPoint { get; }

        private BarButtonItem Button_SetToALine { get; }

        private BarButtonItem Button_RemoveALine { get; }

        #endregion Private Properties

        #region Public Methods

        public override void CreateMenuItem(DevExpress.XtraBars.PopupMenu menu, ChartHitInfo hi, Vector location)
        {
            // Both fields are needed by the checks below. Returning early leaves the menu
            // untouched, without even the properties item.
            if (_Controller == null || _CamProp == null)
            {
                return;
            }
            hitInfo = hi;
            this.Location = location;

            menu.ShowCaption = false;
            menu.BeginUpdate();
            // NodeControlPoint 右鍵選單要加入的 item
            if (hitInfo.SeriesPoint != null && hitInfo.SeriesPoint.Tag is NodeControlPoint node)
            {   // 45 選項是有 node 才顯示
                menu.AddItem(Button_RemoveControlPoint); //刪除 control point
                // A node without CurveInfo offers only the remove item.
                if (node.ControlPoint.CurveInfo != null)
                {
                    if (CurveController.IsCurvePolynomialLine(node.ControlPoint.CurveInfo))
                    {
                        menu.AddItem(Button_RemoveALine); // 刪除線
                    }
                    else// 是 45 且中間沒有直線才可以畫直線
                    {
                        // Line conversion needs a Polynomial5 curve definition and no line curve
                        // on an adjacent node, so this menu does not offer a line next to an
                        // existing one.
                        if (_CamProp.Curves.GetPolynomial5() != null && !node.IsAdjacentNodeHasLineCurve())
                        {
                            menu.AddItem(Button_SetToALine); // 轉成線
                        }
                    }
                }
            }
            else if (hitInfo.SeriesPoint != null && hitInfo.SeriesPoint.Tag is VM_ChartSeriesTappetPoint)
            {
                menu.AddItem(Button_RemoveTappetPoint);// 刪除 Tappet
            }
            else
            {
                // 任何位置都可以新增 control point
                menu.AddItem(Button_InsertControlPoint);
                // 能畫出直線的位置才新增，以及是以多帶曲線為基底的才顯示
                if (_CamProp.Curves.GetPolynomial5Line() != null && _Controller.ECamData.ControlPointManager.CanInsertLineWithLocation(location))
                {
                    // Reached only when a Polynomial5Line definition exists and
                    // ControlPointManager accepts a line at this location.
                    menu.AddItem(Button_AddALine);
                }
                // Tappet points can be added only when MaxTpGroup allows at least one group.
                if (_CamProp.TappetGroupProperties.MaxTpGroup >= 1)
                {
                    menu.AddItem(Button_AddTappetPoint);
                }
            }
            // The count taken before adding is the index the properties link will get. For
            // example, with three items already added, nLastItem is 3, so ItemLinks[3] is that
            // link, and BeginGroup puts a separator above it.
            var nLastItem = menu.ItemLinks.Count;
            menu.AddItem(Button_ECamOption); // 圖表設定
            menu.ItemLinks[nLastItem].BeginGroup = true;
            menu.EndUpdate();
        }

        #endregion Public Methods

        #region 沒用的事件
        protected override void DisposeEvent()
        {
        }
        #endregion 沒用的事件

        #region Private Methods

        private void MenuItem_AddControlPoint_ItemClick(object sender, ItemClickEventArgs e)
        {
            _Controller.EditMode = GraphicEditMode.InsertNodeMode;
            // Uses the Location saved by CreateMenuItem. EditMode is set to InsertNodeMode before
            // the controller performs the insert.
            _Controller.InsertNodeControlPointAt(Location);
        }

        private void MenuItem_RemoveControlPoint_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (hitInfo.SeriesPoint != null)
            {
                if (hitInfo.SeriesPoint.Tag is NodeControlPoint node)
                {
                    _Controller.EditMode = GraphicEditMode.RemoveNodeMode;
                    // Re-checks the stored tag before setting RemoveNodeMode and passing the node
                    // to the controller.
                    _Controller.RemoveNodeControlPoint(hitInfo.SeriesPoint.Tag as NodeControlPoint);
                }
            }
        }

        private void MenuItem_AddALine_ItemClick(object sender, ItemClickEventArgs e)
        {
            //加入直線編輯模式
            _Controller.EditMode = GraphicEditMode.InsertLineMode;
            _Controller.InsertALine(Location);
        }

        private void MenuItem_AddTappetPoint_ItemClick(object sender, ItemClickEventArgs e)
        {
            //加入 Tappet 編輯模式
            _Controller.EditMode = GraphicEditMode.AddTappetMode;
            // Sets AddTappetMode first, then adds the tappet data at the stored Location.
            _Controller.AddNodeTappetData(Location);
        }

        private void MenuItem_RemoveTappetPoint_ItemClick(object sender, ItemClickEventArgs e)
        {
            // 刪除編輯模式
            _Controller.EditMode = GraphicEditMode.RemoveNodeMode;
            if (hitInfo.SeriesPoint.Tag is VM_ChartSeriesTappetPoint node)
            {
                // Reached from the menu built when the tag was a VM_ChartSeriesTappetPoint. The
                // removal passes that point's NodeTpData.
                _Controller.RemoveNodeTappetData(node.NodeTpData, false);
            }
        }

        private void MenuItem_Button_SetToPolynomial5Line_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (hitInfo.SeriesPoint != null)
            {
                if (hitInfo.SeriesPoint.Tag is NodeControlPoint node)
                {
                    // Replaces the node's curve with the Polynomial5Line form. Neither conversion
                    // handler changes EditMode.
                    node.SetCurveToPolynomial5Line();
                }
            }
        }

        private void MenuItem_Button_SetToPolynomial5_ItemClick(object sender, ItemClickEventArgs e)
        {
            if (hitInfo.SeriesPoint != null)
            {
                if (hitInfo.SeriesPoint.Tag is NodeControlPoint node)
                {
                    // Restores the Polynomial5 form. The remove-line item is offered only for
                    // nodes whose curve is a polynomial line.
                    node.SetCurveToPolynomial5();
                }
            }
        }
        #endregion Private Methods
    }
    

}
