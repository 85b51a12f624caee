namespace PelreLin.Component.Motion.ECam.Model
{
	/// <summary>
	/// ECamValueDisplay屬性
	/// </summary>
	public class ECamValueDisplay
	{
		/// <summary>
		/// 顯示格式
		/// </summary>
		public string DisplayFormat { get; set; } = "0.######";

        /// <summary>
        /// 數值比較
        /// </summary>
        public int CompareRoundNumberMasterPosition { get; set; } = 6;

        /// <summary>
        /// 數值比較
        /// </summary>
        public int CompareRoundNumberSlavePosition { get; set; } = 6;

        /// <summary>
        /// 數值比較
        /// </summary>
        public int CompareRoundNumber { get; set; } = 6;
    }
}
