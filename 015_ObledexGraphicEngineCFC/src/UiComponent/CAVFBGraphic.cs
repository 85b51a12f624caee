/*
 * Draws a function block or jump label on a CFC canvas and keeps its shape in step with the
 * underlying Block model. The constructor builds the sub-elements in order: execution-order badge,
 * instance-name combo, type-name combo, one pin plus name label per input and output variable, and
 * comment graphics. It then enforces a minimum width and subscribes to the Block's property and
 * collection events. Those handlers add or remove pins and comments, shift neighbouring pins by
 * one grid step, and call AdjustFBSize. AdjustFBSize recomputes the grid-snapped size, writes it
 * back to the Block and moves the output pins to the new right edge. BlockVariableDictionary is
 * the shared map from each variable to its graphics, and Dispose detaches the handlers that were
 * attached.
 */
using Obledex.GraphicEngine.CFC.UndoManager;
using Obledex.GraphicEngine.CFC.UiComponent.Elements;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.InteropServices;
using SolsaVel.Programming.CFC.UndoManager;
using System.Linq;
using Dalssoft.DiagramNet;
using Obledex.GraphicEngine.CFC.Utilities;
using SolsaVel.Programming.MultiLanguage;
using SolsaVel.Programming.CFC.Command;
using System.Collections.Specialized;
using SolsaVel.Programming.CFC.GraphicObject;
namespace Obledex.GraphicEngine.CFC.UiComponent
{
    /// <summary>
    /// Gives the class a fixed GUID, so typeof(CAVFBGraphic).GUID returns this value instead of a
    /// generated one.
    /// </summary>
    [Guid("5BC5D8EC-3D0D-41D2-8FAB-88DB9007935F")]
    public class CAVFBGraphic : CAVGraphicBase, IComment, IExecutionOrder
    {
        /// <summary>
        /// Maps each block variable to its pin graphic and the text label beside it. AddPinElement
        /// adds entries and RemovePinGraphic removes them. AdjustFBSize splits the map into inputs
        /// and outputs to size the body, and the pin-shifting loops look pins up here, so every pin
        /// in SubElements must have an entry.
        /// </summary>
        public Dictionary<BlockVariable, (CAVPinGraphic Graphic, LabelElement LabelElement)> BlockVariableDictionary { get; }
        public int ExecutionOrderId => Block.ExecutionOrderId;

        public Block Block { get; }

        /// <summary>
        /// SIDE_OFFSET is the padding InsideRectangle adds to the digit width of the badge.
        /// TopSIDE_OFFSET moves a non-label type name down from the block's top edge.
        /// </summary>
        protected static int SIDE_OFFSET = 4;
        protected static int TopSIDE_OFFSET = 3;
        /// <summary>
        /// Block width captured at construction. GetMinBlockWidth uses it as the lower bound and
        /// falls back to the GraphicParameters defaults when it is zero.
        /// </summary>
        private int _defaultWidth;
        /// <summary>
        /// Execution-order badge; null while the display setting is off.
        /// </summary>
        private InsideRectangle _executionOrder;
        /// <summary>
        /// Exists only for blocks with instance names enabled, and is set back to null when the
        /// instance name is cleared. GetRectangle grows upward while it is non-null.
        /// </summary>
        private CAVInstanceNameComboboxElement _instanceNameElement;
        private CAVFBTypeNameComboboxElement _blockTypeNameElement;
        /// <summary>
        /// Fonts are static, so every block shares the same three Font objects.
        /// </summary>
        private static readonly Font _pinLabelFont = new Font(Utilities.FontPattern.CanvasFont, 10, FontStyle.Bold, Utilities.FontPattern.CanvasGraphicFormat);
        private static readonly Font _blockTypeNameFont = new Font(Utilities.FontPattern.CanvasFont, 12, FontStyle.Bold, Utilities.FontPattern.CanvasGraphicFormat);
        private static readonly Font _instanceNameFont = new Font(Utilities.FontPattern.CanvasFont, 12, FontStyle.Regular, Utilities.FontPattern.CanvasGraphicFormat);


        public override Guid OrderObjectGlobalId => Block.GlobalId;

        public override IBaseGraphObject GraphObject => Block;

        public ComboBoxElement InstanceNameElement => _instanceNameElement;

        public ComboBoxElement BlockTypeNameElement => _blockTypeNameElement;

        /// <summary>
        /// Only read by DrawBorder; the setter just stores the value and does not trigger a redraw.
        /// </summary>
        private bool _Bookmark;

        public bool IsBookmark
        {
            get
            {
                return _Bookmark;
            }

            set
            {

                _Bookmark = value;
            }
        }

        public override Point Location
        {
            get
            {
                return base.Location;
            }
            set
            {
                // Returning early on an unchanged point skips the base update and the write-back
                // to the Block.
                if (value.X == Location.X && value.Y == Location.Y)
                {
                    return;
                }
                // After the base move, the new point is copied into Block.GraphPosition so the
                // model follows the graphic.
                base.Location = value;

                if (Block != null)
                {
                    Block.GraphPosition.X = value.X;
                    Block.GraphPosition.Y = value.Y;
                }
            }
        }

        /// <summary>
        /// Position and size come from the Block's stored GraphPosition, Width and Height.
        /// </summary>
        internal CAVFBGraphic(Block block, GraphicParameters gParam, IUndoListAdd undoListAdd, IGraphicParent canvas) :
            base(block.GraphPosition.X, block.GraphPosition.Y, block.Width, block.Height, gParam, true, undoListAdd, canvas)
        {
            Block = block;
            DrawSequence = GraphicDisplaySequence.Middle;
            BlockVariableDictionary = new Dictionary<BlockVariable, (CAVPinGraphic Graphic, LabelElement LabelElement)>();
            SetExternalPenSource(GetRectPen);
            // The base label is collapsed and read-only because the names are shown by the two
            // combo elements instead.
            Label.Size = new Size(0, 0);
            Label.ReadOnly = true;
            if (Block != null)
            {
                // The order of these calls matters. _defaultWidth must be set before
                // GetMinBlockWidth reads it. InitialBlockTypeName must run before InitialVariable,
                // because every AddPinElement ends in AdjustFBSize, which resizes
                // _blockTypeNameElement. InitialBlockWidth runs last so it measures the final
                // type-name text.
                _defaultWidth = block.Width;
                UpdateExecutionOrder();
                InitialInstanceName();
                InitialBlockTypeName();
                InitialVariable();
                InitialComment();
                InitialBlockWidth();

                // Both subscriptions are removed again in Dispose.
                Block.PropertyChanged += BlockPropertyChanged;
                _gParam.DisplayBlockExecutionOrdId.PropertyChanged += DisplayBlockExecutionOrdId_PropertyChanged;
            }
        }

