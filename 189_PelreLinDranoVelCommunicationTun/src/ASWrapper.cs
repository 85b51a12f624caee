using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Communication.Tunnel.AS.Protocol
{
    /// <summary>
    /// Owns one native communication instance for its lifetime; every call goes through that
    /// instance.
    /// </summary>
    public class ASWrapper : IDisposable
    {
        /// <summary>
        /// Every import uses Cdecl, which must match how the native library exports these
        /// functions.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(@"PelreLin.DranoVel.Communication.Tunnel.AS.Protocol.Lib.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern IntPtr CreateTCommProcInstance();
        [System.Runtime.InteropServices.DllImport(@"PelreLin.DranoVel.Communication.Tunnel.AS.Protocol.Lib.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void DisposeTCommProcInstance(IntPtr pTCommProcInstance);
        [System.Runtime.InteropServices.DllImport(@"PelreLin.DranoVel.Communication.Tunnel.AS.Protocol.Lib.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern float ASComm(IntPtr pTCommProcInstance, UInt16 func_code, byte[] reg, int regLength, out IntPtr pOutputData, ref int outputDataSize);
        [System.Runtime.InteropServices.DllImport(@"PelreLin.DranoVel.Communication.Tunnel.AS.Protocol.Lib.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl)]
        private static extern void SetStationNumber(IntPtr pTCommProcInstance, uint stationNumber);

        /// <summary>
        /// These codes are passed unchanged as func_code to ASComm.
        /// </summary>
        public const UInt16 dMulti_NonConti_Coil_Read = 0x4201;
        public const UInt16 dMulti_NonConti_Reg_Read = 0x4202;
        public const UInt16 dMulti_NonConti_Coil_Write = 0x4203;
        public const UInt16 dMulti_NonConti_Reg_Write = 0x4204;
        public const UInt16 dProg_Read = 0x4211;
        public const UInt16 dProg_Write = 0x4212;
        public const UInt16 dProg_Clear = 0x4213;
        public const UInt16 dOn_line_Edit = 0x4214;
        public const UInt16 dDebug_Mode = 0x4215;
        public const UInt16 dParam_Read = 0x4221;
        public const UInt16 dParam_Write = 0x4222;
        public const UInt16 dParam_Init = 0x4223;
        public const UInt16 dRun_Stop = 0x4224;
        public const UInt16 dError_Clear = 0x4225;
        public const UInt16 dError_Log_Read = 0x4226;
        public const UInt16 dError_Log_Clear = 0x4227;
        public const UInt16 dDownload_Code = 0x4228;
        public const UInt16 dSystem_Data_Read = 0x4229;
        public const UInt16 dSystemDataReadV2 = 0x422A;
        public const UInt16 dHistory_Clear = 0x422B;
        public const UInt16 dReset_PLC_Module = 0x422C;
        public const UInt16 dSystem_Time_Read = 0x4231;
        public const UInt16 dSystem_Time_Write = 0x4232;
        public const UInt16 dForce_Set_ReSet = 0x4241;
        public const UInt16 dForce_Set_ReSet_Cancel = 0x4242;
        public const UInt16 dForce_Set_ReSet_Table = 0x4243;
        public const UInt16 dIO_Msg_Forward = 0x4251;
        public const UInt16 dIO_Auto_Detect = 0x4252;
        public const UInt16 dModule_Data_Write= 0x4253;
        public const UInt16 dModule_Data_Read = 0x4254;
        public const UInt16 dModule_Info_Read = 0x4255;
        public const UInt16 dModule_Error_Msg = 0x4256;
        public const UInt16 dIO_Config_Write = 0x4257;
        public const UInt16 dIO_Table_Read = 0x4258;
        public const UInt16 dModule_Status = 0x425B;
        public const UInt16 dSet_Exchange_State = 0x425D;
        public const UInt16 dModule_Interrupt = 0x425E;
        public const UInt16 dFile_Amount_Read = 0x4261;
        public const UInt16 dFile_Name_Read = 0x4262;
        public const UInt16 dSingle_File_Read = 0x4263;
        public const UInt16 dSingle_File_Write = 0x4264;
        public const UInt16 dFile_Check_Exist = 0x4265;
        public const UInt16 dProg_File_Transfer = 0x4266;
        public const UInt16 dParam_File_Transfer = 0x4267;
        public const UInt16 dDevice_File_Transfer = 0x4268;
        public const UInt16 dFile_Delete = 0x4269;
        public const UInt16 dFile_Copy = 0x426A;
        public const UInt16 dPLC_Passwd_Setting = 0x4271;
        public const UInt16 dPLC_Passwd_Change = 0x4272;
        public const UInt16 dPLC_Passwd_Cancel = 0x4273;
        public const UInt16 dPLC_Passwd_Compare = 0x4274;
        public const UInt16 dPLCID_Setting = 0x4275;
        public const UInt16 dPLCID_Cancel = 0x4276;
        public const UInt16 dPLCID_Compare = 0x4277;
        public const UInt16 dPLC_Positioning_Passwd = 0x4278;
        public const UInt16 dComm_Oscilloscope = 0x4281;
        public const UInt16 dFactory_Info_Read = 0x4292;
        public const UInt16 dWrite_Single_Register = 6;

        public ASWrapper()
        {
            m_pNativeObject = CreateTCommProcInstance();
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// The handle is zeroed after release, so a second Dispose or a later finalizer run does
        /// not release it again.
        /// </summary>
        protected virtual void Dispose(bool bDisposing)
        {
            if (m_pNativeObject != IntPtr.Zero)
            {
                DisposeTCommProcInstance(m_pNativeObject);
                m_pNativeObject = IntPtr.Zero;
            }

            if (bDisposing)
            {
                // The finalizer is suppressed only on the explicit Dispose path, because there the
                // native instance has just been released.
                GC.SuppressFinalize(this);
            }
        }
        #endregion

        /// <summary>
        /// Releases the native instance if Dispose was never called.
        /// </summary>
        ~ASWrapper()
        {
            Dispose(false);
        }

        /// <summary>
        /// Sends one command and copies the reply into a new managed array. The return value is
        /// always 0, whatever the native call returns.
        /// </summary>
        public float ASComm(UInt16 func_code, byte[] reg, out byte[] outputData)
        {
            IntPtr outputDataPtr;
            int outputDataSize = 0;
            // A null reg is passed as a null buffer with length 0.
            int regLength = (reg == null)? 0 : reg.Length;
            byte[] reg_ = null;
            if (reg != null)
            {
                // The copy is one byte longer than reg, so the native side gets a trailing zero
                // byte beyond the length it is told, which stays reg.Length.
                reg_ = new byte[reg.Length + 1];
                reg.CopyTo(reg_, 0);
            }
            
            ASComm(m_pNativeObject, func_code, reg_, regLength, out outputDataPtr, ref outputDataSize);
            // The reply is copied as outputDataSize bytes, so a size of 0 gives an empty array.
            outputData = new byte[outputDataSize];

            System.Runtime.InteropServices.Marshal.Copy(outputDataPtr, outputData, 0, outputDataSize);
            return 0;
        }

        /// <summary>
        /// Applies to this wrapper's native instance only.
        /// </summary>
        public void SetStationNumber(uint stationNumber)
        {
            SetStationNumber(m_pNativeObject, stationNumber);
        }

        private IntPtr m_pNativeObject;

    }
}
