namespace Obledex.Diagram.ECAT.NetworkView
{
    // Marks a view that raises the read-only-change, disconnect and build-tree notices of the
    // network; no caller reads anything through these interfaces.
    public interface IRaiseEventReadOnlyChange { }

    public interface IRaiseEventDisconnect { }

    public interface IRaiseEventBulidTree { }
}
