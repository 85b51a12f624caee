/*
 * Decides whether one status lamp on a DevExpress diagram item is shown, using the
 * ControllerModule in the item's DataContext and a parameter that names the lamp. Only the first
 * bound value is read. The result is Collapsed when that value is not a DiagramContentItem, and
 * Hidden when there is no module, no status indicator, or the module is offline. Otherwise the
 * lamp's HIDE_ICON state picks Hidden or Visible.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using DevExpress.Xpf.Diagram;

namespace PelreLin.DranoVel.Configuration.CommonModel.Converters
{
    public class LampVisibilityConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var visible = Visibility.Hidden;

            if (values[0] is DiagramContentItem)
            {
                var module = ((FrameworkElement)(values[0] as DiagramContentItem)).DataContext as ControllerModule;
                if (module != null && module.StatusIndicator != null)
                {
                    // 如果是線上狀態 才可更新顯示
                    if (module.IsOnline)
                    {
                        // Any parameter other than Error, Run or Match falls through to Visible
                        // for an online module. A null parameter throws here, but only once a
                        // module with an indicator is online.
                        if (parameter.ToString() == "Error" && module.StatusIndicator.StatusError == StatusIndicator.STATUS_ERROR.HIDE_ICON)
                            visible = Visibility.Hidden;
                        else if (parameter.ToString() == "Run" && module.StatusIndicator.StatusRun == StatusIndicator.STATUS_RUN.HIDE_ICON)
                            visible = Visibility.Hidden;
                        else if (parameter.ToString() == "Match" && module.StatusIndicator.StatusMatch == StatusIndicator.STATUS_MATCH.HIDE_ICON)
                            visible = Visibility.Hidden;
                        else
                            visible = Visibility.Visible;
                    }
                    else
                        visible = Visibility.Hidden;
                }

                return visible;
            }
            else 
            { 
                return Visibility.Collapsed;
            }

        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
