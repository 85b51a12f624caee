namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    [System.Serializable]
    public enum Trans
    {
        /// <summary>
        /// Each value names the state change an init command runs in.
        /// </summary>
        IP,        // IDLE 到 PREOP
        PS,       // PREOP 到 SAFEOP
        SO,       // SAFEOP 到 OP
        SP,       // SAFEOP 到 PREOP
        OS       // OP 到 SAFEOP
    }
}
