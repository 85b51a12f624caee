// Stand-in for DevExpress XtraBars: a push button item; with the Check style a click presses it down (in a group,
// the group's other buttons come up) and its tool strip button shows it checked.
using System;
using System.Linq;
using DevExpress.Utils;

namespace DevExpress.XtraBars
{
    public enum BarButtonStyle
    {
        Default,
        Check,
        CheckDropDown
    }

    public class BarItemAppearances
    {
        public AppearanceObject Normal { get; } = new AppearanceObject();
        public AppearanceObject Pressed { get; } = new AppearanceObject();
        public AppearanceObject Disabled { get; } = new AppearanceObject();
    }

    public class BarButtonItem : BarItem
    {
        bool down;

        public BarButtonItem() { }

        public BarButtonItem(BarManager manager, string caption)
        {
            Manager = manager;
            Caption = caption;
            manager?.Items.Add(this);
        }

        public event EventHandler DownChanged;

        public BarButtonStyle ButtonStyle { get; set; }
        public int GroupIndex { get; set; }
        public BarItemAppearances ItemAppearance { get; } = new BarItemAppearances();

        public bool Down
        {
            get { return down; }
            set
            {
                if (down == value) return;
                down = value;
                if (down && GroupIndex != 0 && Manager != null)
                    foreach (BarButtonItem other in Manager.Items.OfType<BarButtonItem>().Where(b => b != this && b.GroupIndex == GroupIndex))
                        other.Down = false;
                OnChanged();
                DownChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnClick(BarItemLink link)
        {
            if (ButtonStyle == BarButtonStyle.Check || ButtonStyle == BarButtonStyle.CheckDropDown)
                Down = GroupIndex != 0 || !Down;
            base.OnClick(link);
        }

        public BarItemPaintStyle PaintStyle { get; set; }
        public DevExpress.Utils.DefaultBoolean ShowItemShortcut { get; set; }
        public bool VisibleInSearchMenu { get; set; } = true;
    }
}
