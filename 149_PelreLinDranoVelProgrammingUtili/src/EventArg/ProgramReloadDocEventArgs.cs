/*
 * Carries the target of a document reload: the constructor stores the XML and ReadXml fills
 * ContentID, SubLocation, MainLocation and MemberName from its GlobalId, SubLocation, MainLocation
 * and MemberName attributes. The Set methods let a handler override those values afterwards, and
 * IsSuccess is a settable flag for the outcome.
 */
using PelreLin.DIAStudio.Interface;
using System;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Utility.EventArg
{
    /// <summary>
    /// 重载点擊EventArg
    /// </summary>
    public class ProgramReloadDocEventArgs : EventArgs, IReloadDocumentEventArgs
    {
        /// <summary>
        /// 主键
        /// </summary>
        public object ContentID { get; private set; }

        /// <summary>
        /// 子键
        /// </summary>
        public Guid SubLocation { get; private set; }

        /// <summary>
        /// 程式主键
        /// </summary>
        public int MainLocation { get; private set; }

        /// <summary>
        /// 程式名
        /// </summary>
        public string MemberName { get; private set; }

        /// <summary>
        /// 儲存成功與否
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 原始Xml
        /// </summary>
        public XElement ContentXml { get; set; }

        /// <summary>
        /// 建構子
        /// </summary>
        /// <param name="contenXml"></param>
        public ProgramReloadDocEventArgs(XElement contenXml)
        {
            // ContentXml must be set before ReadXml runs; a null element makes ReadXml throw a
            // NullReferenceException.
            ContentXml = contenXml;
            ReadXml();
        }

        /// <summary>
        /// 讀取Xml
        /// </summary>
        public void ReadXml()
        {
            // A missing attribute yields null through ?., and a missing or unparseable value
            // leaves the property unchanged: ContentID stays null, SubLocation Guid.Empty.
            string ContentIDString = ContentXml.Attribute("GlobalId")?.Value;
            if (!string.IsNullOrEmpty(ContentIDString))
            {
                var guid = Guid.Empty;
                if (Guid.TryParse(ContentIDString, out guid))
                {
                    ContentID = guid;
                }
            }

            string SubLocationString = ContentXml.Attribute("SubLocation")?.Value;
            if (!string.IsNullOrEmpty(SubLocationString))
            {
                var guid = Guid.Empty;
                if (Guid.TryParse(SubLocationString, out guid))
                {
                    SubLocation = guid;
                }
            }

            string MainLocationString = ContentXml.Attribute("MainLocation")?.Value;
            if (!string.IsNullOrEmpty(MainLocationString))
            {
                // The -1 is overwritten by TryParse, and MainLocation is assigned only on success,
                // so bad text leaves MainLocation at its default 0.
                var location = -1;
                if (int.TryParse(MainLocationString, out location))
                {
                    MainLocation = location;
                }
            }

            string MemberNameString = ContentXml.Attribute("MemberName")?.Value;
            // An empty or missing MemberName attribute leaves MemberName null.
            if (!string.IsNullOrEmpty(MemberNameString))
            {
                MemberName = MemberNameString;
            }
        }

        /// <summary>
        /// 設定搜尋子座標值
        /// </summary>
        /// <param name="subLocation"></param>
        public void SetSubLocation(object subLocation)
        {
            var guid = Guid.Empty;
            // Accepts anything whose ToString is Guid text, such as a Guid or a string; other text
            // leaves SubLocation unchanged, and a null argument throws a NullReferenceException.
            if (Guid.TryParse(subLocation.ToString(), out guid))
            {
                SubLocation = guid;
            }
        }

        /// <summary>
        /// 設定程式主座標值
        /// </summary>
        /// <param name="mainLocation"></param>
        public void SetMainLocation(int mainLocation)
        {
            MainLocation = mainLocation;
        }

        /// <summary>
        /// 設定程式名
        /// </summary>
        /// <param name="memberName"></param>
        public void SetMemberName(string memberName)
        {
            MemberName = memberName;
        }
    }
}
