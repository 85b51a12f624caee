using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;

namespace SolsaVel.Common.Interface.Communication
{
    /// <summary>
    /// Holds the data needed to check an AH device's identity. The constructor always builds the
    /// label part from the last three arguments.
    /// </summary>
    public class AhStructureGetDeviceDataAndCheck
    {
        public AhStructureGetDeviceDataAndCheck(
            string cpuCode,
            string productInfoName,
            string currentDdfVersion,
            string configuredCpuLabelName,
            int plcLabelParamN,
            IParameterInfo param,
            IDdfParameterValue valueParam
            )
        {
            this.CpuCode = cpuCode;
            this.ProductInfoName = productInfoName;
            this.CurrentDdfVersion = currentDdfVersion;
            this.ConfiguredCpuLabelName = configuredCpuLabelName;
            // The label structure holds the references passed in, not copies of them.
            this.AhStructureGetLabelName = new AhStructureGetLabelName(plcLabelParamN, param, valueParam);
        }

        /// <summary>
        /// 產品代碼;
        /// 「主/單機CPU = CPU代碼 + 版本號，如:CP1,1」、「遠端IO = 遠端IO代碼，如:20T」
        /// </summary>
        public string CpuCode { get; set; }

        /// <summary>
        /// 產品名稱
        /// </summary>
        public string ProductInfoName { get; set; }

        /// <summary>
        /// 目前下載的DDF版本
        /// </summary>
        public string CurrentDdfVersion { get; set; }

        /// <summary>
        /// 預期的Device Name(如:Device Name = DVP-14EH00R2, ConFigured Label = CPU)，並檢查該項目值與目前Online裝置值是否相同，若不同則跳出警告視窗中斷下載流程
        /// </summary>
        public string ConfiguredCpuLabelName { get; set; }

        /// <summary>
        /// The PLC ID to send when the CPU is ID-locked.
        /// </summary>
        public string PlcId { get; set; }

        /// <summary>
        /// The PLC password to send when the CPU is password-protected; asked for when empty.
        /// </summary>
        public string PlcPassword { get; set; }

        /// <summary>
        /// CPU label structure
        /// </summary>
        public AhStructureGetLabelName AhStructureGetLabelName { get; set; }
    }
}
