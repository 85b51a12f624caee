/*
 * Base for rectangle diagram elements that record undo steps when moved. It keeps the graphic
 * parameters, the canvas and the undo sink given to the constructor. Setting Location to a new
 * point can push a CAVUndoMove for GraphObject before the base move. HasUndoMove marks that a move
 * was already recorded, so later moves skip recording, and setting it carries the value down to
 * nested elements.
 */
using System.Drawing;

using SolsaVel.Programming.CFC.GraphicObject;
using SolsaVel.Programming.CFC.UndoManager;

namespace Obledex.GraphicEngine.CFC.UiComponent
{
    public abstract class CAVGraphicBase : Dalssoft.DiagramNet.RectangleElement
    {
        protected internal GraphicParameters _gParam;
        protected bool _isMoveAddUndo = true;
        protected readonly IGraphicParent _canvas;
        protected bool _hasUndoMove;

        /// <summary>
        /// Always false; it is passed to the base constructor as the round-corner flag.
        /// </summary>
        private static bool _isDrawRoundCorner = false;

        public CAVGraphicBase(int top, int left, int width, int height, GraphicParameters gParam, bool isDrawDropShadow, IUndoListAdd undoListAdd , IGraphicParent canvas)
            : base(top, left, width, height, isDrawDropShadow, _isDrawRoundCorner)
        {
            _gParam = gParam;
            _canvas = canvas;
            UndoListAdd = undoListAdd;
        }

        public IUndoListAdd UndoListAdd { get; }
        public bool HasUndoMove
        {
            get => _hasUndoMove;
            set
            {
                _hasUndoMove = value;
                this.SetHasUndoMove(this.SubElements, value);
            }
        }

        public abstract IBaseGraphObject GraphObject { get; }

        public override Point Location
        {
            get => base.Location;
            set
            {
                // Setting the same point returns at once, so no undo entry is made and the base
                // setter is not called.
                if (value.X == location.X && value.Y == location.Y)
                {
                    return;
                }
                // While undo grouping is active, the first move sets HasUndoMove on this element
                // and its children. Later moves in that group then skip the whole block. Outside
                // grouping the flag is left as it is.
                if (UndoListAdd != null && !_hasUndoMove)
                {
                    if (UndoListAdd.IsUndoGrouping)
                    {
                        HasUndoMove = true;
                    }
                    if (_isMoveAddUndo && UndoListAdd.IsAllowedToAddUndo)
                    {
                        // No undo entry is made when the model position already equals the target
                        // point.
                        if (GraphObject.GraphPosition.X != value.X || GraphObject.GraphPosition.Y != value.Y)
                        {
                            UndoListAdd.AddUndo(new UndoManager.CAVUndoMove(GraphObject));
                        }
                    }
                }
                base.Location = value;
            }
        }

        protected byte GetDisplayDecimalPlace()
        {
            return _gParam.DisplayDecimalPlace.Value;
        }

        /// <summary>
        /// Recursively find and pass the HasUndoMove property to the sub element.
        /// </summary>
        /// <param name="subElements"></param>
        /// <param name="value"></param>
        /// <remarks>
        /// If a CAVGraphicBase object is found, the HasUndoMove property value is passed to it; otherwise, the next lower level is searched.
        /// </remarks>
        private void SetHasUndoMove(Dalssoft.DiagramNet.ElementCollection subElements, bool value)
        {
            if (subElements != null)
            {
                foreach (var item in subElements)
                {
                    if (item is CAVGraphicBase gObj)
                    {
                        // The setter of a found CAVGraphicBase recurses into its own sub-elements,
                        // so this method only descends through elements of other types.
                        gObj.HasUndoMove = value;
                    }
                    else
                    {
                        this.SetHasUndoMove(item.SubElements, value);
                    }
                }
            }
        }
    }
}
