/*
 * Two choices for where drive status is obtained. Each has a Display attribute whose Name gives
 * the text shown for it.
 */
using System.ComponentModel.DataAnnotations;

using PelreLin.DranoVel.Network.EtherCAT;

using DevExpress.XtraEditors.Controls;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.EditAreaPage
{
    /// <summary>
    /// 顯示更多區底下, 狀態顯示更多區底下, 自行更換取得來源的位置
    /// </summary>
    internal enum DeltaDriveStatus
    {
        [Display(Name = "ECAT_FECAT_STATUS_GENERAL")]
        COMMON_USAGE,
        [Display(Name = "ECAT_FECAT_STATUS_API")]
        CUSTOM_API,
    }
}
