// Stand-in for DevExpress XtraBars: the controller that holds the look of a bar manager's bars.
using System.ComponentModel;
using System.Drawing;

namespace DevExpress.XtraBars
{
    public class BarAndDockingController : Component, ISupportInitialize
    {
        public BarAndDockingController() { }

        public BarAndDockingController(IContainer container) : this()
        {
            container?.Add(this);
        }

        public BarManagerProperties PropertiesBar { get; } = new BarManagerProperties();

        public BarManagerAppearances AppearancesBar { get; } = new BarManagerAppearances();

        public void BeginInit() { }

        public void EndInit() { }
    }

    public class BarManagerProperties
    {
        public bool ScaleIcons { get; set; } = true;

        public bool AllowLinkLighting { get; set; } = true;
    }

    public class BarManagerAppearances
    {
        public Font ItemsFont { get; set; }
    }
}
