using SolsaVel.Common.Utility;

namespace SolsaVel.Network.EtherCAT.Communication
{
    public enum CommunicationType
    {
        /// <summary>
        /// None is the default when no communication type is chosen.
        /// </summary>
        None,
        Scan,
        ObjectDictionary,
        // Named by the EtherCAT communication classes (039).
        UploadParameter
    }
}
