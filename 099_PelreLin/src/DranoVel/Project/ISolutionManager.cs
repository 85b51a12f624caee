/*
 * Owns the one open solution: creating, opening and closing it, adding and closing projects, and
 * removing devices. Events pass solution lifetime, current project, directory and device online
 * changes on to listeners.
 */
using PelreLin.DranoVel.UIFramework;
using System.ComponentModel;
using PelreLin.DranoVel.EventArg;
using PelreLin.DranoVel.Product.Device;

namespace PelreLin.DranoVel.Project
{
    public interface ISolutionManager : INotifyPropertyChanged
    {
        event ItemChangedEventHandler SolutionCreated;

        event ItemChangedEventHandler SolutionClosed;

        event SelectedItemChangedEventHandler CurrentProjectChanged;

        event System.Action DirectoryChange;

        event System.Action CurrentProjectDeviceOnlineChanged;

        ISolution Solution { get; set; }

        bool IsExistProject { get; }

        ISolution CreateSolution(string fullPath);

        ISolution OpenSolution(string fullPath);

        void CloseSolution();

        void AddProject(IProject project);

        void CloseProject();

        void CloseProject(IProject project);

        void CloseAllProject();

        void RemoveDevice(IDevice device);

        /// <summary>
        /// The overload without a project works on a project the manager picks itself; this one
        /// names the target project.
        /// </summary>
        void RemoveDevice(IProject project, IDevice device);
    }
}
