/*
 * Undoable action that removes a batch of comments, given as plain objects, from an ordered
 * observable list, then lets the visual rebuild its page from what remains. Undo reinserts each
 * one at a position the comment manager computes from a fresh snapshot of names.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.Programming.Address.Comment;
using PelreLin.DIAStudio.Programming.Address.Comment;
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    public class DeleteMultipleCommentUndoableAction : AbstractUndoableAction
    {
        private IUpdateVisual visual;
        private AddressManager addressManager;
        private AddressCommentManager addressCommentManager;
        private List<object> addressComments;
        private ObservableCollection<AddressComment> targetCollection;
        private List<string> searchCollection;

        public DeleteMultipleCommentUndoableAction(IUpdateVisual visual, AddressManager addressManager, AddressCommentManager addressCommentManager, List<object> addressComments, ObservableCollection<AddressComment> targetCollection)
        {
            this.visual = visual;
            this.addressManager = addressManager;
            this.addressCommentManager = addressCommentManager;
            this.addressComments = addressComments;
            this.targetCollection = targetCollection;
        }

        protected override void ExecuteCore()
        {
            // The foreach casts each object to AddressComment, and removal matches on address name
            // rather than reference, taking only the first match; names that are not found are
            // skipped.
            foreach (AddressComment cmnt in addressComments)
            {
                int index = targetCollection.FindIndex(x => x.AddressName == cmnt.AddressName);
                if (index >= 0)
                    targetCollection.RemoveAt(index);
            }
            // Called once after all removals, with an empty string and the reduced list.
            visual.UnSetupSingleAddressPage(string.Empty, targetCollection);
        }

        protected override void UnExecuteCore()
        {
            // Undo does not call the visual; each reinsert takes a new snapshot so earlier inserts
            // in the same loop shift the positions correctly.
            foreach (AddressComment addressComment in addressComments)
            {
                var convertedAddressIndex = (int)addressManager.GetAddressIndex(addressComment.AddressName);
                searchCollection = targetCollection.Select(x => x.AddressName).ToList();
                int insertIndex = addressCommentManager.BinarySearchAddIndex(searchCollection, convertedAddressIndex);
                targetCollection.Insert(insertIndex, addressComment);
            }
        }
    }
}
