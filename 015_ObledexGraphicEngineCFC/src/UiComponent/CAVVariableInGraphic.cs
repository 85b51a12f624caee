/*
 * Draws an input variable of a function-block diagram as one canvas element and keeps it in step
 * with its InVariable model object. The constructor builds child elements: an editable expression
 * combo box, an output pin on the right edge, one graphic per model comment, and later any
 * monitoring boxes. The model's comment list, its property changes and the expression box's text
 * changes all flow back into this element through event handlers. Width is recomputed from the
 * displayed expression text whenever that text changes. Position changes are written back to the
 * model, and undo entries are recorded only when the undo list allows them.
 */
using Obledex.GraphicEngine.CFC.UndoManager;
using Obledex.GraphicEngine.CFC.UiComponent.Elements;
using SolsaVel.Programming.CFC;
using SolsaVel.Programming.CFC.Command;
using SolsaVel.Programming.CFC.GraphicObject;
using SolsaVel.Programming.CFC.UndoManager;
using SolsaVel.Programming.MultiLanguage;
using PelreLin.DIAStudio.Tag.Type;
using PelreLin.DranoVel.Tag.Type;
using Dalssoft.DiagramNet;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Obledex.GraphicEngine.CFC.UiComponent
{
    /// <summary>
    ///     Represents a invariable in the graphic.
    /// </summary>
    internal class CAVVariableInGraphic : CAVVariableGraphic, IComment, IComboBoxElement
    {
        /// <summary>
        ///     The expression element.
        /// </summary>
        private CAVInVariableComboBoxElement _expressionElement;

        /// <summary>
        /// Holds the monitoring graphics this element has added. It is kept in step with
        /// SubElements: entries are added and removed together with their SubElements entries and
        /// are disposed on removal.
        /// </summary>
        private List<CAVMonitoringGraphic> _monitoringElements = new List<CAVMonitoringGraphic>();

        /// <summary>
        ///     Initializes a new instance of the <see cref="CAVVariableInGraphic" /> class.
        /// </summary>
        /// <param name="inVariable"> The in variable.</param>
        /// <param name="gParam"> The g parameter.</param>
        /// <param name="undoListAdd"> The undo list add.</param>
        /// <param name="canvas"> The canvas.</param>
        internal CAVVariableInGraphic(InVariable inVariable, GraphicParameters gParam, IUndoListAdd undoListAdd, IGraphicParent canvas)
            : base(inVariable, gParam, false, undoListAdd, canvas)
        {
            // The label is made read-only; the expression is edited through the combo box element
            // created next.
            InVariable = inVariable;
            Label.ReadOnly = true;

            // The combo box has to exist before AdjustVariableWidth runs, because the width is
            // measured from its displayed text and font.
            _expressionElement = new CAVInVariableComboBoxElement(InVariable, gParam, undoListAdd);
            _expressionElement.Font = CAVVariableGraphic._expressionFont;
            _expressionElement.Parent = this;
            SubElements.Add(_expressionElement);

            // Comments, the out pin and every event subscription are set up only for a non-null
            // model, so with a null model no handler will ever fire.
            if (InVariable!=null)
            {
                InitialComment();
                InitialVariable();

                InVariable.PropertyChanged += InVariable_PropertyChanged;
                _expressionElement.TextChanged += ExpressionElement_TextChanged;
                // The combo box asks GetTextBrush for its text brush, so the colour follows the
                // variable's global or local scope.
                _expressionElement.SetExternalTextBrushSource(GetTextBrush);
            }

            // Runs last so the label, out pin and combo box are sized and placed from the final
            // width.
            AdjustVariableWidth();
        }

        #region Properties

        /// <summary>
        /// Gets or sets the variable out pin.
        /// </summary>
        /// <value>The variable out pin.</value>
        public CAVVariableOutPinGraphic CAVVariableOutPinGraphic { get; private set; }

        /// <summary>
        /// Gets the in variable.
        /// </summary>
        public InVariable InVariable { get; }

        /// <summary>
        ///     Gets the expression combo box element.
        /// </summary>
        public ComboBoxElement ComboBoxElement => _expressionElement;

        /// <inheritdoc />
        /// <summary>
        ///     Gets or sets the location of the element in a container element
        ///     (coordinates respect to the container in which this element is hooted).
        /// </summary>
        /// <value>The location.</value>
        public override Point Location
        {
            get { return base.Location; }
            set
            {
                // Besides moving the element, the setter copies the new position into the model's
                // GraphPosition.
                base.Location = value;
                if (InVariable != null)
                {
                    InVariable.GraphPosition.X = value.X;
                    InVariable.GraphPosition.Y = value.Y;

                    // Setting both monitor coordinates to -100 marks them for recomputation.
                    // AddMonitoringGraphic checks for this pair and then places the monitor box
                    // again relative to the new variable position.
                    InVariable.MoniGraphicPos.X = -100;
                    InVariable.MoniGraphicPos.Y = -100;
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <inheritdoc />
        public override void Dispose()
        {
            // Each handler subscribed in the constructor and in InitialComment is detached, so the
            // model no longer calls back into a disposed graphic.
            InVariable.CommentList.CollectionChanged -= CommentList_CollectionChanged;
            InVariable.PropertyChanged -= InVariable_PropertyChanged;
            _expressionElement.TextChanged -= ExpressionElement_TextChanged;
            base.Dispose();
        }

        /// <summary>
        /// Adds the comment.
        /// </summary>
        /// <param name="comment">The comment.</param>
        /// <param name="needSelect"></param>
        public void AddComment(Comment comment, bool needSelect)
        {
            // Each comment gets its own graphic as a child. It uses this element's mask pen and is
            // marked KeepParentIfSelected, which ties its selection to this parent.
            var commentGraphic = new CAVCommentGraphic(comment, _gParam, UndoListAdd, _canvas);
            commentGraphic.Parent = this;
            commentGraphic.SetExternalMaskPenSource(GetCommentMaskPen);
            commentGraphic.SetSelectionMode((Dalssoft.DiagramNet.SelectionMode.KeepParentIfSelected));
            SubElements.Add(commentGraphic);

            // A new comment graphic is selected only when the caller asks for it and the canvas is
            // undoing. Initial loading passes false; comments added to the model later pass true.
            if (needSelect && _canvas.IsUndoing)
            {
                _canvas.AddSelected(SubElements.Last());
            }
        }

        /// <summary>
        /// Removes the comment.
        /// </summary>
        /// <param name="comment">The comment.</param>
        public void RemoveComment(Comment comment)
        {
            CAVCommentGraphic commentGraphic = null;

            // The comment graphic is matched by reference to the model Comment, not by equality.
            // Only the first match is removed.
            foreach (BaseElement element in SubElements)
            {
                var eleCommentGraphic = element as CAVCommentGraphic;
                if (eleCommentGraphic == null)
                {
                    continue;
                }

                if (ReferenceEquals(comment, eleCommentGraphic.Comment))
                {
                    commentGraphic = eleCommentGraphic;
                    break;
                }
            }

            // If no graphic matches, the call does nothing.
            if (commentGraphic != null)
            {
                SubElements.Remove(commentGraphic);
                commentGraphic.Dispose();
            }
        }

        /// <summary>
        /// Gets the comment list.
        /// </summary>
        /// <returns>IGraphObjWithComment.</returns>
        public IGraphObjWithComment GetCommentList()
        {
            return InVariable;
        }

        public override string GetToolTip()
        {
            string tempToolTip = string.Empty;

            // A variable that still holds the default placeholder expression gets an empty
            // tooltip.
            if (VariableExpressionDefaultStr.IsDefaultVariableString(InVariable.Expression))
            {
                return tempToolTip;
            }

            var typelist = string.Empty;

            // The types are joined with ", ", so a two-entry list gives "A, B".
            for (int i = 0; i < InVariable.TypeList.Count(); i++)
            {
                if (i > 0)
                {
                    typelist += ", ";
                }
                typelist += InVariable.TypeList.ElementAtOrDefault(i).ToString();
            }

            var isLabelName = false;
            // If any connected pin is a label pin, the tooltip shows the expression as a label
            // name and nothing else.
            if(InVariable.ConnectionList.Count > 0)
            {
                foreach (var connection in InVariable.ConnectionList)
                {
                    if(!(connection as BlockVariable).IsLabelPin)
                    {
                        continue;
                    }
                    isLabelName = true;
                }
            }

            if(isLabelName)
            {
                tempToolTip = tempToolTip + ResourceProgramminigEditor.Tips_Label + " " + InVariable.Expression + "\n";
            }
            else
            {
                // Otherwise each non-empty field adds one "caption value" line, in a fixed order:
                // class, identifier, identifier comment, type, address and address comment.
                if (!string.IsNullOrEmpty(InVariable.ClassName))
                {
                    tempToolTip = tempToolTip + ResourceProgramminigEditor.Tips_Class + " " + InVariable.ClassName + "\n";
                }
                if (!string.IsNullOrEmpty(InVariable.Expression))
                {
                    tempToolTip = tempToolTip + ResourceProgramminigEditor.Tips_Identifier + " " + InVariable.Expression + "\n";
                }
                if (!string.IsNullOrEmpty(InVariable.SymbolComment))
                {
                    tempToolTip = tempToolTip + ResourceProgramminigEditor.Tips_IdentifierComment + " " + InVariable.SymbolComment + "\n";
                }
                if (!string.IsNullOrEmpty(typelist))
                {
                    tempToolTip = tempToolTip + ResourceProgramminigEditor.Tips_Type + " " + typelist + "\n";
                }
                if (!string.IsNullOrEmpty(InVariable.DevName))
                {
                    tempToolTip = tempToolTip + ResourceProgramminigEditor.Tips_Address + " " + InVariable.DevName + "\n";
                }
                if (!string.IsNullOrEmpty(InVariable.DevComment))
                {
                    tempToolTip = tempToolTip + ResourceProgramminigEditor.Tips_AddressComment + " " + InVariable.DevComment + "\n";
                }
            }

            // Trim removes the trailing newline left by the last line.
            return tempToolTip.Trim();
        }

        protected override void AddMonitoringGraphic(MonitoringRect moniRect)
        {
            // A new position is computed only when both coordinates carry the -100 marker.
            // Otherwise the last saved position is reused.
            if (InVariable.MoniGraphicPos.X.Equals(-100))
            {
                if (InVariable.MoniGraphicPos.Y.Equals(-100))
                {
                    // The box goes one grid step to the left of the variable, clamped at zero. For
                    // example, X=40, box width 60 and grid 10 give 40-60-10=-30, which is clamped
                    // to 0.
                    InVariable.MoniGraphicPos.X = InVariable.GraphPosition.X - moniRect.Width - _gParam.GridSize;
                    if (InVariable.MoniGraphicPos.X < 0)
                    {
                        InVariable.MoniGraphicPos.X = 0;
                    }

                    InVariable.MoniGraphicPos.Y = InVariable.GraphPosition.Y;
                    if (InVariable.MoniGraphicPos.Y < 0)
                    {
                        InVariable.MoniGraphicPos.Y = 0;
                    }
                }
            }

            // The chosen model position is copied onto the MonitoringRect before its graphic is
            // built.
            moniRect.GraphPosition.X = InVariable.MoniGraphicPos.X;
            moniRect.GraphPosition.Y = InVariable.MoniGraphicPos.Y;

            var moniGraphic = new CAVMonitoringGraphic(moniRect, _gParam, UndoListAdd, _canvas);
            moniGraphic.Parent = this;
            SubElements.Add(moniGraphic);
            _monitoringElements.Add(moniGraphic);
        }

        protected override void RemoveMonitoringGraphic(MonitoringRect moniRect)
        {
            CAVMonitoringGraphic moniGraphic = null;

            // The monitoring graphic is found by reference to the MonitoringRect it wraps.
            foreach (BaseElement element in SubElements)
            {
                var eleMoniGraphic = element as CAVMonitoringGraphic;
                if (eleMoniGraphic == null)
                {
                    continue;
                }

                if (ReferenceEquals(moniRect, eleMoniGraphic.GraphObject))
                {
                    moniGraphic = eleMoniGraphic;
                    break;
                }
            }

            if (moniGraphic != null)
            {
                // The box's current location is saved to the model before disposal, so a later
                // AddMonitoringGraphic puts it back where the user left it.
                InVariable.MoniGraphicPos.X = moniGraphic.Location.X;
                InVariable.MoniGraphicPos.Y = moniGraphic.Location.Y;

                SubElements.Remove(moniGraphic);
                _monitoringElements.Remove(moniGraphic);
                moniGraphic.Dispose();
            }
        }

        /// <summary>
        /// Called when [display decimal place changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        protected override void DisplayDecimalPlaceChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // A change in decimal places can change the displayed text, so the width is measured
            // again.
            AdjustVariableWidth();
        }

        /// <summary>
        /// Initials the comment.
        /// </summary>
        private void InitialComment()
        {
            // Existing comments are added without selection. Subscribing afterwards means these
            // comments do not also arrive as Add notifications.
            foreach (var comment in InVariable.CommentList)
            {
                AddComment(comment, false);
            }

            InVariable.CommentList.CollectionChanged += CommentList_CollectionChanged;
        }

        /// <summary>
        /// Initialize inVariable.
        /// </summary>
        private void InitialVariable()
        {
            // The pin's x is the variable's right edge in model coordinates. Its y is half a grid
            // step below the top, raised by the pin rectangle height.
            var x = InVariable.GraphPosition.X + InVariable.Width;
            var y = Location.Y + _gParam.GridSize / 2 - CAVPinGraphic.RectanglePinSize.Height;
            const int edge = 3;

            CAVVariableOutPinGraphic = new CAVVariableOutPinGraphic(InVariable, x, y, _gParam, UndoListAdd, _canvas, edge);
            CAVVariableOutPinGraphic.Parent = this;
            SubElements.Add(CAVVariableOutPinGraphic);
        }

        /// <summary>
        /// Called when [comment list changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NotifyCollectionChangedEventArgs" /> instance containing the event data.</param>
        private void CommentList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Comments added to or removed from the model are mirrored as graphics. Other
            // collection actions, such as Replace, Move or Reset, are ignored.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                // Each item gets its own undo entry with its own index, starting at
                // NewStartingIndex and counting up. Three comments added at index 2 record indexes
                // 2, 3 and 4.
                var index = e.NewStartingIndex;

                foreach (Comment comment in e.NewItems)
                {
                    AddComment(comment, true);
                    // Undo entries are recorded only when the undo list allows it, so replaying an
                    // undo does not record the change again.
                    if (UndoListAdd.IsAllowedToAddUndo)
                    {
                        UndoListAdd.AddUndo(new CAVUndoAddItem<Comment>(InVariable.CommentList, comment, index));
                    }
                    index++;
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                // Removals are numbered from OldStartingIndex in the same way, one index per
                // removed comment.
                var index = e.OldStartingIndex;
                foreach (Comment comment in e.OldItems)
                {
                    RemoveComment(comment);
                    if (UndoListAdd.IsAllowedToAddUndo)
                    {
                        UndoListAdd.AddUndo(new CAVUndoRemoveItem<Comment>(InVariable.CommentList, comment, index));
                    }
                    index++;
                }
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the InVariable control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs" /> instance containing the event data.</param>
        private void InVariable_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Property names are compared as literal strings, so a renamed model property would no
            // longer match here.
            if (e.PropertyName == "Expression")
            {
                // An expression change resizes the element.
                AdjustVariableWidth();
            }
            else if (e.PropertyName == "GraphPosition")
            {
                ((IMoveController)((IControllable)this).GetController()).SetOrigin(new Point(InVariable.GraphPosition.X, InVariable.GraphPosition.Y));
            }

            // During an undo that affects variables, any property change on this model selects the
            // element, so the restored variable is shown selected.
            if (_canvas.IsUndoing && _canvas.AffectedOfUndoInProgress.HasFlag(AffectedItems.Variables))
            {
                _canvas.AddSelected(this);
            }
        }

        /// <summary>
        /// Adjusts the in variable width.
        /// </summary>
        private void AdjustVariableWidth()
        {
            // The width is rounded up to whole grid steps and is at least three steps. With grid
            // 10, text 47 px wide gives ceil(4.7)=5, so 50. Text 12 px wide gives 20, which is
            // below 30, so the width is 30.
            var gridSize = _gParam.GridSize;
            var textSize = DiagramUtil.MeasureString(_expressionElement.DisplayedText, _expressionElement.Font);
            var pixelCount = Convert.ToInt32(Math.Ceiling(textSize.Width / (double)gridSize));
            var width = pixelCount * gridSize;
            const int gridCount = 3;
            var minWidth = gridSize * gridCount;

            if (width > minWidth)
            {
                minWidth = width;
            }

            // The result is stored in the model first. The element, label and combo box sizes are
            // then taken from InVariable.Width.
            InVariable.Width = minWidth;
            Size = new Size(InVariable.Width, gridSize);

            Label.Size = new Size(InVariable.Width, gridSize);
            // The out pin is kept on the new right edge with its y unchanged. This needs the pin
            // created by InitialVariable.
            CAVVariableOutPinGraphic.Location = new Point(InVariable.GraphPosition.X + InVariable.Width, CAVVariableOutPinGraphic.Location.Y);
            _expressionElement.Size = new Size(InVariable.Width, gridSize);
            // The combo box is placed at the model's position and spans the whole width.
            _expressionElement.Location = new Point(InVariable.GraphPosition.X, InVariable.GraphPosition.Y);
        }

        private List<string> GetNewestItems()
        {
            return new List<string>() { "TAG1", "TAG2", "TAG3" };
        }

        /// <summary>
        /// Typing in the combo box triggers the same width update as a model expression change.
        /// </summary>
        private void ExpressionElement_TextChanged(BaseElement obj)
        {
            AdjustVariableWidth();
        }

        /// <summary>
        /// The brush depends only on the ExpressionDefine scope: GlobalVar selects the global brush
        /// and every other value the local one. The second value is false on both paths.
        /// </summary>
        private (System.Drawing.Brush, bool goOn) GetTextBrush(BaseElement sender, Rectangle r)
        {
            if (InVariable.ExpressionDefine.Equals(ExpressionDef.GlobalVar))
            {
                return (_gParam.GlobalVarBrush, false);
            }
            else
            {
                return (_gParam.LocalVarBrush, false);
            }
        }

        #endregion Methods

        /// <summary>
        /// The text of this combo box is stored directly in the InVariable's Expression, so the box
        /// keeps no copy of the text.
        /// </summary>
        internal class CAVInVariableComboBoxElement : CAVVariableComboBoxElement
        {
            private InVariable inVariable;
            /// <summary>
            /// The base constructor gets the centre point: X plus half the width and Y plus half
            /// the height. A variable at (100, 40), 30 wide and 10 high gives (115, 45).
            /// </summary>
            internal CAVInVariableComboBoxElement(InVariable inVar, GraphicParameters gParam, IUndoListAdd undoListAdd) : base(
                    gParam, 
                    undoListAdd, 
                    inVar.GraphPosition.X + inVar.Width/2, 
                    inVar.GraphPosition.Y + inVar.Height/2, 
                    inVar.Width, 
                    inVar.Height)
            {
                this.inVariable = inVar;
            }

            public override string Text
            {
                get => inVariable.Expression;
                set
                {
                    // The input is normalised first. If the normalised text equals the current
                    // expression, the setter returns before recording undo or raising any event.
                    value = AdjustAssignText(value);

                    if (inVariable.Expression == value)
                    {
                        return;
                    }

                    // The undo entry is added before Expression is overwritten, so it is created
                    // while the old value is still on the model.
                    if (pUndoListAdd != null && pUndoListAdd.IsAllowedToAddUndo)
                    {
                        pUndoListAdd.AddUndo(new CAVUndoInVariable(inVariable));
                    }

                    inVariable.Expression = value;
                    if (this.autoSize)
                    {
                        this.DoAutoSize();
                    }

                    this.OnAppearanceChanged();

                    // Raising _TextChanged reaches ExpressionElement_TextChanged in the outer
                    // graphic, which adjusts the width.
                    _TextChanged?.Invoke(this);
                }
            }
          
            private string AdjustAssignText(string text)
            {
                // Blank or whitespace input becomes "???".
                if (string.IsNullOrWhiteSpace(text))
                {
                    text = "???";

                    // The placeholder becomes "..." in one case: the first connected pin belongs
                    // to a Block with instance names enabled, and the pin's first type name does
                    // not contain the POU_Instance name, compared without case.
                    if (inVariable.ConnectionList.Count > 0)
                    {
                        var pin = inVariable.ConnectionList.FirstOrDefault();
                        var block = pin.FBDObject as Block;
                        if(block != null && block.IsEnableInstanceName)
                        {
                            var type = pin.TypeList.FirstOrDefault();
                            if(type != null)
                            {
                                if(!type.ToString().ToUpper().Contains(ElementaryDataType.POU_Instance.ToString().ToUpper()))
                                {
                                    text = "...";
                                }
                            }
                        }
                    }
                }
                // Non-blank text is returned unchanged.
                return text;
            }
        }
    }
}
