/*
 * Represents one function block instance, identified by a dotted path of names, and writes it to
 * XML. The constructor builds a local variable worksheet from the function block POU's worksheet
 * and names that worksheet with the instance path. FbType, Name and FullInstancePath are computed
 * on every read from the POU and the source list. AppendXml writes an instance element that
 * carries the path and passes the variables on to the worksheet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System.Xml.Linq;
using System.ComponentModel;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.Component.Common.Utils;

namespace PelreLin.DranoVel.Programming.Project.Instance
{
    public class FbInstance : ViewModelBase, IXMLObject, PelreLin.DranoVel.Programming.Utility.IEditableObject, INotifyPropertyChanged
    {
        public bool IsSystemDefault { get; } = true;
        public bool IsHidden { get; } = true;
        public bool IsEnableRename { get; } = true;

        private Guid guid = Guid.NewGuid();

        /// <summary>
        /// Order matters here: sourceList must be assigned before the worksheet is named, because
        /// FullInstancePath reads it, and a null list makes string.Join throw. The worksheet keeps
        /// this name even if SourceList is replaced later.
        /// </summary>
        public FbInstance(POU fbPou, List<string> sourceList)
        {
            this.sourceList = sourceList;
            this.varWorkSheet = new LocalVarWorkSheet(fbPou.GetVarWorkSheet() as LocalVarWorkSheet);
            this.varWorkSheet.Name = FullInstancePath;
            this.fbPou = fbPou;

        }

        public Guid GlobalId
        {
            get
            {
                return this.guid;
            }
        }

        public string FbType
        {
            get
            {
                // The namespace prefix is added only when it is enabled and non-empty; for
                // example, namespace Lib and name Timer give Lib.Timer.
                if (fbPou.IsUsedNameSpace && !string.IsNullOrEmpty(fbPou.NameSpace))
                    return fbPou.NameSpace + "." + fbPou.Name;
                else
                    return fbPou.Name;
            }
        }

        public POU FbPou
        {
            get { return this.fbPou; }
        }

        private List<string> sourceList;
        public List<string> SourceList
        {
            get { return this.sourceList; }
            set { this.sourceList = value; }
        }
        public string FullInstancePath
        {
            get
            {
                // Joins the path segments with dots, so [Main, Motor1] gives Main.Motor1, and an
                // empty list gives an empty string.
                return string.Join(".", this.sourceList);
            }
        }

        private LocalVarWorkSheet varWorkSheet;
        public LocalVarWorkSheet LocalVarWorkSheet
        {
            get { return this.varWorkSheet; }
        }


        private POU fbPou;

        /// <summary>The instance's variables (those of its function block's local worksheet).</summary>
        public IEnumerable<PelreLin.DranoVel.Tag.Variable> VarList => LocalVarWorkSheet?.VariableWorkSheet;

        public string Name
        {
            get
            {
                return FullInstancePath;
            }
        }

        public void AppendXml(XElement source)
        {
            XElement element = new XElement(PLCopenXMLTag.FbInstance);
            element.Add(new XAttribute(PLCopenXMLTag.Path, this.FullInstancePath));
            this.varWorkSheet.AppendXml(element);
            source.Add(element);
        }

        public void ParseXml(XElement source)
        {
        }
    }
}
