/*
 * Event hooks for first, appended, inserted and removed modules of a virtual rack.
 */
using SolsaVel.Common.Utility.Extension;

namespace SolsaVel.Network.Structure
{
    public interface IVirtualRackNotify
    {
        MyEventHandler<AddedFirstModuleEventArgs> AddedFirstModuleNotify { get; set; }
        MyEventHandler<AppendedModuleEventArgs> AppendedModuleNotify { get; set; }
        MyEventHandler<InsertedModuleEventArgs> InsertedModuleNotify { get; set; }
        MyEventHandler<RemoveModuleEventArgs> RemoveModuleNotify { get; set; }
    }
}
