/*
 * Draws a network bus as a container holding a name label on the left and a bus shape that fills
 * the rest of the width. The constructor fixes the container's behaviour in Initial, creates both
 * shapes and calls Redraw, which adds the shapes and lays them out. The Id setter decides whether
 * the name label can be selected.
 */
using SolsaVel.Common.CustomUI;
using DevExpress.Diagram.Core;
using DevExpress.XtraDiagram;
using SolsaVel.Common.CustomUI.Appearance;
using SolsaVel.Common.Utility;
using System;
using System.Linq;

namespace Obledex.Diagram.EIP.NetworkView
{
    /// <summary>
    /// Network bus, 連接EIP設備到網路
    /// </summary>
    internal class DiagramContainer_NetworkBus : DiagramContainer
    {
        #region 成員變數

        private static readonly int HEIGHT = 20;
        private static readonly int WIDTH = 800;
        private readonly DiagramShape_Label _networkName;
        private readonly DiagramShape_NetworkBus _networkBus;

        #endregion 成員變數

        #region 屬性

        public Guid Id
        {
            get
            {
                return this._networkBus.Id;
            }
            // A non-empty Guid makes the label selectable and Guid.Empty locks it, so setting Id
            // also changes selectability.
            set
            {
                this._networkBus.Id = value;
                if (value != Guid.Empty)
                {
                    this._networkName.CanSelect = true;
                }
                else
                {
                    this._networkName.CanSelect = false;
                }
            }
        }

        public DiagramShape_NetworkBus.BusState State
        {
            get
            {
                return this._networkBus.State;
            }
        }

        public string Name
        {
            get
            {
                return this._networkName.Content;
            }
            set
            {
                this._networkName.SetText(value);
            }
        }

        #endregion 屬性

        #region 建構函式

        public DiagramContainer_NetworkBus(Guid id, DiagramShape_NetworkBus.BusState busState)
        {
            this.Initial();
            this._networkBus = new DiagramShape_NetworkBus(id, busState)
            {
                Width = WIDTH
            };
            this._networkName = new DiagramShape_Label(10.5f, System.Drawing.FontStyle.Regular, DPI.LogicalToDeviceUnits(90));

            //連上網路時, 才能點選network bus, 線斷掉就鎖住, 以免後續操作觸發其他事件
            if (busState == DiagramShape_NetworkBus.BusState.Connected)
            {
                this._networkName.CanSelect = true;
            }
            else
            {
                this._networkName.CanSelect = false;
            }
            // The Id setter runs after the state check and sets CanSelect again from whether id is
            // empty, so the final value follows id.
            this.Id = id;
            this.Redraw();
        }

        #endregion 建構函式

        #region Public

        public DiagramShape_NetworkBus GetNetworkBus()
        {
            return this._networkBus;
        }

        #endregion Public

        #region Public Methods — 畫面基礎: 繪製元件 / 移除元件 / 修改元件

        /// <summary>
        /// 1. 繪製畫面
        /// 2. 設置container和元件屬性
        /// </summary>
        public void Redraw()
        {
            // Shapes are added only if they are missing, so calling Redraw again does not
            // duplicate them.
            if (!this.Items.Any(x => x == this._networkName))
            {
                this.Items.Add(this._networkName);
            }
            if (!this.Items.Any(x => x == this._networkBus))
            {
                this.Items.Add(this._networkBus);
            }
            this.Alignment();
            this._networkName.Appearance.ForeColor = System.Drawing.Color.Red;
        }

        public void SetNetworkBusShapeSelectable(bool canSelect)
        {
            this._networkBus.CanSelect = canSelect;
        }

        #endregion Public Methods — 畫面基礎: 繪製元件 / 移除元件 / 修改元件

        #region Private Methods

        private void Alignment()
        {
            // Without a parent the width set in Initial (800) is kept; otherwise the bus spans the
            // parent's width minus one padding.
            if (this.ParentItem != null)
            {
                this.Width = this.ParentItem.Width - DiagramParameters.PADDING_SIZE;
            }

            // The label occupies the left NETWORKNAME_OFFSET units, and the bus starts exactly
            // where the label ends.
            this._networkName.Height = 0;
            this._networkName.X = 0;
            this._networkName.Width = DiagramParameters.NETWORKNAME_OFFSET;

            this._networkBus.X = DiagramParameters.NETWORKNAME_OFFSET;
            // With the container height of 20, the bus top sits at 10 minus the bus height.
            this._networkBus.Y = this.Height / 2 - this._networkBus.Height;
            // For a width of 800, an offset of 100 and a padding of 10, the bus is 800 − 100 − 20
            // = 680 wide.
            this._networkBus.Width = this.Width - DiagramParameters.NETWORKNAME_OFFSET - (2 * DiagramParameters.PADDING_SIZE);
        }

        /// <summary>
        /// 初始化畫面設置
        /// </summary>
        private void Initial()
        {
            this.Padding = new System.Windows.Forms.Padding(DiagramParameters.PADDING_SIZE);
            this.Width = WIDTH;
            this.Height = HEIGHT;
            //應用layout前必須先禁止此功能
            this.CanResize = false;
            this.Appearance.BackColor = AutoColorDefine.FromSkin.TRANSPARENT;
            //禁止添加元件到此container
            this.CanAddItems = false;
            //禁止編輯
            this.CanEdit = false;
            //禁止Container一起被選中, 只有子元件可以被選中
            this.CanSelect = false;
            // Only the label and the bus shape are selectable; the container itself stays
            // unselectable.
            this.ItemsCanSelect = true;
            //禁止被移動
            this.CanMove = false;
            //邊線與背景色與透明
            this.Appearance.BorderSize = 0;
            this.Appearance.BorderColor = AutoColorDefine.FromSkin.TRANSPARENT;
            //拖動模式: 僅由標題
            this.DragMode = ContainerDragMode.ByHeader;
            //連線點
            this.CanAttachConnectorBeginPoint = false;
            this.CanAttachConnectorEndPoint = false;
            // With no connection points and both connector ends blocked, connectors cannot attach
            // to the container itself.
            this.ConnectionPoints = null;
        }

        #endregion Private Methods
    }
}
