namespace SolsaVel.Define.Protocol.HWCONFIG.IOLink
{
    /// <summary>
    /// Names that an IODD file uses.
    /// </summary>
    public static class IoddDescription
    {
        /// <summary>
        /// The data type of a switch (one bit).
        /// </summary>
        public const string DATA_TYPE_BOOLEAN = "BooleanT";
    }
}
