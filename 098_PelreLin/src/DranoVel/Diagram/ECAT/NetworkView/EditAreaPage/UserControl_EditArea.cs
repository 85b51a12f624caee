/*
 * Hosts the EtherCAT editing area for whichever network node is focused, as a DevExpress tab
 * control whose single "EtherCAT" outer tab holds an inner tab control of feature pages. The
 * constructor builds every page once through CreatePage. Later UpdateFocus and RealUpdateFocus
 * switch page visibility between the master set and the slave set, and pass the focus and UiState
 * on to each visible page's control. While a slave device is focused, its PropertyChanged event is
 * subscribed, so a change of Group adds or removes the HotConnect page; that subscription follows
 * each focus change and is released in Dispose. Skin changes rebuild the background brush and are
 * forwarded to each inner page's first control.
 */
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.AdvancedOptions;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.HotConnect;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.InitCommands;
using PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.PdoMapping;
using PelreLin.DranoVel.Network.EtherCAT;
using SolsaVel.Common.CustomUI;
using SolsaVel.Common.Utility;
using SolsaVel.Define.Enum;
using SolsaVel.ProjectFile.V0008;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DevExpress.Skins;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using Message = System.Windows.Forms.Message;
using Control = System.Windows.Forms.Control;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage;

/// <summary>
/// Summary description for UserControl_EditArea.
/// </summary>
public class UserControl_EditArea : XtraUserControl, ISkinChangeable
{
    /// <summary>
    /// Win32 message ids checked by ProcessKeyPreview: 260 (0x104) is sent for keys pressed with
    /// Alt held, 256 (0x100) for ordinary key presses.
    /// </summary>
    private const int WM_SYSKEYDOWN = 260;
    private const int WM_KEYDOWN = 256;
    private readonly Network.EtherCAT.Network _network;
    private readonly UiParameters _uiParameters;
    /// <summary>
    /// Captured only when a WPF Application is running; when null, UpdateFocus runs RealUpdateFocus
    /// directly on the calling thread.
    /// </summary>
    private readonly System.Windows.Threading.Dispatcher _dispatcher;

    /// <summary>
    /// Cached copy of the last applied focus, updated in place with CopyFrom and never replaced;
    /// its NodeId identifies the device whose PropertyChanged handler is currently attached, and
    /// pages receive this same instance.
    /// </summary>
    private readonly BuildingBlock _currentFocus = new();

    /// <summary>
    /// Outer tab that holds _pageControl; its header is hidden and its background is filled with
    /// _backgroundBrush.
    /// </summary>
    private XtraTabPage _ecatTab;

    /// <summary>
    /// Inner tab control whose pages are shown or hidden per focused node.
    /// </summary>
    private XtraTabControl _pageControl;

    private XtraTabPage _tabPdoMapping;

    private UserControl_PdoMapping _ucPdoMapping;

    private XtraTabPage _tabInitCommands;

    private UserControl_InitCommands _ucInitCommands;

    private XtraTabPage _tabHotConnect;

    /// <summary>
    /// _tabHotConnect and _ucHotConnect are created together on demand and set to null together
    /// when the page is removed, so null means the page is absent.
    /// </summary>
    private UserControl_HotConnect _ucHotConnect;

    /// <summary>
    /// Both CoE dictionary pages and their controls stay null when the UI parameters turn the
    /// dictionary off, so every use is null-checked.
    /// </summary>
    private XtraTabPage _tabSlaveCoeObjectDictionary;

    private UserControl_SlaveCoeObjectDictionary _ucSlaveCoeObjectDictionary;

    /// <summary>
    /// Stays null, together with _tabIOMapping, when the UI parameters turn I/O mapping off.
    /// </summary>
    private UserControl_IOMapping _ucIOMapping;

    private XtraTabPage _tabIOMapping;

    private UserControl_Modules _ucModules;

    private XtraTabPage _tabModules;

    private UserControl_General_Slave _ucSlaveGeneral;

    private XtraTabPage _tabSlaveGeneral;

    private UserControl_General_Master _ucMasterGeneral;

