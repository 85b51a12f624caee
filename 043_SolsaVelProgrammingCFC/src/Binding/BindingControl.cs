/*
 * Holds a callback that the host assigns and forwards canvas refresh requests to it. Calling
 * OnRefreshControlCanvas before the callback is assigned does nothing.
 */
using SolsaVel.Programming.CFC.Command;

namespace SolsaVel.Programming.CFC.Binding
{
    /// <summary>
    /// 反转绑定CfcControlEx方法和应用方法呼叫
    /// </summary>
    public class BindingControl
    {
        /// <summary>
        /// GraphicObject.Command需要强制更新UI时呼叫
        /// </summary>
        internal System.Action _OnRefreshControlCanvas;

        /// <summary>
        /// GraphicObject.Command需要强制更新UI时呼叫
        /// </summary>
        public void OnRefreshControlCanvas()
        {
            _OnRefreshControlCanvas?.Invoke();
        }
    }
}
