/*
 * Draws an output variable as a box one grid step high whose text is an editable expression, with
 * an input pin on its left, optional comment boxes, monitoring boxes and an execution-order badge
 * on its right. The constructor builds these child elements into SubElements and subscribes to the
 * OutVariable model, its comment list, the expression element and the execution-order display
 * setting; Dispose removes those subscriptions. Model changes flow back into the graphics: a new
 * expression or decimal setting re-measures the width, an order change rebuilds the badge, and
 * comment list changes add or remove comment graphics while recording undo entries. The nested
 * combo box writes edits into OutVariable.Expression and raises TextChanged, which resizes the
 * box.
 */
using Obledex.GraphicEngine.CFC.UndoManager;
using Obledex.GraphicEngine.CFC.UiComponent.Elements;
using SolsaVel.Programming.CFC.Command;
using SolsaVel.Programming.CFC.GraphicObject;
using SolsaVel.Programming.CFC.UndoManager;
using SolsaVel.Programming.MultiLanguage;
using Dalssoft.DiagramNet;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Collections.Specialized;

namespace Obledex.GraphicEngine.CFC.UiComponent
{
    /// <summary>
    /// CAVVariableOutGraphic
    /// </summary>
    internal class CAVVariableOutGraphic : CAVVariableGraphic, IComment, IComboBoxElement, IExecutionOrder
    {
        #region Fields
        /// <summary>
        /// Edits and shows OutVariable.Expression; its TextChanged event triggers
        /// AdjustVariableWidth.
        /// </summary>
        private CAVOutVariableComboBoxElement _expressionElement;
        /// <summary>
        /// Badge that shows the execution order; null while the order is negative or its display is
        /// turned off.
        /// </summary>
        private InsideRectangle _executionOrder;
        /// <summary>
        /// Monitoring graphics currently shown, kept in step with SubElements by
        /// AddMonitoringGraphic and RemoveMonitoringGraphic.
        /// </summary>
        private List<CAVMonitoringGraphic> _monitoringElements = new List<CAVMonitoringGraphic>();
        /// <summary>
        /// Padding unit used by InsideRectangle.UpdateOrderId, which adds four of it to the badge
        /// width.
        /// </summary>
        protected static int SIDE_OFFSET = 4;
        #endregion

        #region Constructors
        internal CAVVariableOutGraphic(OutVariable outVariable, GraphicParameters gParam, IUndoListAdd undoListAdd, IGraphicParent canvas)
            : base(outVariable, gParam, false, undoListAdd, canvas)
        {
            OutVariable = outVariable;

            // The label is not edited directly; text changes go through the combo box element.
            Label.ReadOnly = true;

            _expressionElement = new CAVOutVariableComboBoxElement(OutVariable, gParam, undoListAdd);
            _expressionElement.Font = _expressionFont;
            _expressionElement.Parent = this;
            SubElements.Add(_expressionElement);

            if (OutVariable != null)
            {
                // Comment graphics and the pin are only built when a model is present;
                // InitialVariable must run before AdjustVariableWidth, which moves the pin it
                // creates.
                InitialComment();

                InitialVariable();

                OutVariable.PropertyChanged += OutVariable_PropertyChanged;
                _expressionElement.TextChanged += ExpressionElement_TextChanged;

                // The expression is colored by whether the variable is global or local, see
                // GetTextBrush.
                _expressionElement.SetExternalTextBrushSource(GetTextBrush);
            }

            // Sizes the box, label, pin and expression element to the measured expression text.
            AdjustVariableWidth();

            if (OutVariable != null)
            {
                // Runs after the width is known, since the badge is placed at the variable's right
                // edge.
                UpdateExecutionOrder();
            }

            // Toggling the display setting adds or removes the badge.
            _gParam.DisplayOutVarExecutionOrdId.PropertyChanged += DisplayOutVarExecutionOrdId_PropertyChanged;
        }
	#endregion