        public override Rectangle GetRectangle()
        {
            Rectangle rect = base.GetRectangle();
            // The instance-name combo sits one grid above the block, so the bounds are extended
            // upward by one grid. With grid 20, Y 100 and height 60, the result is Y 80 and height
            // 80.
            if (_instanceNameElement != null)
            {
                rect.Y -= _gParam.GridSize;
                rect.Height += _gParam.GridSize;
            }
            return rect;
        }

        /// <summary>
        /// Creates a movable comment graphic owned by this block. Its mask pen comes from the
        /// shared GraphicParameters.
        /// </summary>
        public void AddComment(Comment comment, bool needSelect)
        {
            CAVCommentGraphic element = new CAVCommentGraphic(comment, _gParam, UndoListAdd, _canvas);
            element.Parent = this;
            element.SetExternalMaskPenSource(GetCommentMaskPen);
            element.SetSelectionMode(SelectionMode.AllowMove);
            SubElements.Add(element);
            // A comment is selected only when the caller asks for it and the canvas is replaying
            // an undo. The constructor passes false, so comments loaded with the block are never
            // selected.
            if (needSelect && _canvas.IsUndoing)
            {
                // Last() is the comment element added just above.
                _canvas.AddSelected(SubElements.Last());
            }
        }

        /// <summary>
        /// Finds the first comment graphic whose Comment is the same reference, removes it from
        /// SubElements and disposes it. Nothing happens when no graphic matches.
        /// </summary>
        public void RemoveComment(Comment comment)
        {
            CAVCommentGraphic element = null;
            foreach (BaseElement item in SubElements)
            {
                CAVCommentGraphic comGraphic = item as CAVCommentGraphic;
                if (comGraphic == null)
                {
                    continue;
                }
                if (comGraphic.Comment == comment)
                {
                    element = comGraphic;
                    break;
                }
            }
            if (element != null)
            {
                SubElements.Remove(element);
                element.Dispose();
            }
        }

        /// <summary>
        /// The Block itself serves as the holder of this graphic's comment list.
        /// </summary>
        public IGraphObjWithComment GetCommentList()
        {
            return Block;
        }

        public override void Dispose()
        {
            // Detaches every handler attached to the model and the parameters, so a disposed
            // graphic no longer reacts to Block changes.
            if (Block != null)
            {
                Block.PropertyChanged -= BlockPropertyChanged;
                Block.InputVariables.CollectionChanged -= InputVarList_CollectionChanged;
                Block.OutputVariables.CollectionChanged -= OutputVarList_CollectionChanged;
                Block.CommentList.CollectionChanged -= CommentList_CollectionChanged;
                _gParam.DisplayBlockExecutionOrdId.PropertyChanged -= DisplayBlockExecutionOrdId_PropertyChanged;
            }
            if (_instanceNameElement != null)
            {
                _instanceNameElement.TextChanged -= InstanceNameElement_TextChanged;
            }
            if (_blockTypeNameElement != null)
            {
                _blockTypeNameElement.TextChanged -= BlockNameElement_TextChanged;
            }
            // Each variable still in the map had BlockVariablePropertyChanged attached in
            // AddPinElement; it is detached before the map is cleared.
            foreach (BlockVariable variable in BlockVariableDictionary.Keys)
            {
                variable.PropertyChanged -= BlockVariablePropertyChanged;
            }
            BlockVariableDictionary.Clear();
            base.Dispose();
        }

        /// <summary>
        /// Builds a newline-separated tip. Blocks with instance names list class, identifier,
        /// comments and type, skipping empty fields. Labels show only their text, and any other
        /// block gets an empty tip. Trim drops the trailing newline.
        /// </summary>
        public override string GetToolTip()
        {
            string tips = string.Empty;
            if (Block.IsEnableInstanceName)
            {
                tips += ResourceProgramminigEditor.Tips_Class + " VAR" + "\n";
                if (!string.IsNullOrEmpty(Block.InstanceName))
                {
                    tips += ResourceProgramminigEditor.Tips_Identifier + " " + Block.InstanceName + "\n";
                }
                if (!string.IsNullOrEmpty(Block.InstanceComment))
                {
                    tips += ResourceProgramminigEditor.Tips_IdentifierComment + " " + Block.InstanceComment + "\n";
                }
                if (!string.IsNullOrEmpty(Block.TypeName))
                {
                    tips += ResourceProgramminigEditor.Tips_Type + " " + Block.TypeName + "\n";
                }
                if (!string.IsNullOrEmpty(Block.BlockComment))
                {
                    tips += ResourceProgramminigEditor.Tips_BlockComment + " " + Block.BlockComment + "\n";
                }
            }
            else if (Block.IsLabel)
            {
                tips += ResourceProgramminigEditor.Tips_Label + " " + Block.TypeName + "\n";
            }
            return tips.Trim();
        }

        /// <summary>
        /// Draws overlays on top of the border: a cross when the block no longer exists, a red
        /// debug dot, and a bookmark icon.
        /// </summary>
        protected override void DrawBorder(Graphics g, Rectangle r)
        {
            base.DrawBorder(g, r);//绘制边框
            if (Block.IsNotExist)
            {
                DrawCross(g, r);//绘制边框交叉线-图元不存在时绘制
            }
            if (Block.DebugPoint)
            {
                DrawDebugPoint(g, r);//绘制执行监控断电
            }
            if (_Bookmark)
            {
                DrawBookMark(g, r);
            }
        }

