/*
 * Keeps the recent-projects list in an XML file whose folder comes from RegitryInfo: a
 * RecentlyUsed root holding an optional Latest/Project entry and up to 20 Project entries, each
 * with Name, Path and Time attributes. The readers parse the file on every call and return new
 * RecentlyProjectData objects. UpdateRecentProjects reads both parts, reorders or drops entries,
 * writes the whole file back through SaveRecentProjectsInfo and then raises RecentProjectsChanged.
 * Writes hold a named mutex; reads do not take it.
 */
using PelreLin.DranoVel;
using PelreLin.DIAStudio.DIAStudio.Common.Project;
using PelreLin.DIAStudio.RegInfo;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;

namespace PelreLin.DranoVel.Project
{
    public class RecentlyProjectHelper
    {
        /// <summary>
        /// Cap on saved entries; SaveRecentProjectsInfo compares against the literal 20 rather than
        /// this constant, so both must change together.
        /// </summary>
        public const int MaxRecentlyProjectsCount = 20;

        private const string RecentlyProjectFileName = "RecentlyProject.xml";

        /// <summary>
        /// Name of the mutex held while the list file is written; being named, it is shared with
        /// any other process that opens the same name.
        /// </summary>
        private static readonly string mutextName;

        public static string RecentlyProjectFullName
        {
            get
            {
                // Recomputed on each access, so every read and write goes to whatever folder
                // RegitryInfo reports at that moment.
                return Path.Combine(RegitryInfo.GetDeltaDesignerDirPathWithoutVersion(), "RecentlyProject.xml");
            }
        }

        /// <summary>
        /// Raised after each save in UpdateRecentProjects, with the saved collection as sender and
        /// empty arguments.
        /// </summary>
        public static event EventHandler RecentProjectsChanged;

        static RecentlyProjectHelper()
        {
            RecentlyProjectHelper.mutextName = "RecentlyProjectHelper";
        }

        public RecentlyProjectHelper()
        {
        }

        /// <summary>
        /// Returns null when the file is missing, has no /RecentlyUsed/Latest/Project node, or
        /// can't be parsed. XML and file-not-found errors are only written to the console, while
        /// other exceptions reach the caller. A missing attribute leaves its property null.
        /// </summary>
        public static RecentlyProjectData GetMostRecentProject()
        {
            RecentlyProjectData recentlyProjectDatum = null;
            try
            {
                if (File.Exists(RecentlyProjectHelper.RecentlyProjectFullName))
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    // With no resolver the loader doesn't fetch external DTDs or entities that the
                    // file refers to.
                    xmlDocument.XmlResolver = null;
                    xmlDocument.Load(RecentlyProjectHelper.RecentlyProjectFullName);
                    XmlNode xmlNodes1 = xmlDocument.SelectSingleNode("/RecentlyUsed/Latest/Project");
                    if (xmlNodes1 != null)
                    {
                        RecentlyProjectData recentlyProjectDatum1 = new RecentlyProjectData()
                        {
                            ProjectName = xmlNodes1.Attributes["Name"]?.Value,
                            ProjectPath = xmlNodes1.Attributes["Path"]?.Value,
                            LastChanged = xmlNodes1.Attributes["Time"]?.Value
                        };
                        recentlyProjectDatum = recentlyProjectDatum1;
                    }
                }
            }
            catch (XmlException xmlException1)
            {
                XmlException xmlException = xmlException1;
                Console.WriteLine(xmlException);
            }
            catch (FileNotFoundException fileNotFoundException1)
            {
                FileNotFoundException fileNotFoundException = fileNotFoundException1;
                Console.WriteLine(fileNotFoundException);
            }
            return recentlyProjectDatum;
        }

        /// <summary>
        /// The path /RecentlyUsed/Project matches only direct children of the root, so the Latest
        /// entry is not part of this list. A missing or unreadable file gives an empty collection,
        /// not null. Entries come back in file order, which UpdateRecentProjects keeps newest
        /// first.
        /// </summary>
        public static ObservableCollection<RecentlyProjectData> GetRecentProjects()
        {
            ObservableCollection<RecentlyProjectData> recentlyProjectDatas = new ObservableCollection<RecentlyProjectData>();
            try
            {
                if (File.Exists(RecentlyProjectHelper.RecentlyProjectFullName))
                {
                    XmlDocument xmlDocument = new XmlDocument();
                    xmlDocument.XmlResolver = null;
                    xmlDocument.Load(RecentlyProjectHelper.RecentlyProjectFullName);
                    XmlNodeList xmlNodeLists = xmlDocument.SelectNodes("/RecentlyUsed/Project");
                    if (xmlNodeLists != null)
                    {
                        foreach (XmlNode xmlNode in xmlNodeLists)
                        {
                            RecentlyProjectData recentlyProjectData = new RecentlyProjectData()
                            {
                                ProjectName = xmlNode.Attributes["Name"]?.Value,
                                ProjectPath = xmlNode.Attributes["Path"]?.Value,
                                LastChanged = xmlNode.Attributes["Time"]?.Value
                            };
                            recentlyProjectDatas.Add(recentlyProjectData);
                        }
                    }
                }
            }
            catch (XmlException xmlException1)
            {
                XmlException xmlException = xmlException1;
                Console.WriteLine(xmlException);
            }
            catch (FileNotFoundException fileNotFoundException1)
            {
                FileNotFoundException fileNotFoundException = fileNotFoundException1;
                Console.WriteLine(fileNotFoundException);
            }
            return recentlyProjectDatas;
        }

        /// <summary>
        /// Rewrites the file with the same list but no Latest element, because null is passed as
        /// the latest project.
        /// </summary>
        public static void RemoveMostRecentProjectInfo()
        {
            RecentlyProjectHelper.SaveRecentProjectsInfo(RecentlyProjectHelper.GetRecentProjects(), null);
        }

