namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    /// <summary>
    ///   EtherCAT 支援規劃擴充用的卡，但在 EtherCAT 的基礎內容中 devie id 是2個 byte。這是為了延伸。
    /// </summary>
    public interface IModuleType
    {
        /// <summary>
        ///   這裡的 int 對於 ModuleIdent 的關聯是，ModuleIdent 的轉換使用 uint(0 ~ 4294967295)
        ///   YAML : BK_EC_1013
        /// </summary>
        string Value { get; }

        /// <summary>
        /// The module identifier, which can be any uint from 0 to 4294967295.
        /// </summary>
        uint ModuleIdent { get; }

        string ModuleClass { get; }

        /// <summary>
        /// Null when the file gives no PDO group.
        /// </summary>
        int? ModulePdoGroup { get; }

        bool? SraParameterSupported { get; }
    }
}
