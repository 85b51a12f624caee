/*
 * Holds a group of projects, tracks which one is current, and stores them as XML: a Solution root
 * with FileName and ContentID attributes and one SollaNia child per project, whose folder is kept
 * relative to the solution folder. A solution is filled either from that XML through LoadXml or
 * from a Project_Solution structure through LoadProjectStructure, which also reports splash-screen
 * progress. Every change to Projects goes through Projects_CollectionChanged, which keeps
 * CurrentProject on a member of the collection, or null when it is empty. FileName and DisplayName
 * update each other, and OnSave writes the file under a named mutex.
 */
using PelreLin.DIAStudio.DIAStudio.Common.Device;
using PelreLin.DIAStudio.IO;
using PelreLin.DranoVel.UIFramework;
using Caliburn.Micro;
using PelreLin.DranoVel.DranoVel.Common.Device;
using PelreLin.DranoVel.DranoVel.Common.Services;
using PelreLin.DranoVel.EventArg;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Mvvm;
using log4net;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Project
{
    public class Solution : NotifyPropertyChanged, ISolution, IFileInfo, INotifyPropertyChanged, IDisposable
    {
        public const string FolderXmlName = "Folder";

        public const string NodeName = "Solution";

        /// <summary>
        /// Name of the mutex held while the solution file is written; being named, it is shared
        /// with other processes that open the same name.
        /// </summary>
        private static readonly string mutextName;

        private object _contentId;

        private IProject _currentProject;

        private string _directory;

        private string _displayName;

        /// <summary>
        /// Starts empty rather than null so that DisplayName can take its extension before any file
        /// name is set.
        /// </summary>
        private string _fileName = string.Empty;

        private ObservableCollection<IProject> _projects;

        /// <summary>
        /// Created on first read: a null value, for example after loading XML without a ContentID
        /// attribute, becomes a new Guid on the next read. Values loaded from XML are strings,
        /// while generated ones are Guid objects.
        /// </summary>
        public object ContentID
        {
            get
            {
                if (this._contentId == null)
                {
                    this._contentId = Guid.NewGuid();
                }
                return this._contentId;
            }
            protected set
            {
                this._contentId = value;
            }
        }

        public IProject CurrentProject
        {
            get
            {
                return this._currentProject;
            }
            set
            {
                // The old value is captured before Set so that CurrentProjectChanged can report
                // both, and the event fires only when Set reports a real change.
                IProject project = this._currentProject;
                if (base.Set<IProject>(ref this._currentProject, value, "CurrentProject") && this.CurrentProjectChanged != null)
                {
                    this.CurrentProjectChanged(this, new SelectedItemChangedEventArgs(this, project, value));
                }
            }
        }

        public string DisplayName
        {
            get
            {
                return this._displayName;
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                // Keeps the current extension: with FileName A.x, setting DisplayName to B makes
                // FileName B.x, whose setter sets DisplayName to B again; Set sees no change
                // there, so the two setters stop calling each other.
                if (base.Set<string>(ref this._displayName, value, "DisplayName"))
                {
                    this.FileName = value + System.IO.Path.GetExtension(this._fileName);
                }
            }
        }

        public string Directory
        {
            get
            {
                return this._directory;
            }
            set
            {
                if (base.Set<string>(ref this._directory, value, "Directory") && this.DirectoryChanged != null)
                {
                    this.DirectoryChanged();
                }
            }
        }

        public string Extension
        {
            get
            {
                return System.IO.Path.GetExtension(this.FileName);
            }
        }

        public string FileName
        {
            get
            {
                return this._fileName;
            }
            set
            {
                if (value == null)
                {
                    value = string.Empty;
                }
                // Null becomes empty. The display name follows the file name without its
                // extension, and Extension is announced because it is computed from FileName.
                if (base.Set<string>(ref this._fileName, value, "FileName"))
                {
                    this.DisplayName = System.IO.Path.GetFileNameWithoutExtension(value);
                    base.RaisePropertyChanged("Extension");
                }
            }
        }

        public bool IsModified
        {
            get
            {
                // False for a solution with no projects; true as soon as any one project reports
                // changes.
                return this.Projects.Any<IProject>((IProject pro) => pro.IsModified);
            }
        }

        public ObservableCollection<IProject> Projects
        {
            get
            {
                return this._projects;
            }
        }

        protected ISplashScreenService SplashScreenService
        {
            get;
        }

        public event SelectedItemChangedEventHandler CurrentProjectChanged;

        public event Action CurrentProjectDeviceOnlineChanged;

        public event Action DirectoryChanged;

        static Solution()
        {
            Solution.mutextName = "Solution";
        }

        /// <summary>
        /// Chains to the path constructor with null, so Init creates an empty, hooked project
        /// collection and loads nothing.
        /// </summary>
        public Solution() : this(null, Guid.NewGuid())
        {
        }

        public Solution(ISplashScreenService splashScreenService) : this()
        {
            this.SplashScreenService = splashScreenService;
        }

        public Solution(string fullPath) : this(fullPath, Guid.NewGuid())
        {
        }

        public Solution(string fullPath, object contentID)
        {
            this.ContentID = contentID;
            this.Init(fullPath);
        }

        public Solution(XElement xmlSolution)
        {
            this.ContentID = Guid.NewGuid();
            this.Init(xmlSolution);
        }

        /// <summary>
        /// Writes FileName and ContentID onto the given element, then adds one child element per
        /// project.
        /// </summary>
        public void AppendXml(XElement source)
        {
            XElement xElements = source;
            XElement xElements1 = xElements;
            XName xName = "FileName";
            object fileName = this.FileName;
            XName xName1 = "ContentID";
            object contentID = this.ContentID;
            XObject[] xObjectArray = new XObject[] { new XAttribute(xName, fileName), new XAttribute(xName1, contentID) };
            xElements1.Add(xObjectArray);
            this.AppendProjectXml(xElements);
        }

        private void AppendProjectXml(XElement source)
        {
            string absolutePath;
            string relativePath;
            XElement xElements;
            foreach (IProject project in this.Projects)
            {
                // A project without its own folder is stored relative to the solution folder
                // itself.
                if (string.IsNullOrEmpty(project != null ? project.Directory : null))
                {
                    absolutePath = this.Directory;
                }
                else
                {
                    absolutePath = project.Directory;
                }
                // A relative Folder lets the solution and its projects move together; LoadXml
                // turns it back into an absolute path against Directory.
                relativePath = IO.Path.GetRelativePath(this.Directory, absolutePath);
                XElement xElements1 = new XElement("SollaNia");
                xElements = xElements1;
                xElements1.Add(new XAttribute("Folder", relativePath));
                source.Add(xElements);
                project.AppendXml(xElements);
            }
        }

        /// <summary>
        /// FileName is set first, which also updates DisplayName; Directory then raises
        /// DirectoryChanged if it changed.
        /// </summary>
        public void ChangePath(string fullPath)
        {
            this.FileName = System.IO.Path.GetFileName(fullPath);
            this.Directory = System.IO.Path.GetDirectoryName(fullPath);
        }

        /// <summary>
        /// If the file exists, the constructor has already loaded it; otherwise ChangePath gives
        /// the new solution its name and folder. The folder is created when missing and the
        /// solution is saved at once, so an existing file is rewritten from its loaded state and a
        /// new one is created on disk.
        /// </summary>
        public static ISolution Create(string fullPath)
        {
            Solution solution = new Solution(fullPath, Guid.NewGuid());
            if (!System.IO.File.Exists(fullPath))
            {
                solution.ChangePath(fullPath);
            }
            if (!System.IO.Directory.Exists(solution.Directory))
            {
                System.IO.Directory.CreateDirectory(solution.Directory);
            }
            solution.Save();
            return solution;
        }

        private void ChangeFileName(string oldFileName, string newFileName)
        {
            // File.Move throws when the target exists, so any existing target is deleted first;
            // nothing is moved when the old file is missing.
            if (System.IO.File.Exists(newFileName))
            {
                System.IO.File.Delete(newFileName);
            }
            if (System.IO.File.Exists(oldFileName))
            {
                System.IO.File.Move(oldFileName, newFileName);
            }
        }

        /// <summary>
        /// Makes the first project current when none is; it runs for each added project.
        /// </summary>
        private void CheckCurrentProject()
        {
            if (this._currentProject == null && this._projects.Count > 0)
            {
                IProject project = this._projects.FirstOrDefault<IProject>();
                this.CurrentProject = project;
            }
        }

        public void CurrentProject_DeviceOnlineChanged()
        {
            if (this.CurrentProjectDeviceOnlineChanged != null)
            {
                this.CurrentProjectDeviceOnlineChanged();
            }
        }

        public void Dispose()
        {
            this.OnDispose();
        }

        public Project_Solution GetLatestSolution()
        {
            Project_Solution projectSolution = new Project_Solution()
            {
                ContentID = this.ContentID?.ToString()
            };
            foreach (IProject project in this.Projects)
            {
                Project_Project latestProject = project.GetLatestProject();
                // A project without its own folder gets the solution folder's path relative to
                // itself, as AppendProjectXml does.
                latestProject.RelativeDir = 
                    System.String.IsNullOrWhiteSpace(project.Directory)
                    ? PelreLin.DranoVel.IO.Path.GetRelativePath(Directory, Directory)
                    : PelreLin.DranoVel.IO.Path.GetRelativePath(Directory, project.Directory);
                projectSolution.ProjectList.Add(latestProject);
            }
            return projectSolution;
        }

        protected virtual void Init(string fullPath)
        {
            // The collection is created and hooked before loading, so the projects LoadXml adds
            // already pass through Projects_CollectionChanged and the first one becomes current.
            this._projects = new ObservableCollection<IProject>();
            this._projects.CollectionChanged += new NotifyCollectionChangedEventHandler(this.Projects_CollectionChanged);
            // ChangePath runs before LoadXml because project folders are resolved against
            // Directory; a missing or empty path leaves the solution empty.
            if (!string.IsNullOrEmpty(fullPath) && System.IO.File.Exists(fullPath))
            {
                this.ChangePath(fullPath);
                this.LoadXml(fullPath);
            }
        }

        protected virtual void Init(XElement xmlSolution)
        {
            this._projects = new ObservableCollection<IProject>();
            this._projects.CollectionChanged += new NotifyCollectionChangedEventHandler(this.Projects_CollectionChanged);
            // An element with any other local name leaves the solution empty, and Directory is not
            // set on this path.
            if (String.Compare(xmlSolution.Name.LocalName, Solution.NodeName) == 0)
            {
                this.LoadXml(xmlSolution);
            }
        }

        public bool LoadProjectStructure(Project_Solution solution)
        {
            if (solution == null)
            {
                return false;
            }
            // Returns false for a null structure and at the first project that fails to load;
            // projects added before that stay in the collection. A missing or empty project list
            // counts as success with no projects.
            ContentID = solution.ContentID;
            if (solution.ProjectList != null && solution.ProjectList.Count > 0)
            {
                // Progress runs from 25 to 85 over the devices of all projects: with 4 devices in
                // total, the device callbacks compute 40, 55, 70 and 85 in turn, and each callback
                // first shows the value computed by the one before it.
                int totalDevicesCount = solution.ProjectList.Sum((Project_Project x) => x.DeviceList.Count);
                int deviceCount = 1;
                int projectCount = 1;
                int progress = 25;
                foreach (Project_Project projectData in solution.ProjectList)
                {
                    if (SplashScreenService != null)
                    {
                        SplashScreenService.Progress = progress;
                        SplashScreenService.Text = string.Format("Loading Standard Project ({0} of {1})...", projectCount, solution.ProjectList.Count);
                    }
                    Project project = new Project(SplashScreenService);
                    string relativeDir = projectData.RelativeDir;
                    // Project folders are stored relative to the solution, so Directory must be
                    // set before this method is called.
                    string absolutePath = IO.Path.GetAbsolutePath(Directory, relativeDir);
                    project.Directory = absolutePath;
                    int inProjectTotalDeviceCount = projectData.DeviceList.Count;
                    int inProjectDeviceCount = 1;
                    if (project.LoadProjectStructure(projectData, delegate
                    {
                        if (SplashScreenService != null)
                        {
                            ISplashScreenService splashScreenService = SplashScreenService;
                            string format = "Loading Standard Project ({0} of {1}) and Device ({2} of {3})...";
                            object obj = projectCount;
                            // The in-project counter goes up as it is formatted, so the text reads
                            // 1 of N, then 2 of N, and so on.
                            splashScreenService.Text = string.Format(format, obj, solution.ProjectList.Count, inProjectDeviceCount++, inProjectTotalDeviceCount);
                            SplashScreenService.Progress = progress;
                            progress = (int)Math.Round(25.0 + 60.0 * (double)deviceCount++ / (double)totalDevicesCount, MidpointRounding.AwayFromZero);
                            SplashScreenService.StepUp(progress, 250);
                        }
                    }))
                    {
                        // A project is added only after its structure has loaded.
                        // SetIsModified(false) runs after Add, so the project starts out
                        // unmodified.
                        project.DeviceOperationManager = new DeviceOperationManager(project);
                        Projects.Add(project);
                        project.SetIsModified(false);
                        projectCount++;
                        continue;
                    }
                    return false;
                }
            }
            return true;
        }

        public void LoadXml(string fullPath)
        {
            XElement element;
            XDocument xDocument = XDocument.Load(fullPath);
            if (xDocument == null)
            {
                element = null;
            }
            else
            {
                // Takes the first Solution element anywhere in the document, not only at the root.
                System.Collections.Generic.IEnumerable<XElement> xElements = xDocument.Descendants(Solution.NodeName);
                element = (xElements == null ? null : xElements.FirstOrDefault<XElement>());
            }
            XElement xElement = element;
            this.LoadXml(xElement);
        }

        public virtual void LoadXml(XElement xmlSolution)
        {
            XAttribute xAttributes = xmlSolution.Attribute("FileName");
            // The stored FileName replaces the one that ChangePath took from the path on disk, so
            // a later Save writes the stored name into the same folder.
            this.FileName = ((xAttributes != null) ? xAttributes.Value : null);
            XAttribute item = xmlSolution.Attribute("ContentID");
            this.ContentID = ((item != null) ? item.Value : null);
            // Descendants also picks up nested SollaNia elements.
            System.Collections.Generic.IEnumerable<XElement> xElements = xmlSolution?.Descendants("SollaNia");
            if (xElements != null)
            {
                foreach (XElement xElement in xElements)
                {
                    Project project = new Project();
                    string str = string.IsNullOrEmpty(xElement.Attribute("Folder")?.Value) ? "" : xElement.Attribute("Folder")?.Value;
                    // A missing or empty Folder attribute resolves against the solution folder
                    // with an empty relative path.
                    string absolutePath = IO.Path.GetAbsolutePath(this.Directory, str);
                    project.Directory = absolutePath;
                    project.LoadXml(xElement);
                    project.DeviceOperationManager = new DeviceOperationManager(project);
                    this.Projects.Add(project);
                    project.SetIsModified(false);
                    // Device-online changes of each loaded project are sent on to this solution's
                    // CurrentProjectDeviceOnlineChanged event.
                    project.CurrentProject_DeviceOnlineChanged = new Action(this.OnCurrentProjectDeviceOnlineChanged);
                }
            }
        }

        /// <summary>
        /// Unhooks the collection handler; removing a newly built delegate works because delegates
        /// for the same method and target compare equal.
        /// </summary>
        protected virtual void OnDispose()
        {
            this._projects.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.Projects_CollectionChanged);
        }

        private void OnItemAdded(IProject project)
        {
            this.CheckCurrentProject();
        }

        private void OnItemRemoved(IProject project)
        {
            // When the current project is removed, the first remaining one takes its place, or
            // null if none remain.
            if (this._currentProject == project)
            {
                this.CurrentProject = this._projects.FirstOrDefault<IProject>();
            }
        }

        /// <summary>
        /// Callback given to each project loaded from XML; it passes device-online changes through
        /// CurrentProject_DeviceOnlineChanged to the solution's event.
        /// </summary>
        public void OnCurrentProjectDeviceOnlineChanged()
        {
            this.CurrentProject_DeviceOnlineChanged();
        }

        protected virtual void OnSave()
        {
            // Builds the whole document in memory, then writes it to Directory plus FileName; both
            // must be set first, as ChangePath or LoadXml do.
            XDocument xDocument = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new object[] { new XComment("Solution save only") });
            XElement nodeName = new XElement(Solution.NodeName);
            xDocument.Add(nodeName);
            this.AppendXml(nodeName);
            string fullPath = System.IO.Path.Combine(this.Directory, this.FileName);
            using (Mutex mutex = new Mutex(false, Solution.mutextName))
            {
                try
                {
                    if (mutex.WaitOne())
                    {
                        xDocument.Save(fullPath);
                    }
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
        }

        /// <summary>
        /// Always returns true; a failure in OnSave comes out as an exception instead.
        /// </summary>
        public bool Save()
        {
            this.OnSave();
            return true;
        }

        public void Save(string fullPath)
        {
            // After the save, CurrentProjectChanged is raised with the project captured before the
            // save, so listeners are told about the current project again even though only the
            // path changed.
            IProject project = this._currentProject;
            this.ChangePath(fullPath);
            this.OnSave();
            if (this.CurrentProjectChanged != null)
            {
                this.CurrentProjectChanged(this, new SelectedItemChangedEventArgs(this, project, this._currentProject));
            }
        }

        private void Projects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                {
                    // Apply runs the handler for each new project, so the first project added to
                    // an empty solution becomes current.
                    e.NewItems.OfType<IProject>().Apply<IProject>(new Action<IProject>(this.OnItemAdded));
                    break;
                }
                case NotifyCollectionChangedAction.Remove:
                {
                    e.OldItems.OfType<IProject>().Apply<IProject>(new Action<IProject>(this.OnItemRemoved));
                    break;
                }
                case NotifyCollectionChangedAction.Replace:
                {
                    e.OldItems.OfType<IProject>().Apply<IProject>(new Action<IProject>(this.OnItemRemoved));
                    e.NewItems.OfType<IProject>().Apply<IProject>(new Action<IProject>(this.OnItemAdded));
                    break;
                }
                // Reset is what ObservableCollection raises on Clear. A current project no longer
                // in the collection is replaced by the first item, which is null after a clear;
                // every remaining item then goes through the remove and add handlers. Move actions
                // are not handled, and the current project is still in the collection after a
                // move.
                case NotifyCollectionChangedAction.Reset:
                {
                    if (this._currentProject != null && !this._projects.Contains(this._currentProject))
                    {
                        this.CurrentProject = this._projects.FirstOrDefault<IProject>();
                    }
                    this._projects.Apply<IProject>(new Action<IProject>(this.OnItemRemoved));
                    this._projects.Apply<IProject>(new Action<IProject>(this.OnItemAdded));
                    break;
                }
            }
        }
    }
}
