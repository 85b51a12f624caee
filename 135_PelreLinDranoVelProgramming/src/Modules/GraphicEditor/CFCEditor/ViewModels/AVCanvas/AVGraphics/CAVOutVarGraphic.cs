/*
 * Draws an OutVariable on the CFC canvas, with the model object as the only store. X, y, width and
 * height are rounded into the OutVariable's integer fields, the title is its Expression, and the
 * Guid is its GlobalId. Construction computes the clip rectangle and path, mirrors the current
 * comments as CAVObjectCommentGraphic children, and adds a CAVInVarPinGraphic over the same
 * OutVariable. Comment edits go through the model list: AddComment and RemoveComment change
 * CommentList, and the CollectionChanged handler then adds or removes the child graphic and, when
 * allowed, records an undo entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Windows;
using System.Collections.Specialized;

using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.FBD;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.UndoManager;

namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics
{
    public class CAVOutVarGraphic : CAVVariableGraphic
    {
        #region Constructor/Destructor

        public CAVOutVarGraphic( OutVariable outVariable )
        {
            // Must precede the next three calls, because every geometry and title override
            // dereferences this field.
            this.outVariable = outVariable;

            this.CarculateOriginClipRect();
            this.CreatePath();
            this.InitialComment();

            // The pin shares this OutVariable, so its type, modifiers and connection are stored on
            // the same model object.
            this.inPin = new CAVInVarPinGraphic( outVariable, -16, 0 );
            this.AddSubgraphic( this.inPin );
        }

        #endregion

        #region Properties

        public CAVInVarPinGraphic InPin
        {
            get
            {
                return this.inPin;
            }
        }

		public override IFBDObject GraphObject
		{
			get
			{
				return this.outVariable;
			}
		}

        #endregion

        #region Public methods

        /// <summary>
        /// Changes only the model list. The graphic child and undo entry appear through
        /// CommentListCollectionChanged, so calling AddSubgraphic here as well would create a
        /// second comment graphic.
        /// </summary>
        public override void AddComment( Comment comment )
        {
            this.outVariable.CommentList.Add( comment );
        }

        public override void RemoveComment( Comment comment )
        {
            this.outVariable.CommentList.Remove( comment );
        }

        #endregion

        #region Private methods

        #region Protected methods

        public override Guid Guid
        {
            get
            {
                return this.outVariable.GlobalId;
            }
        }

        protected override float x
        {
            get
            {
                return this.outVariable.GraphPosition.X;
            }
            set
            {
                // Convert.ToInt32 rounds half to even, so 7.5 stores 8 and 6.5 stores 6. The
                // getter returns the stored integer, so fractional positions do not survive a
                // round trip.
                this.outVariable.GraphPosition.X = Convert.ToInt32( value );
            }
        }

        protected override float y
        {
            get
            {
                return this.outVariable.GraphPosition.Y;
            }
            set
            {
                this.outVariable.GraphPosition.Y = Convert.ToInt32( value );
            }
        }

        protected override float height
        {
            get
            {
                return this.outVariable.Height;
            }
            set
            {
                this.outVariable.Height = Convert.ToInt32( value );
            }
        }

        protected override float width
        {
            get
            {
                return this.outVariable.Width;
            }
            set
            {
                this.outVariable.Width = Convert.ToInt32( value );
            }
        }

        protected override string title
        {
            get
            {
                return this.outVariable.Expression;
            }
            set
            {
                this.outVariable.Expression = value;
            }
        }

        #endregion

        void InitialComment()
        {
            foreach( Comment comment in this.outVariable.CommentList )
            {
                this.AddSubgraphic( new CAVObjectCommentGraphic( comment ) );
            }

            // Hooked after the initial loop, so the comments already present are neither
            // duplicated nor pushed onto the undo list.
            this.outVariable.CommentList.CollectionChanged += this.CommentListCollectionChanged;
        }

        void CommentListCollectionChanged( Object sender, NotifyCollectionChangedEventArgs e )
        {
            // Only Add and Remove are handled. Replace, Move and Reset change no child graphics.
            if( e.Action == NotifyCollectionChangedAction.Add )
            {
                foreach( Object item in e.NewItems )
                {
                    Comment comment = (Comment)item;
                    this.AddSubgraphic( new CAVObjectCommentGraphic( comment ) );

                    // The undo entry is skipped while the graphic has no canvas or the undo list
                    // refuses entries, but the child graphic is still added.
                    if( this.canvas != null && this.canvas.GetUndoList().IsAllowedToAddUndo() )
                    {
                        this.canvas.GetUndoList().AddUndo( new CAVUndoAddItem<Comment>( this.outVariable.CommentList, comment ) );
                    }
                }
            }
            else if( e.Action == NotifyCollectionChangedAction.Remove )
            {
                foreach( Object item in e.OldItems )
                {
                    Comment comment = (Comment)item;
                    // The match is by Guid against the comment's GlobalId. If no child matches,
                    // RemoveGraphic receives null.
                    CAVGraphic subGraphic = this.GetSubGraphics().FirstOrDefault( x => x.Guid == comment.GlobalId );
                    this.RemoveGraphic( subGraphic );

                    if( this.canvas != null && this.canvas.GetUndoList().IsAllowedToAddUndo() )
                    {
                        this.canvas.GetUndoList().AddUndo( new CAVUndoRemoveItem<Comment>( this.outVariable.CommentList, comment ) );
                    }
                }
            }
        }

        #endregion

        #region Private fields

        OutVariable outVariable;

        CAVInVarPinGraphic inPin;

        #endregion
    }
}
