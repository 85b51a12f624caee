namespace SolsaVel.Common.Communication
{
    /// <summary>
    /// The request status of the HMI file services (0x4261, 0x4262): a request is issued, the
    /// controller is ready for its parameters, and the two end states of the transfer.
    /// </summary>
    public static class ResponseCondition
    {
        public const ushort STATUS_READ_REQUEST_ISSUED = 0x0001;
        public const ushort STATUS_READY = 0x0002;
        public const ushort END_NORMAL = 0x0003;
        public const ushort END_ERROR = 0x0004;
    }
}
