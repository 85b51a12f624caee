using System;
using System.Linq;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    /// <summary>
    /// Asks for the name of a new virtual folder under a tree node; AddVirtualFolder carries the
    /// name chosen.
    /// </summary>
    public class AddVirtualFolderViewModel : AddItemViewModel
    {
        private readonly ITreeNodeItem treeNodeItem;

        public event Action<string> AddVirtualFolder;

        public AddVirtualFolderViewModel(ITreeNodeItem treeNodeItem)
        {
            this.treeNodeItem = treeNodeItem;
        }

        /// <summary>
        /// Escape cancels; Enter confirms when the name passes the check.
        /// </summary>
        public void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Escape)
            {
                OnCancel();
            }
            else if (e.Key == System.Windows.Input.Key.Return && CanConfirm())
            {
                OnConfirm();
            }
        }

        protected override void OnConfirm()
        {
            AddVirtualFolder?.Invoke(newItemName);
        }

        /// <summary>
        /// An empty name, or one a child of the node already has (in any letter case), is refused.
        /// </summary>
        protected override string Check()
        {
            if (string.IsNullOrWhiteSpace(newItemName))
            {
                return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid");
            }
            if (treeNodeItem?.Nodes != null && treeNodeItem.Nodes.Any(node => string.Compare(node.DisplayName, newItemName, true) == 0))
            {
                return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated");
            }
            return CheckResult.Pass.ToString();
        }
    }
}
