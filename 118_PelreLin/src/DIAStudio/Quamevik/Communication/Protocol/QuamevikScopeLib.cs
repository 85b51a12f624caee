/*
 * Declares the native scope library's exports as static extern methods, all using the Cdecl
 * calling convention and loaded from the file named by SOLRADEX_SCOPE_DLL_FILE. Each returns the
 * native bool or int result unchanged. Most take an int port id as their first argument, the same
 * type SOLRADEX_IP_To_PortID returns. The enum parameters ESCOPE_TYPE and CHITEM_TYPE are passed
 * as their underlying integer values.
 */
using System.Runtime.InteropServices;

namespace PelreLin.DIAStudio.Quamevik.Communication.Protocol
{
    public class QuamevikScopeLib
    {
        /// <summary>
        /// DllImport resolves this name on the first call to any import; if the file cannot be
        /// found, that call throws DllNotFoundException.
        /// </summary>
        public const string SOLRADEX_SCOPE_DLL_FILE = "SOLRADEX_SCOPE.dll";

        /// <summary>Most samples of one channel read in one poll (the size of its buffer; added for 117).</summary>
        public const int MAX_MYSCOPE_DW_LIST = 40960;

        /// <summary>
        /// CharSet.Unicode passes strPath as UTF-16, and the MyScopeConfig file name char[] is
        /// marshalled the same way. The char[] imports without a CharSet use the default Ansi
        /// conversion, one byte per char.
        /// </summary>
        [DllImport(SOLRADEX_SCOPE_DLL_FILE, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "SOLRADEX_Set_Log_Directory")]
        public static extern bool SOLRADEX_Set_Log_Directory(string strPath);

        [DllImport(SOLRADEX_SCOPE_DLL_FILE, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SOLRADEX_StartDLL")]
        public static extern bool SOLRADEX_StartDLL();

        [DllImport(SOLRADEX_SCOPE_DLL_FILE, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SOLRADEX_StopDLL")]
        public static extern bool SOLRADEX_StopDLL();

        [DllImport(SOLRADEX_SCOPE_DLL_FILE, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SOLRADEX_IP_To_PortID")]
        public static extern int SOLRADEX_IP_To_PortID(char[] strIP);

        [DllImport(SOLRADEX_SCOPE_DLL_FILE, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SOLRADEX_Allocate_Scope")]
        public static extern bool SOLRADEX_Allocate_Scope(int nComPortID);

        [DllImport(SOLRADEX_SCOPE_DLL_FILE, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SOLRADEX_Open_COMM_TCP")]
        public static extern bool SOLRADEX_Open_COMM_TCP(char[] server_ip, int server_port, char[] client_ip, int client_port);  

        [DllImport(SOLRADEX_SCOPE_DLL_FILE, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SOLRADEX_Open_COMM_HLLTTCP")]
        public static extern bool SOLRADEX_Open_COMM_HLLTTCP(char[] server_ip, int server_port);  

        /// <summary>
        /// Val is a blittable int array, so it is pinned and passed by address; whatever the native
        /// side writes into it appears in the caller's array.
        /// </summary>
        [DllImport(SOLRADEX_SCOPE_DLL_FILE, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SOLRADEX_Read_Para_N")]
        public static extern bool SOLRADEX_Read_Para_N(int nComPortID, int nstation, int nAxis, int nGID, int nPID, int nReadSizeOfInt, [MarshalAs(UnmanagedType.LPArray, SizeConst = 2)] int[] Val);  

        [DllImport(SOLRADEX_SCOPE_DLL_FILE, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SOLRADEX_Set_Station")]
        public static extern bool SOLRADEX_Set_Station(int nComPortID, int station);  

        [DllImport(SOLRADEX_SCOPE_DLL_FILE, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SOLRADEX_Set_Device_ID")]
        public static extern bool SOLRADEX_Set_Device_ID(int nPort, int dev0, int dev1, int dev2);  

        [DllImport(SOLRADEX_SCOPE_DLL_FILE, CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode, EntryPoint = "SOLRADEX_Load_Setup_From_MyScopeConfig")]
        public static extern bool SOLRADEX_Load_Setup_From_MyScopeConfig(int nComPortID, char[] pWFileName);  

        [DllImport(SOLRADEX_SCOPE_DLL_FILE, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SOLRADEX_Set_Scope_Type")]
        public static extern bool SOLRADEX_Set_Scope_Type(int nComPortID, ESCOPE_TYPE nScopeType);  

        [DllImport(SOLRADEX_SCOPE_DLL_FILE, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SOLRADEX_SetCH_MonVal")]
        public static extern bool SOLRADEX_SetCH_MonVal(int nComPortID, int ch_idx,int Axis, CHITEM_TYPE MonType, int monVal);  


        /// <summary>
        /// pVal is a blittable double array, pinned and passed by address like Val, so values the
        /// native side writes show up in the caller's array.
        /// </summary>
        [DllImport(SOLRADEX_SCOPE_DLL_FILE, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SOLRADEX_Get_ChDataValue_Fix_N_Auto_Next")]
        public static extern bool SOLRADEX_Get_ChDataValue_Fix_N_Auto_Next(int nComPortID, int ch_idx, int get_fix_size, [MarshalAs(UnmanagedType.LPArray, SizeConst = 2000)] double[] pVal);

        [DllImport(SOLRADEX_SCOPE_DLL_FILE, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SOLRADEX_Get_ChDataValue_Unvisited_Size")]
        public static extern int SOLRADEX_Get_ChDataValue_Unvisited_Size(int nComPortID, int ch_idx_based);  
        [DllImport(SOLRADEX_SCOPE_DLL_FILE, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SOLRADEX_Scope_Run")]
        public static extern bool SOLRADEX_Scope_Run(int nComPortID);  

        [DllImport(SOLRADEX_SCOPE_DLL_FILE, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SOLRADEX_Scope_Stop")]
        public static extern bool SOLRADEX_Scope_Stop(int nComPortID);  

        [DllImport(SOLRADEX_SCOPE_DLL_FILE, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SOLRADEX_Close_COMM")]
        public static extern bool SOLRADEX_Close_COMM(int nComPortID);  

        [DllImport(SOLRADEX_SCOPE_DLL_FILE, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SOLRADEX_Free_All_Port")]
        public static extern bool SOLRADEX_Free_All_Port();  
        [DllImport(SOLRADEX_SCOPE_DLL_FILE, CallingConvention = CallingConvention.Cdecl, EntryPoint = "SOLRADEX_Free_Scope")]
        public static extern bool SOLRADEX_Free_Scope(int nComPortID);  
    }
}
