/*
 * The two PDO kinds; PdoInfo's constructor needs one of them.
 */
namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    [System.Serializable]
    public enum PdoType
    {
        TxPdo,
        RxPdo
    }
}
