/*
 * Code-behind for the shell view that connects the view model to the XAML dock manager and bar
 * manager, then keeps the docking layout in shape while the user works. Init runs once on the
 * first Loaded event and wires the view model, the floating-group tracking and the CenterHost item
 * tracking. Floating document windows switch the dock manager's OwnsFloatWindows flag depending on
 * whether any float groups exist and whether any floating document window is maximized. Drag hints
 * are restricted for document panels and layout panels. A document panel docked to a side makes
 * the panels it left behind move into a new tabbed group. The previousgroup field is set when
 * docking starts and read when docking ends, so the end handler depends on the start handler
 * having run for the same drag.
 */
using PelreLin.DranoVel.BribeLor.Modules.Shell.ViewModels;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DIAStudio.UIFramework.Extension;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using DevExpress.Xpf.Docking.Base;
using DevExpress.Xpf.Docking.VisualElements;
using DevExpress.Xpf.NavBar;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.BribeLor.Modules.Shell.Views
{
    public partial class ShellView : UserControl
    {
        /// <summary>
        /// The static docking intervals are set before InitializeComponent so they are already in
        /// place when the XAML builds the dock manager.
        /// </summary>
        public ShellView()
        {
            // Settings between panel docking
            DockLayoutManagerParameters.DockingItemIntervalHorz = 2;
            DockLayoutManagerParameters.DockingItemIntervalVert = 2;

            InitializeComponent();

            this.Loaded += ShellView_Loaded;
            // Application.Current.MainWindow must already exist when this view is constructed; if
            // it were null, this line would throw a NullReferenceException.
            Application.Current.MainWindow.Closing += this.MainWindow_Closing;

            // The main window service comes from the Caliburn.Micro container, so IMainWindow must
            // be registered before the view is created.
            IMainWindow mainWindowService = Caliburn.Micro.IoC.Get<IMainWindow>();
            mainWindowService.ViewChanged += new EventHandler(Window_ViewChanged);
        }

        #region ctor

        #region Private Members

        /// <summary>
        /// The flag to indicate initlized content
        /// </summary>
        private bool initialized = false;
        /// <summary>
        /// Holds the parent of the document panel whose drag has just started;
        /// dockManager_DockItemEndDocking compares other panels' parents with it to find the panels
        /// left behind.
        /// </summary>
        private object previousgroup = null;
        #endregion

        #endregion

        #region Private Method
        /// <summary>
        /// Do some initlize work
        /// </summary>
        private void Init()
        {
            // Loaded can fire again when the control re-enters the visual tree, so the flag stops
            // the dock manager from being reassigned and every handler from being subscribed a
            // second time.
            if (!this.initialized)
            {
                this.initialized = true;
                // The DataContext must be a ShellViewModel whose LayoutManager is the concrete
                // LayoutManager; otherwise an `as` cast gives null and the next member access
                // throws.
                ShellViewModel model = this.DataContext as ShellViewModel;
                (model.LayoutManager as UIFramework.Modules.Layout.LayoutManager).DockLayoutManager = this.dockManager;
                (model.LayoutManager as UIFramework.Modules.Layout.LayoutManager).LoadStateEvent += model.UpdateLoadState;

                // The dock manager is handed to both the layout manager and the view model before
                // InitCommand runs.
                model.DockLayoutManager = this.dockManager;

                model.DockLayoutManager.LayoutItemRestored += DockLayoutManager_LayoutItemRestored;
                model.DockLayoutManager.FloatGroups.CollectionChanged += FloatGroups_CollectionChanged;

                // The command runs with a null parameter, and the workspace manager is read from
                // the bar manager only after it.
                model.InitCommand.Execute(null);
                model.WorkspaceManager = DevExpress.Xpf.Core.WorkspaceManager.GetWorkspaceManager(this.barManager);

                // Any splash screen still shown is closed once initialization has finished.
                if (DXSplashScreen.IsActive)
                    DXSplashScreen.Close();

                // CenterHost item tracking starts only after InitCommand, so only additions and
                // removals made after initialization reach Items_CollectionChanged.
                this.CenterHost.Items.CollectionChanged += Items_CollectionChanged;
            }
        }

        /// <summary>
        /// On Add, this hooks the Loaded event of every DevDocumentPanelEx inside each new float
        /// group; on Remove or Reset, it unhooks the panels of the old groups when OldItems is
        /// present.
        /// </summary>
        private void FloatGroups_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            System.Console.WriteLine("FloatGroups_CollectionChanged");
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems != null)
                {
                    foreach (object obj in e.NewItems)
                    {
                        // Every added or removed item is treated as a FloatGroup and its child
                        // layout items are walked.
                        foreach (BaseLayoutItem item in (obj as FloatGroup).Items)
                        {
                            if (item is DevDocumentPanelEx)
                            {
                                ((DevDocumentPanelEx)item).Loaded += doc_Loaded;
                            }
                        }
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Reset)
            {
                if (e.OldItems != null)
                {
                    foreach (object obj in e.OldItems)
                    {
                        foreach (BaseLayoutItem item in (obj as FloatGroup).Items)
                        {
                            if (item is DevDocumentPanelEx)
                            {
                                ((DevDocumentPanelEx)item).Loaded -= doc_Loaded;
                            }
                        }
                    }
                }
            }

            // After any change, OwnsFloatWindows mirrors whether float groups exist: removing the
            // only float group sets it to false, and adding the first one sets it to true.
            if (this.dockManager.FloatGroups.Count > 0)
            {
                this.dockManager.OwnsFloatWindows = true;
            }
            else
            {
                this.dockManager.OwnsFloatWindows = false;
            }
        }

        /// <summary>
        /// When a floating document panel loads, the FloatingPaneWindow above it in the tree is
        /// found and its resizes are routed to W_SizeChanged.
        /// </summary>
        private void doc_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is DevDocumentPanelEx)
            {
                FloatingPaneWindow window = (sender as DevDocumentPanelEx).GetDependencyObjectParent<FloatingPaneWindow>();
                if (window != null)
                {
                    WindowState ws = window.WindowState;
                    var windows = window.OwnedWindows;

                    window.SizeChanged += W_SizeChanged;
                    // The size handler is removed as the floating window closes, so a closed
                    // window no longer triggers W_SizeChanged.
                    window.Closing += (s, args) =>
                    {
                        (s as FloatingPaneWindow).SizeChanged -= W_SizeChanged;
                    };
                }
            }
        }

        /// <summary>
        /// Collects the window of every DevDocumentPanelEx in every float group. OwnsFloatWindows
        /// becomes false if any of those windows is maximized and true otherwise.
        /// </summary>
        private void W_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var isFloating = this.dockManager.FloatingMode;
            var floatGroup = this.dockManager.FloatGroups;

            List<Window> windows = new List<Window>();
            if (floatGroup.Any())
            {
                foreach (var item in floatGroup)
                {
                    foreach (BaseLayoutItem p in item.Items)
                    {
                        if (p is DevDocumentPanelEx)
                        {
                            var w = (p as DevDocumentPanelEx).GetDependencyObjectParent<Window>();
                            if (w != null)
                            {
                                windows.Add(w);
                            }
                        }
                    }
                }
            } else
            {
                this.dockManager.OwnsFloatWindows = false;
            }

            // Example: with two floating document windows, one of them maximized, Any is true and
            // the flag becomes false. With no float groups, the list is empty, so the flag ends up
            // true.
            if (windows.Where( item => item.WindowState == WindowState.Maximized).Any())
            {
                this.dockManager.OwnsFloatWindows = false;
            } else
            {
                this.dockManager.OwnsFloatWindows = true;
            }
            windows.Clear();

        }

        /// <summary>
        /// Writes a trace line to the console and does nothing else.
        /// </summary>
        private void DockLayoutManager_LayoutItemSizeChanged(object sender, LayoutItemSizeChangedEventArgs e)
        {
            System.Console.WriteLine("LayoutItemSizeChanged");
            
        }

        private void DockLayoutManager_LayoutItemActivated(object sender, LayoutItemActivatedEventArgs ea)
        {
            System.Console.WriteLine("LayoutItemActivated");
        }

        /// <summary>
        /// This handler is subscribed in Init and only writes a trace line to the console.
        /// </summary>
        private void DockLayoutManager_LayoutItemRestored(object sender, LayoutItemRestoredEventArgs e)
        {
            System.Console.WriteLine("LayoutItemRestored");
        }

        private void RemoveDoNotNeedLayout(System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Handles the Closing event of the MainWindow control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        private void MainWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Save runs only if Cancel is still false when this handler runs; a handler that runs
            // later and cancels the close does not undo the save.
            if (!e.Cancel)
            {
                (this.DataContext as ShellViewModel).Save();
            }

            
        }
        #endregion

        #region Events

        /// <summary>
        /// Handles the Loaded event of the ShellView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        void ShellView_Loaded(object sender, RoutedEventArgs e)
        {
            // Initialization waits for Loaded instead of running in the constructor, so the
            // DataContext and the named XAML elements are expected to be set by then.
            this.Init();
            var mainWindow = Window.GetWindow(this);
        }

        /// <summary>
        /// Controls whether groups in CenterHost destroy themselves when their last child closes.
        /// With two or more items, every LayoutGroup gets true. When one item is left and its exact
        /// type is DocumentGroup (a subclass does not count), it gets false, so the last document
        /// host survives being emptied. Example: two document groups, one removed, and the
        /// remaining group switches to false.
        /// </summary>
        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (this.CenterHost.Items.Count != 0)
                {
                    if (this.CenterHost.Items.Count == 1)
                    {
                        BaseLayoutItem item = this.CenterHost.Items[0];
                        if (item.GetType() == typeof(DevExpress.Xpf.Docking.DocumentGroup))
                        {
                            (item as DevExpress.Xpf.Docking.DocumentGroup).DestroyOnClosingChildren = false;
                        }
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (this.CenterHost.Items.Count >= 2)
                {
                    foreach (BaseLayoutItem item in this.CenterHost.Items)
                    {
                        LayoutGroup group = item as LayoutGroup;
                        if (group != null)
                        {
                            group.DestroyOnClosingChildren = true;
                        }
                    }
                }
                else if (this.CenterHost.Items.Count == 1)
                {
                    BaseLayoutItem item = this.CenterHost.Items[0];
                    if (item.GetType() == typeof(DevExpress.Xpf.Docking.DocumentGroup))
                    {
                        (item as DevExpress.Xpf.Docking.DocumentGroup).DestroyOnClosingChildren = false;
                    }
                }
            }
            
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var d = this.dockManager;
            var centerHost = this.CenterHost;
            var context = this.DataContext;
        }

        /// <summary>
        /// Limits where things can be dropped. A document panel dragged over a document group loses
        /// the side hints and outer guides. A document panel dragged over anything else gets no
        /// hints at all. Layout panels and tabbed groups lose the center guide over a document
        /// group and all hints over a document panel.
        /// </summary>
        private void dockLayoutManager_ShowingDockHints(object sender, DevExpress.Xpf.Docking.Base.ShowingDockHintsEventArgs e)
        {
            var item = e.DraggingSource;
            var target = e.DraggingTarget;
            
            if (item != null && target != null)
            {
                if (item is DevExpress.Xpf.Docking.DocumentPanel)
                {
                    if (target is DevExpress.Xpf.Docking.DocumentGroup)
                    {
                        e.Disable(DockHint.SideBottom);
                        e.Disable(DockHint.SideLeft);
                        e.Disable(DockHint.SideRight);
                        e.Disable(DockHint.SideTop);
                        e.Hide(DockGuide.Right);
                        e.Hide(DockGuide.Bottom);
                        e.Hide(DockGuide.Left);
                        e.Hide(DockGuide.Top);

                        // In a vertical CenterHost the left and right center hints are turned off,
                        // so a document can only split the group above or below; a horizontal host
                        // turns off the top and bottom hints instead.
                        if (this.CenterHost.Orientation == System.Windows.Controls.Orientation.Vertical)
                        {
                            e.Disable(DockHint.CenterLeft);
                            e.Disable(DockHint.CenterRight);

                            e.Hide(DockHint.CenterLeft);
                            e.Hide(DockHint.CenterRight);
                        }
                        else
                        {
                            e.Disable(DockHint.CenterTop);
                            e.Disable(DockHint.CenterBottom);

                            e.Hide(DockHint.CenterTop);
                            e.Hide(DockHint.CenterBottom);
                        }
                    } else
                    {
                        e.HideAll();
                    }
                } else if (item is DevExpress.Xpf.Docking.LayoutPanel || item is DevExpress.Xpf.Docking.TabbedGroup)
                {
                    if (target is DevExpress.Xpf.Docking.DocumentGroup)
                    {
                        e.Hide(DockGuide.Center);
                    }
                    else if (target is DevExpress.Xpf.Docking.DocumentPanel)
                    {
                        e.HideAll();
                    }
                }
            }

            // The event is marked handled for every drag, including drag sources that none of the
            // branches above change.
            e.Handled = true;
        }

        private void Window_ViewChanged(object sender, EventArgs e)
        {
            var window = sender as IMainWindow;
            if (window != null)
            {
                var viewStatus = window.ViewStatus;
            }
           
        }

        private void NavigationPaneView_NavPaneExpandedChanged(object sender, NavPaneExpandedChangedEventArgs e)
        {
        }


        #endregion

        private void dockManager_DockItemEndDocking(object sender, DevExpress.Xpf.Docking.Base.DockItemDockingEventArgs e)
        {
            var item = e.Item;
            var dockType = e.DockType;
            var dockTarget = e.DockTarget;


            // Fill docking (dropping into a tab group) is excluded; only side docking of a
            // document panel triggers the regrouping below.
            if (item is DevExpress.Xpf.Docking.DocumentPanel && dockType != DevExpress.Xpf.Layout.Core.DockType.Fill)
            {
                //all document panels
                IEnumerable<DevExpress.Xpf.Docking.DocumentPanel> panels = this.dockManager.GetItems().OfType<DevExpress.Xpf.Docking.DocumentPanel>();
                DevExpress.Xpf.Docking.DocumentGroup newGroup = new DevExpress.Xpf.Docking.DocumentGroup()
                {
                    BindableName = "DocumentHost",
                    DestroyOnClosingChildren = true,
                    MDIStyle = DevExpress.Xpf.Docking.MDIStyle.Tabbed,
                    ClosePageButtonShowMode = DevExpress.Xpf.Docking.ClosePageButtonShowMode.InAllTabPageHeaders,
                    TabContentCacheMode = DevExpress.Xpf.Core.TabContentCacheMode.None
                };

                //add all old doc panels to new group
                foreach (DevExpress.Xpf.Docking.DocumentPanel p in panels)
                {
                    // Only panels other than the dragged one whose parent is the group it was
                    // dragged from are moved. Example: a group holds P1, P2 and P3, and P1 is
                    // docked to the bottom, so P2 and P3 move into the new group.
                    if (!p.Equals(e.Item) && p.Parent.Equals(previousgroup))
                    {
                     
                            // Each panel is detached from its old group first so it has a single
                            // parent when added to the new group.
                            p.Parent.Remove(p);
                            newGroup.Add(p);
                    }
                   
                }

                // If no panels were left behind, nothing is inserted and the new group is dropped.
                if (newGroup.Items.Count != 0)
                {
                    // IndexOf returns -1 when the dock target is not a direct child of CenterHost.
                    int index = this.CenterHost.Items.IndexOf(dockTarget);
                    switch (dockType)
                    {
                        case DevExpress.Xpf.Layout.Core.DockType.Top:
                        case DevExpress.Xpf.Layout.Core.DockType.Bottom:
                            // For Top and Bottom the new group is inserted at the target's index,
                            // which shifts the target one place down; a target that is not a direct
                            // child leads to the group being appended.
                            if (index < 0)
                            {
                                this.CenterHost.Items.Add(newGroup);
                            }
                            else
                            {
                                this.CenterHost.Insert(index, newGroup);
                            }
                            break;
                        // For Left and Right, the new group is always appended to the end of
                        // CenterHost, whatever the target's index; any other dock type leaves the
                        // group out of the layout.
                        case DevExpress.Xpf.Layout.Core.DockType.Left:
                        case DevExpress.Xpf.Layout.Core.DockType.Right:
                            this.CenterHost.Items.Add(newGroup);
                            break;
                    }
                }
            }

        }

        /// <summary>
        /// Records the dragged document panel's parent before the move so
        /// dockManager_DockItemEndDocking can still identify its former siblings once the panel has
        /// a new parent.
        /// </summary>
        private void dockManager_DockItemStartDocking(object sender, DevExpress.Xpf.Docking.Base.ItemCancelEventArgs e)
        {
            BaseLayoutItem p = e.Item;
            if (p is DevExpress.Xpf.Docking.DocumentPanel)
            {
                this.previousgroup = p.Parent;
            }
        }

        private void barManager_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is a boxed bool, so its text is compared with "True"; the bar manager takes
            // keyboard focus each time it becomes visible.
            if (e.NewValue.ToString().Equals(Boolean.TrueString))
            {
                (sender as DevExpress.Xpf.Bars.BarManager).Focus();
            }
        }

        /// <summary>
        /// Before a dock context menu opens, the two close buttons identified by name get localized
        /// captions from the language manager; every other menu item keeps its caption.
        /// </summary>
        private void dockManager_ShowingMenu(object sender, DevExpress.Xpf.Docking.Base.ShowingMenuEventArgs e)
        {
            foreach (BarItem item in e.Items)
            {
                if (item is DevExpress.Xpf.Bars.BarButtonItem)
                {
                    DevExpress.Xpf.Bars.BarButtonItem btn = item as DevExpress.Xpf.Bars.BarButtonItem;
                    if (btn.Name == "MenuItemCloseAllButThis")
                    {
                        btn.Content = UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_Tab_CloseAllButThis");
                    } else if (btn.Name == "MenuItemClose")
                    {
                        btn.Content = UIFramework.UIFrameworkManager.LanguageManager.GetString("BOP_CLOSE");
                    }
                }

            }

        }
    }
}
