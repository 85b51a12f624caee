/*
 * Protocol kinds BASE, EIP and ECAT; BASE is the default.
 */
namespace SolsaVel.Network.ProjectConverter.ECAT.Struct
{
    public enum NodeProtocol
    {
        BASE,
        EIP,
        ECAT
    }  
}
