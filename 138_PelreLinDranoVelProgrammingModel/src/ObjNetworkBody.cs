using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 邏輯圖程式元件.
    /// </summary>
    public sealed class ObjNetworkBody : ObjectBase, IRendering, IColorProperty
    {
        /// <summary>
        /// LD 顏色設定
        /// </summary>
        private Dictionary<int, System.Drawing.Color> colors;

        /// <summary>
        /// 水平矩形資訊
        /// </summary>
        private Rect horizontalRectInfo = Rect.Empty;
        #region Public Property

        /// <summary>
        /// 取得物件類型.
        /// </summary>
        /// <value>物件類型.</value>
        public override OBJECT_TYPE ObjectType
        {
            get { return OBJECT_TYPE.OBJECT_NETWORK_BODY; }
        }

        /// <summary>
        /// Get Select Block Brush
        /// </summary>
        /// <value>
        /// 物件塊選取顏色
        /// </value>
        public override System.Windows.Media.SolidColorBrush SelectedBrush
        {
            get
            {
                if (this.selectedBrush == null)
                {
                    this.selectedBrush = ColorPattern.SolidBrushSnow;
                }

                return selectedBrush;
            }
        }

        /// <summary>
        /// Get Unselect Block Brush
        /// </summary>
        /// <value>
        /// 物件塊非選取顏色
        /// </value>
        public override System.Windows.Media.SolidColorBrush UnSelectedBrush
        {
            get
            {
                if (this.unSelectedBrush == null)
                {
                    this.unSelectedBrush = ColorPattern.SolidBrushWhile;
                }

                return this.unSelectedBrush;
            }
        }

        /// <summary>
        /// 設定或取得Y
        /// </summary>
        /// <value>
        /// 垂直座標位置
        /// </value>
        public override double Y
        {
            get
            {
                return base.Y;
            }

            set
            {
                // Each setter calls InvalidateVisual so a move or resize is redrawn without a
                // separate call.
                base.Y = value;
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// 設定或取得Height
        /// </summary>
        /// <value>
        /// 物件高度
        /// </value>
        public override double Height
        {
            get { return base.Height; }
            set
            {
                base.Height = value;
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// 設定或取得Width
        /// </summary>
        /// <value>
        /// 物件寬度
        /// </value>
        public override double Width
        {
            get
            {
                return base.Width;
            }

            set
            {
                base.Width = value;
                this.InvalidateVisual();
            }
        }

        /// <summary>
        /// 網路改變輸入幾何
        /// </summary>
        /// <value>
        /// 特例觸發水平長度輸入幾何
        /// </value>
        public Rect HorizontalRectInfo
        {
            get
            {
                return this.horizontalRectInfo;
            }

            set
            {
                // The Empty assignment is overwritten right away, so the stored value is always
                // the one passed in.
                this.horizontalRectInfo = Rect.Empty;
                this.horizontalRectInfo = value;
            }
        }
        #endregion public property

        #region PUBLIC METHOD

        /// <summary>
        /// 初始化 ID 座標 大小 與初始顏色.
        /// </summary>
        /// <param name="colors">LD 顏色設定.</param>
        /// <param name="id">Element的ID.</param>
        /// <param name="x">Element的座標X.</param>
        /// <param name="y">Element的座標y.</param>
        /// <param name="width">Element的寬度.</param>
        /// <param name="height">Element的高度.</param>
        /// <param name="colorBrush">Element的顏色.</param>
        /// <seealso cref="ObjectBase"/>
        /// <seealso cref="PelreLin.DranoVel.Programming.Utility.GraphicDefition.IRendering"/>
        public ObjNetworkBody(Dictionary<int, System.Drawing.Color> colors, long id, double x, double y, double width, double height, SolidColorBrush colorBrush)
        {
            this.colors = colors;
            this.ID = id;
            // Initial goes through the overriding setters, so each of Y, Width and Height calls
            // InvalidateVisual during construction.
            this.Initial(x, y, width, height);
            // Set after Initial so it replaces the ActiveFillBrush that Initial assigns; the other
            // constructor keeps that default.
            this.Fill = colorBrush;
        }

        public ObjNetworkBody(Dictionary<int, System.Drawing.Color> colors, long id, double x, double y, double width, double height)
        {
            this.colors = colors;
            this.ID = id;
            this.Initial(x, y, width, height);
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="ObjNetworkBody"/> class.
        /// 擺脫<see cref="ObjNetworkBody"/>型別
        /// </summary>
        ~ObjNetworkBody()
        {
        }

        /// <summary>
        /// Here will release the objects in memory.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The flag makes a second Dispose call do nothing; it is set only after base.Dispose
            // returns.
            if (this._isDisposed)
            {
                return;
            }

            if (disposing)
            {
                ////// free managed objects here.
                this.RenderingShape = null;
                this.Fill = null;
            }

            base.Dispose(disposing);

            this._isDisposed = true;
        }

        /// <summary>
        /// 取得LD顏色設定
        /// </summary>
        /// <returns>Dictionary color</returns>
        public override Dictionary<int, System.Drawing.Color> GetColors()
        {
            return this.colors;
        }

        /// <summary>
        /// 繪圖
        /// </summary>
        /// <param name="drawingContext">繪圖參照</param>
        /// <param name="isRealtimeSynchronization">是否連接監控</param>
        public void RenderCanvas(DrawingContext drawingContext, bool isRealtimeSynchronization = true)
        {
            if (Visibility == Visibility.Hidden)
            {
                return;
            }

            // Negative heights are written back as zero so both the stored Height and the drawn
            // Rect stay valid. The write also calls InvalidateVisual.
            this.Height = this.Height < 0 ? 0 : this.Height;
            Rect rect = new Rect(this.X, this.Y, this.Width, this.Height);

            ////新增水平按鈕特例觸發綠色軌跡做碰撞處理
            if (this.horizontalRectInfo.Width != 0 && double.IsInfinity(this.horizontalRectInfo.Width) == false && this.horizontalRectInfo != Rect.Empty)
            {
                rect.X = this.horizontalRectInfo.X;
                rect.Width = this.horizontalRectInfo.Width;
            }

            Pen borderPen = new Pen(ColorPattern.NetworkBorder, this.StrokeThickness);

            drawingContext.DrawRectangle(this.Fill, borderPen, rect);
        }

        #region Property Method
        /// <summary>
        /// Enable status of the stroke brush.
        /// </summary>
        /// <returns>Brush.</returns>
        public override System.Windows.Media.SolidColorBrush EnableStrokeBrush()
        {
            return ColorPattern.EnabledStroke;
        }

        /// <summary>
        /// Disable status of the stroke brush.
        /// </summary>
        /// <returns>Brush.</returns>
        public override System.Windows.Media.SolidColorBrush DisableStrokeBrush()
        {
            // Returns the enabled stroke too, so a network body's border color never depends on
            // the enable state.
            return ColorPattern.EnabledStroke;
        }

        /// <summary>
        /// Fill brush.
        /// </summary>
        /// <returns>Brush.</returns>
        public override System.Windows.Media.SolidColorBrush FillBrush()
        {
            return ColorPattern.InactiveBlock;
        }

        /// <summary>
        /// Active fill brush.
        /// </summary>
        /// <returns>Brush.</returns>
        public override System.Windows.Media.SolidColorBrush ActiveFillBrush()
        {
            return ColorPattern.ToMediaColorBrush(ColorPattern.ENUM_LD_COLOR.ACTIVE_FILL);
        }

        /// <summary>
        /// Inactive fill brush.
        /// </summary>
        /// <returns>Brush.</returns>
        public override System.Windows.Media.SolidColorBrush InactiveFillBrush()
        {
            return ColorPattern.ToMediaColorBrush(ColorPattern.ENUM_LD_COLOR.INACTIVE_FILL);
        }

        /// <summary>
        /// Disable active fill brush.
        /// </summary>
        /// <returns>Brush.</returns>
        public override System.Windows.Media.SolidColorBrush DisableActiveFillBrush()
        {
            return ColorPattern.ToMediaColorBrush(ColorPattern.ENUM_LD_COLOR.DISABLE_ACTIVE_FILL);
        }

        /// <summary>
        /// Disable inactive fill brush.
        /// </summary>
        /// <returns>Brush.</returns>
        public override System.Windows.Media.SolidColorBrush DisableInactiveFillBrush()
        {
            return ColorPattern.ToMediaColorBrush(ColorPattern.ENUM_LD_COLOR.DISABLE_INACTIVE_FILL);
        }
        #endregion property method
        #endregion Public Method

        #region PRIVATE METHOD
        /// <summary>
        /// Initializes the specified x.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <param name="width">The width.</param>
        /// <param name="height">The height.</param>
        private void Initial(double x, double y, double width, double height)
        {
            this.X = x;
            this.Y = y;
            this.Width = width;
            this.Height = height;
            this.Fill = this.ActiveFillBrush();
            this.Stroke = this.EnableStrokeBrush();
            this.StrokeThickness = 1;
            // Dash and gap of one unit each give a dotted border.
            DoubleCollection dashArray = new DoubleCollection(new double[] { 1, 1, 1, 1 });
            this.StrokeDashArray = dashArray;
        }

        #endregion private method
    }
}
