/*
 * Shows and describes one input pin of a function block, backed by a BlockInVariable that is
 * passed to the base pin and also kept here. Negation is read from the variable and written to it
 * before the base state. Drawing adds a filled square under the normal pin for in/out variables.
 * The tooltip lists types, class, formal parameter and pin comment.
 */
using System.Drawing;
using System.Linq;

using PelreLin.DIAStudio.Tag.Type;

using SolsaVel.Programming.CFC.GraphicObject;
using SolsaVel.Programming.CFC.UndoManager;
using SolsaVel.Programming.MultiLanguage;

namespace Obledex.GraphicEngine.CFC.UiComponent
{
    /// <summary>
    /// Variable class of function block type.
    /// </summary>
    internal class CAVFBInPinGraphic : CAVInPinGraphic
    {
        #region constructor
        private BlockInVariable _blockVariable;

        internal CAVFBInPinGraphic(BlockInVariable blockVariable, int x, int y, GraphicParameters gParam,
                                        IUndoListAdd undoListAdd, IGraphicParent canvas, int connectorPosition = 0)
            : base(blockVariable, x, y, gParam, undoListAdd, canvas, connectorPosition)
        {
            this._blockVariable = blockVariable;
        }
        #endregion Constructor

        #region Public Method

        public BlockInVariable BlockVariable
        {
            get { return _blockVariable; }
        }

        /// <summary>
        /// The getter reads only the variable, so the value set on the base pin is not what callers
        /// see here.
        /// </summary>
        public override bool Negated
        {
            get => _blockVariable.Negated;
            set
            {
                if (this._blockVariable != null)
                {
                    _blockVariable.Negated = value;
                }
                // The base flag is updated after the variable, because the base Draw and
                // DrawBorder choose ellipse or rectangle from it.
                base.Negated = value;
            }
        }
        #endregion

        /// <summary>
        /// The base class returns null here, and null makes the comment-list handler ignore
        /// changes; returning the variable turns on comment mirroring and undo recording for this
        /// pin.
        /// </summary>
        public override IGraphObjWithComment GetCommentList()
        {
            return this._blockVariable;
        }

        #region override Method

        public override void Draw(System.Drawing.Graphics g)
        {
            if (_blockVariable.InOut)
            {
                Rectangle r = this.GetUnsignedRectangle();
                (Brush brush, bool isDisposable) = this.GetBrush(r);
                try
                {
                    // The square has a side of twice the pin height and is shifted left by
                    // GridSize/8 and up by 1.5. For example, with a pin height of 3 and a grid
                    // size of 16, the side is 6 and the left shift is 2.
                    g.FillRectangle(_gParam.SpecificPinBrush, (float)(this.Location.X - (_gParam.GridSize / 8)), (float)(this.Location.Y - 1.5), (float)(this.Size.Height * 2), (float)(this.Size.Height * 2));
                }
                finally
                {
                    if (isDisposable && brush != null)
                    {
                        brush.Dispose();
                    }
                }
            }
            // The base pin is drawn after the square, so it sits on top of it.
            base.Draw(g); //draw previous object on buttom layer
        }
        public override string GetToolTip()
        {
            string className = string.Empty;
            string type = string.Empty;
            CAVFBGraphic block;

            // Joins every type name with ", ", for example "INT, REAL".
            for (int i = 0; i < PinGraphicBase.TypeList.Count(); i++)
            {
                if (i > 0)
                {
                    type += ", ";
                }
                type += PinGraphicBase.TypeList.ElementAtOrDefault(i).ToString();
            }
            if (!string.IsNullOrEmpty(this._blockVariable.ClassType))
            {
                block = this.Parent as CAVFBGraphic;
                // The class line is added only when the parent is a CAVFBGraphic whose block
                // enables instance names.
                if (block != null && block.Block.IsEnableInstanceName)
                {
                    className += ResourceProgramminigEditor.Tips_Class + " " + this._blockVariable.ClassType + "\n";
                }
            }
            if (!string.IsNullOrEmpty(type))
            {
                className += ResourceProgramminigEditor.Tips_Type + " " + type + "\n";
            }
            if (!string.IsNullOrEmpty(this._blockVariable.FormalParameter))
            {
                className += ResourceProgramminigEditor.Tips_Identifier + " " + this._blockVariable.FormalParameter + "\n";
            }
            if (!string.IsNullOrEmpty(this._blockVariable.PinComment))
            {
                className += ResourceProgramminigEditor.Tips_IdentifierComment + " " + this._blockVariable.PinComment + "\n";
            }
            // Trim drops the final newline. If no line was added, the result is an empty string.
            return className.Trim();
        }

        #endregion override Method
    }
}
