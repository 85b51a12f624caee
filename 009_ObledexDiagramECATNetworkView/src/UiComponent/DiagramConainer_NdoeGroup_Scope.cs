/*
 * Builds a locked, transparent DevExpress diagram container that stacks Area objects vertically
 * and sizes itself around them. AddArea places each new area below the lowest existing one.
 * AlignmentForExtraCall first lets every area run its own step, then restacks all areas from the
 * top, grows the container to fit (never below 300 by 140), and snaps directly held
 * DiagramContainer_Node items to their absolute positions. DiagramParameters holds the shared
 * spacing constants.
 */
using Obledex.Diagram.ECAT.NetworkView.UiComponent.Struct;
using SolsaVel.Common.Utility;
using SolsaVel.Common.CustomUI.Appearance;

using DevExpress.XtraDiagram;
using MoreLinq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;

namespace Obledex.Diagram.ECAT.NetworkView.UiComponent
{
    internal class DiagramContainer_Scope : DiagramContainer, ISkinChangeable
    {
        #region --- 屬性 ---

        public IList<Area> AreaList { get; private set; }

        #endregion

        #region --- 建構式 ---

        public DiagramContainer_Scope()
        {
            AreaList = new List<Area>();
            Initial();
        }

        #endregion

        #region --- 公開函式 ---

        /// <summary>
        /// 提供 1.  add node 2. shadow node 得到對齊所需參數 的功能
        /// </summary>
        public void AlignmentForExtraCall()
        {
            // ToList iterates a copy, so changes to AreaList during these calls don't break the
            // loop. Alignment reads each area's Height and Width, so it runs only after every area
            // has finished its step.
            foreach (var area in AreaList.ToList()) area.AlignmentForExtraCall();
            Alignment();
        }

        public void Clear()
        {
            // Each area is cleared before the list drops its references.
            foreach (var area in AreaList) area.Clear();
            AreaList.Clear();
        }

        public void AddArea(Area area)
        {
            // MoreLinq's MaxBy returns every area tied for the largest RelativeY, and
            // FirstOrDefault picks one, or null when the list is empty. Example: lowest area at
            // Y=0 with Height 100 gives the new area Y = 0 + 100 + 20 = 120. Alignment later
            // replaces these positions using the smaller CONTAINER_AREA_DISTANCE.
            var lastArea = AreaList.MaxBy(x => x.RelativeY).FirstOrDefault();
            if (lastArea != null)
            {
                area.RelativeX = lastArea.RelativeX;
                area.RelativeY = lastArea.RelativeY + lastArea.Height + DiagramParameters.CONTAINER_GROUP_DISTANCE;
            }
            else
            {
                area.RelativeX = 0;
                area.RelativeY = 0;
            }
            AreaList.Add(area);
        }

        public void ChangeSkin()
        {
            // Only child items that implement ISkinChangeable are updated.
            foreach (var item in Items.OfType<ISkinChangeable>()) item.ChangeSkin();
        }

        #endregion

        #region --- 私有函式 ---

        // 預設寬度
        static readonly int HEIGHT = 140;
        static readonly int WIDTH = 300;

