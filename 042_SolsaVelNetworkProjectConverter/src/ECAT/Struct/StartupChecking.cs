/*
 * Flags telling which slave identity fields are compared at startup.
 */
using System;

namespace SolsaVel.Network.ProjectConverter.ECAT.Struct
{
    [Serializable()]
    public class StartupChecking
    {
        /// <summary>
        /// The vendor id and product code checks start enabled, while the revision check starts at
        /// CheckType.ENone.
        /// </summary>
        public StartupChecking()
        {
            this.CheckVendorId = true;
            this.CheckProductCode = true;
            this.CheckRevisionNo = CheckType.ENone;
        }

        /// <summary>
        /// 啟動時是否要比對：供應商代碼
        /// </summary>
        public bool CheckVendorId { get; set; }

        /// <summary>
        /// 啟動時是否要比對：產品代碼
        /// </summary>
        public bool CheckProductCode { get; set; }

        /// <summary>
        /// 啟動時是否要比對：版本號碼
        /// </summary>
        public CheckType CheckRevisionNo { get; set; }
    }
}
