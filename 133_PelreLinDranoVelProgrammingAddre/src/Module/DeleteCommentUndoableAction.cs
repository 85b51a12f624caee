/*
 * Undoable action that removes one address comment from an ordered observable list and, on undo,
 * puts it back at a position computed rather than remembered. Execute removes by reference. Undo
 * converts the address name to a numeric index, takes a snapshot of the current names and asks the
 * comment manager for an insert position.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.Programming.Address.Comment;
using PelreLin.DIAStudio.Programming.Address.Comment;
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    public class DeleteCommentUndoableAction : AbstractUndoableAction
    {
        private AddressManager addressManager;
        private AddressCommentManager addressCommentManager;
        private AddressComment addressComment;
        private ObservableCollection<AddressComment> targetCollection;
        private List<string> searchCollection;

        public DeleteCommentUndoableAction(AddressManager addressManager, AddressCommentManager addressCommentManager, AddressComment addressComment, ObservableCollection<AddressComment> targetCollection)
        {
            this.addressManager = addressManager;
            this.addressCommentManager = addressCommentManager;
            this.addressComment = addressComment;
            this.targetCollection = targetCollection;
        }

        protected override void ExecuteCore()
        {
            // Removing a comment that is not in the list leaves the list unchanged.
            targetCollection.Remove(addressComment);
        }

        protected override void UnExecuteCore()
        {
            var convertedAddressIndex = (int)addressManager.GetAddressIndex(addressComment.AddressName);
            searchCollection = targetCollection.Select(x => x.AddressName).ToList();
            // The position is worked out from the list as it stands now, so changes made since
            // execute do not leave a stale stored index.
            int insertIndex = addressCommentManager.BinarySearchAddIndex(searchCollection, convertedAddressIndex);
            targetCollection.Insert(insertIndex, addressComment);
        }
    }
}
