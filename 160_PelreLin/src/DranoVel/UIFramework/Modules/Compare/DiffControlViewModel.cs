/*
 * A document-panel view model holding a left and a right diff source together with the DiffManager
 * it reports to. The constructor sets both sides through their properties, so change notifications
 * are raised. It also gives the panel a new GlobalId and subscribes the panel's own Activated,
 * Inactivated and Closed events. When the panel is activated, the manager's ActiveView is pointed
 * at it, and OnDispose removes the three subscriptions again. Navigation, sync, accept and binding
 * members are virtual no-ops for subclasses to override, and both Can…Execute checks return true
 * in this class.
 */
using PelreLin.DranoVel.UIFramework.Modules.Compare;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using System;

namespace PelreLin.DranoVel.UIFramework.Modules.Compare
{
    public class DiffControlViewModel : DocumentPanelViewModel
    {
        #region Variables

        private DiffManager manager;
        private IDiff leftContent;
        private IDiff rightContent;

        #endregion Variables

        #region Constructor

        /// <summary>
        /// The panel subscribes to its own events here, so the handlers live as long as the object;
        /// OnDispose is the matching step that detaches them.
        /// </summary>
        public DiffControlViewModel(DiffManager manager, IDiff LeftContent, IDiff RightContent)
        {
            this.manager = manager;
            this.LeftContent = LeftContent;
            this.RightContent = RightContent;
            GlobalId = Guid.NewGuid();

            RegisterLayoutPanelEvent(this);
        }

        #endregion Constructor

        #region Functions

        /// <summary>
        /// Empty virtual hooks; a selectLine of -1 is the default passed when the caller names no
        /// line.
        /// </summary>
        public virtual void OnNext(int selectLine = -1)
        {
        }

        public virtual void OnPrevious(int selectLine = -1)
        {
        }

        public virtual void SyncCompareResult()
        {
        }

        public virtual void OnAcceptDiff()
        {
        }

        public virtual void BindingEventHandler()
        {
        }

        public virtual void UnBindingEventHandler()
        {
        }

        public virtual bool CanNextExecute()
        {
            return true;
        }

        public virtual bool CanPreviousExecute()
        {
            return true;
        }

        /// <summary>
        /// Attaches the three handlers to the given panel; each call adds them again, so a panel
        /// registered twice gets duplicate handlers until it is unregistered twice.
        /// </summary>
        public void RegisterLayoutPanelEvent(ILayoutPanel layoutPanel)
        {
            layoutPanel.Activated += LayoutPanel_Activated;
            layoutPanel.Inactivated += LayoutPanel_Inactivated;
            layoutPanel.Closed += LayoutPanel_Closed;
        }

        public void UnregisterLayoutPanelEvent(ILayoutPanel layoutPanel)
        {
            layoutPanel.Activated -= LayoutPanel_Activated;
            layoutPanel.Inactivated -= LayoutPanel_Inactivated;
            layoutPanel.Closed -= LayoutPanel_Closed;
        }

        /// <summary>
        /// Acts only when the sender is a DiffControlViewModel, making it the manager's active
        /// view; other senders are ignored.
        /// </summary>
        private void LayoutPanel_Activated(object sender, EventArgs e)
        {
            if (sender is DiffControlViewModel)
            {
                this.Manager.ActiveView = sender as DiffControlViewModel;
            }
        }

        private void LayoutPanel_Inactivated(object sender, EventArgs e)
        {
        }

        private void LayoutPanel_Closed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Undoes the registration done in the constructor.
        /// </summary>
        protected override void OnDispose()
        {
            UnregisterLayoutPanelEvent(this);
        }

        #endregion Functions

        #region Properties

        protected override LayoutPanelPosition WorkspaceName
        {
            get
            {
                return LayoutPanelPosition.Left;
            }
        }

        public override string ObjectName
        {
            get { return "DIffControlPanel"; }
        }

        public IDiff LeftContent { get => leftContent; set { leftContent = value; RaisePropertyChanged("LeftContent"); } }
        public IDiff RightContent { get => rightContent; set { rightContent = value; RaisePropertyChanged("RightContent"); } }
        public string IgnoredDevName { get; set; }
        public DiffManager Manager { get => manager; }
        public bool IsProjectClosing { get; set; }
        /// <summary>
        /// Each side counts as visible exactly when its content is non-null.
        /// </summary>
        public bool LeftVisable { get { return LeftContent != null; } }
        public bool RightVisable { get { return RightContent != null; } }
        public Guid GlobalId { get; set; }
        public object Content { get; set; }

        #endregion Properties
    }
}
