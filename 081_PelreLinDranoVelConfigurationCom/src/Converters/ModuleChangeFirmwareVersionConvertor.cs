/*
 * Decides whether a module's firmware version may be changed and returns a bool for binding. Each
 * listed module type gives false. Any other module gives true only when it offers more than one
 * firmware version.
 */
using System;
using System.Linq;
using System.Windows.Data;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using ProductLatest = PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Configuration.CommonModel.Converters
{
    public class ModuleChangeFirmwareVersionConvertor : IValueConverter
    {

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Values that are not an IControllerModuleBase, including null, fall through to false.
            if (value is IControllerModuleBase curModule)
            {
                if (curModule.ModuleType == ProductLatest.HWProductFunction.TERMINAL
                    || curModule.ModuleType == ProductLatest.HWProductFunction.GET_RECIPE
                    || curModule.ModuleType == ProductLatest.HWProductFunction.SET_RECIPE
                    || curModule.ModuleType == ProductLatest.HWProductFunction.TYPE_I_LOCAL_IO
                    || curModule.ModuleType == ProductLatest.HWProductFunction.TYPE_I_S_STATION_OR_DELTA_REMOTE_IO
                    || curModule.ModuleType == ProductLatest.HWProductFunction.CPU
                    || curModule.ModuleType == ProductLatest.HWProductFunction.FUNCTION_CARD
                    || curModule.ModuleType == ProductLatest.HWProductFunction.REMOTE_MASTER)
                {
                    return false;
                }

                // A null FWVersionList makes the null-conditional yield null, and null > 1 is
                // false, so such a module gives false. A list with exactly one entry also gives
                // false.
                if (curModule.FWVersionList ?.Count() > 1)
                {
                    return true;
                }

            }

            return false;
        }

        object IValueConverter.ConvertBack(object value, System.Type targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
