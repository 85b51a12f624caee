/*
 * Exposes the parsed launch settings and the two IPC clients, main and status, that callers reach
 * through the IoC container.
 */
namespace PelreLin.DranoVel.Communication.ScopeIPC
{
    public interface IScopeIPC_Connector
    {
        string MachineType { get; }

        string SourceFrom { get; }

        string NamePipe1 { get; }

        string NamePipe2 { get; }

        CTDrvIPC_Client ScopeIpcClient { get; }

        CTDrvIPC_Client ScopeIpcClient_Status { get; }
    }
}