        private void Alignment()
        {
            // The summed heights leave out the gaps between areas. Example: heights 100 and 60 sum
            // to 160, which exceeds 140, so the container Height becomes 180.
            float scopeHeight = 0;
            foreach (var area in AreaList) // 取得最外部container高度
                scopeHeight += area.Height;
            for (int i = 0; i < AreaList.Count(); i++) // 計算area在containter的座標
            {
                if (i == 0)
                {
                    AreaList[i].RelativeX = 0;
                    AreaList[i].RelativeY = 0;
                }
                else
                {
                    AreaList[i].RelativeX = 0;
                    // Each area starts 5 units below the bottom of the one before it, so the list
                    // order sets the vertical order.
                    AreaList[i].RelativeY = AreaList[i - 1].RelativeY + AreaList[i - 1].Height + DiagramParameters.CONTAINER_AREA_DISTANCE;
                }
            }
            // This is null for an empty list, which falls through to the default width.
            var maxAreaWidth = AreaList.MaxBy(x => x.Width).FirstOrDefault();
            if (scopeHeight > HEIGHT) // 決定container高度
                Height = scopeHeight + 20;
            else
                Height = HEIGHT;

            // Example: a widest area of 350 gives Width 370, while 250 keeps the default 300.
            if (maxAreaWidth != null && maxAreaWidth.Width > WIDTH) // 對齊container裡最寬的element 
                Width = maxAreaWidth.Width + 20;
            else
                Width = WIDTH;  // 套用預設寬度

            foreach (var node in Items.OfType<DiagramContainer_Node>())
            {
                
                // RE nodes whose Port is not Mii are shifted down by an extra 25.5; all other
                // nodes take their absolute position as it is.
                if (node is DiagramContainer_Node_RE && !(node as DiagramContainer_Node_RE).Port.IsMii)
                {
                    node.Y = node.AbsoluteY + 25.5f;
                }
                else
                {
                    node.Y = node.AbsoluteY;
                }
                node.X = node.AbsoluteX;
            }
        }

        /// <summary>
        /// The container is fixed in size and cannot be moved, selected, edited or deleted, and
        /// connectors cannot attach to it. Its items are not clipped to its bounds.
        /// </summary>
        private void Initial()
        {
            //生產環境
            this.Padding = new Padding(DiagramParameters.PADDING_SIZE);
            this.Width = WIDTH;
            this.Height = HEIGHT;
            this.CanResize = false;
            Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;

            //功能
            this.CanAddItems = false;
            this.CanEdit = false;
            this.CanMove = false;
            this.CanSelect = false;
            this.ItemsCanSelect = false;
            this.ItemsCanMove = false;

            //外觀
            this.Appearance.BorderSize = 0;
            this.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;

            //連線
            this.CanAttachConnectorEndPoint = false;
            this.CanAttachConnectorBeginPoint = false;
            this.CanDelete = false;
            this.ClipItemsToBounds = false;
        }

        #endregion
    }

    /// <summary>
    /// Spacing constants for the diagram layout. The container above reads PADDING_SIZE,
    /// CONTAINER_GROUP_DISTANCE and CONTAINER_AREA_DISTANCE.
    /// </summary>
    internal static class DiagramParameters
    {
        /// <summary>
        /// 圖表外邊界往內
        /// </summary>
        public static readonly int PADDING_SIZE = 1;

        /// <summary>
        /// 圖表外邊界往內(留給邊框)
        /// </summary>
        public static readonly int BORDER_SIZE = 2;
       
        public static readonly int NETWORKNAME_OFFSET = 100;

        /// <summary>
        /// NODE 群 固定寬度
        /// </summary>
        public static readonly int CONTAINER_GROUP_MIN_WIDTH = 800;

        /// <summary>
        /// NODE 與 CONNECTOR 之間的距離
        /// </summary>
        public static readonly int CONTAINER_NODE_CONNECTOR_DISTANCE = 20;

        /// <summary>
        /// 下一列子物件 與 父元件 的 位訊差異
        /// </summary>
        public static readonly int CONTAINER_SUB_GROUP_SHIFT_DISTANCE = 50;

        /// <summary>
        /// 群與群之間的距離
        /// </summary>
        public static readonly int CONTAINER_GROUP_DISTANCE = 20;

        /// <summary>
        /// 訊息與訊息之間保留的距離
        /// </summary>
        public static readonly int CONTAINER_MESSAGE_DISTANCE = 10;

        /// <summary>
        /// message 之間的距離
        /// </summary>
        public static readonly int CONTAINER_AREA_DISTANCE = 5;

        /// <summary>
        /// 圖表左上角保留的空間 ( 若不保留字詞會被裁切 )
        /// </summary>
        public static readonly int DIAGRAM_LEFT_TOP_RESERVE_SPACE = 30;

        /// <summary>
        /// 圖表上界保留空間
        /// </summary>
        public static readonly int DIAGRAM_TOP_RESERVE_SPACE = 0;
    }
}
