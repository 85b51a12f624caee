/*
 * View model for a list of libraries held by an ILibraryManager. It exposes the manager's library
 * collection and tracks the selected library, passing each selection to ClickCurrentLibraryObject
 * subscribers. Callers can enable a library by name, disable one by name or by title, company and
 * version, delete the selected one, or install a Help folder beside a library's file. Enable and
 * disable run the RefreshLibraryList callback, which the owner assigns, after changing IsEnabled.
 */
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.UIFramework.Mvvm;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Library.View
{
    public class LibraryListViewModel : ViewModelBase
    {
        /// <summary>
        /// LibraryList and the lookups in the enable and disable methods use ?. on this field, so a
        /// null manager gives a null list or a "not found" result.
        /// </summary>
        private ILibraryManager libraryManager;
        /// <summary>
        /// Owner-assigned callback, run after a library is enabled or disabled; it is skipped when
        /// unset.
        /// </summary>
        public Action RefreshLibraryList;
        public LibraryListViewModel(ILibraryManager libraryManager, bool IsShowNamespace)
        {
            this.libraryManager = libraryManager;
            IsShowNameSpace = IsShowNamespace;
        }
        public event Action<LibraryDeveloper.Base.Library> ClickCurrentLibraryObject;
        public ReadOnlyObservableCollection<ILibraryObject> LibraryList
        {
            get
            {
                return libraryManager?.Libraries;
            }
        }

        public LibraryDeveloper.Base.Library SelectedLibraryObject
        {
            get => GetProperty(() => SelectedLibraryObject);
            // OnClickCurrentLibraryObject is passed to SetProperty as the callback, and it
            // forwards the new selection to ClickCurrentLibraryObject subscribers.
            set => SetProperty(() => SelectedLibraryObject, value, OnClickCurrentLibraryObject);
        }

        public bool IsShowNameSpace
        {
            get => GetProperty(() => IsShowNameSpace);
            set => SetProperty(() => IsShowNameSpace, value);
        }
        public bool IsShowInstallHelp
        {
            // The getter always returns true and the setter discards its value.
            get => true;
            set { }
        }
        ICommand installHelpCommand;
        public ICommand InstallHelpCommand
        {
            // Created on first access and cached in the field.
            get => installHelpCommand ?? (installHelpCommand = DelegateCommandFactory.Create<object>(new Action<object>(OnInstallHelp), true));
        }
        /// <summary>
        /// Mirrors the source tree under the target by string-replacing the source prefix. For
        /// example, with source "D:\\Docs\\Help" and target "C:\\Lib\\Help",
        /// "D:\\Docs\\Help\\img\\a.png" becomes "C:\\Lib\\Help\\img\\a.png". Folders are created
        /// before files are copied, so every destination folder exists, and existing files are
        /// overwritten.
        /// </summary>
        private static void CopyFilesRecursively(string sourcePath, string targetPath)
        {
            //Now Create all of the directories
            Directory.CreateDirectory(targetPath);
            foreach (string dirPath in Directory.GetDirectories(sourcePath, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(dirPath.Replace(sourcePath, targetPath));
            }

            //Copy all the files & Replaces any files with the same name
            foreach (string newPath in Directory.GetFiles(sourcePath, "*.*", SearchOption.AllDirectories))
            {
                File.Copy(newPath, newPath.Replace(sourcePath, targetPath), true);
            }
        }
        /// <summary>
        /// Does nothing unless the parameter is an ILibraryObject. The target is a Help folder in
        /// the same directory as the library's FilePath. If the user cancels the picker, or the
        /// resolved Help folder does not exist, nothing changes.
        /// </summary>
        public void OnInstallHelp(object parameter)
        {

            ILibraryObject theCurrentLibrary = parameter as ILibraryObject;

            if (theCurrentLibrary is null)
            {
                return;
            }
            var installPath = System.IO.Path.GetDirectoryName(theCurrentLibrary.FilePath);
            var targetHelpPath = installPath + "\\Help";

            var commonFileOpenPicker = new CommonOpenFileDialog();
            commonFileOpenPicker.IsFolderPicker = true;
            if (commonFileOpenPicker.ShowDialog() == CommonFileDialogResult.Ok)
            {
                var selectedHelpPath = commonFileOpenPicker.FileName;
                // The comparison is case-sensitive. Picking "D:\\Docs" looks for "D:\\Docs\\Help",
                // and picking a folder named "help" also gets "\\Help" appended.
                if (!Path.GetFileName(selectedHelpPath).Equals("Help"))
                {
                    selectedHelpPath += "\\Help";
                }
                if (Directory.Exists(selectedHelpPath))
                {
                    if (Directory.Exists(targetHelpPath))
                    {
                        // The existing Help folder is replaced only once a new Help folder is found.
                        Directory.Delete(targetHelpPath, true);  
                    }
                    CopyFilesRecursively(selectedHelpPath, targetHelpPath);
                }
            }

        }
        private void OnClickCurrentLibraryObject()
        {
            ClickCurrentLibraryObject?.Invoke(SelectedLibraryObject);
        }
        public void DeleteLibrary()
        {
            // Libraries flagged CanNotUninstall are never removed. After a removal, the manager is
            // told the library set changed.
            if (SelectedLibraryObject != null && !SelectedLibraryObject.CanNotUninstall)
            {
                libraryManager.RemoveLibrary(SelectedLibraryObject);
                libraryManager.LibModifiedNotify();
            }
        }

        /// <summary>
        /// Looks up the first listed library with the same Name. It returns false if none is found,
        /// if the match is not a ProgrammingLibrary, or if another library shares its namespace. On
        /// success, the match becomes the selection, which raises ClickCurrentLibraryObject, and
        /// the list is refreshed.
        /// </summary>
        public bool EnabledLibrary(ILibraryObject library)
        {
            ILibraryObject lib = libraryManager?.Libraries.FirstOrDefault(lib => lib.Name.Equals(library.Name));
            if (lib != null)
            {
                if (lib is ProgrammingLibrary current)
                {
                    // Enabling succeeds only if no other listed library shares this namespace.
                    if (!this.LibraryList.Where(item => !ReferenceEquals(item, current) && item.NameSpace.Equals(current.NameSpace)).Any())
                    {
                        current.IsEnabled = true;
                        SelectedLibraryObject = current;
                        RefreshLibraryList?.Invoke();
                        return true;
                    }
                }
            }
            return false;
        }

        public void DisabledLibrary(ILibraryObject library)
        {
            ILibraryObject lib = libraryManager?.Libraries.FirstOrDefault(lib => lib.Name.Equals(library.Name));
            if (lib != null)
            {
                ProgrammingLibrary current = lib as ProgrammingLibrary;

                // Order of steps: clear IsEnabled, refresh the list, then notify the manager of
                // the property change.
                current.IsEnabled = false;
                RefreshLibraryList?.Invoke();
                libraryManager.LibraryPropertyChangeNotify(current);
            }
        }
        /// <summary>
        /// Same as the name-based overload, but the match needs Title, Company and Version all
        /// equal to the arguments.
        /// </summary>
        public void DisabledLibrary(string Title, string Company, string Version)
        {
            ILibraryObject lib = libraryManager?.Libraries.FirstOrDefault(lib => lib.Title.Equals(Title) && lib.Company.Equals(Company) && lib.Version.Equals(Version));
            if (lib != null)
            {
                ProgrammingLibrary current = lib as ProgrammingLibrary;

                current.IsEnabled = false;
                RefreshLibraryList?.Invoke();
                libraryManager.LibraryPropertyChangeNotify(current);
            }
        }
    }
}
