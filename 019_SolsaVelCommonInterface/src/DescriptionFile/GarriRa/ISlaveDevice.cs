using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using SolsaVel.Common.Utility;

namespace SolsaVel.Common.Interface.DescriptionFile.GarriRa
{
    /// <summary>
    /// Restriction and override entry for one slave device model, matched by vendor ID and product
    /// code.
    /// </summary>
    public interface ISlaveDevice : IEsiDeviceOverwritable, InheritableRestriction
    {
        string Name { get; }
        uint VendorId { get; }
        uint ProductCode { get; }


        /// <summary>
        /// true：讀取匯入的檔案後，正常的裝置型號。
        /// false：讀取匯入的檔案後，與deltaecat.xml中，RestrictionByFwVer中，Restriction > SlaveDevicesGroups > SlaveDevice 的定義(以裝置群組作分類)不符合，視為異常情況。
        /// </summary>
        bool IsValid { get; set; }


        /// <summary>
        /// 限制設定最小值
        /// </summary>
        uint MinRevision { get; }


        /// <summary>
        /// {x_CANopen Master Builder} ->  CANopenBuilderMotionService.Util.CheckValidTaskModuIdent(uint ident)
        /// </summary>
        bool IsCANopenBuilderMotionVisibleDevice { get; }


        /// <summary>
        /// 支援的 Revision NO.
        /// </summary>
        IEnumerable<uint> RevisionNumbers { get; }


        /// <summary>
        /// Key：Revision
        /// </summary>
        IDictionary<uint, IDeviceCustomizedSetting> CustomizedSettingByRevision { get; }


        /// <summary>
        /// Returns the setting for the highest keyed revision not above revision, so an unlisted
        /// revision falls back to an older one.
        /// </summary>
        MyResult<IDeviceCustomizedSetting> GetSettingOfNearestPreviousRevision(uint revision);
    }
}
