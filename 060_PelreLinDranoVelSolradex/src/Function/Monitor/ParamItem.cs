namespace PelreLin.DranoVel.Solradex.Function.Monitor
{
    /// <summary>
    /// 額外偵測
    /// </summary>
    public struct ParamItem
    {
        /// <summary>
        /// 基本偵測對象
        /// </summary>
        public MonitorItem sourceItem;

        /// <summary>
        /// 取得參數群組代號
        /// </summary>
        public int getGroupNum;

        /// <summary>
        /// 取得參數代號
        /// </summary>
        public int getItemNum;

        /// <summary>
        /// 取得參數值
        /// </summary>
        public string getParamValueText;

        /// <summary>
        /// 設定參數群組代號
        /// </summary>
        public int setGroupNum;

        /// <summary>
        /// 設定參數代號
        /// </summary>
        public int setItemNum;

        /// <summary>
        /// 設定參數值
        /// </summary>
        public string setParamValueText;
    }
}
