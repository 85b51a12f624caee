/*
 * Describes a device group: a type string, name and comment lists with display strings derived
 * from them, and a picture. The picture is loaded from embedded bytes or from a file combined with
 * the path given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility.Extension;

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class GroupType : IGroupType
    {
        private readonly string _directoryPath;

        public GroupType(string filePath)
        {
            // Concrete List<NameType> instances fit the IReadOnlyList<INameType> properties
            // through interface covariance.
            NameList = new List<NameType>();
            CommentList = new List<NameType>();
            _directoryPath = filePath;
        }

        public string Type { get; set; }
        public IReadOnlyList<INameType> NameList { get; set; }
        public string DisplayName => NameList.GetDisplayName();

        public IReadOnlyList<INameType> CommentList { get; set; }
        /// <summary>
        /// Both display strings are recomputed on each read from the current lists.
        /// </summary>
        public string DisplayComment => CommentList.GetDisplayName();

        public Bitmap Image
        {
            get
            {
                // Bytes take priority; if they fail to decode, null comes back and ImageFile is
                // never tried.
                if (ImageData != null)
                {
                    try
                    {
                        var bitmap = ImageData.GetImage();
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
                // this branch has no try.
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
