/*
 * Holds the device entries for one register version. IsOrigVersion is fixed at construction, FWVer
 * is set later inside the assembly, and Devices is created empty once and then only filled.
 */
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    /// <summary>
    /// Contain Register list
    /// </summary>
    [Serializable]
    public class RegisterModel : IDataModel
    {
        public RegisterModel(bool isOrigVersion)
        {
            IsOrigVersion = isOrigVersion;
            Devices = new List<DeviceItemModel>();
        }

        public bool IsOrigVersion
        {
            get;
        }

        public string FWVer
        {
            get;
            internal set;
        }

        public List<DeviceItemModel> Devices
        {
            get;
        }
    }
}
