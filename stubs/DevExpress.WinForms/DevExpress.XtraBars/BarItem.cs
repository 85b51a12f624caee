// Stand-in for DevExpress XtraBars: a command of a bar or menu; a click raises ItemClick. Changes are told to the
// tool strip items that show it.
using System;
using System.ComponentModel;
using System.Drawing;

namespace DevExpress.XtraBars
{
    public enum BarItemVisibility
    {
        Always,
        Never,
        OnlyInRuntime
    }

    public partial class BarItem : Component, System.Windows.Forms.IBindableComponent
    {
        string caption = string.Empty;
        bool enabled = true;
        BarItemVisibility visibility;

        public event ItemClickEventHandler ItemClick;
        internal event EventHandler Changed;

        public BarItem()
        {
            ImageOptions.Changed += (s, e) => OnChanged();
        }

        public BarManager Manager { get; set; }
        public string Name { get; set; } = string.Empty;

        System.Windows.Forms.ControlBindingsCollection dataBindings;
        System.Windows.Forms.BindingContext bindingContext;

        /// <summary>Binds item properties (Enabled, Down, ...) to a data source, as a control's bindings do.</summary>
        public System.Windows.Forms.ControlBindingsCollection DataBindings => dataBindings ?? (dataBindings = new System.Windows.Forms.ControlBindingsCollection(this));

        public System.Windows.Forms.BindingContext BindingContext
        {
            get { return bindingContext ?? (bindingContext = new System.Windows.Forms.BindingContext()); }
            set { bindingContext = value; }
        }
        public int Id { get; set; } = -1;
        public object Tag { get; set; }
        public BarShortcut ItemShortcut { get; set; }
        public string Hint { get; set; } = string.Empty;
        public DevExpress.Utils.SuperToolTip SuperTip { get; set; }
        public bool CausesValidation { get; set; }
        public DevExpress.XtraBars.Ribbon.RibbonItemStyles RibbonStyle { get; set; }
        public BarItemImageOptions ImageOptions { get; } = new BarItemImageOptions();
        /// <summary>The item's image, the same as ImageOptions.Image.</summary>
        public Image Glyph { get { return ImageOptions.Image; } set { ImageOptions.Image = value; } }
        /// <summary>Which end of the bar the item's links stand at.</summary>
        public BarItemLinkAlignment Alignment { get; set; }
        /// <summary>The shortcut text shown beside the caption in a menu.</summary>
        public string ShortcutKeyDisplayString { get; set; } = string.Empty;

        public string Caption
        {
            get { return caption; }
            set { caption = value ?? string.Empty; OnChanged(); }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { if (enabled == value) return; enabled = value; OnChanged(); }
        }

        public BarItemVisibility Visibility
        {
            get { return visibility; }
            set { if (visibility == value) return; visibility = value; OnChanged(); }
        }

        internal bool IsVisible => visibility == BarItemVisibility.Always || visibility == BarItemVisibility.OnlyInRuntime;

        protected void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

        public void PerformClick()
        {
            PerformClick(null);
        }

        internal void PerformClick(BarItemLink link)
        {
            if (!Enabled) return;
            OnClick(link);
        }

        protected virtual void OnClick(BarItemLink link)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, link));
        }
    }

    public class BarItemImageOptions
    {
        Image image;
        Image largeImage;
        int imageIndex = -1;
        int largeImageIndex = -1;

        internal event EventHandler Changed;

        public Image Image { get { return image; } set { image = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public Image LargeImage { get { return largeImage; } set { largeImage = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public int ImageIndex { get { return imageIndex; } set { imageIndex = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public int LargeImageIndex { get { return largeImageIndex; } set { largeImageIndex = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public DevExpress.Utils.Svg.SvgImage SvgImage { get; set; }
    }
}
