/*
 * Holds the user-defined part of a description: PLC and VFD parameter settings, plus data
 * exchanges, EDS entries, install restrictions, machine codes, redundancy mappings, modes,
 * communication settings, parameter read/write entries, purchases, slots and backplanes.
 */
using System.Collections.Generic;
using SolsaVel.Common.Interface.DescriptionFile;

namespace SolsaVel.DescriptionFile.Structure
{
    /// <summary>
    /// IIoT 的 UserDefine 類別。
    /// </summary>
    public class UserDefine : IUserDefine
    {
        /// <summary>
        /// The constructor sets nothing, so every property is null until assigned; unlike Mode or
        /// PurchaseList, no collection here starts empty.
        /// </summary>
        public UserDefine()
        {

        }

        #region Public Property
        /// <summary>
        /// PLC 參數檔(csv)。
        /// </summary>
        public IPLC PLC { get; set; }
        /// <summary>
        /// VFD 參數檔(csv)。
        /// </summary>
        public IVFD VFD { get; set; }

        #endregion Public Property


        // Members of the interface that the file does not set.
        public IEnumerable<IDataExchange> DataExchangeList { get; set; }

        public IEnumerable<IEds> EdsList { get; set; }

        public IInstallRestrictions InstallRestrictions { get; set; }

        public IInstallRestrictionsForCPU InstallRestrictionsForCPU { get; set; }

        public IMachineCode MachineCode { get; set; }

        public IEnumerable<IMappingRedundant> MappingRedundantList { get; set; }

        public IEnumerable<IMode> ModeList { get; set; }

        public IParamComm ParamComm { get; set; }

        public IEnumerable<IParamRW> ParamRWList { get; set; }

        public IPurchaseList PurchaseList { get; set; }

        public IEnumerable<ISlot> SlotList { get; set; }

        public IEnumerable<ISupportBackplane> SupportBackplaneList { get; set; }
    }
}
