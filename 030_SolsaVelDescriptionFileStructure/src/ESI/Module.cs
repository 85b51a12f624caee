/*
 * Describes one ESI module: its type, localized names, receive, transmit and safety PDO lists,
 * mailbox and profile, plus an image built on demand. The constructor creates the type and empty
 * name and PDO lists, and keeps the path it is given as the base for ImageFile. DisplayName and
 * Image are computed on every read, and neither is cached.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility.Extension;
#endregion

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class Module : IModule
    {
        private readonly string _directoryPath;
        public Module(string filePath)
        {
            Type = new ModuleType();
            NameList = new List<INameType>();
            RxPdoList = new List<IPdoType>();
            TxPdoList = new List<IPdoType>();
	        SafetyParaMappingList = new List<IPdoType>();
            // Stored as given. Image later combines it with ImageFile, so a relative ImageFile
            // resolves against this value, while a rooted ImageFile is returned unchanged by
            // Path.Combine.
            _directoryPath = filePath;
        }

        #region IModule Members
        public IModuleType Type { get; set; }

        public IReadOnlyList<INameType> NameList { get; set; }
        public string DisplayName
        {
            get { return NameList.GetDisplayName(); }
        }

        public IReadOnlyList<IPdoType> RxPdoList { get; set; }
        public IReadOnlyList<IPdoType> TxPdoList { get; set; }
		public IReadOnlyList<IPdoType> SafetyParaMappingList { get; set; }

        public IModuleMailboxInfo Mailbox { get; set; }
        public IProfileType Profile { get; set; }

        public string DcOpModeName { get; set; }

        public Bitmap Image
        {
            get
            {
                // Embedded data takes precedence over ImageFile. When ImageData is set, any
                // failure to decode it returns null without trying the file. Pixels of colour
                // 255,0,255 are made transparent on both paths.
                if (ImageData != null)
                {
                    try
                    {
                        Bitmap image = ImageData.GetImage();
                        image.MakeTransparent(Color.FromArgb(255, 0, 255));
                        return image;
                    }
                    catch
                    {
                        return null;
                    }
                }
                if (!string.IsNullOrEmpty(ImageFile))
                {
                    string path = System.IO.Path.Combine(_directoryPath, ImageFile);
                    if (System.IO.File.Exists(path))
                    {
                        Bitmap img = path.GetImage();
                        img.MakeTransparent(Color.FromArgb(255, 0, 255));
                        return img;
                    }
                    else
                    {
                        return null;
                    }
                }
                return null;
            }
        }
        public Byte[] ImageData { get; set; }
        public string ImageFile { get; set; }

        #endregion IModule Members
    }
}
