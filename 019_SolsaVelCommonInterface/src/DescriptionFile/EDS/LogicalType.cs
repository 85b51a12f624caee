namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    public enum LogicalType : int
    {
        /// <summary>
        /// 000
        /// </summary>
        ClassID = 0,

        /// <summary>
        /// 001
        /// </summary>
        InstanceID = 1,

        /// <summary>
        /// 010
        /// </summary>
        MemberID = 2,

        /// <summary>
        /// 011
        /// </summary>
        ConnectionPoint = 3,

        /// <summary>
        /// 100
        /// </summary>
        AttributeID = 4,

        /// <summary>
        /// 101
        /// </summary>
        Special = 5,

        /// <summary>
        /// 110
        /// </summary>
        ServiceID = 6,

        /// <summary>
        /// 111
        /// </summary>
        ExtendedLogical = 7,
    }
}
