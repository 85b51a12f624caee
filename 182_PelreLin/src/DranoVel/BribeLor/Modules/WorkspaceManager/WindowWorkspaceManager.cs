using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.BribeLor.Modules.WorkspaceManager
{
    /// <summary>The window that saves and loads its docking layout under a file name.</summary>
    public interface IWindowWorkspaceManager
    {
        void SaveLayout(string filename);

        void LoadLayout(string filename);
    }

    /// <summary>
    /// The user's named window layouts: one layout file each in the user's layout folder, offered
    /// as the "apply layout" commands; saved, applied, renamed and deleted here.
    /// </summary>
    public class WindowWorkspaceManager : INotifyPropertyChanged
    {
        private const string LayoutExtension = ".xml";
        private readonly IWindowWorkspaceManager window;
        private bool isCanDeletedOrRename;

        public WindowWorkspaceManager(IWindowWorkspaceManager window)
        {
            this.window = window;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>The folder of the saved layouts.</summary>
        public static string WindowWorkspaceDirectory => Path.Combine(App.UserBribeLorDirectoryPath, "WindowLayouts");

        /// <summary>One command per saved layout; running it applies that layout.</summary>
        public IList<ICommandModel> WindowWorkpaceCommands { get; } = new UIObservableCollection<ICommandModel>();

        /// <summary>Whether a saved layout exists that can be renamed or deleted.</summary>
        public bool IsCanDeletedOrRename
        {
            get { return isCanDeletedOrRename; }
            private set
            {
                isCanDeletedOrRename = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsCanDeletedOrRename)));
            }
        }

        /// <summary>Rebuilds the commands from the layout files, by name.</summary>
        public void SettingApplyWindowWorkspaces()
        {
            WindowWorkpaceCommands.Clear();
            if (Directory.Exists(WindowWorkspaceDirectory))
            {
                foreach (string file in Directory.GetFiles(WindowWorkspaceDirectory, "*" + LayoutExtension).OrderBy(f => f))
                {
                    string path = file;
                    WindowWorkpaceCommands.Add(new CommandViewModel(Path.GetFileNameWithoutExtension(file), DelegateCommandFactory.Create(() => window.LoadLayout(path), true)) { CommandParameter = path, IsEnabled = true });
                }
            }
            IsCanDeletedOrRename = WindowWorkpaceCommands.Count > 0;
        }

        /// <summary>Saves the current layout under the next free name "Layout N".</summary>
        public string SaveWindowWorkspace()
        {
            Directory.CreateDirectory(WindowWorkspaceDirectory);
            int number = 1;
            while (File.Exists(GetPath("Layout " + number)))
            {
                number++;
            }
            string path = GetPath("Layout " + number);
            window.SaveLayout(path);
            SettingApplyWindowWorkspaces();
            return path;
        }

        /// <summary>Renames a saved layout; false when the name is empty or taken.</summary>
        public bool RenameWindowWorkspace(ICommandModel workspace, string newName)
        {
            string path = workspace?.CommandParameter as string;
            if (path == null || string.IsNullOrWhiteSpace(newName) || newName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || File.Exists(GetPath(newName)))
            {
                return false;
            }
            File.Move(path, GetPath(newName));
            SettingApplyWindowWorkspaces();
            return true;
        }

        public void DeleteWindowWorkspace(ICommandModel workspace)
        {
            string path = workspace?.CommandParameter as string;
            if (path != null && File.Exists(path))
            {
                File.Delete(path);
            }
            SettingApplyWindowWorkspaces();
        }

        /// <summary>Shows the saved layouts to delete them.</summary>
        public void ManageWindowWorkspace()
        {
            var view = new ManageWindowWorkspaceView(this);
            var popup = new PopupWindowView { CustomContent = view, SizeToContent = SizeToContent.WidthAndHeight, Owner = Application.Current?.MainWindow };
            view.OnDeleteClick = DeleteWindowWorkspace;
            view.OnCloseClick = w => popup.Close();
            popup.ShowDialog();
        }

        private static string GetPath(string name)
        {
            return Path.Combine(WindowWorkspaceDirectory, name + LayoutExtension);
        }
    }
}
