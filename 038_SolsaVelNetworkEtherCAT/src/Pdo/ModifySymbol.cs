/*
 * Marks how a PDO symbol changed: unchanged, added, removed or edited.
 */
namespace SolsaVel.Network.EtherCAT.Pdo
{
    public enum ModifySymbol
    {
        NativeNoChange,
        Add,
        Remove,
        Edit,
    }
}