    private XtraTabPage _tabMasterGeneral;

    private UserControl_DistributedClocks _ucDistributedClock;

    private XtraTabPage _tabDistributedClock;

    private XtraTabPage _tabMasterCoeObjectDictionary;

    private UserControl_MasterCoeObjectDictionary _ucMasterCoeObjectDictionary;

    private UserControl_AdvancedOptions _ucAdvancedOptions;

    private XtraTabPage _tabAdvancedOptions;

    /// <summary>
    /// Paints the outer tab's background; replaced on each skin change.
    /// </summary>
    private Brush _backgroundBrush;

    private System.ComponentModel.IContainer components;

    private XtraTabControl TabPageControl;

    /// <summary>
    /// Passed to every page's UpdateFocus; changed only through SetUiState.
    /// </summary>
    public UiState UiState { get; private set; } = UiState.Normal;



    /// <summary>
    /// Initializes a new instance of the <see cref="UserControl_EditArea" /> class.
    /// </summary>
    /// <param name="network"></param>
    public UserControl_EditArea(Network.EtherCAT.Network network, UiParameters uiParameters)
    {
        // Both fields must be set before CreatePage, which hands them to the page constructors;
        // InitializeComponent must run first because CreatePage adds to TabPageControl.
        _uiParameters = uiParameters;
        _network = network;
        InitializeComponent();
        if (System.Windows.Application.Current != null)
        {
            _dispatcher = System.Windows.Application.Current.Dispatcher;
        }

        CreatePage();

        if (HideUpperTabHeader)
        {
            TabPageControl.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            TabPageControl.BorderStylePage = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            TabPageControl.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            TabPageControl.LookAndFeel.UseDefaultLookAndFeel = false;
            TabPageControl.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
            Skin skin = DevExpress.Skins.CommonSkins.GetSkin(DevExpress.LookAndFeel.UserLookAndFeel.Default);

            // The skin translates the system control colour so the flat, borderless outer tab
            // matches the active skin.
            _backgroundBrush = new SolidBrush(
                skin.TranslateColor(SystemColors.Control)
            );
            // The handler reads the field at each paint, so a brush replaced later by ChangeSkin
            // is used from the next repaint.
            _ecatTab.Paint += (s, e) =>
            {
                e.Graphics.FillRectangle(_backgroundBrush, e.ClipRectangle);
            };
        }

        ChangeSkin();
    }

    

    /// <summary>
    /// Docking panel that hosts this control; when it is floating it is closed on an empty focus,
    /// Alt+F4 or Escape.
    /// </summary>
    public DockPanel ParentPanel { get; set; }
    
    /// <summary>
    /// Always true, so the flat, header-less layout and the brush setup always run.
    /// </summary>
    private bool HideUpperTabHeader
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Runs the update through the WPF dispatcher's synchronous Invoke when one exists, so the
    /// caller waits until the pages have been refreshed.
    /// </summary>
    public void UpdateFocus(BuildingBlock focus)
    {
        void UpdateFocusAction()
        {
            RealUpdateFocus(focus);
        }

        if (_dispatcher == null)
        {
            UpdateFocusAction();
        }
        else
        {
            _dispatcher.Invoke(UpdateFocusAction);
        }
    }

