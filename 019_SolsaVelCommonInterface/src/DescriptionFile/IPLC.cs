/*
 * Top-level view of a PLC description. It offers lists of data exchanges, EDS and ESI entries,
 * modes, ParamRW entries, slots, supported backplanes and power supplies, and redundant mappings.
 * It also gives single sections for install restrictions, machine code, purchase list, ParamComm
 * and IIoT. All lists are read-only enumerables.
 */
using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile
{
    public interface IPLC
    {
        IEnumerable<IDataExchange> DataExchangeList { get; }

        IEnumerable<IEds> EdsList { get; }

        IEnumerable<IEsi> EsiList { get; }

        IInstallRestrictions InstallRestrictions { get; }

        IInstallRestrictionsForCPU InstallRestrictionsForCPU { get; }

        IMachineCode MachineCode { get; }

        IEnumerable<IMode> ModeList { get; }

        IEnumerable<IParamRW> ParamRWList { get; }

        IPurchaseList PurchaseList { get; }

        IParamComm ParamComm { get; }

        IEnumerable<ISlot> SlotList { get; }

        IEnumerable<ISupportBackplane> SupportBackplaneList { get; }

        IEnumerable<ISupportPower> SupportPowerList { get; }

        IEnumerable<IMappingRedundant> MappingRedundantList { get; }

        IIIoT IIoT { get; }
    }
}
