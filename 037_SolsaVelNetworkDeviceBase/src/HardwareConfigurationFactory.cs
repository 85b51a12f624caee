/*
 * Chooses which HardwareConfiguration subclass to build for a device, based on the upper-cased
 * device name from its DDF description. When the device has no DDF name, it looks for an EDS file
 * that reports an RTU and, on success, switches to the device id found for it. The name is then
 * tested against substrings in a fixed order, and the first match wins. Four series checks apply
 * only to main modules, and anything unmatched gets a plain HardwareConfigurationImp.
 */
using SolsaVel.Common.Interface.DescriptionFile;
using SolsaVel.Common.Interface.DescriptionFile.EDS;
using SolsaVel.Common.Utility;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.Network.EtherNetIP.Structure;
using System.Linq;

namespace SolsaVel.Network.DeviceBase
{
    public static class HardwareConfigurationFactory
    {
        /// <summary>
        /// Returns a new object on each call and never null, since the last statement is an
        /// unconditional fallback. The same four arguments go to whichever constructor is chosen,
        /// except that deviceId may have been replaced by the EDS lookup.
        /// </summary>
        public static HardwareConfiguration CreateHardwareConfiguration(
            int deviceId,
            bool isMainModule,
            bool isGroupMaster,
            SolsaVel.Define.Enum.RoughProductSeries hostDevice
        )
        {
            // Upper-casing makes the later substring tests independent of the case used in the DDF
            // name.
            var ddfDeviceName = DiaReader.GetDdfDeviceName(deviceId).ToUpperInvariant();
            if (ddfDeviceName.Equals(string.Empty))
            {
                // 如果是 EIP-RTU，解析出 eds 檔，用廠商代碼與產品代碼搜尋 ddf 檔
                IEdsInfo edsInfo = DiaReader.GetEdsInfo(deviceId);
                // The lookup only happens for an EDS whose IsAsRtu is true. A missing EDS, or one
                // of another kind, leaves the name empty. An empty name matches none of the tests
                // below, so such a device ends as a HardwareConfigurationImp.
                if ((edsInfo != null) && edsInfo.IsAsRtu())
                {
                    // Vendor code, product code and product type are cast to uint for the lookup;
                    // when Result is false, the original deviceId is kept.
                    MyResult<int> deviceIdWithDdf = DiaReader.GetDiaDeviceIdWithDdfByEdsUnique(
                        (uint)edsInfo.Device.VendCode,
                        (uint)edsInfo.Device.ProdCode,
                        (uint)edsInfo.Device.ProdType
                    );
                    if (deviceIdWithDdf.Result)
                    {
                        // From here on the replacement id is used, both for the name and for the
                        // object built, so the result describes the found device rather than the
                        // id passed in.
                        deviceId = deviceIdWithDdf.ReturnValue;
                        ddfDeviceName = DiaReader.GetDdfDeviceName(deviceId).ToUpperInvariant();
                    }
                }
            }
            // The four series checks require isMainModule. A module whose name contains, for
            // example, "AS3" but is not the main module skips them and falls through to the tests
            // below or to the fallback.
            if (isMainModule && ddfDeviceName.Contains("AS3"))
            {
                return new As300Series(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            if (isMainModule && ddfDeviceName.Contains("AS2"))
            {
                return new As200Series(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            if (isMainModule && ddfDeviceName.Contains("AS1"))
            {
                return new As100Series(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            if (isMainModule && ddfDeviceName.Contains("AS5"))
            {
                return new As524cVariantCpuBase(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            // Both main and non-main modules with this name are handled here, each with its own
            // class.
            if (ddfDeviceName.Contains("AS00SCM"))
            {
                if (isMainModule)
                {
                    return new As00ScmFEN02(
                        deviceId,
                        isMainModule,
                        isGroupMaster,
                        hostDevice
                    );
                }
                return new As00Scm(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            // This test and the next three ignore isMainModule entirely.
            if (ddfDeviceName.Contains("AS01DNET"))
            {
                return new As01DeviceNet(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            if (ddfDeviceName.Contains("AS04SIL"))
            {
                return new As04Sil(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            if (ddfDeviceName.Contains("IFD8540"))
            {
                return new Ifd8540(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            if (ddfDeviceName.Contains("AS02LC"))
            {
                return new As02LC(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            // Each CPU test pairs a model number with a suffix, so "AHCPU500-EN" and
            // "AHCPU500-RS2" pick different classes. These tests come before the "-5A" tests, so a
            // name matching both kinds gets the CPU class.
            if (ddfDeviceName.Contains("AHCPU500-EN"))
            {
                return new AhCpu500En(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            if (ddfDeviceName.Contains("AHCPU500-RS2"))
            {
                return new AhCpu500Rs2(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            if (ddfDeviceName.Contains("AHCPU501-EN"))
            {
                return new AhCpu501En(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            if (ddfDeviceName.Contains("AHCPU501-RS2"))
            {
                return new AhCpu501Rs2(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            if (ddfDeviceName.Contains("AHCPU510-EN"))
            {
                return new AhCpu510En(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            if (ddfDeviceName.Contains("AHCPU510-RS2"))
            {
                return new AhCpu510Rs2(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            if (ddfDeviceName.Contains("AHCPU511-EN"))
            {
                return new AhCpu511En(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            if (ddfDeviceName.Contains("AHCPU511-RS2"))
            {
                return new AhCpu511Rs2(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            if (ddfDeviceName.Contains("AHCPU520-EN"))
            {
                return new AhCpu520En(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            if (ddfDeviceName.Contains("AHCPU520-RS2"))
            {
                return new AhCpu520Rs2(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            if (ddfDeviceName.Contains("AHCPU521-EN"))
            {
                return new AhCpu521En(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            if (ddfDeviceName.Contains("AHCPU521-RS2"))
            {
                return new AhCpu521Rs2(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            if (ddfDeviceName.Contains("AHCPU521-DNP"))
            {
                return new AhCpu521Dnp(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            if (ddfDeviceName.Contains("AHCPU530-EN"))
            {
                return new AhCpu530En(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            if (ddfDeviceName.Contains("AHCPU530-RS2"))
            {
                return new AhCpu530Rs2(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            if (ddfDeviceName.Contains("AHCPU531-EN"))
            {
                return new AhCpu531En(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            if (ddfDeviceName.Contains("AHCPU531-RS2"))
            {
                return new AhCpu531Rs2(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            // Tests the model number alone, so any suffix after it maps to AhCpu560.
            if (ddfDeviceName.Contains("AHCPU560"))
            {
                return new AhCpu560(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            // The AH module tests each need two substrings, because "AH" alone would match every
            // AH name; the second one picks the class. "EMC-5A" does not contain "EN-5A", so this
            // test cannot take names meant for the AH10 or AH15 tests.
            if (ddfDeviceName.Contains("AH") && ddfDeviceName.Contains("EMC-5A"))
            {
                return new AhXxEmc(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            // AH10 and AH15 share the "EN-5A" suffix and are told apart only by their prefix.
            if (ddfDeviceName.Contains("AH10") && ddfDeviceName.Contains("EN-5A"))
            {
                return new Ah10En(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            if (ddfDeviceName.Contains("AH15") && ddfDeviceName.Contains("EN-5A"))
            {
                return new Ah15En(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            // Names containing "AS00SCM" are taken earlier, so this SCM test only sees names
            // without it.
            if (ddfDeviceName.Contains("AH") && ddfDeviceName.Contains("SCM-5A"))
            {
                return new AhXxScm(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            if (ddfDeviceName.Contains("AH") && ddfDeviceName.Contains("DNET-5A"))
            {
                return new AhDnet(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            if (ddfDeviceName.Contains("AH") && ddfDeviceName.Contains("PFBM-5A"))
            {
                return new AhPfbm(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            if (ddfDeviceName.Contains("AH") && ddfDeviceName.Contains("COPM-5A"))
            {
                return new AhCopm(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            // This is the last specific test, so an AHRTU-ETHN name that also contains an earlier
            // substring gets that earlier class.
            if (ddfDeviceName.Contains("AHRTU-ETHN"))
            {
                return new AhRtuEthn(
                    deviceId,
                    isMainModule,
                    isGroupMaster,
                    hostDevice
                );
            }
            // Fallback for any name not matched above, including an empty name.
            return new HardwareConfigurationImp(
                deviceId,
                isMainModule,
                isGroupMaster,
                hostDevice
            );
        }
    }
}
