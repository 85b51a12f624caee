/*
 * Describes the vendor of an ESI description: a numeric Id, localized names reduced to DisplayName
 * on each read, and a logo taken from embedded data or an image file. The constructor keeps only
 * the directory of the description file, which Image uses to resolve ImageFile.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using SolsaVel.Common.Interface.DescriptionFile.ESI;
using SolsaVel.Common.Utility.Extension;
#endregion

namespace SolsaVel.DescriptionFile.Structure.ESI
{
    public sealed class VendorType : IVendorType
    {
	    private string _directoryPath = null;
		public VendorType(string filePath)
		{
			NameList = new List<INameType>();
			// Path.GetDirectoryName keeps the folder part of the path, so a relative image file is
			// looked up beside the description file.
			_directoryPath = System.IO.Path.GetDirectoryName(filePath);
		}
        #region IVendorType member
        public uint Id { get; set; }
        public IReadOnlyList<INameType> NameList { get; set; }
        public string DisplayName
        {
            get { return NameList.GetDisplayName(); }
        }

		public Bitmap Image
		{
			get
			{
                // ImageData is tried first, and a decoding failure returns null without falling
                // back to ImageFile. A missing file also gives null, and 255,0,255 pixels become
                // transparent as in Module.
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
        #endregion IVendorType member
    }
}
