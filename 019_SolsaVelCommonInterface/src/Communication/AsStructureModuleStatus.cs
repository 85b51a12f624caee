/*
 * Describes a module's input and output areas, each as a data type, a start address and a length.
 * The constructor copies all six values, and every property stays writable afterwards.
 */
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Interface.Communication
{
    public class AsStructureModuleStatus
    {
        /// <summary>
        /// 緩衝模組(AS300)
        /// </summary>
        /// <param name="inputDataType">輸入資料類型，byte</param>
        /// <param name="inputBeginAddress">輸入起始位置</param>
        /// <param name="inputLength">輸入位元組長度</param>
        /// <param name="outputDataType">輸出資料類型，byte</param>
        /// <param name="outputBeginAddress">輸出起始位置</param>
        /// <param name="outputLength">輸出位元組長度</param>
        public AsStructureModuleStatus(
            DataType inputDataType,
            uint inputBeginAddress,
            ushort inputLength,
            DataType outputDataType,
            uint outputBeginAddress,
            ushort outputLength)
        {
            this.InputDataType = inputDataType;
            // Addresses are uint but lengths are ushort, so a length tops out at 65535 even though
            // a start address can go higher.
            this.InputBeginAddress = inputBeginAddress;
            this.InputLength = inputLength;
            this.OutputDataType = outputDataType;
            this.OutputBeginAddress = outputBeginAddress;
            this.OutputLength = outputLength;
        }

        /// <summary>
        /// The input and output types are set independently; nothing here checks them against the
        /// lengths.
        /// </summary>
        public DataType InputDataType { get; set; }

        public uint InputBeginAddress { get; set; }

        public ushort InputLength { get; set; }

        public DataType OutputDataType { get; set; }

        public uint OutputBeginAddress { get; set; }

        public ushort OutputLength { get; set; }
    }
}
