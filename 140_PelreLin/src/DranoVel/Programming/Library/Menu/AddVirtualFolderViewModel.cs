/*
 * Dialog view model that adds a virtual folder under a given library node once the entered name
 * passes Check, then expands that node and raises Confirmed. Key presses route Escape to cancel,
 * and Return to confirm only when CanConfirm allows it.
 */
using System;
using System.Linq;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Programming.Library.Menu
{
    public class AddVirtualFolderViewModel : AddItemViewModel
    {
        private ILibraryNodeItem library;

        public event EventHandler Confirmed;

        public AddVirtualFolderViewModel(ILibraryNodeItem library)
        {
            this.library = library;
        }

        protected override void OnConfirm()
        {
            // The new node receives the library twice: as a constructor argument and as its
            // ParentNode. Both are set before it is added to the library's children.
            VirtualFolderTreeNode node = new VirtualFolderTreeNode(newItemName, library);
            node.ParentNode = library;
            library.AddChildItem(node);
            library.IsExpanded = true;

            if (this.Confirmed != null)
            {
                this.Confirmed(this, new EventArgs());
            }
        }

        protected override string Check()
        {
            if (string.IsNullOrEmpty(newItemName))
            {
                return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid");
            }
            // Names clash case-insensitively against the display names of existing children, so
            // "Data" is rejected when "data" already exists.
            var firstNode = library.Nodes.FirstOrDefault(node => string.Compare(node.DisplayName, newItemName, true) == 0);
            if (firstNode != null)
            {
                return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated");
            }
            // Success is signalled by the text of CheckResult.None rather than by null or an empty
            // string.
            return CheckResult.None.ToString();
        }

        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                this.OnCancel();
            }
            else if (e.Key == Key.Return && this.CanConfirm())
            {
                this.OnConfirm();
            }
        }
    }
}
