using SolsaVel.Station;

namespace SolsaVel.ProjectTreeManager.QUAMEVIK
{
    /// <summary>
    /// Carries which station a tree-node menu click refers to and which action the user picked.
    /// </summary>
    public class BarButtonEventArgs
    {
        public BarButtonEventArgs(StationBase stationBase, BarButtonActionType barButtonActionType)
        {
            this.StationBase = stationBase;
            this.BarButtonActionType = barButtonActionType;
        }

        public StationBase StationBase { get; }
        public BarButtonActionType BarButtonActionType { get; }
    }
}
