// Stand-in for DevExpress XtraBars.Docking: the localizer of the dock panels' own captions; a program may put its own in force.
namespace DevExpress.XtraBars.Docking
{
    public class DockManagerLocalizer
    {
        public static DockManagerLocalizer Active { get; set; } = new DockManagerLocalizer();
    }
}
