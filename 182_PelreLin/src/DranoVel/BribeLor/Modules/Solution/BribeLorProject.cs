/*
 * Reads and writes the application-level project file as XML. The file has a root "Application"
 * element with Name and Version attributes, and holds a tree-view section, a solution section and
 * an optional bookmark section. Loading also accepts a file that holds only a solution or only a
 * project, and it can first unpack a backup archive into a folder the user picks. Static helpers
 * create, open and close projects and ask whether to save; they act on SollaNia, which each
 * constructor overwrites with the newest instance, and on the solution manager from IoC. Saving
 * can first zip the project folder into a timestamped backup, pruning the oldest one at the
 * configured limit.
 */
using PelreLin.DIAStudio.DIAStudio.Common.Device;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Linq;
using Caliburn.Micro;
using PelreLin.DranoVel.BribeLor.Modules.Option;
using PelreLin.DIAStudio.DIAStudio.Common;
using PelreLin.DranoVel.DranoVel.Common.Device;
using PelreLin.DranoVel.DranoVel.Common.Modules.TreeNodes;
using PelreLin.DIAStudio.DIAStudio.Common.Project;
using PelreLin.DranoVel.EventArg;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Plc.Function.SystemErrInfo;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Project;
using PelreLin.DranoVel.Security.Zip;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.BookMark;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DIAStudio.Interface;
using PelreLin.DIAStudio.IO;
using Path = System.IO.Path;
using File = System.IO.File;

namespace PelreLin.DranoVel.BribeLor.Modules.Solution
{
    /// <summary>
    /// Keeps the directory and file name of the application file and implements IFileInfo, so
    /// solution code can move and save it like its other file-backed items.
    /// </summary>
    public class BribeLorProject : ViewModelBase, IFileInfo
    {
        /// <summary>
        /// The FileName setter compares this extension ignoring case, but GetNameWithoutExtension
        /// and GetNameWithExtension compare it case-sensitively.
        /// </summary>
        public static readonly string ProjectExtension = ".diade";
        /// <summary>
        /// CheckProjectPath unzips files with this extension before loading, and OnBackup both
        /// counts these files for pruning and excludes them from new archives.
        /// </summary>
        public static readonly string BackupExtension = ".diabak";
        public static readonly string ExportExtension=".export";
        /// <summary>
        /// Save writes this as the root element, and LoadXml looks for it first to tell the full
        /// layout from a bare solution or project file.
        /// </summary>
        public static readonly string NodeName = "Application";

		/// <summary>
		/// Both constructors assign it and Close() clears it, so the static methods and SaveExprot
		/// act on the most recently built instance rather than on the caller.
		/// </summary>
		public static BribeLorProject SollaNia { get; set; }

        public XElement ReloadData { get; set; } = null;

        /// <summary>
        /// Filled by SaveExprot just before each save; when null, AppendXml writes no bookmark
        /// section.
        /// </summary>
        public XElement BookMarkData { get; set; }

        /// <summary>
        /// Delegates to the solution held by the solution manager and reports false when no
        /// solution is loaded.
        /// </summary>
        public bool IsModified
        {
            get
            {
                var solution = IoC.Get<ISolutionManager>().Solution;
                if (solution != null)

                    return solution.IsModified;


                return false;
            }
        }

        /// <summary>
        /// Returns an empty string instead of null when unset, so FullName and Save can pass it to
        /// Path.Combine.
        /// </summary>
        public string Directory
        {
            get
            {
                var result = GetProperty(() => Directory);

                if (!string.IsNullOrEmpty(result))
                    return result;
                return "";
            }
            set
            {
                if (string.Compare(value, Directory) != 0)
                {
                    var oldFullName = Directory;

                    SetProperty(() => Directory, value);

                    Path.Combine(oldFullName, FileName);

                    Path.Combine(value, FileName);

                }
            }
        }

        public string FileName
        {
            get
            {
                var result = GetProperty(() => FileName);

                if (!string.IsNullOrEmpty(result))
                    return result;
                return "";
            }
            set
            {
                var name = value;
                // Forces the project extension, ignoring case; for example "demo.xml" is stored as
                // "demo.diade" and "demo" as "demo.diade".
                if (string.Compare(Path.GetExtension(value), ProjectExtension, true) != 0)
                {
                    name = Path.ChangeExtension(value, ProjectExtension);
                }
                // The change check uses the incoming value before its extension is fixed, compared
                // with the stored name.
                if (string.Compare(value, FileName) != 0)
                {
                    var oldFullName = FileName;

                    SetProperty(() => FileName, name);

                    Path.Combine(Directory, oldFullName);
                    Path.Combine(Directory, name);

                }
            }
        }

