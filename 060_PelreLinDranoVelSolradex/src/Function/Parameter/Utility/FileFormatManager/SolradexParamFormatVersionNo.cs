namespace PelreLin.DranoVel.Solradex.Function.Parameter.Utility.FileFormatManager
{
	/// <summary>
	/// Version labels of saved parameter files. FORMAT_VERSION_LASTEST must be raised whenever a
	/// newer version label is added.
	/// </summary>
	internal struct SolradexParamFormatVersionNo
	{
        /// <summary>
        /// 格式版本節點
        /// </summary>
        internal const string FORMAT_VERSION_NODE = "FormatVersion";

        /// <summary>
        /// 尚未發行版本號
        /// </summary>
        internal const string FORMAT_VERSION_PRE_RELEASE = "";

        /// <summary>
        /// 版本號
        /// </summary>
        internal const string FORMAT_VERSION_1001 = "V1.0.01";

        /// <summary>
        /// 目前最新版本號
        /// </summary>
        internal const string FORMAT_VERSION_LASTEST = "V1.0.01";
	}
}
