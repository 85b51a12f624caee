/*
 * Keeps a single observable list of bars: the main menu bar first, then the toolbars, followed by
 * any bars added later. The menu and toolbars can be reset from DefaultMenuBarCommand and
 * DefaultToolBarCommand, after which the reload methods rebuild bars in that order. Menu bar and
 * toolbar models added to or removed from the imported collections are mirrored into bars by
 * collection-change handlers. The MEF export is shared, so every importer of IBarManager sees the
 * same state.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using PelreLin.DranoVel.UIFramework.Commands;

namespace PelreLin.DranoVel.UIFramework.Modules.Bar
{
    [Export(typeof(IBarManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BarManager : IBarManager
    {
        /// <summary>
        /// The combined list behind Bars; each reload clears and refills it, always starting with
        /// MenuBar.
        /// </summary>
        private UIObservableCollection<IBarModel> bars;
        private IBarModel menuBar;
        private ObservableCollection<IBarModel> toolBars;

        /// <summary>
        /// The constructor creates these collections and watches their changes, so bar models added
        /// to or removed from them are mirrored into bars.
        /// </summary>
        [ImportMany]
        private ObservableCollection<IMenuBarModel> menuBarExs;
        [ImportMany]
        private ObservableCollection<IToolbarModel> toolBarExs;

        public IEnumerable<IBarModel> Bars
        {
            get
            {
                if (bars == null)
                {
                    bars = new UIObservableCollection<IBarModel>();
                }

                return bars;
            }
        }

        public IBarModel MenuBar
        {
            get
            {
                if (menuBar == null)
                {
                    // Created once on first read, named "Menu" and flagged as the main menu; every
                    // reload reuses this same instance.
                    menuBar = new BarModel("Menu") { IsMainMenu = true };
                }

                return menuBar;
            }
        }

        public IEnumerable<IBarModel> ToolBars
        {
            get
            {
                // Created on first read; the constructor reads ToolBars, which ensures toolBars
                // exists before RestoreDefaultToolBar uses the field directly.
                if (toolBars == null)
                {
                    toolBars = new ObservableCollection<IBarModel>();
                }

                return toolBars;
            }
        }

        public IEnumerable<IMenuBarModel> MenuBarExs
        {
            get { return menuBarExs; }
        }

        public IEnumerable<IToolbarModel> ToolBarEx
        {
            get { return toolBarExs; }
        }

        /// <summary>
        /// These lists are read only during a restore, so changing them takes effect at the next
        /// reload; when a list is null, that bar is left empty.
        /// </summary>
        public IList<ICommandModel> DefaultMenuBarCommand { get; set; }
        public IList<IBarModel> DefaultToolBarCommand { get; set; }

        public event EventHandler MenuBarRestored;
        public event EventHandler ToolBarRestore;

        public BarManager()
        {
            bars = new UIObservableCollection<IBarModel>();
            bars.Add(MenuBar);
            bars.AddRange(ToolBars);

            toolBarExs = new ObservableCollection<IToolbarModel>();
            toolBarExs.CollectionChanged += ToolBarExs_CollectionChanged;

            menuBarExs = new ObservableCollection<IMenuBarModel>();
            menuBarExs.CollectionChanged += MenuBarExs_CollectionChanged;
        }

        ~BarManager()
        {
            menuBarExs.CollectionChanged -= MenuBarExs_CollectionChanged;
            toolBarExs.CollectionChanged -= ToolBarExs_CollectionChanged;
        }

        public void Refresh()
        {
            bars.Refresh();
        }

        public void ReloadBar()
        {
            // Clearing drops every bar, including extensions and imported bars, before the menu
            // and default toolbars go back; with default toolbars T1 and T2, bars becomes Menu,
            // T1, T2.
            bars.Clear();
            ReloadMenuBar(null);
            bars.Add(MenuBar);

            RestoreDefaultToolBar();
            bars.AddRange(ToolBars);
        }

        public void ReloadMenuBar(IEnumerable<ICommandModel> commands)
        {
            RestoreDefaultMenuBar();

            // The menu first returns to its defaults, and the given commands follow them; null
            // leaves only the defaults.
            if (commands != null)
            {
                foreach (ICommandModel command in 
                    commands)
                {
                    MenuBar.Commands.Add(command);
                }
            }
        }

        /// <summary>
        /// 同ReloadMenuBar只是不用清除。
        /// </summary>
        /// <param name="commands"></param>
        public void AddMenuBar(IEnumerable<ICommandModel> commands)
        {
            // There is no duplicate check, so passing a command already on the menu lists it
            // twice.
            if (commands != null)
            {
                foreach (ICommandModel command in
                    commands)
                {
                    MenuBar.Commands.Add(command);
                }
            }
        }

        public void ReloadToolBar()
        {
            // Unlike ReloadBar, this keeps the menu bar's current commands; only the toolbars
            // return to their defaults, and extension bars are dropped.
            bars.Clear();
            bars.Add(MenuBar);
            RestoreDefaultToolBar();
            bars.AddRange(ToolBars);
        }

        public void ExtendToolBars(IEnumerable<IBarModel> extensions)
        {
            if (extensions != null)
            {
                // Extensions go only into bars, not into toolBars, so the next reload removes
                // them.
                foreach (IBarModel barModel in extensions)
                {
                    bars.Add(barModel);
                }
            }
        }

        /// <summary>
        /// 恢复默认的菜单栏（还原为DefaultMenuBarCommand中的命令项）
        /// </summary>
        private void RestoreDefaultMenuBar()
        {
            MenuBar.Commands.Clear();
            if (DefaultMenuBarCommand != null)
            {
                foreach (ICommandModel command in DefaultMenuBarCommand)
                {
                    MenuBar.Commands.Add(command);
                }
            }
        }

        private void RestoreDefaultToolBar()
        {
            toolBars.Clear();
            if (DefaultToolBarCommand != null)
            {
                foreach (IBarModel bar in DefaultToolBarCommand)
                {
                    toolBars.Add(bar);
                }
            }
        }

        private void MenuBarExs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are mirrored; a Reset, Replace or Move leaves bars as it is, so
            // clearing the imported collection does not remove its bars.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    // Items that are not IBarModel are skipped.
                    IBarModel bar = item as IBarModel;
                    if (bar != null)
                    {
                        bars.Add(bar);
                    }
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    IBarModel bar = item as IBarModel;
                    if (bar != null)
                    {
                        bars.Remove(bar);
                    }
                }
            }
        }

        private void ToolBarExs_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Mirrors toolbar models into bars in the same way as the menu bar handler.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    IBarModel bar = item as IBarModel;
                    if (bar != null)
                    {
                        bars.Add(bar);
                    }
                }
            }
            else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                foreach (var item in e.OldItems)
                {
                    IBarModel bar = item as IBarModel;
                    if (bar != null)
                    {
                        bars.Remove(bar);
                    }
                }
            }
        }
    }
}
