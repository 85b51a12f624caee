// Stand-in for DevExpress Utils: the look of a group box, and where header buttons stand by the caption.
namespace DevExpress.Utils
{
    public enum GroupStyle
    {
        Default,
        Light,
        Title,
        Card
    }

    public enum GroupElementLocation
    {
        Default,
        BeforeText,
        AfterText
    }
}
