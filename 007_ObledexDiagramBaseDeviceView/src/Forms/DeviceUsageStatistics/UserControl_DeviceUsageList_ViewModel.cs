using SolsaVel.Common.Interface.DescriptionFile;
using System;
using System.Collections.Generic;

namespace Obledex.Diagram.Base.DeviceView.Forms.DeviceUsageStatistics
{
    /// <summary>
    /// 裝置使用狀況UserControl的檢視模型
    /// </summary>
    internal sealed class UserControl_DeviceUsageList_ViewModel
    {
        /// <summary>
        /// 初始化一個<see cref="UserControl_DeviceUsageList_ViewModel"/>的新實例。
        /// </summary>
        /// <param name="parentID">指向上一層的ID，用以建構層次關係。</param>
        public UserControl_DeviceUsageList_ViewModel(Guid parentID)
        {
            // The ID is always generated here, so children can only refer to a parent that already
            // exists.
            this.ID = Guid.NewGuid();
            // Root rows pass Guid.Empty; child rows pass the parent's ID. A tree view builds its
            // hierarchy from this pair of IDs.
            this.ParentID = parentID;
            // Data is where the controller gathers every range merged into this row, and it uses
            // Data to find rows by ModuleId.
            this.Data = new List<IDeviceRangeInformation>();
        }

        /// <summary>
        /// 本身識別碼。外部不得給予。
        /// </summary>
        public Guid ID { get; }

        /// <summary>
        /// 輔助識別碼，用來架構上下層次。
        /// </summary>
        public Guid ParentID { get; }

        /// <summary>
        /// 取得隨附的資料。
        /// </summary>
        public List<IDeviceRangeInformation> Data { get; }

        /// <summary>
        /// 取得或設定此使用狀況的說明或名稱。
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// 取得或設定X位置地址。
        /// </summary>
        public string AddressX { get; set; }

        /// <summary>
        /// 取得或設定Y位置地址。
        /// </summary>
        public string AddressY { get; set; }

        /// <summary>
        /// 取得或設定D位置地址。
        /// </summary>
        public string AddressD { get; set; }

        /// <summary>
        /// 取得或設定地址有無衝突
        /// </summary>
        public string IsAddressConflict { get; set; }
    }
}
