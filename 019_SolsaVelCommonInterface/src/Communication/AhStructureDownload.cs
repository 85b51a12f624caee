/*
 * Carries the inherited AH device-data fields plus a redundancy flag. The base constructor builds
 * the label structure from plcLabelParamN, param and valueParam.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;

namespace SolsaVel.Common.Interface.Communication
{
    public class AhStructureDownload : AhStructureGetDeviceDataAndCheck
    {
        public AhStructureDownload(
            string cpuCode,
            string productInfoName,
            string currentDdfVersion,
            string configuredCpuLabelName,
            int plcLabelParamN,
            IParameterInfo param,
            IDdfParameterValue valueParam,
            bool isRedundant
            ) : base(cpuCode, productInfoName, currentDdfVersion, configuredCpuLabelName, plcLabelParamN, param, valueParam)
        {
            this.IsRedundant = isRedundant;
        }

        /// <summary>
        /// Set from the constructor argument; nothing in this class reads it.
        /// </summary>
        public bool IsRedundant { get; set; }
    }
}