        #region Properties
        public int ExecutionOrderId
        {
            // A negative value hides the badge; the badge shows this value plus one.
            get { return OutVariable.ExecutionOrderId; }
        }

        public CAVVariableInPinGraphic CAVVariableInPinGraphic { get; private set; }

        public OutVariable OutVariable { get; }

        public override System.Guid OrderObjectGlobalId
        {
            get { return OutVariable.GlobalId; }
        }

        public ComboBoxElement ComboBoxElement
        {
            get { return _expressionElement; }
        }

        public override System.Drawing.Point Location
        {
            get
            {
                return base.Location;
            }
            set
            {
                base.Location = value;
                if (OutVariable != null)
                {
                    // Keeps the model position in step with the drawn position.
                    OutVariable.GraphPosition.X = value.X;
                    OutVariable.GraphPosition.Y = value.Y;

                    // AddMonitoringGraphic treats (-100, -100) as having no saved position, so
                    // after a move the next monitoring graphic is placed beside the variable again
                    // rather than at its last saved spot.
                    OutVariable.MoniGraphicPos.X = -100;
                    OutVariable.MoniGraphicPos.Y = -100;
                }
            }
        }

        #endregion

        #region Methods
        public override void Dispose()
        {
            // Removes the handlers attached in the constructor and in InitialComment so the model
            // and settings stop calling into this graphic.
            OutVariable.CommentList.CollectionChanged -= CommentList_CollectionChanged;
            OutVariable.PropertyChanged -= OutVariable_PropertyChanged;
            _expressionElement.TextChanged -= ExpressionElement_TextChanged;
            _gParam.DisplayOutVarExecutionOrdId.PropertyChanged -= DisplayOutVarExecutionOrdId_PropertyChanged;

            base.Dispose();
        }

        public void AddComment(Comment comment, bool needSelect)
        {
            // Each comment gets its own selectable child graphic; its mask pen comes from this
            // parent through GetCommentMaskPen.
            var commentGraphic = new CAVCommentGraphic(comment, _gParam, UndoListAdd, _canvas);
            commentGraphic.Parent = this;
            commentGraphic.SetExternalMaskPenSource(GetCommentMaskPen);
            commentGraphic.SetSelectionMode(SelectionMode.Selectable);
            SubElements.Add(commentGraphic);

            // New comments are only selected while the canvas is undoing and the caller asked for
            // it; CommentList_CollectionChanged passes true, InitialComment false.
            if (needSelect && _canvas.IsUndoing)
                _canvas.AddSelected(SubElements.Last());
        }

        public void RemoveComment(Comment comment)
        {
            CAVCommentGraphic commentGraphic = null;
            // Only the first graphic bound to this comment is removed; if none matches, nothing
            // happens.
            foreach (BaseElement item in SubElements)
            {
                if (item is CAVCommentGraphic && comment == ((CAVCommentGraphic)item).Comment)
                {
                    commentGraphic = (CAVCommentGraphic)item;
                    break;
                }
            }

            if (commentGraphic != null)
            {
                SubElements.Remove(commentGraphic);
                commentGraphic.Dispose();
            }
        }

        public IGraphObjWithComment GetCommentList()
        {
            // The model itself holds the comments shown by this graphic.
            return OutVariable;
        }

