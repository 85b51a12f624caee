namespace Obledex.Diagram.Base.DeviceView
{
    using DevExpress.XtraDiagram;

    /// <summary>
    /// 裝置在BorderShape上的商品類型。
    /// </summary>
    public enum ProductType
    {
        /// <summary>
        /// 模組
        /// </summary>
        Module,

        /// <summary>
        /// 功能卡匣
        /// </summary>
        FunctionCardBox,

        /// <summary>
        /// 功能卡插孔
        /// </summary>
        FunctionCardSlot,

        /// <summary>
        /// 機架
        /// </summary>
        Rack,

        /// <summary>
        /// AH-POWER
        /// </summary>
        AhPower,

        // Members that the AS device view (006) names.
        Empty,
        PrimaryModule,
        Remote,
        FunctionCard1,
        FunctionCard2,
        FunctionCardSlotModule,
        FunctionCardBoxModule,
        // Members that the AH device view (005) names.
        Couple,
        ModuleNoDi,
        ModuleToModule,
        ModuleToRack,
    }
}
