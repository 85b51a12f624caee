/*
 * Defines the two values, Add and Edit, of the setting-mode enum.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using SolsaVel.Network.EtherCAT;
using System.Windows.Forms;

namespace Obledex.Diagram.ECAT.NetworkView.EditAreaPage.PdoMapping.Forms
{
    public enum PdoSettingMode
    {
        Add,
        Edit
    }
}
