using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.UIFramework.Modules;
using System.Collections.Generic;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig.Parameter
{
    /// <summary>
    /// A device whose parameter settings can be read and turned into register data for download.
    /// </summary>
    public interface IQuamevikParameterSettingResource : IQuamevikDeviceInfo
    {
        /// <summary>
        /// 讀取參數設定資訊
        /// </summary>
        /// <returns></returns>
        XElement ReadParameterData();

        /// <summary>
        /// get deivce data list for download
        /// </summary>
        /// <returns></returns>
        List<RegisterUnit> GetDeviceRegisterData();
    }
}
