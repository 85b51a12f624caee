/*
 * Models a contact element of a diagram. It turns a CONTACT_TYPE into instruction text and a
 * marker letter, decides whether the connection passes through it, computes hit and arrow
 * rectangles, and draws its symbol. Every geometry getter works out its result on demand from the
 * inherited X, Y, Width and Height. It does so through LineY, the vertical middle, and SegmentLen,
 * the length of each lead beside the central symbol, so position and size must be set before
 * rectangles are read or the object is rendered. The rectangle fields are reused between reads,
 * and RenderCanvas refreshes ConnectionHighlightRect from HighlightArea on each draw.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.Address;
using System.Windows.Media.Imaging;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// TriggerCondition holds a CONTACT_TYPE as an int, and every switch and comparison below casts
    /// it back. A value outside the six known types therefore matches no case in any of them.
    /// </summary>
    public sealed class ObjContact : ObjOnlineBoolean, IDebug, IKeyInInstruction, IPosition, IRendering
    {
        /// @brief 垂直線上下偏移量
        private const int vlineYoffset = 3;
        /// @brief 垂直線尺寸偏移量
        private const int vlineHeightOffset = 3;
        /// @brief 拼音
        private string instruction = string.Empty;
        /// @brief 左側碰撞區
        private Rect leftHitRect = Rect.Empty;
        /// @brief 右側碰撞區
        private Rect rightHitRect = Rect.Empty;
        /// @brief 左側碰撞箭頭
        private Rect leftHitArrow = Rect.Empty;
        /// @brief 右側碰撞箭頭
        private Rect rightHitArrow = Rect.Empty;
        /// @brief 箭頭指上方塊
        private Rect upHitArrow = Rect.Empty;
        /// @brief 箭頭指下方塊
        private Rect downHitArrow = Rect.Empty;
        /// @brief 向右上方碰撞箭頭
        private Rect topRightHitArrow = Rect.Empty;
        /// @brief 向右下方碰撞箭頭
        private Rect bottomRightHitArrow = Rect.Empty;
        /// @brief 接點類型編輯區域
        private Rect contactTypeEditArea = new Rect();

        /// <summary>
        /// 取得物件識別類型
        /// </summary>
        /// <value>
        /// 物件識別類型
        /// </value>
        public override OBJECT_TYPE ObjectType
        {
            get { return OBJECT_TYPE.OBJECT_CONTACT; }
        }

        /// <summary>
        /// 取得觸發條件翻譯後的拼音文字
        /// </summary>
        /// <value>
        /// 觸發條件翻譯後的拼音文字
        /// </value>
        public string Instruction
        {
            get
            {
                // Each of the six contact types maps to its InstructionPattern text, which is kept
                // in the instruction field. A value that matches no case returns whatever text an
                // earlier read stored, or the field's initial value if none has.
                switch ((CONTACT_TYPE)this.TriggerCondition)
                {
                    case CONTACT_TYPE.ST_OPEN:
                    {
                        this.instruction = InstructionPattern.CONTACT_OPEN;
                        break;
                    }

                    case CONTACT_TYPE.ST_CLOSE:
                    {
                        this.instruction = InstructionPattern.CONTACT_CLOSE;
                        break;
                    }

                    case CONTACT_TYPE.ST_ASCEND:
                    {
                        this.instruction = InstructionPattern.CONTACT_ASCEND;
                        break;
                    }

                    case CONTACT_TYPE.ST_DESCEND:
                    {
                        this.instruction = InstructionPattern.CONTACT_DESCEND;
                        break;
                    }

                    case CONTACT_TYPE.ST_ASCEND_NOT:
                    {
                        this.instruction = InstructionPattern.CONTACT_ASCEND_NOT;
                        break;
                    }

                    case CONTACT_TYPE.ST_DESCEND_NOT:
                    {
                        this.instruction = InstructionPattern.CONTACT_DESCEND_NOT;
                        break;
                    }
                }

                return this.instruction;
            }
        }

        /// <summary>
        /// 取得或設定高亮區域
        /// </summary>
        /// <value>
        /// 高亮區域
        /// </value>
        public override Rect HighlightArea
        {
            get
            {
                // The area spans the central symbol between the two leads for the full height, so
                // its width equals Width minus twice SegmentLen, which is
                // OBJECT_TRIGGER_ELEM_WIDTH. For example, X 10, Width 100 and an element width of
                // 40 give SegmentLen 30 and an area from 40 to 80.
                double lineY = this.LineY;
                Point subStart = new Point(this.X + this.SegmentLen, lineY);
                Point subEnd = new Point(this.X + (this.Width - this.SegmentLen), lineY);

                Point highlightStart = new Point(subStart.X, this.Y);
                Point highlightEnd = new Point(subEnd.X, this.Y + this.Height);

                // The inherited highlightArea field is changed in place and then returned; because
                // Rect is a struct, the caller gets a copy and not the field itself.
                this.highlightArea.X = highlightStart.X;
                this.highlightArea.Y = highlightStart.Y;
                this.highlightArea.Width = highlightEnd.X - highlightStart.X;
                this.highlightArea.Height = highlightEnd.Y - highlightStart.Y;

                return this.highlightArea;
            }

            // Assignments are discarded, because the getter recomputes the area from position and
            // size on every read.
            set
            {
            }
        }

        /// <summary>
        /// 取得或設定接點類型編輯區域
        /// </summary>
        /// <value>
        /// 接點類型編輯區域
        /// </value>
        public Rect ContactTypeEditArea
        {
            get
            {
                double lineY = this.LineY;
                Point subStart = new Point(this.X + this.SegmentLen, lineY);
                Point subEnd = new Point(this.X + (this.Width - this.SegmentLen), lineY);

                Point highlightStart = new Point(subStart.X, this.Y);
                Point highlightEnd = new Point(subEnd.X, this.Y + this.Height);

                // Starts from the same span as HighlightArea, then trims one unit on the left and
                // grows one unit up and one unit down. Each value is clamped at zero, because a
                // WPF Rect throws on a negative Width or Height. For example, a highlight of 40,20
                // sized 40x30 becomes 41,19 sized 39x32.
                this.contactTypeEditArea.X = highlightStart.X + 1 < 0 ? 0 : highlightStart.X + 1;
                this.contactTypeEditArea.Y = highlightStart.Y - 1 < 0 ? 0 : highlightStart.Y - 1;
                this.contactTypeEditArea.Width = highlightEnd.X - highlightStart.X - 1 < 0 ? 0 : highlightEnd.X - highlightStart.X - 1;
                this.contactTypeEditArea.Height = highlightEnd.Y - highlightStart.Y + 2 < 0 ? 0 : highlightEnd.Y - highlightStart.Y + 2;

                return this.contactTypeEditArea;
            }
        }

        /// <summary>
        /// 左碰撞
        /// </summary>
        /// <value>
        /// 左碰撞區域
        /// </value>
        public Rect LeftHitRect
        {
            get
            {
                double lineY = this.LineY;
                // Covers a band CONTACT_HITLINE_HEIGHT tall, centred on LineY, running from the
                // left edge across two fifths of Width. With Width 100 that is 40 units, which
                // goes past a 30-unit lead into the symbol.
                Point tempStart = new Point(this.X, lineY - (BlockSize.CONTACT_HITLINE_HEIGHT / 2));
                Point tempEnd = new Point(this.X + ((this.Width * 2) / 5), lineY + (BlockSize.CONTACT_HITLINE_HEIGHT / 2));

                // Members of Rect.Empty cannot be set, since WPF throws on that. The first read
                // therefore builds a new Rect, and later reads update the stored one in place; the
                // other hit getters below follow the same pattern.
                if (this.leftHitRect == Rect.Empty)
                {
                    this.leftHitRect = new Rect(tempStart.X, tempStart.Y, tempEnd.X - tempStart.X, tempEnd.Y - tempStart.Y);
                }
                else
                {
                    this.leftHitRect.X = tempStart.X;
                    this.leftHitRect.Y = tempStart.Y;
                    this.leftHitRect.Width = tempEnd.X - tempStart.X;
                    this.leftHitRect.Height = tempEnd.Y - tempStart.Y;
                }

                return this.leftHitRect;
            }
        }

        /// <summary>
        /// 右碰撞
        /// </summary>
        /// <value>
        /// 右碰撞區域
        /// </value>
        public Rect RightHitRect
        {
            get
            {
                double lineY = this.LineY;
                // Unlike the left band, this one covers exactly the right lead, from X + Width -
                // SegmentLen to the right edge. With X 10, Width 100 and SegmentLen 30, that is 80
                // to 110.
                Point tempStart = new Point(this.X + (this.Width - this.SegmentLen), lineY - (BlockSize.CONTACT_HITLINE_HEIGHT / 2));
                Point tempEnd = new Point(this.X + this.Width, lineY + (BlockSize.CONTACT_HITLINE_HEIGHT / 2));

                if (this.rightHitRect == Rect.Empty)
                {
                    this.rightHitRect = new Rect(tempStart.X, tempStart.Y, tempEnd.X - tempStart.X, tempEnd.Y - tempStart.Y);
                }
                else
                {
                    this.rightHitRect.X = tempStart.X;
                    this.rightHitRect.Y = tempStart.Y;
                    this.rightHitRect.Width = tempEnd.X - tempStart.X;
                    this.rightHitRect.Height = tempEnd.Y - tempStart.Y;
                }

                return this.rightHitRect;
            }
        }

        /// <summary>
        /// 左碰撞到箭頭
        /// </summary>
        /// <value>
        /// 左碰撞箭頭
        /// </value>
        public Rect LeftHitArrow
        {
            get
            {
                double lineY = this.LineY;
                Point tempStart = new Point(this.X, lineY);

                if (this.leftHitArrow == Rect.Empty)
                {
                    // Places a HIT_ARROW_SIZE box BASE_SPACE in from the left edge, centred
                    // vertically on the wire.
                    this.leftHitArrow = new Rect(
                        tempStart.X + BlockSize.BASE_SPACE,
                         tempStart.Y - (BlockSize.HIT_ARROW_SIZE.Height / 2),
                         BlockSize.HIT_ARROW_SIZE.Width,
                         BlockSize.HIT_ARROW_SIZE.Height);
                }
                else
                {
                    // Only the position is refreshed on later reads; the width and height set when
                    // the rect was first built are kept.
                    this.leftHitArrow.X = tempStart.X + BlockSize.BASE_SPACE;
                    this.leftHitArrow.Y = tempStart.Y - (BlockSize.HIT_ARROW_SIZE.Height / 2);
                }

                return this.leftHitArrow;
            }
        }


        /// <summary>
        /// 右碰撞到箭頭
        /// </summary>
        /// <value>
        /// 右碰撞箭頭
        /// </value>
        public Rect RightHitArrow
        {
            get
            {
                double lineY = this.LineY;
                Point tempStart = new Point(this.X + this.Width, lineY);

                if (this.rightHitArrow == Rect.Empty)
                {
                    // Mirrors LeftHitArrow: the box ends BASE_SPACE before the right edge, so its
                    // left side sits at X + Width - BASE_SPACE - arrow width.
                    this.rightHitArrow = new Rect(
                        tempStart.X - BlockSize.BASE_SPACE - BlockSize.HIT_ARROW_SIZE.Width,
                        tempStart.Y - (BlockSize.HIT_ARROW_SIZE.Height / 2),
                        BlockSize.HIT_ARROW_SIZE.Width,
                        BlockSize.HIT_ARROW_SIZE.Height);
                }
                else
                {
                    this.rightHitArrow.X = tempStart.X - BlockSize.BASE_SPACE - BlockSize.HIT_ARROW_SIZE.Width;
                    this.rightHitArrow.Y = tempStart.Y - (BlockSize.HIT_ARROW_SIZE.Height / 2);
                }

                return this.rightHitArrow;
            }
        }

        /// <summary>
        /// 上碰撞到箭頭
        /// </summary>
        /// <value>
        /// 上碰撞箭頭
        /// </value>
        public Rect UpHitArrow
        {
            get
            {
                double lineY = this.LineY;
                Point tempStart = new Point(this.X, lineY);
                // The horizontal offset is twice BASE_SPACE plus CONTACT_HITLINE_HEIGHT from the
                // left edge. DownHitArrow uses the same offset, so the two arrows line up in one
                // column.
                double tempXOffset = BlockSize.BASE_SPACE + BlockSize.CONTACT_HITLINE_HEIGHT;
                double upArrowPositionX = tempStart.X + tempXOffset + BlockSize.BASE_SPACE;
                // Subtracting the arrow height as well moves the whole box above the wire, so its
                // bottom edge ends ARROW_UP_DOWN_SPACE above LineY.
                double upArrowPositionY = lineY - BlockSize.ARROW_UP_DOWN_SPACE - BlockSize.HIT_ARROW_SIZE.Height;

                if (this.upHitArrow == Rect.Empty)
                {
                    this.upHitArrow = new Rect(upArrowPositionX, upArrowPositionY, BlockSize.HIT_ARROW_SIZE.Width, BlockSize.HIT_ARROW_SIZE.Height);
                }
                else
                {
                    this.upHitArrow.X = upArrowPositionX;
                    this.upHitArrow.Y = upArrowPositionY;
                }

                return this.upHitArrow;
            }
        }

        /// <summary>
        /// 下碰撞到箭頭
        /// </summary>
        /// <value>
        /// 下碰撞箭頭
        /// </value>
        public Rect DownHitArrow
        {
            get
            {
                double lineY = this.LineY;
                Point tempStart = new Point(this.X, lineY);
                double tempXOffset = BlockSize.BASE_SPACE + BlockSize.CONTACT_HITLINE_HEIGHT;
                double upArrowPositionX = tempStart.X + tempXOffset + BlockSize.BASE_SPACE;
                // The top edge starts ARROW_UP_DOWN_SPACE below the wire, mirroring UpHitArrow's
                // gap above it, and the X value is shared with UpHitArrow despite the variable
                // name.
                double upArrowPositionY = lineY + BlockSize.ARROW_UP_DOWN_SPACE;

                if (this.downHitArrow == Rect.Empty)
                {
                    this.downHitArrow = new Rect(upArrowPositionX, upArrowPositionY, BlockSize.HIT_ARROW_SIZE.Width, BlockSize.HIT_ARROW_SIZE.Height);
                }
                else
                {
                    this.downHitArrow.X = upArrowPositionX;
                    this.downHitArrow.Y = upArrowPositionY;
                }

                return this.downHitArrow;
            }
        }

        public Rect TopRightHitArrow
        {
            get
            {
                double lineY = this.LineY;
                Point tempStart = new Point(this.X + this.Width, lineY);

                if (this.topRightHitArrow == Rect.Empty)
                {
                    // Subtracting two arrow widths plus BASE_SPACE from the right edge puts this
                    // box directly left of RightHitArrow. Subtracting BASE_SPACE and the arrow
                    // height from LineY puts its bottom edge BASE_SPACE above the wire.
                    this.topRightHitArrow = new Rect(
                        tempStart.X - BlockSize.BASE_SPACE - (BlockSize.HIT_ARROW_SIZE.Width * 2),
                        lineY - BlockSize.BASE_SPACE - BlockSize.HIT_ARROW_SIZE.Height,
                        BlockSize.HIT_ARROW_SIZE.Width,
                        BlockSize.HIT_ARROW_SIZE.Height);
                }
                else
                {
                    this.topRightHitArrow.X = tempStart.X - BlockSize.BASE_SPACE - (BlockSize.HIT_ARROW_SIZE.Width * 2);
                    this.topRightHitArrow.Y = lineY - BlockSize.BASE_SPACE - BlockSize.HIT_ARROW_SIZE.Height;
                }

                return this.topRightHitArrow;
            }
        }

        public Rect BottomRightHitArrow
        {
            get
            {
                double lineY = this.LineY;
                Point tempStart = new Point(this.X + this.Width, lineY);

                if (this.bottomRightHitArrow == Rect.Empty)
                {
                    // Uses the same column as TopRightHitArrow, with its top edge BASE_SPACE below
                    // the wire.
                    this.bottomRightHitArrow = new Rect(
                        tempStart.X - BlockSize.BASE_SPACE - (BlockSize.HIT_ARROW_SIZE.Width * 2),
                        lineY + BlockSize.BASE_SPACE,
                        BlockSize.HIT_ARROW_SIZE.Width,
                        BlockSize.HIT_ARROW_SIZE.Height);
                }
                else
                {
                    this.bottomRightHitArrow.X = tempStart.X - BlockSize.BASE_SPACE - (BlockSize.HIT_ARROW_SIZE.Width * 2);
                    this.bottomRightHitArrow.Y = lineY + BlockSize.BASE_SPACE;
                }

                return this.bottomRightHitArrow;
            }
        }

        /// <summary>
        /// 取得或設定本物件觸發條件
        /// </summary>
        /// <value>
        /// 本物件觸發條件
        /// </value>
        public int TriggerCondition { get; set; }

        /// <summary>
        /// 取得線段長度。
        /// </summary>
        /// <value>
        /// 線段長度
        /// </value>
        public double SegmentLen
        {
            // Each lead gets half of what Width leaves after the central symbol; Width 100 and an
            // element width of 40 give 30. A Width below the element width yields a negative
            // length.
            get { return (this.Width - BlockSize.OBJECT_TRIGGER_ELEM_WIDTH) / 2; }
        }

        /// <summary>
        /// 取得縱軸座標Y值(除去Y上方偏移量外)
        /// </summary>
        /// <value>
        /// 縱軸座標Y值(除去Y上方偏移量外)
        /// </value>
        public double LineY
        {
            get
            {
                // This is the vertical middle of the object, where both leads are drawn and all
                // hit areas are centred; Y 20 and Height 30 give 35.
                return this.Y + (this.Height / 2);
            }
        }

        /// <summary>
        /// 取得線段起始座標
        /// </summary>
        /// <value>
        /// 線段起始座標
        /// </value>
        public Point LineStartPosition
        {
            get
            {
                double lineY = this.LineY;
                // The left end of the left lead, at wire height.
                return new Point(this.X, lineY);
            }
        }

        /// <summary>
        /// 初始化 ID、觸發條件與入線狀態。
        /// </summary>
        /// <param name="id">元件 ID</param>
        /// <param name="triggerCondition">觸發條件</param>
        /// <param name="isEnable">入線狀態</param>
        public ObjContact(long id, CONTACT_TYPE triggerCondition, bool isEnable)
            : base(id)
        {
            this.TriggerCondition = (int)triggerCondition;
            this.StrokeThickness = DrawPattern.StrokeThickness;

            //// 初始化，不然無顏色顯示
            SyncColors(isEnable);

            //// 在Windows Render畫面初始完成後，再次更新物件Stroke
            //// 修正偶爾打開專案物件顏色不能帶入設定檔與Highlight物件的顏色，先完成初始化，在Render顏色即可帶入正確顏色
            System.Windows.Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                // This second call runs later from the UI dispatcher queue, after the constructor
                // returns, and reuses the isEnable value captured at construction. Because the
                // queue is reached through Application.Current, an instance can only be built
                // while a WPF Application exists.
                SyncColors(isEnable);
            }));
        }

        /// <summary>
        /// 設定顏色
        /// </summary>
        /// <param name="isEnable">入線狀態</param>
        private void SyncColors(bool isEnable)
        {
            // Stroke follows the enable flag, while Fill is set to the inherited HitBrush in both
            // cases.
            if (isEnable == true)
            {
                this.Stroke = EnableStrokeBrush();
            }
            else
            {
                this.Stroke = DisableStrokeBrush();
            }

            this.Fill = this.HitBrush;
        }

        /// <summary>
        /// 利用傳入值設置觸發類型。
        /// </summary>
        /// <param name="triggerCondition">設定欲匯入的觸發條件</param>
        public void SetContactType(CONTACT_TYPE triggerCondition)
        {
            // No redraw is requested here; the next RenderCanvas, Instruction read or
            // IsConnectionON call picks up the new type.
            this.TriggerCondition = (int)triggerCondition;
        }

        /// <summary>
        /// 取得本物件的觸發條件。
        /// </summary>
        /// <returns>本物件的觸發條件</returns>
        public CONTACT_TYPE GetContactType()
        {
            return (CONTACT_TYPE)this.TriggerCondition;
        }

        /// <summary>
        /// 取得觸發條件字串
        /// </summary>
        /// <returns>觸發條件字串</returns>
        private string GetContactTypeString()
        {
            string typeString = string.Empty;

            // Each edge type and its inverted form share a letter, P for rising and N for falling,
            // because RenderCanvas shows the inversion with a slash. Open, close and unknown
            // values leave the text empty, so no letter appears.
            switch ((CONTACT_TYPE)this.TriggerCondition)
            {
                case CONTACT_TYPE.ST_ASCEND:        //// 上升緣觸發
                case CONTACT_TYPE.ST_ASCEND_NOT:    //// [元件反向]上升緣觸發
                    typeString = "P";
                    break;

                case CONTACT_TYPE.ST_DESCEND:       //// 下降緣觸發
                case CONTACT_TYPE.ST_DESCEND_NOT:   //// [元件反向]下降緣觸發
                    typeString = "N";
                    break;
                case CONTACT_TYPE.ST_OPEN:          //// a 接點 (Normal Open)
                case CONTACT_TYPE.ST_CLOSE:         //// b 接點 (Normal Close)
                    break;
            }

            return typeString;
        }

        /// <summary>
        /// 判斷前一個工作元件是否已經Renner to Top，且關聯線已連接此ObjContact結尾
        /// </summary>
        /// <returns>前一個工作元件是否已經Renner to Top</returns>
        protected override bool IsConnectionON()
        {
            // Five types pass the inherited connection state through, and ST_CLOSE inverts it: a
            // true base result gives true for ST_OPEN and false for ST_CLOSE, and a false base
            // result gives the reverse. Any other value returns false, and the base method may be
            // evaluated twice per call.
            bool switchOn = false;

            ////物件類型為開觸發、上升緣觸發、下降緣觸發、上升緣觸發反向、下降緣觸發反向
            if ((this.TriggerCondition == (int)CONTACT_TYPE.ST_OPEN ||
                this.TriggerCondition == (int)CONTACT_TYPE.ST_ASCEND ||
                this.TriggerCondition == (int)CONTACT_TYPE.ST_DESCEND ||
                this.TriggerCondition == (int)CONTACT_TYPE.ST_ASCEND_NOT ||
                this.TriggerCondition == (int)CONTACT_TYPE.ST_DESCEND_NOT) &&
                base.IsConnectionON())
            {
                switchOn = true;
            }

            //// 物件類型為閉觸發
            if (this.TriggerCondition == (int)CONTACT_TYPE.ST_CLOSE &&
                base.IsConnectionON() == false)
            {
                switchOn = true;
            }

            return switchOn;
        }

        /// <summary>
        /// 繪圖
        /// </summary>
        /// <param name="drawingContext">繪圖屬性</param>
        /// <param name="isRealtimeSynchronization">即時監視同步</param>
        public void RenderCanvas(DrawingContext drawingContext, bool isRealtimeSynchronization = true)
        {
            // A zero or negative size draws nothing, and ConnectionHighlightRect is then left as
            // it was.
            if (this.Width <= 0 || this.Height <= 0)
            {
                return;
            }

            // The background strip is inset BORDER_SPACE on each side and filled with the inactive
            // colour; the zero-width pen means no visible outline.
            Rect innerRectangle = new Rect(
                this.X + BlockSize.BORDER_SPACE,
                this.Y,
                this.Width - (BlockSize.BORDER_SPACE * 2),
                this.Height);

            drawingContext.DrawRectangle(ColorPattern.InactiveBlock, new Pen(this.Stroke, 0D), innerRectangle);

            Pen drawPen = new Pen(this.Stroke, DrawPattern.StrokeThickness);

            double lineY = this.LineY;
            Point firstSubStart = new Point(this.X, lineY);
            Point firstSubEnd = new Point(this.X + SegmentLen, lineY);
            drawingContext.DrawLine(drawPen, firstSubStart, firstSubEnd);
            // An XExtendEnd within 0.01 of zero counts as unset, so the right lead stops at X +
            // Width. Otherwise it runs to XExtendEnd; for example, X 10, Width 100 and XExtendEnd
            // 300 draw from 80 to 300.
            double realWidthPlace = Math.Abs(this.XExtendEnd) < 0.01 ? this.X + this.Width : this.XExtendEnd;
            Point secondStart = new Point(this.X + (this.Width - this.SegmentLen), lineY);
            Point secondEnd = new Point(realWidthPlace, lineY);
            drawingContext.DrawLine(drawPen, secondStart, secondEnd);

            // 碰撞區
            this.ConnectionHighlightRect = this.HighlightArea;

            //// 橫向延長線 (即時監視繪製)
            base.RenderCanvas(drawingContext, isRealtimeSynchronization);

            //// 上升緣線條尖嶄化
            Pen sharpnessPen = new Pen(this.Stroke, DrawPattern.SharpnessStrokeThickness);
            // The two bars stand at the inner ends of the leads and stop short of the top and
            // bottom by the two offset constants. Later drawing calls paint over earlier ones, so
            // the bars, slash and letter appear above lines drawn by the base call.
            double middleLeftX = firstSubEnd.X;
            Point middleLeftStart = new Point(middleLeftX, this.Y + vlineYoffset);
            Point middleLeftEnd = new Point(middleLeftX, this.Y + this.Height - vlineHeightOffset);
            drawingContext.DrawLine(sharpnessPen, middleLeftStart, middleLeftEnd);
            double middleRightX = secondStart.X;
            Point middleRightStart = new Point(middleRightX, this.Y + vlineYoffset);
            Point middleRightEnd = new Point(middleRightX, this.Y + this.Height - vlineHeightOffset);
            drawingContext.DrawLine(sharpnessPen, middleRightStart, middleRightEnd);

            //// b 接點或元件反向觸發顯示斜線
            if ((CONTACT_TYPE)this.TriggerCondition == CONTACT_TYPE.ST_CLOSE)
            {
                // For ST_CLOSE the slash runs from two thirds across at the top to one third
                // across at the bottom; with bars at 40 and 80, that is 66.7 down to 53.3.
                Point sideStart = new Point(middleRightStart.X - ((middleRightStart.X - middleLeftStart.X) * (1.0 / 3.0)), this.Y + vlineYoffset);
                Point sideEnd = new Point(middleLeftStart.X + ((middleRightStart.X - middleLeftStart.X) * (1.0 / 3.0)), this.Y + this.Height - vlineHeightOffset);
                drawingContext.DrawLine(drawPen, sideStart, sideEnd);
            }
            else if ((CONTACT_TYPE)this.TriggerCondition == CONTACT_TYPE.ST_ASCEND_NOT ||
                     (CONTACT_TYPE)this.TriggerCondition == CONTACT_TYPE.ST_DESCEND_NOT)
            {
                // The inverted edge types use one fifteenth instead, which gives a nearly
                // bar-to-bar diagonal: bars at 40 and 80 give 77.3 at the top and 42.7 at the
                // bottom.
                Point sideStart = new Point(middleRightStart.X - ((middleRightStart.X - middleLeftStart.X) * (1.0 / 15.0)), this.Y + vlineYoffset);
                Point sideEnd = new Point(middleLeftStart.X + ((middleRightStart.X - middleLeftStart.X) * (1.0 / 15.0)), this.Y + this.Height - vlineHeightOffset);
                drawingContext.DrawLine(drawPen, sideStart, sideEnd);
            }

            // The text uses the Stroke brush, so the letter takes the same enabled or disabled
            // colour as the lines.
            FormattedText formattedText = new FormattedText(
                this.GetContactTypeString(),
                TextPattern.Culture,
                FlowDirection.LeftToRight,
                new Typeface(
                    TextPattern.Instance().FontFamily,
                    FontStyles.Normal,
                    FontWeights.Black,
                    new FontStretch()),
                TextPattern.TextHeight,
                this.Stroke,
                null,
                TextPattern.TextFormatMode);

            // Centres the letter between the bars and within their vertical span; bars at 40 and
            // 80 with text 10 wide put its left edge at 55.
            Point textPosition = new Point(middleLeftStart.X + ((middleRightStart.X - middleLeftStart.X - formattedText.Width) / 2), middleLeftStart.Y + ((middleLeftEnd.Y - middleLeftStart.Y - formattedText.Height) / 2));

            drawingContext.DrawText(formattedText, textPosition);

            // 繪製斷點符號
            if (this.IsBreakPoint)
            {
                // A 12-by-12 icon is placed with its right edge BREAKPOINT_SPACE left of the left
                // bar and its top BREAKPOINT_SPACE above the wire. A new BitmapImage is created on
                // every draw.
                drawingContext.DrawImage(new BitmapImage(
                    new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_BreakPoint.ico")),
                    new Rect(firstSubEnd.X - BlockSize.BREAKPOINT_SPACE - 12, firstSubEnd.Y - BlockSize.BREAKPOINT_SPACE, 12, 12));
            }
        }

        /// <summary>
        /// 差值計算
        /// </summary>
        /// <param name="firstVector">左側座標</param>
        /// <param name="secondVector">右側座標</param>
        /// <param name="by">比例</param>
        /// <returns>差值座標</returns>
        private Point Lerp(Point firstVector, Point secondVector, double by)
        {
            // Interpolates each axis separately with the scalar overload.
            double xx = Lerp(firstVector.X, secondVector.X, by);
            double yy = Lerp(firstVector.Y, secondVector.Y, by);
            return new Point(xx, yy);
        }

        /// <summary>
        /// 差值計算
        /// </summary>
        /// <param name="firstFloat">前值</param>
        /// <param name="secondFloat">後值</param>
        /// <param name="by">比例</param>
        /// <returns>差值</returns>
        private double Lerp(double firstFloat, double secondFloat, double by)
        {
            // A by of 0 returns the first value, 1 returns the second, and values outside 0 to 1
            // extrapolate; Lerp(10, 20, 0.25) gives 12.5.
            return (firstFloat * (1 - by)) + (secondFloat * by);
        }
    }
}