        //画书签
        private void DrawBookMark(Graphics g, Rectangle r)
        {
            // The icon is a square 0.8 grid wide (16 px at grid 20), placed just outside the right
            // border, 3 px below the top.
            float size = _gParam.GridSize * 0.8f;
            RectangleF debugArea = new RectangleF(r.X + r.Width + 2, r.Y + 3, size, size);
            // The icon is converted to a new bitmap on every draw, and the using block disposes it
            // afterwards.
            using (Bitmap bookmarkImage = (global::Obledex.GraphicEngine.CFC.Properties.Resources.BOP_Bookmark).ToBitmap())
            {
                g.DrawImage(bookmarkImage, debugArea);
            }
        }

        /// <summary>
        /// Active blocks use the normal background and inactive ones use the disabled brush.
        /// Neither is reported as a gradient.
        /// </summary>
        protected override (Brush brush, bool isGradientType) GetBrush(Rectangle r)
        {
            if (Block.IsActivate)
            {
                return (_gParam.BlockBgBrush, false);
            }
            else
            {
                return (_gParam.BlockBgDisableBrush, false);
            }
        }
        private void DrawCross(Graphics g, Rectangle r)
        {
            var (borderPen, isExternalPen) = GetPen();
            // With round corners, the diagonals start half a pen width inside the corner, with a
            // minimum of 1 px. A 3 px pen gives 1, and a 1 px pen gives 0, which is raised to 1.
            int offset = 0;
            if (IsDrawRoundCorner)
            {
                offset = (int)(borderPen.Width / 2);
                if (offset == 0)
                {
                    offset = 1;
                }
            }
            Point topLeft = new Point(r.X + offset, r.Y + offset);
            Point downRight = new Point(r.X + r.Width - offset, r.Y + r.Height - offset);
            Point topRight = new Point(r.X + r.Width - offset, r.Y + offset);
            Point downLeft = new Point(r.X + offset, r.Y + r.Height - offset);
            // The cross is always drawn 1 px wide in the border colour, and this pen is disposed
            // right after use.
            Pen crossPen = new Pen(borderPen.Color, 1);
            g.DrawLine(crossPen, topLeft, downRight);
            g.DrawLine(crossPen, topRight, downLeft);
            crossPen.Dispose();
            if (isExternalPen && borderPen != null)
            {
                borderPen.Dispose();
            }
        }

        private void DrawDebugPoint(Graphics g, Rectangle r)
        {
            // The debug marker is a red circle 0.6 grid wide, 3 px inside the top-left corner.
            float size = _gParam.GridSize * 0.6f;
            SolidBrush brush = new SolidBrush(Color.Red);
            RectangleF debugArea = new RectangleF(r.X + 3, r.Y + 3, size, size);
            g.FillEllipse(brush, debugArea);
            brush?.Dispose();
        }

        /// <summary>
        /// Pen sources are callbacks, so the pens are read from the shared GraphicParameters at
        /// draw time.
        /// </summary>
        private Pen GetCommentMaskPen(BaseElement sender)
        {
            return _gParam.CommentMaskPen;
        }

        private Pen GetRectPen(BaseElement sender)
        {
            return _gParam.BlockBorderPen;
        }

