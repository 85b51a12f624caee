using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.UI.Utility.Option
{
    /// <summary>
    /// The ladder canvas that the colour options page (LDColorTemplateView) draws its sample networks on:
    /// it creates its model from the sample colours and renders it as the ladder editor does.
    /// </summary>
    public class LDColorTemplateVM : LadderCanvasVM
    {
        /// <summary>False while the sample is built, so clicks on the sample do not open editors.</summary>
        public bool IsEditorClickEnabled { get; private set; } = true;

        public long OnAddNetworkUnder() => OnAddNetwork(true);

        public void EnableEditorClickEvent(bool enable) => IsEditorClickEnabled = enable;

        /// <summary>The network and block of the active shape; false when nothing is active.</summary>
        public bool GetCurrentActiveFocusInfo(ref long networkID, ref long blockID)
        {
            if (ActiveShape == null) return false;
            networkID = ActiveShape.NetworkID;
            blockID = ActiveShape.ID;
            return true;
        }

        public bool UpdateBlockOnlineData(long networkID, long blockID, OBJECT_TYPE objType, string pinName, string value)
            => GraphicCanvasModel().UpdateBlockOnlineData(networkID, blockID, objType, pinName, value);
    }
}
