namespace OscilloscopeBase.Model.DataClass
{
    /// <summary>
    /// A row of the measurement grid: the statistics of one channel.
    /// </summary>
    public class Table_Measurement
    {
        public string Name { get; set; }

        public double Max { get; set; }

        public double Min { get; set; }

        public double Avg { get; set; }
    }
}
