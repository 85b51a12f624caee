/*
 * Undoable action that inserts a batch of address comments into an ordered observable list and
 * removes them again on undo, one comment at a time. For each comment the address manager turns
 * the address name into a numeric index. The comment manager then picks the position from a fresh
 * snapshot of the list's names.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.Programming.Address.Comment;
using PelreLin.DIAStudio.Programming.Address.Comment;
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    public class AddMultipleCommentUndoableAction : AbstractUndoableAction
    {
        private IUpdateVisual visual;
        private AddressManager addressManager;
        private AddressCommentManager addressCommentManager;
        private List<AddressComment> addressComments;
        private ObservableCollection<AddressComment> targetCollection;
        private List<string> searchCollection;

        public AddMultipleCommentUndoableAction(IUpdateVisual visual, AddressManager addressManager, AddressCommentManager addressCommentManager, List<AddressComment> AddressComments, ObservableCollection<AddressComment> targetCollection)
        {
            this.visual = visual;
            this.addressManager = addressManager;
            this.addressCommentManager = addressCommentManager;
            this.addressComments = AddressComments;
            this.targetCollection = targetCollection;
        }

        protected override void ExecuteCore()
        {
            foreach (AddressComment addressComment in addressComments)
            {
                int convertedAddressIndex = (int)addressManager.GetAddressIndex(addressComment.AddressName);
                // The snapshot is taken inside the loop because each insert shifts later
                // positions; a single snapshot would place the second comment against a stale
                // list.
                searchCollection = targetCollection.Select(x => x.AddressName).ToList();
                int insertIndex = addressCommentManager.BinarySearchAddIndex(searchCollection, convertedAddressIndex);
                targetCollection.Insert(insertIndex, addressComment);
            }
        }

        protected override void UnExecuteCore()
        {
            // Undo walks the comments in the same order as execute and looks each one up by its
            // numeric index, skipping any for which the delete search returns -1.
            foreach (AddressComment addressComment in addressComments)
            {
                int convertedAddressIndex = (int)addressManager.GetAddressIndex(addressComment.AddressName);
                searchCollection = targetCollection.Select(x => x.AddressName).ToList();
                int insertIndex = addressCommentManager.BinarySearchDeleteIndex(searchCollection, convertedAddressIndex);
                if (insertIndex != -1)
                {
                    targetCollection.RemoveAt(insertIndex);
                }
            }
        }
    }
}
