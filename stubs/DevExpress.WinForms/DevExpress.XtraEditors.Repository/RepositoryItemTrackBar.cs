// Stand-in for DevExpress XtraEditors.Repository: the settings of a slider.
using System;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemTrackBar : System.ComponentModel.ISupportInitialize
    {
        int minimum, maximum = 10;
        TickStyle tickStyle = TickStyle.BottomRight;

        internal event EventHandler Changed;

        public void BeginInit() { }
        public void EndInit() { }

        public bool AutoSize { get; set; } = true;
        public bool ShowValueToolTip { get; set; }
        public AppearanceObject LabelAppearance { get; } = new AppearanceObject();

        public int Minimum { get { return minimum; } set { minimum = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public int Maximum { get { return maximum; } set { maximum = value; Changed?.Invoke(this, EventArgs.Empty); } }
        public TickStyle TickStyle { get { return tickStyle; } set { tickStyle = value; Changed?.Invoke(this, EventArgs.Empty); } }
    }
}
