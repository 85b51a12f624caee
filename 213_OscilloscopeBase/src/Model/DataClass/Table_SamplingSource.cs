namespace OscilloscopeBase.Model.DataClass
{
    /// <summary>
    /// A row of the sampling source grid: a device chosen for sampling.
    /// </summary>
    public class Table_SamplingSource
    {
        public int No { get; set; }

        public string SymbolName { get; set; }

        public string DeviceName { get; set; }

        public string DataType { get; set; }
    }
}
