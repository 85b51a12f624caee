/*
 * Builds the search settings for a find-all-references query on a variable name, scoped either to
 * the current document or to the whole project.
 */
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using PelreLin.DranoVel.Programming.UI.Utility;

namespace PelreLin.DranoVel.Programming.UI.Utility.Function
{
    public class FindAllReferenceUtility
    {
        /// <summary>
        /// 根據字串與類型，取得指定的 IFindReplaceInfo
        /// </summary>
        /// <param name="variableName">搜尋內容</param>
        /// <param name="type">搜尋範圍</param>
        public static IFindReplaceInfo GetFindAllReferenceInfo(string variableName, FindAllReferenceType type = FindAllReferenceType.Global)
        {
            IFindReplaceInfo findInfo = null;
            // Local searches only the current document, and Global, the default, searches the
            // current project. Both match whole words and ignore case, with regular expressions
            // and wildcards off. Both search downward in FindAll mode and look at all programming
            // content.
            if (type == FindAllReferenceType.Local)
            {
                findInfo = new FindReplaceInfo()
                {
                    IsCheckedMatchCase = false,
                    IsCheckedMatchWholeWord = true,
                    IsCheckedUserRegularExpressions = false,
                    IsCheckedWildcards = false,
                    SearchDirection = SearchDirection.Down,
                    ActionMode = FindReplaceActionMode.FindAll,
                    ProgrammingLookAtMode = ProgrammingLookAtMode.All,
                    FindEditorValue = variableName,
                    SearchDocumentMode = SearchDocumentMode.CurrentDocument
                };
            }
            else if (type == FindAllReferenceType.Global)
            {
                findInfo = new FindReplaceInfo()
                {
                    IsCheckedMatchCase = false,
                    IsCheckedMatchWholeWord = true,
                    IsCheckedUserRegularExpressions = false,
                    IsCheckedWildcards = false,
                    SearchDirection = SearchDirection.Down,
                    ActionMode = FindReplaceActionMode.FindAll,
                    ProgrammingLookAtMode = ProgrammingLookAtMode.All,
                    FindEditorValue = variableName,
                    SearchDocumentMode = SearchDocumentMode.CurrentProject
                };
            }

            // Any other FindAllReferenceType value leaves findInfo null, so callers must handle a
            // null result.
            return findInfo;
        }

    }
}
