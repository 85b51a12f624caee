/*
 * Undoable action that adds one address comment to an observable list kept in address order, and
 * takes it back out on undo. Both directions turn the comment's address name into a numeric index
 * through the address manager and take a snapshot of the list's current names. The comment manager
 * then picks a position from them: an insert position on execute, a delete position on undo.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.Programming.Address.Comment;
using PelreLin.DIAStudio.Programming.Address.Comment;
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    public class AddCommentUndoableAction : AbstractUndoableAction
    {
        private AddressManager addressManager;
        private AddressCommentManager addressCommentManager;
        private AddressComment addressComment;
        private ObservableCollection<AddressComment> targetCollection;
        /// <summary>
        /// Rebuilt from targetCollection on every run, so the search sees the list as it is at that
        /// moment, not as it was when the action was built.
        /// </summary>
        private List<string> searchCollection;

        public AddCommentUndoableAction(AddressManager addressManager, AddressCommentManager addressCommentManager, AddressComment addressComment, ObservableCollection<AddressComment> targetCollection)
        {
            this.addressManager = addressManager;
            this.addressCommentManager = addressCommentManager;
            this.addressComment = addressComment;
            this.targetCollection = targetCollection;
        }

        protected override void ExecuteCore()
        {
            var convertedAddressIndex = (int)addressManager.GetAddressIndex(addressComment.AddressName);
            searchCollection = targetCollection.Select(x => x.AddressName).ToList();
            int insertIndex = addressCommentManager.BinarySearchAddIndex(searchCollection, convertedAddressIndex);
            targetCollection.Insert(insertIndex, addressComment);
        }

        protected override void UnExecuteCore()
        {
            var convertedAddressIndex = (int)addressManager.GetAddressIndex(addressComment.AddressName);
            searchCollection = targetCollection.Select(x => x.AddressName).ToList();

            var insertIndex = addressCommentManager.BinarySearchDeleteIndex(searchCollection, convertedAddressIndex);
            // A result of -1 means no position was found, and the list is then left unchanged
            // instead of removing at an invalid index.
            if (insertIndex != -1)
            {
                targetCollection.RemoveAt(insertIndex);
            }
        }
    }
}
