/*
 * Compares two find-and-replace settings field by field: search and replace text, match options,
 * direction, document scope, look-at mode and action mode.
 */
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;

namespace PelreLin.DranoVel.Programming.UI.Utility.Extension
{
    public static class FindReplaceInfoExtension
    {
        /// <summary>
        /// Infoes the equals.
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <param name="source">The source.</param>
        /// <returns></returns>
        public static bool InfoEquals(this IFindReplaceInfo obj , IFindReplaceInfo source)
        {
            // The checks stop at the first of the ten fields that differ. A null obj or source
            // throws here, because both are read directly without a null test.
            if(obj.ActionMode != source.ActionMode )
            {
                return false ;
            }
            if(obj.FindEditorValue != source.FindEditorValue )
            {
                return false;
            }
            if(obj.IsCheckedMatchCase != source.IsCheckedMatchCase )
            {
                return false;
            }
            if(obj.IsCheckedMatchWholeWord != source.IsCheckedMatchWholeWord)
            {
                return false;
            }
            if(obj.IsCheckedUserRegularExpressions !=source.IsCheckedUserRegularExpressions)
            {
                return false;
            }
            if(obj.IsCheckedWildcards !=source.IsCheckedWildcards )
            {
                return false;
            }
            if(obj.ReplaceEditorValue != source.ReplaceEditorValue )
            {
                return false;
            }
            if (obj.SearchDirection != source.SearchDirection )
            {
                return false;
            }
            if (obj.SearchDocumentMode != source.SearchDocumentMode )
            {
                return false;
            }
            if (obj.ProgrammingLookAtMode != source.ProgrammingLookAtMode )
            {
                return false;
            }
            // This is reached only when all ten fields agree, so a field not checked above never
            // makes two settings unequal.
            return true;

        }
    }
}
