/*
 * Shows a block's in-out pin as an input pin graphic flagged with m_bInOut, with all properties
 * read and written on a BlockInOutVariable. Negation, edge and storage modifiers, formal
 * parameter, type and connection are all held only by the variable. Comments in the variable's
 * CommentList appear as comment subgraphics, seeded at construction and then kept in step by the
 * CollectionChanged handler, which also pushes add and remove entries onto the canvas undo list.
 */
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.VariableTable;
using System.Collections.Specialized;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using System.Linq;
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.UndoManager;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics
{
    public class CAVInOutBlockPinGraphic : CAVInPinGraphic
    {
        private BlockInOutVariable blockVariable;
        public CAVInOutBlockPinGraphic(BlockInOutVariable blockVariable, float x, float y)
            : base(x, y)
        {
            // Marks this input pin as an in-out pin before the variable and comments are set up.
            m_bInOut = true;
            this.blockVariable = blockVariable;
            InitialComment();
        }
        /// <summary>
        /// Identity comes from the variable's GlobalId, so comment lookups and connections refer to
        /// the model.
        /// </summary>
        public override System.Guid Guid
        {
            get { return this.blockVariable.GlobalId; }
        }

        protected override bool negated
		{
			get { return blockVariable.Negated; }
            set { blockVariable.Negated = value; }
		}
        protected override EdgeModifierType edgeModifier
        {
            get { return blockVariable.EdgeModifier; }
            set { blockVariable.EdgeModifier = value; }
        }
        protected override StorageModifierType storageModifier
        {
            get { return blockVariable.StorageModifier; }
            set { blockVariable.StorageModifier = value; }
        }
        /// <summary>
        /// The title drawn for the pin is the variable's formal parameter name, and setting it
        /// renames that parameter.
        /// </summary>
        protected override string title
        {
            get { return blockVariable.FormalParameter; }
            set { blockVariable.FormalParameter = value; }
        }
        protected override BaseType type
        {
            get { return blockVariable.Type; }
            set { blockVariable.Type = value; }
        }
        /// <summary>
        /// Holds the Guid of the connected object on the variable itself.
        /// </summary>
        public override System.Guid ConnectObject
        {
            get { return this.blockVariable.ConnectObject; }
            set { this.blockVariable.ConnectObject = value; }
        }

        /// <summary>
        /// Edits only the model list; the CollectionChanged handler creates the graphic and the
        /// undo entry.
        /// </summary>
        public override void AddComment(Comment comment)
        {
            this.blockVariable.CommentList.Add(comment);
        }
        public override void RemoveComment(Comment comment)
        {
            this.blockVariable.CommentList.Remove(comment);
        }

        /// <summary>
        /// Adds a graphic per existing comment and then subscribes, so comments already present are
        /// not added again by the handler.
        /// </summary>
        private void InitialComment()
        {
            foreach (var comment in this.blockVariable.CommentList)
            {
                AddSubgraphic(new CAVObjectCommentGraphic(comment));
            }
            this.blockVariable.CommentList.CollectionChanged += CommentListCollectionChanged;
        }

        private void CommentListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove actions are handled; other collection actions change no
            // graphics.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (Comment newCmt in e.NewItems)
                {
                    AddSubgraphic(new CAVObjectCommentGraphic(newCmt));
                    // Without a canvas, or while its undo list refuses new entries, the graphic is
                    // still added but no undo entry is recorded.
                    if (canvas != null && canvas.GetUndoList().IsAllowedToAddUndo())
                    {
                        this.canvas.GetUndoList().AddUndo(new CAVUndoAddItem<Comment>(this.blockVariable.CommentList, newCmt));
                    }
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (Comment cmt in e.OldItems)
                {
                    // Matches the removed comment to its graphic by Guid; if none is found, null
                    // is passed on to RemoveGraphic.
                    CAVGraphic graphic = GetSubGraphics().FirstOrDefault(x => x.Guid == cmt.GlobalId);
                    RemoveGraphic(graphic);
                    if (canvas != null && canvas.GetUndoList().IsAllowedToAddUndo())
                    {
                        this.canvas.GetUndoList().AddUndo(new CAVUndoRemoveItem<Comment>(this.blockVariable.CommentList, cmt));
                    }
                }
            }
        }
    }
}
