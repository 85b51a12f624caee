/*
 * Pairs a module ident number with a Default flag that starts false.
 */
namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    [System.Serializable]
    public class ModuleIdent
    {
        public ModuleIdent() { Default = false; }

        // 此tag為選擇性tag
        public bool Default { get; set; }

        public uint Ident { get; set; }
    }
}
