/*
 * Shows a block's input pin whose every property reads and writes straight through to a
 * BlockInVariable, so the graphic holds no copy of the pin state. The variable's comments are
 * mirrored as comment subgraphics: the existing ones when the pin is built, and later ones through
 * the CollectionChanged handler. AddComment and RemoveComment only edit the list, and the handler
 * then updates the graphics and records undo entries.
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
    public class CAVInBlockPinGraphic : CAVInPinGraphic
    {
        /// <summary>
        /// Backing model for this pin; it must be assigned before InitialComment runs, since that
        /// method reads its CommentList.
        /// </summary>
        private BlockInVariable blockVariable;
        public CAVInBlockPinGraphic(BlockInVariable blockVariable, float x, float y)
            : base(x, y)
        {
            this.blockVariable = blockVariable;
            InitialComment();
        }
        /// <summary>
        /// The pin's identity is the variable's GlobalId, so it follows the model object rather
        /// than the graphic.
        /// </summary>
        public override System.Guid Guid
        {
            get { return this.blockVariable.GlobalId; }
        }
        /// <summary>
        /// Only changes the list; the matching comment graphic and undo entry come from
        /// CommentListCollectionChanged.
        /// </summary>
        public override void AddComment(Comment comment)
        {
            this.blockVariable.CommentList.Add(comment);
        }
        public override void RemoveComment(Comment comment)
        {
            this.blockVariable.CommentList.Remove(comment);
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
        /// The connected object's Guid is stored on the variable, so a connection persists with the
        /// model.
        /// </summary>
        public override System.Guid ConnectObject
        {
            get { return this.blockVariable.ConnectObject; }
            set { this.blockVariable.ConnectObject = value; }
        }

        private void InitialComment()
        {
            foreach (var comment in this.blockVariable.CommentList)
            {
                AddSubgraphic(new CAVObjectCommentGraphic(comment));
            }
            // Subscribing after the loop keeps the existing comments from getting a second graphic
            // each.
            this.blockVariable.CommentList.CollectionChanged += CommentListCollectionChanged;
        }

        private void CommentListCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled; Replace, Move and Reset events leave the
            // subgraphics unchanged.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (Comment newCmt in e.NewItems)
                {
                    AddSubgraphic(new CAVObjectCommentGraphic(newCmt));
                    // An undo entry is recorded only when the pin is on a canvas and its undo list
                    // allows new entries.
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
                    // Finds the comment's graphic by matching its Guid to the comment's GlobalId;
                    // if none matches, RemoveGraphic receives null.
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
