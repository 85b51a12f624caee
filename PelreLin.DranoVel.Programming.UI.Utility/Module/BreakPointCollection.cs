using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Caliburn.Micro;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.UI.Utility.Module
{
    /// <summary>
    /// The breakpoints of one device and its debug state. Requests go to the controller through
    /// the DebugAdaptor; the list and the state change when the controller's answer comes back.
    /// </summary>
    public class BreakPointCollection : NotifyPropertyChangedModel
    {
        private readonly Func<ProgramLocation, string> getDescription;

        private DebugAdaptor debugAdaptor;

        public BreakPointCollection(DeviceInfoObject deviceInfoObject, Func<ProgramLocation, string> getDescription = null)
        {
            DeviceInfoObject = deviceInfoObject;
            this.getDescription = getDescription;
        }

        public DeviceInfoObject DeviceInfoObject { get; private set; }

        /// <summary>Finds a POU of the debugged project by name (set by the device; added for 117).</summary>
        public PelreLin.DranoVel.Programming.UI.Utility.Device.TryGetPouHandler<string, PelreLin.DranoVel.Programming.Project.Type.POU> PouManager_TryGetPouByName { get; set; }

        public ObservableCollection<BreakPointItem> SourceItems { get; } = new ObservableCollection<BreakPointItem>();

        public BreakPointItem SelectedItem
        {
            get { return GetProperty(() => SelectedItem); }
            set { SetProperty(() => SelectedItem, value); }
        }

        /// <summary>
        /// The task manager of the project being debugged (the task selector shows its tasks).
        /// </summary>
        public TaskManager TaskManager
        {
            get { return GetProperty(() => TaskManager); }
            set { SetProperty(() => TaskManager, value); }
        }

        /// <summary>
        /// The adaptor to the controller; its answers are followed while it is set.
        /// </summary>
        public DebugAdaptor DebugAdaptor
        {
            get { return debugAdaptor; }
            set
            {
                if (debugAdaptor == value)
                {
                    return;
                }
                if (debugAdaptor != null)
                {
                    debugAdaptor.ReceiveStartDebugStateEvent -= OnReceiveStartDebug;
                    debugAdaptor.ReceiveStopDebugStateEvent -= OnReceiveStopDebug;
                    debugAdaptor.ReceiveSetBreakPointStateEvent -= OnReceiveSetBreakPoint;
                    debugAdaptor.ReceiveUnsetBreakPointStateEvent -= OnReceiveUnsetBreakPoint;
                    debugAdaptor.ReceiveClearAllBreakPointsEvent -= OnReceiveClearAllBreakPoints;
                    debugAdaptor.ReceiveStartContinueRunEvent -= OnReceiveStartContinueRun;
                    debugAdaptor.ReceiveStopContinueRunEvent -= OnReceiveStopContinueRun;
                }
                debugAdaptor = value;
                if (debugAdaptor != null)
                {
                    debugAdaptor.ReceiveStartDebugStateEvent += OnReceiveStartDebug;
                    debugAdaptor.ReceiveStopDebugStateEvent += OnReceiveStopDebug;
                    debugAdaptor.ReceiveSetBreakPointStateEvent += OnReceiveSetBreakPoint;
                    debugAdaptor.ReceiveUnsetBreakPointStateEvent += OnReceiveUnsetBreakPoint;
                    debugAdaptor.ReceiveClearAllBreakPointsEvent += OnReceiveClearAllBreakPoints;
                    debugAdaptor.ReceiveStartContinueRunEvent += OnReceiveStartContinueRun;
                    debugAdaptor.ReceiveStopContinueRunEvent += OnReceiveStopContinueRun;
                }
                RaisePropertyChanged("DebugAdaptor");
                RaisePropertyChanged("CanDebugMode");
            }
        }

        public bool IsDebugMode
        {
            get { return GetProperty(() => IsDebugMode); }
            set { SetProperty(() => IsDebugMode, value); }
        }

        public bool IsContinueRun
        {
            get { return GetProperty(() => IsContinueRun); }
            set { SetProperty(() => IsContinueRun, value); }
        }

        /// <summary>
        /// The current step is in an inline ST block (stepping into it is not offered).
        /// </summary>
        public bool IsDebugInlineST { get; set; }

        public bool IsOnline
        {
            get { return DeviceInfoObject?.IsOnline == true; }
        }

        /// <summary>
        /// Debugging can be switched on or off: the device is online and has a debug adaptor.
        /// </summary>
        public bool CanDebugMode
        {
            get { return IsOnline && DebugAdaptor != null; }
        }

        /// <summary>
        /// The debug tool bar: debug mode, set/unset, clear all, next, step in/over/out, current
        /// step, continue run and stop.
        /// </summary>
        public IEnumerable<ICommandModel> CreateDebugToolBarCommands()
        {
            ICommandManager cm = IoC.Get<ICommandManager>();
            return new Type[]
            {
                typeof(SetDebugModeCommand),
                typeof(DeleteBreakPointCommand),
                typeof(ClearAllBreakPointCommand),
                typeof(NextBreakPointCommand),
                typeof(StepInCommand),
                typeof(StepOverCommand),
                typeof(StepOutCommand),
                typeof(GoToCurrentStepCommand),
                typeof(StartContinueRunCommand),
                typeof(StopContinueRunCommand),
            }.Select(t => (ICommandModel)cm.GetCommand(t)).Where(c => c != null).ToList();
        }

        public void OnStartDebug()
        {
            if (CanDebugMode && !IsDebugMode)
            {
                DebugAdaptor.StartDebug();
            }
        }

        public void OnStopDebug()
        {
            if (DebugAdaptor != null && IsDebugMode)
            {
                DebugAdaptor.StopDebug();
            }
        }

        public void OnStartContinueRun()
        {
            if (DebugAdaptor != null && IsDebugMode && !IsContinueRun)
            {
                DebugAdaptor.ContinueRun();
            }
        }

        public void OnStopContinueRun()
        {
            if (DebugAdaptor != null && IsContinueRun)
            {
                DebugAdaptor.StopContinueRun();
            }
        }

        public void OnClearAllBreakPoint()
        {
            if (DebugAdaptor != null && IsDebugMode)
            {
                DebugAdaptor.ClearAllBreakPoints();
            }
        }

        public void OnNextBreakPoint()
        {
            if (DebugAdaptor != null && IsDebugMode)
            {
                DebugAdaptor.NextBreakPoint();
            }
        }

        /// <summary>
        /// Asks the controller to set a breakpoint; it enters the list when the controller agrees.
        /// </summary>
        public void OnAddBreakPoint(ProgramLocation location)
        {
            if (DebugAdaptor != null && IsDebugMode && location != null && Find(location) == null)
            {
                DebugAdaptor.SetBreakPoint(location);
            }
        }

        /// <summary>
        /// Asks the controller to remove a breakpoint; it leaves the list when the controller agrees.
        /// </summary>
        public void OnDeleteBreakPoint(ProgramLocation location)
        {
            if (DebugAdaptor != null && IsDebugMode && location != null && Find(location) != null)
            {
                DebugAdaptor.UnsetBreakPoint(location);
            }
        }

        public void OnStepIntoBreakPoint()
        {
            if (DebugAdaptor != null && IsDebugMode)
            {
                DebugAdaptor.TraceInto();
            }
        }

        public void OnStepOverBreakPoint()
        {
            if (DebugAdaptor != null && IsDebugMode)
            {
                DebugAdaptor.StepOver();
            }
        }

        public void OnStepOutBreakPoint()
        {
            if (DebugAdaptor != null && IsDebugMode)
            {
                DebugAdaptor.StepOut();
            }
        }

        public void OnGoToCurrentStep()
        {
            if (DebugAdaptor != null && IsDebugMode)
            {
                DebugAdaptor.GoToCurrentStep();
            }
        }

        /// <summary>
        /// Takes the breakpoints the controller holds into the list again.
        /// </summary>
        public void OnReloadBreakPoint()
        {
            if (DebugAdaptor == null)
            {
                return;
            }
            SourceItems.Clear();
            foreach (ProgramLocationInfo info in DebugAdaptor.ReloadBreakPoints() ?? new List<ProgramLocationInfo>())
            {
                if (info?.Location != null && info.Status != ProgramLocationInfo.BreakPointStatus.Delete)
                {
                    Add(info.Location);
                }
            }
        }

        /// <summary>
        /// Opens the editor of the item's program at its location (through the handler the
        /// programming project sets).
        /// </summary>
        public void JumpTo(BreakPointItem item)
        {
            if (item?.ProgramLocation != null)
            {
                // A location with a member name is an SFC element; it opens through the SFC handler when one is set (123).
                if (!string.IsNullOrEmpty(item.ProgramLocation.MemberName) && SfcElementViewManager_OpenEditorAtProgramLocation != null)
                    SfcElementViewManager_OpenEditorAtProgramLocation(item.ProgramLocation);
                else
                    PouViewManager_OpenEditorAtProgramLocation?.Invoke(item.ProgramLocation);
            }
        }

        /// <summary>
        /// Set by the programming project: opens the editor at a location.
        /// </summary>
        public Action<ProgramLocation> PouViewManager_OpenEditorAtProgramLocation { get; set; }

        /// <summary>
        /// Set by the PLC device (123): opens the SFC element editor at a location.
        /// </summary>
        public Action<ProgramLocation> SfcElementViewManager_OpenEditorAtProgramLocation { get; set; }

        /// <summary>
        /// The language changed: the tool bar commands are built again by their readers.
        /// </summary>
        public void OnLanguageChanged()
        {
            RaisePropertyChanged("SourceItems");
        }

        /// <summary>
        /// The project closes: breakpoints, state and links to it are dropped.
        /// </summary>
        public void DetachProject()
        {
            SourceItems.Clear();
            SelectedItem = null;
            IsDebugMode = false;
            IsContinueRun = false;
            TaskManager = null;
            PouViewManager_OpenEditorAtProgramLocation = null;
            SfcElementViewManager_OpenEditorAtProgramLocation = null;
        }

        private BreakPointItem Find(ProgramLocation location)
        {
            return SourceItems.FirstOrDefault(x => x.ProgramLocation == location || x.ProgramLocation.IsSameDebugLoction(location));
        }

        private void Add(ProgramLocation location)
        {
            if (Find(location) == null)
            {
                string description = getDescription?.Invoke(location) ?? location.DisplayString;
                SourceItems.Add(new BreakPointItem(this, location, description));
            }
        }

        private void OnReceiveStartDebug(ResultStatus status)
        {
            if (status == ResultStatus.Success)
            {
                IsDebugMode = true;
                OnReloadBreakPoint();
            }
        }

        private void OnReceiveStopDebug(ResultStatus status)
        {
            if (status == ResultStatus.Success)
            {
                IsDebugMode = false;
                IsContinueRun = false;
                SourceItems.Clear();
            }
        }

        private void OnReceiveSetBreakPoint(ProgramLocation location, ResultStatus status)
        {
            if (status == ResultStatus.Success && location != null)
            {
                Add(location);
            }
        }

        private void OnReceiveUnsetBreakPoint(ProgramLocation location, ResultStatus status)
        {
            BreakPointItem item = location == null ? null : Find(location);
            if (status == ResultStatus.Success && item != null)
            {
                if (SelectedItem == item)
                {
                    SelectedItem = null;
                }
                SourceItems.Remove(item);
            }
        }

        private void OnReceiveClearAllBreakPoints(ResultStatus status)
        {
            if (status == ResultStatus.Success)
            {
                SelectedItem = null;
                SourceItems.Clear();
            }
        }

        private void OnReceiveStartContinueRun(ResultStatus status)
        {
            if (status == ResultStatus.Success)
            {
                IsContinueRun = true;
            }
        }

        private void OnReceiveStopContinueRun(ResultStatus status)
        {
            if (status == ResultStatus.Success)
            {
                IsContinueRun = false;
            }
        }
    }
}
