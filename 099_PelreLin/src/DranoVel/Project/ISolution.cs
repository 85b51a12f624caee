/*
 * Describes a solution that holds its projects in an observable collection and tracks one current
 * project. Its state is loaded from or appended to XML, GetLatestSolution returns it as a
 * Project_Solution, and LoadProjectStructure builds the project structure from one, returning
 * success.
 */
using PelreLin.DIAStudio.IO;
using PelreLin.DranoVel.UIFramework;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml.Linq;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.EventArg;

namespace PelreLin.DranoVel.Project
{
    public interface ISolution : IFileInfo, INotifyPropertyChanged
    {
        #region Property

        object ContentID { get; }
        string DisplayName { get; set; }

        ObservableCollection<IProject> Projects { get; }

        IProject CurrentProject { get; }
        #endregion

        #region Event

        event SelectedItemChangedEventHandler CurrentProjectChanged;

        event Action DirectoryChanged;
        #endregion

        event Action CurrentProjectDeviceOnlineChanged;

        /// <summary>
        /// Public raiser for CurrentProjectDeviceOnlineChanged, so code outside the solution can
        /// forward device online changes.
        /// </summary>
        void OnCurrentProjectDeviceOnlineChanged();

        void AppendXml(XElement source);
        Project_Solution GetLatestSolution();
        void LoadXml(XElement source);
        bool LoadProjectStructure(Project_Solution solution);
    }
    /// <summary>
    /// A handler for project node creation, with the usual sender plus event-args shape.
    /// </summary>
    public delegate void ProjectNodeCreatedEventHandler(object sender, ProjectNodeCreatedEventArgs e);
}
