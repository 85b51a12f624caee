/*
 * Holds a list of XML tag names to be removed. Tags creates the list on first access so callers
 * can add to it directly. isSupportTag reports whether a given name was added.
 */
namespace PelreLin.DranoVel.Programming.Utility.Xml
{
    using System.Collections.Generic;

    /// <summary>
    /// 刪除標籤的設定
    /// </summary>
    public class XMLRemoveOptions
    {
        /// <summary>
        /// This stays null until Tags is first read.
        /// </summary>
        private List<string> tags;

        /// <summary>
        /// 建構子
        /// </summary>
        public XMLRemoveOptions()
        {
        }

        /// <summary>
        /// 欲刪除的標籤列表
        /// </summary>
        public List<string> Tags
        {
            get
            {
                if (this.tags == null)
                {
                    this.tags = new List<string>();
                }

                return this.tags;
            }
        }

        /// <summary>
        /// 檢查是否有此刪除標籤
        /// </summary>
        /// <param name="opt">刪除標籤內 Value字串</param>
        /// <returns>有此項回傳 true, 否則 false</returns>
        public bool isSupportTag(string opt)
        {
            bool result = false;

            // A null list means Tags was never read, so nothing was registered and the result is
            // false. The match is exact and case-sensitive.
            if (this.tags != null && this.tags.Contains(opt))
            {
                result = true;
            }

            return result;
        }
    }
}
