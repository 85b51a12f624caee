/*
 * Defines a device rule set that takes the master's product code and firmware version and, for
 * each ESI device, answers with address ranges, a customized setting and a consistency check
 * reporting error messages.
 */
using System.Collections.Generic;

using SolsaVel.Common.Interface.DescriptionFile.GarriRa;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using static SolsaVel.Common.Utility.RangeUtility;

namespace SolsaVel.Network.EtherCAT.CustomizedRule
{
    internal interface ICustomizedRule
    {
        void SetMasterDevice(uint prodCode);

        void SetFirmwareVersion(System.Version version);

        IEnumerable<Section> GetAddressRange(IEsiDevice device);

        IDeviceCustomizedSetting GetDeviceSetting(IEsiDevice device);

        bool CheckSettingConsistency(IEsiDevice device, out IEnumerable<string> errorMessage);
    }
}
