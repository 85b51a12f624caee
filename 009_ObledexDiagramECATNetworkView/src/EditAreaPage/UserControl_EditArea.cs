/*
 * Shows the per-node EtherCAT settings editor: an outer tab control with one hidden-header
 * "EtherCAT" page that hosts an inner tab control of feature pages, such as general, PDO mapping,
 * modules and distributed clocks. The constructor builds every page once, and RealUpdateFocus then
 * shows, hides and refreshes pages to suit the focused node, whether the network's master or a
 * slave. The focused node is held in one shared BuildingBlock that is passed to the child pages.
 * While a slave is focused, the editor listens to that node's PropertyChanged event so that the
 * hot-connect page can be added or removed when its group changes.
 */
#region using

using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Threading;
using SolsaVel.Common.Logger;
using SolsaVel.Common.Utility;
using SolsaVel.Common.CustomUI;
using SolsaVel.Define.Enum;
using SolsaVel.Network.EtherCAT;
using SolsaVel.ProjectFile.V0008;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using Obledex.Diagram.ECAT.NetworkView.EditAreaPage.AdvancedOptions;
using Obledex.Diagram.ECAT.NetworkView.EditAreaPage.HotConnect;
using Obledex.Diagram.ECAT.NetworkView.EditAreaPage.InitCommands;
using Obledex.Diagram.ECAT.NetworkView.EditAreaPage.PdoMapping;

#endregion using

namespace Obledex.Diagram.ECAT.NetworkView.EditAreaPage
{
    /// <summary>
    /// Implements ISkinChangeable so a host can push skin changes, which ChangeSkin forwards to the
    /// hosted pages.
    /// </summary>
    public class UserControl_EditArea : DevExpress.XtraEditors.XtraUserControl, ISkinChangeable
    {
        #region - WinProxy -

        /// <summary>
        /// Win32 message id sent for keys pressed with Alt held, which is how Alt+F4 arrives.
        /// </summary>
        private const int WM_SYSKEYDOWN = 0x0104;

        /// <summary>
        /// Win32 message id for an ordinary key press, used here to catch Escape.
        /// </summary>
        private const int WM_KEYDOWN = 0x0100;

        #endregion - WinProxy -

        private readonly Network _network;

        private readonly UiParameters _uiParameters;

        /// <summary>
        /// Set to the WPF application's dispatcher only when a WPF Application exists; when it is
        /// null, focus updates run directly on the calling thread.
        /// </summary>
        private readonly Dispatcher _dispatcher;

        /// <summary>
        /// A single readonly instance whose contents are overwritten by CopyFrom on each focus
        /// change; the same object is passed to the child pages' UpdateFocus calls. Its NodeId
        /// still holds the previous node at the start of RealUpdateFocus, which is how the old
        /// event subscription is found.
        /// </summary>
        private readonly BuildingBlock _currentFocus = new BuildingBlock();

        private DevExpress.XtraTab.XtraTabPage _ecatTab;

        private DevExpress.XtraTab.XtraTabControl _pageControl;

        /// <summary>
        /// Only SetUiState changes this value.
        /// </summary>
        public UiState UiState { get; private set; } = UiState.Normal;

        #region - Public Methods -

        public UserControl_EditArea(Network network, UiParameters uiParameters)
        {
            // The fields are assigned before InitializeComponent and CreatePage because CreatePage
            // passes them to every child page.
            _uiParameters = uiParameters;
            _network = network;
            // InitializeComponent must run first, since it creates TabPageControl, which
            // CreatePage fills.
            InitializeComponent();

            if (System.Windows.Application.Current != null)
            {
                _dispatcher = System.Windows.Application.Current.Dispatcher;
            }

            // CreatePage assigns _ecatTab and _pageControl, and the header styling and ChangeSkin
            // below both depend on them.
            CreatePage();

            if (HideUpperTabHeader)
            {
                this.TabPageControl.BorderStyle = BorderStyles.NoBorder;
                this.TabPageControl.BorderStylePage = BorderStyles.NoBorder;
                this.TabPageControl.LookAndFeel.Style = LookAndFeelStyle.Flat;
                this.TabPageControl.LookAndFeel.UseDefaultLookAndFeel = false;
                this.TabPageControl.ShowTabHeader = DefaultBoolean.False;
                var skin = CommonSkins.GetSkin(UserLookAndFeel.Default);

                // The brush matches the skin's Control color, so the hidden-header page blends
                // with the surrounding chrome.
                _backgroundBrush = new SolidBrush(
                    skin.TranslateColor(SystemColors.Control));
                // The handler reads _backgroundBrush at paint time, so when ChangeSkin later
                // replaces the field, the next paint uses the new color.
                this._ecatTab.Paint += (s, e) =>
                    {
                        e.Graphics.FillRectangle(_backgroundBrush, e.ClipRectangle);
                    };
            }

            // ChangeSkin also rebuilds _backgroundBrush, so the brush created just above is
            // replaced straight away.
            ChangeSkin();
        }

