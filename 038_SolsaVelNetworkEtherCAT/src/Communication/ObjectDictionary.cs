/*
 * Holds one object-dictionary entry, addressed by Index and SubIndex, with its name, bit size and
 * untyped data value.
 */
using System;


namespace SolsaVel.Network.EtherCAT.Communication
{
    public class ObjectDictionary
    {
        #region Property
        public string Name { get; set; }

        public UInt64 Index { get; set; }

        public UInt32 SubIndex { get; set; }

        public int BitSize { get; set; }

        public Object Data { get; set; }

        #endregion
    }
}
