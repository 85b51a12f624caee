/*
 * Holds the comment text shown for a library item. SetLibraryItemContent copies that item's
 * Comment, and a null item sets Comment to null.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
    using PelreLin.DranoVel.UIFramework.Mvvm;

    public class DocumentationViewModel : ViewModelBase
    {
        public DocumentationViewModel()
        {
        }

        public string Comment
        {
            get { return GetProperty(() => Comment); }
            set { SetProperty(() => Comment, value); }
        }
        public void SetLibraryItemContent(LibraryBase libraryItem)
        {
            this.Comment = libraryItem?.Comment;
        }
    }
}
