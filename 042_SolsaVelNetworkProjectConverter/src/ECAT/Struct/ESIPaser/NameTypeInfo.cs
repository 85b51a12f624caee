/*
 * Pairs a name with an optional LcId, which stays null when absent.
 */
using System;

namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    [Serializable]
    public class NameTypeInfo
    {
        public int? LcId { get; set; }
        public string Name { get; set; }
    }
}
