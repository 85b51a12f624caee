namespace PelreLin.DranoVel.UIFramework.Modules.Option
{
    /// <summary>
    /// General option flags shared across modules.
    /// </summary>
    public interface IOptionGeneralSetting
    {
        /// <summary>
        /// 是否顯示強制上下 鎖 提示
        /// </summary>
        bool IsShowUnlockForceOnOffHint { get; set; }
    }
}
