using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Tag.InitialValue
{
    /// <summary>
    /// 單純初始值類別
    /// </summary>
    public class SimpleValue : BaseInitialValue
    {
        /// <summary>
        /// Starts empty, so a new instance renders as empty text and counts as having no initial
        /// value in ArrayValue and StructValue.
        /// </summary>
        private string value = string.Empty;

        #region Instance

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleValue"/> class.
        /// </summary>
        public SimpleValue()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SimpleValue"/> class
        /// </summary>
        /// <param name="copy">class copy</param>
        public SimpleValue(SimpleValue copy)
        {
            this.value = copy.value;
        }

        #endregion

        /// <summary>
        /// Gets or sets <see cref="value"/>.
        /// </summary>
        public string Value
        {
            get
            {
                return this.value;
            }

            set
            {
                this.value = value;
            }
        }

        /// <summary>
        /// 表示此ST Object的字串
        /// </summary>
        /// <returns>String value</returns>
        public override string ToString()
        {
            return this.value;
        }

        /// <summary>
        /// 轉換成XML格式
        /// </summary>
        /// <param name="source">XElement object</param>
        public override void AppendXml(XElement source)
        {
            XElement simpleValueElement = new XElement(PLCopenXMLTag.SimpleValue);
            // A null value is written as an empty attribute so that the XAttribute constructor
            // does not throw.
            XAttribute valueAttribute = new XAttribute(PLCopenXMLTag.Value, this.value == null ? "" : this.value);
            
            simpleValueElement.Add(valueAttribute);

            source.Add(simpleValueElement);
        }

        /// <summary>
        /// 解析來自XML的格式
        /// </summary>
        /// <param name="source">XElement object</param>
        public override void ParseXml(XElement source)
        {
            // Throws NullReferenceException when the source element has no value attribute.
            this.value = source.Attribute(PLCopenXMLTag.Value).Value;
        }

        /// <summary>
        /// 複製一個新的物件
        /// </summary>
        /// <returns>複製新的物件參考</returns>
        public override BaseInitialValue DeepCopy()
        {
            return new SimpleValue(this);
        }

        /// <summary>
        /// 比較兩個物件是否相同
        /// </summary>
        /// <param name="obj">target object</param>
        /// <returns>equal return true, not equal return false</returns>
        public override bool Equals(object obj)
        {
            bool isEqual = false;

            if (obj is SimpleValue)
            {
                // Comparison ignores case, which makes TRUE and true the same value. Throws when
                // this.value is null, even if the other value is null.
                if ((obj as SimpleValue).value.EqualsIgnoreCase(this.value))
                {
                    isEqual = true;
                }
            }

            return isEqual;
        }
    }
}
