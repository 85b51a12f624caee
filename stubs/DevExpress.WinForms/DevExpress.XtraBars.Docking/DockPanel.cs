// Stand-in for DevExpress XtraBars.Docking: a panel docked at an edge of its form, or floating in a form of its own.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars.Docking
{
    public enum DockingStyle
    {
        Float,
        Top,
        Bottom,
        Left,
        Right,
        Fill
    }

    public enum DockVisibility
    {
        Visible,
        Hidden,
        AutoHide
    }

    public class DockPanelCancelEventArgs : CancelEventArgs
    {
        public DockPanelCancelEventArgs(DockPanel panel)
        {
            Panel = panel;
        }

        public DockPanel Panel { get; }
    }

    public delegate void DockPanelCancelEventHandler(object sender, DockPanelCancelEventArgs e);

    /// <summary>The area of a dock panel that holds its controls.</summary>
    public class ControlContainer : Panel
    {
    }

    public partial class DockPanel : UserControl
    {
        DockingStyle dock = DockingStyle.Left;
        DockingStyle savedDock = DockingStyle.Left;
        DockVisibility visibility = DockVisibility.Visible;
        Control dockedParent;
        Form floatForm;
        FormWindowState floatFormWindowState = FormWindowState.Normal;

        public DockPanel()
        {
            ControlContainer = new ControlContainer { Dock = System.Windows.Forms.DockStyle.Fill };
            Controls.Add(ControlContainer);
            base.Dock = System.Windows.Forms.DockStyle.Left;
        }

        public event DockPanelCancelEventHandler ClosingPanel;

        public ControlContainer ControlContainer { get; private set; }

        /// <summary>The container the designer adds to the panel is the panel's own, as in the control: it takes the
        /// place of the one made here (which else would cover it) and fills the panel.</summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (!(e.Control is ControlContainer container) || ControlContainer == null || container == ControlContainer) return;
            Controls.Remove(ControlContainer);
            ControlContainer.Dispose();
            ControlContainer = container;
            container.Dock = System.Windows.Forms.DockStyle.Fill;
        }
        public Guid ID { get; set; } = Guid.NewGuid();
        public Size FloatSize { get; set; } = new Size(300, 200);
        public Point FloatLocation { get; set; }
        public DockingStyle SavedDock { get { return savedDock; } set { savedDock = value; } }
        public Form FloatForm => floatForm;

        public int Index
        {
            get { return Parent == null ? -1 : Parent.Controls.GetChildIndex(this); }
            set { Parent?.Controls.SetChildIndex(this, value); }
        }

        public FormWindowState FloatFormWindowState
        {
            get { return floatForm?.WindowState ?? floatFormWindowState; }
            set { floatFormWindowState = value; if (floatForm != null) floatForm.WindowState = value; }
        }

        public new DockingStyle Dock
        {
            get { return dock; }
            set
            {
                if (dock == value) return;
                if (value == DockingStyle.Float) { MakeFloat(); return; }
                if (dock == DockingStyle.Float) DockBack();
                dock = value;
                savedDock = value;
                base.Dock = ToControlDock(value);
            }
        }

        public DockVisibility Visibility
        {
            get { return visibility; }
            set
            {
                visibility = value;
                bool visible = value != DockVisibility.Hidden;
                if (floatForm != null) floatForm.Visible = visible;
                Visible = visible;
            }
        }

        static System.Windows.Forms.DockStyle ToControlDock(DockingStyle style)
        {
            switch (style)
            {
                case DockingStyle.Top: return System.Windows.Forms.DockStyle.Top;
                case DockingStyle.Bottom: return System.Windows.Forms.DockStyle.Bottom;
                case DockingStyle.Right: return System.Windows.Forms.DockStyle.Right;
                case DockingStyle.Fill: return System.Windows.Forms.DockStyle.Fill;
                default: return System.Windows.Forms.DockStyle.Left;
            }
        }

        /// <summary>Moves the panel into a form of its own at FloatLocation with FloatSize.</summary>
        public void MakeFloat()
        {
            if (dock == DockingStyle.Float) return;
            dockedParent = Parent;
            Form owner = FindForm();
            floatForm = new Form
            {
                Text = Text,
                FormBorderStyle = FormBorderStyle.SizableToolWindow,
                StartPosition = FormStartPosition.Manual,
                Location = FloatLocation,
                ClientSize = FloatSize,
                ShowInTaskbar = false,
                WindowState = floatFormWindowState
            };
            floatForm.FormClosing += (s, e) =>
            {
                if (e.CloseReason != CloseReason.UserClosing) return;
                e.Cancel = true;
                Close();
            };
            dockedParent?.Controls.Remove(this);
            base.Dock = System.Windows.Forms.DockStyle.Fill;
            floatForm.Controls.Add(this);
            dock = DockingStyle.Float;
            if (owner != null) floatForm.Owner = owner;
            if (visibility != DockVisibility.Hidden) floatForm.Show();
            OnDockChanged(EventArgs.Empty);
        }

        void DockBack()
        {
            Form form = floatForm;
            floatForm = null;
            form?.Controls.Remove(this);
            dockedParent?.Controls.Add(this);
            form?.Dispose();
            dock = savedDock;
            base.Dock = ToControlDock(savedDock);
            OnDockChanged(EventArgs.Empty);
        }

        public new void Show()
        {
            Visibility = DockVisibility.Visible;
        }

        /// <summary>Hides the panel unless a ClosingPanel handler cancels.</summary>
        public void Close()
        {
            var e = new DockPanelCancelEventArgs(this);
            ClosingPanel?.Invoke(this, e);
            if (!e.Cancel) Visibility = DockVisibility.Hidden;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && floatForm != null)
            {
                Form form = floatForm;
                floatForm = null;
                form.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>What the user may do with the panel.</summary>
        public DockPanelOptions Options { get; } = new DockPanelOptions();

        /// <summary>The size the panel had before it was docked.</summary>
        public Size OriginalSize { get; set; }
        public int SavedIndex { get; set; }
        public bool SavedMdiDocument { get; set; }
        public bool FloatVertical { get; set; }
        public bool DockedAsTabbedDocument { get; set; }
    }
}

namespace DevExpress.XtraBars.Docking
{
    public partial class DockPanelOptions
    {
        public bool AllowFloating { get; set; } = true;
        public bool FloatOnDblClick { get; set; } = true;
        public bool ShowAutoHideButton { get; set; } = true;
        public bool ShowCloseButton { get; set; } = true;
        public bool ShowMaximizeButton { get; set; } = true;
    }
}
