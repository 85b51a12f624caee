/*
 * Stores four strings exactly as given, together with an AS label structure. The constructor
 * copies the strings and always builds a fresh AsStructureGetLabelName from the last three
 * arguments.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;

namespace SolsaVel.Common.Interface.Communication
{
    public class AsStructureGetDeviceDataAndCheck
    {
        public AsStructureGetDeviceDataAndCheck(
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
            // Built here rather than passed in, so the three label arguments only reach it through
            // this call; the setter can still replace it later.
            this.AsStructureGetLabelName = new AsStructureGetLabelName(plcLabelParamN, param, valueParam);
        }

        public string CpuCode { get; set; }

        public string ProductInfoName { get; set; }

        public string CurrentDdfVersion { get; set; }

        public string ConfiguredCpuLabelName { get; set; }

        public AsStructureGetLabelName AsStructureGetLabelName { get; set; }
    }
}
