/*
 * Supplies node images for the library tree list: a row that is a Library shows that library's
 * Glyph.
 */
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Data;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.Library.View
{
    using Type = System.Type;
    public class TreeCategoryImageSelector : DevExpress.Xpf.Grid.TreeListNodeImageSelector, IValueConverter
    {
        static readonly Dictionary<string, ImageSource> ImageCache = new Dictionary<string, ImageSource>();

        /// <summary>
        /// A row that is not a Library gets no image, because null is returned before any Glyph is
        /// read.
        /// </summary>
        public override ImageSource Select(DevExpress.Xpf.Grid.TreeList.TreeListRowData rowData)
        {

            var row = rowData.Row as Programming.LibraryDeveloper.Base.Library;
            if (row == null)
                return null;
            return row.Glyph;
        }

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
