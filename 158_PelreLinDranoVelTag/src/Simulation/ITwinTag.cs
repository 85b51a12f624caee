namespace PelreLin.DranoVel.Tag.Simulation
{
    /// <summary>
    /// Twin Tag介面
    /// </summary>
    public interface ITwinTag : ITag
    {
        /// <summary>
        /// 禁止修改device name讓UI可以透過Binding做UI物件變更為ReadOnly
        /// </summary>
        new string Name { get; set; }

        /// <summary>
        /// 禁止修改device name讓UI可以透過Binding做UI物件變更為ReadOnly
        /// </summary>
        new string AliasFor { get; set; }
        
        /// <summary>
        /// 設備類型
        /// </summary>
        string DeviceType { get; set; }

        /// <summary>
        /// 功能碼
        /// </summary>
        string FunctionCode { get; set; }
    }
}
