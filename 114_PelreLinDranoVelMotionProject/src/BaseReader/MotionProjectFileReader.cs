using PelreLin.DranoVel.Motion.AxesTag.Parser;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.BaseReader;
using PelreLin.DranoVel.Programming.Project.Header;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Motion.Project;
using PelreLin.DranoVel.Tag.Parser;
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Windows;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;
using static PelreLin.DranoVel.Programming.Utility.Xml.PLCopenXMLTag;
using PelreLin.DranoVel.Motion;

namespace PelreLin.DranoVel.Motion.Project.BaseReader
{
    /// <summary>
    /// This class use to read PLCpen XML file of MotionProject document into memory data.
    /// </summary>
    [Export(typeof(MotionProjectFileReader))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MotionProjectFileReader
    {
        #region Variables
        private DataTypeReader dataTypeReader;
        private AxesVarWorkSheetReader axesVarWorkSheetReader;
        private ContentHeaderReader contentHeaderReader;
        private FileHeaderReader fileHeaderReader;
        private AxisParameterReader axisParameterReader;

        private IMotionFactory motionFactory;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="motionFactory">IMotionFactory object which use to create instances of different motion(ex.Group, Axis, Value) object.</param>
        /// <param name="dataTypeReader">DataTypeReader object which use to read derived data type in project file.</param>
        /// <param name="axesVarWorkSheetReader">AxesVarWorkSheetReader object which use to read axes var work sheet in project file.</param>
        /// <param name="contentHeaderReader">ContentHeaderReader object which use to read content header in project file.</param>
        /// <param name="fileHeaderReader">FileHeaderReader object which use to read file header in project file.</param>
        /// <param name="axisParameterReader">AxisParameterReader object which use to read axis parameters in project file.</param>
        [ImportingConstructor]
        public MotionProjectFileReader(
            IMotionFactory motionFactory,
            DataTypeReader dataTypeReader,
            AxesVarWorkSheetReader axesVarWorkSheetReader,
            ContentHeaderReader contentHeaderReader,
            FileHeaderReader fileHeaderReader,
            AxisParameterReader axisParameterReader)
        {
            this.motionFactory = motionFactory;
            this.dataTypeReader = dataTypeReader;
            this.axesVarWorkSheetReader = axesVarWorkSheetReader;
            this.contentHeaderReader = contentHeaderReader;
            this.axisParameterReader = axisParameterReader;
            this.fileHeaderReader = fileHeaderReader;
        }
        #endregion

        #region AxesVarWorkSheetReader Method

        /// <summary>
        /// AxesVarWorkSheetReader object
        /// </summary>
        public AxesVarWorkSheetReader AxesVarWorkSheetReader
        {
            get { return axesVarWorkSheetReader; }
        }

        /// <summary>
        /// DataTypeReader object
        /// </summary>
        public DataTypeReader DataTypeReader
        {
            get { return dataTypeReader; }
        }

        /// <summary>
        /// AxisParameterReader object
        /// </summary>
        public AxisParameterReader AxisParameterReader
        {
            get { return axisParameterReader; }
        }

        /// <summary>
        /// Do the axes var manager element to paste operation.
        /// </summary>
        /// <param name="project">MotionProject object which contains motions data.</param>
        /// <param name="varTableNode">XElement object which contains axes var worksheets data.</param>
        public void AxesVarWorkSheetPasteOperation(MotionProject project, XElement varTableNode)
        {
            // Only an AxesVars element is imported; any other node is ignored, so nothing is
            // renamed or read for it.
            if (varTableNode.Name == AxesVars)
            {
                string newName = varTableNode.Attribute(Name).Value;
                // The worksheet name is checked against every object name in the project, while
                // the axis names below are checked only against the AxesVarManager, so the two use
                // different scopes for duplicates.
                if (project.CheckIsObjectNameDuplicated(newName))
                {
                    newName = project.GetVaildNameWithoutDuplicate(newName);
                }
                // The attribute is written back even when unchanged, because ReadAxesVarWorkSheet
                // reads names from the element, not from these local variables.
                varTableNode.SetAttributeValue(Name, newName);

                // A direct child without a Name attribute (such as documentation) is left as it is
                // and not renamed.
                foreach (XElement node in varTableNode.Elements())
                {
                    if (node.Attribute(Name) == null)
                    {
                        continue;
                    }
                    // Names are checked against the manager as it is before this paste, so two
                    // children with the same name in one pasted worksheet are not checked against
                    // each other here.
                    string name = node.Attribute(Name).Value;
                    if (project.AxesVarManager.CheckNameDuplicated(name))
                    {
                        name = project.AxesVarManager.GetVaildAxesVarNameWithoutDuplicate(name);
                    }
                    node.SetAttributeValue(Name, name);
                }

                // Renaming must finish before this call, since the reader adds the worksheet and
                // its axes under the names that are in the element now.
                this.AxesVarWorkSheetReader.ReadAxesVarWorkSheet(project.AxesVarManager, varTableNode);
            }
        }

        #endregion

        #region MotionProject Load File Into Project

        /// <summary>
        /// Use to load Xml file into project.
        /// </summary>
        /// <param name="project">MotionProject object.</param>
        /// <param name="filePath">The stored project file path.</param>
        public XDocument LoadFileIntoProject(MotionProject project, string filePath)
        {
            // A null second argument is passed through as is; the file may be encrypted, and the
            // decrypted document is returned so the caller can keep using it.
            XDocument doc = CryptionService.DecryptXml(filePath, null);
            LoadXDocumentIntoProject(project, doc);
            return doc;
        }

        /// <summary>
        /// Use to load Xml file into project.
        /// </summary>
        /// <param name="project">MotionProject object.</param>
        /// <param name="doc">X document object of project. (Ex: Loading from stored file or imported module library data, or from memory)</param>
        public void LoadFileIntoProject(MotionProject project, XDocument doc)
        {
            LoadXDocumentIntoProject(project, doc);
        }

        /// <summary>
        /// Use to load Xml data into project.
        /// </summary>
        /// <param name="project">MotionProject object.</param>
        /// <param name="data">XElement object which contains the project data.</param>
        /// <returns>The X document built from the data, or null if it could not be built.</returns>
        public XDocument LoadFileIntoProject(MotionProject project, XElement data)
        {
            XDocument doc = null;
            try
            {
                // If the XDocument cannot be built, the user is warned and doc stays null;
                // LoadXDocumentIntoProject then only logs "null xml", and null is returned.
                doc = new XDocument(new XDeclaration("1.0", "utf-8", null), data);
            }
            catch (Exception ex)
            {
                // The OKCancel result is not read, so either button just continues.
                MessageBox.Show(ex.Message, "Error message", MessageBoxButton.OKCancel, MessageBoxImage.Warning);
            }
            LoadXDocumentIntoProject(project, doc);
            return doc;
        }

        /// <summary>
        /// Use to load Xml file into project.
        /// </summary>
        /// <param name="project">MotionProject object.</param>
        /// <param name="doc">X document object of project. (Ex: Loading from stored file or imported module library data, or from memory)</param>
        public void LoadXDocumentIntoProject(MotionProject project, XDocument doc)
        {
            // A null document is only logged, so callers get no exception and the project is left
            // unchanged.
            if (doc == null)
            {
                Console.WriteLine("null xml");
                return;
            }
            // Headers are read before the axis worksheets. Only ReadErrorException is caught, so
            // any other exception reaches the caller.
            try
            {
                ReadFileHeader(project, doc);
                ReadContentHeader(project, doc);
                ReadAxesVarManager(project, doc);
            }
            catch (ReadErrorException ex)
            {
                // If a step throws, the later steps are skipped and whatever was already read
                // stays in the project.
                Console.WriteLine(ex.Message);
            }
        }
        #endregion

        #region MotionProject Read Function

        /// <summary>
        /// Read the file header data.
        /// </summary>
        /// <param name="project">MotionProject object.</param>
        /// <param name="doc">XML document.</param>
        private void ReadFileHeader(MotionProject project, XDocument doc)
        {
            // A missing file header is skipped silently rather than treated as an error.
            if (doc.Root.Element(PLCopenXMLTag.FileHeader) != null)
            {
                // The cast to IProjectHeader throws InvalidCastException when the project does not
                // implement that interface, and the catch above does not handle it.
                fileHeaderReader.Read(doc.Root.Element(PLCopenXMLTag.FileHeader), project);
            }
        }

        /// <summary>
        /// Read the content header data.
        /// </summary>
        /// <param name="project">MotionProject object.</param>
        /// <param name="doc">XML document.</param>
        private void ReadContentHeader(MotionProject project, XDocument doc)
        {
            if (doc.Root.Element(PLCopenXMLTag.ContentHeader) != null)
            {
                contentHeaderReader.Read(doc.Root.Element(PLCopenXMLTag.ContentHeader), project);
            }
        }

        /// <summary>
        /// Read the axis var data.
        /// </summary>
        /// <param name="project">MotionProject object.</param>
        /// <param name="doc">XML document.</param>
        private void ReadAxesVarManager(MotionProject project, XDocument doc)
        {
            // Unlike the headers, the Instances element has no null check; a document without it
            // throws NullReferenceException. Descendants finds AxesVars elements at any depth
            // under Instances, in document order.
            foreach (XElement node in doc.Root.Element(Instances).Descendants(AxesVars))
            {
                this.AxesVarWorkSheetReader.ReadAxesVarWorkSheet(project.AxesVarManager, node);
            }
        }
        #endregion
    }
}
