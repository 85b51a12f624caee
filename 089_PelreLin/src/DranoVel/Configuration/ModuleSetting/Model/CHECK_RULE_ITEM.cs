namespace PelreLin.DranoVel.Configuration.ModuleSetting.Model
{
    /// <summary>
    /// 功能規則檢查項目
    /// </summary>
    internal enum CHECK_RULE_ITEM
    {
        /// <summary>
        /// 確認現有可接受的輸入輸出點數/組態容量(IO最大組態數) (Check NIO - Max)
        /// </summary>
        CHECK_MAX_NIO = 0,
        /// <summary>
        /// 確認Digital模組可組態的IO Point數目已滿 (Check Max Deal with Igital IO Point)
        /// </summary>
        CHECK_MAX_DIGITAL_MODULE_IOPOINT = 1,

        /// <summary>
        /// 確認Analog模組可組態的數量已滿 (Check Max Deal with Analog Dot)
        /// </summary>
        CHECK_MAX_ANALOG_MODULE = 2,

        /// <summary>
        /// 確認右側/遠端模組可組態的數量已滿 (CHECK MAX Deal with Remote Right)
        /// </summary>
        CHECK_MAX_TOTAL_RIGHT_MODULE = 3,

        /// <summary>
        /// 確認左側/擴充模組可組態的數量已滿 (CHECK MAX Deal with Remote Left)
        /// </summary>
        CHECK_MAX_TOTAL_LEFT_MODULE = 4,

        /// <summary>
        /// 確認遠端模組組態最多數量(CHECK MAX Deal with Remote)
        /// </summary>
        CHECK_MAX_TOTAL_MODULE_IN_REMOTE_RACK = 5,

        /// <summary>
        /// 確認機架模組可組態的組態數量已滿 (CHECK MAX Remote Rack)
        /// </summary>
        CHECK_MAX_REMOTE_RACK_AMOUNT = 6,

        /// <summary>
        /// 確認機架上的模組可接受的請求/從站數量已滿 (CHECK MAX Remote NIO)
        /// </summary>
        CHECK_MAX_ONE_NIO_IN_REMOTE_RACK = 7,

        /// <summary>
        /// 確認暫存器位置有衝突 (CHECK Register allocated)
        /// </summary>
        CHECK_REGISTER_ALLOCATED = 8,

        /// <summary>
        /// 通訊模組類型只能新增於主機架上 (Remote Not Allow To Exchange)
        /// </summary>
        CHECK_REMOTE_RTU_NOT_ALLOW_TO_REPLACED = 9,

        /// <summary>
        /// 數位/類比/溫度/專用模組類型不能替換成IO模組類型 (Remote Not Allow To Exchange to PIO)
        /// </summary>
        CHECK_REMOTE_MODULE_NOT_ALLOW_TO_BE_REPLACED_TO_PIO = 10,

        /// <summary>
        /// IO模組類型不能替換成數位/類比/溫度/專用模組類型 (Remote Not Allow To Exchange to NIO)
        /// </summary>
        CHECK_REMOTE_MODULE_NOT_ALLOW_TO_BE_REPLACED_TO_NIO = 11,

        /// <summary>
        /// 特殊: 若是在DeviceNet裡面放OPENGW03, 若是Fill之後, 則必須要連同Slot 1, 2一起更換.
        /// </summary>
        CHECK_SPECIAL_MODULE = 12,

        /// <summary>
        /// 某模組可能只能用於右側或左側
        /// </summary>
        CHECK_CORRECT_SIDE = 13,

        /// <summary>
        /// Sentinel meaning no rule item; it sits after the real checks, so new check items must be
        /// inserted before it and it renumbered to keep the values contiguous.
        /// </summary>
        NULL = 14
    }
}
