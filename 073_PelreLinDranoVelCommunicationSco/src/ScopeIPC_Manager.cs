/*
 * Gives static access to the shared connector and its clients. It resolves the connector from the
 * Caliburn.Micro IoC container on each call rather than caching it, so callers always see a client
 * rebuilt by Set_IPC_NamePipe1 or Set_IPC_NamePipe2. GetServerSWbasicData doubles as a
 * connectivity probe for Check_IPC_Communication. GetSourceFromType turns the source_from launch
 * argument into the enum.
 */
using System;
using PelreLin.DranoVel.IO;

namespace PelreLin.DranoVel.Communication.ScopeIPC
{
    public static class ScopeIPC_Manager
    {
        public static IScopeIPC_Connector ScopeIPC_Connector
        {
            get
            {
                return Caliburn.Micro.IoC.Get<IScopeIPC_Connector>();
            }
        }

        public static CTDrvIPC_Client ScopeIpcClient
        {
            get
            {
                return Caliburn.Micro.IoC.Get<IScopeIPC_Connector>().ScopeIpcClient;
            }
        }

        public static CTDrvIPC_Client ScopeIpcClient_Status
        {
            get
            {
                return Caliburn.Micro.IoC.Get<IScopeIPC_Connector>().ScopeIpcClient_Status;
            }
        }

        public static CTDrvIPC_RespData GetServerSWbasicData()
        {
            // The method returns null if GetData throws, because the exception is logged and not
            // rethrown. A null from GetData itself gives the same result, and
            // Check_IPC_Communication treats either as failure.
            CTDrvIPC_RespData respData = null;
            try
            {
                // Get the server software basic data.
                respData = ScopeIpcClient.GetData(CTDrvIPCProtocolCmds.CTDIPC_GetServerSWbasicData);
            }
            catch (Exception ex)
            {
                LogService.Error("IPC setup failed. exception:" + ex.ToString());
            }
            return respData;
        }

        public static bool Check_IPC_Communication(bool isShowMessageBox = true)
        {
            bool isSuccess = true;
            if (GetServerSWbasicData() == null)
            {
                // Passing false skips the warning dialog; the method still returns false.
                if (isShowMessageBox)
                {
                    PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show("IPC setup failed.", "Warning", "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Exclamation);
                }
                return false;
            }
            return isSuccess;
        }


        /// <summary>
        /// Stores the name and rebuilds the main client through the concrete connector. An empty
        /// name selects the default pipe. Returns true in every case.
        /// </summary>
        public static bool Set_IPC_NamePipe1(string namePipe1)
        {
            bool isSuccess = true;
            (ScopeIPC_Connector as ScopeIPC_Connector).NamePipe1 = namePipe1;
            (ScopeIPC_Connector as ScopeIPC_Connector).Create_IPC_Client_Instance(namePipe1);
            return isSuccess;
        }

        /// <summary>
        /// Same as Set_IPC_NamePipe1, but for the status client.
        /// </summary>
        public static bool Set_IPC_NamePipe2(string namePipe2)
        {
            bool isSuccess = true;
            (ScopeIPC_Connector as ScopeIPC_Connector).NamePipe2 = namePipe2;
            (ScopeIPC_Connector as ScopeIPC_Connector).Create_Status_IPC_Client_Instance(namePipe2);
            return isSuccess;
        }

        public static SourceFromType GetSourceFromType()
        {
            SourceFromType type = SourceFromType.None;
            
            try
            {
                // Enum.Parse accepts a member name or number, case-sensitively. "CANopen" and "1"
                // both give CANopen. "5" parses, but IsDefined rejects it, so the result is None.
                // An empty or unknown name throws and also ends as None.
                SourceFromType result = (SourceFromType)Enum.Parse(typeof(SourceFromType), ScopeIPC_Connector.SourceFrom ?? String.Empty);
                if (Enum.IsDefined(typeof(SourceFromType), result))
                {
                    type = result;
                }
            }
            catch { }
            return type;
        }
    }
}
