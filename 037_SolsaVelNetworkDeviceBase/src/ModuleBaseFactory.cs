/*
 * Creates ModuleBase instances either from explicit role flags and a sync id or from a machine
 * code alone.
 */
using RoughProductSeries = SolsaVel.Define.Enum.RoughProductSeries;
namespace SolsaVel.Network.DeviceBase
{
    using SolsaVel.Common.Utility;
    using SolsaVel.DescriptionFile.Manager;
    using SolsaVel.ProjectFile.V0008;

    public static class ModuleBaseFactory
    {
        public static ModuleBase CreateModuleBase(int deviceId, ReferenceInt syncId, bool isMainModule, bool isGroupMaster, bool isMasterNode, RoughProductSeries hostDevice)
        {
            return new ModuleBase(deviceId, syncId, isMainModule, isGroupMaster, isMasterNode, hostDevice);
        }

        /// <summary>
        /// The machine code is formatted as a decimal string and resolved to a device id through
        /// DiaReader; the result is a main module and master node that is not a group master, with
        /// a null sync id and the default host series.
        /// </summary>
        public static ModuleBase CreateModuleBase(ushort machineCode)
        {
            return new ModuleBase(DiaReader.GetDiaDeviceIdByCpuModuleNo(machineCode.ToString()), null, true, false, true, default(RoughProductSeries));
        }
    }
}
