/*
 * Shared configuration and state handed to the parsers and the command code. It holds the serial
 * port and communication interface, the error state, device info, tables and several lists of
 * channel settings. Reading ErrorState refreshes it from the port when no other error is recorded,
 * and TargetChn derives channel numbers from TargetChSettings2. The assembly attribute opens the
 * internal members to MNTR_Melnelin_Library.
 */
using PelreLin.CYVORA.Communication;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using static MNTR_Library.MNTR_Common;

[assembly: InternalsVisibleTo("MNTR_Melnelin_Library")]
namespace MNTR_Library
{
    class Configure
    {
        public Exception Exception = null;
        public MNTRSerialPort mntr_port;
        internal ICommIO commIO;

        public const int AutoBackToLowSpeedTime = 1050;

        internal ErrorState _ErrorState = ErrorState.None;
        internal ErrorState ErrorState
        {
            get
            {
                // None and PortClose follow the port: a closed port reports PortClose and a
                // reopened one goes back to None, while any other state stays until it is set
                // again. mntr_port must be assigned before this runs.
                if (_ErrorState == ErrorState.None || _ErrorState == ErrorState.PortClose)
                {
                    if (!mntr_port.IsOpen)
                    {
                        _ErrorState = ErrorState.PortClose;
                        return ErrorState.PortClose;
                    }
                    else
                    {
                        _ErrorState = ErrorState.None;
                        return ErrorState.None;
                    }
                }
                else
                {
                    return _ErrorState;
                }
            }
            set
            {
                _ErrorState = value;
            }
        }

        internal List<byte> TargetChn
        {
            get
            {
                // A new list is built on every read, so edits to it never reach TargetChSettings2.
                List<byte> _TargetChn = new List<byte>();
                foreach (var variable in TargetChSettings2)
                {
                    _TargetChn.Add(variable.TargetChannel);
                }
                return _TargetChn;
            }
        }

        internal Original_ComSetting Original_ComSetting = new Original_ComSetting();

        public MNTR_Info MNTR_Info = new MNTR_Info();

        public List<DefaultTable> DefaultTables = new List<DefaultTable>();
        public int LenInfoSize = 1;    //用戶設置表格的單筆行數

        internal List<DefaultVariableInfo> UserSettingDefaultVariable = new List<DefaultVariableInfo>();
        internal List<DefaultVariableInfo> TargetChSettings = new List<DefaultVariableInfo>();
        internal List<DefaultVariableInfo> TargetChSettings2 = new List<DefaultVariableInfo>();
        internal List<DefaultVariableInfo> TargetChSettings3 = new List<DefaultVariableInfo>();

        internal object modbusCmdObject = new object();
    }
}