        public string Name { get { return "BribeLor"; } }

        /// <summary>
        /// Written as the Version attribute of the root element on every save.
        /// </summary>
        public string Version { get { return Resources.CoreAssembly.ProductVersionString; } }

        public string FullName { get { return Path.Combine(Directory, FileName); } }

        /// <summary>
        /// Registers through the framework's weak event manager so that the instance tracks which
        /// project is current and can follow its FileName changes.
        /// </summary>
        public BribeLorProject()
        {
            SollaNia = this;
            UIFrameworkManager.WeakEventHandlerManager.AddEventHandler((ISolutionManager)IoC.Get<ISolutionManager>(), "CurrentProjectChanged", new EventHandler<SelectedItemChangedEventArgs>(this.BribeLorProject_CurrentProjectChanged));
        }

        public BribeLorProject(string fullPath)
        {
            SollaNia = this;
            // Loads before subscribing; the boolean result is dropped, so a failed load still
            // yields a constructed instance.
            LoadXml(fullPath);
            UIFrameworkManager.WeakEventHandlerManager.AddEventHandler((ISolutionManager)IoC.Get<ISolutionManager>(), "CurrentProjectChanged", new EventHandler<SelectedItemChangedEventArgs>(this.BribeLorProject_CurrentProjectChanged));
        }

        /// <summary>
        /// Moves the solution to the new path first, then this file, and only then writes, so the
        /// solution section is saved under the new location.
        /// </summary>
        public void SaveAs(string fullPath)
        {
            ISolutionManager manager = IoC.Get<ISolutionManager>();
            if (manager != null)
            {
                ISolution solution = manager.Solution;
                if (solution != null)
                {
                    ((IFileInfo)solution).ChangePath(fullPath);
                }
            }
            this.ChangePath(fullPath);
            this.Save();
        }

        /// <summary>
        /// Snapshots the bookmark manager into SollaNia.BookMarkData when it has items and clears
        /// it otherwise; when no bookmark manager is available the previous snapshot is kept.
        /// </summary>
        private void SaveExprot()
        {

            IBookMarkManager bookMarkManger = IoC.Get<IBookMarkManager>();
            if (bookMarkManger != null)
            {
                if (bookMarkManger != null && bookMarkManger.items.Any())
                {
                    XElement root = new XElement("BookMarkManager");
                    bookMarkManger.AppendXml(root);
                    BribeLorProject.SollaNia.BookMarkData = root;
                }
                else
                {
                    BribeLorProject.SollaNia.BookMarkData = null;
                }
            }
        }

        /// <summary>
        /// Order matters: bookmarks are captured first so AppendXml sees them, the directory is
        /// created so backup and write can succeed, and the backup runs before the file is
        /// overwritten so the archive keeps the previous contents.
        /// </summary>
        public void Save()
        {

            SaveExprot();


            XDocument oXDocument = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XComment("Application save only"));
            if (!System.IO.Directory.Exists(Directory))
            {
                System.IO.Directory.CreateDirectory(Directory);
            }
            string fullPath = System.IO.Path.Combine(Directory, FileName);

            if (ProjectGeneralSettingOption.Instance().IsProjectBackup)
            {
                OnBackup(FileName);
            }

            // Builds the whole document in memory before the single write to disk.
            XElement newElement = new XElement(NodeName);
            oXDocument.Add(newElement);
            AppendXml(newElement);
            oXDocument.Save(fullPath);
            // The empty second argument means no entry is removed from the recent-projects list.
            RecentlyProjectHelper.UpdateRecentProjects(fullPath, string.Empty);
        }

        /// <summary>
        /// Always reports true; any exception from Save reaches the caller instead.
        /// </summary>
        bool IFileInfo.Save()
        {
            Save();
            return true;
        }

        /// <summary>
        /// Retargets Directory and FileName from the path, then writes there.
        /// </summary>
        public void Save(string fullPath)
        {
            ChangePath(fullPath);
            Save();
        }

