/*
 * Declares two enums: the table or text view modes, and the three data-type kinds.
 */
namespace PelreLin.DranoVel.Programming.Project.UI.Module.DataType
{
    public enum ViewType
    {
        Table,
        Text
    }

    public enum DutType
    {
        Struct,
        Enum,
        Union
    }
}
