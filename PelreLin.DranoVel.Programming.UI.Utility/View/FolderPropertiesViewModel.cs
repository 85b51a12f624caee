using System;
using System.Linq;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Project.BaseProject.Type;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    /// <summary>
    /// Properties of a folder of the programming tree: its name and comment. A name must be a valid
    /// object name and not the name of another node under the same parent; folders of a library
    /// project are shown read-only.
    /// </summary>
    public class FolderPropertiesViewModel : ViewModelBase
    {
        private readonly ITreeNodeItem parentNode;
        private readonly VirtualFolder folder;
        private readonly KeyWordManager keyWordManager;
        private string name;
        private string comment;
        private string error = string.Empty;

        public event EventHandler Confirmed;
        public event EventHandler Cancel;
        public event EventHandler Apply;

        public FolderPropertiesViewModel(ITreeNodeItem parentNode, VirtualFolder folder, ProgrammingProject programmingProject, KeyWordManager keyWordManager, ProgrammingLibrary libPrjLibrary)
        {
            this.parentNode = parentNode;
            this.folder = folder;
            this.keyWordManager = keyWordManager;
            name = folder.Name;
            comment = folder.Comment;
            IsReadOnly = libPrjLibrary != null;
        }

        public bool IsReadOnly { get; }

        public string Name
        {
            get { return name; }
            set { Set(ref name, value); }
        }

        public string Comment
        {
            get { return comment; }
            set { Set(ref comment, value); }
        }

        /// <summary>Why the last confirm or apply was refused.</summary>
        public string Error
        {
            get { return error; }
            private set { Set(ref error, value); }
        }

        public void OnConfirm()
        {
            if (Save())
                Confirmed?.Invoke(this, EventArgs.Empty);
        }

        public void OnApply()
        {
            if (Save())
                Apply?.Invoke(this, EventArgs.Empty);
        }

        public void OnCancel()
        {
            Cancel?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Escape cancels, Enter confirms.</summary>
        public void OnKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
                OnCancel();
            else if (e.Key == Key.Return)
                OnConfirm();
        }

        private bool Save()
        {
            if (IsReadOnly)
                return true;
            if (string.IsNullOrWhiteSpace(name) || (keyWordManager != null && !keyWordManager.IsValidObjectName(name)))
            {
                Error = UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Invalid");
                return false;
            }
            if (!string.Equals(name, folder.Name, StringComparison.OrdinalIgnoreCase)
                && parentNode?.Nodes != null && parentNode.Nodes.Any(n => string.Equals(n.DisplayName, name, StringComparison.OrdinalIgnoreCase)))
            {
                Error = UIFrameworkManager.LanguageManager.GetString("CMS_Error_Object_Name_Duplicated");
                return false;
            }
            folder.Name = name;
            folder.Comment = comment;
            Error = string.Empty;
            return true;
        }
    }
}
