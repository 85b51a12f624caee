using PelreLin.DranoVel.Tag.InitialValue;

namespace PelreLin.DranoVel.Tag
{
    /// <summary>
    /// 基礎的線上數值，此類別即所有的線上數值所屬型態
    /// </summary>
    public class BaseOnlineValue : SimpleValue
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseOnlineValue"/> class
        /// 初始化基礎的線上數值
        /// </summary>
        public BaseOnlineValue():base()
        { 
        }
    }
}
