/*
 * Opens a solution file, sets the solution's ContentID, and passes the parsed document and its
 * directory to LoadXml_Project to build the project list. Any exception is logged and reported as
 * false.
 */
using PelreLin.DranoVel.IO;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.ProjectFile.Latest
{
    public class LoadXml_Solution
    {
        private static readonly string SOLUTION_NODENAME = "Solution";
        private readonly string _fullPath;
        private readonly Project_Solution _projectSolution;

        public LoadXml_Solution(Project_Solution projectSolution, string fullPath)
        {
            _fullPath = fullPath;
            _projectSolution = projectSolution;
        }

        public bool LoadXmlSolution()
        {
            try
            {
                XDocument doc = XDocument.Load(_fullPath);
                if (doc == null)
                {
                    LogService.Error("[ProjectManagement] LoadXmlSolution load file is null");
                    return false;
                }
                // Only the first Solution element is used. A file without one is handled as the
                // old format, and LoadXml_Project then falls back to the whole document.
                XElement xmlSolution = doc.Descendants(SOLUTION_NODENAME)?.FirstOrDefault();
                if (xmlSolution != null)
                {
                    // If the Solution element has no ContentID attribute, ContentID becomes null
                    // rather than a new GUID.
                    _projectSolution.ContentID = xmlSolution.Attribute("ContentID")?.Value;
                }
                else
                {
                    _projectSolution.ContentID = Guid.NewGuid().ToString();
                }
                // For a path such as D/name.ext this gives D, the directory every project's files
                // are read from.
                string soluionDirectory = Path.GetDirectoryName(_fullPath);
                LoadXml_Project doc1 = new LoadXml_Project(_projectSolution, xmlSolution, doc);
                if (!doc1.LoadXmlProject(soluionDirectory))
                {
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LogService.Error("[ProjectManagement] LoadXmlSolution failed", ex);
                return false;
            }
        }
    }
}
