using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.Tag;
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

        /// <summary>The variables the sample's symbols name, by name.</summary>
        private readonly Dictionary<string, Variable> sampleVariables = new Dictionary<string, Variable>();

        public LDColorTemplateVM()
        {
            OnTryGetVarInLocalAndGlobalEvent += name => name != null && sampleVariables.TryGetValue(name, out Variable variable) ? variable : null;
        }

        public void OnFocusOnNetwork(long networkID) => OnFocusOnNetworkDefaultLine(GraphicCanvasModel().FindNetworkByUUID(networkID) as NetworkCanvasData);

        public bool OnInsertBlock(BlockInfo info, HIT_TYPE hitType, INSTRUCTION_TYPE type) => InsertBlock(info, hitType, type);

        /// <summary>Writes what the open editor holds into the sample.</summary>
        public bool ConfirmAndCheckEditorConetnt() => SyncActiveEditorValueToText();

        /// <summary>A global BOOL variable of the name, so the sample's symbol of that name shows as a global variable.</summary>
        public void AppendGlobalVariableSample(string name) => sampleVariables[name] = new Variable(name, TypePattern.typeBoolean, VarScope.VAR_GLOBAL);

        /// <summary>A local BOOL variable of the name, so the sample's symbol of that name shows as a local variable.</summary>
        public void AppendLocalVariableSample(string name) => sampleVariables[name] = new Variable(name, TypePattern.typeBoolean, VarScope.VAR);

        /// <summary>The sample shows device comments (the option page's setting).</summary>
        public bool IsShowDeviceComment { get; private set; }

        public void OnShowHideDeviceComment(bool show) => IsShowDeviceComment = show;
    }
}
