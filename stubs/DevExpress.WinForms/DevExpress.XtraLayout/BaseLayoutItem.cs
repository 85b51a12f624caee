// Stand-in for DevExpress XtraLayout: a cell of a layout: its place and size in its group, and its caption.
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraLayout.Utils;

namespace DevExpress.XtraLayout
{
    public enum SizeConstraintsType
    {
        Default,
        Custom
    }

    public class BaseLayoutItem : Component, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
        LayoutVisibility visibility;

        public string Name { get; set; } = string.Empty;
        public string Text { get; set; } = string.Empty;
        public bool TextVisible { get; set; } = true;
        public Size TextSize { get; set; }
        public Point Location { get; set; }
        public Size Size { get; set; }
        public Size MinSize { get; set; }
        public Size MaxSize { get; set; }
        public SizeConstraintsType SizeConstraintsType { get; set; }
        public Padding Spacing { get; set; }
        public Padding Padding { get; set; }
        public bool AllowHotTrack { get; set; } = true;
        public LayoutControlGroup Parent { get; internal set; }

        /// <summary>Whether the item is shown: it is not hidden and it lies in a group.</summary>
        public bool Visible => Visibility != LayoutVisibility.Never && Parent != null;

        public LayoutVisibility Visibility
        {
            get { return visibility; }
            set { visibility = value; OnVisibilityChanged(); Owner?.PerformLayout(); }
        }

        internal LayoutControl Owner
        {
            get
            {
                BaseLayoutItem item = this;
                while (item.Parent != null) item = item.Parent;
                return (item as LayoutControlGroup)?.OwnerControl;
            }
        }

        internal virtual void OnVisibilityChanged() { }

        internal virtual void OnParentChanged() { }
    }

    public class EmptySpaceItem : LayoutControlItem
    {
    }
}
