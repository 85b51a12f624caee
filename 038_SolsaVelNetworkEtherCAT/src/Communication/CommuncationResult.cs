namespace SolsaVel.Network.EtherCAT.Communication
{
    public enum CommuncationResult
    {
        None,
        Success,
        /// <summary>
        /// None means no result has been set yet, which is different from Failure.
        /// </summary>
        Failure,
        // A slave the controller did not read: its result carries no data.
        NOT_READ_SLAVE
    }
}