        public override string GetToolTip()
        {
            string toolTip = string.Empty;
            // An expression that is still the default placeholder gets no tooltip at all.
            if (VariableExpressionDefaultStr.IsDefaultVariableString(OutVariable.Expression))
                return toolTip;


            string dataType = string.Empty;
            // Joins all data types with a comma and space, e.g. two types give the first, ", " and
            // then the second.
            for (int i = 0; i < OutVariable.TypeList.Count(); i++)
            {
                if (i > 0)
                {
                    dataType += ", ";
                }
                dataType += OutVariable.TypeList.ElementAtOrDefault(i).ToString();
            }

            // Each non-empty value adds one line made of a localized label, a space and the value.
            if (!string.IsNullOrEmpty(OutVariable.ClassName))
                toolTip += ResourceProgramminigEditor.Tips_Class + " " + OutVariable.ClassName + "\n";

            if (!string.IsNullOrEmpty(OutVariable.Expression))
                toolTip += ResourceProgramminigEditor.Tips_Identifier + " " + OutVariable.Expression + "\n";

            if (!string.IsNullOrEmpty(OutVariable.SymbolComment))
                toolTip += ResourceProgramminigEditor.Tips_IdentifierComment + " " + OutVariable.SymbolComment + "\n";

            if (!string.IsNullOrEmpty(dataType))
                toolTip += ResourceProgramminigEditor.Tips_Type + " " + dataType + "\n";

            if (!string.IsNullOrEmpty(OutVariable.DevName))
                toolTip += ResourceProgramminigEditor.Tips_Address + " " + OutVariable.DevName + "\n";

            if (!string.IsNullOrEmpty(OutVariable.DevComment))
                toolTip += ResourceProgramminigEditor.Tips_AddressComment + " " + OutVariable.DevComment + "\n";

            // Trim drops the newline after the last line; if every value is empty the result is an
            // empty string.
            return toolTip.Trim();
        }

        protected override void AddMonitoringGraphic(MonitoringRect moniRect)
        {
            // With no saved position the monitor goes one grid step right of the variable at the
            // same height, e.g. GraphPosition (40, 20), Width 30 and GridSize 10 give (80, 20);
            // negative coordinates are raised to 0.
            if (OutVariable.MoniGraphicPos.X.Equals(-100) && OutVariable.MoniGraphicPos.Y.Equals(-100))
            {
                OutVariable.MoniGraphicPos.X = OutVariable.GraphPosition.X + OutVariable.Width + _gParam.GridSize;
                if (OutVariable.MoniGraphicPos.X < 0)
                {
                    OutVariable.MoniGraphicPos.X = 0;
                }
                OutVariable.MoniGraphicPos.Y = OutVariable.GraphPosition.Y;
                if (OutVariable.MoniGraphicPos.Y < 0)
                {
                    OutVariable.MoniGraphicPos.Y = 0;
                }
            }

            // Otherwise the position saved by an earlier RemoveMonitoringGraphic or held in the
            // model is reused.
            moniRect.GraphPosition.X = OutVariable.MoniGraphicPos.X;
            moniRect.GraphPosition.Y = OutVariable.MoniGraphicPos.Y;

            // The graphic is added both as a child for drawing and to _monitoringElements.
            var graphicObj = new CAVMonitoringGraphic(moniRect, _gParam, UndoListAdd, _canvas);
            graphicObj.Parent = this;
            SubElements.Add(graphicObj);
            _monitoringElements.Add(graphicObj);
        }

        protected override void RemoveMonitoringGraphic(MonitoringRect moniRect)
        {
            CAVMonitoringGraphic targetElement = null;
            // Finds the first monitoring graphic bound to this rectangle by reference.
            foreach (var elem in SubElements)
            {
                if (elem is CAVMonitoringGraphic && moniRect == ((CAVMonitoringGraphic)elem).GraphObject)
                {
                    targetElement = (CAVMonitoringGraphic)elem;
                    break;
                }
            }

            if (targetElement != null)
            {
                // Saves where the monitor was left so a later AddMonitoringGraphic puts it back
                // there, unless the variable has been moved in between.
                OutVariable.MoniGraphicPos.X = targetElement.Location.X;
                OutVariable.MoniGraphicPos.Y = targetElement.Location.Y;

                SubElements.Remove(targetElement);
                _monitoringElements.Remove(targetElement);
                targetElement.Dispose();
            }
        }

        protected override void DisplayDecimalPlaceChanged(object sender, PropertyChangedEventArgs e)
        {
            // The decimal setting changes DisplayedText, so the width is re-measured and the badge
            // at the right edge is moved.
            AdjustVariableWidth();
            _executionOrder?.UpdateOrderId();
        }
        #endregion

