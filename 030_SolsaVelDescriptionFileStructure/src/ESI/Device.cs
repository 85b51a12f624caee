/*
 * Models one device entry from a description file: identity, the physics of its four ports, FMMU
 * and SM lists, PDO lists, mailbox, slots and a picture. The constructor gives every list an empty
 * instance and sets Physics to None on all ports. Info, Slot, Mailbox, Dc, GroupType and Crc32
 * stay null until a reader assigns them. The picture comes either from embedded bytes or from a
 * file named relative to the path given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility.Extension;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class Device : IDevice
    {
        /// <summary>
        /// Base path used to resolve ImageFile; fixed at construction.
        /// </summary>
        private readonly string _directoryPath;

        public Device(string filePath)
        {
            Physics = new Physics(ProjectFile.V0008.PhysicsType.None,
                                  ProjectFile.V0008.PhysicsType.None,
                                  ProjectFile.V0008.PhysicsType.None,
                                  ProjectFile.V0008.PhysicsType.None);

            DeviceType = new DeviceType();
            SubDeviceList = new List<ISubDevice>();
            HideTypeList = new List<IHideType>();
            NameTypeList = new List<INameType>();
            ProfileTypeList = new List<IProfileType>();

            FmmuList = new List<IFmmuInfo>();
            SmList = new List<ISmInfo>();
            RxPdoList = new List<IPdoType>();
            TxPdoList = new List<IPdoType>();

            EsiDevice = new EsiDevice();

            _directoryPath = filePath;
        }

        public IEsiDevice EsiDevice { get; set; }
        public bool? Invisible { get; set; }
        public IPhysics Physics { get; set; }
        public uint? Crc32 { get; set; }
        public IDeviceType DeviceType { get; set; }
        public IReadOnlyList<IHideType> HideTypeList { get; set; }
        public IReadOnlyList<INameType> NameTypeList { get; set; }

        public string DisplayName => NameTypeList.GetDisplayName();

        public IReadOnlyList<ISubDevice> SubDeviceList { get; set; }
        public IInfoType Info { get; set; }
        public IGroupType GroupType { get; set; }
        public IReadOnlyList<IProfileType> ProfileTypeList { get; set; }
        public IDeviceSlot Slot { get; set; }
        public IReadOnlyList<IFmmuInfo> FmmuList { get; set; }
        public IReadOnlyList<ISmInfo> SmList { get; set; }
        public IReadOnlyList<IPdoType> RxPdoList { get; set; }
        public IReadOnlyList<IPdoType> TxPdoList { get; set; }
        public IDeviceMailboxInfo Mailbox { get; set; }
        public IDcInfo Dc { get; set; }

        /// <summary>
        /// Nothing is cached here: each read calls GetImage again.
        /// </summary>
        public Bitmap Image
        {
            get
            {
                if (ImageData != null)
                {
                    // Embedded bytes win over ImageFile; if decoding them throws, null is returned
                    // and the file is not tried as a fallback.
                    try
                    {
                        var bitmap = ImageData.GetImage();
                        // Pure magenta pixels (255, 0, 255) become transparent.
                        bitmap.MakeTransparent(Color.FromArgb(255, 0, 255));
                        return bitmap;
                    }
                    catch (Exception)
                    {
                        return null;
                    }
                }

                if (string.IsNullOrEmpty(ImageFile))
                {
                    return null;
                }

                // ImageFile is treated as relative to _directoryPath; a missing file yields null
                // rather than an exception.
                var xmlFilePath = Path.Combine(_directoryPath, ImageFile);
                if (!File.Exists(xmlFilePath))
                {
                    return null;
                }

                // Unlike the byte path, this load sits outside any try, so a file that exists but
                // cannot be decoded lets the exception reach the caller.
                var bitmap2 = xmlFilePath.GetImage();
                bitmap2.MakeTransparent(Color.FromArgb(255, 0, 255));
                return bitmap2;
            }
        }

        public byte[] ImageData { get; set; }
        public string ImageFile { get; set; }
    }
}
