using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.UIFramework.Modules.Layout
{
    /// <summary>
    /// View model of a dockable panel. The panel docks into the layout group named by the
    /// Description of its WorkspaceName (LeftHost, BottomHost, ...). Open, Close, Activate and
    /// Inactivate set the state flags and raise the matching events, which the layout manager
    /// follows.
    /// </summary>
    public abstract class LayoutPanelViewModel : UIViewModelBase, ILayoutPanel
    {
        private bool isActive;
        private bool isClosed;
        private bool isOpened;
        private bool autoHidden;
        private object content;
        private object toolTip;

        protected LayoutPanelViewModel()
        {
            ContentId = Guid.NewGuid();
            AllowActivate = true;
            AllowClose = true;
            AllowContextMenu = true;
            AllowDock = true;
            AllowDrag = true;
            AllowFloat = true;
            AllowHide = true;
            AllowMove = true;
            ShowCaptionImage = true;
            ShowPinButton = true;
            Pinned = true;
            CloseCommand = DelegateCommandFactory.Create(Close);
        }

        public event EventHandler Activated;

        public event EventHandler Closed;

        public event EventHandler Inactivated;

        public event EventHandler<LoadStateEventArgs> LoadStateEvent;

        public event EventHandler Opened;

        /// <summary>The layout group the panel docks into.</summary>
        protected abstract LayoutPanelPosition WorkspaceName { get; }

        /// <summary>The panel's name in saved layouts; the type's name unless a panel names itself.</summary>
        public virtual string ObjectName => GetType().Name;

        public bool AllowActivate { get; set; }

        public bool AllowClose { get; set; }

        public bool AllowContextMenu { get; set; }

        public bool AllowDock { get; set; }

        public bool AllowDrag { get; set; }

        public bool AllowFloat { get; set; }

        public bool AllowHide { get; set; }

        public bool AllowMove { get; set; }

        public bool ShowCaptionImage { get; set; }

        public bool IsPreview { get; set; }

        public bool Pinned { get; set; }

        public bool ShowPinButton { get; set; }

        public ICommand CloseCommand { get; set; }

        public virtual object ContentId { get; set; }

        private string targetName;

        public string TargetName
        {
            get
            {
                if (targetName == null)
                {
                    FieldInfo position = typeof(LayoutPanelPosition).GetField(WorkspaceName.ToString());
                    targetName = position.GetCustomAttribute<DescriptionAttribute>()?.Description ?? string.Empty;
                }
                return targetName;
            }
            set { targetName = value; }
        }

        public bool AutoHidden
        {
            get { return autoHidden; }
            set { Set(ref autoHidden, value); }
        }

        public object Content
        {
            get { return content; }
            set { Set(ref content, value); }
        }

        public object ToolTip
        {
            get { return toolTip; }
            set { Set(ref toolTip, value); }
        }

        public bool IsActive
        {
            get { return isActive; }
            set
            {
                if (Set(ref isActive, value))
                {
                    if (value) OnActivate();
                    (value ? Activated : Inactivated)?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>Called when the panel becomes the active one, before Activated is raised.</summary>
        protected virtual void OnActivate()
        {
        }

        public bool IsClosed
        {
            get { return isClosed; }
            set
            {
                if (Set(ref isClosed, value) && value)
                {
                    OnClosed();
                }
            }
        }

        /// <summary>Called when the panel is marked closed (the layout manager closes it).</summary>
        protected virtual void OnClosed()
        {
        }

        public bool IsOpened
        {
            get { return isOpened; }
            set { Set(ref isOpened, value); }
        }

        public void Activate()
        {
            IsActive = true;
        }

        public void Inactivate()
        {
            IsActive = false;
        }

        public void Open()
        {
            IsClosed = false;
            IsOpened = true;
            Opened?.Invoke(this, EventArgs.Empty);
        }

        public void Close()
        {
            IsActive = false;
            IsOpened = false;
            Closed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Puts the panel back into its default state: shown, docked and pinned.</summary>
        public virtual void Reset()
        {
            IsClosed = false;
            AutoHidden = false;
            Pinned = true;
        }

        /// <summary>Reports a step of the panel's long load to the layout manager.</summary>
        protected void SetLoadState(LoadStateEventArgs e)
        {
            LoadStateEvent?.Invoke(this, e);
        }
    }
}
