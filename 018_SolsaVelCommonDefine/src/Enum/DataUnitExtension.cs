namespace SolsaVel.Define.Enum
{
    public static class DataUnitExtension
    {
        /// <summary>
        /// The data type name that the PLC programming software gives a unit; a unit it has no
        /// name for keeps its member name in capitals.
        /// </summary>
        public static string GetISPAttribute(this DataUnit dataUnit)
        {
            switch (dataUnit)
            {
                case DataUnit.Bit:
                    return "BOOL";
                case DataUnit.DWord:
                    return "DWORD";
                default:
                    return dataUnit.ToString().ToUpperInvariant();
            }
        }
    }
}
