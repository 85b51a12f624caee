/*
 * Decides from the selected node's FileFormat whether the chassis front-view preview image in the
 * device repository window is shown. Only pdf collapses the image. Unlike the front-view button
 * converter, bmp keeps it Visible, as do null and values of other types. Conversion back to the
 * source is not supported.
 */
using PelreLin.DranoVel.Product.FileManager;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PelreLin.DranoVel.DranoVel.Common.DeviceRepository
{
    /// <summary>
    /// 設備管理區視窗，機殼前視圖圖片的顯示狀態轉換器(因特殊的FileFormat.pdf不支援顯示預覽圖，需要隱藏)
    /// </summary>
    public class DevReposFrontImageVisibilityConverter : IValueConverter
    {
        /// <summary>
        /// value值轉換器
        /// value值為選中的節點的FileFormat類型
        /// </summary>
        /// <param name="value">選中的裝置節點FileFormat類型</param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns>根據value(FileFormat類型)值，實現檔案預覽圖的顯示狀態</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // 不支援圖片預覽的FileFormat檔案類型
            if (value is FileFormat)
            {
                // The boxed enum is turned into its name by ToString and parsed back without
                // regard to case.
                FileFormat fileFormat;
                // For a FileFormat value the parse succeeds, so the result rests only on the pdf
                // comparison. Example: pdf gives Collapsed, while bmp or jpg give Visible.
                if (Enum.TryParse(value.ToString(), true, out fileFormat)&& fileFormat == FileFormat.pdf)
                {
                    // 返回隱藏顯示狀態
                    return Visibility.Collapsed;
                }
            }
            // 返回顯示狀態
            return Visibility.Visible;
        }

        /// <summary>
        /// 不實現值轉換器
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        object IValueConverter.ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            // Writing back to the source is refused with NotSupportedException, so bindings using
            // this converter must stay one-way.
            throw new NotSupportedException();
        }
    }
}