        #region Private Method
        private void InitialComment()
        {
            // Builds graphics for comments already in the model without selecting them; the
            // handler subscribed after the loop only sees later changes.
            foreach (var item in OutVariable.CommentList)
            {
                AddComment(item, false);
            }
            OutVariable.CommentList.CollectionChanged += CommentList_CollectionChanged;
        }

        private void InitialVariable()
        {
            // The pin sits one pin width left of GraphPosition.X, and vertically half a grid step
            // below the top minus the pin height.
            var x = OutVariable.GraphPosition.X - CAVPinGraphic.RectanglePinSize.Width;
            var y = Location.Y + _gParam.GridSize / 2 - CAVPinGraphic.RectanglePinSize.Height;
            var pinIndex = 1;

            CAVVariableInPinGraphic = new CAVVariableInPinGraphic(OutVariable, x, y, _gParam, UndoListAdd, _canvas, pinIndex);
            CAVVariableInPinGraphic.Parent = this;

            SubElements.Add(CAVVariableInPinGraphic);
        }

        private void UpdateExecutionOrder()
        {
            // A negative order or a disabled display removes the badge from SubElements and
            // disposes it; otherwise an existing badge is refreshed and a missing one created,
            // e.g. order 9 shows "10".
            if (OutVariable.ExecutionOrderId < 0 || (!_gParam.DisplayOutVarExecutionOrdId.Value))
            {
                _executionOrder?.Dispose();
                if (_executionOrder != null)
                    SubElements.Remove(_executionOrder);
                _executionOrder = null;
            }
            else
            {
                if (_executionOrder == null)
                {
                    _executionOrder = new InsideRectangle(OutVariable, _gParam, false);
                    SubElements.Add(_executionOrder);
                }
                else
                    _executionOrder?.UpdateOrderId();
            }
        }

        /// <summary>
        /// Only Add and Remove are mirrored as graphics and undo entries; other actions such as
        /// Reset change nothing here.
        /// </summary>
        private void CommentList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Each added item gets its own undo entry with its list position, counting up from
                // NewStartingIndex, e.g. two items inserted at 3 record 3 and 4.
                int index = e.NewStartingIndex;
                foreach (var item in e.NewItems)
                {
                    var c = (Comment)item;
                    // Passing true lets AddComment select the graphic when the change comes from
                    // an undo.
                    AddComment(c, true);

                    // Undo entries are skipped while the undo manager disallows them.
                    if (UndoListAdd.IsAllowedToAddUndo)
                    {
                        UndoListAdd.AddUndo(new CAVUndoAddItem<Comment>(OutVariable.CommentList, c, index));
                    }

                    index++;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                // Removed items are counted up from OldStartingIndex in the same way.
                int index = e.OldStartingIndex;
                foreach (var item in e.OldItems)
                {
                    var c = (Comment)item;
                    RemoveComment(c);

                    if (UndoListAdd.IsAllowedToAddUndo)
                    {
                        UndoListAdd.AddUndo(new CAVUndoRemoveItem<Comment>(OutVariable.CommentList, c, index));
                    }

                    index++;
                }
            }
        }

        private void OutVariable_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // An order change adds, refreshes or removes the badge.
            if (e.PropertyName == nameof(OutVariable.ExecutionOrderId))
            {
                UpdateExecutionOrder();
            }
            else if (e.PropertyName == nameof(OutVariable.Expression))
            {
                // A new expression changes the text width, so the box is resized and the badge
                // moved to the new right edge.
                AdjustVariableWidth();
                _executionOrder?.UpdateOrderId();
            }
            else if (e.PropertyName == nameof(OutVariable.GraphPosition))
            {
                ((IMoveController)((IControllable)this).GetController()).SetOrigin(new Point(OutVariable.GraphPosition.X, OutVariable.GraphPosition.Y));
            }

