/*
 * Identifies a device by vendor, class, series, type and code from a DDF description, and compares
 * two devices field by field.
 */
using SolsaVel.Define.Enum;
using System;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public sealed class DdfDevice : IDdfDevice, IEquatable<IDdfDevice>
    {
        #region Implement Interface

        public FileTypeCode Type
        {
            // Fixed to DDF; no setter exists.
            get { return FileTypeCode.DDF; }
        }

        public string VendorCode { get; set; }

        public string ProdClass { get; set; }

        public DeviceType ProdSeries { get; set; }

        public string ProdType { get; set; }

        public string ProdCode { get; set; }
        #endregion

        /// <summary>
        /// True only when all five identity fields match. Strings compare by exact ordinal text, so
        /// "a" and "A" differ, and Type plays no part.
        /// </summary>
        public bool Equals(IDdfDevice other)
        {
            if (other is null)
            {
                return false;
            }

            // Check whether the product's properties are equal.
            if (this.VendorCode == other.VendorCode &&
                this.ProdClass == other.ProdClass &&
                this.ProdSeries == other.ProdSeries &&
                this.ProdType == other.ProdType &&
                this.ProdCode == other.ProdCode)
            {
                return true;
            }

            return false;
        }
    }
}