    /// <summary>
    /// Applies a new focus: it moves the PropertyChanged subscription from the old device to the
    /// new one, stores the focus, and then shows either the master pages or the slave pages and
    /// refreshes them.
    /// </summary>
    public void RealUpdateFocus(BuildingBlock focus)
    {
        // Equal focus returns at once, so calling again with the same node does not refresh pages
        // even if UiState has changed since.
        if (focus.Equals(_currentFocus))
        {
            return;
        }

        // The handler must be detached from the previous device before _currentFocus is
        // overwritten, since afterwards the old NodeId is lost; the master is skipped because it
        // is never subscribed.
        if (_network.MasterNode.Id != _currentFocus.NodeId)
        {
            SolsaVel.Network.Structure.Node.IFieldBusNode fieldBusNode =
                _network.Nodes.FirstOrDefault(x => x.Id == _currentFocus.NodeId);
            if (fieldBusNode != null)
            {
                if (fieldBusNode is NodeInfo_ECAT_DeviceBase device)
                {
                    device.PropertyChanged -= DeviceNode_PropertyChanged;
                }
            }
        }

        _currentFocus.CopyFrom(focus);

        try
        {
            // Paired with ResumeLayout in finally, so the early return for an empty focus still
            // resumes layout.
            SuspendLayout();
            // An empty Guid means nothing is focused: the whole control is hidden and a floating
            // host panel is closed.
            if (focus.NodeId == default(Guid))
            {
                if (ParentPanel != null && ParentPanel.Dock == DockingStyle.Float)
                {
                    ParentPanel.Close();
                }

                Visible = false;
                return;
            }

            Visible = true;

            // Master focus: slave-only pages are hidden, the master pages and I/O mapping are
            // shown, and Master General is selected.
            if (_network.MasterNode.Id == focus.NodeId)
            {
                _tabInitCommands.PageVisible = false;
                _tabDistributedClock.PageVisible = false;
                _tabSlaveGeneral.PageVisible = false;
                _tabAdvancedOptions.PageVisible = false;
                _tabPdoMapping.PageVisible = false;
                _tabModules.PageVisible = false;
                if (_tabSlaveCoeObjectDictionary != null)
                {
                    _tabSlaveCoeObjectDictionary.PageVisible = false;
                }

                if (_tabIOMapping != null)
                {
                    _tabIOMapping.PageVisible = true;
                }

                _tabMasterGeneral.PageVisible = true;
                if (_tabMasterCoeObjectDictionary != null)
                {
                    _tabMasterCoeObjectDictionary.PageVisible = true;
                }

                // Master pages take only UiState, while I/O mapping also needs the focused node.
                _ucMasterGeneral.UpdateFocus(UiState);
                if (_ucMasterCoeObjectDictionary != null)
                {
                    _ucMasterCoeObjectDictionary.UpdateFocus(UiState);
                }
                if (_ucIOMapping != null)
                {
                    _ucIOMapping.UpdateFocus(_currentFocus, UiState);
                }
                _pageControl.SelectedTabPage = _tabMasterGeneral;

                // A master never has a HotConnect page, so one left over from a slave is removed
                // and its references cleared; the next group-master slave recreates it.
                if (_tabHotConnect != null)
                {
                    _pageControl.TabPages.Remove(_tabHotConnect);
                    _ucHotConnect = null;
                    _tabHotConnect = null;
                }
            }
            else
            {
                // Slave focus: slave pages are shown and refreshed, then Distributed Clocks and
                // Modules are shown only if the device supports them.
                _tabSlaveGeneral.PageVisible = true;
                _tabPdoMapping.PageVisible = true;
                _tabInitCommands.PageVisible = true;
                if (_tabSlaveCoeObjectDictionary != null)
                {
                    _tabSlaveCoeObjectDictionary.PageVisible = true;
                }
                
                _tabAdvancedOptions.PageVisible = true;
                _tabMasterGeneral.PageVisible = false;
                if (_tabMasterCoeObjectDictionary != null)
                {
                    _tabMasterCoeObjectDictionary.PageVisible = false;
                }

                if (_tabIOMapping != null)
                {
                    _tabIOMapping.PageVisible = true;
                }

                _ucSlaveGeneral.UpdateFocus(_currentFocus, UiState);
                _ucPdoMapping.UpdateFocus(_currentFocus, UiState);
                _ucInitCommands.UpdateFocus(_currentFocus, UiState);
                _ucAdvancedOptions.UpdateFocus(_currentFocus, UiState);
                if (_tabSlaveCoeObjectDictionary != null)
                {
                    _ucSlaveCoeObjectDictionary.UpdateFocus(_currentFocus, UiState);
                }

                // Attaching here pairs with the detach at the top of this method and in Dispose;
                // only NodeInfo_ECAT_DeviceBase nodes raise the Group changes that drive the
                // HotConnect page.
                SolsaVel.Network.Structure.Node.IFieldBusNode fieldBusNode =
                _network.Nodes.FirstOrDefault(x => x.Id == _currentFocus.NodeId);
                if (fieldBusNode != null)
                {
                    if (fieldBusNode is NodeInfo_ECAT_DeviceBase device)
                    {
                        device.PropertyChanged += DeviceNode_PropertyChanged;
                        UpdateHotConnetGroupPage(device);
                    }
                }

                // Shown only for a NodeInfo_ECAT_Device among the slaves whose DistributedClock
                // reports support; any other node hides the tab.
                if (IsSupportDistributedClock(_currentFocus))
                {
                    _tabDistributedClock.PageVisible = true;
                    _ucDistributedClock.UpdateFocus(_currentFocus, UiState);
                }
                else
                {
                    _tabDistributedClock.PageVisible = false;
                }


                if (_ucIOMapping != null)
                {
                    _ucIOMapping.UpdateFocus(_currentFocus, UiState);
                }

                if (HasSlotsInfo(focus))
                {
                    _tabModules.PageVisible = true;
                    // focus carries the same values as _currentFocus here, because CopyFrom has
                    // just run.
                    _ucModules.UpdateFocus(focus, UiState);
                }
                else
                {
                    _tabModules.PageVisible = false;
                }
            }
        }
        finally
        {
            ResumeLayout();
        }
    }

