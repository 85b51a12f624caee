/*
 * Declares one operation that opens EtherCAT for a building block, given a bar manager and UI
 * state.
 */
using DevExpress.XtraBars;
using SolsaVel.ProjectFile.V0008;
using SolsaVel.Common.Utility;

namespace SolsaVel.IProjectTreeManager
{
    public interface IEcatBehavior
    {
        void OpenEtherCAT(BarManager barManager, UiState uiState, BuildingBlock buildingBlock);
    }
}
