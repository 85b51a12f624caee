using System.ComponentModel.Composition;
using System.Xml.Linq;

namespace PelreLin.DranoVel.UIFramework.Modules.Option
{
    /// <summary>
    /// 提供選項介面編輯行為與資料的功能。
    /// </summary>
    [InheritedExport(typeof(IOptionEditorViewModel))]
    public interface IOptionEditorViewModel
    {
        /// <summary>
        /// 取得或設定選項介面的名稱。
        /// </summary>
        string PageName { get; }

        /// <summary>
        /// 取得或設定選項介面路徑的名稱。
        /// </summary>
        /// <example>
        /// 輸入"Project 1"為根節點。
        /// 輸入"Project 1/Page A"為Project 1下的子節點 "Page A"。
        /// </example>
        string PagePath { get; }

        /// <summary>
        /// 儲存目前選項的設定。
        /// </summary>
        void SaveChanges();

        /// <summary>
        /// 取消目前選項的變更。
        /// </summary>
        void CancelChanges();

        /// <summary>
        /// Writes this page's settings into the given element. Pair it with LoadXml so a saved page
        /// reads back the same.
        /// </summary>
        void AppendXml(XElement source);

        /// <summary>
        /// Reads this page's settings back from an element written by AppendXml.
        /// </summary>
        void LoadXml(XElement source);
        /// <summary>
        /// Puts the page's settings back to their default values.
        /// </summary>
        void SetDefault();
    }
}
