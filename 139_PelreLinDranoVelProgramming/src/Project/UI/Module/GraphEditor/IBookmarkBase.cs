/*
 * Declares the contract for bookmark handling: a settable bookmark index, toggling, showing and
 * hiding, enabling and disabling, navigating, and clearing bookmarks, both overall and within one
 * document.
 */
namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public interface IBookmarkBase
    {
        int BookIndex { get; set; }
        void ToggleBookmark();
        void ShowHideBookmarks();
        void EnableBookmark();
        void DisableBookmark();
        void NextBookmark();
        void PreviousBookmark();
        void RemoveAllBookmarks();
        void NextInDocBookmark();
        void PreviousInDocBookmark();
        void ClearInDocBookmarks();
    }
}
