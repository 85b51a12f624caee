/*
 * Turns raw scan data for a slave into display view models. Scan_VM reads the slave's identity
 * through IScanInfo on each access, and its constructor looks up an ESI file by vendor id, product
 * code and revision; when none matches, the name falls back to the localized no-ESI text and the
 * type to a hex identity string. Scan_VM_Module does the same for one module slot, looking the
 * module up by ModuleIdent within the owning ESI device. Modules starts empty, and nothing in
 * these classes adds to it.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility;
using SolsaVel.Communication.EtherCAT;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.Language;
using static SolsaVel.DescriptionFile.Manager.EsiReader;

namespace SolsaVel.Network.EtherCAT.Communication
{
    public class Scan_VM
    {
        /// <summary>
        /// Backing source for the identity properties below. They read it on every access rather
        /// than copying it, except AliasAddr, which Init copies once.
        /// </summary>
        private IScanInfo _scanInfo;

        public Scan_VM(IScanInfo scanInfo)
        {
            _scanInfo = scanInfo;
            Modules = new List<Scan_VM_Module>();
            // Must run after _scanInfo is assigned, because Init reads the identity fields from
            // it.
            Init();
        }


        public string DeviceName { get; private set; }

        public string DeviceType { get; private set; }

        public UInt32 SlaveId { get => _scanInfo.SlaveId; }

        public UInt32 PortSlave_A { get => _scanInfo.PortSlave_A; }

        public UInt32 PortSlave_B { get => _scanInfo.PortSlave_B; }

        public UInt32 PortSlave_C { get => _scanInfo.PortSlave_C; }

        public UInt32 PortSlave_D { get => _scanInfo.PortSlave_D; }

        public UInt32 VendorId { get => _scanInfo.VendorId; }

        public UInt32 ProductCode { get => _scanInfo.ProductCode; }

        public UInt32 RevisionNo { get => _scanInfo.RevisionNo; }

        /// <summary>
        /// Settable copy of the scanned alias, taken once in Init. Changing it does not write back
        /// to _scanInfo.
        /// </summary>
        public ushort AliasAddr { get; set; }

        public IList<Scan_VM_Module> Modules { get; }

        public bool HasEsiFile { get; private set; }

        private void Init()
        {
            // A temporary EsiDevice carrying only the scanned identity, used as the key for the
            // ESI lookups below.
            var tempEsiDevice = new EsiDevice()
            {
                VendorId = _scanInfo.VendorId,
                ProductCode = _scanInfo.ProductCode,
                RevisionNo = _scanInfo.RevisionNo
            };

            var findResult = DiaReader.GetDiaDeviceIdByIDevice(Define.Enum.FileTypeCode.ESI, tempEsiDevice);//Check if there is.esi file that corresponds to information(VendorId, ProductCode, RevisionNo) which are get from slave.
            // No matching ESI file: the type shows the raw identity in uppercase hex, for example
            // a product code of 255 appears as ProductCode:0xFF.
            if (findResult.Result == false)
            {
                DeviceName = Language.Common.NoEsiFile;
                DeviceType = $"VendorCode:0x{tempEsiDevice.VendorId.ToString("X")}, ProductCode:0x{tempEsiDevice.ProductCode.ToString("X")}, Revision:0x{tempEsiDevice.RevisionNo.ToString("X")}";
            }
            else
            {
                // Name and description come from the ESI entry matched by the same three identity
                // values.
                DeviceName = EsiReader.GetDeviceNameByEsiDevice(tempEsiDevice);
                DeviceType = EsiReader.GetDescriptionByEsiDevice(tempEsiDevice);
            }
            // Set after both branches, so the flag always mirrors the lookup result.
            HasEsiFile = findResult.Result;
            AliasAddr = _scanInfo.AliasAddr;
        }
    }

    public class Scan_VM_Module
    {
        /// <summary>
        /// SlotIndex and ModuleIdent must be assigned before Init, which searches EsiDevice for the
        /// module by ModuleIdent.
        /// </summary>
        public Scan_VM_Module(IScanModule scanModule, IEsiDevice esiDevice)
        {
            SlotIndex = scanModule.SlotIndex;
            ModuleIdent = scanModule.ModuleIdent;
            EsiDevice = esiDevice;
            Init();
        }

        public string DeviceName { get; private set; }

        public string DeviceType { get; private set; }

        public ushort AliasAddr { get; set; }

        public ushort SlotIndex { get; set; }

        public uint ModuleIdent { get; set; }

        public bool HasEsiFile { get; private set; }

        /// <summary>
        /// The owning slave's ESI device. Its identity also forms the fallback DeviceType text.
        /// </summary>
        public IEsiDevice EsiDevice { get; }

        private void Init()
        {
            // On success, ReturnValue carries the name as Item1 and the type as Item2; they are
            // read only in that case.
            var findResult = EsiReader.GetEsiModuleInformation(EsiDevice, ModuleIdent);//Check if there is.esi file that corresponds to information(VendorId, ProductCode, RevisionNo) which are get from slave.
            if (findResult.Result == true)
            {
                DeviceName = findResult.ReturnValue.Item1;
                DeviceType = findResult.ReturnValue.Item2;
            }
            else
            {
                DeviceName = Language.Common.NoEsiFile;
                // The fallback extends the parent identity with the module, for example
                // ModuleIdent 4096 appears as ModuleIdent:0x1000.
                DeviceType = $"VendorCode:0x{this.EsiDevice.VendorId.ToString("X")}, ProductCode:0x{this.EsiDevice.ProductCode.ToString("X")}, Revision:0x{this.EsiDevice.RevisionNo.ToString("X")}, ModuleIdent:0x{ModuleIdent.ToString("X")}";
            }
            HasEsiFile = findResult.Result;
        }
    }
}
