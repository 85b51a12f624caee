using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Linq;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.Library.ViewModel
{
    /// <summary>
    /// A view model that handles dropping a node into a virtual folder.
    /// Inherits from <see cref="AddItemViewModel"/>.
    /// </summary>
    public class DoDropVirtualFolderViewModel : AddItemViewModel
    {
      /// <summary>
      /// Handles the target node.
      /// </summary>
      private ILibraryNodeItem targetNode;

      /// <summary>
      /// Handles the node to add.
      /// </summary>
      private ILibraryNodeItem node;

      public event EventHandler Confirmed;

      /// <summary>
      /// Initializes a new instance of the <see cref="DoDropVirtualFolderViewModel" /> class.
      /// </summary>
      /// <param name="targetNode">The target node.</param>
      /// <param name="node">The node.</param>
      public DoDropVirtualFolderViewModel(ILibraryNodeItem targetNode, ILibraryNodeItem node)
      {
        this.targetNode = targetNode;
        this.node = node;
      }

      /// <summary>
      /// Called when when the new node is confirmed.
      /// </summary>
      protected override void OnConfirm()
      {
        // The node is reparented first, then DisplayName and EditName both take the confirmed name
        // so label and edit text agree. The target is expanded so the dropped node is visible, and
        // Confirmed is raised last.
        this.node.ParentNode = this.targetNode;
        this.node.DisplayName = this.NewItemName;
        this.node.EditName = this.NewItemName;
        this.targetNode.IsExpanded = true;
        this.Confirmed?.Invoke(this, new EventArgs());
      }

      /// <summary>
      /// Checks the specified rules and returns a string representing the result.
      /// </summary>
      /// <returns>
      /// A string descibing the error if any, otherwise empty string.
      /// </returns>
      protected override string Check()
      {
        // A null or empty name is rejected before the sibling lookup.
        if (string.IsNullOrEmpty(this.NewItemName))
        {
          return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid");
        }

        // The comparison is case-insensitive and covers only the target's direct children. For
        // example, "Pump" clashes with an existing "pump", while deeper descendants are not
        // compared.
        var duplicatedItem = this.targetNode.Nodes.FirstOrDefault(node => string.Compare(node.DisplayName, this.NewItemName, true) == 0);
        if (duplicatedItem != null)
        {
          return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated");
        }

        return CheckResult.Successful.ToString();
      }

      /// <summary>
      /// Executes the adding new user library view specific key down behavior.
      /// </summary>
      /// <param name="e">The <see cref="KeyEventArgs" /> instance containing the event data.</param>
      public void OnKeyDown(KeyEventArgs e)
      {
        if (e.Key == Key.Escape)
        {
          this.OnCancel();
        }
        else if (e.Key == Key.Return)
        {
          // Enter confirms only when CanConfirm allows it.
          if (this.CanConfirm())
          {
            this.OnConfirm();
          }
        }
      }
    }
}
