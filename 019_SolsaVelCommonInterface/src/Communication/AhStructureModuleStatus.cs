using SolsaVel.Define.Enum;

namespace SolsaVel.Common.Interface.Communication
{
    #region Enum/Struct - Get AH Input/Output Device Type and Length Structure

    /// <summary>
    /// AH Input/Output Device Type and Length Structure
    /// </summary>
    public class AhStructureModuleStatus
    {
        /// <summary>
        /// Input and output windows of a module; lengths are 16-bit here while the project module
        /// record uses 32-bit.
        /// </summary>
        public AhStructureModuleStatus(DataType inputDataType, uint inputBeginAddress, ushort inputLength, DataType outputDataType, uint outputBeginAddress, ushort outputLength)
        {
            this.InputDataType = inputDataType;
            this.InputBeginAddress = inputBeginAddress;
            this.InputLength = inputLength;
            this.OutputDataType = outputDataType;
            this.OutputBeginAddress = outputBeginAddress;
            this.OutputLength = outputLength;
        }

        #region Properties

        /// <summary>
        /// Input device type
        /// </summary>
        public DataType InputDataType { get; set; }

        /// <summary>
        /// Input starting address
        /// </summary>
        public uint InputBeginAddress { get; set; }

        /// <summary>
        /// Input length
        /// </summary>
        public ushort InputLength { get; set; }

        /// <summary>
        /// Output device type
        /// </summary>
        public DataType OutputDataType { get; set; }

        /// <summary>
        /// Output start address
        /// </summary>
        public uint OutputBeginAddress { get; set; }

        /// <summary>
        /// Output length
        /// </summary>
        public ushort OutputLength { get; set; }

        #endregion
    } 

    #endregion
}