        private Brush _backgroundBrush;
        private DevExpress.XtraTab.XtraTabPage _tabPdoMapping;
        private PdoMapping.UserControl_PdoMapping _ucPdoMapping;
        private DevExpress.XtraTab.XtraTabPage _tabInitCommands;
        private InitCommands.UserControl_InitCommands _ucInitCommands;
        private DevExpress.XtraTab.XtraTabPage _tabHotConnect;
        private HotConnect.UserControl_HotConnect _ucHotConnect;
        private DevExpress.XtraTab.XtraTabPage _tabSlaveCoeObjectDictionary;
        private UserControl_SlaveCoeObjectDictionary _ucSlaveCoeObjectDictionary;
        private UserControl_IOMapping _ucIOMapping;
        private DevExpress.XtraTab.XtraTabPage _tabIOMapping;
        private UserControl_Modules _ucModules;
        private DevExpress.XtraTab.XtraTabPage _tabModules;
        private UserControl_General_Slave _ucSlaveGeneral;
        private DevExpress.XtraTab.XtraTabPage _tabSlaveGeneral;
        private UserControl_General_Master _ucMasterGeneral;
        private DevExpress.XtraTab.XtraTabPage _tabMasterGeneral;
        private UserControl_DistributedClocks _ucDistributedClock;
        private DevExpress.XtraTab.XtraTabPage _tabDistributedClock;
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraTab.XtraTabPage _tabMasterCoeObjectDictionary;
        private UserControl_MasterCoeObjectDictionary _ucMasterCoeObjectDictionary;
        private DevExpress.XtraTab.XtraTabControl TabPageControl;
        private AdvancedOptions.UserControl_AdvancedOptions _ucAdvancedOptions;
        private DevExpress.XtraTab.XtraTabPage _tabAdvancedOptions;
        /// <summary>
        /// When this panel is floating, Escape, Alt+F4 or clearing the focus closes it; when it is
        /// docked or null, those actions leave it alone.
        /// </summary>
        public DevExpress.XtraBars.Docking.DockPanel ParentPanel { get; set; }

        /// <summary>
        /// Always true, so the outer tab header is always hidden and only the inner page tabs are
        /// visible.
        /// </summary>
        private bool HideUpperTabHeader => true;

        /// <summary>
        /// Entry point for focus changes. When a WPF dispatcher exists, the update is marshalled
        /// with the synchronous Invoke, so the caller waits until the pages have been updated.
        /// </summary>
        public void UpdateFocus(BuildingBlock focus)
        {
            if (_dispatcher == null)
            {
                RealUpdateFocus(focus);
            }
            else
            {
                _dispatcher.Invoke((Delegate)new Action(() => RealUpdateFocus(focus))); // Mono's WindowsBase has no Invoke(Action)
            }
        }

