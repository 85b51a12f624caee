/*
 * Holds the application's single open solution and raises its events again, so consumers subscribe
 * once here instead of to each solution. Assigning Solution detaches the old one and announces it
 * through SolutionClosed, then hooks the new one and raises SolutionCreated, plus
 * CurrentProjectChanged when the new one already has projects. Closing a project takes its devices
 * offline, removes the project from the solution's collection and disposes the devices.
 */
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.DranoVel.Common.Services;
using PelreLin.DranoVel.EventArg;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework.Mvvm;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;

namespace PelreLin.DranoVel.Project
{
    /// <summary>
    /// MEF shares one exported instance per container, so every importer of ISolutionManager sees
    /// the same open solution.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(ISolutionManager))]
    public class SolutionManager : ISolutionManager, INotifyPropertyChanged, IDisposable
    {
        private ISolution solution;

        /// <summary>
        /// True only when a solution is open and holds at least one project.
        /// </summary>
        public bool IsExistProject
        {
            get
            {
                bool flag = false;
                if (this.Solution?.Projects != null)
                {
                    if (this.Solution?.Projects.Count > 0)
                    {
                        flag = true;
                    }
                }
                return flag;
            }
        }

        public ISolution Solution
        {
            get
            {
                return this.solution;
            }
            set
            {
                // Assigning the same instance does nothing, and assigning null only closes the
                // current solution.
                if (this.solution != value)
                {
                    if (this.solution != null)
                    {
                        this.CloseSolution();
                    }
                    this.solution = value;
                    if (this.solution != null)
                    {
                        this.OnSetSolution(this.solution);
                    }
                }
            }
        }

        public event ItemChangedEventHandler SolutionClosed;

        public event ItemChangedEventHandler SolutionCreated;

        public event SelectedItemChangedEventHandler CurrentProjectChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        public event Action DirectoryChange;

        public event Action CurrentProjectDeviceOnlineChanged;

        private void Solution_CurrentProjectChanged(object sender, SelectedItemChangedEventArgs e)
        {
            SelectedItemChangedEventHandler currentProjectChanged = this.CurrentProjectChanged;
            if (currentProjectChanged != null)
            {
                currentProjectChanged(sender, e);
            }
        }

        private void Solution_DirectoryChanged()
        {
            Action directoryChange = this.DirectoryChange;
            if (directoryChange != null)
            {
                directoryChange();
            }
        }

