using PelreLin.DranoVel.UIFramework.Modules.BookMark;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// Interface ProgramView, Library View may used
    /// </summary>
    public interface ISFCCanvasViewModelBookMarkMethod
    {
        /// <summary>
        /// BookMarkParent
        /// </summary>
        IBookMarkItem BookMarkParent { get; set; }

        #region Bookmark Add Mode

        /// <summary>
        /// Toggles addition and removal of the bookmark at the current selection.
        /// </summary>
        void BookmarkToggle();

        /// <summary>
        /// Whether can Bookmarks_Toggle
        /// </summary>
        /// <returns></returns> 
        bool CanBookmarkToggle();

        /// <summary>
        /// Is Bookmark_Toggle visible
        /// </summary>
        /// <returns></returns> 
        bool IsBookmarkVisible();
        #endregion

        #region Bookmark Activation Mode

        /// <summary>
        /// Disables all bookmarks.
        /// </summary>

        void BookmarkDisableAll();

        /// <summary>
        /// CanBookmarkDisableAll
        /// </summary>
        /// <returns></returns>
        bool CanBookmarkDisableAll();

        /// <summary>
        /// Enables or disables the bookmark ed.
        /// </summary>
        void BookmarkEnable();

        /// <summary>
        /// Whether can Bookmarks_Enable
        /// </summary>
        /// <returns></returns> 
        bool CanBookmarkEnableOrDisable();

        #endregion

        #region Bookmark Location Mode

        /// <summary>
        /// Moves to the previous location of the bookmark by document.
        /// </summary>
        void BookmarkPreviousInDoc();

        /// <summary>
        /// Whether can Bookmarks_PreviousInDoc
        /// </summary>
        /// <returns></returns> 
        bool CanBookmarkPreviousInDoc();
        /// <summary>
        /// Moves to the next location of the bookmark by document.
        /// </summary>
        void BookmarkNextInDoc();

        /// <summary>
        /// Whether can Bookmarks_NextInDoc
        /// </summary>
        /// <returns></returns> 
        bool CanBookmarkNextInDoc();

        /// <summary>
        /// Deletes all bookmark in the document.
        /// </summary>
        void BookmarksClearInDoc();

        /// <summary>
        /// Whether can Bookmarks_ClearInDoc
        /// </summary>
        /// <returns></returns>
        bool CanBookmarksClearInDoc();

        /// <summary>
        /// Moves to the previous location of the bookmark in all documents.
        /// </summary>
        void BookmarkPrevious();

        /// <summary>
        /// Whether can Bookmarks_Previous
        /// </summary>
        /// <returns></returns> 
        bool CanBookmarkPrevious();
        /// <summary>
        /// Moves to the next location of the bookmark in all documents.
        /// </summary>
        void BookmarkNext();

        /// <summary>
        /// Whether can Bookmarks_Next
        /// </summary>
        /// <returns></returns> 
        bool CanBookmarkNext();

        /// <summary>
        /// Deletes all bookmark in all documents.
        /// </summary>
        void BookmarksClear();

        /// <summary>
        /// Whether can Bookmarks_Clear
        /// </summary>
        /// <returns></returns>
        bool CanBookmarksClear();

        #endregion

    }
}