        /// <summary>
        /// Public, so a caller already on the right thread can call it directly and skip the
        /// dispatcher.
        /// </summary>
        public void RealUpdateFocus(BuildingBlock focus)
        {
            // Returning early on an unchanged focus also prevents a second PropertyChanged
            // subscription to the same node, which would run the hot-connect update twice for each
            // change.
            if (focus.Equals(_currentFocus))
            {
                return;
            }

            // Only slave nodes are subscribed in the slave branch, so the previous node is
            // unsubscribed only when it was not the master. If the previous NodeId matches no
            // node, FirstOrDefault returns null and nothing is detached.
            if (_network.MasterNode.Id != _currentFocus.NodeId)
            {
                var f = _network.Nodes.FirstOrDefault(x => x.Id == _currentFocus.NodeId);

                if (f is NodeInfo_ECAT_DeviceBase _deviceBase)
                {
                    _deviceBase.PropertyChanged -= DeviceNode_PropertyChanged;
                }
            }

            // Unsubscribing must happen before this copy, because afterwards _currentFocus no
            // longer holds the previous node id.
            _currentFocus.CopyFrom(focus);

            try
            {
                // Layout is suspended while many pages toggle visibility, to avoid repeated
                // relayouts; the finally block resumes it even on the early return below.
                this.SuspendLayout();

                // A default NodeId means nothing is selected: a floating panel is closed, and the
                // editor hides itself without refreshing any page.
                if (focus.NodeId == default)
                {
                    if (this.ParentPanel != null)
                        if (this.ParentPanel.Dock == DevExpress.XtraBars.Docking.DockingStyle.Float)
                            this.ParentPanel.Close();

                    this.Visible = false;
                    return;
                }

                this.Visible = true;
                // 決定各tabpage是否要隱藏
                if (_network.MasterNode.Id == focus.NodeId)
                {
                    // 當選中Master時，隱藏以下頁面
                    _tabInitCommands.PageVisible = false;
                    // Master focus: slave-only pages are hidden, and only the master pages and the
                    // optional IO mapping page stay visible.
                    _tabDistributedClock.PageVisible = false;
                    _tabSlaveGeneral.PageVisible = false;
                    _tabAdvancedOptions.PageVisible = false;
                    _tabPdoMapping.PageVisible = false;
                    _tabModules.PageVisible = false;
                    _tabSlaveCoeObjectDictionary.PageVisible = false;

                    // _tabIOMapping is null when CreatePage skipped it because ShowIoMapping was
                    // off, so every use is guarded.
                    if (_tabIOMapping != null)
                    {
                        _tabIOMapping.PageVisible = true;
                    }

                    _tabMasterGeneral.PageVisible = true;
                    _tabMasterCoeObjectDictionary.PageVisible = true;

                    // 當選中Master時，更新以下頁面
                    _ucMasterGeneral.UpdateFocus();
                    _ucMasterCoeObjectDictionary.UpdateFocus();
                    if (_ucIOMapping != null)
                    {
                        _ucIOMapping.UpdateFocus(_currentFocus);
                    }
                    // The master general page is selected on every switch to the master, so a
                    // slave page left selected cannot stay in front while hidden.
                    _pageControl.SelectedTabPage = _tabMasterGeneral;

                    // The master never belongs to a hot-connect group, so any hot-connect page
                    // left from a previous slave is removed, and both references are cleared so
                    // that UpdateHotConnetGroupPage can rebuild them later.
                    if ((_tabHotConnect != null))
                    {
                        _pageControl.TabPages.Remove(_tabHotConnect);
                        _ucHotConnect = null;
                        _tabHotConnect = null;
                    }
                }
                else
                {
                    // 當選中Slave時，顯示以下頁面
                    _tabSlaveGeneral.PageVisible = true;
                    // Slave focus: the pages common to all slaves are shown. The distributed clock
                    // and modules pages are decided below, per device.
                    _tabPdoMapping.PageVisible = true;
                    _tabInitCommands.PageVisible = true;
                    _tabSlaveCoeObjectDictionary.PageVisible = true;
                    _tabAdvancedOptions.PageVisible = true;

                    // 當選中Slave時，不顯示以下頁面
                    _tabMasterGeneral.PageVisible = false;
                    _tabMasterCoeObjectDictionary.PageVisible = false;
                    if (_tabIOMapping != null)
                    {
                        _tabIOMapping.PageVisible = true;
                    }

                    // 當選中Slave時，更新以下頁面
                    _ucSlaveGeneral.UpdateFocus(_currentFocus);
                    _ucPdoMapping.UpdateFocus(_currentFocus);
                    _ucInitCommands.UpdateFocus(_currentFocus);
                    _ucSlaveCoeObjectDictionary.UpdateFocus(_currentFocus);
                    // Each page receives the same _currentFocus instance that was filled by
                    // CopyFrom.
                    _ucAdvancedOptions.UpdateFocus(_currentFocus);

                    // The node is looked up again by id, since BuildingBlock only carries the id
                    // and the node object is needed both for the event and for its Group.
                    var f = _network.Nodes.FirstOrDefault(x => x.Id == _currentFocus.NodeId);

                    if (f is NodeInfo_ECAT_DeviceBase _deviceBase)
                    {
                        // This subscription is removed at the start of the next RealUpdateFocus
                        // that moves focus away from this node.
                        _deviceBase.PropertyChanged += DeviceNode_PropertyChanged;
                        this.UpdateHotConnetGroupPage(_deviceBase);
                    }

                    // Only a NodeInfo_ECAT_Device in the Slaves list whose DistributedClock
                    // reports support shows this page. Any other node keeps it hidden and its
                    // control is not refreshed.
                    if (this.IsSupportDistributedClock(_currentFocus))
                    {
                        _tabDistributedClock.PageVisible = true;
                        _ucDistributedClock.UpdateFocus(_currentFocus);
                    }
                    else
                    {
                        _tabDistributedClock.PageVisible = false;
                    }

                    if (_ucIOMapping != null)
                    {
                        _ucIOMapping.UpdateFocus(_currentFocus);
                    }

                    // The modules page is shown only for devices that report slot information, and
                    // it is refreshed only in that case.
                    if (this.HasSlotsInfo(focus))
                    {
                        this._tabModules.PageVisible = true;
                        this._ucModules.UpdateFocus(focus);
                    }
                    else
                    {
                        this._tabModules.PageVisible = false;
                    }
                }
            }
            finally
            {
                this.ResumeLayout();
            }
        }

