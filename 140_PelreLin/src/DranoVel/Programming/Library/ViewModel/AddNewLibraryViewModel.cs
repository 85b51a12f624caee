namespace PelreLin.DranoVel.Programming.Library.ViewModel
{
    using PelreLin.DranoVel.Programming.Library.LibraryManager;
    using PelreLin.DranoVel.Programming.Project;
    using PelreLin.DranoVel.Programming.UI.Utility.View;
    using PelreLin.DranoVel.UIFramework;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;

    /// <summary>
    /// A view model that handles adding a new library.
    /// Inherits from <see cref="AddItemViewModel"/>.
    /// </summary>
    public class AddNewLibraryViewModel : AddItemViewModel
    {
      private IEnumerable<ILibraryNodeItem> userDefinedItemList;
      private ProgrammingLibraryManager programmingLibraryManager;

      /// <summary>
      /// Initializes a new instance of the <see cref="AddNewLibraryViewModel"/> class.
      /// </summary>
      /// <param name="programmingLibraryManager">The programming library manager.</param>
      /// <param name="fileName">Name of the file.</param>
      public AddNewLibraryViewModel(ProgrammingLibraryManager programmingLibraryManager, string fileName)
      {
        // Check compares typed names against these user-defined library tab items.
        this.userDefinedItemList = programmingLibraryManager.UserDefinedLibraryTabItem.Items;
        this.programmingLibraryManager = programmingLibraryManager;
        this.newItemName = fileName;
      }

      /// <summary>
      /// Occurs when the new user library is confirmed.
      /// </summary>
      public event EventHandler Confirmed;

      /// <summary>
      /// Called when when the new user library is confirmed.
      /// </summary>
      protected override void OnConfirm()
      {
        // The project comes from the manager's factory delegate and is named before it is added,
        // so it is added with the confirmed name; Confirmed is raised only after that.
        var project = this.programmingLibraryManager.ProjectLibraryManager.CreateProject.Invoke();
        project.ContentHeader.Name = this.NewItemName;
        this.programmingLibraryManager.ProjectLibraryManager.AddUserDefinedLibraryProject(project);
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
        // A null or empty name is rejected before the duplicate lookup runs.
        if (string.IsNullOrEmpty(this.NewItemName))
        {
          return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid");
        }

        // The match is exact and case-sensitive on DisplayName, so "Lib1" does not clash with an
        // existing "lib1".
        var duplicatedNameItems = this.userDefinedItemList.Where(item => item.DisplayName == this.NewItemName).ToList();
        if (duplicatedNameItems.Count() != 0)
        {
          return UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated");
        }

        // Success is the name of CheckResult.Successful as a string, not an empty string;
        // IsValid-style callers compare against that exact text.
        return CheckResult.Successful.ToString();
      }

      /// <summary>
      /// Executes the adding new user library view specific key down behavior.
      /// </summary>
      /// <param name="e">The <see cref="KeyEventArgs" /> instance containing the event data.</param>
      public void OnKeyDown(KeyEventArgs e)
      {
        // Enter confirms only when CanConfirm allows it, so the keyboard obeys the same validation
        // that disables the confirm action.
        if (e.Key == Key.Escape)
        {
          this.OnCancel();
        }
        else if (e.Key == Key.Return)
        {
          if (this.CanConfirm())
          {
            this.OnConfirm();
          }
        }
      }
    }
}
