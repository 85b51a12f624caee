/*
 * A master device's restrictions keyed by firmware Version, plus a separate settable record of a
 * master's machine code, name and firmware text.
 */
using System;
using System.Collections.Generic;
using SolsaVel.Common.Utility;

namespace SolsaVel.Common.Interface.DescriptionFile.GarriRa
{
    public interface IMasterDevice
    {
        uint ProdCode { get; }
        string Name { get; }

        /// <summary>
        /// Key: 此限制的FW版本
        /// </summary>
        IDictionary<Version, IRestriction> RestrictionsByFWVer { get; }

        /// <summary>
        /// Takes the firmware version as text, while the dictionary keys are Version objects.
        /// </summary>
        MyResult<IRestriction> GetOverwritingInfoForNearestPreviousFWVer(string fWVer);
    }


    public interface IMasterDeviceInfo
    {
        Define.Enum.ModuleMachineCode MachineCode { get; set; }
        string Name { get; set; }
        string FirmwareVersion { get; set; }
    }
}
