namespace SolsaVel.Network.EtherCAT.Pdo
{
    public enum ModifySymbol
    {
        /// <summary>
        /// The entry stays as the native default.
        /// </summary>
        NativeNoChange,
        Add,
        Remove,
        Edit,
        // Names that the EtherCAT network view (009) uses for the same values.
        Delete = Remove,
        DELETE = Remove,
        ADD = Add,
    }
}
