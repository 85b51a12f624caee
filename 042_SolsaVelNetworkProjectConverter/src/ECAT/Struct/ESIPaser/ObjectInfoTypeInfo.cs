/*
 * Serializable record of an object's default, minimum and maximum entries, kept as unparsed
 * strings in three groups: String, Data and Value.
 */
using System;

namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    [Serializable()]
    public class ObjectInfoTypeInfo
    {
        public string DefaultString { get; set; }

        public string MinData { get; set; }

        public string MaxData { get; set; }

        public string DefaultData { get; set; }

        public string MinValue { get; set; }

        public string MaxValue { get; set; }

        public string DefaultValue { get; set; }
    }
}
