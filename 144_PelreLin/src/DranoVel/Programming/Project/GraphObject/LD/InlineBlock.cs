/*
 * Holds a block whose behaviour is given as ST source text, together with a type name and an
 * execution order id. AppendXml writes it as a block element carrying the base graph-object info,
 * the type name, a global id if the base info lacked one, and the source text as a child. No
 * connection points are written. AllRegisterUsageList derives usage records by tokenizing that
 * source text on each read.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.SyntaxToken;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;

namespace PelreLin.DranoVel.Programming.Project.GraphObject.LD
{
    public class InlineBlock : BaseGraphObject, ILDObject, IGraphicLangAddressUsages
    {
        #region Fields

        private string typeName = string.Empty;
        private int executionOrderId;
        private string stCode = string.Empty;

        /// <summary>
        /// The records are recomputed from STCode on each read, so edits to the code appear on the
        /// next access. They are copied into a new list because List&lt;RegisterUsageInfo&gt;
        /// cannot be returned as List&lt;IGraphicLangAddressUsageInfo&gt;, while AddRange accepts
        /// it through IEnumerable covariance.
        /// </summary>
        public List<IGraphicLangAddressUsageInfo> AllRegisterUsageList
        {
            get
            {
                List<IGraphicLangAddressUsageInfo> result = new List<IGraphicLangAddressUsageInfo>();
                List<StToken> tokenList = TextSyntaxTokenUtility.Instance().GetTokenList(ProgrammingLanguage.ST,STCode);
                List<RegisterUsageInfo> usageInfoList =  RegisterUsageInfo.Instance().GetInlineAddressInfoList(tokenList, GlobalId);
                result.AddRange(usageInfoList);
                return result;
            }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Only LocalId is assigned here; the type name and ST code start empty.
        /// </summary>
        public InlineBlock(int localId)
        {
            LocalId = localId;
        }

        #endregion
        public string TypeName
        {
            get { return typeName; }
            set { typeName = value; }
        }

        public int ExecutionOrderId
        {
            get { return executionOrderId; }
            set { executionOrderId = value; }
        }

        public string STCode
        {
            get { return stCode; }
            set { stCode = value; }
        }
        public override void AppendXml(XElement source)
        {
            XElement inlineBlockElement = new XElement(PLCopenXMLTag.Block);
            AppendBaseGraphObjectXmlInfo(inlineBlockElement);

            // XAttribute rejects a null value, so TypeName must not be null when this runs; the
            // empty default writes an empty attribute.
            inlineBlockElement.Add(new XAttribute(PLCopenXMLTag.TypeName, typeName));

            // The base info may already carry a global id, and adding a duplicate attribute would
            // throw.
            if (inlineBlockElement.Attribute(PLCopenXMLTag.GlobalID) == null)
            {
                inlineBlockElement.Add(new XAttribute(PLCopenXMLTag.GlobalID, System.Convert.ToString(GlobalId)));
            }

            // The ST source is stored as the text of a child element rather than as an attribute.
            XElement inlineBlockSTCodeElement = new XElement(PLCopenXMLTag.STCode);
            inlineBlockSTCodeElement.Add(STCode);
            inlineBlockElement.Add(inlineBlockSTCodeElement);
            source.Add(inlineBlockElement);
        }

        public override void ParseXml(XElement source)
        {

        }
    }
}
