/*
 * Serializable record of a line's enable flag, numeric id, color and protocol codes, and display
 * name.
 */
using System;

namespace SolsaVel.Network.ProjectConverter.EIP
{
    [Serializable]
    internal class LineInfo
    {
        public bool IsEnable { get; set; }
        public int Id { get; set; }
        public int Color { get; set; }
        public int Protocol { get; set; }
        public string Name { get; set; }
    }
}
