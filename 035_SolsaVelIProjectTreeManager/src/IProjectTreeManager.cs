/*
 * Declares a tree manager contract: build bar item links for a building block, and redraw.
 */
using DevExpress.XtraBars;
using SolsaVel.Common.Utility;
using SolsaVel.ProjectFile.V0008;

namespace SolsaVel.IProjectTreeManager
{
    public interface IProjectTreeManager
    {
        BarItemLinkCollection GetBarItemLinkCollection(BarManager barManager, UiState uiState, BuildingBlock buildingBlock);

        void Redraw();
    }
}
