namespace SolsaVel.ProjectFile.V0008
{
    /// <summary>
    /// An EtherCAT port of a node as the project file keeps it: A is the input port, B, C and D
    /// the outputs; the value is the port number (the network reads file port n as (Port)(n - 1)).
    /// </summary>
    public enum Port
    {
        A,
        B,
        C,
        D,
        // No port (the EtherCAT network view, 009).
        NONE = -1,
        // The internal port of a junction sub-device and an RJ45 port (the EtherCAT network view, 009).
        Internal = 100,
        RJ45 = 101,
    }
}
