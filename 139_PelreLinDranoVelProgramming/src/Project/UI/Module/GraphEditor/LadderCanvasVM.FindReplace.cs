/*
 * Handles find and replace on the ladder canvas by searching the visible box or comment editor,
 * the inline ST view and, for replace-all, the canvas data. FindPartialContent searches forward
 * from the end of the current selection through MatchNextContent. A hit goes to
 * OnFocusActiveEditorHandler, which queues OnFocusActiveEditor on the dispatcher to show the find
 * content, focus the editor and select the match. NotifyInlineSTFindNext uses
 * CurrentObjInlineTextID to sync an inline text object once when a search enters it, and resets it
 * to 0 when the search there finds nothing more. The replace-all names all come from the data
 * source of the POU's code worksheet.
 */
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.TextEditor;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// 階梯圖的 Canvas ViewModel
    /// 主要功能為操作元件的編輯區
    /// </summary>
    public partial class LadderCanvasVM : Canvas, IGraphicLangAddressUsages, IDisposable, IGraphicEventObject, ICommandRerouter, ICommonEdit, IFindReplace
    {
        #region Find Replace
        /// <summary>
        /// Find/Replace is searching for the partial content and in current editor
        /// </summary>
        /// <param name="editor">Current editor</param>
        private bool FindPartialContent(IActiveEditor editor, IFindReplaceInfo info)
        {
            Boolean result = false;
            //DRIVE-5185, update find content supporting Comment.
            bool isCommentEditor = editor is ObjCommonEditor;
            bool isCurrentOrPreviousBoxEditor = editor is ObjBoxEditor;
            // Only comment and box editors are searched here; for any other editor the method
            // returns false and leaves the editor as it is.
            if (isCommentEditor || isCurrentOrPreviousBoxEditor)
            {
                {
                    //find next match
                    int editorSelectionStart = editor.SelectionStart + editor.SelectionLength;
                    // The search starts at the end of the current selection so the current match
                    // is not found again, e.g. a selection at 4 with length 3 starts the search at
                    // index 7.
                    int editorSelectionLength = editor.SelectionLength;
                    if (this.MatchNextContent(editor, editorSelectionStart, info))
                    {
                        result = true;
                    }
                    else
                    {
                        // Both branches hide the active editor, so when no further match follows
                        // the selection, the editor closes whether or not the search start has
                        // reached the end of the text.
                        if (editorSelectionStart + editorSelectionLength >= editor.Text.Length)
                        {
                            this.HideActiveEditor();
                        }
                        else
                        {
                            this.HideActiveEditor();

                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Check whether editor's text match info
        /// </summary>
        /// <param name="editor"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        private bool MatchCurrentContent(IActiveEditor editor, IFindReplaceInfo info)
        {
            Boolean result = false;
            // A null regex, built from the search options in info, means nothing can match, so the
            // method returns false.
            Regex regEx = StringMatch.GetRegEx(info);
            if (regEx == null)
            {
                return result;
            }
            // Only whether the text has at least one match is checked; the loop stops at the first
            // one and neither focuses nor selects anything.
            foreach (var item in regEx.Matches(editor?.Text))
            {
                // select that after matching, performing the focus with searched result 
                Match current = item as Match;
                result = true;
                break;
            }
            return result;
        }

        /// <summary>
        /// Check editor's next match
        /// </summary>
        /// <param name="editor"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        private bool MatchNextContent(IActiveEditor editor, IFindReplaceInfo info)
        {
            bool result = false;
            Regex regEx = StringMatch.GetRegEx(info);
            if (regEx == null)
            {
                return result;
            }
            // This takes the first match anywhere in the text, with no start position, focuses and
            // selects it, and then stops.
            foreach (var item in regEx.Matches(editor.Text))
            {
                IObject editorObj = editor as IObject;
                // select that after matching, performing the focus with searched result 
                Match current = item as Match;

                // The editor's object ID is passed as both the network ID and the object ID.
                OnFocusActiveEditorHandler(info, editorObj.ID, editorObj.ID, editorObj.ObjectType,
                    current.Index, current.Length);
                // The match is stored on info; the overload with a start index leaves CurrentMatch
                // unchanged.
                info.CurrentMatch = current;
                result = true;
                break;
            }
            return result;
        }

        /// <summary>
        ///  Check editor's next match after current selected text's position
        /// </summary>
        /// <param name="editor"></param>
        /// <param name="startIdx"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        private bool MatchNextContent(IActiveEditor editor, int startIdx, IFindReplaceInfo info)
        {
            bool result = false;
            Regex regEx = StringMatch.GetRegEx(info);
            if (regEx == null)
            {
                return result;
            }
            foreach (var item in regEx.Matches(editor.Text))
            {
                Match current = item as Match;
                // Matches come in text order, and the first at or after startIdx wins, e.g.
                // pattern "a1" in "a1 a1" with startIdx 2 selects index 3; earlier matches are
                // skipped and the search does not wrap.
                if (current.Index >= startIdx)
                {
                    IObject editorObj = editor as IObject;
                    OnFocusActiveEditorHandler(info, editorObj.ID, editorObj.ID, editorObj.ObjectType,
                    current.Index, current.Length);
                    result = true;
                    break;
                }
            }
            return result;
        }
        public bool OnFocusActiveEditorHandler(IFindReplaceInfo info, long networkID, long objID, OBJECT_TYPE objType,
          int selectIndex, int selectLength)
        {
            // Focusing is deferred at Background priority, so it runs after this method has
            // returned.
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                OnFocusActiveEditor(info, networkID, objID, objType,
             selectIndex, selectLength);
            }));
            UIElement content = null;
            // The result tells whether the find/replace content exists at call time, before the
            // queued focus has run; the out element is discarded.
            return IsFindReplacingContent(info, out content);
        }
       /// <summary>
       /// to search the content by finding the text in inlineST.
       /// </summary>
       /// <param name="info"></param>
       /// <param name="obj"></param>
       /// <returns></returns>
        public bool NotifyInlineSTFindNext(IFindReplaceInfo info, ObjInlineText obj)
        {
            //if object isn't the current object changed, need force to set searching start position as the beginning
            if (CurrentObjInlineTextID != obj.ID)
            {
                // With no inline object active (ID 0), the inline ST view is hidden before the new
                // object's text is synced.
                if (CurrentObjInlineTextID == 0)
                {
                    inlineSTView.Visibility = Visibility.Hidden;
                }
                //sync active editor's content to inlineST, IEC editor need sync inline ST's content before finding
                NetworkCanvasData ncd = GraphicCanvasData.FindNetworkByIndex(GraphicCanvasData.CurrentNetworkIndex) as NetworkCanvasData;
                // The object's text is synced through the current network's canvas data before
                // searching, so FindNext works on the object's present content.
                ncd.SyncTextValueToActiveEditor(obj);
                // Recording the ID makes later calls for the same object skip the sync and keep
                // their search position.
                CurrentObjInlineTextID = obj.ID;
                // For a Down search in a newly entered object, the selection start moves to the
                // last character index, clamped to 0 for empty text, e.g. length 10 gives 9.
                if(info.SearchDirection == SearchDirection.Down)
                {
                    (inlineSTView.DataContext as STViewModel).TextEditorView.SelectionStart = Math.Max(0, (inlineSTView.DataContext as STViewModel).TextEditorView.Text.Length -1);
                }
            }
            else if (CurrentObjInlineTextID == obj.ID && info.SearchDirection == SearchDirection.Down 
                && !(inlineSTView.DataContext as STViewModel).InlineSTFindNext
                && (inlineSTView.DataContext as STViewModel).TextEditorView.SelectionStart == 0)
            {
                (inlineSTView.DataContext as STViewModel).TextEditorView.SelectionStart = Math.Max(0, (inlineSTView.DataContext as STViewModel).TextEditorView.Text.Length - 1);
            }

            // The result is stored in InlineSTFindNext, which the else-if branch reads next time:
            // if the last search in this object failed and the selection start is 0, a Down search
            // again moves the start to the last index.
            var result = (inlineSTView.DataContext as STViewModel).FindNext(info);
            (inlineSTView.DataContext as STViewModel).InlineSTFindNext = result;
            // On failure the view is hidden and the ID is reset to 0, so the next call re-syncs
            // whichever object it gets, the same one included.
            if (result == true)
            {
                inlineSTView.Visibility = Visibility.Visible;
            }
            else
            {
                inlineSTView.Visibility = Visibility.Hidden;
                CurrentObjInlineTextID = 0;
            }          
            return result;
        }

        private void TextEditorView_TextChanged(object sender, EventArgs e)
        {
        }

        private void OnFocusActiveEditor(IFindReplaceInfo info, long networkID, long objID, OBJECT_TYPE objType, int selectIndex, int selectLength)
        {
            #region focus into IEC object open ex. search content it's on opening object you donnt have to focus

            UIElement content = null;
            // Any find/replace content that exists is made visible before the editor is focused.
            if (IsFindReplacingContent(info, out content))
            {
                content.Visibility = Visibility.Visible;
            }
            #endregion


            #region focus into IEC object by inits text
            IActiveEditor editor = null; ;
            //DRIVR-5185, update find content supporting Comment.
            editor = !IsShowActiveBoxEditor() ? (activeEditor.Visibility != this.Visibility ? null : activeEditor) : activeBoxEditor as IActiveEditor;
            editor = editor ?? (IsShowActiveCmntEditor() ? activeCmntEditor : null);

                (editor as UIElement)?.Focus();
                // With no editor chosen, focusing and selecting are skipped silently.
                editor?.Select(selectIndex, selectLength);

            #endregion
        }

        private bool IsReplaceEntireContent(OBJECT_TYPE objType)
        {
            // True for the contact, compare, coil, comment, title, call and function-block box
            // types listed here; any other type falls to default and gives false.
            bool result = false;
            switch (objType)
            {
                //DRIVR-5185, update find content supporting Comment.
                case OBJECT_TYPE.CONTACT_BOX:
                case OBJECT_TYPE.COMPARE:
                case OBJECT_TYPE.COMPARE_T:
                case OBJECT_TYPE.COIL_BOX:
                case OBJECT_TYPE.COIL_BOX_CONM:
                case OBJECT_TYPE.COMMENT:
                case OBJECT_TYPE.TITLE:
                case OBJECT_TYPE.CALL_EXE:
                case OBJECT_TYPE.CALL_EN:
                case OBJECT_TYPE.FUNCTIONBLOCK_FBOX:
                    result = true;
                    break;
                default:
                    break;
            }
            return result;
        }

        public IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info)
        {
            // Replace-all is delegated to the canvas data's undo/redo-aware replacement, and its
            // result list is returned as it is.
            return GraphicCanvasData.ReplaceAllUseUndoRedo(info);
        }

        public string GetReplaceAllDisplayName(IFindReplaceInfo info)
        {//PDE357-205
            // The null-conditional chain passes a null data source to the utility when the project
            // event object, POU, code body or worksheet is missing.
            object dataSource = ProjectEventObject?.POU?.CodeBody?.CodeWorkSheet?.DataSource;
            // The name joins the current device and the data source display name with one space.
            return info.CurrentDevice + " " + DataSourceUtility.GetDataSourceDisplayName(dataSource);
        }

        public string GetReplaceAllSourceName()
        {
            object dataSource = ProjectEventObject?.POU?.CodeBody?.CodeWorkSheet?.DataSource;
            // This uses the same worksheet data source as the display name and asks the utility
            // for its source name.
            return DataSourceUtility.GetProgrammingLocationSourceName(dataSource);
        }

        public string GetReplaceAllMemberName()
        {
            object dataSource = ProjectEventObject?.POU?.CodeBody?.CodeWorkSheet?.DataSource;
            // This also uses the worksheet data source and takes the member name of the
            // programming location.
            return DataSourceUtility.GetProgrammingLocationMemberName(dataSource);
        }
        #endregion
        /// <summary>
        /// avoid garbage bug causing current status of project cannot identify, need to clear
        /// </summary>
        private void ReleaseProjectEventObj()
        {
            // Clears the project event object and the device info so they no longer refer to the
            // project state.
            ProjectEventObject = null;
            DeviceInfoObject = null;
        }
    }
}
