/*
 * Declares the abstract base for the customization pages of the hardware configuration area. Each
 * page shows a caption, a visibility flag and a UI state, and must react to focus, skin and
 * UI-state changes on a building block of a node.
 */
using DevExpress.XtraEditors;
using SolsaVel.Common.Utility;
using SolsaVel.Network.Structure;
using SolsaVel.ProjectFile.V0008;

namespace Obledex.Diagram.Base.DeviceView.EditAreaPage.HWCONFIG
{
    public abstract class UserControl_HWCONFIG_CustomizePage : XtraUserControl, ICaption, ISkinChangeable
    {
        public abstract bool IsVisible { get; set; }
        public abstract string Caption { get; }
        public abstract UiState UiState { get; }

        public abstract void UpdateFocus(NodeInfoShell nodeInfoShell, BuildingBlock focus);
        public abstract void ChangeSkin();
        public abstract void SetUiState(UiState uiState);
    }

}
