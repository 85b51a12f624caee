/*
 * Mapping kinds; CreateFlagsMapping writes them as N, T, R and TR.
 */
namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    [System.Serializable]
    public enum PdoMapping
    {
        None,
        TxPdo,
        RxPdo,
        TxOrRxPdo
    }
}
