namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    public enum RWAttribute
    {
        /// <summary>
        /// 訪問Master
        /// </summary>
        Read,
        /// <summary>
        /// 訪問Slave
        /// </summary>
        Write
    }
}
