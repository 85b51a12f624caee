/*
 * View model for one slave found by a scan. It wraps the scan info and passes IDs and port links
 * straight through. On construction it builds an ESI device from the vendor, product and revision,
 * then checks whether a matching description file exists. If one does, the name and description
 * come from the ESI reader; otherwise a hex ID string is shown. Modules starts empty for callers
 * to fill.
 */
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Communication.EtherCAT;
using SolsaVel.DescriptionFile.Manager;
using SolsaVel.DescriptionFile.Structure.ESI;
using SolsaVel.Language;
using System.Collections.Generic;

namespace PelreLin.DranoVel.Network.EtherCAT.Communication
{
    public class Scan_VM
    {
        private IScanInfo _scanInfo;

        public Scan_VM(IScanInfo scanInfo)
        {
            _scanInfo = scanInfo;
            Modules = new List<Scan_VM_Module>();
            // Init reads _scanInfo, so the field must be assigned first.
            Init();
        }

        public string DeviceName { get; private set; }

        public string DeviceType { get; private set; }

        public uint SlaveId => _scanInfo.SlaveId;

        public uint PortSlave_A => _scanInfo.PortSlave_A;

        public uint PortSlave_B => _scanInfo.PortSlave_B;

        public uint PortSlave_C => _scanInfo.PortSlave_C;

        public uint PortSlave_D => _scanInfo.PortSlave_D;

        public uint VendorId => _scanInfo.VendorId;

        public uint ProductCode => _scanInfo.ProductCode;

        public uint RevisionNo => _scanInfo.RevisionNo;

        public ushort AliasAddr { get; set; }

        public IList<Scan_VM_Module> Modules { get; }

        public bool HasEsiFile { get; private set; }

        private void Init()
        {
            var device = new EsiDevice
            {
                VendorId = _scanInfo.VendorId,
                ProductCode = _scanInfo.ProductCode,
                RevisionNo = _scanInfo.RevisionNo
            };

            // This step only checks whether an ESI device ID exists. The name and description are
            // read separately, in the success branch.
            var result = DiaReader.GetDiaDeviceIdByIDevice(SolsaVel.Define.Enum.FileTypeCode.ESI, device);
            if (!result.Result)
            {
                DeviceName = SolsaVel.Language.Common.NoEsiFile;
                // For example, vendor 0x2, product 0x10 and revision 0x1 give "VendorCode:0x2,
                // ProductCode:0x10, Revision:0x1".
                DeviceType = $"VendorCode:0x{device.VendorId:X}" + $", ProductCode:0x{device.ProductCode:X}" +
                             $", Revision:0x{device.RevisionNo:X}";
            }
            else
            {
                DeviceName = EsiReader.GetDeviceNameByEsiDevice(device);
                DeviceType = EsiReader.GetDescriptionByEsiDevice(device);
            }

            HasEsiFile = result.Result;
            // AliasAddr is copied once from the scan info. Later assignments stay on this view
            // model and are not passed back.
            AliasAddr = _scanInfo.AliasAddr;
        }
    }
}
