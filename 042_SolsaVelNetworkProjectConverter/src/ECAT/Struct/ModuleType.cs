/*
 * Module kinds; UNUSED, the first member, is the default value.
 */
namespace SolsaVel.Network.ProjectConverter.ECAT.Struct
{
    [System.Serializable]
    public enum ModuleType
    {
        UNUSED,
        NORMAL,
        CPU,
        POWER,
        OTHER
    }
}
