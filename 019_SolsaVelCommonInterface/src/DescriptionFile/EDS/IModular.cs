using System.Collections.Generic;

namespace SolsaVel.Common.Interface.DescriptionFile.EDS
{
    /// <summary>
    ///   EDS File Specification 2016/02 (ODVA)
    ///   凡型態註記為 Modular Parameter 的參數項目皆適用此表格內所記錄的參數定義（不拘是 Adapter 或者 Scanner 或者第三方 compliant device）
    /// </summary>
    public interface IModular
    {
        ModularType ModularType { get; }

        /// <summary>
        /// 預設值為 1。根據此數字，box 中可隔離出 slots 來容納未定義的參數
        /// </summary>
        IWidth Width { get; }

        /// <summary>
        /// One entry per Rack{N} keyword.
        /// </summary>
        List<IRackN> RackList { get; }

        /// <summary>
        ///   從 1 到此數目的 Slots 依祖於既有的規則去開放及連接
        ///   在此範圍之內未被 slot 架構含括者，將使用 Modular parameter 的預設值
        ///   max number of Slots: 511
        /// </summary>
        ushort DefineSlotsInRack { get; }

        /// <summary>
        /// [ModularDChassis][ModularDModule]Param{N} = ^Param{N}
        /// </summary>
        IParamNBase SlotDisplayRule { get; }
    }
}
