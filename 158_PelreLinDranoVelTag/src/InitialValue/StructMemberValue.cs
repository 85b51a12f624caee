using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Tag.InitialValue
{
    /// <summary>
    /// Struct成員變數初始值結構
    /// </summary>
    public class StructMemberValue : IXMLObject
    {
        private string member;

        /// <summary>
        /// A member starts with an empty StructValue rather than null, so ToString on a new member
        /// gives "(" and not an exception.
        /// </summary>
        private BaseInitialValue memberValue = new StructValue();
        
        /// <summary>
        /// Initializes a new instance of the <see cref="StructMemberValue"/> class.
        /// </summary>
        /// <param name="member">string member</param>
        public StructMemberValue(string member)
        {
            this.member = member;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StructMemberValue"/> class
        /// </summary>
        /// <param name="copy">class copy</param>
        public StructMemberValue(StructMemberValue copy)
        {
            this.member = copy.member;
            // The copy is deep, but it throws when memberValue was set to null.
            this.memberValue = copy.memberValue.DeepCopy();
        }

        /// <summary>
        /// Gets or sets <see cref="member"/>.
        /// </summary>
        public string Member
        {
            get
            {
                return this.member;
            }

            set
            {
                this.member = value;
            }
        }

        /// <summary>
        /// Gets or sets initial value.
        /// </summary>
        public BaseInitialValue MemberValue
        {
            get
            {
                return this.memberValue;
            }

            set
            {
                this.memberValue = value;
            }
        }

        /// <summary>
        /// 轉換成XML格式
        /// </summary>
        /// <param name="source">XElement object</param>
        public void AppendXml(XElement source)
        {
            XElement valueElement = new XElement(PLCopenXMLTag.Value);
            // The member name becomes the attribute; a null name makes the XAttribute constructor
            // throw.
            XAttribute memberAttribute = new XAttribute(PLCopenXMLTag.Member, this.member);

            valueElement.Add(memberAttribute);

            // A null MemberValue is allowed here and gives a value element that has only the
            // member attribute.
            if (this.memberValue != null)
            {
                this.memberValue.AppendXml(valueElement);
            }

            source.Add(valueElement);
        }

        /// <summary>
        /// 解析來自XML格式
        /// </summary>
        /// <param name="source">XElement object</param>
        public void ParseXml(XElement source)
        {
        }

        /// <summary>
        /// 複製一個新的物件
        /// </summary>
        /// <returns>複製新的物件參考</returns>
        public StructMemberValue DeepCopy()
        {
            return new StructMemberValue(this);
        }
    }
}