        /// <summary>
        /// Runs before child controls handle the key, so Escape or Alt+F4 pressed anywhere inside
        /// the editor reach this handler first.
        /// </summary>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            // For key messages, WParam carries the virtual key code, so it can be compared with
            // the Keys values directly.
            int virtualKeyCode = m.WParam.ToInt32();

            if ((m.Msg == WM_SYSKEYDOWN) && (virtualKeyCode == (int)Keys.F4))
            {
                // AltF4 Pressed
                if (this.ParentPanel != null)
                    if (this.ParentPanel.Dock == DevExpress.XtraBars.Docking.DockingStyle.Float)
                        this.ParentPanel.Close();

                // Returns true even when the panel is docked or null, so Alt+F4 is always consumed
                // here and never reaches the child controls.
                return true;
            }
            else if ((m.Msg == WM_KEYDOWN) && (virtualKeyCode == (int)Keys.Escape))
            {
                // Escape Pressed
                if (this.ParentPanel != null)
                    if (this.ParentPanel.Dock == DevExpress.XtraBars.Docking.DockingStyle.Float)
                        this.ParentPanel.Close();

                // Escape is also consumed whether or not a floating panel was closed.
                return true;
            }

            return base.ProcessKeyPreview(ref m);
        }

        #endregion - Public Methods -

        #region - Private Methods -

