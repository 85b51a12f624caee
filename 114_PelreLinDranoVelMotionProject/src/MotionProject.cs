using System;
using System.Xml.Linq;
using PelreLin.DranoVel.Motion.Project.BaseProject.AxesVar;
using PelreLin.DranoVel.Motion.Project.Instance;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Programming.Project.Header;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.EventArg;

namespace PelreLin.DranoVel.Motion.Project
{
    /// <summary>
    /// Project root that owns the axes variable worksheets and relays their ProjectModified notices
    /// to its own subscribers.
    /// </summary>
    public class MotionProject : IXMLObject, IProjectHeader, IDisposable
    {
        public MotionProject(AxesVarManager axesVarManager, IMotionFactory motionFactory)
        {
            this.axesVarManager = axesVarManager;

            // The subscription keeps this project reachable from the manager; Dispose removes it,
            // so call Dispose when the project is dropped.
            this.axesVarManager.ProjectModified += new EventHandler<ProjectModifiedEventArgs>(ProjectModifiedEventHandler);

            this.motionFactory = motionFactory;
        }

        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        public ContentHeader ContentHeader
        {
            get
            {
                return contentHeader;
            }
            set
            {
                contentHeader = value;
            }
        }

        public FileHeader FileHeader
        {
            get
            {
                return fileHeader;
            }
            set
            {
                fileHeader = value;
            }
        }

        public AxesVarManager AxesVarManager
        {
            get
            {
                return axesVarManager;
            }
        }

        public IMotionFactory MotionFactory
        {
            get
            {
                return motionFactory;
            }
        }

        public void Dispose()
        {
            // Removing a new delegate works because delegate equality compares target and method,
            // so this matches the one added in the constructor.
            axesVarManager.ProjectModified -= new EventHandler<ProjectModifiedEventArgs>(ProjectModifiedEventHandler);
        }

        #region identifier

        /// <summary>
        /// Builds "name_N" with the smallest N from 1 that no worksheet uses, so a free name always
        /// gets a suffix. Example: "Axis" with "Axis_1" taken gives "Axis_2".
        /// </summary>
        public string GetVaildNameWithoutDuplicate(string objectName)
        {
            int postFixIndex = 1;
            while (CheckIsObjectNameDuplicated(objectName + "_" + postFixIndex.ToString()))
            {
                postFixIndex++;
            }
            string validName = objectName + "_" + postFixIndex.ToString();
            // If the suffixed name is too long, one character is cut from the base and the whole
            // search runs again, since the shorter base may free a smaller suffix. A base cut to
            // empty still ends in "_N"; if even that is over the limit, Remove throws on the empty
            // string.
            while (!IdentifierPattern.IsLengthUnderLimit(validName))
            {
                objectName = objectName.Remove(objectName.Length - 1);
                validName = GetVaildNameWithoutDuplicate(objectName);
            }
            return validName;
        }

        public bool CheckIsObjectNameDuplicated(string name)
        {
            // Null or empty names never count as duplicates.
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }

            // Only worksheet names are checked; variable names do not block a name here.
            if (axesVarManager.IsVarWorkSheetExist(name))
            {
                return true;
            }

            return false;
        }

        #endregion

        #region variable

        /// <summary>
        ///     Search and return corresponding variable by varName in the axes variable worksheets of the project object. </summary>
        /// <param name="localVarWorkSheet">local variableSheet </param>
        /// <param name="varName">target variable name </param>
        /// <param name="variable">out put variable, unable to find should return null </param>
        /// <returns>bool to indicate whether the variable were found</returns>
        public bool TryGetVarInLocalAndGlobal(LocalVarWorkSheet localVarWorkSheet, string varName, out Variable variable)
        {
            // The local worksheet is not searched; the lookup goes only through the axes variable
            // manager.
            if (axesVarManager.TryGetVariableByName(varName, out variable))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        ///     Search and return corresponding variable by varName in the axes variable worksheets of the project object. </summary>
        /// <param name="localVarWorkSheet">local variableSheet </param>
        /// <param name="varName">target variable name </param>
        /// <param name="variable">out put variable, unable to find should return null </param>
        /// <returns>bool to indicate whether the variable were found</returns>
        public bool TryGetVarInLocalAndGlobal(LocalVarWorkSheet localVarWorkSheet, string varName, out Variable variable, bool IsEditorMode = false)
        {
            // IsEditorMode and the local worksheet have no effect; this behaves the same as the
            // overload without the flag.
            if (axesVarManager.TryGetVariableByName(varName, out variable))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        ///     Search and return corresponding variable by varName when the source worksheet exists in project object. </summary>
        /// <param name="source">source worksheet name </param>
        /// <param name="varName">target variable name </param>
        /// <param name="variable">out put variable, unable to find should return null </param>
        /// <returns>bool to indicate whether the variable were found</returns>
        public bool TryGetVarWithSource(string source, string varName, out Variable variable)
        {
            // The source worksheet only has to exist; the variable is looked up across the
            // manager, not inside that worksheet. The && short-circuit leaves variable unset, so
            // it is set to null below.
            if (axesVarManager.IsVarWorkSheetExist(source) && axesVarManager.TryGetVariableByName(varName, out variable))
            {
                return true;
            }
            else
            {
                variable = null;
                return false;
            }
        }

        /// <summary>
        ///     Search and return corresponding variable by address when the source worksheet exists in project object. </summary>
        /// <param name="source">source worksheet name </param>
        /// <param name="address">target variable address </param>
        /// <param name="variable">out put variable, unable to find should return null </param>
        /// <returns>bool to indicate whether the variable were found</returns>
        public bool TryGetVarByAddressWithSource(string source, string address, out Variable variable)
        {
            // Same rule as by name: the source must exist, then the address is looked up across
            // the manager with a null second argument.
            if (axesVarManager.IsVarWorkSheetExist(source) && axesVarManager.TryGetVariableByAddress(address, null, out variable))
            {
                return true;
            }
            else
            {
                variable = null;
                return false;
            }
        }
        #endregion

        /// <summary>
        /// Nesting is project &gt; instances &gt; configurations &gt; configuration &gt; resource,
        /// and the axes worksheets are written into the resource. Headers are written only when
        /// set.
        /// </summary>
        public XElement GetXml()
        {
            XElement projectElement = new XElement(PLCopenXMLTag.Project);

            if(fileHeader != null)
                fileHeader.AppendXml(projectElement);
            if(contentHeader != null)
                contentHeader.AppendXml(projectElement);

            XElement instancesElement = new XElement(PLCopenXMLTag.Instances);
            XElement configurationsElement = new XElement(PLCopenXMLTag.Configurations);
            instancesElement.Add(configurationsElement);
            XElement configurationElement = new XElement(PLCopenXMLTag.Configuration);
            configurationsElement.Add(configurationElement);
            XElement resourceElement = new XElement(PLCopenXMLTag.Resource);
            configurationElement.Add(resourceElement);
            axesVarManager.AppendXml(resourceElement);

            // Instances is added after the headers, so headers come first in the output.
            projectElement.Add(instancesElement);
            return projectElement;
        }

        public void AppendXml(XElement source)
        {
            source.Add(GetXml());
        }

        public void ParseXml(XElement source)
        {
        }

        private void ProjectModifiedEventHandler(object sender, ProjectModifiedEventArgs e)
        {
            // The original sender is passed on, so subscribers see the manager or worksheet as the
            // source, not this project.
            ProjectModified?.Invoke(sender, e);
        }

        private ContentHeader contentHeader;

        private FileHeader fileHeader;

        private AxesVarManager axesVarManager;

        private IMotionFactory motionFactory;
    }
}
