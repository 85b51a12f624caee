using SolsaVel.Common.Interface.DescriptionFile.EDS;

namespace SolsaVel.DescriptionFile.Manager
{
    /// <summary>
    /// The device kind of an EDS, from the CIP product type of its [Device] section and, for single
    /// models, from its product name and catalog number.
    /// </summary>
    public static class EdsInfoExtension
    {
        private const ushort ProdTypeGenericDevice = 0x00;
        private const ushort ProdTypeAcDrive = 0x02;
        private const ushort ProdTypeCommunicationsAdapter = 0x0C;
        private const ushort ProdTypePlc = 0x0E;
        private const ushort ProdTypeGenericDeviceKeyable = 0x2B;

        private static string Name(IEdsInfo edsInfo)
        {
            return ((edsInfo.Device.ProdName ?? string.Empty) + " " + (edsInfo.Device.Catalog ?? string.Empty)).ToUpperInvariant().Replace("-", string.Empty);
        }

        public static bool IsGeneralDevice(this IEdsInfo edsInfo)
        {
            return edsInfo.Device.ProdType == ProdTypeGenericDevice || edsInfo.Device.ProdType == ProdTypeGenericDeviceKeyable;
        }

        public static bool IsPlc(this IEdsInfo edsInfo)
        {
            return edsInfo.Device.ProdType == ProdTypePlc;
        }

        public static bool IsVfd(this IEdsInfo edsInfo)
        {
            return edsInfo.Device.ProdType == ProdTypeAcDrive;
        }

        public static bool IsAsRtu(this IEdsInfo edsInfo)
        {
            return edsInfo.Device.ProdType == ProdTypeCommunicationsAdapter && Name(edsInfo).StartsWith("AS");
        }

        public static bool IsAhRtu(this IEdsInfo edsInfo)
        {
            return edsInfo.Device.ProdType == ProdTypeCommunicationsAdapter && Name(edsInfo).StartsWith("AH");
        }

        public static bool IsAhSeries5X1And560(this IEdsInfo edsInfo)
        {
            var name = Name(edsInfo);
            return edsInfo.IsPlc() && name.StartsWith("AH") && System.Text.RegularExpressions.Regex.IsMatch(name, "5[0-9]1|560");
        }

        public static bool IsAsCpu_ASFen02(this IEdsInfo edsInfo)
        {
            return edsInfo.IsPlc() && Name(edsInfo).StartsWith("AS") && Name(edsInfo).Contains("FEN02");
        }

        public static bool IsAh10enV1_1(this IEdsInfo edsInfo)
        {
            return Name(edsInfo).Contains("AH10EN") && edsInfo.Device.MajRev == 1 && edsInfo.Device.MinRev == 1;
        }

        public static bool IsAh10enV2_1(this IEdsInfo edsInfo)
        {
            return Name(edsInfo).Contains("AH10EN") && edsInfo.Device.MajRev == 2 && edsInfo.Device.MinRev == 1;
        }

        public static bool IsIfd9506(this IEdsInfo edsInfo)
        {
            return Name(edsInfo).Contains("IFD9506");
        }

        public static bool IsDvs103I02CDLR(this IEdsInfo edsInfo)
        {
            return Name(edsInfo).Contains("DVS103I02C");
        }
    }
}
