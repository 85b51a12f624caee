/*
 * Describes one EtherCAT device from a description file. It ties together identity (EsiDevice,
 * DeviceType), hidden-type rules and localized names. It also carries the slot layout, FMMU and
 * sync manager lists, Rx and Tx PDO lists, mailbox and CoE data, and operation modes. The image is
 * read-only as a Bitmap.
 */
using System.Collections.Generic;
using System.Drawing;

namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IDevice
    {
        bool? Invisible { get; }

        IPhysics Physics { get; }

        uint? Crc32 { get; }

        IDeviceType DeviceType { get; }

        IEsiDevice EsiDevice { get; }

        IReadOnlyList<IHideType> HideTypeList { get; }

        IReadOnlyList<INameType> NameTypeList { get; }

        string DisplayName { get; }

        IReadOnlyList<ISubDevice> SubDeviceList { get; }

        /// <summary>
        /// InfoType : A-02 Diagnosis Messages
        /// </summary>
        IInfoType Info { get; }

        IGroupType GroupType { get; }

        IReadOnlyList<IProfileType> ProfileTypeList { get; }

        IDeviceSlot Slot { get; }

        IReadOnlyList<IFmmuInfo> FmmuList { get; }

        IReadOnlyList<ISmInfo> SmList { get; }

        IReadOnlyList<IPdoType> RxPdoList { get; }

        IReadOnlyList<IPdoType> TxPdoList { get; }

        IDeviceMailboxInfo Mailbox { get; }

        IDcInfo Dc { get; }

        Bitmap Image { get; }

        /// <summary>
        /// ImageData and ImageFile are the only settable members of this interface.
        /// </summary>
        byte[] ImageData { get; set; }

        string ImageFile { get; set; }
    }
}
