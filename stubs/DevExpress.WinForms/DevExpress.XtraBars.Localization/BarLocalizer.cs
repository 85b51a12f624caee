// Stand-in for DevExpress XtraBars.Localization: the localizer of the bars' own captions; a program may put its own in force.
namespace DevExpress.XtraBars.Localization
{
    public class BarLocalizer
    {
        public static BarLocalizer Active { get; set; } = new BarLocalizer();
    }
}
