/*
 * Manages the programming libraries a project depends on. It loads library references described by
 * XML nodes, resolves each one against ancestor managers and the installed library repositories,
 * and writes the loaded set back out as a single reference element. Library files with either
 * library extension are decrypted into XML, their information block is parsed, and the result is
 * installed into the first repository, which LoadFile creates when none exist. Each resolved
 * library gets its own programming project from a bound factory, filled by a bound reader, and
 * that project's manager is linked back to this one as its parent so nested loads search upward.
 * InitBindingProgrammingProjectFunction must run before any load that builds a project.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Xml.Linq;

using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Tag;

namespace PelreLin.DranoVel.Programming.Project.Library
{
    public class ProgrammingLibraryManager : PelreLin.DranoVel.Programming.LibraryDeveloper.Base.LibraryManager
 	{
        /// <summary>
        /// Captured once at construction. LoadFolderLibrary scans this folder, and LoadFile uses it
        /// as the root of the repository it creates when none exist.
        /// </summary>
        private string RootFolder = FileUtility.GetSysRepositoryFolderPath();
        /// <summary>
        /// The same object handed to the base constructor. Its first entry in LibraryRepositories
        /// is treated as the system repository by InitAddLibrary, FindSysLibrary and LoadFile.
        /// </summary>
        private PelreLin.DranoVel.Programming.LibraryDeveloper.Interface.ILibRepositoryManager libraryRepository;
        private ProgrammingLibraryReader ProgrammingProjectFileReader;
        private Func<ProgrammingProject> createProgrammingProject;

        public ProgrammingLibraryManager(PelreLin.DranoVel.Programming.LibraryDeveloper.Interface.ILibRepositoryManager libRepositoryManager) : base(libRepositoryManager)
        {
            libraryRepository = libRepositoryManager;
        }

        /// <summary>
        /// A repeated call returns at once. The base cleanup runs only on the disposing path, and
        /// dropping the factory stops later loads from building projects.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_isDisposed) return;

            if (disposing)
            {
                createProgrammingProject = null;
                base.Dispose(disposing);
            }

            _isDisposed = true;
        }


        /// <summary>
        /// Must be called before LoadLibrary, AddSystemLibrary or GetProgrammingLibrary. Until then
        /// the reader and factory are null, and any path that builds a library project throws
        /// NullReferenceException.
        /// </summary>
        public void InitBindingProgrammingProjectFunction(ProgrammingLibraryReader ProgrammingProjectFileReader, Func<ProgrammingProject> createProgrammingProject)
        {
            this.ProgrammingProjectFileReader = ProgrammingProjectFileReader;
            this.createProgrammingProject = createProgrammingProject;
        }

		public IEnumerable<ProgrammingLibrary> ProgrammingLibraryList
		{
			// The cast after the type test never yields null, so every item is a
			// ProgrammingLibrary.
			get { return this.Libraries.Where(lib => lib is ProgrammingLibrary).Select(lib => lib as ProgrammingLibrary); }
		}
		
        /// <summary>
        /// Nodes without all five required attributes are ignored. The bool.Parse calls throw
        /// FormatException when canNotUninstall or isDefault holds text other than true or false.
        /// The optional isDefault attribute defaults to false.
        /// </summary>
        public void LoadLibrary(XElement taskNode)
        {
            if (VaildLibraryInfo(taskNode))
            {
                string title = taskNode.Attribute("title") != null ? taskNode.Attribute("title").Value : string.Empty;
                string nameSpace = taskNode.Attribute("nameSpace") != null ? taskNode.Attribute("nameSpace").Value : string.Empty;
                string company = taskNode.Attribute("company") != null ? taskNode.Attribute("company").Value : string.Empty;
                string version = taskNode.Attribute("version") != null ? taskNode.Attribute("version").Value : string.Empty;
                string canNotUninstall = taskNode.Attribute("canNotUninstall") != null ? taskNode.Attribute("canNotUninstall").Value : string.Empty;
                string isDefault = taskNode.Attribute("isDefault") != null ? taskNode.Attribute("isDefault").Value : "false";

                // Libraries from this fixed set of seven namespaces are always marked as not
                // uninstallable, whatever the node says.
                if(nameSpace.Equals("DL_QUAMEVIK") || nameSpace.Equals("DL_MC") || nameSpace.Equals("DL_HVAC") || 
                   nameSpace.Equals("DL_Standard") || nameSpace.Equals("DL_Corner") || nameSpace.Equals("DL_EtherCAT") || nameSpace.Equals("DL_VH3000"))
                    canNotUninstall = "true";

                // The dependency is recorded before any resolution, so it stays listed even when
                // the library is later added only as a disabled placeholder.
                AddDependenciesLibrary(title, nameSpace, company, version);

                ILibraryObject dependentLibrary;
                // A library already held by the topmost ancestor manager is shared rather than
                // loaded again, which stops nested projects from each reading their own copy of
                // the same file.
                if (IsExistinParentNode(this.Parent, title, nameSpace, company, version, out dependentLibrary))
                {
                    AddLibrary(dependentLibrary);
                    return;
                }

                string FilePath;
                // The file path comes from the repositories. For default libraries the version
                // there may be newer than the requested one, because that branch ignores the
                // version.
                bool islibExist = InitAddLibrary(title, nameSpace, company, version, bool.Parse(canNotUninstall), bool.Parse(isDefault), out FilePath);
                // The namespace check uses the raw canNotUninstall string. When a loaded library
                // with the same namespace exists and that string is exactly "true", IsLibraryExist
                // also overwrites its IsDefault, so no new library is added and the existing one
                // takes the incoming flag.
                if (!IsLibraryExist(nameSpace, canNotUninstall, bool.Parse(isDefault))  && islibExist)
                {
                    var Information = CreateInterfaceLib(title, nameSpace, company, version, bool.Parse(canNotUninstall));
                    // Each library gets its own project, and that project's manager points back
                    // here so dependencies read from the file resolve against this chain.
                    var proj = createProgrammingProject();
                    if (proj.LibraryManager != null)
                        proj.LibraryManager.Parent = this;

                    ProgrammingLibrary DependLib = new ProgrammingLibrary(Information, proj);
                    DependLib.FilePath = FilePath;
                    DependLib.IsEnabled = true;
                    AddLibrary(DependLib);
                    // read library from file
                    ProgrammingProjectFileReader.ReadFromFile(DependLib, proj, false);
                    DependLib.CanNotUninstall = bool.Parse(canNotUninstall);
                    DependLib.IsDefault = bool.Parse(isDefault);
                }

                // This branch covers a dependency with no matching repository file. A disabled
                // placeholder built from the node's metadata keeps the reference visible without
                // content.
                if (!IsLibraryExist(nameSpace, canNotUninstall, bool.Parse(isDefault)) && !islibExist)
                {
                    var IntLib = CreateInterfaceLib(title, nameSpace, company, version, bool.Parse(canNotUninstall));
                    var proj = createProgrammingProject();

                    if (proj.LibraryManager != null)
                        proj.LibraryManager.Parent = this;

                    ProgrammingLibrary prolib2 = new ProgrammingLibrary(IntLib, proj);
                    prolib2.IsEnabled = false;
                    AddLibrary(prolib2);
                    prolib2.CanNotUninstall = bool.Parse(canNotUninstall);
                    prolib2.IsDefault = bool.Parse(isDefault);
                }
            }
        }

        /// <summary>
        /// Recurses up the Parent chain and searches only the topmost manager's libraries; managers
        /// in between are skipped. When manager is null, which happens when this manager has no
        /// parent, the result is false. A match needs exactly one library with equal title,
        /// namespace, company and version, so zero or several matches both give false.
        /// </summary>
        private bool IsExistinParentNode(LibraryManager manager, string title, string libnamespace, string company, string version, out ILibraryObject library)
        {
            var res = false;
            ILibraryObject lib = null;

            if (manager != null)
            {
                if (manager.Parent != null)
                {
                    res = IsExistinParentNode(manager.Parent, title, libnamespace, company, version, out lib);
                }
                else
                {
                    IEnumerable<ILibraryObject> mc_libs = manager.Libraries.Where(lib2 => lib2.Title == title && lib2.NameSpace == libnamespace
                                                                                    && lib2.Company == company && lib2.Version == version);
                    if (mc_libs.Count() == 1)
                    {
                        lib = mc_libs.First();
                        res = true;
                    }
                }
            }

            library = lib;
            return res;
        }

        private void AddDependenciesLibrary(string title, string libnamespace, string company, string version)
        {
            // The key joins the four fields with commas, e.g. title "A", namespace "B", company
            // "C", version "1.0" gives "A,B,C,1.0". Duplicates are skipped, so repeated loads of
            // the same reference add one entry.
            string libInfo = title + "," + libnamespace + "," + company + "," + version;
            if (!DependenciesInfo.Contains(libInfo))
                DependenciesInfo.Add(libInfo);
        }

        /// <summary>
        /// Returns the first library whose namespace matches exactly and case-sensitively, or null
        /// when none does.
        /// </summary>
        public ILibraryObject GetLibraryFromNameSpace(string libNameSpace)
        {
            foreach (var lib in Libraries)
            {
                if (lib.NameSpace.Equals(libNameSpace))
                    return lib;
            }

            return null;
        }

        /// <summary>
        /// Besides answering whether the namespace is loaded, this mutates state. When
        /// canNotUninstall is exactly "true", the first matching library receives the isDefault
        /// value and the scan stops there.
        /// </summary>
        private bool IsLibraryExist(string libnamespace, string canNotUninstall, bool isDefault)
        {
            var result = false;

            foreach (var lib in Libraries)
            {
                if (lib.NameSpace.Equals(libnamespace))
                {
                    result = true;

                    if (canNotUninstall == "true")
                    {
                        lib.IsDefault = isDefault;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Reads the full library from the given object's file path as a system library, then marks
        /// it default before adding it.
        /// </summary>
        public void AddSystemLibrary(ILibraryObject SysLibrary)
        {
            ProgrammingLibrary ProLibrary = GetProgrammingLibrary(SysLibrary.FilePath, libraryRepository, true);
            ProLibrary.IsDefault = true;
            AddLibrary(ProLibrary);
        }

        /// <summary>
        /// Uses the same upward search as LoadLibrary but starts at Parent. A manager with no
        /// parent therefore always gets false.
        /// </summary>
        public bool IsFindDependentLibrary(string title, string libnamespace, string company, string version)
        {
            var result = false;

            // find the same library 
            ILibraryObject dependentLibrary;
            if (IsExistinParentNode(Parent , title, libnamespace, company, version, out dependentLibrary))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// With no repositories this returns false and an empty path.
        /// </summary>
        public bool InitAddLibrary(string title, string libnamespace, string company, string version, bool canNotUninstall, bool isDefault, out String filePath)
        {
            var result = false;
            var resultFilePath = string.Empty;
            var VersionTemp = string.Empty;
            
            if (libraryRepository.LibraryRepositories.Count > 0)
            {
                // For non-default libraries every repository is searched in order. A repository
                // counts only when it holds exactly one library matching all four fields, and the
                // first such repository wins.
                if (!isDefault)
                {
                    foreach (var librepo in libraryRepository.LibraryRepositories)
                    {
                        var libraryList = librepo.Libraries.Where(lib => lib != null && lib.Title == title &&
                                                               lib.NameSpace == libnamespace && lib.Company == company
                                                               && lib.Version == version);

                        if (libraryList.Count() == 1)
                        {
                            resultFilePath = libraryList.First().FilePath;
                            result = true;
                            break;
                        }
                    }
                }
                else // for SystemRepository
                {
                    // Default libraries are looked up only in the first repository and matched on
                    // title and company alone, keeping the highest version. For example, versions
                    // 1.2.0, 1.10.0 and 1.3 in that order: 1.10.0 replaces 1.2.0 because 10 > 2,
                    // then 1.3 loses because 3 < 10, so the 1.10.0 path is returned.
                    var libs = libraryRepository.LibraryRepositories.First().Libraries.Where(libItems => libItems != null && 
                                                    libItems.Title.Equals(title) && libItems.Company.Equals(company))?.ToList();
                    foreach(var lib in libs)
                    {
                        if (resultFilePath == string.Empty)
                        {
                            resultFilePath = lib.FilePath;
                            VersionTemp = lib.Version;
                            result = true;
                        }
                        else
                        {
                            if (getNewVersion(VersionTemp, lib.Version))
                            {
                                resultFilePath = lib.FilePath;
                                VersionTemp = lib.Version;
                                result = true;
                            }
                        }
                    }
                }
            }

            filePath = resultFilePath;

            return result;
        }

        /// <summary>
        /// Compares dot-separated parts as integers from the left and stops at the shorter version.
        /// Equal versions and prefixes give false, so "1.2" against "1.2.1" does not count as
        /// newer. A pair where either part fails to parse is skipped, not treated as different.
        /// </summary>
        private bool getNewVersion(string oldVersion, string newVersion)
        {
            var Ints_oldVersion = oldVersion.Split('.');
            var Ints_newVersion = newVersion.Split('.');
            for (int i = 0; i < Ints_oldVersion.Length && i < Ints_newVersion.Length; i++)
            {
                var Version_num = 0;
                var NewVersion_num = 0;
                if (Int32.TryParse(Ints_oldVersion[i], out Version_num) && 
                    Int32.TryParse(Ints_newVersion[i], out NewVersion_num))
                {
                    if (NewVersion_num > Version_num)
                        return true;
                    else if (NewVersion_num < Version_num)
                        return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Builds a fresh project whose manager is parented to this one, then lets the bound reader
        /// load the file into it. The factory and reader must already be bound.
        /// </summary>
        public ProgrammingLibrary GetProgrammingLibrary(string path, ILibRepositoryManager libraryRepository, bool isSystemLibrary = false)
        {
            var proj = createProgrammingProject();
            if (proj.LibraryManager != null)
                proj.LibraryManager.Parent = this;

            return ProgrammingProjectFileReader.ReadFromFile(path, proj, libraryRepository, isSystemLibrary);
        }

        private ILibraryInformation GetLibInfo(string filePath)
        {
            // Decrypts the file and walks Solution, SollaNia, information without null checks, so
            // a missing level throws.
            var fileRoot = CryptionService.DecryptXml(filePath).Root.Element("Solution").Element("SollaNia");
            var fileinfo = fileRoot.Element("information");

            var ProgrammingLibInfo = new LibraryInformation();
            ProgrammingLibInfo.ParseXml(fileinfo);

            return ProgrammingLibInfo;
        }

        /// <summary>
        /// isDefault is not required here because LoadLibrary supplies false when it is absent.
        /// </summary>
        private bool VaildLibraryInfo(XElement taskNode)
        {
            if (taskNode.Attribute("title") != null && taskNode.Attribute("nameSpace") != null &&
                taskNode.Attribute("company") != null && taskNode.Attribute("version") != null &&
                taskNode.Attribute("canNotUninstall") != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Produces a metadata-only library from the node's values with no file path. LoadLibrary
        /// wraps it whether or not the library file was found.
        /// </summary>
        private ILibraryObject CreateInterfaceLib(string title, string libnamespace, string company, string version, bool canNotUninstall)
        {
            LibraryInformation libinfo = new LibraryInformation();
            libinfo.Title = title;
            libinfo.NameSpace = libnamespace;
            libinfo.Company = company;
            libinfo.Version = version;
            libinfo.CanNotUninstall = canNotUninstall;

            var IntLib = new PelreLin.DranoVel.Programming.LibraryDeveloper.Base.Library(libinfo);

            IntLib.Title = title;
            return IntLib;
        }

        public void LoadFolderLibrary()
		{
			string workspacefolder = RootFolder;
			
			// The folder is created first so the recursive enumeration below does not throw on a
			// fresh install.
			if (!System.IO.Directory.Exists(RootFolder))
            {
                System.IO.Directory.CreateDirectory(RootFolder);
            }

            // read .diadelib + .diaCompiledLibrary in workspacefolder
            List<string> extion = new List<string> { "diadelib", "diaCompiledLibrary" };

            // The extension comparison is case-sensitive, so only files whose extensions match
            // these spellings exactly are loaded.
            var workspacefolderfiles = Directory.EnumerateFiles(workspacefolder, "*.*", SearchOption.AllDirectories)
                                   .Where(s => extion.Contains(Path.GetExtension(s).TrimStart('.')));

            if (workspacefolderfiles != null)
                foreach (var path in workspacefolderfiles)
                {
                    LoadFile(path, true);
                }
        }
		
        /// <summary>
        /// Throws when the repository manager has no repositories, since the first entry is indexed
        /// directly. The fallback folder search matches on Title, while the repository search
        /// matches on DisplayName.
        /// </summary>
        public bool FindSysLibrary(string DisplayName, out ILibraryObject SysLib)
        {
            var LibraryTargets = libraryRepository?.LibraryRepositories[0].Libraries.Where(lib => lib != null &&
                                                          lib.CanNotUninstall == true &&
                                                        lib.DisplayName.Equals(DisplayName));
            if (LibraryTargets.Any())
            {
                SysLib = LibraryTargets.First();
                return true;
            }
            else //Sys資料夾內查資料夾
            {
                var SysLibrary = FindLibraryBySelectPath(FileUtility.GetSysRepositoryReserveFolderPath(),DisplayName);

                if (SysLibrary != null)//若Sys資料夾內有Library，添加至libraryrepository.libraryrepositories[0]
                {
                    libraryRepository?.LibraryRepositories.First()?.InstallLibrary(SysLibrary);
                    SysLib = SysLibrary;
                    return true;
                }
                else//若Sys資料夾內無此Library告知Dependency調整，Library註冊失敗
                {
                    SysLib = null;
                    return false;
                }
            }
        }

        /// <summary>
        /// Decrypts files one by one in enumeration order and returns the first not-uninstallable
        /// library with the given title. Files that decrypt to null are skipped.
        /// </summary>
        private ILibraryObject FindLibraryBySelectPath(string FolderPath, string Title)
        {
            List<string> extion = new List<string> { "diadelib", "diaCompiledLibrary" };

            var workspacefolderfiles = Directory.EnumerateFiles(FolderPath, "*.*", SearchOption.AllDirectories)
                                   .Where(s => extion.Contains(Path.GetExtension(s).TrimStart('.')));

            if (workspacefolderfiles != null)
                foreach (var path in workspacefolderfiles)
                {
                    var SysLibrary = ReadFromFile(path);
                    if(SysLibrary != null)
                        if(SysLibrary.Title.Equals(Title) && SysLibrary.CanNotUninstall)
                        {
                            return SysLibrary;
                        }
                }

            return null;
        }

        /// <summary>
        /// The repository is created before installing, because the install always targets the
        /// first repository.
        /// </summary>
        public void LoadFile(string path, bool IsInitLoad)
        {
            if (libraryRepository?.LibraryRepositories?.Count() == 0)
            {
                var LibraryRepository = new LibraryRepository();
                LibraryRepository.Name = "System";
                LibraryRepository.RootFolder = RootFolder;
                this.libraryRepository.AddLibraryRepository(LibraryRepository);
            }

            PelreLin.DranoVel.Programming.LibraryDeveloper.Base.Library library = ReadFromFile(path);

            libraryRepository?.LibraryRepositories?.First()?.InstallLibrary(library);
        }

        private PelreLin.DranoVel.Programming.LibraryDeveloper.Base.Library ReadFromFile(string filePath)
        {
            PelreLin.DranoVel.Programming.LibraryDeveloper.Base.Library library = null;
            XDocument xDocument = CryptionService.DecryptXml(filePath);

            if (xDocument != null)
            {
                // Assumes the Solution/SollaNia/information path exists; if a level is missing,
                // a NullReferenceException is thrown.
                XElement xElement = xDocument.Root.Element("Solution").Element("SollaNia").Element("information");
                LibraryInformation information = new LibraryInformation();

                // The device type comes from the first fileHeader element anywhere in the document
                // and stays null when that element or its attribute is absent. It is set before
                // ParseXml reads the information block.
                var targetValues = xDocument.Root.Descendants("fileHeader")?.FirstOrDefault()?.Attribute("productName")?.Value;
                information.DeviceType = targetValues;
                information.ParseXml(xElement);

                library = new PelreLin.DranoVel.Programming.LibraryDeveloper.Base.Library(information);
                library.FilePath = filePath;
            }

            return library;
        }

        /// <summary>
        /// Wraps GetXElement so callers can append the reference block to an existing element.
        /// </summary>
        public void AppendXml(XElement source)
        {
            GetXElement(source);
        }

        public void GetXElement(XElement source)
        {
            // All libraries go under one Reference element, in the order of Libraries, each
            // serialized from its information. With a null source the element is built but
            // attached nowhere.
            XElement reference = new XElement(PLCopenXMLTag.Reference);

            foreach (var library in Libraries)
            {
                reference.Add(library.Information.GenerateXml());
            }

            source?.Add(reference);
        }
    }
}
