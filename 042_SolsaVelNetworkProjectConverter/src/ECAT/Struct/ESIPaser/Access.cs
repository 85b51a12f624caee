/*
 * Three access values; Utility.CreateFlagsAccess writes each as its enum name.
 */
namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    [System.Serializable]
    public enum Access
    {
        Ro,
        Rw,
        Wo
    }
}
