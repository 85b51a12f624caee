// Adapted from 009 (./IRaiseEvents.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView
{
    // Marks a view that raises the read-only-change, disconnect and build-tree notices of the
    // network; no caller reads anything through these interfaces.
    public interface IRaiseEventReadOnlyChange { }

    public interface IRaiseEventDisconnect { }

    public interface IRaiseEventBulidTree { }
}
