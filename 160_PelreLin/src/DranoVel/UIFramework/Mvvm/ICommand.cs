using System.Windows.Input;

namespace PelreLin.DranoVel.UIFramework.Mvvm
{
    /// <summary>
    /// 擴充命令邏輯，實作命令實體化。
    /// </summary>
    /// <typeparam name="T">實體化目標。</typeparam>
    public interface ICommand<T> : ICommand
    {
        /// <summary>
        /// 當命令重新繫結呼叫方法來呈現回應。
        /// </summary>
        /// <param name="param">指定的實體。</param>
        void Execute(T param);

        /// <summary>
        /// 判斷命令是否可被執行。
        /// </summary>
        /// <param name="param">指定的實體。</param>
        /// <returns>是否可被執行。</returns>
        bool CanExecute(T param);
    }
}
