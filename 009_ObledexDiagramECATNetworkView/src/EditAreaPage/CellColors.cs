/*
 * Names cell background and foreground roles as enum values; the enums hold no actual colors.
 */
namespace Obledex.Diagram.ECAT.NetworkView.EditAreaPage
{
    public enum CellBackColor
    {
        Heading1,
        LeafDisabled,
        LeafEnabled,
        LeafDisabledButInteractive,
    }

    public enum CellForeColor
    {
        Normal,
        Edited
    }
}