        /// <summary>
        /// Child order is tree, solution, then bookmarks; LoadXml finds each section by name with
        /// Descendants, so it does not rely on this order.
        /// </summary>
        public void AppendXml(XElement source)
        {
            XAttribute nameAttribute = new XAttribute("Name", Name);
            XAttribute versionAttribute = new XAttribute("Version", Version);
            source.Add(nameAttribute, versionAttribute);

            XElement treeNodeElement = new XElement(TreeViewManager.NodeName);
            AppendTreeNodeXml(treeNodeElement);
            source.Add(treeNodeElement);

            XElement solutionElement = new XElement(PelreLin.DranoVel.Project.Solution.NodeName);
            AppendSolutionXml(solutionElement);
            source.Add(solutionElement);

            if (BookMarkData != null)
            {
                source.Add(BookMarkData);
            }
        }

        /// <summary>
        /// Writes nothing when there is no solution manager or no solution.
        /// </summary>
        private void AppendSolutionXml(XElement source)
        {
            IoC.Get<ISolutionManager>()?.Solution?.AppendXml(source);
        }

        private void AppendTreeNodeXml(XElement source)
        {
            // Only root nodes are taken here; AppendXmlTreeNode reaches their children by
            // recursion.
            var nodes = IoC.Get<ITreeViewManager>().TreeNodeItems.Where(item => item.ParentNode == null);
            XElement sourceElement = source;
            foreach (ITreeNodeItem node in nodes)
            {
                AppendXmlTreeNode(sourceElement, node);
            }
        }

        /// <summary>
        /// Writes the tree flattened: every node becomes a sibling under the same element and is
        /// linked to its parent only by ParentContentId. For example a root R with child C gives
        /// two sibling elements, the second carrying ParentContentId R, and LoadProjectTreeXml
        /// rebuilds the link from those ids.
        /// </summary>
        private void AppendXmlTreeNode(XElement source, ITreeNodeItem treeNodeItem)
        {
            // The element name is the node's runtime type name; on load only elements named
            // VirtualFolderTreeNode are recreated.
            XElement xElement = new XElement(treeNodeItem.GetType().Name);

            if (!string.IsNullOrEmpty(treeNodeItem.DisplayName))
            {
                XAttribute Attribute_DisplayName = new XAttribute("DisplayName", treeNodeItem.DisplayName);
                xElement.Add(Attribute_DisplayName);
            }

            if (treeNodeItem.ContentId != null)
            {
                XAttribute Attribute_ContentGuid = new XAttribute("ContentId", treeNodeItem.ContentId);
                xElement.Add(Attribute_ContentGuid);
            }

            if (treeNodeItem.ParentContentId != null)
            {
                XAttribute Attribute_ParentContentId = new XAttribute("ParentContentId", treeNodeItem.ParentContentId);
                xElement.Add(Attribute_ParentContentId);
            }



            source.Add(xElement);

            if (treeNodeItem.Nodes.Count > 0)
            {
                // A device node is itself written, but its children are not.
                if (!(treeNodeItem is DeviceTreeNode))
                {
                    foreach (ITreeNodeItem child in treeNodeItem.Nodes)
                    {
                        AppendXmlTreeNode(source, child);
                    }
                }
            }
        }


