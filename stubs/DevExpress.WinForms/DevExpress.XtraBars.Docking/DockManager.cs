// Stand-in for DevExpress XtraBars.Docking: keeps the dock panels of a form; the panels dock themselves as
// plain docked controls, so the manager lays the form out on demand and holds the designer's lists.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking.Helpers;

namespace DevExpress.XtraBars.Docking
{
    public partial class DockManager : Component, ISupportInitialize
    {
        public DockManager() { }

        public DockManager(IContainer container)
        {
            container.Add(this);
        }

        /// <summary>Raised before an auto-hidden panel slides back; panels do not auto-hide here.</summary>
        public event DockPanelEventHandler Collapsing;

        ContainerControl form;

        /// <summary>A control docked to fill the form fills what its dock panels leave, wherever it was added among
        /// them: it is brought to the front, which the form's layout places last.</summary>
        public ContainerControl Form
        {
            get { return form; }
            set
            {
                form = value;
                if (form != null) form.ControlAdded += (s, e) => { if (e.Control.Dock == DockStyle.Fill && !(e.Control is DockPanel)) e.Control.BringToFront(); };
            }
        }
        public object MenuManager { get; set; }
        public DockPanelCollection RootPanels { get; } = new DockPanelCollection();
        public AutoHideContainerCollection AutoHideContainers { get; } = new AutoHideContainerCollection();
        public StringCollection TopZIndexControls { get; } = new StringCollection();
        public DockingOptions DockingOptions { get; } = new DockingOptions();

        public void BeginUpdate() => Form?.SuspendLayout();

        public void EndUpdate() => Form?.ResumeLayout(true);

        /// <summary>Applies pending dock, size and visibility changes of the panels now.</summary>
        public void ForceInitialize() => Form?.PerformLayout();

        public void BeginInit() { }

        public void EndInit() { }
    }

    public class DockPanelCollection : Collection<DockPanel>
    {
        public void AddRange(DockPanel[] panels)
        {
            foreach (DockPanel panel in panels) Add(panel);
        }
    }

    public class AutoHideContainerCollection : Collection<AutoHideContainer>
    {
        public void AddRange(AutoHideContainer[] containers)
        {
            foreach (AutoHideContainer container in containers) Add(container);
        }
    }

    /// <summary>The strip at a form's edge that holds auto-hidden panels; here a plain panel.</summary>
    public class AutoHideContainer : Panel
    {
    }

    public class DockingOptions
    {
        public HidePanelsImmediatelyMode HidePanelsImmediately { get; set; }
        public int CustomResizeZoneThickness { get; set; }
    }

    public class DockPanelEventArgs : EventArgs
    {
        public DockPanelEventArgs(DockPanel panel)
        {
            Panel = panel;
        }

        public DockPanel Panel { get; }
    }

    public delegate void DockPanelEventHandler(object sender, DockPanelEventArgs e);
}
