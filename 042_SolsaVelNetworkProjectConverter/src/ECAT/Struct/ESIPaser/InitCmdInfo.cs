/*
 * Holds one init command: the Trans step it belongs to, the index and subindex it targets, its
 * data and comment text, an optional CompleteAccess value, and OverwrittenByModule, which starts
 * at 0.
 */
namespace SolsaVel.Network.ProjectConverter.ECAT.Struct.ESIPaser
{
    [System.Serializable]
    public class InitCmdInfo
    {
        public Trans InitCmdTrans { get; set; }
        public uint Index { get; set; }
        public uint SubIndex { get; set; }
        public string Data { get; set; }
        public string Comment { get; set; }
        public uint? CompleteAccess { get; set; }

        // 此模組物件被其他模組物件參照
        public uint OverwrittenByModule { get; set; }

        public InitCmdInfo() { OverwrittenByModule = 0; }
    }
}
