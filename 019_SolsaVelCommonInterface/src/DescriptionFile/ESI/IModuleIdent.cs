namespace SolsaVel.Common.Interface.DescriptionFile.ESI
{
    /// <summary>
    /// 工作站的擴充模組 Slot 資訊(IModule 的定義)
    /// </summary>
    public interface IModuleIdent
    {
        IModule Module { get; }

        /// <summary>
        /// True for the default module of the slot.
        /// </summary>
        bool Default { get; }

        string DefaultModuleIdent { get; }
    }
}
