/*
 * Represents a Function Block Diagram worksheet as a list of diagram objects and turns them into
 * XML. AppendXml hands the same source element to each object in list order, so each object writes
 * its own XML into that element. The class is exported through MEF with a NonShared policy, so
 * each import gets a new instance and no other importer shares its list. CodeLanguage is always
 * FBD. The ProjectModified subscribers stay attached until CleanProjectModifiedEvent removes them.
 */
using SolsaVel.Common.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Project.CodeWorkSheet
{
    /// <summary>
    /// Function Block Diagram 之源碼工作表（SIO）
    /// </summary>
    [Export(typeof(FBDWorkSheet)),PartCreationPolicy(CreationPolicy.NonShared)]
    public class FBDWorkSheet:ICodeWorkSheet
    {
        /// <summary>
        /// Diagram objects of the sheet, in the order AppendXml writes them into the XML.
        /// </summary>
        List<IFBDObject> codeBody = new List<IFBDObject>();

        /// <summary>
        /// Backs CodeLanguage and is never reassigned in this class, so the sheet always reports
        /// FBD.
        /// </summary>
        ProgrammingLanguage codeLanguage = ProgrammingLanguage.FBD;

        public ProgrammingLanguage CodeLanguage
        {
            get
            {
                return codeLanguage;
            }
        }

        #region ICodeWorkSheet 成员

        public object DataSource
        {
            get;
            set;
        }
        #endregion

        #region IXMLObject 成员
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        /// <summary>
        /// Setting the event to null removes every subscriber at once, so handlers must be attached
        /// again to be notified later.
        /// </summary>
        public void CleanProjectModifiedEvent()
        {
            //清除事件
            this.ProjectModified = null;
        }

        public void AppendCompileXml(XElement source)
        {
           
        }
        /// <summary>
        /// FBD代码打包为xml
        /// </summary>
        /// <param name="source"></param>
        public void AppendXml(XElement source)
        {   
            // Each object adds its own XML to source in list order, so an empty list leaves source
            // unchanged.
            foreach(var item in codeBody )
            {
                item.AppendXml(source);
            }
            
        }

        public void ParseXml(XElement source)
        {
           
        }

        #endregion

        #region ICodeWorkSheet 成员


        public ICodeWorkSheet DeepCopy()
        {
            throw new NotImplementedException();
        }

        public void UpdateVariableName(BaseType dataType, string oldName, string newName)
        {
            
        }

        public void SetFbInstanceFlag(bool isFbInstance)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region IDisposable 成员

        public void Dispose()
        {
           
        }

        #endregion
    }
}