        private void Solution_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Passes on the solution as sender, not this manager.
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(sender, e);
            }
        }

        private void Solution_ProjectDeviceOnlineChanged()
        {
            Action currentProjectDeviceOnlineChanged = this.CurrentProjectDeviceOnlineChanged;
            if (currentProjectDeviceOnlineChanged != null)
            {
                currentProjectDeviceOnlineChanged();
            }
        }

        /// <summary>
        /// The cast requires the solution object to implement INotifyPropertyChanged, which
        /// Solution does. SolutionCreated is raised after the handlers are hooked, and the first
        /// CurrentProjectChanged reports null as the previous project.
        /// </summary>
        protected void OnSetSolution(ISolution solution)
        {
            solution.CurrentProjectChanged += new SelectedItemChangedEventHandler(this.Solution_CurrentProjectChanged);
            ((INotifyPropertyChanged)solution).PropertyChanged += new PropertyChangedEventHandler(this.Solution_PropertyChanged);
            solution.DirectoryChanged += new Action(this.Solution_DirectoryChanged);
            solution.CurrentProjectDeviceOnlineChanged += new Action(this.Solution_ProjectDeviceOnlineChanged);
            ItemChangedEventHandler solutionCreated = this.SolutionCreated;
            if (solutionCreated != null)
            {
                solutionCreated(this, new ItemChangedEventArgs(this, solution));
            }
            if (solution.Projects.Count > 0)
            {
                SelectedItemChangedEventHandler currentProjectChanged = this.CurrentProjectChanged;
                if (currentProjectChanged != null)
                {
                    currentProjectChanged(this, new SelectedItemChangedEventArgs(this, null, solution.CurrentProject));
                }
            }
        }

        /// <summary>
        /// Solution.Create loads the file when it exists and saves in either case, so opening also
        /// rewrites the file. Because the old solution is closed first, the Solution setter finds
        /// nothing left to close.
        /// </summary>
        public ISolution CreateSolution(string fullPath)
        {
            if (this.solution != null)
            {
                this.CloseSolution();
            }
            this.Solution = PelreLin.DranoVel.Project.Solution.Create(fullPath);
            return this.solution;
        }

        /// <summary>
        /// Same as CreateSolution; an existing file is loaded through Solution.Create.
        /// </summary>
        public ISolution OpenSolution(string fullPath)
        {
            return this.CreateSolution(fullPath);
        }

        public void CloseSolution()
        {
            if (this.solution != null)
            {
                // Unsubscribing with newly built delegates works because delegates for the same
                // method and target compare equal.
                this.solution.CurrentProjectChanged -= new SelectedItemChangedEventHandler(this.Solution_CurrentProjectChanged);
                ((INotifyPropertyChanged)this.solution).PropertyChanged -= new PropertyChangedEventHandler(this.Solution_PropertyChanged);
                this.solution.DirectoryChanged -= new Action(this.Solution_DirectoryChanged);
                this.solution.CurrentProjectDeviceOnlineChanged -= new Action(this.Solution_ProjectDeviceOnlineChanged);
                ItemChangedEventHandler solutionClosed = this.SolutionClosed;
                if (solutionClosed != null)
                {
                    solutionClosed(this, new ItemChangedEventArgs(this, this.solution));
                }
                // The closed solution is only detached here; it is not disposed.
                this.solution = null;
            }
        }

        public void AddProject(IProject project)
        {
            if (this.solution == null)
            {
                // With no open solution, one is created under the project's own folder and file
                // name before the project is added.
                string str = System.IO.Path.Combine(project.Directory, project.FileName);
                this.Solution = PelreLin.DranoVel.Project.Solution.Create(str);
            }
            // Adding goes through the solution's collection handler, which makes the project
            // current when none was.
            this.Solution.Projects.Add(project);
        }

        public void CloseProject()
        {
            if (this.solution?.CurrentProject != null)
            {
                this.CloseProject(this.solution.CurrentProject);
            }
        }

        /// <summary>
        /// Needs an open solution. Online devices are taken offline and the project checks its
        /// device functions before removal; removal picks a new current project if needed, and
        /// devices that implement IDisposable are disposed last.
        /// </summary>
        public void CloseProject(IProject project)
        {
            if (project.Devices.Count<IDevice>() > 0)
            {
                if (project.Devices.Any<IDevice>((IDevice x) => x.IsOnLine))
                {
                    foreach (IDevice device in project.Devices.Where<IDevice>((IDevice x) => x.IsOnLine))
                    {
                        device.Offline();
                    }
                }
                project.CheckDeviceFunctionsBeforeClose();
            }
            this.Solution.Projects.Remove(project);
            if (project.Devices.Count<IDevice>() > 0)
            {
                foreach (IDevice device in project.Devices)
                {
                    if (device is IDisposable)
                    {
                        (device as IDisposable).Dispose();
                    }
                }
            }
        }

        public void CloseAllProject()
        {
            if (this.solution != null && this.solution.Projects.Count > 0)
            {
                // A copy is iterated because CloseProject removes each project from the live
                // collection, and changing a collection while enumerating it throws.
                foreach (IProject project in new List<IProject>(this.solution.Projects))
                {
                    this.CloseProject(project);
                }
            }
            // Runs even when no solution is open.
            DeviceManager.ClearAllDevice();
        }

        /// <summary>
        /// Removes the device from the project's items, then disposes it; the device must implement
        /// IDisposable.
        /// </summary>
        public void RemoveDevice(IProject project, IDevice device)
        {
            project.Items.Remove(device);
            (device as IDisposable).Dispose();
        }

        /// <summary>
        /// Uses the current project, so an open solution with a current project is required.
        /// </summary>
        public void RemoveDevice(IDevice device)
        {
            this.RemoveDevice(this.solution.CurrentProject, device);
        }

        public void Dispose()
        {
        }
    }
}
