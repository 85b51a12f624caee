/*
 * Describes a class of modules: the class string, an optional vendor id, the modules it contains,
 * display names and a picture. The picture is read from embedded bytes when present, otherwise
 * from ImageFile combined with the path given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility.Extension;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class ModuleClass : IModuleClass
    {
        private readonly string _directoryPath;

        public ModuleClass(string filePath)
        {
            ModuleList = new List<IModule>();
            NameList = new List<INameType>();
            _directoryPath = filePath;
        }

        public IReadOnlyList<IModule> ModuleList { get; set; }
        public string Class { get; set; }
        public uint? VendorId { get; set; }
        public IReadOnlyList<INameType> NameList { get; set; }
        /// <summary>
        /// Recomputed from NameList on each read.
        /// </summary>
        public string DisplayName => NameList.GetDisplayName();

        public Bitmap Image
        {
            get
            {
                // If ImageData fails to decode, null is returned without trying ImageFile.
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

                // A missing file gives null; a file that exists but fails to load throws, since
                // nothing here catches the exception.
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
