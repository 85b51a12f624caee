// Stand-in for DevExpress XtraBars.Docking2010: the localizer of the document manager's own captions; a program may put its own in force.
namespace DevExpress.XtraBars.Docking2010
{
    public class DocumentManagerLocalizer
    {
        public static DocumentManagerLocalizer Active { get; set; } = new DocumentManagerLocalizer();
    }
}
