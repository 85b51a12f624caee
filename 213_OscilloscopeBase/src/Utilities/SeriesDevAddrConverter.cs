using OscilloscopeBase.Model.DataClass;

namespace OscilloscopeBase.Utilities
{
    /// <summary>
    /// The address converter of the project's controller series, as the tracer and logger windows take it:
    /// AH motion and AH5x1 use the AH map, ES3 its own, every other series the AS map.
    /// </summary>
    public static class SeriesDevAddrConverter
    {
        public static IDevAddrConverter Get(ConfigFromISP config)
        {
            PLC_MACHINE_SERIES series = config == null ? PLC_MACHINE_SERIES.NotDefined : config.PlcMachineSeries;
            if (series == PLC_MACHINE_SERIES.AHMotionSeries || series == PLC_MACHINE_SERIES.AH5X1Series)
                return new AHMotionDevAddrConverter();
            if (series == PLC_MACHINE_SERIES.ES3Series)
                return new ES3DevAddrConverter();
            return new AS300DevAddrConverter();
        }
    }
}
