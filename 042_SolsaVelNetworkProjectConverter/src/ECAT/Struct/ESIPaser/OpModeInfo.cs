/*
 * Describes one operation mode: name, description, an AssignActivate number and two latch flags;
 * the number starts at zero and the flags start false.
 */
namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    [System.Serializable]
    public class OpModeInfo
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public uint AssignActivate { get; set; }
        public bool Latch0Enabled { get; set; }
        public bool Latch1Enabled { get; set; }
    }
}
