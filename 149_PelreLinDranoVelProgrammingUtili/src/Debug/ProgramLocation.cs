/*
 * Describes a position in a program by source name or global id, member name, a numeric main
 * location and a Guid sub location, together with editor and debug flags. Two comparisons decide
 * whether two locations are the same place: IsSameDebugLoction also checks the sub location,
 * IsSameTextDebugLoction does not. AppendXml and ParseXml carry only SourceName, MemberName,
 * MainLocation and SubLocation, so every other property is lost in an XML round trip. ToString
 * prints the same four fields.
 */
using System;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Utility.Debug
{
    /// <summary>
    /// 程式位置資訊
    /// </summary>
    public class ProgramLocation
    {
        #region 屬性

        /// <summary>
        /// 取得或設定區域ID
        /// </summary>
        public Guid LocalGuid { get; set; }

        /// <summary>
        /// 取得或設定命名空間
        /// </summary>
        public string NameSpace { get; set; }

        /// <summary>
        /// Starts empty, so a location built without a source name compares and serializes as an
        /// empty string; the setter stores whatever it is given, null included.
        /// </summary>
        private string sourceName = string.Empty;
        /// <summary>
        /// 取得或設定物件名稱
        /// </summary>
        public string SourceName
        {
            get { return sourceName; }
            set { sourceName = value; }
        }

        /// <summary>
        /// 取得或設定裝置名稱的Global Id
        /// </summary>
        public object SourceGlobalId { get; set; } = Guid.Empty;

        /// <summary>
        /// 取得或設定裝置名稱
        /// </summary>
        public string DisplayString { get; set; } = string.Empty;

        /// <summary>
        /// 物件所屬名稱
        /// </summary>
        private string memberName = string.Empty;
        /// <summary>
        /// 取得或設定物件所屬名稱
        /// </summary>
        public String MemberName
        {
            get
            {
                return memberName;
            }
            set
            {
                // Null becomes an empty string, so MemberName never returns null to the
                // comparisons below or to the XAttribute built in AppendXml, which does not accept
                // a null value.
                if (value == null)
                {
                    memberName = string.Empty;
                    return;
                }

                memberName = value;
            }
        }

        /// <summary>
        /// 取得或設定子物件ID
        /// </summary>
        public Guid SubLocation { get; set; } = Guid.Empty;
        public Position Position { get; set; }

        /// <summary>
        /// 程式物件的主物件ID，ST或NetworkId or FBDNetworkId or ...
        /// </summary>
        public int MainLocation { get; set; }

        /// <summary>
        /// 比對過後，位置是否正確
        /// </summary>
        public bool IsPositionError { get; set; }

        /// <summary>
        /// 程式開始的位置
        /// </summary>
        public int? StartLocation { get; set; }

        //
        // 摘要:
        //     網路編號
        public int InlineBlockSequence { get; set; }

        /// <summary>
        /// X1 Local
        /// Local\SubRoutine\Network\InLineBlock\Network
        /// Local\SubRoutine\Network
        /// </summary>
        public string LocationShowingKey { get; set; }

        public int TextOffset { get; set; }

        public int TextLength { get; set; }

        /// <summary> 判斷是否從同一個程式碼所引發的例外 </summary>
        /// <param name="info">參照點</param>
        /// <returns>true: 在同一個地方</returns>
        public bool IsSameDebugLoction(ProgramLocation info)
        {
            var sourceName = info.SourceName;
            // Names are compared with string equality, which is ordinal and case sensitive.
            // SubLocation is compared through GuidToLong, which reads only the first 8 bytes of
            // each Guid, so two Guids that differ only in their last 8 bytes count as the same
            // place; Guids built by Utility.LongToGuid always have those last 8 bytes zero.
            if (this.SourceName == sourceName &&
                this.MemberName == info.MemberName && this.MainLocation == info.MainLocation &&
                Utility.GuidToLong(this.SubLocation) == Utility.GuidToLong(info.SubLocation))
            {
                return true;
            }

            return false;
        }

        /// <summary> 判斷是否從同一個程式碼所引發的例外 </summary>
        /// <param name="info">參照點</param>
        /// <returns>true: 在同一個地方</returns>
        public bool IsSameTextDebugLoction(ProgramLocation info)
        {
            var sourceName = info.SourceName;
            // Same test as IsSameDebugLoction without SubLocation, so any two sub positions inside
            // the same source, member and main location match.
            if (this.SourceName == sourceName &&
                this.MemberName == info.MemberName && this.MainLocation == info.MainLocation)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 初始化 ProgramLocation 類別的新執行個體
        /// </summary>
        public ProgramLocation()
        {
        }

        /// <summary>
        /// 初始化 ProgramLocation 類別的新執行個體
        /// </summary>
        public ProgramLocation(string SourceName)
        {
            this.SourceName = SourceName;
        }

        /// <summary>
        /// 初始化 ProgramLocation 類別的新執行個體
        /// </summary>
        /// <param name="SourceName">物件名稱</param>
        /// <param name="MemberName">Member 名稱</param>
        /// <param name="MainLocation">主程式座標值</param>
        /// <param name="SubLocation">子程式座標值</param>
        public ProgramLocation(string SourceName, string MemberName, Int32 MainLocation, Guid SubLocation)
        {
            this.SourceName = SourceName;

            if (MemberName == null)
            {
                this.MemberName = string.Empty;
            }
            else
            {
                this.MemberName = MemberName;
            }

            this.MainLocation = MainLocation;
            this.SubLocation = SubLocation;
        }

        public ProgramLocation(object sourceGlobalId, string MemberName, Int32 MainLocation, Guid SubLocation)
        {
            // SourceName keeps its empty default here; the id goes only to SourceGlobalId, which
            // neither comparison, AppendXml nor ParseXml reads.
            this.SourceGlobalId = sourceGlobalId;

            if (MemberName == null)
            {
                this.MemberName = string.Empty;
            }
            else
            {
                this.MemberName = MemberName;
            }

            this.MainLocation = MainLocation;
            this.SubLocation = SubLocation;
        }

        /// <summary>
        /// 需要在編譯器Parse回來之後，填入相對應的座標(Line/Row/Column)
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 類別是否跳到中斷點
        /// </summary>
        public bool IsJumpToBreakPoint { get; set; }

        /// <summary>
        /// 判斷是誰引發改變，影響是否要Focus or jump to debug info row
        /// </summary>
        public HandlerSource ClickSource { get; set; }

        /// <summary>
        /// 附加到XElement後面
        /// </summary>
        /// <param name="source"></param>
        public void AppendXml(XElement source)
        {
            // Adds one child element to source with the four identifying fields as attributes;
            // SourceName must not be null at this point, since XAttribute rejects a null value.
            // ParseXml reads this element back.
            XElement element = new XElement(PLCopenXMLTag.DebugLoction);
            element.Add(new XAttribute(PLCopenXMLTag.SourceName, this.SourceName));
            element.Add(new XAttribute(PLCopenXMLTag.MemberName, this.MemberName));
            element.Add(new XAttribute(PLCopenXMLTag.MainLocation, this.MainLocation));
            element.Add(new XAttribute(PLCopenXMLTag.SubLocation, this.SubLocation));
            source.Add(element);
        }

        /// <summary>
        /// 剖析XML資料內容
        /// </summary>
        /// <param name="source">XML資料內容</param>
        public void ParseXml(XElement source)
        {
            // Takes the element written by AppendXml, not its parent. A missing attribute fails on
            // .Value with a NullReferenceException, and text that is not an integer or a Guid
            // makes int.Parse or Guid.Parse throw a FormatException; fields assigned before the
            // failing line keep their new values.
            this.SourceName = source.Attribute(PLCopenXMLTag.SourceName).Value;
            this.MemberName = source.Attribute(PLCopenXMLTag.MemberName).Value;
            this.MainLocation = int.Parse(source.Attribute(PLCopenXMLTag.MainLocation).Value);
            this.SubLocation = Guid.Parse(source.Attribute(PLCopenXMLTag.SubLocation).Value);
        }

        /// <summary>
        /// 將SourceName名稱以字串型態呈現
        /// </summary>
        public override string ToString()
        {
            // Example: source "Main", member "Body" and main location 3 give "Main, Body, 3, "
            // followed by the sub location Guid in its default hyphenated form.
            return string.Format("{0}, {1}, {2}, {3}", this.SourceName, this.MemberName, this.MainLocation, this.SubLocation);
        }

        #endregion 屬性
    }
}
