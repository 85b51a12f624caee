/*
 * Tells a PDO setting form whether it adds or edits an entry.
 */
namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage.PdoMapping.Forms
{
    public enum PdoSettingMode
    {
        Add, Edit
    }
}
