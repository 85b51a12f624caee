// Stand-in for DevExpress Xpf.Docking: the docking host; its layout groups are found by name.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Docking.Base;

namespace DevExpress.Xpf.Docking
{
    public class DockLayoutManager : ContentControl
    {
        /// <summary>The root group of the layout; it is shown as the manager's content.</summary>
        public LayoutGroup LayoutRoot
        {
            get { return Content as LayoutGroup; }
            set { Content = value; }
        }

        /// <summary>The item last activated.</summary>
        public BaseLayoutItem ActiveDockItem { get; set; }

        public ObservableCollection<FloatGroup> FloatGroups { get; } = new ObservableCollection<FloatGroup>();

        public bool OwnsFloatWindows { get; set; } = true;

        public FloatingMode FloatingMode { get; set; }

        // Raised by the drag-docking of the real control, which the stand-in has not.
        public event EventHandler<ShowingDockHintsEventArgs> ShowingDockHints { add { } remove { } }

        public event EventHandler<DockItemDockingEventArgs> DockItemEndDocking { add { } remove { } }

        public event EventHandler<ItemCancelEventArgs> DockItemStartDocking { add { } remove { } }

        public event EventHandler<ShowingMenuEventArgs> ShowingMenu { add { } remove { } }

        public event EventHandler<LayoutItemRestoredEventArgs> LayoutItemRestored { add { } remove { } }

        /// <summary>The named element of the layout, else null.</summary>
        public BaseLayoutItem GetItem(string name)
        {
            return GetItems().FirstOrDefault(i => i.Name == name);
        }

        /// <summary>Every group and panel of the layout, groups before their items.</summary>
        public IEnumerable<BaseLayoutItem> GetItems()
        {
            var stack = new Stack<BaseLayoutItem>();
            if (LayoutRoot != null)
            {
                stack.Push(LayoutRoot);
            }
            while (stack.Count > 0)
            {
                BaseLayoutItem item = stack.Pop();
                yield return item;
                if (item is LayoutGroup group)
                {
                    foreach (BaseLayoutItem child in group.Items.Reverse())
                    {
                        stack.Push(child);
                    }
                }
            }
        }
    }

    public enum FloatingMode
    {
        Window,
        Desktop
    }

    /// <summary>The base of the dockable panels and groups.</summary>
    public class BaseLayoutItem : ContentControl
    {
        public static readonly DependencyProperty IsActiveProperty =
            DependencyProperty.Register(nameof(IsActive), typeof(bool), typeof(BaseLayoutItem), new PropertyMetadata(false, (d, e) => ((BaseLayoutItem)d).OnIsActiveChanged((bool)e.NewValue)));

        /// <summary>The group that holds the item.</summary>
        public new LayoutGroup Parent { get; internal set; }

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        protected virtual void OnIsActiveChanged(bool isActive)
        {
        }
    }

    /// <summary>A group of tabs.</summary>
    public class TabbedGroup : LayoutGroup
    {
    }

    /// <summary>A group floating in its own window.</summary>
    public class FloatGroup : LayoutGroup
    {
    }

    public class LayoutItemRestoredEventArgs : EventArgs
    {
    }

    public class LayoutItemActivatedEventArgs : EventArgs
    {
    }

    public class LayoutItemSizeChangedEventArgs : EventArgs
    {
    }

    public class ActivateDocumentPanelEventArgs : EventArgs
    {
        public object ContentId { get; set; }

        public bool IsActivate { get; set; }

        public bool IsNewOpen { get; set; }

        public string Key { get; set; }

        public bool Handled { get; set; }
    }

    /// <summary>Intervals between docked items.</summary>
    public static class DockLayoutManagerParameters
    {
        public static double DockingItemIntervalHorz { get; set; }

        public static double DockingItemIntervalVert { get; set; }
    }
}

namespace DevExpress.Xpf.Docking.Base
{
    using System.Collections.Generic;
    using DevExpress.Xpf.Bars;
    using DevExpress.Xpf.Docking.VisualElements;
    using DevExpress.Xpf.Layout.Core;

    /// <summary>The hints shown while an item is dragged; the handler disables or hides some.</summary>
    public class ShowingDockHintsEventArgs : System.EventArgs
    {
        public BaseLayoutItem DraggingSource { get; set; }

        public BaseLayoutItem DraggingTarget { get; set; }

        public HashSet<DockHint> DisabledHints { get; } = new HashSet<DockHint>();

        public HashSet<object> HiddenHints { get; } = new HashSet<object>();

        public bool Handled { get; set; }

        public void Disable(DockHint hint) => DisabledHints.Add(hint);

        public void Hide(DockHint hint) => HiddenHints.Add(hint);

        public void Hide(DockGuide guide) => HiddenHints.Add(guide);

        public void HideAll()
        {
            foreach (DockGuide guide in System.Enum.GetValues(typeof(DockGuide)))
            {
                HiddenHints.Add(guide);
            }
        }
    }

    public class ItemCancelEventArgs : System.ComponentModel.CancelEventArgs
    {
        public BaseLayoutItem Item { get; set; }
    }

    public class DockItemDockingEventArgs : ItemCancelEventArgs
    {
        public BaseLayoutItem DockTarget { get; set; }

        public DockType DockType { get; set; }
    }

    public class ShowingMenuEventArgs : System.EventArgs
    {
        public List<BarItem> Items { get; } = new List<BarItem>();
    }
}

namespace DevExpress.Xpf.Docking.VisualElements
{
    /// <summary>The window of a floating group.</summary>
    public class FloatingPaneWindow : System.Windows.Window
    {
    }

    public enum DockHint
    {
        SideLeft,
        SideTop,
        SideRight,
        SideBottom,
        CenterLeft,
        CenterTop,
        CenterRight,
        CenterBottom,
        Center
    }

    public enum DockGuide
    {
        Left,
        Top,
        Right,
        Bottom,
        Center
    }
}

namespace DevExpress.Xpf.Layout.Core
{
    public enum DockType
    {
        None,
        Left,
        Top,
        Right,
        Bottom,
        Fill
    }
}

namespace DevExpress.Xpf.NavBar
{
    public class NavPaneExpandedChangedEventArgs : System.Windows.RoutedEventArgs
    {
        public bool IsExpanded { get; set; }
    }
}