        #region Private Methods
        /// <summary>
        /// Creates the pin and name label for one variable, places them by the variable's row,
        /// pushes later pins down one grid, registers both in the map and SubElements, then resizes
        /// the block. newIndex is the position reported by the caller; the pin's own row comes from
        /// the variable's current index in the Block.
        /// </summary>
        private void AddPinElement(int newIndex, BlockVariable newVariable)
        {
            List<BlockVariable> alignList = new List<BlockVariable>();
            CAVPinGraphic pin = null;
            LabelElement label = new LabelElement();
            label.GetController().CanMove = false;
            label.Font = _pinLabelFont;
            label.ReadOnly = true;

            int pinX = 0;
            int pinY = 0;
            int pinLabelX = 0;
            int labelOffset = _gParam.GridSize;

            // Subscribes to the variable so renames update its label.
            newVariable.PropertyChanged += BlockVariablePropertyChanged;
            bool isEnPin = newVariable.IsEnPin;
            bool isEnoPin = newVariable.IsEnoPin;

            if (newVariable is BlockInVariable newInVar)
            {
                // A variable no longer found in the Block's input list gets no pin.
                int insertIndex = Block.InputVariables.IndexOf(newInVar);
                if (insertIndex == -1)
                {
                    return;
                }
                // EN is itself an input variable in row 0. When the block has only ENO, every
                // input moves down one row so the input rows stay level with the output rows below
                // ENO.
                if (!Block.HaveEn && Block.HaveEno)
                {
                    insertIndex++;
                }

                // Input pins sit just outside the left edge. Y is the top + 1.5 grid + one grid
                // per row − pin height. With grid 20, top 100 and row 2, that is 170 − pin height.
                pinX = Block.GraphPosition.X - CAVPinGraphic.RectanglePinSize.Width;
                pinY = (int)(Location.Y + (1.5 * labelOffset) + (insertIndex * labelOffset) - CAVPinGraphic.RectanglePinSize.Height);
                pinLabelX = 1;
                pin = new CAVFBInPinGraphic(newInVar, pinX, pinY, _gParam, UndoListAdd, _canvas, pinLabelX);
                label.Size = GetPinLabelSize(newVariable, label.Font);
                // The input label starts at the pin's right side and is centred vertically on the
                // pin's Y.
                label.Location = new Point(pin.Location.X + pin.Size.Width, pin.Location.Y - label.Size.Height / 2);
                label.Alignment = StringAlignment.Near;
                // Existing input pins further down the list than newIndex move down a row. Adding
                // EN to a block without ENO also pushes every output pin down, because the output
                // rows start below the EN row. During construction no later pins exist yet, so
                // nothing moves.
                foreach (var ele in SubElements)
                {
                    if (ele is CAVFBInPinGraphic inPin)
                    {
                        if (Block.InputVariables.IndexOf(inPin.BlockVariable) > newIndex)
                        {
                            alignList.Add(inPin.BlockVariable);
                        }
                    }
                    else if (isEnPin && !Block.HaveEno)
                    {
                        if (ele is CAVFBOutPinGraphic outPin)
                        {
                            alignList.Add(outPin.BlockVariable);
                        }
                    }
                }
            }
            else if (newVariable is BlockOutVariable newOutVar)
            {
                int insertIndex = Block.OutputVariables.IndexOf(newOutVar);
                if (insertIndex == -1)
                {
                    return;
                }
                // Mirror of the input case: with EN but no ENO, outputs skip row 0 to stay level
                // with the inputs.
                if (Block.HaveEn && !Block.HaveEno)
                {
                    insertIndex++;
                }

                // Output pins sit at the current right edge, and their labels end at the pin's
                // left side.
                pinX = Block.GraphPosition.X + this.Size.Width;
                pinY = (int)(Location.Y + (1.5 * labelOffset) + (insertIndex * labelOffset) - CAVPinGraphic.RectanglePinSize.Height);
                pinLabelX = 3;
                pin = new CAVFBOutPinGraphic(newOutVar, pinX, pinY, _gParam, UndoListAdd, _canvas, pinLabelX);
                label.Size = GetPinLabelSize(newVariable, label.Font);
                label.Location = new Point(pin.Location.X - label.Size.Width, pin.Location.Y - label.Size.Height / 2);
                label.Alignment = StringAlignment.Far;
                // Later output pins move down a row. Adding ENO to a block without EN also pushes
                // all input pins down.
                foreach (var ele in SubElements)
                {
                    if (ele is CAVFBOutPinGraphic outPin)
                    {
                        if (Block.OutputVariables.IndexOf(outPin.BlockVariable) > newIndex)
                        {
                            alignList.Add(outPin.BlockVariable);
                        }
                    }
                    else if (isEnoPin && !Block.HaveEn)
                    {
                        if (ele is CAVFBInPinGraphic inPin)
                        {
                            alignList.Add(inPin.BlockVariable);
                        }
                    }
                }
            }

            foreach (var bVar in alignList)
            {
                // Each shifted variable moves three things by one grid: the pin, the pin's own
                // label and the name label from the map.
                var existPin = BlockVariableDictionary[bVar].Item1;
                existPin.Location = new Point(existPin.Location.X, existPin.Location.Y + labelOffset);
                existPin.Label.Location = new Point(existPin.Label.Location.X, existPin.Label.Location.Y + labelOffset);
                var existLabel = BlockVariableDictionary[bVar].Item2;
                existLabel.Location = new Point(existLabel.Location.X, existLabel.Location.Y + labelOffset);
            }
            // EN and ENO names are shown in upper case; other formal parameters are shown as they
            // are.
            label.Text = (isEnPin || isEnoPin) ? newVariable.FormalParameter.ToUpper() : newVariable.FormalParameter;
            // Dictionary.Add throws if the same variable is added twice.
            BlockVariableDictionary.Add(newVariable, (pin, label));
            pin.Parent = this;
            SubElements.Add(label);
            SubElements.Add(pin);
            // The block is resized after every single pin, so the size is correct at each step.
            AdjustFBSize();  
        }

        /// <summary>
        /// Reverses AddPinElement: moves the pins after the removed one up a grid, detaches and
        /// disposes its pin, removes both graphics and the map entry, then resizes.
        /// </summary>
        private void RemovePinGraphic(int oldIndex, BlockVariable deletePinVar)
        {
            List<BlockVariable> alignList = new List<BlockVariable>();
            bool isEnPin = deletePinVar.IsEnPin;
            bool isEnoPin = deletePinVar.IsEnoPin;

            if (deletePinVar is BlockInVariable)
            {
                #region
                foreach (var ele in SubElements)
                {
                    if (ele is CAVFBInPinGraphic inPin)
                    {
                        // The test is >= here because the Remove event fires after the variable
                        // has left the list, so later variables now sit at oldIndex and beyond.
                        // The removed variable's IndexOf is −1, so its own pin is not shifted.
                        if (Block.InputVariables.IndexOf(inPin.BlockVariable) >= oldIndex)
                        {
                            alignList.Add(inPin.BlockVariable);
                        }
                    }
                    else if (isEnPin && !Block.HaveEno)
                    {
                        if (ele is CAVFBOutPinGraphic outPin)
                        {
                            alignList.Add(outPin.BlockVariable);
                        }
                    }
                }
                #endregion
            }
            else if (deletePinVar is BlockOutVariable)
            {
                #region
                foreach (var ele in SubElements)
                {
                    if (ele is CAVFBOutPinGraphic outPin)
                    {
                        if (Block.OutputVariables.IndexOf(outPin.BlockVariable) >= oldIndex)
                        {
                            alignList.Add(outPin.BlockVariable);
                        }
                    }
                    else if (isEnoPin && !Block.HaveEn)
                    {
                        if (ele is CAVFBInPinGraphic inPin)
                        {
                            alignList.Add(inPin.BlockVariable);
                        }
                    }
                }
                #endregion
            }

            int labelOffset = _gParam.GridSize;
            foreach (var bVar in alignList)
            {
                var pin = BlockVariableDictionary[bVar].Item1;
                pin.Location = new Point(pin.Location.X, pin.Location.Y - labelOffset);
                pin.Label.Location = new Point(pin.Label.Location.X, pin.Label.Location.Y - labelOffset);
                var label = BlockVariableDictionary[bVar].Item2;
                label.Location = new Point(label.Location.X, label.Location.Y - labelOffset);
            }

            deletePinVar.PropertyChanged -= BlockVariablePropertyChanged;
            // The map lookup throws if the variable never received a pin.
            BlockVariableDictionary[deletePinVar].Item1.Dispose();
            SubElements.Remove(BlockVariableDictionary[deletePinVar].Item1);
            SubElements.Remove(BlockVariableDictionary[deletePinVar].Item2);
            BlockVariableDictionary.Remove(deletePinVar);
            AdjustFBSize();
        }

