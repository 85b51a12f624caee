/*
 * Gathers the description data of a PLC: data exchange, EDS and ESI entries, install restrictions,
 * machine code, modes, parameter read/write entries, purchase list, communication parameters,
 * slots, supported backplanes and power supplies, redundancy mappings and IIoT settings.
 */
namespace SolsaVel.DescriptionFile.Structure
{
    using SolsaVel.Common.Interface.DescriptionFile;
    using System.Collections.Generic;

    public class PLC : IPLC
    {
        /// <summary>
        /// Gives every property an empty list or a new default object, so none of them is null
        /// after construction.
        /// </summary>
        public PLC()
        {
            this.DataExchangeList = new List<IDataExchange>();
            this.EdsList = new List<IEds>();
            this.EsiList = new List<IEsi>();
            this.InstallRestrictions = new InstallRestrictions();
            this.InstallRestrictionsForCPU = new InstallRestrictionsForCPU();
            this.MachineCode = new MachineCode();
            this.ModeList = new List<IMode>();
            this.ParamRWList = new List<IParamRW>();
            this.PurchaseList = new PurchaseList();
            this.ParamComm = new ParamComm();
            this.SlotList = new List<ISlot>();
            this.SupportBackplaneList = new List<ISupportBackplane>();
            this.SupportPowerList = new List<ISupportPower>();
            this.MappingRedundantList = new List<IMappingRedundant>();
            this.IIoT = new IIoT();

        }

        /// <summary>
        /// The list properties are exposed as IEnumerable, so callers replace a whole sequence
        /// through the setter instead of adding items; a setter can still store null.
        /// </summary>
        public IEnumerable<IDataExchange> DataExchangeList { get; set; }

        public IEnumerable<IEds> EdsList { get; set; }

        public IEnumerable<IEsi> EsiList { get; set; }

        public IInstallRestrictions InstallRestrictions { get; set; }

        public IInstallRestrictionsForCPU InstallRestrictionsForCPU { get; set; }

        public IMachineCode MachineCode { get; set; }

        public IEnumerable<IMode> ModeList { get; set; }

        public IEnumerable<IParamRW> ParamRWList { get; set; }

        public IPurchaseList PurchaseList { get; set; }

        public IParamComm ParamComm { get; set; }
        public IEnumerable<ISlot> SlotList { get; set; }

        public IEnumerable<ISupportBackplane> SupportBackplaneList { get; set; }

        public IEnumerable<ISupportPower> SupportPowerList { get; set; }

        public IEnumerable<IMappingRedundant> MappingRedundantList { get; set; }

        public IIIoT IIoT { get; set; }
    }
}
