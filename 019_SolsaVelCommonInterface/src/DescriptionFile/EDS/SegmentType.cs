namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public enum SegmentType : int
    {
        /// <summary>
        /// 000
        /// </summary>
        PortSegment = 0,

        /// <summary>
        /// 001
        /// </summary>
        LogicalSegment = 1,

        /// <summary>
        /// 010
        /// </summary>
        NetworkSegment = 2,

        /// <summary>
        /// 011
        /// </summary>
        SymbolicSegment = 3,

        /// <summary>
        /// 100
        /// </summary>
        DataSegment = 4,

        /// <summary>
        /// 101
        /// </summary>
        DataTypeConstructed = 5,

        /// <summary>
        /// 110
        /// </summary>
        DataTypeElementary = 6,

        /// <summary>
        /// 111
        /// </summary>
        Reserved = 7
    }
}
