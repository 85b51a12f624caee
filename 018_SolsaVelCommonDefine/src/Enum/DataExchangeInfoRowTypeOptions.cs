namespace SolsaVel.Define.Enum
{
    public enum DataExchangeInfoRowTypeOptions
    {
        /// <summary>
        /// Read is 0 by default, so an unset row type reads as Read.
        /// </summary>
        Read,
        Write,
        // Names that the network device model uses for the two directions.
        ModuleToRemoteDevice = Write,
        RemoteDeviceToModule = Read,
    }
}
