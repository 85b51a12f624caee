/*
 * Categories for table cells in the edit area, with background kinds for headings and leaf rows
 * and foreground kinds for normal or edited text.
 */
using PelreLin.DranoVel.Network.EtherCAT;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage
{
    public enum CellBackColor
    {
        Heading1,

        LeafDisabled,
        LeafEnabled,

        /// <summary>
        /// 啟用但不可編輯
        /// </summary>
        LeafDisabledButInteractive,
    }
    public enum CellForeColor
    {
        Normal,
        Edited,
    }
}