        /// <summary>
        /// Runs only for blocks with instance names enabled, and only once while the element
        /// exists.
        /// </summary>
        private void InitialInstanceName()
        {
            if (Block.IsEnableInstanceName && _instanceNameElement == null)
            {
                _instanceNameElement = new CAVInstanceNameComboboxElement(Block, _gParam, UndoListAdd);
                _instanceNameElement.TextChanged += InstanceNameElement_TextChanged;
                _instanceNameElement.Parent = this;
                _instanceNameElement.Font = _instanceNameFont;
                _instanceNameElement.SetSelectionMode(SelectionMode.AllowMove);
                // Text colour is chosen per draw by GetTextBrush from whether the block is a
                // global or local variable.
                _instanceNameElement.SetExternalTextBrushSource(GetTextBrush);
                // The element is placed just before the type-name element when that one is already
                // present. Otherwise it goes at index 1 behind the first element, such as the
                // badge, or at index 0 in an empty list.
                int insertIndex = SubElements.Count > 0 ? 1 : 0;
                if (_blockTypeNameElement != null && SubElements.Any(x => x == _blockTypeNameElement))
                {
                    insertIndex = SubElements.IndexOf(_blockTypeNameElement);
                }
                SubElements.Insert(insertIndex, _instanceNameElement);
            }
        }
        private void InitialBlockTypeName()
        {
            if (_blockTypeNameElement == null)
            {
                // Labels keep their type name at the block's top edge; other blocks move it down
                // by TopSIDE_OFFSET.
                if (Block.IsLabel)
                {
                    _blockTypeNameElement = new CAVFBTypeNameComboboxElement(Block,
                                                                             Block.GraphPosition.X,
                                                                             Block.GraphPosition.Y, _gParam, UndoListAdd);
                }
                else
                {
                    _blockTypeNameElement = new CAVFBTypeNameComboboxElement(Block,
                                                                             Block.GraphPosition.X,
                                                                             Block.GraphPosition.Y + TopSIDE_OFFSET, _gParam, UndoListAdd);
                }

                _blockTypeNameElement.TextChanged += BlockNameElement_TextChanged;
                _blockTypeNameElement.Parent = this;
                _blockTypeNameElement.Font = _blockTypeNameFont;
                _blockTypeNameElement.SetSelectionMode(SelectionMode.AllowMove);
                SubElements.Add(_blockTypeNameElement);
            }
            // Labels are sized to their text right away, even before any pins are created.
            if (Block.IsLabel)
            {
                AdjustFBSize();
            }
        }

        /// <summary>
        /// Editing either name resizes the block to fit the new text.
        /// </summary>
        private void InstanceNameElement_TextChanged(BaseElement obj)
        {
            AdjustFBSize();
        }

        private void BlockNameElement_TextChanged(BaseElement obj)
        {
            AdjustFBSize();
        }

        private List<string> GetNewestItems()
        {
            return new List<string>
            {
                "TAG1",
                "TAG2",
                "TAG3"
            };
        }

        /// <summary>
        /// Inputs are created before outputs, each with its own list index as newIndex.
        /// </summary>
        private void InitialVariable()
        {
            //先初始化 Input
            for (int i = 0; i < Block.InputVariables.Count; i++)
            {
                AddPinElement(i, Block.InputVariables[i]);
            }
            for (int i = 0; i < Block.OutputVariables.Count; i++)
            {
                AddPinElement(i, Block.OutputVariables[i]);
            }

            //如果沒有給過size，就調整一次
            if (Block.Height == 0 && Block.Width == 0)
            {
                // Each AddPinElement has already resized the block. This call matters for a block
                // with no variables and no stored size.
                AdjustFBSize();
            }

            //註冊Input Variable增刪事件
            Block.InputVariables.CollectionChanged += InputVarList_CollectionChanged;
            // Subscribing after the loops keeps the initial pins from being created a second time
            // by the collection events.
            Block.OutputVariables.CollectionChanged += OutputVarList_CollectionChanged;
        }

        /// <summary>
        /// Existing comments are added without selection before the list events are subscribed.
        /// </summary>
        private void InitialComment()
        {
            foreach (Comment comment in Block.CommentList)
            {
                AddComment(comment, false);
            }
            Block.CommentList.CollectionChanged += CommentList_CollectionChanged;
        }

        /// <summary>
        /// Only ever widens the block to the minimum and never shrinks it. The model, the frame and
        /// both name elements get the same width. With a default of 80 and type text measuring 110,
        /// all of them become 110.
        /// </summary>
        private void InitialBlockWidth()
        {
            int minWidth = GetMinBlockWidth();
            if (Block.Width < minWidth)
            {
                Block.Width = minWidth;
                //外框
                this.Size = new Size(minWidth, this.Size.Height);
                if (_blockTypeNameElement != null)
                {
                    _blockTypeNameElement.Size = new Size(minWidth, _blockTypeNameElement.Size.Height);
                }
                if (_instanceNameElement != null)
                {
                    _instanceNameElement.Size = new Size(minWidth, _instanceNameElement.Size.Height);
                }
            }
        }

        /// <summary>
        /// Starts from the construction-time width, or the label or block default from
        /// GraphicParameters when that width was zero. It then raises the result to the measured
        /// width of the type-name text, using a throwaway LabelElement to measure it.
        /// </summary>
        private int GetMinBlockWidth()
        {
            int max = 0;
            if (_defaultWidth > 0)
            {
                max = _defaultWidth;
            }
            else
            {
                max = Block.IsLabel ? _gParam.DefaultLabelWidth : _gParam.DefaultBlockWidth;
            }
            if (_blockTypeNameElement != null)
            {
                LabelElement label = new LabelElement()
                {
                    Text = _blockTypeNameElement.Text,
                    Font = _blockTypeNameElement.Font
                };
                label.MeasureTextSize();
                if (label.Size.Width > max)
                {
                    max = label.Size.Width;
                }
            }
            return max;
        }
        #endregion


