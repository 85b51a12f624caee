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
        // Names that the parsers and readers use for the same segment types: a connection path
        // holds the configuration instance as the segment that the parser reads as MemberID
        // (Symbol) and the connection points as Instance (PointWithElectricKey).
        Member = MemberID,
        Attribute = AttributeID,
        Service = ServiceID,
        Symbol = MemberID,
        Instance = ConnectionPoint,
        PointWithElectricKey = ConnectionPoint,
        SpecificPoint = Special,
        InstanceProp = InstanceID,
        InstanceMember = ServiceID,
        Constant = ExtendedLogical
    }
}
