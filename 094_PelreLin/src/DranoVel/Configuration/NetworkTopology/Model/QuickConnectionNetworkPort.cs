using System.Windows;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Model
{
    /// <summary>
    /// IsSelected and CanSelect are plain auto-properties, so the view does not see later changes
    /// unless the item is rebound.
    /// </summary>
    public class QuickConnectionNetworkPort : DependencyObject
    {
        /// <summary>
        /// 端口ID
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// 端口的名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 是否选中
        /// </summary>
        public bool IsSelected { get; set; }
        /// <summary>
        /// 此端口能否被选择连接，值取决于对应Device对象
        /// </summary>
        public bool CanSelect { get; set; }
        /// <summary>
        /// 从设备上的端口名称分割出的类型（一般为：Port，Slot，Rung），用于分组
        /// </summary>
        public string Group { get; set; }
    }
}
