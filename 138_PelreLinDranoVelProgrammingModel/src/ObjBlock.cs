/*
 * Lays out and draws a rectangular function block on a WPF canvas, with a left connection line, an
 * input pin column, a titled body, an output pin column and a right connection line, all placed
 * around one horizontal base line. The constructor stores the pin lists and sizes, then computes
 * the body height and total width. All layout helpers work from the same shared state:
 * blockBodyArea, inoutEditSize, inoutDescSize, baseLineYoffset, ItemCount and the comment and
 * symbol flags. Because that state is shared, width, height, pin rows and hit areas stay
 * consistent only if they are recomputed together. RenderCanvas first decides whether the first
 * boolean pins are hidden behind EN/ENO, optionally re-syncs the body size, and then draws
 * everything. It also rebuilds the PinsInfo rectangles that PinToolTip later hit-tests, so
 * tooltips reflect the most recent render. UpdateParameters and SetEnEnoType reshape or retype the
 * pins and then recompute the body area the same way.
 */
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Tag.Type;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// ObjBlock class.
    /// </summary>
    public sealed class ObjBlock : ObjShapeBase, IBlockProperties, IDebug, IKeyInInstruction, IPosition, IRendering
    {
        /// <summary>
        /// Extra horizontal room added on the left when the block has no inputs. UpdateBlockWidth
        /// adds it to the total width and GetLeftLineEndX adds it to the body's left edge, so the
        /// two places must change together or the body will drift off its connection lines.
        /// </summary>
        private const double ADDITIONAL_WIDTH_WHEN_NO_INPUT = 15;
        /// <summary>
        /// Controls whether RenderCanvas draws the right connection line. RenderCanvas sets it to
        /// true for add, read and write record blocks before it checks the flag.
        /// </summary>
        private bool isRightLineExist;
        private bool _isShowVarComment;
        /// <summary>
        /// Maps each pin label rectangle drawn by the last RenderCanvas to the pin's full name. It
        /// stays null until the first render, and PinToolTip returns an empty string while it is
        /// null.
        /// </summary>
        private Dictionary<Rect, string> PinsInfo;
        private bool isShowRegisterComment = false;
        public ObjBlock(long id, string ownerName, string blockName,
                        bool isDataTypeSelectable, bool En, bool Eno,
                        bool isOutputQ, bool isPulse, Size inoutEditSize, Size blockBodySize, Size inoutDescSize,
                        int itemCount, List<BlockParameter> inputs, List<BlockParameter> outputs,
                        bool isEnable, bool isEnableEnEnoToggle = false, INSTRUCTION_TYPE instr = INSTRUCTION_TYPE.INSTR_API_BLOCK)
        {
            ID = id;
            // Derives the object kind from the instruction type. This replaces the field
            // initializer's OBJECT_API_BLOCK, and RenderCanvas later branches on the result to
            // choose the EN/ENO labels and whether a right line is drawn.
            objectType = objectType = Utilities.GetObjectType(instr);
            OwnerName = ownerName == null ? string.Empty : ownerName;
            BlockName = blockName == null ? string.Empty : blockName;
            IsDataTypeSelectable = isDataTypeSelectable;
            // EnEnoType starts true only when both En and Eno are true. The two individual flags
            // are kept separately because RenderCanvas can change either one.
            EnEnoType = En & Eno;
            EN_Enabled = En;
            ENO_Enabled = Eno;
            IsOutputQ = isOutputQ;
            IsPulse = isPulse;
            InoutEditSize = inoutEditSize;
            InoutDescSize = inoutDescSize;
            ItemCount = itemCount;
            // Records whether each side has any pins at all. The width formula and both line-end
            // helpers choose their case from these two flags.
            InputExist = inputs.Count > 0 ? true : false;
            OutputExist = outputs.Count > 0 ? true : false;
            Inputs = inputs;
            InputCount = inputs.Count;
            Outputs = outputs;
            OutputCount = outputs.Count;
            // The name lists are a snapshot taken here and are rebuilt by UpdateShapeInfo.
            // Renaming a pin through UpdateParameters(List) alone does not refresh them.
            foreach (BlockParameter param in inputs)
                InputNames.Add(param.Name);
            foreach (BlockParameter param in outputs)
                OutputNames.Add(param.Name);

            IsEnable = isEnable;
            IsEnableEnEnoToggle = isEnableEnEnoToggle;
            // The body width is seeded first, because UpdateBlockWidth below reads
            // blockBodyArea.Width again and also derives the description column width from it.
            blockBodyArea.Width = blockBodySize.Width;
            // At this point symbolMode and the comment flags still hold their field defaults
            // (SM_SYMBOL_ADDRESS and false). A non-selectable block therefore gets height d*2 +
            // d*itemCount; for example d=20 and 3 items give 100. A data-type-selectable block
            // gets d*3 + d*itemCount, which is 120 for the same numbers.
            UpdateBodyAreaAndOffset(IsDataTypeSelectable, IsShowRegisterComment, symbolMode, InoutDescSize.Height, ItemCount);
            Height = blockBodyArea.Height;
            // The total width includes the body, the edit columns and the connection stubs. With
            // inputs and outputs, body 100, edit 50 and connection width C, the result is 200 +
            // 2C.
            Width = UpdateBlockWidth(inoutEditSize.Width, blockBodyArea.Width);
            StrokeThickness = 1;
            SyncColors(isEnable);
            // Queues a second colour sync on the UI dispatcher at Normal priority, so the stroke
            // is applied again after the current dispatcher work finishes. This requires
            // Application.Current to exist when the block is built.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal
                    , new Action(delegate
                    {
                        SyncColors(isEnable);
                    }));
            #region Check Block Is Jump 
            // Marks blocks whose inputs Utilities identifies as jump-related. The flag is only
            // ever set here and cannot be changed from outside, because its setter is private.
            if(Utilities.CheckIsJumpRelatedAPI(Inputs) == true)
            {
                IsJumpRelatedAPI = true;
            }
            #endregion
        }
        #region Public function
        /// <summary>
        /// Always overwrites both ref strings with the name of the first boolean pin on each side,
        /// or with an empty string if there is none. Toggling is allowed when both sides have a
        /// boolean pin. Failing that, it is allowed only for a block whose name equals UNKNOWN_STR
        /// and whose toggle option is enabled.
        /// </summary>
        public bool IsAllowEnEnoToggled(ref string enStr, ref string enoStr)
        {
            bool result = false;
            var checkResultEn = isBooleanPinExist(Inputs, ref enStr);
            var checkResultEno = isBooleanPinExist(Outputs, ref enoStr);
            if (checkResultEn && checkResultEno)
            {
                result = true;
            }
            else if (IsEnableEnEnoToggle && BlockName == GraphicProgCommon.UNKNOWN_STR)
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
            
        }

        /// <summary>
        /// Returns true for any input pin whose name equals firstBooleanInName while EN/ENO is
        /// hidden. That name is refreshed by each call to IsAllowEnEnoToggled, so a stale name can
        /// hide the wrong pin until the next render.
        /// </summary>
        public bool IsHideFirstInPin(string pinName)
        {
            bool IsHide = false;
            if (IsHideEnEno && pinName == firstBooleanInName)
            {
                IsHide = true;
            }
            else
            {
                IsHide = false;
            }
            return IsHide;
        }

        /// <summary>
        /// Works the same way as IsHideFirstInPin, but for the output side, using
        /// firstBooleanOutName.
        /// </summary>
        public bool IsHideFirstOutPin(string pinName)
        {
            bool IsHide = false;
            if (IsHideEnEno && pinName == firstBooleanOutName)
            {
                IsHide = true;
            }
            else
            {
                IsHide = false;
            }
            return IsHide;
        }


        /// <summary>
        /// Chooses the brush from the IsEnable property rather than from the argument, so IsEnable
        /// must already be assigned when this runs, as it is in the constructor.
        /// </summary>
        private void SyncColors(bool isEnable)
        {
            if (IsEnable)
            {
                Stroke = EnableStrokeBrush();
            }
            else
            {
                Stroke = DisableStrokeBrush();
            }
        }
        /// <summary>
        /// 更新區塊寬度
        /// </summary>
        /// <param name="inoutEditWidth">EditWidth</param>
        /// <param name="blockWidth">區塊內容寬</param>
        /// <returns>總體的寬度</returns>
        public double UpdateBlockWidth(double inoutEditWidth, double blockWidth)
        {
            // Returns the total width for the current pin sides. Both sides: body + 2*edit + 2*C.
            // Inputs only: body + edit + 2*C. Outputs only: body + edit + 2*C + 15. Neither: body
            // + 2*C + 15. For example, body 80, edit 40, C 10 and outputs only give 80+40+20+15 =
            // 155.
            double width = 0;
            blockBodyArea.Width = blockWidth;
            if (inputExist && outputExist)
                width = blockBodyArea.Width + inoutEditWidth * 2 + BlockSize.BLOCK_CONNECTION_WIDTH * 2; /// 覆蓋LeftHit與RightHit的寬度總和
            else if (inputExist)
                width = blockBodyArea.Width + inoutEditWidth + BlockSize.BLOCK_CONNECTION_WIDTH * 2; /// 覆蓋一半的LeftHit與整個的RightHit寬度總和
            else if (outputExist)
                width = blockBodyArea.Width + inoutEditWidth + BlockSize.BLOCK_CONNECTION_WIDTH * 2 + ADDITIONAL_WIDTH_WHEN_NO_INPUT; /// 覆蓋一半的RightHit與整個的LeftHit寬度總和
            else
                width = blockBodyArea.Width + BlockSize.BLOCK_CONNECTION_WIDTH * 2 + ADDITIONAL_WIDTH_WHEN_NO_INPUT; /// 至少覆蓋一半的LeftHit與一半的RightHit寬度總和
            // Each side's description text gets half of the body width. RenderCanvas uses this as
            // the maximum width for every pin and EN/ENO label.
            inoutDescSize.Width = blockBodyArea.Width / 2;
            return width;
        }

        /// <summary>
        /// Applies one data type to every input and output. When the source has no accepted-type
        /// list, each pin gets its own one-item list holding its new type. Otherwise all pins share
        /// the same list instance.
        /// </summary>
        public void UpdateParameters(BlockParameter parameter)
        {
            foreach (var input in Inputs)
            {
                input.DataType = parameter.DataType;
                input.AcceptVarTypeList = parameter.AcceptVarTypeList == null ? new List<BaseType>() { input.DataType } : parameter.AcceptVarTypeList;
            }
            foreach (var output in Outputs)
            {
                output.DataType = parameter.DataType;
                output.AcceptVarTypeList = parameter.AcceptVarTypeList == null ? new List<BaseType>() { output.DataType } : parameter.AcceptVarTypeList;
            }
        }

        #region Public function
        /// <summary>
        /// Copies name, type and accepted types by position onto the inputs only. The argument must
        /// therefore hold at least Inputs.Count items, or indexing it throws. A null or empty
        /// source name becomes an empty string.
        /// </summary>
        public void UpdateParameters(List<BlockParameter> parameter)
        {
            for (int i = 0; i < Inputs.Count; i++)
            {
                var input = Inputs[i];
                input.Name = (parameter[i].Name != null && parameter[i].Name != string.Empty) ? parameter[i].Name : string.Empty;
                input.DataType = parameter[i].DataType;
                input.AcceptVarTypeList = parameter[i].AcceptVarTypeList == null ? new List<BaseType>() { input.DataType } : parameter[i].AcceptVarTypeList;
            }
        }

        public void UpdateParameters(List<BlockParameter> inputs, List<BlockParameter> outputs)
        {
            // Resizes Inputs and Outputs to the new counts first. This makes the positional copy
            // below stay in range, because afterwards Inputs.Count equals inputs.Count and
            // Outputs.Count equals outputs.Count.
            UpdateShapeInfo(inputs, outputs);
            var inCount = 0;
            foreach (var input in Inputs)
            {
                // Copies the variable instance, name, type and class by position. Items that
                // UpdateShapeInfo appended are the very objects from the argument lists, so for
                // those items the copy writes each value onto itself.
                input.VarInst = inputs[inCount].VarInst;
                input.Name = inputs[inCount].Name;
                input.DataType = inputs[inCount].DataType;
                input.VariableClass = inputs[inCount].VariableClass;
                input.AcceptVarTypeList = inputs[inCount].AcceptVarTypeList == null ? new List<BaseType>() { input.DataType } : inputs[inCount].AcceptVarTypeList;
                inCount++;
            }
            var outCount = 0;
            foreach (var output in Outputs)
            {
                output.VarInst = outputs[outCount].VarInst;
                output.Name = outputs[outCount].Name;
                output.DataType = outputs[outCount].DataType;
                output.VariableClass = outputs[outCount].VariableClass;
                output.AcceptVarTypeList = outputs[outCount].AcceptVarTypeList == null ? new List<BaseType>() { output.DataType } : outputs[outCount].AcceptVarTypeList;
                outCount++;
            }

            // Passing the fields by ref refreshes firstBooleanInName and firstBooleanOutName to
            // match the new pins before the hide decision is made.
            var checkResultEnable = IsAllowEnEnoToggled(ref firstBooleanInName, ref firstBooleanOutName);
            // If a toggle-capable block is currently in the EN/ENO-off state but the new pins no
            // longer allow toggling, EN and ENO are both forced on. This prevents the block from
            // being left with a hidden pin that cannot be shown again.
            if (EnEnoType == false && IsEnableEnEnoToggle && checkResultEnable == false) //不允許有On/Off切換的狀態,強制讓ON/Off一樣開啟
            {
                EN_Enabled = true;
                ENO_Enabled = true;
                EnEnoType = true;
            }
            // The first boolean pins are hidden only when toggling is enabled, the pins allow it,
            // and EN/ENO is off. In that state the boolean pins themselves carry the enable
            // signal.
            IsHideEnEno = IsEnableEnEnoToggle && checkResultEnable && !EnEnoType;
            // Recomputes the body height and base line offset so that the pin rows match the new
            // counts and the hidden state.
            UpdateBodyAreaAndOffset(IsDataTypeSelectable, IsShowRegisterComment, symbolMode, InoutDescSize.Height, ItemCount, IsHideEnEno);
        }

        /// <summary>
        /// Turns EN and ENO on or off together, then repeats the same hide decision and layout step
        /// as UpdateParameters. It finishes with InvalidateVisual so the element is re-rendered.
        /// </summary>
        public void SetEnEnoType(bool EnEnoType)
        {
            EN_Enabled = EnEnoType;
            ENO_Enabled = EnEnoType;
            this.EnEnoType = EnEnoType;
            var checkResultEnable = IsAllowEnEnoToggled(ref firstBooleanInName, ref firstBooleanOutName);
            IsHideEnEno = IsEnableEnEnoToggle && checkResultEnable && !this.EnEnoType;
            UpdateBodyAreaAndOffset(IsDataTypeSelectable, IsShowRegisterComment, symbolMode, InoutDescSize.Height, ItemCount, IsHideEnEno);
            InvalidateVisual();
        }

        public override bool IsSelected()
        {
            return isSelected;
        }

        public bool IsEnable
        {
            get;
            set;
        } = true;
        #endregion
        #endregion

        #region  IBlockProperties
        public override OBJECT_TYPE ObjectType
        {
            get
            {
                return objectType;
            }
        }
        public string Instruction
        {
            get
            {
                return BlockName;
            }
        }
        /// <summary>
        /// The setter below recomputes the body height only when the value actually changes.
        /// Setting the same value again leaves Height untouched.
        /// </summary>
        public bool IsShowRegisterComment
        {
            get
            {
                return isShowRegisterComment;
            }
            set
            {
                if (isShowRegisterComment != value)
                {
                    isShowRegisterComment = value;
                    // CalculateBodyHeight chooses the per-row multiplier from this flag, so the
                    // flag must be stored before the height is computed.
                    blockBodyArea.Height = CalculateBodyHeight();
                    Height = blockBodyArea.Height;
                }
            }
        }
        public bool IsShowVarComment
        {
            get
            {
                return _isShowVarComment;
            }
            set
            {
                if (value != _isShowVarComment)
                {
                    _isShowVarComment = value;
                    blockBodyArea.Height = CalculateBodyHeight();
                    Height = blockBodyArea.Height;
                }
            }
        }
        /// <summary>
        /// Changing the symbol mode changes the rows per pin in both CalculateBodyHeight and
        /// GetParameterLineY, so the height is recomputed here in the same way as for the comment
        /// flags.
        /// </summary>
        public SYMBOL_MODE SymbolMode
        {
            get { return symbolMode; }
            set
            {
                if (symbolMode != value)
                {
                    symbolMode = value;
                    blockBodyArea.Height = CalculateBodyHeight();
                    Height = blockBodyArea.Height;
                }
            }
        }
        #endregion

        #region ISelectable
        public override Rect HighlightArea
        {
            get
            {
                // Highlights only the body rectangle and not the connection lines. The result is
                // also stored in the rect field.
                Rect blockArea = blockBodyArea;
                rect = new Rect(blockArea.X, blockArea.Y, blockArea.Width, blockArea.Height);
                return rect;
            }
        }
        #endregion

        #region Private Variable
        private OBJECT_TYPE objectType = OBJECT_TYPE.OBJECT_API_BLOCK;
        private string instruction = string.Empty;
        private SYMBOL_MODE symbolMode = SYMBOL_MODE.SM_SYMBOL_ADDRESS;
        #endregion
        #region IKeyInInstruction
        public string OwnerName = string.Empty;
        public string BlockName = string.Empty;
        #endregion

        /// <summary>
        /// The source element the block was made from; null for a block drawn in the editor.
        /// </summary>
        public object OrgData { get; set; }

        #region Block Context
        private List<string> inputNames = new List<string>();
        private List<string> outputNames = new List<string>();
        #endregion
        #region IJumpInfo Context
        public bool IsJumpRelatedAPI { get; private set; } = false;
        #endregion

        #region Private variables
        private double height;
        private double baseLineYoffset;
        private Size inoutEditSize;
        private Size inoutDescSize;
        private int itemCount;
        private bool isDataTypeSelectable;
        private bool inputExist;
        private bool outputExist;
        private string firstBooleanInName = string.Empty;
        private string firstBooleanOutName = string.Empty;
        private Rect leftHitRect = Rect.Empty;
        private Rect rightHitRect = Rect.Empty;
        private Rect leftHitArrow = Rect.Empty;
        private Rect rightHitArrow = Rect.Empty;
        private Rect upHitArrow = Rect.Empty;
        private Rect downHitArrow = Rect.Empty;
        private Brush BlockColor = ColorPattern.InactiveBlock;
        /// <summary>
        /// Public and mutable. Its X and Y are rewritten by each RenderCanvas and each ObjRect
        /// read, so a value read elsewhere can be one render out of date.
        /// </summary>
        public Rect blockBodyArea;
        public bool EN_Enabled { get; set; } = true;
        public bool ENO_Enabled { get; set; } = true;
        #endregion
        #region ISelectableShape

        private Rect rect = Rect.Empty;
        public override double Height
        {
            get
            {
                return height;
            }
            set
            {
                height = value;
            }
        }

        public Rect BlockBodyArea
        {
            get
            {
                return blockBodyArea;
            }
            set
            {
            }
        }

        /// <summary>
        /// Reading this property first repositions the body at the left line end and at Y, so the
        /// returned rectangle follows the block's current X and Y. The setter writes all four
        /// components directly.
        /// </summary>
        public override Rect ObjRect
        {
            get
            {
                blockBodyArea.X = GetLeftLineEndX();
                blockBodyArea.Y = Y;
                return blockBodyArea;
            }
            set
            {
                blockBodyArea.X = value.X;
                blockBodyArea.Y = value.Y;
                blockBodyArea.Width = value.Width;
                blockBodyArea.Height = value.Height;
            }
        }

        /// <summary>
        /// Rect for LeftHit
        /// </summary>
        public Rect LeftHitRect
        {
            get
            {
                // The left hit area runs from X to the body's left edge and is
                // BLOCK_HITLINE_HEIGHT tall, centred on the base line. For example, with a hit
                // height of 6 it spans from LineY-3 to LineY+3.
                Point lp = new Point(X, LineY);
                Point right_lp = new Point(GetLeftLineEndX(), lp.Y);

                Point start = new Point(lp.X, lp.Y - BlockSize.BLOCK_HITLINE_HEIGHT / 2.0);
                Point end = new Point(right_lp.X, right_lp.Y + BlockSize.BLOCK_HITLINE_HEIGHT / 2.0);
                // WPF's Rect.Empty cannot be modified, because setting its properties throws. The
                // cached rectangle is therefore built fresh the first time and only mutated
                // afterwards.
                if (leftHitRect == Rect.Empty)
                    leftHitRect = new Rect(start.X, start.Y, end.X - start.X, end.Y - start.Y);
                else
                {
                    leftHitRect.X = start.X;
                    leftHitRect.Y = start.Y;
                    leftHitRect.Width = end.X - start.X;
                    leftHitRect.Height = end.Y - start.Y;
                }
                return leftHitRect;
            }
        }

        /// <summary>
        /// Rect for RightHit
        /// </summary>
        public Rect RightHitRect
        {
            get
            {
                // Mirrors LeftHitRect on the other side, covering from the body's right edge to X
                // + Width at the same height band.
                double startX = GetRightLineStartX();
                Point rp = new Point(startX, LineY);
                Point right_rp = new Point(X + Width, rp.Y);

                Point start = new Point(rp.X, rp.Y - BlockSize.BLOCK_HITLINE_HEIGHT / 2.0);
                Point end = new Point(right_rp.X, right_rp.Y + BlockSize.BLOCK_HITLINE_HEIGHT / 2.0);
                if (rightHitRect == Rect.Empty)
                    rightHitRect = new Rect(start.X, start.Y, end.X - start.X, end.Y - start.Y);
                else
                {
                    rightHitRect.X = start.X;
                    rightHitRect.Y = start.Y;
                    rightHitRect.Width = end.X - start.X;
                    rightHitRect.Height = end.Y - start.Y;
                }
                return rightHitRect;
            }
        }

        /// <summary>
        /// Arrow Rect for LeftHit
        /// </summary>
        public Rect LeftHitArrow
        {
            get
            {
                Point lp = new Point(X, LineY);
                // The left arrow sits BASE_SPACE inside the block's left edge, centred vertically
                // on the base line. Its size is fixed when it is created, so only its position is
                // updated later.
                double left = lp.X + BlockSize.BASE_SPACE;
                double top = lp.Y - BlockSize.HIT_ARROW_SIZE.Height / 2.0;
                if (leftHitArrow == Rect.Empty)
                    leftHitArrow = new Rect(left, top, BlockSize.HIT_ARROW_SIZE.Width, BlockSize.HIT_ARROW_SIZE.Height);
                else
                {
                    leftHitArrow.X = left;
                    leftHitArrow.Y = top;
                }
                return leftHitArrow;
            }
        }

        /// <summary>
        /// Arrow Rect for RightHit
        /// </summary>
        public Rect RightHitArrow
        {
            get
            {
                // The right arrow's left edge is placed so that the arrow ends BASE_SPACE inside X
                // + Width, mirroring the left arrow.
                Point lp = new Point(X + Width, LineY);
                if (rightHitArrow == Rect.Empty)
                    rightHitArrow = new Rect(lp.X - BlockSize.BASE_SPACE - BlockSize.HIT_ARROW_SIZE.Width, lp.Y - BlockSize.HIT_ARROW_SIZE.Height / 2.0, BlockSize.HIT_ARROW_SIZE.Width, BlockSize.HIT_ARROW_SIZE.Height);
                else
                {
                    rightHitArrow.X = lp.X - BlockSize.BASE_SPACE - BlockSize.HIT_ARROW_SIZE.Width;
                    rightHitArrow.Y = lp.Y - BlockSize.HIT_ARROW_SIZE.Height / 2.0;
                }
                return rightHitArrow;
            }
        }

        /// <summary>
        /// Up Arrow Rect for ADD
        /// </summary>
        public Rect UpHitArrow
        {
            get
            {
                Point lp = new Point(X, LineY);
                double upBlockWidth = BlockSize.HIT_ARROW_SIZE.Width;
                // The up arrow is shifted right by one arrow width from the left arrow's position
                // and sits ARROW_UP_DOWN_SPACE above the base line, measured to its bottom edge.
                double left = lp.X + BlockSize.BASE_SPACE + upBlockWidth;
                double top = lp.Y - BlockSize.ARROW_UP_DOWN_SPACE - BlockSize.HIT_ARROW_SIZE.Height;
                if (upHitArrow == Rect.Empty)
                    upHitArrow = new Rect(left, top, BlockSize.HIT_ARROW_SIZE.Width, BlockSize.HIT_ARROW_SIZE.Height);
                else
                {
                    upHitArrow.X = left;
                    upHitArrow.Y = top;
                }
                return upHitArrow;
            }
        }

        /// <summary>
        /// Down Arrow Rect for RM
        /// </summary>
        public Rect DownHitArrow
        {
            get
            {
                Point lp = new Point(X, LineY);
                double upBlockWidth = BlockSize.HIT_ARROW_SIZE.Width;
                double left = lp.X + BlockSize.BASE_SPACE + upBlockWidth;
                // The down arrow shares the up arrow's X and starts ARROW_UP_DOWN_SPACE below the
                // base line.
                double top = lp.Y + BlockSize.ARROW_UP_DOWN_SPACE;
                if (downHitArrow == Rect.Empty)
                    downHitArrow = new Rect(left, top, BlockSize.HIT_ARROW_SIZE.Width, BlockSize.HIT_ARROW_SIZE.Height);
                else
                {
                    downHitArrow.X = left;
                    downHitArrow.Y = top;
                }
                return downHitArrow;
            }
        }

        /// <summary>
        /// LineStart.Y
        /// </summary>
        public double LineY
        {
            get
            {
                // The base line is where the connection lines and EN/ENO labels sit and where pin
                // rows are measured from. Its offset is 1.5 description heights, or 2.5 for
                // data-type-selectable blocks.
                return Y + BaseLineYoffset;
            }
        }

        /// <summary>
        /// LinkStartPoint Coordinate
        /// </summary>
        public Point LineStartPosition
        {
            get { return new Point(X, LineY); }
        }

        /// <summary>
        /// ConnectStartPoint Coordinate(長方形BLOCK左側中間座標)
        /// </summary>
        public override Point ConnectStart
        {
            get
            {
                connectStart.X = X;
                connectStart.Y = LineY;
                return connectStart;
            }
        }

        /// <summary>
        /// ConnectEndPoint Coordinate(長方形BLOCK右側中間座標)
        /// </summary>
        public override Point ConnectEnd
        {
            get
            {
                connectEnd.X = X + Width;
                connectEnd.Y = LineY;
                return connectEnd;
            }
        }

        /// <summary>
        /// Set by UpdateBodyAreaAndOffset and also by CalculateBodyHeight for non-selectable
        /// blocks, so it changes whenever the body height is recomputed.
        /// </summary>
        public double BaseLineYoffset
        {
            get
            {
                return baseLineYoffset;
            }
            set
            {
                if (baseLineYoffset != value)
                {
                    baseLineYoffset = value;
                }
            }
        }
        public Size InoutEditSize
        {
            get
            {
                return inoutEditSize;
            }
            set
            {
                // Copies the components into the backing struct instead of replacing it. The
                // description column width set by UpdateBlockWidth goes through the same kind of
                // component write.
                inoutEditSize.Width = value.Width;
                inoutEditSize.Height = value.Height;
            }
        }
        public Size InoutDescSize
        {
            get
            {
                return inoutDescSize;
            }
            set
            {
                inoutDescSize.Width = value.Width;
                inoutDescSize.Height = value.Height;
            }
        }
        public int ItemCount
        {
            get
            {
                return itemCount;
            }
            set
            {
                if (itemCount != value)
                {
                    itemCount = value;
                }
            }
        }

        public bool IsDataTypeSelectable
        {
            get
            {
                return isDataTypeSelectable;
            }
            set
            {
                if (isDataTypeSelectable != value)
                {
                    isDataTypeSelectable = value;
                }
            }
        }

        public bool InputExist
        {
            get
            {
                return inputExist;
            }
            set
            {
                if (inputExist != value)
                {
                    inputExist = value;
                }
            }
        }
        public bool OutputExist
        {
            get
            {
                return outputExist;
            }
            set
            {
                if (outputExist != value)
                {
                    outputExist = value;
                }
            }
        }
        #endregion

        #region IBlock interface
        #region Input
        private List<BlockParameter> Inputs;
        public int InputCount
        {
            get
            {
                return inputCount;
            }
            set
            {
                if (inputCount != value)
                {
                    inputCount = value;
                }
            }
        }
        private int inputCount;
        public List<string> InputNames
        {
            get
            {
                return inputNames;
            }
        }
        #endregion
        #region Output
        private List<BlockParameter> Outputs;
        public int OutputCount
        {
            get
            {
                return outputCount;
            }
            set
            {
                if (outputCount != value)
                {
                    outputCount = value;
                }
            }
        }
        private int outputCount;
        public List<string> OutputNames
        {
            get
            {
                return outputNames;
            }
        }
        #endregion
        #endregion

        #region IBlockParameter
        public double NameX
        {
            get
            {
                return InDescX;
            }
        }
        public double NameY
        {
            get
            {
                return Y + 1; ;
            }
        }
        public double InVarX
        {
            get
            {
                // The input variable text starts half a connection width to the right of the
                // block's left edge.
                return X + BlockSize.BLOCK_CONNECTION_WIDTH / 2;
            }
        }
        public double InDescX
        {
            get
            {
                return GetLeftLineEndX() + 1;
            }
        }
        public double OutDescX
        {
            get
            {
                // Right-aligns the output description column one unit inside the body's right
                // edge. It relies on the description width being half the body width.
                return GetLeftLineEndX() + blockBodyArea.Width - InoutDescSize.Width - 1;
            }
        }
        public double OutVarX
        {
            get
            {
                return X + Width - inoutEditSize.Width - BlockSize.BLOCK_CONNECTION_WIDTH / 2;
            }
        }
        public double DescY
        {
            get
            {
                // The description text sits half an edit height above the base line, and the
                // variable text, in VarY, sits half an edit height below it plus one unit.
                return LineY - (inoutEditSize.Height * 0.50);
            }
        }
        public double VarY
        {
            get
            {
                return LineY + (inoutEditSize.Height) * 0.50 + 1;
            }
        }

        #endregion
        #region IPinToolTip
        /// <summary>
        /// Hit-tests the label rectangles recorded by the last render and returns the first match
        /// in dictionary order. The result is empty before the first render and for any pin that
        /// was skipped because it was outside the display area.
        /// </summary>
        public string PinToolTip(Point focusPos)
        {
            string toolTip = string.Empty;
            if (PinsInfo == null) { return toolTip; }
            foreach(var dict in PinsInfo)
            {
                if (dict.Key.Contains(focusPos) == true)
                {
                    toolTip = dict.Value;
                    break;
                }
            }
            return toolTip;
        }
        #endregion
        #region ISupportEnEnoToggled
        public bool IsEnableEnEnoToggle { get; set; }
        public bool IsHideEnEno { get; set; }
        public string FirstBooleanInName
        {
            get
            {
                return firstBooleanInName;
            }
            set
            {
                if (firstBooleanInName != value)
                {
                    firstBooleanInName = value;
                }
            }
        }
        public string FirstBooleanOutName
        {
            get
            {
                return firstBooleanOutName;
            }
            set
            {
                if (firstBooleanOutName != value)
                {
                    firstBooleanOutName = value;
                }
            }
        }
        #endregion

        public bool EnEnoType { get; set; }
        public bool IsOutputQ { get; set; }
        public bool IsPulse { get; set; }
        /// <summary>
        /// 畫圖形
        /// </summary>
        public void RenderCanvas(DrawingContext drawingContext, bool isRealtimeSynchronization = true)
        {
            // A block with no size yet draws nothing. This also skips rebuilding PinsInfo, so
            // tooltips keep their previous contents.
            if (Width <= 0 || Height <= 0)
            { return; }

            //Check the Pin name whatever only "EN/ENO"
            var checkResultEnable = IsAllowEnEnoToggled(ref firstBooleanInName, ref firstBooleanOutName);
            // Recomputed on every render, which also refreshes the first boolean pin names used to
            // hide pins below.
            IsHideEnEno = IsEnableEnEnoToggle && checkResultEnable && !EnEnoType;

            //Define the size of block
            if (isRealtimeSynchronization == true)
            {
                // When the caller passes false, the existing body height and base line offset are
                // reused and no layout work is done.
                UpdateBodyAreaAndOffset(IsDataTypeSelectable, IsShowRegisterComment, symbolMode, InoutDescSize.Height, ItemCount, IsHideEnEno);
            }

            //Render the Graphic
            Brush brush = IsValidUsage == true ? Stroke : ColorPattern.InvalidStroke;
            // Body outline, pin stubs and labels use the invalid colour when the usage is invalid.
            // The stdpen below keeps the normal stroke, so the connection lines never change
            // colour.
            Pen pen = new Pen(brush, DrawPattern.StrokeThickness);
            Pen stdpen = new Pen(Stroke, DrawPattern.StrokeThickness);

            /// 畫連接線
            Point realStart = new Point(X, LineY);
            Point realEnd = new Point(GetLeftLineEndX(), realStart.Y);
            drawingContext.DrawLine(stdpen, realStart, realEnd);

            /// 畫右方連接線
            double rightStartX = GetRightLineStartX();
            Point rightStart = new Point(rightStartX, LineY);
            // An XExtendEnd within 0.01 of zero is treated as unset, and the right line then ends
            // at the block's right edge.
            double xExtendEnd = Math.Abs(XExtendEnd) < 0.01 ? X + Width : XExtendEnd;
            Point rightEnd = new Point(xExtendEnd, rightStart.Y);
            // Record blocks always get a right connection line. Other kinds draw it only if the
            // flag was set to true earlier.
            if (objectType == OBJECT_TYPE.OBJECT_ADD_RECORD || objectType == OBJECT_TYPE.OBJECT_READ_RECORD || objectType == OBJECT_TYPE.OBJECT_WRITE_RECORD)
            {
                isRightLineExist = true;
            }
            if (isRightLineExist)
            {
                drawingContext.DrawLine(stdpen, rightStart, rightEnd);
            }

            // The parent network supplies the visible area, which is used below to skip drawing
            // labels, pins and the breakpoint icon that fall outside it.
            NetworkCanvasData nwCanvas = ParentNetwork as NetworkCanvasData;
            Rect outDisplayArea = nwCanvas.OnGetDisplayAreaHandler();

            /// 畫外部長方形塊與內部Text繪製
            blockBodyArea.X = realEnd.X;
            blockBodyArea.Y = Y;

            drawingContext.DrawRectangle(BlockColor, pen, new Rect(blockBodyArea.X, blockBodyArea.Y, blockBodyArea.Width, blockBodyArea.Height));

            string enStr = string.Empty;
            // The first matching case picks the input-side label. API and write-record blocks come
            // first and set EN_Enabled directly. Then an enabled EN/ENO shows the default EN text,
            // and a toggle-capable block shows its first boolean input name. Record kinds fall
            // back to EN, and everything else shows the default IN text.
            if (objectType == OBJECT_TYPE.OBJECT_API_BLOCK)
            {
                enStr = GraphicProgCommon.API_BLOCK_DEFAULT_IN_STR;
                EN_Enabled = true;
            }
            else if(objectType == OBJECT_TYPE.OBJECT_WRITE_RECORD)
            {
                enStr = GraphicProgCommon.COMMAND_BLOCK_DEFAULT_IN_STR;
                EN_Enabled = false;
            }
            else if (EnEnoType == true)
            {
                enStr = GraphicProgCommon.BLOCK_DEFAULT_EN_STR;
            }
            else if (IsEnableEnEnoToggle)
            {
                if (checkResultEnable == true)
                {
                    enStr = firstBooleanInName;
                }
                else
                {
                    enStr = GraphicProgCommon.BLOCK_DEFAULT_EN_STR;
                    EN_Enabled = true;
                }
            }
            else if (objectType == OBJECT_TYPE.OBJECT_ADD_RECORD || objectType == OBJECT_TYPE.OBJECT_READ_RECORD)
            {
                enStr = GraphicProgCommon.BLOCK_DEFAULT_EN_STR;
            }
            else
            {
                enStr = GraphicProgCommon.BLOCK_DEFAULT_IN_STR;
            }

            FormattedText enTextDraw = new FormattedText(enStr,TextPattern.Culture,FlowDirection.LeftToRight,new Typeface(TextPattern.ProportionalFont, FontStyles.Normal, FontWeights.Bold, FontStretches.Normal),
                TextPattern.BlockTextHeight,brush,null,TextPattern.TextFormatMode);
            enTextDraw.MaxTextWidth = InoutDescSize.Width;
            // The label is placed DESC_SPACE inside the body and raised so that its top sits
            // (descHeight - textHeight) above the base line. For example, a height of 20 and a
            // text height of 14 put it at LineY - 6. It is drawn only if that point is visible.
            var inputEnPoint = new Point(
                realEnd.X + BlockSize.DESC_SPACE,
                realEnd.Y - (inoutDescSize.Height - enTextDraw.Height)
            );
            if (outDisplayArea.Contains(inputEnPoint))
            {
                drawingContext.DrawText(enTextDraw, inputEnPoint);
            }

            // Cleared on every render so that stale rectangles from earlier positions cannot match
            // a tooltip query.
            if (PinsInfo == null)
                PinsInfo = new Dictionary<Rect, string>();
            else
                PinsInfo.Clear();

            /// 畫Input線(實際為短線)並加入文字
            double lineInX = realEnd.X - BlockSize.BLOCK_CONNECTION_WIDTH / 2.0;

            // A null pin list counts as zero pins, and InputCount is rewritten to match the list.
            InputCount = Inputs == null ? 0 : Inputs.Count;
            // idx walks the pins and drawingIdx counts drawn rows. A hidden pin takes its row
            // back, so with pins [EN, A, B] and EN hidden, A is drawn on row 0 and B on row 1.
            for (int idx = 0, drawingIdx = 0; idx < InputCount; idx++, drawingIdx++)
            {
                double parameterLineY = GetParameterLineY(realEnd.Y, drawingIdx);
                string inputName = (Inputs[idx].Name == null) ? string.Empty : Inputs[idx].Name;

                if (IsHideFirstInPin(inputName))
                {
                    drawingIdx--; //Rollback the drawing index when the pin is hided.
                    continue;
                }
                
                //只有pin在DisplayArea才繪製
                if (outDisplayArea.Contains(lineInX, parameterLineY) == false
                    && outDisplayArea.Contains(realEnd.X, parameterLineY) == false)
                    continue;

                // The stub runs from half a connection width left of the body to the body edge.
                // The check before it skips pins where neither end is visible.
                drawingContext.DrawLine(pen, new Point(lineInX, parameterLineY), new Point(realEnd.X, parameterLineY));

                // Names containing characters in the checked range are shortened to fit half the
                // body width. Other names rely on the WordEllipsis trimming and the MaxTextWidth
                // limit.
                bool bRet = isChinese(inputName);
                if (bRet)
                {
                    inputName = TruncateAtWord(inputName, inputName.Length, BlockBodyArea.Width / 2.0);
                }
                FormattedText parameterText = new FormattedText(inputName, TextPattern.Culture, FlowDirection.LeftToRight, new Typeface(TextPattern.ProportionalFont, FontStyles.Normal, FontWeights.SemiBold, FontStretches.Normal),
                    TextPattern.BlockTextHeight, brush, null, TextPattern.TextFormatMode);
                parameterText.Trimming = TextTrimming.WordEllipsis;
                parameterText.MaxTextWidth = inoutDescSize.Width;

                var parameterPoint = new Point(realEnd.X + BlockSize.DESC_SPACE, parameterLineY - (inoutDescSize.Height - parameterText.Height));
                drawingContext.DrawText(parameterText, parameterPoint);
                // The tooltip always maps to the full pin name, even when the drawn text was
                // shortened or trimmed. The rectangle uses the description column size.
                if(bRet)
                {
                    PinsInfo.Add(new Rect(parameterPoint.X, parameterPoint.Y, InoutDescSize.Width, InoutDescSize.Height), Inputs[idx].Name);
                }
                else
                {
                    PinsInfo.Add(new Rect(parameterPoint.X, parameterPoint.Y, InoutDescSize.Width, InoutDescSize.Height), inputName);
                }
            }

            // The output stubs run from the body's right edge out by half a connection width.
            double lineOutX = realEnd.X + blockBodyArea.Width + BlockSize.BLOCK_CONNECTION_WIDTH / 2.0;

            string enoStr = string.Empty;
            // The first matching case picks the output-side label. API blocks, Q-output blocks and
            // unknown blocks show their fixed label and turn ENO off. After that the order is: an
            // enabled EN/ENO shows ENO, a toggle-capable block shows its first boolean output
            // name, and record kinds show ENO. Anything else shows the default OUT text.
            if (objectType == OBJECT_TYPE.OBJECT_API_BLOCK)
            {
                enoStr = GraphicProgCommon.API_BLOCK_DEFAULT_OUT_STR;
                ENO_Enabled = false;
            }
            else if (IsOutputQ == true)
            {
                enoStr = GraphicProgCommon.BLOCK_DEFAULT_OUTPUT_Q_STR;
                ENO_Enabled = false;
            }
            else if (BlockName == GraphicProgCommon.UNKNOWN_STR)
            {
                enoStr = GraphicProgCommon.BLOCK_DEFAULT_OUT_STR;
                ENO_Enabled = false;
            }
            else if (EnEnoType == true)
            {
                enoStr = GraphicProgCommon.BLOCK_DEFAULT_ENO_STR;
            }
            else if (IsEnableEnEnoToggle)
            {
                if (checkResultEnable == true)
                {
                    enoStr = firstBooleanOutName;
                }
                else
                {
                    enoStr = GraphicProgCommon.BLOCK_DEFAULT_ENO_STR;
                    ENO_Enabled = true;
                }
            }
            else if (objectType == OBJECT_TYPE.OBJECT_ADD_RECORD || objectType == OBJECT_TYPE.OBJECT_READ_RECORD)
            {
                enoStr = GraphicProgCommon.BLOCK_DEFAULT_ENO_STR;
            }
            else
            {
                enoStr = GraphicProgCommon.BLOCK_DEFAULT_OUT_STR;
            }
            // Recomputed from the two flags after the label choices changed them. For example, an
            // API block ends up with EN true and ENO false, so EnEnoType becomes false on every
            // render.
            EnEnoType = EN_Enabled && ENO_Enabled;

            FormattedText enoTextDraw = new FormattedText(enoStr,TextPattern.Culture,FlowDirection.LeftToRight,new Typeface(TextPattern.ProportionalFont,FontStyles.Normal,FontWeights.Bold,FontStretches.Normal) ,
                TextPattern.BlockTextHeight,brush,null,TextPattern.TextFormatMode);
            enoTextDraw.MaxTextWidth = InoutDescSize.Width;
            /// 畫EN、ENO文字
            var outputEnoPoint = new Point(
                rightStart.X - BlockSize.DESC_SPACE - enoTextDraw.Width,
                realEnd.Y - (inoutDescSize.Height - enoTextDraw.Height)
            );
            // The ENO label is right-aligned DESC_SPACE before the right line start, using the
            // measured text width.
            if (outDisplayArea.Contains(outputEnoPoint))
            {
                drawingContext.DrawText(enoTextDraw, outputEnoPoint);
            }

            /// 畫Output線(實際為短線)並加入文字
            OutputCount = Outputs == null ? 0 : Outputs.Count;
            // Uses the same row-skipping rule as the input loop, so a hidden first boolean output
            // does not leave an empty row.
            for (int idx = 0, drawingIdx = 0; idx < OutputCount; idx++, drawingIdx++)
            {
                double parameterLineY = GetParameterLineY(realEnd.Y, drawingIdx);
                string outputName = (Outputs[idx].Name == null) ? string.Empty : Outputs[idx].Name;

                if (IsHideFirstOutPin(outputName))
                {
                    drawingIdx--;
                    continue;
                }

                //只有pin在DisplayArea才繪製
                if (outDisplayArea.Contains(rightStart.X, parameterLineY) == false
                    && outDisplayArea.Contains(lineOutX, parameterLineY) == false)
                    continue;
                drawingContext.DrawLine(pen, new Point(rightStart.X, parameterLineY), new Point(lineOutX, parameterLineY));

                bool bRet = isChinese(outputName);
                if (bRet)
                {
                    outputName = TruncateAtWord(outputName, outputName.Length, BlockBodyArea.Width / 2.0);
                }
                FormattedText parameterText = new FormattedText(outputName, TextPattern.Culture, FlowDirection.LeftToRight, new Typeface(TextPattern.ProportionalFont, FontStyles.Normal, FontWeights.SemiBold, FontStretches.Normal),
                    TextPattern.BlockTextHeight, brush, null, TextPattern.TextFormatMode);
                parameterText.Trimming = TextTrimming.WordEllipsis;
                parameterText.MaxTextWidth = inoutDescSize.Width;

                // Output names are right-aligned against the body's right edge, while input names
                // are left-aligned against its left edge.
                var parameterPoint = new Point(rightStart.X - BlockSize.DESC_SPACE - parameterText.Width, parameterLineY - (inoutDescSize.Height - parameterText.Height));
                drawingContext.DrawText(parameterText, parameterPoint);
                
                if (bRet)
                {
                    PinsInfo.Add(new Rect(parameterPoint.X, parameterPoint.Y, InoutDescSize.Width, InoutDescSize.Height), Outputs[idx].Name);
                }
                else
                {
                    PinsInfo.Add(new Rect(parameterPoint.X, parameterPoint.Y, InoutDescSize.Width, InoutDescSize.Height), outputName);
                }
            }
            if (IsBreakPoint == true)
            {
                // The breakpoint icon is a 12x12 square placed BREAKPOINT_SPACE to the left of and
                // above the body's top-left on the base line. It is drawn only if it lies entirely
                // within the visible area.
                Rect warningBreakPointRect = new Rect(realEnd.X - BlockSize.BREAKPOINT_SPACE - 12, (realEnd.Y) - BlockSize.BREAKPOINT_SPACE, 12, 12);
                if (outDisplayArea.Contains(warningBreakPointRect))
                {
                    drawingContext.DrawImage(new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_BreakPoint.ico")), warningBreakPointRect);
                }
            }

            // Invalid usage crosses out the body with both diagonals and overlays a warning icon.
            // The icon is centred horizontally on the body and vertically on the block's height.
            if (IsValidUsage == false)
            {
                var lp1 = new Point(blockBodyArea.X, blockBodyArea.Y);
                var lp2 = new Point(blockBodyArea.X + blockBodyArea.Width, blockBodyArea.Y + blockBodyArea.Height);
                drawingContext.DrawLine(pen, lp1, lp2);

                var rp1 = new Point(blockBodyArea.X + blockBodyArea.Width, blockBodyArea.Y);
                var rp2 = new Point(blockBodyArea.X, blockBodyArea.Y + blockBodyArea.Height);
                drawingContext.DrawLine(pen, rp1, rp2);

                double warningX = blockBodyArea.X + blockBodyArea.Width / 2 - BlockSize.WARNING_LARGE_ICON_SIZE.Width / 2;
                double warningY = Y + (Height / 2) - BlockSize.WARNING_STD_ICON_SIZE.Height / 2;
                drawingContext.DrawImage(new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/ElementPart/EPT_Warning.ico")),
                    new Rect(
                        warningX,
                        warningY,
                        BlockSize.WARNING_LARGE_ICON_SIZE.Width,
                        BlockSize.WARNING_LARGE_ICON_SIZE.Height)
                    );
            }
        }
        #region Private function
        /// <summary>
        /// Returns true if any pin's data type has the same string form as the boolean type, and
        /// reports the name of the first such pin. A null list returns false.
        /// </summary>
        private bool isBooleanPinExist(List<BlockParameter> pins, ref string pinStr)
        {
            bool foundFlag = false;
            // Cleared first, so callers that pass their fields by ref get an empty name whenever
            // no boolean pin exists.
            pinStr = string.Empty;
            #region Check
            if (pins != null)
            {
                var boolPins = pins.Where(x => x.DataType != null && x?.DataType.ToString() == TypePattern.typeBoolean.ToString());
                if (boolPins != null && boolPins.Count() > 0)
                {
                    foreach (var boolPin in boolPins)
                    {
                        pinStr = boolPin.Name;
                        foundFlag = true;
                        break;
                    }
                }
            }
            #endregion
            return foundFlag;
        }
        #endregion
        /// <summary>
        /// 回傳左邊的BlockParameter(Input)
        /// </summary>
        /// <returns>左(Input)</returns>
        public List<BlockParameter> GetInputBlockParameters()
        {
            // Returns the block's own list rather than a copy, so changes made by callers alter
            // what the next render draws.
            return Inputs;
        }
        /// <summary>
        /// 回傳右邊的BlockParameter(Output)
        /// </summary>
        /// <returns>右(Output)</returns>
        public List<BlockParameter> GetOutputBlockParameters()
        {
            return Outputs;
        }

        /// <summary>
        /// 抓出BlockParameter的名稱
        /// </summary>
        /// <param name="inputs">左</param>
        /// <param name="outputs">右</param>
        private void UpdateShapeInfo(List<BlockParameter> inputs, List<BlockParameter> outputs)
        {
            // Shrinks by cutting from the tail. For example, 5 current inputs and 3 new ones
            // remove range (3, 2). Existing leading items are kept as the same objects.
            if (inputs.Count < Inputs.Count)
            {
                int removeIdx = Math.Abs(Inputs.Count - inputs.Count);
                Inputs.RemoveRange(inputs.Count, removeIdx);
            }
            if (outputs.Count < Outputs.Count)
            {
                int removeIdx = Math.Abs(Outputs.Count - outputs.Count);
                Outputs.RemoveRange(outputs.Count, removeIdx);
            }

            // Grows by appending the tail of the new list. For example, 3 current inputs and 5 new
            // ones append GetRange(3, 2), which are the argument's own objects.
            if (inputs.Count > Inputs.Count)
            {
                int diff = Math.Abs(Inputs.Count - inputs.Count);
                Inputs.AddRange(inputs.GetRange(inputs.Count - diff, diff));
            }
            if (outputs.Count > Outputs.Count)
            {
                int diff = Math.Abs(Outputs.Count - outputs.Count);
                Outputs.AddRange(outputs.GetRange(outputs.Count - diff, diff));
            }
            InputCount = Inputs.Count;
            OutputCount = Outputs.Count;
            // The body height is driven by the longer side. For example, 4 inputs and 2 outputs
            // give 4 rows.
            ItemCount = Inputs.Count > Outputs.Count ? Inputs.Count : Outputs.Count;

            InputNames.Clear();
            foreach (var paramInst in Inputs)
            {
                InputNames.Add(paramInst.Name);
            }
            OutputNames.Clear();
            foreach (var paramInst in Outputs)
            {
                OutputNames.Add(paramInst.Name);
            }
            // Copies the body height as it was before the resize. The new height only applies
            // after the caller runs UpdateBodyAreaAndOffset.
            Height = blockBodyArea.Height;
        }
        /// <summary>
        /// 計算塊的高度
        /// </summary>
        /// <returns>return the height of block</returns>
        public double CalculateBodyHeight()
        {
            // The height is the number of header rows plus rows per pin times itemCount, all
            // measured in description heights (d). Selectable blocks use 3 header rows and 1 row
            // per pin, and the offset is not touched in that branch.
            double height = 0;
            double inoutDescHeight = InoutDescSize.Height;
            if (IsDataTypeSelectable)
            {
                height = inoutDescHeight * 3 + (inoutDescHeight * itemCount);
            }
            else
            {
                // Also resets the base line offset to 1.5d for non-selectable blocks, so calling
                // this for its height value has a side effect on LineY.
                BaseLineYoffset = inoutDescHeight * 1.5;
                if (SymbolMode == SYMBOL_MODE.SM_SYMBOL)
                {
                    if (IsShowVarComment && IsShowRegisterComment)
                    {
                        // In symbol mode with both comments shown, each pin takes 4 rows. For
                        // example, d=20 and 2 items give 40 + 160 = 200. With one comment it takes
                        // 3 rows, and with none it takes 2.
                        height = inoutDescHeight * 2 + (inoutDescHeight * itemCount * 4);
                    }
                    else if (IsShowVarComment || IsShowRegisterComment)
                    {
                        height = inoutDescHeight * 2 + (inoutDescHeight * itemCount * 3);
                    }
                    else
                    {
                        height = inoutDescHeight * 2 + (inoutDescHeight * itemCount * 2);
                    }
                }
                else
                {
                    // Outside symbol mode, showing any comment doubles the rows per pin. For
                    // example, d=20 and 3 items give 40 + 120 = 160 with a comment, and 100
                    // without.
                    if (IsShowVarComment || IsShowRegisterComment)
                    {
                        height = inoutDescHeight * 2 + (inoutDescHeight * itemCount * 2);
                    }
                    else
                    {
                        height = inoutDescHeight * 2 + (inoutDescHeight * itemCount);
                    }
                }
                
            }
            return height;
        }
        /// <summary>
        /// 更新參數(isDataTypeSelectable, symbolMode, inoutDescHeight, maxItemCount)
        /// </summary>
        /// <param name="isDataTypeSelectable">是否加了新元素</param>
        /// <param name="mode">Symbol Mode</param>
        /// <param name="inoutDescHeight">沒新元素描述塊的高度</param>
        /// <param name="maxItemCount">InputOutput個數</param>
        private void UpdateBodyAreaAndOffset(bool isDataTypeSelectable, bool isShowRegisterComment, SYMBOL_MODE mode, double inoutDescHeight, int maxItemCount, bool isHideEnEno = false)
        {
            // A hidden EN/ENO pin removes one row, but never goes below zero rows.
            if (isHideEnEno)
            {
                maxItemCount = maxItemCount > 0 ? maxItemCount - 1 : maxItemCount;
            }
            // Selectable blocks sit the base line one description height lower, at 2.5d, to make
            // room for the extra header row. Their height is computed here directly.
            if (isDataTypeSelectable)
            {
                baseLineYoffset = inoutDescHeight * 2.5;
                blockBodyArea.Height = inoutDescHeight * 3 + (inoutDescHeight * maxItemCount);
            }
            else
            {
                baseLineYoffset = inoutDescHeight * 1.5;
                blockBodyArea.Height = CalculateBodyHeight();
            }
        }
        /// <summary>
        /// 長方形塊(BlockArea)到左邊終點座標X
        /// </summary>
        /// <returns>Double:長方形塊(BlockArea)到左邊終點座標X</returns>
        private double GetLeftLineEndX()
        {
            // The body's left edge lies inside the block so that the left edge plus the body width
            // equals GetRightLineStartX. For example, with both sides the width is body + 2*edit +
            // 2*C, so the left edge is X + edit + C.
            double x;
             if (inputExist && outputExist)
                x =  X + (Width - blockBodyArea.Width) / 2;
            else if (inputExist)
                x =  X + (inoutEditSize.Width + BlockSize.BLOCK_CONNECTION_WIDTH);
            else
                x =  X + BlockSize.BLOCK_CONNECTION_WIDTH + ADDITIONAL_WIDTH_WHEN_NO_INPUT;
            return x;
        }
        /// <summary>
        /// 長方形塊(BlockArea)到右邊起點座標X
        /// </summary>
        /// <returns>Double:長方形塊(BlockArea)到右邊起點座標X</returns>
        private double GetRightLineStartX()
        {
            // Mirrors GetLeftLineEndX from the right. For outputs only, X + Width - (edit + C) = X
            // + body + C + 15, which is exactly the left edge plus the body width.
            double x;
            if (inputExist && outputExist)
                x =  X + Width - (Width - blockBodyArea.Width) / 2;
            else if (outputExist)
                x =  X + Width - (inoutEditSize.Width + BlockSize.BLOCK_CONNECTION_WIDTH);
            else
                x =  X + Width - BlockSize.BLOCK_CONNECTION_WIDTH;
            return x;
        }

        /// <summary>
        /// Shortens a name either at its last space or by removing one character at a time until
        /// the measured text fits. RenderCanvas always passes the full length, so the early return
        /// only catches null input.
        /// </summary>
        private string TruncateAtWord(string input, int byteLength, double maxPixelLength)
        {
            if (input == null || input.Length < byteLength) return input;


            // When a space exists after the first character, the text is cut there and "..." is
            // appended without measuring the width.
            int iNextSpace = input.LastIndexOf(" ", byteLength);
            if (iNextSpace > 0)
                 input = string.Format("{0}...", input.Substring(0, iNextSpace).Trim());
            else
            {
                FormattedText formattedText = null;
                do {
                    formattedText = new FormattedText(input, TextPattern.Culture, FlowDirection.LeftToRight, new Typeface(TextPattern.ProportionalFont, FontStyles.Normal, FontWeights.SemiBold, FontStretches.Normal),
                    TextPattern.BlockTextHeight, Stroke, null, TextPattern.TextFormatMode);
                    if (formattedText.Width <= maxPixelLength)
                        break;
                    // Cuts to the current length and then decrements it. For "ABCDE": the first
                    // pass gives "ABCDE...", the next pass "ABCD...", and so on, each step
                    // remeasuring until the width fits.
                    input = string.Format("{0}...", input.Substring(0, byteLength--).Trim());
                } while (formattedText.Width > maxPixelLength);
                return input;
            }
            return input;
        }

        /// <summary>
        /// Returns true as soon as any character's code falls in the range 0x4E00 (inclusive) to
        /// 0x9FFF (exclusive). An empty string returns false.
        /// </summary>
        private bool isChinese(string strChinese)
        {
            bool isChinese = false;          //创建返回bool值
            int chr = 0;                     //创建int型变量chr
            int chrsMax = Convert.ToInt32("9fff", 16);       //将16进制数转换为10进制数
            int chrsMin = Convert.ToInt32("4e00", 16);       //将16进制数转换为10进制数
            for (int s = 0; s < strChinese.Length; s++)
            {
                chr = Convert.ToInt32(Convert.ToChar(strChinese.Substring(s, 1)));
                if (chr >= chrsMin && chr < chrsMax)
                {
                    isChinese = true;
                    break;
                }
            }
            return isChinese;
        }

        /// <summary>
        /// Returns the Y of a pin row, counting rows down from the base line. It uses the same
        /// rows-per-pin rule as CalculateBodyHeight, so stubs and labels line up with the body
        /// height.
        /// </summary>
        private double GetParameterLineY(double baseLineY, int paraIndex)
        {
            double parameterLineY = 0;
            double inoutDescHeight = InoutDescSize.Height;
            if (SymbolMode == SYMBOL_MODE.SM_SYMBOL && !IsDataTypeSelectable)
            {
                if (IsShowVarComment && IsShowRegisterComment)
                {
                    // For example, with d=20, row 1 and both comments shown, the row is placed at
                    // base + 20*(4+4) = base + 160, so each pin starts 4 rows below the previous
                    // one.
                    parameterLineY = baseLineY + (inoutDescHeight * (paraIndex * 4 + 4));
                }
                else if (IsShowVarComment || IsShowRegisterComment)
                {
                    parameterLineY = baseLineY + (inoutDescHeight * (paraIndex * 3 + 3));
                }
                else
                {
                    parameterLineY = baseLineY + (inoutDescHeight * (paraIndex * 2 + 2));
                }
            }
            else
            {
                if (!IsDataTypeSelectable && (IsShowVarComment || IsShowRegisterComment))
                {
                    parameterLineY = baseLineY + (inoutDescHeight * (paraIndex * 2 + 2));
                }
                else
                {
                    // Plain and data-type-selectable blocks use one row per pin, with the first
                    // pin one description height below the base line.
                    parameterLineY = baseLineY + (inoutDescHeight * (paraIndex + 1));
                }
            }
            return parameterLineY;
        }
    }
}
