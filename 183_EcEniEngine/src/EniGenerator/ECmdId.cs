namespace EcEniEngine.EniGenerator
{
    /// <summary>
    /// This is a list of special command identifiers for command addressing in <see cref="EcInfoCommandData"/> fields
    /// to tell the client to replace variables with process image or system register data.
    /// </summary>
    internal enum ECmdId
    {
        /// <summary>
        /// Idantifier is not used.
        /// </summary>
        EUndefined = 0,

        /// <summary>
        /// Command address is related to Logical addressing mode.
        /// </summary>
        EPdLogical = 1,

        /// <summary>
        /// Command address is related to Fixed addressing mode.
        /// </summary>
        EPdFixed = 2,

        /// <summary>
        /// Command address is related to the DcRecvTime0 register.
        /// </summary>
        EDcRecvTime = 3,

        /// <summary>
        /// Command address is related to the DC system time.
        /// </summary>
        EDcSystemTime1 = 4,

        /// <summary>
        /// Command address is related to the DC system time.
        /// </summary>
        EDcSystemTime2 = 5,

        /// <summary>
        /// Command address is related to the DC system time difference.
        /// </summary>
        EDcSystemTimeDifference = 6,

        /// <summary>
        /// Command address is related to AL status register.
        /// </summary>
        EAlStatus = 7,

        /// <summary>
        /// Command address is related to mailbox state register.
        /// </summary>
        EMboxState = 8,

        /// <summary>
        /// Command address is related to the trace log list.
        /// </summary>
        ETraceData = 9,

        /// <summary>
        /// Command address is related to the trace log list.
        /// </summary>
        ETraceDataInCycle = 10
    }
}