        /// <summary>
        /// Both arguments must be non-null; an empty string means nothing was opened or deleted. If
        /// the opened project lies in an example-project folder the method returns at once, so
        /// nothing is saved, no deletion is applied and no event is raised.
        /// </summary>
        public static void UpdateRecentProjects(string openedFullPath, string deletedFullPath)
        {
            DateTime lastWriteTime;
            ObservableCollection<RecentlyProjectData> recentProjects = RecentlyProjectHelper.GetRecentProjects();
            RecentlyProjectData mostRecentProject = RecentlyProjectHelper.GetMostRecentProject();
            if (openedFullPath.Length > 0)
            {
                // The parent of the file path is the folder holding the project file, and that
                // folder decides whether it counts as an example.
                if (!ExampleProjectHelper.IsExampleProject((new DirectoryInfo(openedFullPath)).Parent.FullName))
                {
                    string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(openedFullPath);
                    string directoryName = Path.GetDirectoryName(openedFullPath);
                    lastWriteTime = File.GetLastWriteTime(openedFullPath);
                    string str = lastWriteTime.ToString("yyyy/MM/dd HH:mm:ss");
                    // Entries match on file name without extension plus folder, so Demo.diade and
                    // Demo.diadelib in one folder are the same entry.
                    RecentlyProjectData recentlyProjectDatum = recentProjects.FirstOrDefault<RecentlyProjectData>((RecentlyProjectData x) => {
                        if (x.ProjectName != fileNameWithoutExtension)
                        {
                            return false;
                        }
                        return x.ProjectPath == directoryName;
                    });
                    if (recentlyProjectDatum != null)
                    {
                        // Removing the entry and inserting it again at 0 moves it to the top
                        // instead of duplicating it; a new entry also goes to the top.
                        recentProjects.Remove(recentlyProjectDatum);
                    }
                    else
                    {
                        recentlyProjectDatum = new RecentlyProjectData()
                        {
                            ProjectName = fileNameWithoutExtension,
                            ProjectPath = directoryName
                        };
                    }
                    // Time records the file's last write time, not the moment it was opened, in
                    // the yyyy/MM/dd HH:mm:ss form.
                    recentlyProjectDatum.LastChanged = str;
                    recentProjects.Insert(0, recentlyProjectDatum);
                    mostRecentProject = recentlyProjectDatum;
                }
                else
                {
                    return;
                }
            }
            // Only the list entry is removed here; mostRecentProject keeps the value read from the
            // file or the project just opened and is written as Latest.
            if (deletedFullPath.Length > 0)
            {
                string fileNameWithoutExtension1 = Path.GetFileNameWithoutExtension(deletedFullPath);
                string directoryName1 = Path.GetDirectoryName(deletedFullPath);
                RecentlyProjectData recentlyProjectData1 = recentProjects.FirstOrDefault<RecentlyProjectData>((RecentlyProjectData x) => {
                    if (x.ProjectName != fileNameWithoutExtension1)
                    {
                        return false;
                    }
                    return x.ProjectPath == directoryName1;
                });
                if (recentlyProjectData1 != null)
                {
                    recentProjects.Remove(recentlyProjectData1);
                }
            }
            RecentlyProjectHelper.SaveRecentProjectsInfo(recentProjects, mostRecentProject);
            if (RecentlyProjectHelper.RecentProjectsChanged != null)
            {
                RecentlyProjectHelper.RecentProjectsChanged(recentProjects, EventArgs.Empty);
            }
        }

        /// <summary>
        /// When latestProject is null, no Latest element is written.
        /// </summary>
        private static void SaveRecentProjectsInfo(ObservableCollection<RecentlyProjectData> recentProjects, RecentlyProjectData latestProject)
        {
            XmlDocument xmlDocument = new XmlDocument();
            XmlDeclaration xmlDeclaration = xmlDocument.CreateXmlDeclaration("1.0", "utf-8", null);
            xmlDocument.AppendChild(xmlDeclaration);
            XmlElement xmlElement = xmlDocument.CreateElement("RecentlyUsed");
            xmlDocument.AppendChild(xmlElement);
            if (latestProject != null)
            {
                XmlElement xmlElement1 = xmlDocument.CreateElement("Latest");
                XmlElement xmlElement2 = xmlDocument.CreateElement("Project");
                xmlElement2.SetAttribute("Name", latestProject.ProjectName);
                xmlElement2.SetAttribute("Path", latestProject.ProjectPath);
                xmlElement2.SetAttribute("Time", latestProject.LastChanged);
                xmlElement1.AppendChild(xmlElement2);
                xmlElement.AppendChild(xmlElement1);
            }
            int num = 0;
            foreach (RecentlyProjectData recentProject in recentProjects)
            {
                XmlElement xmlElement3 = xmlDocument.CreateElement("Project");
                xmlElement3.SetAttribute("Name", recentProject.ProjectName);
                xmlElement3.SetAttribute("Path", recentProject.ProjectPath);
                xmlElement3.SetAttribute("Time", recentProject.LastChanged);
                xmlElement.AppendChild(xmlElement3);
                num++;
                // Stops after the 20th entry, so with 23 entries the last 3, which are the oldest,
                // are left out of the file.
                if (num != 20)
                {
                    continue;
                }
                break;
            }
            // The file is written while the named mutex is held, so two processes that save at the
            // same time don't write the file together.
            using (Mutex mutex = new Mutex(false, RecentlyProjectHelper.mutextName))
            {
                try
                {
                    if (mutex.WaitOne())
                    {
                        xmlDocument.Save(RecentlyProjectHelper.RecentlyProjectFullName);
                    }
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }
    }
}
