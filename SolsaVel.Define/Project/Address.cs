namespace SolsaVel.Define.Project
{
    /// <summary>
    /// A word address with the bit offset within that word.
    /// </summary>
    public class Address
    {
        public uint StartValue { get; set; }

        public ushort BitOffset { get; set; }
    }
}
