/*
 * Contract for a module entry: a slot index and a module identifier, both settable.
 */
namespace ScanClassLibrary
{
    public interface IScanModule
    {
        ushort SlotIndex { get; set; }
        uint ModuleIdent { get; set; }
    }
}
