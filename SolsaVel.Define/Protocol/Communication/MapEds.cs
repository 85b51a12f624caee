using System;
using System.Globalization;

namespace SolsaVel.Define.Protocol.Communication
{
    /// <summary>
    /// The device family of an EDS id: vendor id, product type, product code (the module machine
    /// code), major and minor revision, four hex digits each.
    /// </summary>
    public static class MapEds
    {
        // The vendor of the generic EtherNet/IP device that the description-file manager looks up.
        private const int HouseVendor = 799;
        private const int ProdTypeCommunicationsAdapter = 0x0C;
        private const int ProdTypePlc = 0x0E;
        private const int Ah10En = 0x5881;
        private const int Ah10Emc = 0x60C3;

        public static bool IsObledex(string edsId) => Field(edsId, 0) == HouseVendor;

        public static bool IsPLC(string edsId) => Field(edsId, 1) == ProdTypePlc;

        public static bool IsCommunicationsAdapter(string edsId) => Field(edsId, 1) == ProdTypeCommunicationsAdapter;

        public static bool IsAh10Emc(string edsId) => Field(edsId, 2) == Ah10Emc;

        public static bool IsAh10En(string edsId) => Field(edsId, 2) == Ah10En;

        public static bool IsAh10EnV2Dot1(string edsId) => IsAh10En(edsId) && Field(edsId, 3) == 2 && Field(edsId, 4) == 1;

        // The product codes of these families are not in the tree: no id is taken for one of them.
        public static bool IsAh5x1Series(string edsId) => false;

        public static bool IsDvpMcSeries(string edsId) => false;

        public static bool IsAhRtu(string edsId) => false;

        public static bool IsAsRtu(string edsId) => false;

        public static bool IsAs500Series(string edsId) => false;

        public static bool IsAsCpuWithAsFen02(string edsId) => false;


        /// <summary>
        /// The index-th four-digit field; -1 when the id is shorter.
        /// </summary>
        private static int Field(string edsId, int index)
        {
            if (edsId == null || edsId.Length < (index + 1) * 4)
                return -1;
            return int.TryParse(edsId.Substring(index * 4, 4), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out int value) ? value : -1;
        }
    }
}
