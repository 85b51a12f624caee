using System;

namespace PelreLin.DranoVel.Communication.CommProcessUtility
{
    public class DownloadProgOption : IDisposable
    {
        /// <summary>
        /// A field, as the checksum helpers take it by reference.
        /// </summary>
        public byte[] PrjByteCode;

        public int PrjByteCodeSize => PrjByteCode?.Length ?? 0;

        public string PrjPLCID { get; set; } = string.Empty;

        public string PrjPLCPWD { get; set; } = string.Empty;

        public string SubRoutinePWD { get; set; }

        /// <summary>
        /// Puts a running controller in STOP before the download.
        /// </summary>
        public bool SwitchToStop { get; set; }

        /// <summary>
        /// The machine code the project was built for; the controller's CPU code must match it.
        /// </summary>
        public int PrjMachineID { get; set; }

        public uint PrjByteCodeChkSum { get; set; }

        /// <summary>
        /// Bytes of the project source sent along with the program.
        /// </summary>
        public int PrjSourceCodeSize { get; set; }

        public uint PrjSourceCodeChkSum { get; set; }

        /// <summary>
        /// Sends the project source along with the program.
        /// </summary>
        public bool IsDownloadSC { get; set; }

        /// <summary>
        /// Compares the controller's PLC label with the project's before the download.
        /// </summary>
        public bool CheckPLCLabel { get; set; }

        /// <summary>
        /// Set by the manager when it put the controller in STOP for the download.
        /// </summary>
        public bool HaveStopPLC { get; set; }

        /// <summary>
        /// The project source sent along with the program.
        /// </summary>
        public byte[] PrjSourceCode { get; set; }

        /// <summary>
        /// The position plan table's byte code.
        /// </summary>
        public byte[] PositionPlanTableByteCode { get; set; }

        public int PositionPlanTableByteCodeSize { get; set; }

        /// <summary>
        /// The changed code of an online edit.
        /// </summary>
        public byte[] OnlineEditChangeCode { get; set; }

        public int OnlineEditChangeCodeSize { get; set; }

        public uint OnlineEditChangeCodeChkSum { get; set; }

        /// <summary>
        /// Byte offset in the program where the online change starts.
        /// </summary>
        public int OnlineChangeUpdateStart { get; set; }

        /// <summary>
        /// Bytes of the program the online change removes.
        /// </summary>
        public int OnlineChange_DelSize { get; set; }

        public int OnlineChange_PrjByteCodeSizeBefore { get; set; }

        public int OnlineChange_PrjByteCodeSizeAfter { get; set; }

        public uint PositionPlanTableByteCodeChkSum { get; set; }

        /// <summary>
        /// Takes the position plan table's byte code with its size and checksum (the sum of its bytes).
        /// </summary>
        public void SetPositionPlanTableByteCode(ref byte[] byteCode)
        {
            PositionPlanTableByteCode = byteCode;
            PositionPlanTableByteCodeSize = byteCode?.Length ?? 0;
            uint sum = 0;
            if (byteCode != null)
            {
                foreach (byte b in byteCode)
                {
                    sum += b;
                }
            }
            PositionPlanTableByteCodeChkSum = sum;
        }
        /// <summary>Whether the C language source code goes down with the program (part 123).</summary>
        public bool IsDownloadCLangSC { get; set; }

        public byte[] PrjCByteCode { get; set; }
        public byte[] PrjCDataCode { get; set; }
        public byte[] PrjCSourceCode { get; set; }

        /// <summary>Takes the C program's execution code, data code and source code (part 123).</summary>
        public void SetProgramCByteCode(ref byte[] exeCode, ref byte[] dataCode, ref byte[] sourceCode)
        {
            PrjCByteCode = exeCode;
            PrjCDataCode = dataCode;
            PrjCSourceCode = sourceCode;
        }
        /// <summary>
        /// Whether the controller takes an initial value table with the program, and the table.
        /// </summary>
        public bool IsSupportInitialTable { get; set; }

        public byte[] InitialTableData { get; set; }

        /// <summary>
        /// Which comments go with the source: of POUs, of sections, of variables, of registers.
        /// </summary>
        public bool IsDownloadPouCmt { get; set; }

        public bool IsDownloadSectionCmt { get; set; }

        public bool IsDownloadVarCmt { get; set; }

        public bool IsDownloadRegCmt { get; set; }

        /// <summary>
        /// The controller's project password is still to be compared; and whether a compare succeeded.
        /// </summary>
        public bool CheckPrjPLCPWD { get; set; }

        public bool CheckPrjPLCPWDSucceeded { get; set; }

        /// <summary>
        /// An online change sent by action groups (the newer way) instead of one insert block.
        /// </summary>
        public bool OnlineChange_UseNewMethodToDownload { get; set; }

        public System.Collections.Generic.List<System.Collections.Generic.List<string>> ActionGroups { get; set; }

        public void SetActionGroups(ref System.Collections.Generic.List<System.Collections.Generic.List<string>> actionGroups)
        {
            ActionGroups = actionGroups;
        }

        public void SetProgramByteCode(ref byte[] byteCode)
        {
            PrjByteCode = byteCode;
        }

        public void SetOnlineEditChangeCode(ref byte[] byteCode)
        {
            OnlineEditChangeCode = byteCode;
            OnlineEditChangeCodeSize = byteCode?.Length ?? 0;
        }

        public void SetProgramSourceCode(ref byte[] sourceCode)
        {
            PrjSourceCode = sourceCode;
            PrjSourceCodeSize = sourceCode?.Length ?? 0;
        }

        public void Dispose()
        {
            PrjByteCode = null;
        }
    }
}
