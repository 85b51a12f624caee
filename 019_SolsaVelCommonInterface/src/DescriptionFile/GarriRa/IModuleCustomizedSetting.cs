namespace SolsaVel.Common.Interface.DescriptionFile.GarriRa
{
    /// <summary>
    /// Module 客製化設定
    /// </summary>
    public interface IModuleCustomizedSetting
    {
        /// <summary>
        /// Module 唯一 ID
        /// </summary>
        uint ModuleIdent { get; }


        /// <summary>
        /// Module 名稱
        /// </summary>
        string Name { get; }


        /// <summary>
        /// {x_CANopen Master Builder} ->  CANopenBuilderMotionService.Util.CheckValidTaskModuIdent(uint ident)
        /// </summary>
        bool IsCANopenBuilderMotionVisibleDevice { get; }


        /// <summary>
        /// 是否需要覆寫
        /// </summary>
        bool ShouldOverwrite { get; }


        /// <summary>
        /// InitCmds 覆寫資訊
        /// </summary>
        IOverwriteInitCmds OverwriteInitCmds { get; }


        /// <summary>
        /// RxPdos 覆寫資訊
        /// </summary>
        IOverwritePdos OverwriteRxPdos { get; }


        /// <summary>
        /// TxPdos 覆寫資訊
        /// </summary>
        IOverwritePdos OverwriteTxPdos { get; }
    }
}
