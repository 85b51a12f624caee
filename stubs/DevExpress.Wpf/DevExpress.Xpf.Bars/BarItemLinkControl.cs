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
