// Stand-in for DevExpress Xpf.Bars: the controls that show bar item links, and the registry that makes a control for
// a kind of link (so code can put its own control subclass in place of the default one).
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace DevExpress.Xpf.Bars
{
    public class BarItemLinkControl : ContentControl
    {
        public BarItemLinkControl(BarItemLinkBase link)
        {
            Link = link;
            Loaded += (sender, e) => OnLoaded(sender, e);
            Unloaded += (sender, e) => OnUnloaded(sender, e);
        }

        protected virtual void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        protected virtual void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        public BarItemLinkBase Link { get; }
    }

    public class BarButtonItemLinkControl : BarItemLinkControl
    {
        public BarButtonItemLinkControl(BarButtonItemLink link)
            : base(link)
        {
        }

        /// <summary>The button item the link shows.</summary>
        public BarButtonItem ButtonItem { get; set; }
    }

    public class BarSplitButtonItemLinkControl : BarButtonItemLinkControl
    {
        public BarSplitButtonItemLinkControl(BarSplitButtonItemLink link)
            : base(link)
        {
        }

        /// <summary>Whether the drop-down part is open.</summary>
        public bool IsPopupOpen { get; set; }

        /// <summary>Raised when the drop-down part has opened.</summary>
        protected virtual void OnPopupControlOpened(object sender, System.EventArgs e)
        {
            IsPopupOpen = true;
        }

        /// <summary>Raised when the drop-down part has closed.</summary>
        protected virtual void OnPopupControlClosed(object sender, System.EventArgs e)
        {
            IsPopupOpen = false;
        }
    }

    /// <summary>Makes the control of a link, by the link's type.</summary>
    public class BarItemLinkControlCreator
    {
        private readonly Dictionary<Type, Func<object, object>> creators = new Dictionary<Type, Func<object, object>>();

        public static BarItemLinkControlCreator Default { get; } = new BarItemLinkControlCreator();

        public void RegisterObject(Type linkType, Type controlType, Func<object, object> createControl)
        {
            creators[linkType] = createControl;
        }

        /// <summary>The control of the link, or null when no creator is registered for its type.</summary>
        public object Create(BarItemLinkBase link)
        {
            return link != null && creators.TryGetValue(link.GetType(), out Func<object, object> create) ? create(link) : null;
        }
    }
}
