/*
 * Concrete IScanModule holding a slot index and module identifier.
 */
namespace ScanClassLibrary
{
    public class EcatScanModule : IScanModule
    {
        public ushort SlotIndex { get; set; }
        public uint ModuleIdent { get; set; }
    }
}
