/*
 * User-defined section of a DDF. It collects PLC and VFD data, data exchanges, EDS references,
 * install limits, machine codes, modes, parameter read/write entries, the purchase list,
 * communication settings, slots, backplanes and redundant mappings.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IUserDefine
    {
        /// <summary>
        /// PLC is the only settable member of this interface.
        /// </summary>
        IPLC PLC { get; set; }

        IVFD VFD { get; }

        IEnumerable<IDataExchange> DataExchangeList { get; }

        IEnumerable<IEds> EdsList { get; }

        IInstallRestrictions InstallRestrictions { get; }

        IInstallRestrictionsForCPU InstallRestrictionsForCPU { get; }

        IMachineCode MachineCode { get; }

        IEnumerable<IMode> ModeList { get; }

        IEnumerable<IParamRW> ParamRWList { get; }

        IPurchaseList PurchaseList { get; }

        IParamComm ParamComm { get; }

        IEnumerable<ISlot> SlotList { get; }

        IEnumerable<ISupportBackplane> SupportBackplaneList { get; }

        IEnumerable<IMappingRedundant> MappingRedundantList { get; }
    }
}
