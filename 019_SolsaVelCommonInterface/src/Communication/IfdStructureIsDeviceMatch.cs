/*
 * Holds the CPU code and product info name pair as plain settable strings. IfdStructureUpload
 * builds one from its own constructor arguments.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DeviceBase;
using SolsaVel.Common.Utility;

namespace SolsaVel.Common.Interface.Communication
{
    public class IfdStructureIsDeviceMatch
    {
        public IfdStructureIsDeviceMatch(string cpuCode, string productInfoName)
        {

            CpuCode = cpuCode;
            ProductInfoName = productInfoName;
        }

        public string CpuCode { get; set; }
        public string ProductInfoName { get; set; }
    }
}