        /// <summary>
        /// Runs only when the current project file already exists, so a first save makes no backup.
        /// The archive is named from the project name, an underscore and a
        /// year-month-day-hour-minute-second stamp, for example "demo_" plus the stamp plus
        /// ".diabak", and is placed in the project folder.
        /// </summary>
        private void OnBackup(string filename)
        {

            ZipConfig zipConfig;
            if (File.Exists(Path.Combine(Directory, filename)) &&
                (System.IO.Directory.GetFiles(Directory).Count() > 0))
            {
                string now = DateTime.Now.ToString("yyyy-M-d-HH-mm-ss");
                string zipName = Path.Combine(Directory, $"{GetNameWithoutExtension(filename)}_{now}");
                var backupFiles = System.IO.Directory.GetFiles(Directory).Where(obj => Path.GetExtension(obj).Equals(BackupExtension));
                // Once the count of existing backups reaches BackUpCount, the one with the oldest
                // last-write time is deleted. Example: with a limit of 5 and five archives, one is
                // removed and the new one brings the count back to 5. Only one file is removed per
                // save, so lowering the limit shrinks the set gradually.
                if (backupFiles.Count() >= ProjectGeneralSettingOption.Instance().BackUpCount)
                {
                    string removeFile = string.Empty;
                    DateTime mindate = DateTime.Now;

                    foreach (var file in backupFiles)
                    {
                        DateTime writeTime = File.GetLastWriteTime(file);
                        if (mindate > writeTime)
                        {
                            mindate = writeTime;
                            removeFile = file;
                        }
                    }
                    File.Delete(removeFile);

                }

                zipConfig = ZipService.CreateZipConfig();
                zipConfig.ZipName = zipName + BackupExtension;
                zipConfig.Selection = Directory;
                // Existing backups are left out so each archive does not contain earlier archives.
                zipConfig.ExcludeFiles = BackupExtension;
                // A zip failure is only logged; the save itself continues.
                try
                {
                    ZipService.Zip(zipConfig);
                }
                catch(Exception e)
                {
                    LogService.Error(e.Message);
                }
            }
        }

