namespace PelreLin.DranoVel.Programming.Library.ViewModel
{
    using PelreLin.DranoVel.Programming.Library.LibraryManager;
    using PelreLin.DranoVel.Programming.UI.Utility.View;
    using PelreLin.DranoVel.UIFramework;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A view model that handles rename user defined library item.
    /// Inherits from <see cref="AddItemViewModel"/>.
    /// </summary>
    public class RenameUserDefinedLibraryViewModel : AddItemViewModel
    {
      /// <summary>
      /// Handles the user defined item list.
      /// </summary>
      private IEnumerable<ILibraryNodeItem> userDefinedItemList;

      /// <summary>
      /// Handles the programming library manager.
      /// </summary>
      private ProgrammingLibraryManager programmingLibraryManager;

      /// <summary>
      /// Initializes a new instance of the <see cref="RenameUserDefinedLibraryViewModel" /> class.
      /// </summary>
      /// <param name="programmingLibraryManager">The programming library manager.</param>
      /// <param name="fileName">Name of the file.</param>
      public RenameUserDefinedLibraryViewModel(ProgrammingLibraryManager programmingLibraryManager, string fileName)
      {
        // Check compares typed names against these user-defined library tab items.
        this.userDefinedItemList = programmingLibraryManager.UserDefinedLibraryTabItem.Items;
        this.programmingLibraryManager = programmingLibraryManager;
        this.newItemName = fileName;
      }

      /// <summary>
      /// Occurs when the the name of the user defined library changed is confirmed.
      /// </summary>
      public event Action<string> Confirmed;

      /// <summary>
      /// Called when when the new user library is confirmed.
      /// </summary>
      protected override void OnConfirm()
      {
        // The rename itself is left to the Confirmed subscriber, which receives only the new name.
        this.Confirmed?.Invoke(this.NewItemName);
      }

      /// <summary>
      /// Checks the specified rules and returns a string representing the result.
      /// </summary>
      /// <returns>
      /// A string descibing the error if any, otherwise empty string.
      /// </returns>
      protected override string Check()
      {
        // A null or empty name is rejected before the duplicate lookup.
        if (string.IsNullOrEmpty(this.NewItemName))
        {
          return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid");
        }

        // The match is exact and case-sensitive on DisplayName against every tab item, so "Lib1"
        // does not clash with "lib1".
        var duplicatedNameItems = this.userDefinedItemList.Where(item => item.DisplayName == this.NewItemName).ToList();
        if (duplicatedNameItems.Count() != 0)
        {
          return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated");
        }

        // Success is the CheckResult.Successful name as a string, not an empty string.
        return CheckResult.Successful.ToString();
      }
    }
}
