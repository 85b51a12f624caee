/*
 * Serializable pair of a subitem name and its range-and-default record.
 */
using System;

namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    [Serializable()]
    public class ObjectInfoTypeSubItemInfo
    {
        public string Name { get; set; }

        public ObjectInfoTypeInfo ObjectInfoTypeInfo { get; set; }
    }
}
