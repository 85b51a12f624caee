/*
 * Computes a width from three bound values: values[0] is a width, values[1] a bookmark's left
 * position, and values[2] a UserControl whose DataContext is a CommentViewModel.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Globalization;
using System.Windows.Data;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class WidthConverter : IMultiValueConverter
    {


        public object Convert(
            object[] values
          , System.Type targetType
          , object parameter
          , CultureInfo culture)
        {
            object xWidth = values[0];
            object xDockBookmark = values[1];
            object usControl = values[2];
            // 10 is the result when any of the three values is null.
            double width = 10;
            if (xWidth != null && xDockBookmark != null && usControl != null)
            {
                width = System.Convert.ToDouble(xWidth);
                double tmpWidth = System.Convert.ToDouble(xWidth);
                bool hasBookMark = ((usControl as UserControl).DataContext as CommentViewModel).HasBookMark;
                // With a bookmark, the width becomes the absolute distance to its left edge; width
                // 120 with left 100 gives 20, and without a bookmark the result stays 120.
                if (hasBookMark)
                {
                    double xleft = System.Convert.ToDouble(xDockBookmark);
                    width = Math.Abs(tmpWidth - xleft);
                }
            }
            return width;
        }

        public object[] ConvertBack(
            object value
          , System.Type[] targetTypes
          , object parameter
          , CultureInfo culture)
        {
            // Returns null, so the binding is one-way only.
            return null;
        }
    }
}
