/*
 * Port kinds held in InfoTypePortInfo.Type; MII, the first member, is the default value.
 */
namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    [System.Serializable]
    public enum PortType
    {
        MII,
        EBUS,
        NONE,
    }
}
