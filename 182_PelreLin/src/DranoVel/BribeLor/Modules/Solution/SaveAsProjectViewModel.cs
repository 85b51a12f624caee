/*
 * Backs the save-as dialog by holding a target directory and project name and validating each
 * through IDataErrorInfo. On OK it saves the current project at
 * Directory/NameWithoutExtension/NameWithExtension. The indexer keeps a pass/fail flag per
 * property, and IsValid combines the two flags. OnOK reruns the name check itself, asks before
 * replacing an existing project file, raises Creating, and raises Created only after ChangePath
 * and SaveAs both succeed. Cancel raises Canceled; an exception during the save is shown in an
 * error message box instead of propagating.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Modules.MessageBox;
using System;
using System.Text;
using System.Windows.Input;
using System.Windows;
using System.Windows.Forms;
using PelreLin.DranoVel.Project;
using System.IO;
using PelreLin.DranoVel.DranoVel.Common.IO;
using PelreLin.DIAStudio.DIAStudio.Common.IO;

namespace PelreLin.DranoVel.BribeLor.Modules.Solution
{
    public class SaveAsProjectViewModel : UIViewModelBase, System.ComponentModel.IDataErrorInfo
    {
        #region Property

        /// <summary>
        /// Seeded by Initial from the current project's location, or from the Personal folder when
        /// there is none.
        /// </summary>
        private string directory;
        public string Directory
        {
            get { return directory; }
            set
            {
                SetProperty<string>(ref directory, value, () => Directory);
            }
        }
        private string name;
        public string Name
        {
            get { return name; }
            set
            {
                SetProperty<string>(ref name, value, () => Name);
            }
        }
        #endregion

        #region public command
        private ICommand _okCommand;
        private IProject currentProject;
        /// <summary>
        /// Like the other commands here, it is created on the first get and then reused.
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                return _okCommand ??
                    (_okCommand =
                    DelegateCommandFactory.Create(
                    OnOK,
                    true));
            }
        }
        private ICommand _cancelCommand;
        public ICommand CancelCommand
        {
            get
            {
                return _cancelCommand ??
                    (_cancelCommand =
                    DelegateCommandFactory.Create(
                    OnCancel,
                    true));
            }
        }
        private ICommand _folderBrowserCommand;
        private ICommand _closeCommand;


        /// <summary>
        /// Bound to OnClose, whose body is empty here, so executing it does nothing unless a
        /// subclass overrides OnClose.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return _closeCommand ??
                    (_closeCommand =
                    DelegateCommandFactory.Create(
                        OnClose, true));
            }
        }

        public ICommand FolderBrowserCommand
        {
            get
            {
                return _folderBrowserCommand ??
                    (_folderBrowserCommand =
                    DelegateCommandFactory.Create(
                        OnFolderBrowser
                        , true));
            }
        }
        #endregion

        #region public event
        #region Creating

        public event EventHandler Creating;

        #endregion
        #region Created

        public event EventHandler Created;
        #endregion
        #region Canceled

        public event EventHandler Canceled;
        #endregion
        #endregion

        #region IDataErrorInfo Members

        /// <summary>
        /// F returns the error["name"]<see cref="System.String.Empty"/> if the object is error; 
        /// otherwise, returns <see cref="System.String.Empty"/> .
        /// <returns> </returns>
        /// </summary>
        public string Error
        {
            // Holds only the message from the most recent indexer query, not a combined result for
            // both properties.
            get { return this.error; }
        }
        //Flag  
        bool IsFileNameCurrect = true;
        /// <summary>
        /// Both flags start true, so IsValid stays true until the indexer has been queried for a
        /// property that fails.
        /// </summary>
        bool IsDirectoryCurrect = true;
        public bool IsValid
        {
            get { return IsFileNameCurrect && IsDirectoryCurrect; }
        }

        /// <summary>
        /// Only the flag of the queried property is reset, so IsValid reflects the latest result
        /// of each property.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                // Cleared on every query, so a column other than Name or Directory returns an
                // empty message and leaves both flags unchanged.
                this.error = string.Empty;
                if (columnName == "Name")
                {
                    IsFileNameCurrect = true;
                    error = this.Check();
                    // The checkers return CheckResult.Pass.ToString() on success and a message
                    // otherwise; a passing name is turned into an empty string, which tells the
                    // binding there is no error.
                    if (error == CheckResult.Pass.ToString())
                    {
                        this.error = string.Empty;

                    }
                    else
                    {
                        IsFileNameCurrect = false;
                    }
                }
                else if (columnName == "Directory")
                {
                    IsDirectoryCurrect = true;
                    error = this.CheckDirectory();
                  
                    if (error == CheckResult.Pass.ToString())
                    {
                        this.error = string.Empty;
                    }
                    else
                    {
                        IsDirectoryCurrect = false;
                    }
                }
                // Raised on every query, even for unrelated columns, so anything bound to IsValid
                // picks up the flags that were just set.
                RaisePropertyChanged(() => IsValid);
                return error;
            }
        }
        #endregion
        #region Construct

        /// <summary>
        /// Passing null keeps the default prefix "Project".
        /// </summary>
        public SaveAsProjectViewModel(IProject currentProject):this(currentProject,null)
        {
        }

        private string namePrefix = "Project";
        private string error = string.Empty;

        /// <summary>
        /// Construct.
        /// </summary>
        /// <param name="namePrefix">Set default project name prefix, if value is null, default prefix is "Project". </param>
        public SaveAsProjectViewModel(IProject currentProject, string namePrefix)
        {
            this.currentProject = currentProject;

            // An empty prefix is treated the same as null and also keeps the default.
            if (!string.IsNullOrEmpty(namePrefix)) this.namePrefix = namePrefix;
            // Initial is virtual and runs inside this constructor, so an override in a subclass
            // executes before that subclass's constructor body. namePrefix must therefore be
            // assigned before this call.
            this.Initial();
        }
        /// <summary>
        /// Initialization.
        /// </summary>
        protected virtual void Initial()
        {
            this.Key = "BOP_SaveAsProject";
            string defaultDirectory = string.Empty;
            // A null project or an empty project directory falls back to the user's Personal
            // folder.
            if (string.IsNullOrEmpty(currentProject?.Directory))
            {
                defaultDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            else
            {
                // Uses the parent of the project's folder; for example, a project at C:\Work\Demo
                // gives C:\Work, so the new project folder sits beside the current one.
                defaultDirectory = Path.GetDirectoryName(currentProject.Directory);
            }
            this.Directory = defaultDirectory;
            // Without a project, the name is left empty.
            Name = currentProject?.FileName;
        }
        #endregion

        #region Private Method
        /// <summary>
        /// OK button for Click, new project and active,Fire Created Event
        /// </summary>
        protected virtual void OnOK()
        {
            // Only the name check runs here (it also receives Directory); CheckDirectory is not
            // called on OK, and IsValid is not consulted.
            string checkResult = this.Check();
            if (checkResult == CheckResult.Pass.ToString())
            {
                MessageBoxResult result = MessageBoxResult.Cancel;
                // If the target file exists, only an OK answer lets the save continue; Cancel
                // returns without raising any event.
                if (CheckFileNameExist())
                {
                    string title = UIFrameworkManager.LanguageManager.GetString("BOP_HINT");
                    string str1 = UIFrameworkManager.LanguageManager.GetString("BOP_MSG_ALREADY_EXISTS");
                    string str2 = UIFrameworkManager.LanguageManager.GetString("BOP_MSG_REPLACE");
                    string name = BribeLorProject.GetNameWithExtension((string)Name);
                    // The prompt is the file name with its extension, the already-exists text, a
                    // line break, and then the replace question.
                    result = MessageBoxService.Show(string.Format("{0} {1}\r\n{2}", name, str1, str2), title, null,
                         MessageBoxButton.OKCancel, MessageBoxImage.Exclamation);
                }
                else { result = MessageBoxResult.OK; }
                if (result == MessageBoxResult.OK)
                {
                    // Creating is raised before the save is attempted, so subscribers see it even
                    // when CreateProject later fails.
                    this.RaiseCreating();
                    this.CreateProject();
                }
            }
            else
            {
                // A failed check shows the checker's own returned text as the error message.
                string title = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError");
                MessageBoxService.Show(checkResult, title, string.Empty,
                    MessageBoxButton.OK, MessageBoxImage.Error);

            }            
        }

        /// <summary>
        /// Cancel
        /// </summary>
        protected virtual void OnCancel()
        {
            this.RaiseCanceled();
        }

        /// <summary>
        /// Close.
        /// </summary>
        protected virtual void OnClose()
        {
        }

        /// <summary>
        /// Show Directory Browser and save to ProjectDir
        /// </summary>
        protected virtual void OnFolderBrowser()
        {
            // Any exception from the dialog is swallowed, which leaves Directory unchanged.
            try
            {
                FolderBrowserDialog dialog = new FolderBrowserDialog();

                // The dialog starts at Directory only if that folder exists; otherwise it opens at
                // its default location.
                if (System.IO.Directory.Exists(this.Directory))
                {
                    dialog.SelectedPath = this.Directory;
                }

                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    this.Directory = dialog.SelectedPath;
                }
            }
            catch
            {
            }
        }
        #endregion


        private bool CheckFileNameExist()
        {
            // Builds the same path that CreateProject writes to: Directory C:\Work with Name Demo
            // checks for the with-extension name of Demo inside C:\Work\Demo. OnOK calls this only
            // after Check passes, so Name and Directory have already been through the path
            // checker.
            string projectPath = Path.Combine(Path.GetFullPath(Directory), BribeLorProject.GetNameWithoutExtension((string)Name));
            string projectFileName = BribeLorProject.GetNameWithExtension((string)Name);
            return File.Exists(System.IO.Path.Combine(projectPath, projectFileName));
        }

        #region private method
        /// <summary>
        /// Raise event`.
        /// </summary>
        private void RaiseCreating()
        {
            if (Creating != null)
            {
                Creating(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raise event`.
        /// </summary>
        private void RaiseCreated()
        {
            if (Created != null)
            {
                Created(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Raise event`.
        /// </summary>
        private void RaiseCanceled()
        {
            if (Canceled != null)
            {
                Canceled(this, EventArgs.Empty);
            }
        }
        private string GetDefaultName()
        {
            // Counts up from 1 and returns the first prefix plus number that has no folder in
            // Directory; for example, if Project1 exists and Project2 does not, the result is
            // "Project2".
            int index = 1;
            string name = "";
            while (true)
            {
                name = string.Format("{0}{1}", namePrefix, index.ToString());
                if (!System.IO.Directory.Exists(Path.Combine(Path.GetFullPath(Directory), name)))
                {
                    break;
                }
                index++;
            }
            return name;
        }

        private string Check()
        {
            // The result is either CheckResult.Pass.ToString() or a message that can be shown to
            // the user.
            return SollaNiaPathChecker.CheckFileNameWithOutCheckProjectExist(Directory, Name);
        }

        private string CheckDirectory()
        {
            return SollaNiaPathChecker.CheckDirectory(Directory);
        }


        /// <summary>
        /// Project creater.
        /// </summary>
        private void CreateProject()
        {
            try
            {
                // Change path
                string projectPath = Path.Combine(Path.GetFullPath(Directory), BribeLorProject.GetNameWithoutExtension((string)Name));
                string projectFileName = BribeLorProject.GetNameWithExtension((string)Name);
                string path = Path.Combine(projectPath, projectFileName);

                // ChangePath runs first, so the project already carries the new path when SaveAs
                // writes the file.
                currentProject.ChangePath(path);
                BribeLorProject.SollaNia.SaveAs(path);

                // Reached only if both the path change and the save returned without throwing.
                this.RaiseCreated();
            }
            catch (Exception ex)
            {
                // On failure, Created is not raised, but Creating has already been raised by OnOK.
                string title = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxError");
                MessageBoxService.Show(ex.Message, title, string.Empty,
                    MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
        #endregion

        /// <summary>
        /// Runs the name check and copies the current Name and Directory out through the ref
        /// parameters, so the caller receives exactly the values that were checked.
        /// </summary>
        public string OnCheck(ref string name, ref string directory)
        {
            string checkResult = this.Check();
            name = Name;
            directory = Directory;
            return checkResult;
        }
    }
}
