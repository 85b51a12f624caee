namespace SolsaVel.Define.Protocol.Communication
{
    /// <summary>
    /// The device kind of an EDS id (see MapEds).
    /// </summary>
    public static class EdsInfoExtension
    {
        private const string ProdTypeGenericDevice = "0000";
        private const string ProdTypeGenericDeviceKeyable = "002B";

        /// <summary>
        /// A generic device: product type 0x00 or 0x2B.
        /// </summary>
        public static bool IsGeneralDevice(string edsId)
        {
            if (edsId == null || edsId.Length < 8)
                return false;
            string prodType = edsId.Substring(4, 4).ToUpperInvariant();
            return prodType == ProdTypeGenericDevice || prodType == ProdTypeGenericDeviceKeyable;
        }
    }
}
