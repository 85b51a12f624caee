/*
 * Holds parameter values as id-to-text pairs and converts them to and from an XML element.
 * RollbackDataFromXElement reads "Param" elements and passes each pair through AddData, which
 * filters and stores it. TransferDataIntoXElement writes the same Id and BufferValueText attribute
 * shape under a root element named by the constant, so one model's output can be read back by
 * another.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Plc.Function.Parameter.Utility
{
    /// <summary>
    /// 用來儲存PlcParameterSetting或由Common.Utility相關物件傳來的Data。
    /// </summary>
    public class PlcParameterCommonModel
    {
        #region --- Member

        private const string PARAM_COMMON_MODEL_NAME = "PlcParameterSetting";

        /// <summary>
        /// Keys are parameter ids and values are their text. RollbackDataFromXElement replaces this
        /// dictionary with a new one rather than adding to it.
        /// </summary>
        private Dictionary<string , string> paramDataList;
        #endregion

        #region --- Property

        public int Count
        {
            get
            {
                if (paramDataList == null)
                {
                    return 0;
                }
                else
                {
                    return paramDataList.Count;
                }
            }
        }
        #endregion

        #region --- Initialize

        internal PlcParameterCommonModel()
        {
            paramDataList = new Dictionary<string , string>();
        }
        #endregion

        #region Function Method
        #region Data Related
        /// <summary>
        /// Only ids containing "Param-" (case-sensitive) are stored. A duplicate id throws inside
        /// Dictionary.Add and is swallowed, so the first value wins; a null id is swallowed the
        /// same way.
        /// </summary>
        internal void AddData(string id , string valueText)
        {
            try
            {
                if (id.Contains("Param-"))
                {
                    paramDataList.Add(id , valueText);
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 直接返回存有原始Data所組成的Dictionary。
        /// </summary>
        internal Dictionary<string , string> GetDataDict()
        {
            // Returns the live dictionary, so changes made by the caller alter this model.
            return paramDataList;
        }
        #endregion


        #region XMLData Related
        /// <summary>
        /// 在儲存ConnSetting參數資料時可先使用此function以取得
        /// 文字型態的格式。
        /// </summary>
        internal XElement TransferDataIntoXElement()
        {
            // Produces one Param child per entry, for example <Param Id="Param-1"
            // BufferValueText="5" />, in dictionary enumeration order.
            XElement conDataElement = null;

            if (paramDataList != null)
            {
                conDataElement = new XElement(PARAM_COMMON_MODEL_NAME);
                foreach (KeyValuePair<string, string> kvp in paramDataList)
                {
                    XElement valueElement = new XElement("Param",
                                                new XAttribute("Id", kvp.Key)
                                                );
                    valueElement.Add(new XAttribute("BufferValueText", kvp.Value));

                    conDataElement.Add(valueElement);
                }
            }
            return conDataElement;
        }

        /// <summary>
        /// 再讀取ConnSetting參數檔時先將XML形式的資料匯出至
        /// 此物件之中，以利之後的資料判斷運用。
        /// </summary>
        internal bool RollbackDataFromXElement(XElement inXMLData)
        {
            bool result = false;

            if (inXMLData != null)
            {
                // The previous entries are discarded as soon as a non-null element arrives, even
                // if it holds no usable Param elements.
                paramDataList = new Dictionary<string , string>();
                // Descendants matches Param elements at any depth, not only direct children.
                IEnumerable<XElement> buffer = (from bufferValueList in inXMLData?.Descendants("Param")
                                                select bufferValueList);

                if (buffer != null)
                {
                    foreach (XElement element in buffer)
                    {
                        string bufferId = element.Attribute("Id")?.Value;
                        if (bufferId != null)
                        {
                            string bufferValue = element.Attribute("BufferValueText")?.Value;
                            if (bufferValue != null)
                            {
                                AddData(bufferId , bufferValue);
                                // The result becomes true once any element has both attributes,
                                // even if AddData rejects its id; for example, Id "X1" returns
                                // true but stores nothing.
                                result = true;
                            }
                        }
                    }
                }
            }

            return result;
        }
        #endregion
        #endregion
    }
}
