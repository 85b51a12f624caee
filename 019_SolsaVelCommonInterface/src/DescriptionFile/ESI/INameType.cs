namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    public interface INameType
    {
        /// <summary>
        ///   cp 檔案透過 INameType 設定
        /// </summary>
        string Value { get; }

        /// <summary>
        /// Locale ID that marks the language of Value.
        /// </summary>
        int LcId { get; }
    }
}
