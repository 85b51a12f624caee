/*
 * Draws an InVariable on the CFC canvas without keeping any geometry of its own. The position,
 * size and title overrides read and write straight through to the model object, and the Guid is
 * the model's GlobalId. The constructor computes the clip rectangle and path, mirrors each
 * existing comment as a child CAVObjectCommentGraphic, and then attaches a CAVOutVarPinGraphic
 * bound to the same InVariable. After that, CollectionChanged drives the comment children:
 * AddComment and RemoveComment only edit the model list, and the handler updates the graphics and
 * records undo.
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
    public class CAVInVarGraphic : CAVVariableGraphic
    {
        #region Constructor/Destructor

        public CAVInVarGraphic( InVariable inVariable )
        {
            // Assigned first because the x, y, width, height and title overrides dereference it. A
            // base step that read them before this assignment would hit a null reference.
            this.inVariable = inVariable;

            this.CarculateOriginClipRect();
            this.CreatePath();
            this.InitialComment();

            // The pin receives the same InVariable, so its negation, edge modifier and type edit
            // this variable directly.
            this.outPin = new CAVOutVarPinGraphic( inVariable, 48, 0 );
            this.AddSubgraphic( this.outPin );
        }

        #endregion

        #region Properties

		public InVariable InVariable
		{
			get
			{
				return this.inVariable;
			}
		}

		public override IFBDObject GraphObject
		{
			get
			{
				return this.inVariable;
			}
		}

		public CAVOutVarPinGraphic OutPin
		{
			get
			{
				return this.outPin;
			}
		}

		public override Guid Guid
        {
            get
            {
                return this.inVariable.GlobalId;
            }
        }

        #endregion

        #region Public methods

        public override void AddComment( Comment comment )
        {
            this.inVariable.CommentList.Add( comment );
        }

        public override void RemoveComment( Comment comment )
        {
            this.inVariable.CommentList.Remove( comment );
        }

        #endregion

        #region Protected methods

        protected override float x
        {
            get
            {
                return this.inVariable.GraphPosition.X;
            }
            set
            {
                // Convert.ToInt32 rounds to the nearest integer with ties to even, so 12.5 stores
                // 12 and 13.5 stores 14. A value beyond the int range throws OverflowException.
                this.inVariable.GraphPosition.X = Convert.ToInt32( value );
            }
        }

        protected override float y
        {
            get
            {
                return this.inVariable.GraphPosition.Y;
            }
            set
            {
                this.inVariable.GraphPosition.Y = Convert.ToInt32( value );
            }
        }

        protected override float height
        {
            get
            {
                return this.inVariable.Height;
            }
            set
            {
                this.inVariable.Height = Convert.ToInt32( value );
            }
        }

        protected override float width
        {
            get
            {
                return this.inVariable.Width;
            }
            set
            {
                this.inVariable.Width = Convert.ToInt32( value );
            }
        }

        protected override string title
        {
            get
            {
                return this.inVariable.Expression;
            }
            set
            {
                this.inVariable.Expression = value;
            }
        }

        #endregion

        #region Private methods

		void InitialComment()
		{
			foreach( Comment comment in this.inVariable.CommentList )
			{
				this.AddSubgraphic( new CAVObjectCommentGraphic( comment ) );
			}

			// Subscribed only after the existing comments are mirrored, so those initial children
			// are not also recorded as undoable additions.
			this.inVariable.CommentList.CollectionChanged += this.CommentListCollectionChanged;
		}

		void CommentListCollectionChanged( Object sender, NotifyCollectionChangedEventArgs e )
		{
			// Only Add and Remove are handled. Replace, Move and Reset leave the child graphics as
			// they are.
			if( e.Action == NotifyCollectionChangedAction.Add )
			{
				foreach( Object item in e.NewItems )
				{
					Comment comment = (Comment)item;
					this.AddSubgraphic( new CAVObjectCommentGraphic( comment ) );

					// Skipped when the graphic has no canvas or the undo list refuses entries. The
					// comment graphic is added either way.
					if( this.canvas != null && this.canvas.GetUndoList().IsAllowedToAddUndo() )
					{
						this.canvas.GetUndoList().AddUndo( new CAVUndoAddItem<Comment>( this.inVariable.CommentList, comment ) );
					}
				}
			}
			else if( e.Action == NotifyCollectionChangedAction.Remove )
			{
				foreach( Object item in e.OldItems )
				{
					Comment comment = (Comment)item;
					// Finds the child whose Guid equals the comment's GlobalId. If there is no
					// match, null is passed on to RemoveGraphic.
					CAVGraphic subGraphic = this.GetSubGraphics().FirstOrDefault( x => x.Guid == comment.GlobalId );
					this.RemoveGraphic( subGraphic );

					if( this.canvas != null && this.canvas.GetUndoList().IsAllowedToAddUndo() )
					{
						this.canvas.GetUndoList().AddUndo( new CAVUndoRemoveItem<Comment>( this.inVariable.CommentList, comment ) );
					}
				}
			}
		}

		#endregion

		#region Private fields

		InVariable inVariable;

		CAVOutVarPinGraphic outPin;

		#endregion
    }
}
