/*
 * Declares the settable event handler properties a rack entity exposes for reporting module
 * additions and removals and rack port state changes.
 */
using SolsaVel.Common.Utility.Extension;

namespace SolsaVel.Network.Structure
{
    public interface IEntityRackNotify
    {
        MyEventHandler<AddedFirstModuleEventArgs> AddedFirstModuleNotify { get; set; }

        MyEventHandler<AddedModuleEventArgs> AddedModuleNotify { get; set; }

        MyEventHandler<RemoveModuleEventArgs> RemoveModuleNotify { get; set; }

        MyEventHandler<RackPortStateChangedEventArgs> RackPortStateChangedNotify { get; set; }
    }
}
