/*
 * Holds the project's macros as a list of POU objects, answers whether a macro name is taken, and
 * writes them as one PLCopen XML block. It is exported through MEF with a non-shared policy, so
 * each import receives its own instance with its own list.
 */
using System;
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Programming.Utility.EventArg;
namespace PelreLin.DranoVel.Programming.Project.Type
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(MacroManager))]
    public class MacroManager : IXMLObject
    {
        private ObservableCollection<POU> macroList = new ObservableCollection<POU>();      

        public MacroManager()
        {
        }

        public ObservableCollection<POU> MarcoList
        {
            get
            {
                return macroList;
            }
            set
            {
                macroList = value;
            }
        }

        /// <summary>
        /// Scans the whole list and compares names with case-sensitive Equals, so "Mac1" does not
        /// match "mac1"; an empty list returns false.
        /// </summary>
        public bool IsMacroExist(string marcoName)
        {
            foreach (POU var in MarcoList)
            {
                if (var.Name.Equals(marcoName))
                {
                    return true;
                }
            }

            return false;
        }
        public void AppendXml(XElement source)
        {
            // No Macros element is written when the list is empty; otherwise each POU appends its
            // own XML under it.
            if (macroList.Count != 0)
            {
                XElement marcos = new XElement(PLCopenXMLTag.Macros);

                foreach (POU item in macroList)
                {
                    item.AppendXml(marcos);
                }

                source.Add(marcos);
            }
        }

        public void ParseXml(XElement source)
        {            
        }
    }
}
