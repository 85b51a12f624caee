namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface IInitCmdData
    {
        /// <summary>
        /// Data
        /// </summary>
        byte[] Value { get; }

        /// <summary>
        ///   根據 cpp 檔案內的討論，類型如果有知道數值規則定義時，會嘗試解析
        ///   2018 新增。
        /// </summary>
        bool? AdaptAutomatically { get; }
    }
}
