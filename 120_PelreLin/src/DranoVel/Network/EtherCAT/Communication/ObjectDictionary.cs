/*
 * One object dictionary entry, addressed by index and subindex, holding an untyped value of
 * BitSize bits.
 */
namespace PelreLin.DranoVel.Network.EtherCAT.Communication
{
    public class ObjectDictionary
    {
        public string Name { get; set; }
        public ulong Index { get; set; }
        public uint SubIndex { get; set; }

        /// <summary>
        /// 大小以bit為單位
        /// </summary>
        public int BitSize { get; set; }

        public object Data { get; set; }
    }
}
