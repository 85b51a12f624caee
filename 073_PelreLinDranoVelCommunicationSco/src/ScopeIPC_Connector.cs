/*
 * Reads key/value pairs from the process command line into four string settings, then builds two
 * IPC clients from the two pipe names. When a name is absent or empty, a fixed default name is
 * used instead. The constructor must parse before building the clients, because the clients read
 * NamePipe1 and NamePipe2. ScopeIPC_Manager resolves this object through Caliburn.Micro's IoC and
 * can later rebuild either client with a new pipe name.
 */
using Caliburn.Micro;
using PelreLin.DranoVel.UIFramework;
using System;
using System.ComponentModel.Composition;
using System.Linq;

namespace PelreLin.DranoVel.Communication.ScopeIPC
{
    /// <summary>
    /// The shared creation policy gives one connector, and so one pair of clients, per container.
    /// Replacing a client here changes it for every caller.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IScopeIPC_Connector))]
    public class ScopeIPC_Connector : IScopeIPC_Connector
    {
        private static readonly string DEFAULT_NAME_PIPE_1 = "abc";
        private static readonly string DEFAULT_NAME_PIPE_2 = "abc";
        /// <summary>
        /// These are command-line keys, compared case-sensitively against the arguments at
        /// positions 1, 3, 5 and so on.
        /// </summary>
        private static readonly string MACHINE_TYPE = "machine_type";
        private static readonly string SOURCE_FROM = "source_from";
        private static readonly string NAME_PIPE_1 = "name_pipe_1";
        private static readonly string NAME_PIPE_2 = "name_pipe_2";

        public CTDrvIPC_Client ScopeIpcClient { get { return m_ScopeIpcClient; } }
        private CTDrvIPC_Client m_ScopeIpcClient;

        public CTDrvIPC_Client ScopeIpcClient_Status { get { return m_ScopeIpcClient_Status; } }
        private CTDrvIPC_Client m_ScopeIpcClient_Status;

        public string MachineType { get; set; } = string.Empty;

        public string SourceFrom { get; set; } = string.Empty;

        public string NamePipe1 { get; set; } = string.Empty;

        public string NamePipe2 { get; set; } = string.Empty;

        public ScopeIPC_Connector()
        {
            CommandLine_Parser();
            Create_IPC_Client_Instance(NamePipe1);
            Create_Status_IPC_Client_Instance(NamePipe2);
        }

        private void CommandLine_Parser()
        {
            // Element 0 is the program itself, so pairs start at index 1.
            string[] args = Environment.GetCommandLineArgs();
            if ((args != null) && (args.Count() > 1))
            {
                // Example: "app source_from ISPSoft name_pipe_1 p1" sets SourceFrom to ISPSoft and
                // NamePipe1 to p1. A trailing key with no value gets an empty string. An unknown
                // key is skipped together with its value. A repeated key overwrites the earlier
                // one.
                for (int i = 1; i < args.Count(); i += 2)
                {
                    string strKey = args[i];
                    string strValue = ((i + 1 < args.Count()) ? args[i + 1] : "");
                    if (strKey == MACHINE_TYPE)
                    {
                        MachineType = strValue;
                    }
                    else if (strKey == SOURCE_FROM)
                    {
                        SourceFrom = strValue;
                    }
                    else if (strKey == NAME_PIPE_1)
                    {
                        NamePipe1 = strValue;
                    }
                    else if (strKey == NAME_PIPE_2)
                    {
                        NamePipe2 = strValue;
                    }
                }
            }
        }

        internal void Create_IPC_Client_Instance(string namePipe1)
        {
            // Null or empty falls back to the default. The field is overwritten, so ScopeIpcClient
            // returns the new client from then on.
            if (string.IsNullOrEmpty(namePipe1))
            {
                m_ScopeIpcClient = new CTDrvIPC_Client(DEFAULT_NAME_PIPE_1);
            }
            else
            {
                m_ScopeIpcClient = new CTDrvIPC_Client(namePipe1);
            }
        }

        internal void Create_Status_IPC_Client_Instance(string namePipe2)
        {
            // Same fallback rule as the main client, applied to the status client.
            if (string.IsNullOrEmpty(namePipe2))
            {
                m_ScopeIpcClient_Status = new CTDrvIPC_Client(DEFAULT_NAME_PIPE_2);
            }
            else
            {
                m_ScopeIpcClient_Status = new CTDrvIPC_Client(namePipe2);
            }
        }
    }
}
