/*
 * Shows a block's output pin whose negation, edge modifier, formal parameter and type are read and
 * written directly on a BlockOutVariable. Unlike the input pins it overrides no storage modifier
 * or connection property. The variable's comments are mirrored as comment subgraphics, first all
 * at once at construction and then one by one through the CollectionChanged handler, which also
 * records undo entries on the canvas.
 */
using PelreLin.DranoVel.VariableTable;
using System.Collections.Specialized;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using System.Linq;
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.UndoManager;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Modules.GraphicEditor.CFCEditor.ViewModels.AVCanvas.AVGraphics
{
    public class CAVOutBlockPinGraphic : CAVOutPinGraphic
    {
        /// <summary>
        /// Model for this pin; all overridden properties delegate to it, and it must be set before
        /// InitialComment reads its comments.
        /// </summary>
        private BlockOutVariable blockVariable;
        public CAVOutBlockPinGraphic(BlockOutVariable blockVariable, float x, float y)
            : base(x, y)
        {
            this.blockVariable = blockVariable;
            InitialComment();
        }
        /// <summary>
        /// The pin's Guid is the variable's GlobalId.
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
        /// Changes only the list; the handler below adds the comment graphic and any undo entry.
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
        /// Keeps the comment subgraphics matching the variable's list for Add and Remove events
        /// only.
        /// </summary>
        private void CommentListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (Comment newCmt in e.NewItems)
                {
                    AddSubgraphic(new CAVObjectCommentGraphic(newCmt));
                    // Undo is recorded only when the pin is on a canvas whose undo list currently
                    // accepts entries.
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
                    // Looks the graphic up by comparing its Guid with the comment's GlobalId; an
                    // unmatched comment passes null to RemoveGraphic.
                    CAVGraphic graphic = GetSubGraphics().FirstOrDefault(x => x.Guid == cmt.GlobalId);
                    RemoveGraphic(graphic);
                    if (canvas != null && canvas.GetUndoList().IsAllowedToAddUndo())
                    {
                        this.canvas.GetUndoList().AddUndo(new CAVUndoRemoveItem<Comment>(this.blockVariable.CommentList, cmt));
                    }
                }
            }
        }
        private void InitialComment()
        {
            foreach (var comment in this.blockVariable.CommentList)
            {
                AddSubgraphic(new CAVObjectCommentGraphic(comment));
            }
            // The handler is attached only after the existing comments have their graphics, so
            // none of them is added twice.
            this.blockVariable.CommentList.CollectionChanged += CommentListCollectionChanged;
        }
    }
}
