/*
 * Describes one device read from an EDS file: vendor, product, revision and catalog strings, an
 * icon, the device product type and two flags. CIPDeviceType is not stored; it is derived from
 * ProdType on every read.
 */
using PelreLin.DranoVel.Configuration.NetworkTopology.Model;
using PelreLin.DranoVel.Configuration.CommonModel;
using System;

namespace PelreLin.DIAStudio.Configuration.NetworkTopology.Model
{
    public class EDSNetworkNodeInfo
    {
        public CIPDeviceType CIPDeviceType
        {
            get {
                return GetCIPDeviceType(this.ProdType);
            }
        }

        /// <summary>
        /// Enum.TryParse with ignoreCase set, so text matching a member name in any letter case
        /// maps to that member; for example, "genericdevice" gives GenericDevice. Null, empty or
        /// unmatched text falls back to GenericDevice. A numeric string parses to that number even
        /// if no member has that value.
        /// </summary>
        private CIPDeviceType GetCIPDeviceType(string prodType)
        {
            CIPDeviceType cipDeviceType;
            if (!Enum.TryParse<CIPDeviceType>(prodType, true, out cipDeviceType))
            {
                cipDeviceType = CIPDeviceType.GenericDevice;
            }
            return cipDeviceType;
        }

        public string EdsName
        {
            get;
            set;
        }

        public string Revision
        {
            get;
            set;
        }

        public string VendCode
        {
            get;
            set;
        }

        public string VendName
        {
            get;
            set;
        }

        public string ProdType
        {
            get;
            set;
        }

        public string ProdTypeStr
        {
            get;
            set;
        }

        public string ProdCode
        {
            get;
            set;
        }

        public string ProdName
        {
            get;
            set;
        }

        public string Catalog
        {
            get;
            set;
        }

        public string Icon
        {
            get;
            set;
        }

        public string MajRev
        {
            get;
            set;
        }

        public string MinRev
        {
            get;
            set;
        }

        /// <summary>
        /// Both flags start as true and stay true unless a caller clears them.
        /// </summary>
        public bool HasEIPEDSFile
        {
            get;
            set;
        } = true;

        public bool IsSupportInDataExchange
        {
            get;
            set;
        } = true;

        public DeviceProduct DeviceProductType
        {
            get;
            set;
        }
    }
}
