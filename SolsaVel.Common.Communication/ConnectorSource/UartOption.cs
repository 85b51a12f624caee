namespace SolsaVel.Common.Communication.ConnectorSource
{
    /// <summary>
    /// The frame options of a UART link.
    /// </summary>
    public static class UartOption
    {
        public enum Parity
        {
            None,
            Odd,
            Even,
        }

        public enum StopBits
        {
            One,
            Two,
        }
    }
}
