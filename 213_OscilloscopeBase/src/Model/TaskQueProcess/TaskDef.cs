/*
 * Lists two sets of commands: OneTimeActionCmds for actions called from the UI, and
 * RepeatableActionCmds. Both begin with None at value 0, the default of an unset field. Members
 * are grouped by their G_, DL_ and DT_ prefixes.
 */
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using ScopeIPC;
using OscilloscopeBase.Communication.ProtocolProcess;
using OscilloscopeBase.CustomizedException;

namespace OscilloscopeBase.Model.TaskQueProcess
{
    /// <summary>
    /// The action call from UI.
    /// </summary>
    public enum OneTimeActionCmds
    {
        None,
        G_EnableOnline,
        G_DisableOnline,
        G_EnableAutoMode,
        G_DisableAutoMode,
        DL_EnableRecordingMode,
        DL_DisableRecordingMode,
        DL_UploadRecordedRecords,

        DT_EnableOneShotTriggMode,
        DT_EnableContTriggMode,
        DT_DisableTriggeredMode
    }

    public enum RepeatableActionCmds
    {
        None,
        G_DoOnlineCheck,
        G_DoAutoMode,
        DL_MonitorRecordingMode,
        DT_MonitorTriggeredMode
    }

}
