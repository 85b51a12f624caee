using System;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>Language keys the ladder canvas names with nameof (the key is the member's name).</summary>
    internal enum LabelKey
    {
        EPT_DialogBoxWarning,
        PRG_DONT_ALLOW_ADD_SYMBOL_ON_ONLINE_EDIT_MODE,
    }

    /// <summary>
    /// What the browse menu knows of a function block's upload/download: flags combined in monitoring modes,
    /// 0 when no block is found.
    /// </summary>
    [Flags]
    internal enum UPLOAD_DOWNLOAD_POU_STATUS
    {
        FUNCTION_BLOCK_RT_EXISTED = 1,
        FUNCTION_BLOCK_DEVICE_EXISTED = 2,
        FUNCTION_BLOCK_HAS_INSTANCE = 4,
        FUNCTION_BLOCK_INCLUDE_RT_UPLOAD_DOWNLOAD = 8,
    }
}