        /// <summary>
        /// Handles PropertyChanged from the focused slave node. Only a change to "Group" matters,
        /// because group membership decides whether the hot-connect page exists.
        /// </summary>
        private void DeviceNode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is NodeInfo_ECAT_DeviceBase _deviceBase))
            {
                return;
            }

            if (e.PropertyName == "Group")
            {
                this.UpdateHotConnetGroupPage(_deviceBase);
            }
        }

        /// <summary>
        /// A node that has no group, or that is not its group's master, gets no hot-connect page,
        /// and an existing page is removed. A group master gets the page, created only if it does
        /// not exist yet, and the page is refreshed on every call.
        /// </summary>
        private void UpdateHotConnetGroupPage(NodeInfo_ECAT_DeviceBase deviceBase)
        {
            // Check group page visible or not.
            if ((deviceBase.Group == null) || (!deviceBase.Group.IsGroupMaster))
            {
                if ((_tabHotConnect != null))
                {
                    _pageControl.TabPages.Remove(_tabHotConnect);
                    _ucHotConnect = null;
                    _tabHotConnect = null;
                }
            }
            else
            {
                // Both references are cleared together wherever the page is removed, so checking
                // both means the page is built once and reused while the focus stays on group
                // masters.
                if ((_tabHotConnect == null) && (_ucHotConnect == null))
                {
                    _ucHotConnect = new HotConnect.UserControl_HotConnect(_network)
                    {
                        Dock = DockStyle.Fill,
                    };

                    _tabHotConnect = new DevExpress.XtraTab.XtraTabPage()
                    {
                        Text = _ucHotConnect.Caption,
                        Dock = DockStyle.Fill,
                    };

                    _tabHotConnect.Controls.Add(_ucHotConnect);
                    _tabHotConnect.AutoScroll = true;
                    // 870x350 is a logical size converted to device pixels, so the page scrolls
                    // instead of squashing its content on high-DPI displays.
                    _tabHotConnect.AutoScrollMinSize = DPI.LogicalToDeviceUnits(
                        new Size(870, 350));

                    _pageControl.TabPages.Add(_tabHotConnect);
                }

                // Runs for both a newly created page and an existing one, so switching between two
                // group-master slaves refreshes the reused page.
                _ucHotConnect.UpdateFocus(_currentFocus);
            }
        }

        /// <summary>
        /// Builds the fixed page set once, in the order the tabs appear. The hot-connect page is
        /// the exception: it is added later and on demand, after all the others.
        /// </summary>
        private void CreatePage()
        {
            // Local helper that gives every page the same caption and fill-dock setup; each caller
            // adds its own content.
            DevExpress.XtraTab.XtraTabPage GetTabPage(string caption)
            {
                var result = new DevExpress.XtraTab.XtraTabPage()
                {
                    Text = caption,
                    Dock = DockStyle.Fill,
                };

                return result;
            }

            // Only the outer control is set to right-to-left layout; the inner _pageControl keeps
            // its default.
            this.TabPageControl.RightToLeftLayout = DefaultBoolean.True;
            _ecatTab = GetTabPage("EtherCAT");
            TabPageControl.TabPages.Add(_ecatTab);
            // The inner tab control fills the single outer "EtherCAT" page, and every feature page
            // goes into it.
            _pageControl = new DevExpress.XtraTab.XtraTabControl()
            {
                Dock = DockStyle.Fill,
            };

            _ecatTab.Controls.Add(_pageControl);
            _pageControl.BorderStyle = BorderStyles.NoBorder;

            // Create Slave General page
            _ucSlaveGeneral = new UserControl_General_Slave(_network)
            {
                Dock = DockStyle.Fill,
            };

            _tabSlaveGeneral = GetTabPage(_ucSlaveGeneral.Caption);
            _tabSlaveGeneral.AutoScroll = true;
            // The minimum scroll sizes are logical sizes scaled for DPI; for example, the slave
            // general page scrolls once the window is narrower than 1050 logical units.
            _tabSlaveGeneral.AutoScrollMinSize = DPI.LogicalToDeviceUnits(
                new Size(1050, 250));
            _tabSlaveGeneral.Controls.Add(_ucSlaveGeneral);
            _pageControl.TabPages.Add(_tabSlaveGeneral);

            // Create Master General page
            if (_uiParameters != null)
            {
                // Both branches pass the value of _uiParameters, which is null in the else branch.
                _ucMasterGeneral = new UserControl_General_Master(_network, _uiParameters)
                {
                    Dock = DockStyle.Fill,
                };
            }
            else
            {
                _ucMasterGeneral = new UserControl_General_Master(_network, null)
                {
                    Dock = DockStyle.Fill,
                };
            }

            _tabMasterGeneral = GetTabPage(_ucMasterGeneral.Caption);
            _tabMasterGeneral.AutoScroll = true;
            _tabMasterGeneral.AutoScrollMinSize = DPI.LogicalToDeviceUnits(
                new Size(870, 200));
            _tabMasterGeneral.Controls.Add(_ucMasterGeneral);
            _pageControl.TabPages.Add(_tabMasterGeneral);

            // Create Modules page
            _ucModules = new UserControl_Modules(_network)
            {
                Dock = DockStyle.Fill,
            };

            _tabModules = GetTabPage(_ucModules.Caption);
            _tabModules.Controls.Add(_ucModules);
            _pageControl.TabPages.Add(_tabModules);

            // Create PDO page
            _ucPdoMapping = new PdoMapping.UserControl_PdoMapping(_network)
            {
                Dock = DockStyle.Fill,
            };

            _tabPdoMapping = GetTabPage(_ucPdoMapping.Caption);
            _tabPdoMapping.Controls.Add(_ucPdoMapping);
            _pageControl.TabPages.Add(_tabPdoMapping);

            // Create IO Mapping page
            if ((_uiParameters == null) || _uiParameters.ShowIoMapping)
            {
                // The IO mapping page and its control are created only when there are no UI
                // parameters or ShowIoMapping is set; otherwise both fields stay null.
                _ucIOMapping = new UserControl_IOMapping(_network)
                {
                    Dock = DockStyle.Fill,
                };

                _tabIOMapping = GetTabPage(_ucIOMapping.Caption);
                _tabIOMapping.Controls.Add(_ucIOMapping);
                _pageControl.TabPages.Add(_tabIOMapping);
            }

            _ucAdvancedOptions = new AdvancedOptions.UserControl_AdvancedOptions(_network)
            {
                Dock = DockStyle.Fill,
            };

            _tabAdvancedOptions = GetTabPage(_ucAdvancedOptions.Caption);
            _tabAdvancedOptions.Controls.Add(_ucAdvancedOptions);
            _pageControl.TabPages.Add(_tabAdvancedOptions);

            // Create Distributed Clock page
            _ucDistributedClock = new UserControl_DistributedClocks(_network)
            {
                Dock = DockStyle.Fill,
            };

            _tabDistributedClock = GetTabPage(_ucDistributedClock.Caption);
            _tabDistributedClock.Controls.Add(_ucDistributedClock);
            _pageControl.TabPages.Add(_tabDistributedClock);

            // Create Init Commands page
            this._ucInitCommands = new Obledex.Diagram.ECAT.NetworkView.EditAreaPage.InitCommands.UserControl_InitCommands(_network)
            {
                Dock = DockStyle.Fill,
            };

            this._tabInitCommands = GetTabPage(_ucInitCommands.Caption);
            this._tabInitCommands.Controls.Add(_ucInitCommands);
            this._pageControl.TabPages.Add(_tabInitCommands);
            // Called while _currentFocus still has its default contents, before any real focus has
            // arrived.
            this._ucInitCommands.UpdateFocus(_currentFocus);

            // Create Slave Object Dictionary page
            _ucSlaveCoeObjectDictionary = new UserControl_SlaveCoeObjectDictionary(_network, _uiParameters)
            {
                Dock = DockStyle.Fill,
            };

            _tabSlaveCoeObjectDictionary = GetTabPage(_ucSlaveCoeObjectDictionary.Caption);
            _tabSlaveCoeObjectDictionary.Controls.Add(_ucSlaveCoeObjectDictionary);
            _pageControl.TabPages.Add(_tabSlaveCoeObjectDictionary);

            // Create Master Object Dictionary page
            _ucMasterCoeObjectDictionary = new UserControl_MasterCoeObjectDictionary(_network, _uiParameters)
            {
                Dock = DockStyle.Fill,
            };

            _tabMasterCoeObjectDictionary = GetTabPage(_ucMasterCoeObjectDictionary.Caption);
            _tabMasterCoeObjectDictionary.Controls.Add(_ucMasterCoeObjectDictionary);
            _pageControl.TabPages.Add(_tabMasterCoeObjectDictionary);

            // Selects the only outer page, whose header is hidden, so the inner tabs are what the
            // user sees.
            this.TabPageControl.SelectedTabPage = _ecatTab;
        }

        private void TabPageControl_SelectedPageChanged(object sender, DevExpress.XtraTab.TabPageChangedEventArgs e)
        {
        }

        /// <summary>
        /// Only the designer components container is disposed here; the child pages are disposed as
        /// controls through the base call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region - Component Designer Generated Code -

        private void InitializeComponent()
        {
            this.TabPageControl = new DevExpress.XtraTab.XtraTabControl();
            ((System.ComponentModel.ISupportInitialize)(this.TabPageControl)).BeginInit();
            this.SuspendLayout();
            //
            // TabPageControl
            //
            this.TabPageControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.TabPageControl.Location = new System.Drawing.Point(0, 0);
            this.TabPageControl.Name = "TabPageControl";
            this.TabPageControl.Size = new System.Drawing.Size(889, 456);
            this.TabPageControl.TabIndex = 0;
            this.TabPageControl.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.TabPageControl_SelectedPageChanged);
            //
            // UserControl_EditArea
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.TabPageControl);
            this.Name = "UserControl_EditArea";
            this.Size = new System.Drawing.Size(889, 456);
            ((System.ComponentModel.ISupportInitialize)(this.TabPageControl)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion - Component Designer Generated Code -

        /// <summary>
        /// Rebuilds the background brush from the current skin, then forwards the change to each
        /// page whose first child control is ISkinChangeable. Pages with no child controls are
        /// skipped.
        /// </summary>
        public void ChangeSkin()
        {
            if (HideUpperTabHeader)
            {
                var skin = CommonSkins.GetSkin(UserLookAndFeel.Default);

                _backgroundBrush = new SolidBrush(
                    skin.TranslateColor(SystemColors.Control));
            }

            var controlList = _pageControl.TabPages.Cast<System.Windows.Forms.TabPage>().Select(x => x.Controls);

            foreach (var controls in controlList)
            {
                // Empty pages are skipped so that indexing controls[0] below cannot fail.
                if (controls.Count < 1)
                {
                    continue;
                }

                // Only the first control is checked; each page built by CreatePage holds its
                // feature control as its first child.
                if (controls[0] is ISkinChangeable changeable)
                {
                    changeable.ChangeSkin();
                }
            }
        }

        /// <summary>
        /// Stores the new state only when it differs. No page is notified, so the value is read
        /// through UiState only.
        /// </summary>
        public void SetUiState(UiState uiState)
        {
            if (UiState == uiState)
            {
                return;
            }

            UiState = uiState;
        }

        /// <summary>
        /// Selects the inner tab that matches the requested area. Values with no case leave the
        /// current selection unchanged.
        /// </summary>
        public void FocusNetworkViewEditAreaInnerTab(EditAreaInnerTab editAreaInnerTab)
        {
            switch (editAreaInnerTab)
            {
                case EditAreaInnerTab.MasterGeneral:
                    _pageControl.SelectedTabPage = _tabMasterGeneral;
                    break;

                case EditAreaInnerTab.SlaveGeneral:
                    _pageControl.SelectedTabPage = _tabSlaveGeneral;
                    break;

                // Both sync-signal targets open the IO mapping page, and they do nothing when that
                // page was never created.
                case EditAreaInnerTab.AdvancedOptions_MasterSyncSignal:
                case EditAreaInnerTab.AdvancedOptions_SlaveSyncSignal:
                    if (_tabIOMapping != null)
                    {
                        _pageControl.SelectedTabPage = _tabIOMapping;
                    }

                    break;

                // The master and slave advanced targets share one advanced options page.
                case EditAreaInnerTab.AdvancedOptions_MasterAdvanced:
                case EditAreaInnerTab.AdvancedOptions_SlaveAdvanced:
                    _pageControl.SelectedTabPage = _tabAdvancedOptions;
                    break;

                case EditAreaInnerTab.MasterCoeObjectDictionary:
                    _pageControl.SelectedTabPage = _tabMasterCoeObjectDictionary;
                    break;

                case EditAreaInnerTab.SlaveCoeObjectDictionary:
                    _pageControl.SelectedTabPage = _tabSlaveCoeObjectDictionary;
                    break;

                case EditAreaInnerTab.Modules:
                    _pageControl.SelectedTabPage = _tabModules;
                    break;

                case EditAreaInnerTab.PdoMapping:
                    _pageControl.SelectedTabPage = _tabPdoMapping;
                    break;

                case EditAreaInnerTab.DistributedClocks:
                    _pageControl.SelectedTabPage = _tabDistributedClock;
                    break;

                case EditAreaInnerTab.InitCommands:
                    _pageControl.SelectedTabPage = this._tabInitCommands;
                    break;
            }
        }

        #endregion - Private Methods -

        #region - Friend Methods -

        /// <summary>
        /// True only when the id resolves in Nodes to a NodeInfo_ECAT_Device with HasSlotsInfo. A
        /// missing node, or a node of another type such as a plain device base, gives false.
        /// </summary>
        private bool HasSlotsInfo(BuildingBlock focus)
        {
            var f = _network.Nodes.FirstOrDefault(x => x.Id == focus.NodeId);
            if (f == null)
            {
                return false;
            }

            if (!(f is NodeInfo_ECAT_Device device))
            {
                return false;
            }

            if (device.HasSlotsInfo)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Searches Slaves rather than Nodes, so a master id always gives false. Otherwise the
        /// result follows the device's DistributedClock support flag.
        /// </summary>
        private bool IsSupportDistributedClock(BuildingBlock focus)
        {
            var nodeInfoEcatDeviceBase = _network.Slaves
                                                 .FirstOrDefault(
                                                     x => (x.Id == focus.NodeId));

            if (nodeInfoEcatDeviceBase == null)
            {
                return false;
            }

            // Only the NodeInfo_ECAT_Device subtype exposes DistributedClock, so any other slave
            // type counts as unsupported.
            if (!(nodeInfoEcatDeviceBase is NodeInfo_ECAT_Device device))
            {
                return false;
            }

            if (device.DistributedClock.IsSupportDistributedClock)
            {
                return true;
            }

            return false;
        }

        #endregion - Friend Methods -
    }
}