    /// <summary>
    /// WParam holds the virtual-key code. Alt+F4 arrives as WM_SYSKEYDOWN because Alt is held,
    /// Escape as WM_KEYDOWN. Both are consumed with true even when the panel is docked, so child
    /// controls never see them.
    /// </summary>
    protected override bool ProcessKeyPreview(ref Message m)
    {
        int vk = m.WParam.ToInt32();

        if ((m.Msg == WM_SYSKEYDOWN) && (vk == (int)Keys.F4))
        {
            if (ParentPanel != null && ParentPanel.Dock == DockingStyle.Float)
            {
                ParentPanel.Close();
            }

            return true;
        }

        if ((m.Msg == WM_KEYDOWN) && (vk == (int)Keys.Escape))
        {
            if (ParentPanel != null && ParentPanel.Dock == DockingStyle.Float)
            {
                ParentPanel.Close();
            }

            return true;
        }

        return base.ProcessKeyPreview(ref m);
    }

    /// <summary>
    /// Only a Group change matters, since group membership decides whether the HotConnect page
    /// exists.
    /// </summary>
    private void DeviceNode_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        if (sender is not NodeInfo_ECAT_DeviceBase device)
        {
            return;
        }

        if (e.PropertyName == nameof(device.Group))
        {
            UpdateHotConnetGroupPage(device);
        }
    }

    /// <summary>
    /// Keeps the HotConnect page only while the device belongs to a group and is that group's
    /// master; otherwise it removes the page. The page is built once and appended after all other
    /// pages, then refreshed with _currentFocus rather than with the device that raised the event.
    /// </summary>
    private void UpdateHotConnetGroupPage(NodeInfo_ECAT_DeviceBase deviceBase)
    {
        if (deviceBase.Group == null ||
            deviceBase.Group.IsGroupMaster == false)
        {
            if (_tabHotConnect != null)
            {
                _pageControl.TabPages.Remove(_tabHotConnect);
                _ucHotConnect = null;
                _tabHotConnect = null;
            }

            return;
        }

        // Both checks keep an existing page from being added twice when Group changes repeatedly
        // while the device stays group master.
        if (_tabHotConnect == null && _ucHotConnect == null)
        {
            _ucHotConnect = new UserControl_HotConnect(_network)
            {
                Dock = DockStyle.Fill
            };

            _tabHotConnect = new XtraTabPage()
            {
                Text = _ucHotConnect.Caption,
                Dock = DockStyle.Fill
            };

            _tabHotConnect.Controls.Add(_ucHotConnect);
            _tabHotConnect.AutoScroll = true;
            _tabHotConnect.AutoScrollMinSize = DPI.LogicalToDeviceUnits(new Size(870, 350));
            _pageControl.TabPages.Add(_tabHotConnect);
        }

        _ucHotConnect.UpdateFocus(_currentFocus, UiState);
    }

    /// <summary>
    /// Creates the page.
    /// </summary>
    private void CreatePage()
    {
        // Each page is built the same way: the caption comes from the page control and fills the
        // tab.
        XtraTabPage GetTabPage(string caption)
        {
            return new XtraTabPage()
            {
                Text = caption,
                Dock = DockStyle.Fill
            };
        }

        TabPageControl.RightToLeftLayout = DevExpress.Utils.DefaultBoolean.True;

        _ecatTab = GetTabPage("EtherCAT");
        TabPageControl.TabPages.Add(_ecatTab);

        // Inner tab control nested in the outer tab; every feature page is added to it, never to
        // TabPageControl.
        _pageControl = new XtraTabControl();
        _pageControl.Dock = DockStyle.Fill;
        _ecatTab.Controls.Add(_pageControl);
        _pageControl.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
        
        // Slave Network View 通用
        _ucSlaveGeneral = new UserControl_General_Slave(_network);
        _ucSlaveGeneral.Dock = DockStyle.Fill;
        _tabSlaveGeneral = GetTabPage(_ucSlaveGeneral.Caption);
        _tabSlaveGeneral.AutoScroll = true;
        // A minimum scroll size makes the page scroll instead of squeezing its content when the
        // panel is small.
        _tabSlaveGeneral.AutoScrollMinSize = DPI.LogicalToDeviceUnits(new Size(1050, 250));
        _tabSlaveGeneral.Controls.Add(_ucSlaveGeneral);
        _pageControl.TabPages.Add(_tabSlaveGeneral);

        // Master Network View 通用
        if (_uiParameters != null)
        {
            // The master page receives the UI parameters, or null when none were given.
            _ucMasterGeneral = new UserControl_General_Master(_network, _uiParameters)
            {
                Dock = DockStyle.Fill
            };
        }
        else
        {
            _ucMasterGeneral = new UserControl_General_Master(_network, null)
            {
                Dock = DockStyle.Fill
            };
        }
        
        _tabMasterGeneral = GetTabPage(_ucMasterGeneral.Caption);
        _tabMasterGeneral.AutoScroll = true;
        _tabMasterGeneral.AutoScrollMinSize = DPI.LogicalToDeviceUnits(new Size(870, 200));
        _tabMasterGeneral.Controls.Add(_ucMasterGeneral);
        _pageControl.TabPages.Add(_tabMasterGeneral);

        // 模組
        _ucModules = new UserControl_Modules(_network)
        {
            Dock = DockStyle.Fill
        };
        _tabModules = GetTabPage(_ucModules.Caption);
        _tabModules.Controls.Add(_ucModules);
        _pageControl.TabPages.Add(_tabModules);

        // PDO映射
        _ucPdoMapping = new UserControl_PdoMapping(_network)
        {
            Dock = DockStyle.Fill
        };
        _tabPdoMapping = GetTabPage(_ucPdoMapping.Caption);
        _tabPdoMapping.Controls.Add(_ucPdoMapping);
        _pageControl.TabPages.Add(_tabPdoMapping);

        // I/O映射
        if (_uiParameters == null || 
            _uiParameters.ShowIoMapping)
        {
            _ucIOMapping = new UserControl_IOMapping(_network)
            {
                Dock = DockStyle.Fill
            };
            _tabIOMapping = GetTabPage(_ucIOMapping.Caption);
            _tabIOMapping.Controls.Add(_ucIOMapping);
            _pageControl.TabPages.Add(_tabIOMapping);
        }

        // 进阶选项
        _ucAdvancedOptions =
            new (_network,
                _uiParameters?.CanRevisionNumberWayChanged == true);
        _ucAdvancedOptions.Dock = DockStyle.Fill;
        _tabAdvancedOptions = GetTabPage(_ucAdvancedOptions.Caption);
        _tabAdvancedOptions.Controls.Add(_ucAdvancedOptions);
        _pageControl.TabPages.Add(_tabAdvancedOptions);

        // DC
        _ucDistributedClock = new UserControl_DistributedClocks(_network);
        _ucDistributedClock.Dock = DockStyle.Fill;
        _tabDistributedClock = GetTabPage(_ucDistributedClock.Caption);
        _tabDistributedClock.Controls.Add(_ucDistributedClock);
        _pageControl.TabPages.Add(_tabDistributedClock);

        // InitCmd
        _ucInitCommands = new UserControl_InitCommands(_network);
        _ucInitCommands.Dock = DockStyle.Fill;

        _tabInitCommands = GetTabPage(_ucInitCommands.Caption);
        _tabInitCommands.Controls.Add(_ucInitCommands);
        _pageControl.TabPages.Add(_tabInitCommands);
        // Init Commands is the only page given the initial, still empty focus at construction.
        _ucInitCommands.UpdateFocus(_currentFocus, UiState);


        // Both dictionary pages depend on the same setting, so they are either both present or
        // both null.
        if (_uiParameters == null ||
            _uiParameters.ShowCoEDictionary)
        {
            // EtherCATSlave Coe 字典
            _ucSlaveCoeObjectDictionary = new UserControl_SlaveCoeObjectDictionary(_network, _uiParameters);
            _ucSlaveCoeObjectDictionary.Dock = DockStyle.Fill;
            _tabSlaveCoeObjectDictionary = GetTabPage(_ucSlaveCoeObjectDictionary.Caption);
            _tabSlaveCoeObjectDictionary.Controls.Add(_ucSlaveCoeObjectDictionary);
            _pageControl.TabPages.Add(_tabSlaveCoeObjectDictionary);
            _ucMasterCoeObjectDictionary = new UserControl_MasterCoeObjectDictionary(_network, _uiParameters);
            _ucMasterCoeObjectDictionary.Dock = DockStyle.Fill;
            _tabMasterCoeObjectDictionary = GetTabPage(_ucMasterCoeObjectDictionary.Caption);
            _tabMasterCoeObjectDictionary.Controls.Add(_ucMasterCoeObjectDictionary);
            _pageControl.TabPages.Add(_tabMasterCoeObjectDictionary);
        }
        
        // Selects the outer tab; which inner page is selected is decided later by RealUpdateFocus.
        TabPageControl.SelectedTabPage = _ecatTab;
    }

    /// <summary>
    /// Wired in InitializeComponent; selecting a tab needs no extra work.
    /// </summary>
    private void TabPageControl_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
    {
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        // Releases the panel reference and the device subscription so the focused device no longer
        // holds a handler pointing at this control.
        if (disposing)
        {
            ParentPanel = default;
            if (_network.Nodes.FirstOrDefault(x => x.Id == _currentFocus.NodeId) is NodeInfo_ECAT_DeviceBase focusedDevice)
            {
                focusedDevice.PropertyChanged -= DeviceNode_PropertyChanged;
            }
            components?.Dispose();
            // Tabs are removed from the collection before being disposed; the list can hold nulls
            // for optional pages, which the pattern below skips.
            if (_pageControl.IsDisposed == false)
            {
                var tabList = new List<Control>
                {
                    _tabMasterGeneral,
                    _tabSlaveGeneral,
                    _tabHotConnect,
                    _tabModules,
                    _tabPdoMapping,
                    _tabIOMapping,
                    _tabAdvancedOptions,
                    _tabDistributedClock,
                    _tabInitCommands,
                    _tabSlaveCoeObjectDictionary,
                    _tabMasterCoeObjectDictionary,
                };

                _pageControl.TabPages.Clear();

                foreach (Control item in tabList)
                {
                    // Disposes only tabs that exist and are not already disposed.
                    if (item is not null and {IsDisposed: false} xtraControl)
                    {
                        xtraControl.Dispose();
                    }
                }
            }

            // The outer control is disposed here, and base.Dispose runs last.
            if (TabPageControl.IsDisposed == false)
            {
                TabPageControl.Dispose();
            }
        }

        base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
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

    #endregion
    #region ISkinChange

    /// <summary>
    /// Rebuilds the background brush for the current skin, then forwards the change to the first
    /// control of every inner page, hidden ones included, since hiding a page does not remove it
    /// from TabPages.
    /// </summary>
    public void ChangeSkin()
    {
        if (HideUpperTabHeader)
        {
            Skin skin = DevExpress.Skins.CommonSkins.GetSkin(DevExpress.LookAndFeel.UserLookAndFeel.Default);

            _backgroundBrush = new SolidBrush(
                skin.TranslateColor(SystemColors.Control)
            );
        }

        // Each TabPages item is cast to XtraTabPage and its Controls collection is checked; empty
        // pages are skipped.
        foreach (ControlCollection tabPageControls in from XtraTabPage item in _pageControl.TabPages select item.Controls)
        {
            if (tabPageControls.Count < 1)
            {
                continue;
            }

            if (tabPageControls[0] is ISkinChangeable item)
            {
                item.ChangeSkin();
            }
        }
    }

    #endregion

    #region Method

    /// <summary>
    /// Only stores the state; pages see it when a later RealUpdateFocus call passes it on.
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
    /// Selects the inner page matching the requested area. Both fault cases go to I/O mapping and
    /// are ignored when that page was not built; values with no case are ignored.
    /// </summary>
    public void FocusNetworkViewEditAreaInnerTab(EditAreaInnerTab editAreaInnerTab)
    {
        switch (editAreaInnerTab)
        {
            case EditAreaInnerTab.MasterNetworkView:
                _pageControl.SelectedTabPage = _tabMasterGeneral;
                break;

            case EditAreaInnerTab.SlaveNetworkView:
                _pageControl.SelectedTabPage = _tabSlaveGeneral;
                break;

            case EditAreaInnerTab.MasterFault:
            case EditAreaInnerTab.SlaveFault:
                if (_tabIOMapping != null)
                {
                    _pageControl.SelectedTabPage = _tabIOMapping;
                }

                break;

            // Master and slave default parameters share the Advanced Options page.
            case EditAreaInnerTab.MasterDefaultParameters:
            case EditAreaInnerTab.SlaveDefaultParameters:
                _pageControl.SelectedTabPage = _tabAdvancedOptions;
                break;

            case EditAreaInnerTab.Master_EthercatObjectDictionary:
                _pageControl.SelectedTabPage = _tabMasterCoeObjectDictionary;
                break;

            case EditAreaInnerTab.Slave_EthercatObjectDictionary:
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
                _pageControl.SelectedTabPage = _tabInitCommands;
                break;

            default:
                break;
        }
    }

    #endregion

    /// <summary>
    /// Searches all network nodes; only a NodeInfo_ECAT_Device can report slot info, and a missing
    /// node or any other type gives false.
    /// </summary>
    private bool HasSlotsInfo(BuildingBlock focus)
    {
        SolsaVel.Network.Structure.Node.IFieldBusNode fieldBusNode = 
            _network.Nodes.FirstOrDefault(x => x.Id == focus.NodeId);

        if (fieldBusNode is null)
        {
            return false;
        }

        if (fieldBusNode is not NodeInfo_ECAT_Device nodeInfoEcatDevice)
        {
            return false;
        }

        return nodeInfoEcatDevice.HasSlotsInfo;
    }

    /// <summary>
    /// Searches only the slaves, so the master or an unknown id gives false, as does any slave that
    /// is not a NodeInfo_ECAT_Device.
    /// </summary>
    private bool IsSupportDistributedClock(BuildingBlock focus)
    {
        NodeInfo_ECAT_DeviceBase nodeInfoEcatDeviceBase =
            _network.Slaves.FirstOrDefault(x => x.Id == focus.NodeId);

        if (nodeInfoEcatDeviceBase is null)
        {
            return false;
        }

        if (nodeInfoEcatDeviceBase is not NodeInfo_ECAT_Device nodeInfoEcatDevice)
        {
            return false;
        }

        return nodeInfoEcatDevice.DistributedClock.IsSupportDistributedClock;
    }
}
