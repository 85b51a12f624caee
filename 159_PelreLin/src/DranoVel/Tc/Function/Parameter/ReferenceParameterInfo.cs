/*
 * Holds a single parameter reference as a plain data object that XmlSerializer can read and write,
 * with the referenced parameter's id as an XML attribute and two ValueItem values as child
 * elements.
 */
using PelreLin.DranoVel.Product.Function.Parameter;
using System;
using System.Xml.Serialization;

namespace PelreLin.DranoVel.Tc.Function.Parameter
{
    [Serializable]
    public class ReferenceParameterInfo : IReferenceParameterInfo
    {
        #region 公共属性
        /// <summary>
        /// 被分配的参数名
        /// </summary>
        [XmlAttribute("BeReferencedParamID")]
        public string BeReferencedParamId
        {
            // XmlSerializer matches the attribute string "BeReferencedParamID", not the property
            // name, so renaming the property keeps the XML unchanged, but editing that string
            // changes it.
            get;
            set;
        }

        /// <summary>
        /// 引用参数名
        /// </summary>
        [XmlElement("ReferenceParamValueItem")]
        public ValueItem ReferenceValueItem
        {
            get;
            set;
        }

        /// <summary>
        /// 被引用参数名
        /// </summary>
        [XmlElement("BeReferencedParamValueItem")]
        public ValueItem BeReferencedValueItem
        {
            get;
            set;
        }
        #endregion
    }
}
