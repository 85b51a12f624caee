/*
 * Takes the SollaNia elements picked by the constructor and turns each into a Project_Project,
 * copying its attributes and description. It then loads each project's network topology and
 * devices through LoadXml_ProjectNetworkTopology and LoadXml_Device. The constructor needs the
 * parsed document, and LoadXmlProject needs the solution directory, which both loaders use to find
 * their files.
 */
using PelreLin.DranoVel.IO;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.ProjectFile.Latest
{
    /// <summary>
    /// Builds the solution's ProjectList from SollaNia elements, loading each project's network
    /// topology and devices.
    /// </summary>
    public class LoadXml_Project
    {
        /// <summary>
        /// These names serve two roles. They are the attribute or element names to read, and, when
        /// no SollaNia exists, the literal values given to the placeholder project.
        /// </summary>
        public static readonly string PROJECT_NODENAME = "SollaNia";
        public static readonly string PROJECT_AUTHOR = "Author";
        public static readonly string PROJECT_COMPANY = "Company";
        public static readonly string PROJECT_DESCRIPTION = "Comment";
        public static readonly string PROJECT_RELATIVE_DIR = "Folder";
        private readonly List<XElement> _projectElementCollection;
        private readonly Project_Solution _projectSolution;
        private readonly XElement _xmlSolution;

        public LoadXml_Project(Project_Solution projectSolution, XElement xmlSolution, XDocument doc)
        {
            _projectSolution = projectSolution;
            _xmlSolution = xmlSolution;
            _projectElementCollection = new List<XElement>();
            //1. Support Old Format Of Solution File
            if (_xmlSolution == null)
            {
                // Old-format files have no Solution element, so the first SollaNia anywhere in
                // the document is used; if there is none, nothing is added.
                _projectElementCollection.AddRange(doc.Descendants(PROJECT_NODENAME).Take(1));
            }
            else
            {
                // With a Solution element, every SollaNia at any depth below it is loaded, in
                // document order.
                _projectElementCollection = _xmlSolution.Descendants(PROJECT_NODENAME).ToList();
            }
        }
 

        public bool LoadXmlProject(string solutionDirectory)
        {
            if (_projectElementCollection == null)
            {   
                LogService.Error("[ProjectManagement] _projectElementCollection is null");
                return false;
            }

            // An empty collection still succeeds. One placeholder project is added, with a fresh
            // GUID as ContentID and an empty RelativeDir, and no topology or device file is read.
            if (!_projectElementCollection.Any())
            {
                Project_Project projectProject = new Project_Project()
                {
                    ContentID = Guid.NewGuid().ToString(),
                    ProjectAuthor = PROJECT_AUTHOR,
                    ProjectCompany = PROJECT_COMPANY,
                    ProjectDescription = PROJECT_DESCRIPTION,
                    RelativeDir = string.Empty
                };
                _projectSolution.ProjectList.Add(projectProject);
                return true;
            }

            try
            {
                foreach (XElement element in _projectElementCollection)
                {
                    Project_Project projectProject = new Project_Project();
                    projectProject.FileName = element.Attribute("FileName")?.Value;
                    projectProject.ContentID = element.Attribute("ContentID")?.Value;
                    projectProject.ProjectAuthor = element.Attribute(PROJECT_AUTHOR)?.Value;
                    projectProject.ProjectCompany = element.Attribute(PROJECT_COMPANY)?.Value;
                    // The description comes from a child element's text, while author and company
                    // are attributes. Without that element, ProjectDescription keeps its initial
                    // value.
                    if (element.Element(PROJECT_DESCRIPTION) != null)
                    {
                        projectProject.ProjectDescription = element.Element(PROJECT_DESCRIPTION).Value;
                    }
                    // A missing or empty Folder attribute is stored as a single space, not as an
                    // empty string.
                    projectProject.RelativeDir = string.IsNullOrEmpty(element.Attribute(PROJECT_RELATIVE_DIR)?.Value)
                        ? " "
                        : element.Attribute(PROJECT_RELATIVE_DIR)?.Value;

                    projectProject.NetworkTopology = new Project_NetworkTopology();
                    // The topology path is built from solutionDirectory, which is the same for
                    // every project in this loop.
                    var loadProjectNetworkTopology = new LoadXml_ProjectNetworkTopology(projectProject.NetworkTopology, solutionDirectory);
                    if (!loadProjectNetworkTopology.LoadXmlNetworkTopology())
                    {
                        return false;
                    }

                    var loadDevice = new LoadXml_Device(projectProject, element, solutionDirectory);
                    if (!loadDevice.LoadXmlDevice())
                    {
                        return false;
                    }

                    // A project is added only after both loaders succeed. On a false return,
                    // projects added earlier stay in ProjectList.
                    _projectSolution.ProjectList.Add(projectProject);
                }
                return true;
            }
            catch (Exception ex)
            {
                LogService.Error("[ProjectManagement] LoadXmlProject failed", ex);
                return false;
            }
        }


    }
}
