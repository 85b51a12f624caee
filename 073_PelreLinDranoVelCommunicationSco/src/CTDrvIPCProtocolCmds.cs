/*
 * Command codes for IPC requests; ScopeIPC_Manager passes CTDIPC_GetServerSWbasicData to the
 * client's GetData call. Members after the first take consecutive implicit values.
 */
namespace PelreLin.DranoVel.Communication.ScopeIPC
{
    /// <summary>
    /// CTDrv IPC protocol commands.
    /// </summary>
    public enum CTDrvIPCProtocolCmds
    {
        /// <summary>
        /// Zero is the no-command value, and each later member is one more than the one before.
        /// Inserting or reordering members shifts the numbers of every member after it.
        /// </summary>
        CTDIPC_None = 0,
        CTDIPC_GetServerSWbasicData,
        CTDIPC_GetProgNameList,
        CTDIPC_GetGlobalVarTableNames,
        CTDIPC_GetNamespaceList,
        CTDIPC_GetIntelliSenseHints,
        CTDIPC_GetVarInfoByVarName,
        CTDIPC_GetVarInfoesFromStructuredVar,
        CTDIPC_ChkUserVisibleRegister,
        CTDIPC_ChkRegisterName,
        CTDIPC_GetVariables,
        CTDIPC_GetStructuredVariables,
        CTDIPC_GetPScurrentFuncState,
    }
}
