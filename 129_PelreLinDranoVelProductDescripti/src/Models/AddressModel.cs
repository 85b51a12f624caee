using System;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    [Serializable]
    public class AddressModel : IDataModel
    {
        public AddressModel() { }

        public string UserRange { get; internal set; }
        public string HexAddr { get; internal set; }
        public string DecAddr1 { get; internal set; }
        public string DecAddr2 { get; internal set; }
        /// <summary>
        /// AddrLen and AHAddrLen are whole numbers, while the addresses themselves are kept as
        /// strings.
        /// </summary>
        public int AddrLen { get; internal set; }

        /// <summary>
        /// AutoHistory address. Support in version 2.3.0.
        /// </summary>
        public string AHAddr { get; internal set; }
        /// <summary>
        /// AutoHistory address length. Support in version 2.3.0.
        /// </summary>
        public int AHAddrLen { get; internal set; }
    }
}