        #region GraphicObject Event
        /// <summary>
        /// Reacts only to FormalParameter changes. The label is resized and renamed, re-placed
        /// beside its pin, and the block is resized.
        /// </summary>
        private void BlockVariablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(BlockVariable.FormalParameter))
            {
                BlockVariable variable = sender as BlockVariable;
                if (variable != null)
                {
                    int labelOffset = _gParam.GridSize;
                    CAVPinGraphic pinGraphic = BlockVariableDictionary[variable].Item1;
                    LabelElement varLabel = BlockVariableDictionary[variable].Item2;
                    varLabel.Size = GetPinLabelSize(variable, varLabel.Font);
                    varLabel.Text = variable.FormalParameter;
                    // Integer division snaps the label's top down to a grid line: pin Y 127 at
                    // grid 20 gives 120.
                    int labelY = (pinGraphic.Location.Y / labelOffset) * labelOffset;
                    if (variable is BlockInVariable)
                    {
                        varLabel.Location = new Point(pinGraphic.Location.X + pinGraphic.Size.Width, labelY);
                    }
                    else if (variable is BlockOutVariable)
                    {
                        // Output labels are right-aligned so they end at the pin's left side.
                        varLabel.Location = new Point(pinGraphic.Location.X - varLabel.Size.Width, labelY);
                    }
                    AdjustFBSize();
                }
            }
        }

        /// <summary>
        /// Only Add and Remove are handled; Replace, Move and Reset do not change the pins. Every
        /// item in a multi-item event receives the same starting index.
        /// </summary>
        private void InputVarList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (BlockInVariable item in e.NewItems)
                {
                    AddPinElement(e.NewStartingIndex, item);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (BlockInVariable item in e.OldItems)
                {
                    RemovePinGraphic(e.OldStartingIndex, item);
                }
            }
        }

        private void OutputVarList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (BlockOutVariable item in e.NewItems)
                {
                    AddPinElement(e.NewStartingIndex, item);
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (BlockOutVariable item in e.OldItems)
                {
                    RemovePinGraphic(e.OldStartingIndex, item);
                }
            }
        }

        /// <summary>
        /// Keeps the comment graphics in step with Block.CommentList. When the undo list allows it,
        /// one undo entry is recorded per comment, each with its own list position counted up from
        /// the event's starting index.
        /// </summary>
        private void CommentList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                int index = e.NewStartingIndex;
                foreach (Comment item in e.NewItems)
                {
                    // Passing true means a comment restored during an undo replay becomes
                    // selected.
                    AddComment(item, true);
                    if (UndoListAdd.IsAllowedToAddUndo)
                    {
                        UndoListAdd.AddUndo(new CAVUndoAddItem<Comment>(Block.CommentList, item, index));
                    }
                    index++;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                int index = e.OldStartingIndex;
                foreach (Comment item in e.OldItems)
                {
                    RemoveComment(item);
                    if (UndoListAdd.IsAllowedToAddUndo)
                    {
                        UndoListAdd.AddUndo(new CAVUndoRemoveItem<Comment>(Block.CommentList, item, index));
                    }
                    index++;
                }
            }
        }

        private void BlockPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // An execution-order change updates the badge. The block is selected only if the
            // running undo affects execution order, and the early return skips the general
            // selection at the end.
            if (e.PropertyName == nameof(Block.ExecutionOrderId))
            {
                UpdateExecutionOrder();
                if (_canvas.IsUndoing && _canvas.AffectedOfUndoInProgress.HasFlag(AffectedItems.ExecutionOrder))
                {
                    _canvas.AddSelected(this);
                }
                return;
            }
            else if (e.PropertyName == nameof(Block.GraphPosition))
            {
                // Moves the controller's origin to the model's new position.
                GetController().SetOrigin(new Point(Block.GraphPosition.X, Block.GraphPosition.Y));
            }
            else if (e.PropertyName == nameof(Block.TypeName))
            {
                AdjustFBSize();
            }
            else if (e.PropertyName == nameof(Block.Height))
            {
                // A model height change is copied to the frame without recomputing the layout.
                this.Size = new Size(this.Size.Width, Block.Height);
            }
            else if (e.PropertyName == nameof(Block.InstanceName))
            {
                //不為Block時需顯示
                if (_instanceNameElement != null)
                {
                    // Clearing the name removes the element and detaches its handler. The field is
                    // set to null, so GetRectangle and AdjustFBSize stop reserving the top row.
                    if (string.IsNullOrEmpty(Block.InstanceName))
                    {
                        SubElements.Remove(_instanceNameElement);
                        _instanceNameElement.TextChanged -= InstanceNameElement_TextChanged;
                        _instanceNameElement = null;
                    }
                    AdjustFBSize();
                }
                else if (!string.IsNullOrEmpty(Block.InstanceName))
                {
                    // Recreates the element when a name appears. InitialInstanceName still does
                    // nothing unless instance names are enabled for the block.
                    InitialInstanceName();
                    AdjustFBSize();
                }
            }
            // Any other property change that arrives during an undo selects this block.
            if (_canvas.IsUndoing)
            {
                _canvas.AddSelected(this);
            }

        }
        #endregion

        /// <summary>
        /// Pin labels are at least two grids wide. A blank name gets two grids by one grid; at grid
        /// 20, a name measuring 25 px is widened to 40.
        /// </summary>
        private Size GetPinLabelSize(BlockVariable variable, Font font)
        {
            int minWidth = _gParam.GridSize * 2;
            Size size;
            if (string.IsNullOrWhiteSpace(variable.FormalParameter))
            {
                size = new Size(minWidth, _gParam.GridSize);
            }
            else
            {
                size = DiagramUtil.MeasureString(variable.FormalParameter, font);
                if (size.Width < minWidth)
                {
                    size.Width = minWidth;
                }
            }
            return size;
        }

        /// <summary>
        /// Recomputes the body size from the pin labels and the name header, rounds it up to whole
        /// grids, and writes it to the Block and the frame. It then re-places the output pins and
        /// stretches the badge and name elements. Input pins never move here because the left edge
        /// stays fixed.
        /// </summary>
        private void AdjustFBSize()
        {
            int gridSize = _gParam.GridSize;
            int typeNameWidth = GetMinBlockWidth();
            double width = 0;
            double height = 0;
            var listLL = BlockVariableDictionary.Where(x => x.Key is BlockInVariable).ToList();
            var listRR = BlockVariableDictionary.Where(x => x.Key is BlockOutVariable).ToList();
            // With pins on both sides, the width is the widest input label + one grid gap + the
            // widest output label. With pins on one side only, three grids take the place of the
            // empty side.
            if (listRR.Any() && listLL.Any())
            {
                int maxRR = listLL.Max(x => x.Value.LabelElement.Size.Width);
                int maxLL = listRR.Max(x => x.Value.LabelElement.Size.Width);
                width = maxRR + gridSize + maxLL;
            }
            else if (listRR.Any())
            {
                int maxLL = listRR.Max(x => x.Value.LabelElement.Size.Width);
                width = gridSize * 2 + gridSize + maxLL;
            }
            else if (listLL.Any())
            {
                width = listLL.Max(x => x.Value.LabelElement.Size.Width) + gridSize + gridSize * 2;
            }
            // EN and ENO are part of the variable lists but not counted as body rows. Instead, a
            // single extra row is added when either exists.
            int fbInCount = Block.HaveEn ? listLL.Count - 1 : listLL.Count;
            int fbOutCount = Block.HaveEno ? listRR.Count - 1 : listRR.Count;
            height += Math.Max(fbInCount, fbOutCount) * gridSize;
            if (Block.HaveEn || Block.HaveEno)
            {
                height += gridSize;//為了En/Eno而下移
            }
            // A block with no pins at all that is not a label still gets one body row.
            if (fbInCount == 0 && fbOutCount == 0 && !Block.HaveEn && !Block.HaveEno && !Block.IsLabel)
            {
                height += gridSize;
            }

            if (_instanceNameElement != null)
            {
                // The instance-name header adds its text height and is at least the minimum block
                // width.
                Size nameSize = DiagramUtil.MeasureString(_instanceNameElement.Text, _instanceNameElement.Font);
                if (nameSize.Width < typeNameWidth)
                {
                    nameSize.Width = typeNameWidth;
                }
                int nameWidth = nameSize.Width;
                width = Math.Max(width, nameWidth);
                height += nameSize.Height;
            }
            else if (_blockTypeNameElement != null)
            {
                //提示會縮到要的範圍
                Size typeSize = DiagramUtil.MeasureString(_blockTypeNameElement.Text, _blockTypeNameElement.Font);
                // The type-name width gets one grid of padding and is raised to the minimum width,
                // while its height is capped at one grid.
                typeSize.Width += gridSize; //text左右各有2px
                if (typeSize.Width < typeNameWidth)
                {
                    typeSize.Width = typeNameWidth;
                }
                if (typeSize.Height > gridSize)
                {
                    typeSize.Height = gridSize;
                }
                width = Math.Max(width, typeSize.Width);
                height += typeSize.Height;
            }

            // Rounds up to whole grids. Example at grid 20: labels 45 and 40 give width 105 → 120;
            // two rows + EN/ENO row + 20 px header give height 80 → 80.
            int newWidth = Convert.ToInt32(Math.Ceiling(width / gridSize));
            newWidth *= gridSize;
            int newHeight = Convert.ToInt32(Math.Ceiling(height / gridSize)) * gridSize;

            Block.Width = newWidth;
            Block.Height = newHeight;
            this.Size = new Size(newWidth, newHeight);
            //reposition output pins
            foreach (var item in listRR)
            {
                BlockVariable variable = item.Key;
                LabelElement varLabel = item.Value.LabelElement;
                CAVPinGraphic pinGraphic = item.Value.Graphic;
                // Output labels are right-aligned to the new right edge, and the pins sit just
                // outside it.
                varLabel.Location = new Point(location.X + newWidth - varLabel.Size.Width, varLabel.Location.Y);
                pinGraphic.Location = new Point((location.X + newWidth), pinGraphic.Location.Y);
            }
            if (_executionOrder != null)
            {
                // The badge is re-placed because it is anchored to the block's right edge.
                _executionOrder.UpdateOrderId();
            }
            Label.Size = new Size(this.Size.Width, Label.Size.Height);
            _blockTypeNameElement.Size = new Size(this.Size.Width, _blockTypeNameElement.Size.Height);

            if (_instanceNameElement != null)
            {
                _instanceNameElement.Size = new Size(this.Size.Width, gridSize);
            }
        }

        /// <summary>
        /// The badge is disposed and removed when the display setting is off. When the setting is
        /// on, it is created once and later only re-placed and relabelled. This runs from the
        /// constructor, from execution-order changes and from toggling the setting.
        /// </summary>
        private void UpdateExecutionOrder()
        {
            if (!_gParam.DisplayBlockExecutionOrdId.Value)
            {
                _executionOrder?.Dispose();
                if (_executionOrder != null)
                {
                    SubElements.Remove(_executionOrder);
                }
                _executionOrder = null;
            }
            else
            {
                if (_executionOrder == null)
                {
                    _executionOrder = new InsideRectangle(Block, _gParam, false);
                    SubElements.Add(_executionOrder);
                }
                else
                {
                    _executionOrder.UpdateOrderId();
                }
            }
        }

        private void DisplayBlockExecutionOrdId_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateExecutionOrder();
        }

        /// <summary>
        /// Instance names of global variables use the global-variable brush; all others use the
        /// local one.
        /// </summary>
        private (Brush brush, bool isGradientType) GetTextBrush(BaseElement sender, Rectangle r)
        {
            if (Block.ExpressionDefine.Equals(ExpressionDef.GlobalVar))
            {
                return (_gParam.GlobalVarBrush, false);
            }
            else
            {
                return (_gParam.LocalVarBrush, false);
            }
        }

        /// <summary>
        /// Badge showing the execution order inside the block's top-right corner. It cannot be
        /// selected, and its pen and brushes are read from GraphicParameters.
        /// </summary>
        internal class InsideRectangle : RectangleElement
        {
            private readonly GraphicParameters _gParam;
            private readonly Block _block;
            protected static int DIGIT_OFFSET = 8;

            public InsideRectangle(Block block, GraphicParameters gParam, bool isDrawDropShadow) :
                base(block.GraphPosition.X + block.Width, block.GraphPosition.Y, gParam.GridSize, gParam.GridSize, isDrawDropShadow, false)
            {
                _block = block;
                _gParam = gParam;
                Label.ReadOnly = true;
                Label.Alignment = StringAlignment.Near;
                Label.SetExternalTextBrushSource(GetTextBrush);
                SetExternalPenSource(GetPen);
                SetExternalBrushSource(GetBgBrush);
                UpdateOrderId();
                SetSelectionMode(SelectionMode.None);
            }

            public void UpdateOrderId()
            {
                // Digit count from log10: 7 → 1, 42 → 2, 100 → 3.
                int digit = (int)(Math.Log10(_block.ExecutionOrderId) + 1);
                int x = _block.GraphPosition.X + _block.Width - (int)(_gParam.BlockBorderPen.Width / 2f);
                // The width is 8 px per digit plus SIDE_OFFSET. For id 42 that is 20, so with
                // block X 100, width 120 and a 2 px pen, x = 220 − 1 − 20 = 199.
                int width = digit * DIGIT_OFFSET + SIDE_OFFSET;
                x -= width;
                // Location, size and label are rewritten only when the computed X differs from the
                // current one.
                if (Location.X != x)
                {
                    Location = new Point(x, _block.GraphPosition.Y + (int)(_gParam.BlockBorderPen.Width / 2f));
                    Size = new Size(width, _gParam.GridSize);
                    Label.Size = Size;
                    Label.Location = Location;
                }
                // The text is replaced only when it differs from the current order id.
                if (Label.Text != _block.ExecutionOrderId.ToString())
                {
                    Label.Text = _block.ExecutionOrderId.ToString();
                }
            }

            private Pen GetPen(BaseElement sender)
            {
                return _gParam.ExecutionOrderPen;
            }

            private System.Drawing.Brush GetBgBrush(BaseElement sender, Rectangle r)
            {
                return _gParam.ExecutionOrderBgBrush;
            }

            private (System.Drawing.Brush brush, bool isGradientType) GetTextBrush(BaseElement sender, Rectangle r)
            {
                return (_gParam.ExecutionOrderTextBrush, false);
            }
        }

        /// <summary>
        /// Combo showing the block's instance name. It is placed one grid above the block, as wide
        /// as the block and one grid high.
        /// </summary>
        internal class CAVInstanceNameComboboxElement : CAVComboBoxElement
        {
            private readonly Block _block;

            public CAVInstanceNameComboboxElement(Block block, GraphicParameters gParam, IUndoListAdd undoListAdd) :
                base(gParam, undoListAdd, block.GraphPosition.X, block.GraphPosition.Y - gParam.GridSize, block.Width, gParam.GridSize)
            {
                _block = block;
                DrawSequence = GraphicDisplaySequence.Middle;
            }

            public override string Text
            {
                get
                {
                    return _block.InstanceName;
                }
                set
                {
                    // Blank input is stored as "???" rather than left empty.
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        value = "???";
                    }
                    if (_block.InstanceName == value)
                    {
                        return;
                    }
                    // The undo entry is recorded before the change, so it is created while the old
                    // name is still on the Block.
                    if (pUndoListAdd != null && pUndoListAdd.IsAllowedToAddUndo)
                    {
                        pUndoListAdd.AddUndo(new CAVUndoInstanceName(_block));
                    }
                    _block.InstanceName = value;
                    if (autoSize)
                    {
                        DoAutoSize();
                    }
                    OnAppearanceChanged();
                    // Raising TextChanged lets the owning graphic resize the block.
                    _TextChanged?.Invoke(this);
                }
            }
        }

        /// <summary>
        /// Combo showing the type name; for label blocks it shows the label text.
        /// </summary>
        internal class CAVFBTypeNameComboboxElement : CAVComboBoxElement, IFBTypeName
        {
            private readonly Block _block;

            /// <summary>
            /// The caller passes the block's X for top and its Y for left, which match the base's
            /// position arguments.
            /// </summary>
            public CAVFBTypeNameComboboxElement(Block block, int top, int left, GraphicParameters gParam, IUndoListAdd undoListAdd) :
                base(gParam, undoListAdd, top, left, block.Width, gParam.GridSize)
            {
                _block = block;
                DrawSequence = GraphicDisplaySequence.Middle;
                IsShownImageBeside = false;
            }
            public override string Text
            {
                get
                {
                    return _block.TypeName;
                }
                set
                {
                    // Blank or unchanged input is ignored.
                    if (_block.TypeName == value || string.IsNullOrWhiteSpace(value))
                    {
                        return;
                    }
                    // Undo is recorded only when the list is a CUndoList that currently accepts
                    // entries. A non-label type change records pins, label and instance name
                    // between StartUndoGroup and StopUndoGroup.
                    if (pUndoListAdd is CUndoList undoList && undoList.IsAllowedToAddUndo)
                    {
                        if (IsLabel)
                        {
                            undoList.AddUndo(new CAVUndoLabel(_block));
                        }
                        else
                        {//undo fb type name
                            undoList.StartUndoGroup();
                            undoList.AddUndo(new CAVUndoBlockPins(_block));
                            undoList.AddUndo(new CAVUndoLabel(_block));
                            undoList.AddUndo(new CAVUndoInstanceName(_block));
                            undoList.StopUndoGroup(false);
                        }
                    }
                    // Label text is upper-cased and ends in a colon: "loop" becomes "LOOP:", and
                    // "end:" becomes "END:".
                    if (IsLabel)
                    {
                        value = value.ToUpper();
                        if (value.LastOrDefault() != ':')
                        {
                            value += ":";
                        }
                    }
                    _block.TypeName = value;
                    if (autoSize)
                    {
                        DoAutoSize();
                    }
                    OnAppearanceChanged();
                    _TextChanged?.Invoke(this);
                }
            }

            public bool IsLabel => _block.IsLabel;
        }
    }
}
