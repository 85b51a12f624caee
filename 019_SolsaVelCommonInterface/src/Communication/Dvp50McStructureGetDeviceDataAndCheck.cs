/*
 * Groups the values needed to check a DVP-50MC device: four identifying strings, plus a label-name
 * parameter built from three numbers. The label-name part is held through the IParamLabelName
 * interface, and its setter is public. So a caller can swap in another implementation, such as
 * ParamLabelName, which reads its address and size from parameter objects.
 */
namespace SolsaVel.Common.Interface.Communication
{
    /// <summary>
    /// Parameter structure of check DVP-50MC ddf device.
    /// </summary>
    public class Dvp50McStructureGetDeviceDataAndCheck
    {
        public Dvp50McStructureGetDeviceDataAndCheck(
            string cpuCode,
            string productInfoName,
            string currentDdfVersion,
            string configuredCpuLabelName,
            int plcLabelParamN,
            ushort paramAddress,
            uint valueParamSize)
        {
            this.CpuCode = cpuCode;
            this.ProductInfoName = productInfoName;
            this.CurrentDdfVersion = currentDdfVersion;
            this.ConfiguredCpuLabelName = configuredCpuLabelName;
            // The three numbers are not stored on this class itself. They live only inside this
            // LabelNameParameterInfo, where ParamAddress and ValueParamSize become read-only and
            // PlcLabelParamN stays settable.
            this.AsStructureGetLabelName = new LabelNameParameterInfo(
                plcLabelParamN,
                paramAddress,
                valueParamSize);
        }

        /// <summary>
        /// CpuCode
        /// </summary>
        public string CpuCode { get; set; }

        /// <summary>
        /// ProductInfoName
        /// </summary>
        public string ProductInfoName { get; set; }

        /// <summary>
        /// CurrentDdfVersion
        /// </summary>
        public string CurrentDdfVersion { get; set; }

        /// <summary>
        /// ConfiguredCpuLabelName
        /// </summary>
        public string ConfiguredCpuLabelName { get; set; }

        /// <summary>
        /// ASStructureGetParam
        /// </summary>
        public IParamLabelName AsStructureGetLabelName { get; set; }
    }
}
