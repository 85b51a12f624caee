namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public enum LogicalFormat : int
    {
        /// <summary>
        /// 00
        /// </summary>
        EightBit = 0,

        /// <summary>
        /// 01
        /// </summary>
        SixteenBit = 1,

        /// <summary>
        /// 10
        /// </summary>
        ThirtyTwoBit = 2,

        /// <summary>
        /// 11
        /// </summary>
        Reserved = 3
    }
}
