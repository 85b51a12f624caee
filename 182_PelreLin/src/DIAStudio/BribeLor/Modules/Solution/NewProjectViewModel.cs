/*
 * Backs a new-project dialog: it holds the target directory, project name, description, author and
 * company, checks name and directory through IDataErrorInfo, and creates the project when OK
 * succeeds. Name defaults to the prefix followed by the lowest number whose folder does not yet
 * exist under Directory, and moving Directory to an existing folder derives Name again. OK runs
 * the same name check as validation, then CreateProject asks BribeLorProject whether the current
 * project may be left, creates the project file inside a folder named after the project, and
 * raises Created and ProjectCreatedEvent, or Canceled if that prompt was cancelled.
 */
using PelreLin.DranoVel.BribeLor.Modules.Solution;
using System;
using System.IO;
using System.Windows;
using System.ComponentModel;
using System.Windows.Input;
using System.Windows.Forms;

using PelreLin.DIAStudio.IO;

using PelreLin.DIAStudio.DIAStudio.Common.IO;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DIAStudio.BribeLor.Modules.Solution
{
    public class NewProjectViewModel : UIViewModelBase, IDataErrorInfo
    {
        private string directory;
        public string Directory
        {
            get { return directory; }
            // OnChangeDir runs after the new value is stored, so GetProjectName already sees the
            // new Directory.
            set { this.SetProperty(ref directory, value, () => this.Directory, OnChangeDir); }
        }

        private string name;
        public string Name
        {
            get { return name; }
            set { this.SetProperty(ref name, value, () => this.Name); }
        }

        private string descriptionText;
        public string DescriptionText
        {
            get { return descriptionText; }
            set { this.SetProperty(ref descriptionText, value, () => this.DescriptionText); }
        }

        public string Author
        {
            get { return this.GetProperty(() => Author); }
            set { this.SetProperty(() => Author, value); }
        }
        public string Company
        {
            get { return this.GetProperty(() => Company); }
            set { this.SetProperty(() => Company, value); }
        }

        public bool CanSetPorperties { get; set; } = true;

        private IFileInfo currentProject;
        private bool IsFileNameCurrect;
        private bool IsDirectoryCurrect;
        private ICommand _okCommand;
        /// <summary>
        /// Each command is created on first read and cached, so bindings always get the same
        /// instance.
        /// </summary>
        public ICommand OKCommand { get { return _okCommand ?? (_okCommand = DelegateCommandFactory.Create(this.OnOK, true)); } }
        private ICommand _cancelCommand;
        public ICommand CancelCommand { get { return _cancelCommand ?? (_cancelCommand = DelegateCommandFactory.Create(this.OnCancel, true)); } }
        private ICommand _folderBrowserCommand;
        public ICommand CloseCommand { get { return _closeCommand ?? (_closeCommand = DelegateCommandFactory.Create(this.OnClose, true)); } }
        private ICommand _closeCommand;
        public ICommand FolderBrowserCommand { get { return _folderBrowserCommand ?? (_folderBrowserCommand = DelegateCommandFactory.Create(this.OnFolderBrowser, true)); } }

        public event EventHandler Created;
        public event EventHandler Canceled;
        public event Action ProjectCreatedEvent;
        /// <summary>
        /// Holds the message from the most recent indexer lookup; Error returns it as is.
        /// </summary>
        string error = string.Empty;

        public string Error
        {
            get { return error; }
        }
        public bool IsValid
        {
            get { return IsFileNameCurrect && IsDirectoryCurrect; }
        }

        public string this[string columnName]
        {
            get
            {
                // Both flags are reset before every lookup, so IsValid reflects only the column
                // checked in this call.
                this.IsFileNameCurrect = true;
                this.IsDirectoryCurrect = true;
                error = string.Empty;
                if (columnName == "Name")
                {
                    error = this.Check();
                    // The checker reports success as the text of CheckResult.Pass; any other text
                    // is treated as the error message shown to the user.
                    if (error == CheckResult.Pass.ToString())
                        error = string.Empty;
                    else
                        this.IsFileNameCurrect = false;
                }
                else if (columnName == "Directory")
                {
                    error = this.CheckDirectory();
                    if (error == CheckResult.Pass.ToString())
                        error = string.Empty;
                    else
                        this.IsDirectoryCurrect = false;
                }
                // IsValid is raised on every lookup, including for columns other than Name and
                // Directory.
                RaisePropertyChanged(() => IsValid);
                return error;
            }
        }

        public NewProjectViewModel(IFileInfo currentProject)
            : this(currentProject, null)
        { }
        private string namePrefix = "Project";
        /// <summary>
        /// namePrefix is replaced before Initial runs, because Initial already builds the default
        /// name from it; a null or empty prefix keeps "Project".
        /// </summary>
        public NewProjectViewModel(IFileInfo currentProject, string namePrefix)
        {
            this.currentProject = currentProject;
            if (!string.IsNullOrEmpty(namePrefix))
                this.namePrefix = namePrefix;
            Initial();
        }
        protected virtual void Initial()
        {
            this.Key = "BOP_NEWPROJECT";
            // Directory is set before Name because GetDefaultName resolves folders under Directory
            // with Path.GetFullPath.
            this.Directory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            this.Name = GetDefaultName();
        }

        public void Reload()
        {
            // Resets the dialog to the same starting values as Initial without changing Key.
            this.Directory = System.Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            this.Name = GetDefaultName();
        }
        private void OnChangeDir()
        {
            // Only a folder that already exists triggers a new name; typing a partial path leaves
            // Name alone.
            if (System.IO.Directory.Exists(this.Directory))
            {
                this.Name = GetProjectName();
            }
        }

        protected virtual void OnOK()
        {
            // The same check as the Name validation, repeated here so OK cannot create a project
            // with a failing name.
            string info = this.Check();
            if (info == CheckResult.Pass.ToString())
            {
                this.CreateProject();
            }
            else
            {
                MessageBoxService.Show(info, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        protected virtual void OnCancel()
        {
            this.RaiseCanceled();
        }

        protected virtual void OnClose()
        {

        }

        protected virtual void OnFolderBrowser()
        {
            // Preselects the current folder only when it exists; choosing OK sets Directory, which
            // also refreshes Name.
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            if (System.IO.Directory.Exists(this.Directory))
                dialog.SelectedPath = this.Directory;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                this.Directory = dialog.SelectedPath;
            }
        }

        private void RaiseCreated()
        {
            // The handler is copied to a local so that it cannot become null between the check and
            // the call.
            EventHandler handler = this.Created;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        private void RaiseCanceled()
        {
            EventHandler handler = this.Canceled;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
        private string GetProjectName()
        {
            if (this.Name != null && this.Name != string.Empty)
            {
                // A name the user typed is kept; a name that starts with the prefix is replaced
                // only if its folder already exists.
                if (this.Name.StartsWith(namePrefix, StringComparison.Ordinal) && System.IO.Directory.Exists(Path.Combine(Path.GetFullPath(Directory), Name)))
                {
                    return GetDefaultName();

                }
                return Name;
            }
            return GetDefaultName();
        }
        private string GetDefaultName()
        {
            int number = 1;
            string result = "";
            while (true)
            {
                // With prefix "Project" and folders Project1 and Project2 already present, the
                // loop tries 1 and 2, then returns "Project3".
                result = string.Format("{0}{1}", namePrefix, number.ToString());
                if (!System.IO.Directory.Exists(Path.Combine(Path.GetFullPath(Directory), result)))
                    break;
                number++;
            }
            return result;
        }
        private string Check()
        {
            return SollaNiaPathChecker.CheckFileName(Directory, Name);
        }
        private string CheckDirectory()
        {
            return SollaNiaPathChecker.CheckDirectory(Directory);
        }

        private void CreateProject()
        {
            try
            {
                // If the save prompt is cancelled, nothing is created and Canceled is raised.
                if (BribeLorProject.CheckCurrentProjectSave() != System.Windows.MessageBoxResult.Cancel)
                {
                    // The project file goes into a subfolder named after the project, for example
                    // Directory/Name/Name plus the extension added by GetNameWithExtension.
                    string prjDirectory = Path.Combine(Path.GetFullPath(Directory), BribeLorProject.GetNameWithoutExtension(Name));
                    string projName = BribeLorProject.GetNameWithExtension(Name);
                    BribeLorProject.Create(Path.Combine(prjDirectory, projName), Company, Author,DescriptionText);
                    this.RaiseCreated();
                    ProjectCreatedEvent?.Invoke();
                }
                else
                {
                    this.RaiseCanceled();
                }
                // Because the new project folder now exists, this moves Name on to the next free
                // default; it is skipped when creation throws.
                this.Name = GetDefaultName();
            }
            catch (Exception ex)
            {
                // Exceptions from the save prompt or from creation are shown instead of passed on,
                // and the dialog stays open.
                MessageBoxService.Show(ex.Message, UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError"), string.Empty, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Returns the name check result and copies the current Name and Directory into the
        /// caller's variables.
        /// </summary>
        public string OnCheck(ref string name, ref string directory)
        {
            string resultString = this.Check();
            name = this.Name;
            directory = this.Directory;
            return resultString;
        }
    }

}