        /// <summary>
        /// Returns false when the backup dialog is cancelled, when the XML cannot be read, or when
        /// the project exception manager reports an error. Only on success is the solution
        /// installed, the tree and bookmarks restored and the recent list updated.
        /// </summary>
        public bool LoadXml(string fullPath)
        {
            string path = CheckProjectPath(fullPath);
            if(string.IsNullOrEmpty(path))
            { return false; }

            // Sets this file's path before parsing because LoadXml(XElement) builds solution paths
            // from FullName.
            ChangePath(path);
            string filename = System.IO.Path.GetFileName(path);

            ISolution solution = null;
            IProject project = null;
            XDocument document = null;

            // Only an XmlException shows a message box, posted to the dispatcher so the message
            // appears asynchronously; every failure is logged and returns false.
            try { document = XDocument.Load(path); }
            catch (Exception ex)
            {
                if (ex.GetType().Equals(typeof(System.Xml.XmlException)))
                {
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => {

                        string message = UIFrameworkManager.LanguageManager.GetString("BOP_MSG_PROJECT_FILE_FORMAT_IS_WRONG");
                        string title = UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                        MessageBoxService.Show(message, title, System.Windows.MessageBoxImage.Error);
                        return;
                    }));
                }
                LogService.Error(ex.Message, ex);
                return false;
            }

            // Three layouts are accepted: the full Application root, a bare Solution element, or a
            // bare Project element. When none of these is found, an empty project is created.
            XElement xNode = document?.Descendants(NodeName)?.FirstOrDefault();
            XElement xSolution = null;
            XElement xSingleProject = null;

            //Solution
            if (xNode != null)
            {
                solution = LoadXml(xNode);
            }
            else
            {
                xSolution = document?.Descendants(PelreLin.DranoVel.Project.Solution.NodeName)?.FirstOrDefault();
                //Solution
                if (xSolution != null)
                {
                    solution = new PelreLin.DranoVel.Project.Solution();
                    (solution as IFileInfo).ChangePath(path);
                    solution.LoadXml(xSolution);
                }
                else
                {
                    solution = new PelreLin.DranoVel.Project.Solution();
                    (solution as IFileInfo).ChangePath(path);
                    xSingleProject = document?.Descendants(PelreLin.DranoVel.Project.Project.NodeName)?.FirstOrDefault();
                    if (xSingleProject != null)
                    {
                        project = new PelreLin.DranoVel.Project.Project();
                        (project as IFileInfo).ChangePath(path);
                        project.LoadXml(xSingleProject);
                        // When the project XML leaves FileName empty, the loaded file's path is
                        // applied again.
                        if (string.IsNullOrEmpty(project.FileName))
                        {
                            (project as PelreLin.DranoVel.Project.Project).ChangePath(path);
                        }
                        solution.Projects.Add(project);
                    }
                    else
                    {
                        // With no project element the solution still gets one empty project at the
                        // loaded path.
                        project = new PelreLin.DranoVel.Project.Project();
                        (project as IFileInfo).ChangePath(path);
                        solution.Projects.Add(project);
                    }
                }
            }

            // When the manager reports an open-project exception after parsing, the parsed
            // solution is discarded; the error is logged and the manager reset so the next load
            // starts clean.
            var projectExceptionManager = IoC.Get<IProjectExceptionManager>() as ProjectExceptionManager;
            if(projectExceptionManager.HasOpenProjectException)
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => {

                    string message = UIFrameworkManager.LanguageManager.GetString("BOP_MSG_PROJECT_FILE_FORMAT_IS_WRONG");
                    string title = UIFrameworkManager.LanguageManager.GetString("BOP_Error");
                    MessageBoxService.Show(message, title, System.Windows.MessageBoxImage.Error);
                }));
                projectExceptionManager.SaveExceptionToLog();
                projectExceptionManager.Reset();
                return false;
            }

            // Only after passing that check is the solution made current in the solution manager.
            IoC.Get<ISolutionManager>().Solution = solution;

            XElement treeElement = document?.Descendants(TreeViewManager.NodeName)?.FirstOrDefault();
            if (treeElement != null)
            {
                LoadProjectTreeXml(treeElement);
            }

            XElement exportElement = document?.Descendants("BookMarkManager")?.FirstOrDefault();
            if (exportElement != null)
            {
                IoC.Get<IBookMarkManager>().Load(exportElement);
            }

            // The path passed in is recorded, so opening a backup lists the .diabak file rather
            // than the extracted project.
            RecentlyProjectHelper.UpdateRecentProjects(fullPath, string.Empty);
            return true;
        }

        /// <summary>
        /// Returns the path unchanged unless it ends in the backup extension, compared
        /// case-sensitively; in that case it returns the extracted project path, or an empty string
        /// if the user cancels.
        /// </summary>
        private string CheckProjectPath(string fullPath)
        {
            string filePath = fullPath;
            if (System.IO.Path.GetExtension(filePath).Equals(BackupExtension))
            {
                filePath = UnZipProject(filePath);
            }
            return filePath;
        }

        /// <summary>
        /// Asks for a target folder and extracts into a subfolder named after the original project.
        /// For example "demo_" plus a stamp and ".diabak" extracts into "demo" under the chosen
        /// folder, and the returned path is "demo/demo.diade" there. On cancel the user is told and
        /// an empty path returned.
        /// </summary>
        private string UnZipProject(string path)
        {
            string projectPath = string.Empty;
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.Description = UIFrameworkManager.LanguageManager.GetString("BOP_OPEN_BAK_DESCRIPTION");
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string newFolderPath = folderBrowserDialog.SelectedPath;
                string fileNameWithoutExtension = System.IO.Path.GetFileNameWithoutExtension(path);
                string originalName = GetOriginalFileName(fileNameWithoutExtension, '_');
                UnzipConfig unzipConfig = ZipService.CreateUnzipConfig();
                unzipConfig.ExtractLocation = System.IO.Path.Combine(newFolderPath, originalName);
                unzipConfig.SelectFile = path;
                ZipService.UnzipOnce(unzipConfig);
                projectPath = System.IO.Path.Combine(unzipConfig.ExtractLocation, originalName + ProjectExtension);
            }
            else
            {
                string message = UIFrameworkManager.LanguageManager.GetString("BOP_CANCEL_OPEN_BAK_MSG");
                string title = UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION");
                MessageBoxService.Show(message, title,System.Windows.MessageBoxImage.Asterisk);
            }
            return projectPath;
        }

        /// <summary>
        /// Drops the last separator-delimited segment: "my_proj_stamp" gives "my_proj", since the
        /// length kept is the total minus the last segment and its separator. A name with no
        /// separator is returned whole. The backup stamp uses hyphens, so it stays within the last
        /// segment.
        /// </summary>
        private string GetOriginalFileName(string filename,char separator)
        {
            string originalName = string.Empty;
            var names = filename.Split(separator);
            if (names.Count() > 1)
            {
                var endName = names.Last();
                var length = filename.Length - (endName.Length+1);
                originalName = filename.Substring(0, length);
            }
            else
            {
                originalName = names.First();
            }

            return originalName;
        }

        /// <summary>
        /// Parses every Solution element below the given node and keeps the last one; returns null
        /// when none exists. Each solution is pointed at FullName, so ChangePath must already have
        /// run.
        /// </summary>
        public ISolution LoadXml(XElement xmlApplication)
        {
            string appname = xmlApplication.Attribute("Name")?.Value;
            string appversion = xmlApplication.Attribute("Version")?.Value;

            ISolution solution = null;
            IEnumerable<XElement> softlistElements = xmlApplication?.Descendants(PelreLin.DranoVel.Project.Solution.NodeName);
            if (softlistElements != null)
            {
                foreach (XElement ele in softlistElements)
                {
                    solution = new PelreLin.DranoVel.Project.Solution();
                    (solution as IFileInfo).ChangePath(this.FullName);
                    solution.LoadXml(ele);
                }
            }

            return solution;
        }

        /// <summary>
        /// Works in two passes: the first creates every virtual folder, the second links each node
        /// to its parent by comparing ContentId strings. Creating first lets a parent be found even
        /// when its element comes after the child. Other element types are not created here and are
        /// linked only if the tree manager already holds them.
        /// </summary>
        public void LoadProjectTreeXml(XElement xmlProjectTree)
        {
            if (xmlProjectTree.HasElements)
            {

                foreach (XElement oCurElement in xmlProjectTree.Elements())
                {
                    string displayname = oCurElement.Attribute("DisplayName")?.Value;
                    string contentid = oCurElement.Attribute("ContentId")?.Value;
                    var treeManager = IoC.Get<ITreeViewManager>();

                    //virtual folder
                    if (!string.IsNullOrEmpty(oCurElement.Name.LocalName) &&
                        string.Compare(nameof(VirtualFolderTreeNode), oCurElement.Name.LocalName) == 0)
                    {
                        var node = new VirtualFolderTreeNode(displayname, contentid);
                        if (node != null)
                        {
                            treeManager.AddNode(node);
                        }
                    }
                }

                foreach (XElement oCurElement in xmlProjectTree.Elements())
                {
                    string contentid = oCurElement.Attribute("ContentId")?.Value;
                    string parentcontentid = oCurElement.Attribute("ParentContentId")?.Value;
                    var treeManager = IoC.Get<ITreeViewManager>();

                    var node = treeManager.TreeNodeItems.FirstOrDefault(item => item.ContentId.ToString() == contentid);
                    if (node != null)
                    {
                        // When the parent id is absent or matches no node, ParentNode becomes null
                        // and the node is treated as a root.
                        node.ParentNode = treeManager.TreeNodeItems.FirstOrDefault(item => item.ContentId.ToString() == parentcontentid);
                    }
                }
            }
        }

        private void ReloadDocument(XElement reloadxml, ISolution soluion)
        {
            if (soluion.Projects.Count > 0)
            {
                foreach (var reloadData in reloadxml.Elements())
                {
                    IReloadDocumentEventArgs reloadeventArgs = null;
                    if (reloadData.Name == "Programming")
                    {
                        reloadeventArgs = new ProgramReloadDocEventArgs(reloadData);
                    }
                    else if (reloadData.Name == "SystemErrorInfo")
                    {
                        reloadeventArgs = new PlcSystemInfoReloadEventaArgs(reloadData);
                    }
                    else if (reloadData.Name == "NetworkConfig")
                    {
                        continue;
                    }
                    else if (reloadData.Name == "HardwareConfig")
                    {
                        continue;
                    }
                    else if (reloadData.Name == "Monitor")
                    {
                        continue;
                    }
                    else if (reloadData.Name == "Oscilloscope")
                    {
                        continue;
                    }
                    else if (reloadData.Name == "ParameterSetting")
                    {
                        continue;
                    }
                    else if (reloadData.Name == "PositionPlanTable")
                    {
                        continue;
                    }
                    else if (reloadData.Name == "Security")
                    {
                        continue;
                    }
                    if (reloadeventArgs != null)
                    {
                        foreach (IProject project in soluion.Projects)
                        {
                            (project as IReloadDocument).ReloadDocument(reloadeventArgs);
                            if (reloadeventArgs.IsSuccess)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits the full path into directory and file name; the FileName setter then enforces the
        /// project extension.
        /// </summary>
        public void ChangePath(string fullPath)
        {
            Directory = System.IO.Path.GetDirectoryName(fullPath);
            FileName = System.IO.Path.GetFileName(fullPath);
        }

        private void Rename(string oldFileName, string newFileName)
        {
            if (PelreLin.DranoVel.IO.Path.IsDirectory(oldFileName) || PelreLin.DranoVel.IO.Path.IsDirectory(newFileName))
                return;

            if (!File.Exists(oldFileName))
                return;

            var newFolderName = Path.GetDirectoryName(newFileName);
            if (!System.IO.Directory.Exists(newFolderName))
            {
                System.IO.Directory.CreateDirectory(newFolderName);
            }

            File.Move(oldFileName, newFileName);
        }

        /// <summary>
        /// Reuses the current solution and retargets it, or creates and installs one when none
        /// exists. A new project is added only when the solution has none, and the company, author
        /// and description are applied only when non-empty. The returned instance becomes SollaNia
        /// and is written to disk at once.
        /// </summary>
        public static BribeLorProject Create(string fullPath, string projectCompany = null, string projectAuthor = null, string projectDescription = null)
        {
            string folder = System.IO.Path.GetDirectoryName(fullPath);
            ISolution solution = IoC.Get<ISolutionManager>().Solution;
            if (solution == null)
            {
                solution = new PelreLin.DranoVel.Project.Solution();
                solution.ChangePath(fullPath);
                IoC.Get<ISolutionManager>().Solution = solution;

            }
            else
            {
                solution.ChangePath(fullPath);
            }


            if (solution.Projects.Count <= 0)
            {
                PelreLin.DranoVel.Project.Project project = new PelreLin.DranoVel.Project.Project();
                project.ChangePath(fullPath);
                project.DeviceOperationManager = new DeviceOperationManager(project);
                if (!string.IsNullOrEmpty(projectCompany))
                {
                    project.ProjectCompany = projectCompany;
                }
                if (!string.IsNullOrEmpty(projectAuthor))
                {
                    project.ProjectAuthor = projectAuthor;
                }
                if (!string.IsNullOrEmpty(projectDescription))
                {
                    project.ProjectDescription = projectDescription;
                }
                solution.Projects.Add(project);
            }

            if (!System.IO.Directory.Exists(folder))
            {
                System.IO.Directory.CreateDirectory(folder);
            }

            BribeLorProject oProject = new BribeLorProject();
            oProject.Save(fullPath);
            return oProject;
        }

        /// <summary>
        /// When the file is missing the user may remove it from the recent list, and false is
        /// returned either way. Otherwise the current project may be saved; Cancel aborts the open,
        /// and any other answer closes all projects before the new file is loaded.
        /// </summary>
        public static bool OpenProject(string fullPath)
        {
            if (!System.IO.File.Exists(fullPath))
            {
                var filename = Path.GetFileNameWithoutExtension(fullPath);
                string strMsg = UIFrameworkManager.LanguageManager.GetString("BOP_MSG_OPEN_PROJECT_NOT_FIND");
                string str = UIFrameworkManager.LanguageManager.GetString("BOP_MSG_REMOVE_PROJECT_NAME");
                string message = string.Format($"{strMsg}\n{str}", filename);
                string title = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                if (MessageBoxService.Show(message, title, null, System.Windows.MessageBoxButton.YesNo, System.Windows.MessageBoxImage.Exclamation) == System.Windows.MessageBoxResult.Yes)
                {
                    RecentlyProjectHelper.UpdateRecentProjects("", fullPath);
                }
                return false;
            }
            // Returns None when no project is current, which lets the open proceed without asking.
            if (BribeLorProject.CheckCurrentProjectSave() != MessageBoxResult.Cancel)
            {
                IoC.Get<ISolutionManager>()?.CloseAllProject();
                BribeLorProject oProject = new BribeLorProject();
                return oProject.LoadXml(fullPath);
            }
            return false;
        }

        /// <summary>
        /// 檢查專案是否需要儲存
        /// </summary>
        /// <returns></returns>
        public static MessageBoxResult CheckCurrentProjectSave()
        {
            // A current project is the condition for offering to save; without one nothing is
            // asked or closed.
            IProject oProject = IoC.Get<ISolutionManager>().Solution?.CurrentProject;
            var layoutManager = UIFrameworkManager.LayoutManager;

            MessageBoxResult result = MessageBoxResult.None;
            if (oProject != null)
                result = Close(new System.ComponentModel.CancelEventArgs());
            return result;
        }

        /// <summary>
        /// 關閉專案
        /// </summary>
        public static void Close()
        {
            // Closes document panels, then projects, then the solution, and clears SollaNia so
            // static helpers no longer act on the old instance.
            UIFrameworkManager.LayoutManager.CloseAllDocumentPanels();
            IoC.Get<ISolutionManager>()?.CloseAllProject();
            IoC.Get<ISolutionManager>()?.CloseSolution();

            SollaNia = null;
        }

        /// <summary>
        /// 關閉專案
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public static MessageBoxResult Close(CancelEventArgs e)
        {
            // The save prompt appears only when SollaNia exists and reports changes. Yes saves
            // then closes; No, or None when nothing was asked, closes without saving; Cancel
            // leaves everything open and the prompt marks the event as cancelled.
            MessageBoxResult isSave = MessageBoxResult.None;
            if (SollaNia?.IsModified ?? false)
            {
                isSave = BribeLorProject.CheckSaveOrNot(e);
            }
            if (isSave == System.Windows.MessageBoxResult.Yes)
            {
                SollaNia?.Save();
                BribeLorProject.Close();
            }
            else if (isSave == System.Windows.MessageBoxResult.No || isSave == System.Windows.MessageBoxResult.None)
            {
                BribeLorProject.Close();
            }
            return isSave;
        }

        /// <summary>
        /// Moves the PropertyChanged subscription from the previous current project to the new one,
        /// so only the current project's renames are followed.
        /// </summary>
        private void BribeLorProject_CurrentProjectChanged(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.OldItem != null)
            {
                (e.OldItem as IProject).PropertyChanged -= Project_PropertyChanged;
            }
            var newProject = e.NewItem as IProject;
            if (newProject != null)
            {
                newProject.PropertyChanged += Project_PropertyChanged;
            }
        }

        /// <summary>
        /// When the current project's FileName changes, the folder follows it as a sibling named
        /// after the project. For example, with Directory "/work/demo" and the new name
        /// "next.diade", Directory becomes "/work/next" and FileName "next.diade".
        /// </summary>
        private void Project_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (string.Compare(e.PropertyName, nameof(IProject.FileName)) == 0)
            {
                var project = sender as IProject;



                Directory = System.IO.Path.Combine(System.IO.Directory.GetParent(Directory).FullName, GetNameWithoutExtension(project.FileName));
                FileName = project.FileName;
            }
        }

        /// <summary>
        /// Asks Yes/No/Cancel; on Cancel it also sets the event's Cancel flag so a closing window
        /// can stay open.
        /// </summary>
        public static MessageBoxResult CheckSaveOrNot(CancelEventArgs arg)
        {
            MessageBoxResult boxResult = MessageBoxService.Show(
                UIFrameworkManager.LanguageManager.GetString("BOP_MSG_SAVE_PROJECT_CHECK"),
            UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxQuestion"), null,
            System.Windows.MessageBoxButton.YesNoCancel, System.Windows.MessageBoxImage.Question);
            if (boxResult == MessageBoxResult.Cancel)
            {
                arg.Cancel = true;
            }

            return boxResult;
        }

        /// <summary>
        /// Removes only the project extension, case-sensitively: "a.diade" gives "a", while
        /// "a.DIADE" and "a.txt" are returned unchanged.
        /// </summary>
        public static string GetNameWithoutExtension(string name)
        {
            string result = name;
            if (System.IO.Path.HasExtension(name) && System.IO.Path.GetExtension(name).Equals(BribeLorProject.ProjectExtension))
            {
                result = System.IO.Path.GetFileNameWithoutExtension(name);
            }
            return result;
        }

        /// <summary>
        /// Appends the project extension unless it is already present: "a" and "a.txt" become
        /// "a.diade" and "a.txt.diade", and "a.diade" is returned unchanged.
        /// </summary>
        public static string GetNameWithExtension(string name)
        {
            string result = name;
            if (System.IO.Path.HasExtension(name))
            {
                if (!System.IO.Path.GetExtension(name).Equals(BribeLorProject.ProjectExtension))
                {
                    result = name + ProjectExtension;
                }
            }
            else
            {
                result = name + ProjectExtension;
            }
            return result;
        }

    }
}
