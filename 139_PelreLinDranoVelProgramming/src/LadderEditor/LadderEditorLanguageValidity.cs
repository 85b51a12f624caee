/*
 * Checks pasted ladder XML against the paste target. It walks each pasted element and everything
 * nested in it. When the target is a transition, it records a localized coil-output label in a
 * caller-supplied list for any coil element it finds. The public entry point reports validity only
 * by whether that shared list ends up non-empty, so the list serves as both the output and the
 * deciding state.
 */
using System.Xml.Linq;

using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.UIFramework;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Programming.LadderEditor
{
    public static class LadderEditorLanguageValidity
    {
        #region private method

        /// <summary>
        /// Runs the named-element scan over every pasted root: block and regionLogicCommand always,
        /// and coil only when pasting into a transition. The boolean results of getPasteContent are
        /// not read; each scan affects the outcome only through what it adds to validElement.
        /// </summary>
        private static bool isValidPasteAction(IEnumerable<XElement> pasteConent, List<string> validElement, bool IsFunctionBlock, bool IsTransition)
        {
            bool returnResult = true;
            foreach (XElement item in pasteConent)
            {
                getPasteContent(item, "block", validElement, IsFunctionBlock, IsTransition);
                getPasteContent(item, "regionLogicCommand", validElement, IsFunctionBlock, IsTransition);
                if (IsTransition)
                {
                    getPasteContent(item, "coil", validElement, IsFunctionBlock, IsTransition);
                }
            }
            // The list is not cleared first, so entries the caller passed in also make the paste
            // invalid; an empty pasteConent with an empty list returns true.
            if (validElement.Count > 0)
            {
                returnResult = false;
            }
            return returnResult;
        }

        private static bool getPasteContent(XElement conent, string checkName, List<string> validElement, bool IsFunctionBlock, bool IsTransition)
        {
            bool returnResult = true;


            // DescendantsAndSelf with a name matches the element itself and any nested element of
            // that tag, so a coil inside a rung inside a block is still found.
            foreach (var item in conent.DescendantsAndSelf(checkName))
            {
                if (!checkPasteConent(item, checkName, validElement, IsFunctionBlock, IsTransition))
                {
                    returnResult = false;
                }
            }
            return returnResult;
        }
        /// <summary>
        /// Returns false when pasting into a transition and the content, or anything under it, is
        /// an api element; otherwise true.
        /// </summary>
        private static bool IsValidPasteAPI(XElement conent, bool IsTransition)
        {
            bool returnValue = true;
            if (IsTransition)
            {
                List<XElement> checkItems = conent.DescendantsAndSelf("api").ToList();
                if (checkItems != null && checkItems.Count() > 0)
                {
                    returnValue = false;
                }
            }
            return returnValue;
        }
        private static bool checkPasteConent(XElement conent, string checkName, List<string> validElement, bool IsFunctionBlock, bool IsTransition)
        {
            // Only a coil checked for a transition fails. It adds the localized label once,
            // because the Contains test keeps repeated coils from duplicating it. Block and
            // regionLogicCommand names fall through to true without touching the list.
            if (checkName == "coil")
            {
                if (IsTransition)
                {
                    if (!validElement.Contains(UIFrameworkManager.LanguageManager.GetString("PRG_CoilOutput")))
                    {
                        validElement.Add(UIFrameworkManager.LanguageManager.GetString("PRG_CoilOutput"));
                    }
                    return false;
                }
            }
            return true;
        }
        #endregion private method

        #region public method
        /// <summary>
        /// Check Paste Data validity
        /// </summary>
        /// <param name="pasteConent"></param>
        /// <param name="validItem"></param>
        /// <param name="IsFunctionBlock"></param>
        /// <returns></returns>
        public static bool CheckPasteContentValidity(IEnumerable<XElement> pasteConent, List<string> validItem, bool IsFunctionBlock, bool IsTransition)
        {
            if (!isValidPasteAction(pasteConent, validItem, IsFunctionBlock, IsTransition))
            {
                return false;
            }
            return true;
        }
        #endregion public method
    }
}
