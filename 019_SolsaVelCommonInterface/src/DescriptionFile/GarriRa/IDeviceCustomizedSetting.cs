using System.Collections.Generic;
using static SolsaVel.Common.Utility.RangeUtility;

namespace SolsaVel.Common.Interface.DescriptionFile.GarriRa
{
    /// <summary>
    /// 裝置客製化設定
    /// </summary>
    public interface IDeviceCustomizedSetting
    {
        /// <summary>
        /// {x_CANopen Master Builder} ->  CANopenBuilderMotionService.Util.CheckValidTaskModuIdent(uint ident)
        /// </summary>
        bool IsCANopenBuilderMotionVisibleDevice { get; }

        /// <summary>
        /// 是否需要覆寫
        /// </summary>
        bool ShouldOverwrite { get; }

        /// <summary>
        /// 裝置 Revision Number
        /// </summary>
        uint RevisionNumber { get; }

        /// <summary>
        /// OpModes 覆寫資訊
        /// </summary>
        IOverwriteOpModes OpModes { get; }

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

        /// <summary>
        /// Only a flag; no mapping data is exposed here.
        /// </summary>
        bool HasIOMapping { get; }

        /// <summary>
        /// 裝置允許的 Revision 範圍
        /// </summary>
        IEnumerable<RangeSection> AllowRevisionRanges { get; }

        /// <summary>
        /// Module 設定
        /// </summary>
        IEnumerable<IModuleCustomizedSetting> ModuleSettings { get; }

        /// <summary>
        /// 複製資訊
        /// </summary>
        /// <returns></returns>
        IDeviceCustomizedSetting Clone();
    }
}
