/*
 * Contract for holding the option editors, saving or opening them by path, and moving their
 * settings to and from XML elements.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace PelreLin.DranoVel.UIFramework.Modules.Option
{
    /// <summary>
    /// 提供選項介面的編輯行為與資料的功能。
    /// </summary>
    public interface IOptionManager
    {
        /// <summary>
        /// 取得選項介面的編輯清單。
        /// </summary>
        IEnumerable<IOptionEditorViewModel> Options { get; }

        /// <summary>
        /// 儲存目前使用者所做的變更。
        /// </summary>
        /// <param name="path">實體全名。</param>
        void Save(string path);
        void Open(string path);

        void AppendXml(XElement source);

        void LoadXml(XElement source);
    }
}
