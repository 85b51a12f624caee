/*
 * Keeps the parameter values of one axis in a dictionary keyed by parameter number, and writes or
 * restores them as children of one XML element. Items must be added before FromXmlElement, which
 * updates only the parameters already present and ignores the rest.
 */
using SolsaVel.Common.Interface.DeviceBase;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Motion.Axis.Model.FileManager;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace PelreLin.Component.Motion.Axis.Model
{
    /// <summary>
    /// 參數管理器類別。
    /// </summary>
    public class ParameterItemsManager
    {
        /// <summary>
        /// 參數字典。
        /// </summary>
        private readonly Dictionary<uint, IDdfParameterValue> parameterItems = new Dictionary<uint, IDdfParameterValue>();


        /// <summary>
        /// 建構元。
        /// </summary>
        public ParameterItemsManager()
        {
        }

        /// <summary>
        /// 新增參數條目的方法。
        /// </summary>
        /// <param name="para">參數條目。</param>
        public void AddParameterItem(IDdfParameterValue para)
        {
            // A parameter whose number is already present is ignored, so the first item added for
            // each number is kept and later duplicates are dropped without error.
            if (GetParameterItemByIndex(para.Param_N) == null)
            {
                this.parameterItems.Add(para.Param_N, para);
            }
        }

        /// <summary>
        /// 由參數索引編號取得參數條目的方法。
        /// </summary>
        /// <param name="index">參數索引編號。</param>
        /// <returns>參數條目條目。</returns>
        public IDdfParameterValue GetParameterItemByIndex(uint index)
        {
            IDdfParameterValue outPara = null;
            // TryGetValue leaves null for an unknown number, so a missing parameter returns null
            // instead of throwing.
            this.parameterItems.TryGetValue(index, out outPara);
            return outPara;
        }

        /// <summary>
        /// 取得全部參數條目列表。
        /// </summary>
        /// <returns>參數條目列表。</returns>
        public IEnumerable<IDdfParameterValue> GetParameterList()
        {
            // A new list is built on each call, so changes to the dictionary do not affect a list
            // already returned.
            return this.parameterItems.Values.ToList();
        }

        /// <summary>
        /// 取得指定索引編號的全部參數條目列表。
        /// </summary>
        /// <param name="parameterNoList">參數索引編號清單。</param>
        /// <returns>參數條目列表。</returns>
        public IEnumerable<IDdfParameterValue> GetParameterListByParaNo(IEnumerable<uint> parameterNoList)
        {
            var parameterValueList = new List<IDdfParameterValue>();
            // A number with no parameter adds a null entry, so the result holds one entry per
            // requested number, in the same order. Example: requesting 3, 99 and 5 when 99 is
            // missing yields the value for 3, null, and the value for 5.
            foreach (var parameterNo in parameterNoList)
            {
                var parameterValue = GetParameterItemByIndex(parameterNo);
                parameterValueList.Add(parameterValue);
            }
            return parameterValueList;
        }

        /// <summary>
        /// 將這個參數管理器儲存為XMLElement。
        /// </summary>
        /// <param name="document">參數管理器的xml文件。</param>
        /// <returns>參數管理器的xml element。</returns>
        public XmlElement ToXmlElement(XmlDocument document)
        {
            XmlElement element = document.CreateElement(ComponentAxisXmlKeyWords.Key_Param);

            // Items whose ToXmlElement returns null are left out of the output.
            foreach (IDdfParameterValue item in this.GetParameterList())
            {
                XmlElement paraElement = item.ToXmlElement(document);
                if (paraElement != null)
                {
                    element.AppendChild(paraElement);
                }
            }

            return element;
        }

        /// <summary>
        /// 將xml Element資料轉成這個參數管理器的資料內容。
        /// </summary>
        /// <param name="element">設定的xml element檔。</param>
        public void FromXmlElement(XmlElement element)
        {
            if (element.HasChildNodes)
            {
                // The parameters are read from the Key_Param child, so the argument is the parent
                // that contains the element ToXmlElement created.
                foreach (XmlElement paraElement in element[ComponentAxisXmlKeyWords.Key_Param])
                {
                    uint index;
                    // The first five characters of the child's name are skipped and the rest is
                    // parsed as the parameter number. If parsing fails, index stays 0 and
                    // parameter 0 is looked up.
                    uint.TryParse(paraElement.Name.Substring(5), out index);

                    IDdfParameterValue value = GetParameterItemByIndex(index);
                    if (value != null)
                    {
                        value.FromXmlElement(paraElement);
                    }
                }
            }
        }
    }
}