            // For any property change, while an undo touching variables is in progress, this
            // graphic is added to the selection.
            if (_canvas.IsUndoing && _canvas.AffectedOfUndoInProgress.HasFlag(AffectedItems.Variables))
            {
                _canvas.AddSelected(this);
            }
        }

        private void AdjustVariableWidth()
        {

            var gridSize = _gParam.GridSize;
            // Width is the measured text rounded up to whole grid steps with a minimum of three
            // steps, e.g. GridSize 10 and text 37 wide give 40, text 12 wide gives 30.
            var tempSize = DiagramUtil.MeasureString(_expressionElement.DisplayedText, _expressionElement.Font);
            var width = (int)Math.Ceiling((double)tempSize.Width / gridSize) * gridSize;
            var baseWidth = gridSize * 3;
            if (width > baseWidth)
                baseWidth = width;

            // The width is stored in the model, which InsideRectangle and AddMonitoringGraphic
            // read for their positions.
            OutVariable.Width = baseWidth;

            Size = new Size(OutVariable.Width, gridSize);
            Label.Size = new Size(OutVariable.Width, gridSize);
            // The pin keeps its height and moves to stay one pin width left of GraphPosition.X.
            CAVVariableInPinGraphic.Location = new System.Drawing.Point(OutVariable.GraphPosition.X - CAVPinGraphic.RectanglePinSize.Width, CAVVariableInPinGraphic.Location.Y);
            _expressionElement.Size = new Size(OutVariable.Width, gridSize); ;
            _expressionElement.Location = new System.Drawing.Point(OutVariable.GraphPosition.X, OutVariable.GraphPosition.Y); ;
        }

        private List<string> GetNewestItems()
        {
            return new List<string>() { "TAG1", "TAG2", "TAG3" };
        }

        private void ExpressionElement_TextChanged(BaseElement obj)
        {
            // Fired by the combo box after it writes a new expression.
            AdjustVariableWidth();
        }

        private void DisplayOutVarExecutionOrdId_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateExecutionOrder();
        }

        private (Brush, bool) GetTextBrush(BaseElement sender, Rectangle r)
        {
            // Global variables use the global brush, every other definition the local brush; the
            // flag in the tuple is always false here.
            if (OutVariable.ExpressionDefine.Equals(ExpressionDef.GlobalVar))
            {
                return (_gParam.GlobalVarBrush, false);
            }

            return (_gParam.LocalVarBrush, false);
        }
        #endregion

        #region Class
        /// <summary>
        /// Badge one grid step high drawn right of the variable box, showing the execution order
        /// plus one; it cannot be selected.
        /// </summary>
        internal class InsideRectangle : RectangleElement
        {
            #region Constructor
            private readonly GraphicParameters _gParam;
            private readonly OutVariable _outVariable;

            /// <summary>
            /// Starts as a square of one grid step at the variable's right edge; UpdateOrderId then
            /// sets its final place and size.
            /// </summary>
            public InsideRectangle(OutVariable outVariable,  GraphicParameters gParam, bool isDrawDropShadow)
                : base(outVariable.GraphPosition.X + outVariable.Width, outVariable.GraphPosition.Y, gParam.GridSize, gParam.GridSize, isDrawDropShadow, false)
            {
                _outVariable = outVariable;
                _gParam = gParam;

                Label.ReadOnly = true;
                Label.Alignment = StringAlignment.Near;

                // Pen, background and text colors are read from GraphicParameters through these
                // callbacks.
                Label.SetExternalTextBrushSource(GetTextBrush);

                SetExternalPenSource(GetPen);
                SetExternalBrushSource(GetBgBrush);

                UpdateOrderId();
                SetSelectionMode(SelectionMode.Unselectable);
            }

            #endregion

            #region Method
            public void UpdateOrderId()
            {
                // digits counts the decimal digits of the shown number, and width adds
                // DIGIT_OFFSET per digit plus four SIDE_OFFSET, e.g. order 9 shows 10, two digits,
                // width 2 * 8 + 4 * 4 = 32; order 0 gives one digit and width 24.
                var digits = (int)(Math.Log10(_outVariable.ExecutionOrderId + 1) + 1);
                // x starts half a border pen inside the right edge and then moves a full pen width
                // plus 2 right, e.g. pen width 2 gives X + Width - 1 + 4 = X + Width + 3.
                var x = _outVariable.GraphPosition.X + _outVariable.Width - (int)(_gParam.BlockBorderPen.Width / 2);
                var width = digits * DIGIT_OFFSET + SIDE_OFFSET * 4;
                x += (int)(_gParam.BlockBorderPen.Width + 2);

                // The box is shifted down by half the pen width while the label keeps the
                // variable's top.
                Location = new Point(x, _outVariable.GraphPosition.Y + (int)(_gParam.BlockBorderPen.Width / 2));
                Size = new Size(width, _gParam.GridSize);
                Label.Size = new Size(width, _gParam.GridSize);
                Label.Location = new Point(x, _outVariable.GraphPosition.Y);
                Label.Text = (_outVariable.ExecutionOrderId + 1).ToString();
            }

            private Pen GetPen(BaseElement sender)
            {
                return _gParam.OutVarExecutionOrderPen;
            }
            private Brush GetBgBrush(BaseElement sender, Rectangle r)
            {
                return _gParam.OutVarExecutionOrderBgBrush;
            }
            private (Brush, bool) GetTextBrush(BaseElement sender, Rectangle r)
            {
                return (_gParam.OutVarExecutionOrderTextBrush, false);

            }
            #endregion

            #region Fields
            /// <summary>
            /// Width added to the badge for each digit of the order number.
            /// </summary>
            protected static int DIGIT_OFFSET = 8;
            #endregion
        }

        /// <summary>
        /// Combo box bound directly to OutVariable.Expression, so reading and writing Text reads
        /// and writes the model.
        /// </summary>
        internal class CAVOutVariableComboBoxElement : CAVVariableComboBoxElement
        {
            #region Field
            private OutVariable outVariable;
            #endregion

            #region Constructor
            internal CAVOutVariableComboBoxElement(OutVariable outVar, GraphicParameters gParam, IUndoListAdd undoListAdd) :
                base(gParam, undoListAdd, outVar.GraphPosition.X + outVar.Width / 2, outVar.GraphPosition.Y + outVar.Height / 2, outVar.Width, outVar.Height)
            {
                outVariable = outVar;
            }
            #endregion

            #region Property
            public override string Text
            {
                get
                {
                    return outVariable.Expression;
                }
                set
                {
                    // Blank input is replaced before comparing, so blank input on an expression
                    // already equal to the placeholder records no undo and raises no event.
                    value = AdjustAssignText(value);

                    if (outVariable.Expression == value)
                    {
                        return;
                    }

                    // The undo entry is created before Expression changes, and only when an undo
                    // list exists and allows new entries.
                    if (pUndoListAdd != null && pUndoListAdd.IsAllowedToAddUndo)
                    {
                        pUndoListAdd.AddUndo(new CAVUndoOutVariable(outVariable));
                    }

                    outVariable.Expression = value;
                    if (autoSize)
                    {
                        DoAutoSize();
                    }

                    this.OnAppearanceChanged();

                    // Raises TextChanged, which the outer graphic handles by resizing.
                    _TextChanged?.Invoke(this);
                }
            }
            #endregion

            #region Private Method
            private string AdjustAssignText(string text)
            {
                // Blank text becomes "???", or "..." when the first connection's object is a Block
                // with IsEnableInstanceName set; non-blank text is returned unchanged.
                if (string.IsNullOrWhiteSpace(text))
                {
                    text = "???";
                    if (outVariable.ConnectionList.Count > 0)
                    {
                        var block = outVariable.ConnectionList.FirstOrDefault().FBDObject as Block;
                        if (block != null && block.IsEnableInstanceName)
                        {
                            text = "...";
                        }

                    }
                }
                return text;
            }

            #endregion
        }
        #endregion

    }
}
