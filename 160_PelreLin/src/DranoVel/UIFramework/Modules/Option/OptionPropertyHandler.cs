using System.Collections.Generic;

namespace PelreLin.DranoVel.UIFramework.Modules.Option
{
    /// <summary>
    /// 處理選項屬性的委派。
    /// </summary>
    /// <param name="options">選項集合。</param>
    public delegate void OptionPropertyHandler(Dictionary<int, int> options);
}
