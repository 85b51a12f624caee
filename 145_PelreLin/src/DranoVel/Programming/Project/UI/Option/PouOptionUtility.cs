/*
 * Checks whether an XML document uses only languages that a POU type supports, by matching element
 * names anywhere in the document against ProgrammingLanguage enum names. It returns true only when
 * an element for some supported language occurs and no element is named after an unsupported
 * language. Separately, it writes the first language name found to pastedLangName.
 */
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.UI.Option;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.Language;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.UI.Option
{
    /// <summary>
    /// Helpers for checking POU language support.
    /// </summary>
    public class PouOptionUtility
    {
        public static bool IsLanguageSupported(XDocument doc, IPouOptionManager pouOptionManager, PouType pouType, ref string pastedLangName)
        {
            bool foundLanguage = false;
            string[] allLanguageNames = System.Enum.GetNames(typeof(ProgrammingLanguage));
            ObservableCollection<ProgrammingLanguage> supportedLanguages = pouOptionManager.GetPouLanguageSupport(pouType);
            foreach (ProgrammingLanguage language in supportedLanguages)
            {
                string queryNodeName = language.ToString();
                IEnumerable<XElement> query = from x in doc.Descendants() where x.Name == queryNodeName select x;
                // One element for any supported language is enough, so the loop stops at the first
                // match.
                if (query.Count() > 0)
                {
                    foundLanguage = true;
                    break;
                }
            }
            // Remove all supported languages from all language names
            var copyList = new List<string>();
            copyList.AddRange(allLanguageNames);
            foreach (ProgrammingLanguage language in supportedLanguages)
            {
                // Removing every supported name leaves only the unsupported ones; for example,
                // with names {A, B, C} and only B supported, A and C remain.
                copyList.Remove(language.ToString());
            }
            foreach (string langName in copyList)
            {
                string queryNodeName = langName;
                IEnumerable<XElement> query = from x in doc.Descendants() where x.Name == queryNodeName select x;
                if (query.Count() > 0)
                {
                    foundLanguage = false;
                    break;
                }
            }

            // Find out the unsupported language name
            List<string> allLangNamesAndPlcopen = System.Linq.Enumerable.ToList(allLanguageNames);
            // PLCopen is tried first, so its element wins when present. Otherwise the first enum
            // name in declaration order that has a matching element is reported, and if none
            // matches, pastedLangName keeps its incoming value.
            allLangNamesAndPlcopen.Insert(0, ProgrammingLanguage.PLCopen.ToString());
            foreach (string langName in allLangNamesAndPlcopen)
            {
                IEnumerable<XElement> query = from x in doc.Descendants() where x.Name == langName select x;
                if (query.Count() > 0)
                {
                    pastedLangName = langName;
                    break;
                }
            }

            return foundLanguage;
        }
    }
}
