/*
 * Holds the results of an online scan. OnlineModuleInfo records the master's state, an error code,
 * a comparison result that starts as OK, and a status for each station. Scan_VM_Module describes
 * one module found in a slot. When constructed, it looks up the module's name and type in the ESI
 * data. If that lookup fails, it falls back to a readable string of hex IDs.
 */
using System.Collections.Generic;
using SolsaVel.Communication.EtherCAT;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.Language;

namespace PelreLin.DranoVel.Network.EtherCAT.Communication
{
    public class OnlineModuleInfo
    {
        /// <summary>
        /// Keyed by station ID. It is exposed only read-only through SlaveStatus, so AddSlaveStatus
        /// is the sole way to change it.
        /// </summary>
        private readonly Dictionary<uint, bool> _slaveStatus;
        public OnlineModuleInfo(){
            _slaveStatus = new Dictionary<uint, bool>();
            // Defaults to OK until a caller assigns another result.
            OnlineCompareResult = SolsaVel.Common.Utility.MyResult.OK();
        }

        public bool IsMasterInitial { get; set; }
        public bool MasterStatus { get; set; }
        public uint StationID { get; set; }

        public int ErrorCode { get; set; }

        public SolsaVel.Common.Utility.MyResult OnlineCompareResult { get; set; }

        public IReadOnlyDictionary<uint, bool> SlaveStatus=> _slaveStatus;

        public void AddSlaveStatus(uint stationId, bool status)
        {
            // This uses indexer assignment, so a repeated station ID overwrites the earlier status
            // instead of throwing as Add would.
            _slaveStatus[stationId] = status;
        }
    }

    public class Scan_VM_Module
    {
        public Scan_VM_Module(IScanModule scanModule, IEsiDevice esiDevice)
        {
            SlotIndex = scanModule.SlotIndex;
            ModuleIdent = scanModule.ModuleIdent;
            EsiDevice = esiDevice;
            // Must run after EsiDevice and ModuleIdent are assigned, because the lookup reads
            // both.
            Init();
        }

        public string DeviceName { get; private set; }

        public string DeviceType { get; private set; }

        public ushort AliasAddr { get; set; }

        public ushort SlotIndex { get; set; }

        public uint ModuleIdent { get; set; }

        public bool HasEsiFile { get; private set; }

        public IEsiDevice EsiDevice { get; }

        private void Init()
        {
            var result = EsiReader.GetEsiModuleInformation(EsiDevice, ModuleIdent);
            if (result.Result)
            {
                DeviceName = result.ReturnValue.Item1;
                DeviceType = result.ReturnValue.Item2;
            }
            else
            {
                DeviceName = SolsaVel.Language.Common.NoEsiFile;
                // Without ESI data the IDs are shown in uppercase hex. For example, VendorId 2 and
                // ModuleIdent 255 produce "VendorCode:0x2, ... , ModuleIdent:0xFF".
                DeviceType = $"VendorCode:0x{EsiDevice.VendorId:X}" +
                             $", ProductCode:0x{EsiDevice.ProductCode:X}" +
                             $", Revision:0x{EsiDevice.RevisionNo:X}" +
                             $", ModuleIdent:0x{ModuleIdent:X}";
            }

            // Mirrors the lookup's success, so it always agrees with the branch that filled
            // DeviceName and DeviceType.
            HasEsiFile = result.Result;
        }
    }
}
