namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// This is a list of frame type identifiers falling back to corresponding value of EtherCAT Specification for EoE mailbox frame types.
    /// </summary>
    /// <remarks>Do not change this enumeration!</remarks>
    internal enum EEoeFrameType
    {
        /// <summary>
        /// Frame type identifier is not used.
        /// </summary>
        EUnknown = -1,

        /// <summary>
        /// EoE Request for additional Fragments, 0x00.
        /// </summary>
        EFragmentRequest = 0x00,

        /// <summary>
        /// EoE Timestamp Response, 0x01.
        /// </summary>
        ETimestampResponse = 0x01,

        /// <summary>
        /// EoE Request/Response for IP Parameter, 0x02.
        /// </summary>
        EIpParameterRequest = 0x02,

        /// <summary>
        /// EoE Set Address Filter, Request/Response, 0x04.
        /// </summary>
        ESetMacAddressFilterRequest = 0x04
    }
}
