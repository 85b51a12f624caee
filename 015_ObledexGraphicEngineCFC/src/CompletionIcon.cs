/*
 * Builds and keeps a static cache of completion-list icons, with one entry for each ImgId value;
 * the entry holds the source image and a DevExpress image-options object carrying a 16-pixel
 * resized copy. UpdateCompletionImageMap must run before TryGetValue can find anything. The first
 * call fills the cache. Later calls redo the resize only when the DPI scale factor has changed
 * since the last call.
 */
using Obledex.GraphicEngine.CFC.Intellisense;
using SolsaVel.Common.Utility.Extension;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Obledex.GraphicEngine.CFC
{
    internal class CompletionIcon
    {
        /// <summary>
        /// The source image is stored next to its options so every resize starts from the original
        /// and not from an earlier resized copy.
        /// </summary>
        private static Dictionary<ImgId, (Image, ImageListBoxItemImageOptions)> CompletionImageMap;

        /// <summary>
        /// Scale factor seen at the last build or resize; comparing against it tells whether the
        /// images need resizing again.
        /// </summary>
        private static float DpiScaleFactor;

        internal static void UpdateCompletionImageMap()
        {
            // Once the map exists, it is never rebuilt; it only gets its images refreshed.
            if (!CompletionImageMap.IsNullOrEmpty())
            {
                if (DpiScaleFactor != DpiProvider.Default.DpiScaleFactor)
                {
                    DpiScaleFactor = DpiProvider.Default.DpiScaleFactor;
                    foreach (KeyValuePair<ImgId, (Image, ImageListBoxItemImageOptions)> item in CompletionImageMap)
                    {
                        var (image, imageOptions) = item.Value;
                        // The options object is the same instance held in the dictionary, so
                        // setting Image updates the cached entry without writing the tuple back.
                        imageOptions.Image = image.ResizeImage(16);
                    }
                }

                return;
            }

            DpiScaleFactor = DpiProvider.Default.DpiScaleFactor;
            CompletionImageMap = new Dictionary<ImgId, (Image, ImageListBoxItemImageOptions)>();

            // Walks every ImgId value so each one gets its own entry.
            foreach (ImgId img in Enum.GetValues(typeof(ImgId)))
            {
                Image image = null;

                //根據圖片類型設置圖片
                switch (img)
                {
                    case ImgId.Namespace:
                        image = Properties.Resources.NameSpace;
                        break;
                    case ImgId.Keyword:
                        // ToBitmap turns icon resources into bitmaps; the cases without it use
                        // their resource as it is.
                        image = Properties.Resources.PRG_Keyword.ToBitmap();
                        break;
                    case ImgId.DataType:
                        image = Properties.Resources.PRG_DataType.ToBitmap();
                        break;
                    case ImgId.Global:
                        image = Properties.Resources.PRG_GlobalVar.ToBitmap();
                        break;
                    case ImgId.Local:
                        image = Properties.Resources.PRG_LocalVar.ToBitmap();
                        break;
                    case ImgId.API:
                        image = Properties.Resources.PRG_Function.ToBitmap();
                        break;
                    case ImgId.Function:
                        image = Properties.Resources.Icons_16x16_SharpReport_Function;
                        break;
                    case ImgId.DUT:
                        image = Properties.Resources.BOP_DataType.ToBitmap();
                        break;
                    case ImgId.Array:
                        image = Properties.Resources.array_16;
                        break;
                    case ImgId.LD_Pou:
                        image = Properties.Resources.PRG_activeLD.ToBitmap();
                        break;
                    case ImgId.ST_Pou:
                        image = Properties.Resources.PRG_activeST;
                        break;
                    case ImgId.SFC_Pou:
                        image = Properties.Resources.PRG_SFC.ToBitmap();
                        break;
                    case ImgId.CFC_Pou:
                        image = Properties.Resources.PRG_activeCFC.ToBitmap();
                        break;
                    case ImgId.FB:
                        image = Properties.Resources.PRG_FunctionBlock;
                        break;
                    case ImgId.Method:
                        image = Properties.Resources.Method;
                        break;
                }

                var imageOptions = new ImageListBoxItemImageOptions
                {
                    Image = image.ResizeImage(16)
                };

                CompletionImageMap.Add(img, (image, imageOptions));
            }
        }

        internal static bool TryGetValue(ImgId key, out (Image, ImageListBoxItemImageOptions) value)
        {
            // Gives the out value a default so it is set even when the map has not been built yet;
            // in that case the method returns false.
            value = new();
            return CompletionImageMap?.TryGetValue(key, out value) ?? false;
        }
    }
}
