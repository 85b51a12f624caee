using System.Windows;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 監視事件物件介面
    /// </summary>
    public interface IMonitorEventObject
    {
        /// <summary>
        /// 是否可加入監視
        /// </summary>
        /// <param name="addressString"></param>
        /// <returns></returns>
        bool OnIsMonitorableAddressHandler(string addressString);

        /// <summary>
        /// 判斷輸出型態是否符合類別: 簡易資料,陣列,結構/枚舉,Timer/Counter/Struct,PID,可程式式裝置類別
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        bool OnIsMonitorableTypeHandler(BaseType type);

        /// <summary>
        /// Returns true when the name resolves in the local or global scope; the resolved address
        /// is written back through the ref argument, so the caller should keep its initial value
        /// when this returns false.
        /// </summary>
        bool OnTryGetVarAddressInLocalAndGlobalScopeHandler(string varName, ref string address);

        /// <summary>
        /// 輸入的位址是否合法
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        bool OnIsValidUserKeyinVarAddressHandler(string text);
    }
}
