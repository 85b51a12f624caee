/*
 * Describes one entry of the recent-projects list: a name, a folder and a last-change text, with
 * change notifications for binding. Whenever the name or the folder is set, the full path is
 * recomputed by checking the disk for a project file with each supported extension in turn.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace PelreLin.DranoVel.Project
{
    public class RecentlyProjectData : NotifyPropertyChanged
    {
        private const string ProjectExtension = ".diade";

        private const string ProjectLibExtension = ".diadelib";

        private string _lastChange;

        private string _projectFullPath;

        private string _projectName;

        private string _projectPath;

        /// <summary>
        /// Extensions tried, in this order, by UpdateProjectFullPath; the static constructor builds
        /// them once and wraps them read-only.
        /// </summary>
        private static readonly ReadOnlyCollection<string> _supportedExtensions;

        public string LastChanged
        {
            get
            {
                return this._lastChange;
            }
            set
            {
                base.Set<string>(ref this._lastChange, value, "LastChanged");
            }
        }

        public string ProjectFullPath
        {
            get
            {
                return this._projectFullPath;
            }
            private set
            {
                base.Set<string>(ref this._projectFullPath, value, "ProjectFullPath");
            }
        }

        public string ProjectName
        {
            get
            {
                return this._projectName;
            }
            set
            {
                // Passing UpdateProjectFullPath to Set keeps ProjectFullPath in step with the
                // name; the ProjectPath setter does the same for the folder.
                base.Set<string>(ref this._projectName, value, new Action(this.UpdateProjectFullPath), "ProjectName");
            }
        }

        public string ProjectPath
        {
            get
            {
                return this._projectPath;
            }
            set
            {
                base.Set<string>(ref this._projectPath, value, new Action(this.UpdateProjectFullPath), "ProjectPath");
            }
        }

        static RecentlyProjectData()
        {
            List<string> strs = new List<string>()
            {
                ".diade",
                ".diadelib"
            };
            RecentlyProjectData._supportedExtensions = new ReadOnlyCollection<string>(strs);
        }

        /// <summary>
        /// A null name or path counts as empty. With path dir and name Demo, it checks
        /// dir\Demo.diade, then dir\Demo.diadelib, and takes the first that exists; if neither
        /// exists the result is dir\Demo.diadelib, so the computed path is never null.
        /// </summary>
        private void UpdateProjectFullPath()
        {
            string str = Path.Combine(this.ProjectPath ?? string.Empty, this.ProjectName ?? string.Empty);
            this.ProjectFullPath = RecentlyProjectData._supportedExtensions.Select<string, string>((string x) => str + x).FirstOrDefault<string>((string x) => File.Exists(x)) ?? str + RecentlyProjectData.ProjectLibExtension;
        }
    }
}
