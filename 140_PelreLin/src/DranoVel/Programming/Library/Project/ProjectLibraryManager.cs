/*
 * Holds two observable lists of ProgrammingProject, one for SyvoNia projects and one for
 * user-defined library projects, plus a map from function-block names to manual pages. Adding a
 * user-defined project also writes it as encrypted XML into the user library folder, and removing
 * one deletes that file. The SyvoNia list lives in memory only. Dispose clears the project factory
 * passed to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml.Linq;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Resources;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Library.Project
{
    public class ProjectLibraryManager : NotifyPropertyChangedModel, IDisposable
    {
        private ObservableCollection<ProgrammingProject> syvoNiaProjectList = new ObservableCollection<ProgrammingProject>();
        private ObservableCollection<ProgrammingProject> userDefinedLibraryProjectList = new ObservableCollection<ProgrammingProject>();
        /// <summary>
        /// SyvoNiaFileReader fills this map with short block names as keys and ".htm" page names as
        /// values, and TryGetProgrammingSyvoNiaManualKeyByName reads it.
        /// </summary>
        public Dictionary<string, string> SyvoNiaIndexDictionary { get; set; } = new Dictionary<string, string>();

        public ProjectLibraryManager(Func<ProgrammingProject> createProject)
        {
            CreateProject = createProject;
        }

        public Func<ProgrammingProject> CreateProject { get; set; }
        public ObservableCollection<ProgrammingProject> SyvoNiaProjectList => syvoNiaProjectList;

        public ObservableCollection<ProgrammingProject> UserDefinedLibraryProjectList => userDefinedLibraryProjectList;

        public void Dispose()
        {
            CreateProject = null;
        }

        /// <summary>
        /// Contains uses Equals, so a project already present is not added twice, and removing an
        /// absent one does nothing.
        /// </summary>
        public void AddSyvoNiaProject(ProgrammingProject project)
        {
            if (!syvoNiaProjectList.Contains(project))
            {
                syvoNiaProjectList.Add(project);
            }
        }

        public void RemoveSyvoNiaProject(ProgrammingProject project)
        {
            if (syvoNiaProjectList.Contains(project))
            {
                syvoNiaProjectList.Remove(project);
            }
        }

        /// <summary>
        /// Only a newly added project is saved; adding one already in the list neither saves nor
        /// re-saves it. The file path is the Library\AS_Series folder under the user file directory
        /// plus ContentHeader.Name and "_LIB.xml", so two projects with the same name map to one
        /// path.
        /// </summary>
        public void AddUserDefinedLibraryProject(ProgrammingProject project)
        {
            if (!userDefinedLibraryProjectList.Contains(project))
            {
                userDefinedLibraryProjectList.Add(project);

                var doc = new XDocument(
                                new XDeclaration("1.0", "utf-8", "yes")
                                );

                doc.Add(project.GetXml());



                var xmlDataDirPath = Path.Combine(FileUtility.GetUserFileDirPath(), @"Library\AS_Series");
                // The folder is created on first save so that the encrypted write below has a
                // target directory.
                if (!System.IO.Directory.Exists(xmlDataDirPath))
                {
                    PelreLin.DranoVel.IO.Directory.CreateDirectory(xmlDataDirPath);
                }


                var projectPath = Path.Combine(FileUtility.GetUserFileDirPath(), @"Library\AS_Series", project.ContentHeader.Name + "_LIB.xml");
                CryptionService.EncryptXml(doc, projectPath);
            }
        }

        /// <summary>
        /// The file is found by the project's current ContentHeader.Name, so a rename after adding
        /// points at a different path. The list entry is removed before deletion. An IOException is
        /// only written to the console, while other exceptions from File.Delete propagate.
        /// </summary>
        public void RemoveUserDefinedLibraryProject(ProgrammingProject project)
        {
            if (userDefinedLibraryProjectList.Contains(project))
            {
                userDefinedLibraryProjectList.Remove(project);


                var projectLibraryPath = Path.Combine(FileUtility.GetUserFileDirPath(), @"Library\AS_Series", project.ContentHeader.Name + "_LIB.xml");
                if (System.IO.File.Exists(projectLibraryPath))
                {
                    try
                    {
                        System.IO.File.Delete(projectLibraryPath);
                    }
                    catch (IOException e)
                    {
                        Console.WriteLine(e.Message);
                    }
                }
            }
        }
        /// <summary>
        /// A qualified name uses the text after the first dot, so "Lib.FB_Move" looks up "FB_Move".
        /// For "A.B.C", Split('.')[1] gives "B", the second segment. Null, empty or unknown names
        /// return false with an empty key.
        /// </summary>
        public bool TryGetProgrammingSyvoNiaManualKeyByName(string deltaFBName, out string manualKey)
        {
            if (string.IsNullOrEmpty(deltaFBName))
            {
                manualKey = string.Empty;
                return false;
            }
            var fbShortName = deltaFBName;
            if (deltaFBName.Contains("."))
            {
                fbShortName = deltaFBName.Split('.')[1];
            }

            if (SyvoNiaIndexDictionary.ContainsKey(fbShortName))
            {
                manualKey = SyvoNiaIndexDictionary[fbShortName];
                return true;
            }
            else
            {
                manualKey = string.Empty;
                return false;
            }
        }
    }
}
