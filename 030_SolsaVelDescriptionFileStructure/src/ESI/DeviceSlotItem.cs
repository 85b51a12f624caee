/*
 * Describes one slot of a device: its names, instance count bounds, optional increments, the
 * module classes and module idents it accepts, and a picture. The picture is resolved like a
 * device image: embedded bytes first, then a file combined with the path given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility.Extension;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class DeviceSlotItem : IDeviceSlotItem
    {
        private readonly string _directoryPath;

        public DeviceSlotItem(string filePath)
        {
            NameList = new List<INameType>();
            ModuleClassList = new List<IModuleClass>();
            ModuleIdentList = new List<IModuleIdent>();
            _directoryPath = filePath;
        }

        public IReadOnlyList<INameType> NameList { get; set; }

        /// <summary>
        /// Picks a display string from NameList through the GetDisplayName extension; recomputed on
        /// every read.
        /// </summary>
        public string DisplayName => NameList.GetDisplayName();

        public uint? SlotGroup { get; set; }
        public uint MinInstances { get; set; }
        public uint MaxInstances { get; set; }
        public uint? SlotPdoIncrement { get; set; }
        public uint? SlotGroupPdoIncrement { get; set; }
        public uint? SlotIndexIncrement { get; set; }
        public uint? SlotGroupIndexIncrement { get; set; }

        public IReadOnlyList<IModuleClass> ModuleClassList { get; set; }
        public IReadOnlyList<IModuleIdent> ModuleIdentList { get; set; }

        public Bitmap Image
        {
            get
            {
                // If ImageData fails to decode, null is returned and ImageFile is skipped even
                // when one is set.
                if (ImageData != null)
                {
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

                // A missing file gives null, but a file that exists and fails to load throws to
                // the caller, because this branch has no try.
                var xmlFilePath = Path.Combine(_directoryPath, ImageFile);
                if (!File.Exists(xmlFilePath))
                {
                    return null;
                }

                var bitmap2 = xmlFilePath.GetImage();
                bitmap2.MakeTransparent(Color.FromArgb(255, 0, 255));
                return bitmap2;
            }
        }

        public byte[] ImageData { get; set; }
        public string ImageFile { get; set; }
    }
}
