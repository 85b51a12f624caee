/*
 * Shows a text comment on the canvas as an editable box and keeps it in step with its Comment
 * model in both directions. Moves and resizes of the element are written into the model's
 * GraphPosition, Width and Height, with sizes held at no less than 80 by 16. Model changes to
 * GraphPosition or Content flow back through Comment_PropertyChanged, either to the move
 * controller or to the label. Text edited in the label first records an undo entry and is then
 * written into Comment.Content. The handlers attached in the constructor are detached again in
 * Dispose.
 */
namespace Obledex.GraphicEngine.CFC
{
    using Obledex.GraphicEngine.CFC.Utilities;
    using SolsaVel.Common.Utility;
    using SolsaVel.Programming.CFC;
    using SolsaVel.Programming.CFC.GraphicObject;
    using SolsaVel.Programming.CFC.UndoManager;
    using Dalssoft.DiagramNet;
    using System;
    using System.ComponentModel;
    using System.Drawing;

    namespace UiComponent
    {
        internal class CAVCommentGraphic : CAVCommentBoxElement
        {
            protected static readonly Font _commentFont = new Font(FontPattern.CanvasFont, 12F, FontStyle.Regular, FontPattern.CanvasGraphicFormat);
            private static readonly Size COMMENT_MIN_SIZE = new Size(80, 16);

            internal CAVCommentGraphic(Comment comment, GraphicParameters gParam, IUndoListAdd undoListAdd, IGraphicParent canvas)
                : base(comment.GraphPosition.X, comment.GraphPosition.Y, comment.Width, comment.Height, gParam, undoListAdd, canvas)
            {
                this.obstacle = false;

                this.Comment = comment;
                this.DrawSequence = GraphicDisplaySequence.Comment;

                // The label is sized to its measured text, and the element takes that size through
                // the Size override below, which clamps it to the minimum and stores it in the
                // model.
                this.Label.Text = this.Comment.Content;
                this.Label.Font = _commentFont;
                this.Label.MeasureTextSize();
                this.Size = this.Label.Size;

                SetExternalPenSource(GetPen);
                SetExternalBrushSource(GetBgBrush);

                this.Label.SetExternalTextBrushSource(GetTextBrush);

                // Both handlers are attached only after the initial text is set, so filling the
                // label here neither records an undo entry nor writes back to the model.
                this.Comment.PropertyChanged += Comment_PropertyChanged;
                this.Label.TextChanged += Label_TextChanged;
            }

            public Comment Comment { get; }

            public override IBaseGraphObject GraphObject
            {
                get { return this.Comment; }
            }

            public override Point Location
            {
                get
                {
                    return base.Location;
                }
                set
                {
                    // An unchanged point returns before anything is written, so the model's
                    // GraphPosition is only rewritten on a real move.
                    if (value.X == base.Location.X && value.Y == base.Location.Y) return;

                    base.Location = value;

                    // Comment is null only until the constructor assigns it, so a location set
                    // during base construction goes to the element alone.
                    if (this.Comment != null)
                        this.Comment.GraphPosition = new Position(value.X, value.Y);
                }
            }

            public override Size Size
            {
                get
                {
                    return base.Size;
                }
                set
                {
                    // The model stores the clamped size and the element then takes its size from
                    // the model, so the two match; for example 50 by 10 becomes 80 by 16 in both.
                    if (this.Comment != null)
                    {
                        this.Comment.Width = Math.Max(value.Width, COMMENT_MIN_SIZE.Width);
                        this.Comment.Height = Math.Max(value.Height, COMMENT_MIN_SIZE.Height);
                        base.Size = new Size(this.Comment.Width, this.Comment.Height);
                    }
                    else
                    {
                        // Comment is null only until the constructor assigns it, so this branch
                        // can only apply to sizes set during base construction.
                        base.Size = new Size(Math.Max(value.Width, COMMENT_MIN_SIZE.Width), Math.Max(value.Height, COMMENT_MIN_SIZE.Height));
                    }
                }
            }

            public override void Dispose()
            {
                // Detaching before base disposal stops the model and the label from calling back
                // into a disposed element.
                this.Comment.PropertyChanged -= this.Comment_PropertyChanged;
                this.Label.TextChanged -= this.Label_TextChanged;
                base.Dispose();
            }

            private Pen GetPen(BaseElement sender)
            {
                return this._gParam.CommentPen;
            }

            private Brush GetBgBrush(BaseElement sender, Rectangle r)
            {
                return this._gParam.CommentBgBrush;
            }

            private (Brush, bool) GetTextBrush(BaseElement sender, Rectangle r)
            {
                // False tells the caller not to dispose the shared brush, following the (brush,
                // dispose) pairs used in the drawing code.
                return (this._gParam.CommentTextBrush, false);
            }

            private void Comment_PropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                // A move made on the model, such as one replayed by undo, is passed to the move
                // controller as its new origin.
                if (e.PropertyName == "GraphPosition")
                {
                    IController controller = ((IControllable)this).GetController();
                    ((IMoveController)controller).SetOrigin(new Point(this.Comment.GraphPosition.X, this.Comment.GraphPosition.Y));
                }
                else if (e.PropertyName == "Content")
                {
                    // New content is shown and remeasured, and the element is resized through the
                    // clamping Size setter.
                    this.Label.Text = this.Comment.Content;
                    this.Label.MeasureTextSize();
                    this.Size = this.Label.Size;
                }

                // This step runs after any property change; while the canvas is undoing, the
                // changed comment is added to the selection.
                if (this._canvas.IsUndoing)
                    this._canvas.AddSelected(this);
            }

            private void Label_TextChanged(BaseElement obj)
            {
                // An entry is added only when an undo list exists and accepts entries, and it is
                // built while Comment.Content still holds the previous text.
                if (this.UndoListAdd != null && this.UndoListAdd.IsAllowedToAddUndo)
                {
                    this.UndoListAdd.AddUndo(new Obledex.GraphicEngine.CFC.UndoManager.CAVUndoCommentContent(this.Comment));
                }
                this.Comment.Content = this.Label.Text;
            }
        }

    }
}
