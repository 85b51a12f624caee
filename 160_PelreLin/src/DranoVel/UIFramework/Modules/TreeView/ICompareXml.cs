using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.UIFramework.Modules.TreeView
{
    /// <summary>
    /// Lets a tree node hand back its XML when a drop happens, so the content can be compared
    /// before and after.
    /// </summary>
    public interface ICompareXml
    {
        /// <summary>
        /// onDrop = 重置節點前的檔案, 返回 重置節點後的檔案
        /// </summary>
        Func<XElement, XElement> GetSelfNodeXmlEvent { get; set; }
    }
}
