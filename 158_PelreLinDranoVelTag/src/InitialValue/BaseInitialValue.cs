using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Tag.InitialValue
{
    /// <summary>
    /// 初始值的基類別
    /// </summary>
    public abstract class BaseInitialValue : IXMLObject
    {
        /// <summary>
        /// 表示此ST Object的字串
        /// </summary>
        /// <returns>String value</returns>
        public abstract override string ToString();

        /// <summary>
        /// 轉換成XML格式
        /// </summary>
        /// <param name="source">XElement object</param>
        public abstract void AppendXml(XElement source);

        /// <summary>
        /// 解析來自XML的格式
        /// </summary>
        /// <param name="source">XElement object</param>
        public abstract void ParseXml(XElement source);

        /// <summary>
        /// 複製一個新的物件
        /// </summary>
        /// <returns>複製新的物件參考</returns>
        public abstract BaseInitialValue DeepCopy();
    }
}
