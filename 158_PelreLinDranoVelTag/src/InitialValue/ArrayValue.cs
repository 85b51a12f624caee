/*
 * Holds an array's initial value as an ordered list of element initial values, each of which may
 * be any BaseInitialValue, including nested arrays or structs. ToString renders the list in a
 * compact bracketed form that folds runs of equal neighbours into "count(value)", and Equals
 * compares two arrays by those renderings. AppendXml writes one PLCopenXMLTag.ArrayValue element
 * with a PLCopenXMLTag.Value child per element, and delegates each child's content to that
 * element's own AppendXml. The copy constructor and DeepCopy give a copy that shares no element
 * objects with the source.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Tag.InitialValue
{
    /// <summary>
    /// 陣列型態的初始值
    /// </summary>
    public class ArrayValue : BaseInitialValue
    {
        /// <summary>
        /// The list order is the array order, and ToString and AppendXml both walk it from front to
        /// back.
        /// </summary>
        private List<BaseInitialValue> arrayValue = new List<BaseInitialValue>();

        /// <summary>
        /// Gets <see cref="arrayValue"/>.
        /// </summary>
        public List<BaseInitialValue> ArrayValueList
        {
            get
            {
                // The live list is returned, so callers that add or remove items through it change
                // this instance.
                return this.arrayValue;
            }
        }

        #region Instance

        /// <summary>
        /// Initializes a new instance of the <see cref="ArrayValue"/> class.
        /// </summary>
        public ArrayValue()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ArrayValue"/> class
        /// </summary>
        /// <param name="copy">class copy</param>
        public ArrayValue(ArrayValue copy)
        {
            foreach (var value in copy.arrayValue)
            {
                // Each element is copied through its own DeepCopy, so edits to the copy do not
                // reach the source.
                this.arrayValue.Add(value.DeepCopy());
            }
        }

        #endregion

        /// <summary>
        /// 增加初始值
        /// </summary>
        /// <param name="value">初始值</param>
        public void AddArrayValue(BaseInitialValue value)
        {
            // The value is stored by reference, not copied.
            this.arrayValue.Add(value);
        }

        /// <summary>
        /// 表示此ST Object的字串
        /// </summary>
        /// <returns>String value</returns>
        public override string ToString()
        {
            // If every element renders as empty, or there are no elements, the whole array renders
            // as string.Empty rather than "[]".
            int initialValueNullCounter = 0;
            foreach (BaseInitialValue value in this.arrayValue)
            {
                if (string.IsNullOrEmpty(value.ToString()))
                {
                    initialValueNullCounter++;
                }
            }

            if (initialValueNullCounter != this.arrayValue.Count)
            {
                StringBuilder builder = new StringBuilder();

                builder.Append("[");

                // Runs are folded by comparing each element's rendering with the previous one.
                // sameInitialValueCount counts the current run, and initialValueString holds the
                // pending text for that run until a different value ends it.
                BaseInitialValue previousInitialValue = null;
                string initialValueString = string.Empty;
                int sameInitialValueCount = 1;
                int valueIndex = 0;
                foreach (BaseInitialValue value in this.arrayValue)
                {
                    if (sameInitialValueCount == 1)
                    {
                        initialValueString = previousInitialValue == null ? value.ToString()
                                                                          : previousInitialValue.ToString();
                    }
                    else if (previousInitialValue != null && !string.IsNullOrEmpty(previousInitialValue.ToString()))
                    {
                        initialValueString = sameInitialValueCount.ToString() + "(" + previousInitialValue.ToString() + ")";
                    }

                    // Example with [1, 1, 2]: the second pass raises the count to 2. The third
                    // pass sees "2" differ, emits "2(1), " and restarts the run. The last-element
                    // step then adds "2", giving "[2(1), 2]".
                    if (previousInitialValue != null && previousInitialValue.ToString() == value.ToString())
                    {
                        sameInitialValueCount++;
                    }

                    if (previousInitialValue != null && previousInitialValue.ToString() != value.ToString())
                    {
                        builder.Append(initialValueString);
                        builder.Append(", ");

                        initialValueString = value.ToString();
                        sameInitialValueCount = 1;
                    }

                    previousInitialValue = value;

                    // The last element is found by its position in the list, so only the final
                    // pass is treated as last.
                    valueIndex++;
                    if (valueIndex == this.arrayValue.Count)
                    {
                        // The final run is always emitted here. For example, [1, 2, 2] emits "1, "
                        // earlier and ends with "2(2)", giving "[1, 2(2)]".
                        initialValueString = sameInitialValueCount == 1 ? value.ToString()
                                                                        : sameInitialValueCount.ToString() + "(" + value.ToString() + ")";

                        builder.Append(initialValueString);
                    }
                }

                builder.Append("]");

                return builder.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// 轉換成XML格式加入參數
        /// </summary>
        /// <param name="source">XElement object</param>
        public override void AppendXml(XElement source)
        {
            // One value child is written per element, in list order, even for elements whose
            // rendering is empty.
            XElement arrayValueElement = new XElement(PLCopenXMLTag.ArrayValue);

            foreach (BaseInitialValue initialValue in this.arrayValue)
            {
                XElement valueElement = new XElement(PLCopenXMLTag.Value);

                initialValue.AppendXml(valueElement);
                arrayValueElement.Add(valueElement);
            }

            source.Add(arrayValueElement);
        }

        /// <summary>
        /// 解析xml物件
        /// </summary>
        /// <param name="source">XElement object</param>
        public override void ParseXml(XElement source)
        {
        }

        /// <summary>
        /// 比較兩個物件是否相同
        /// </summary>
        /// <param name="obj">target object</param>
        /// <returns>equal return true, not equal return false</returns>
        public override bool Equals(object obj)
        {
            bool isEqual = false;

            if (obj is ArrayValue)
            {
                // Comparison is by rendering and ignores case. Two arrays whose elements all
                // render empty are equal whatever their lengths, and element values that differ
                // only in letter case also match.
                if ((obj as ArrayValue).ToString().EqualsIgnoreCase(this.ToString()))
                {
                    isEqual = true;
                }
            }

            return isEqual;
        }

        /// <summary>
        /// 複製一個新的物件
        /// </summary>
        /// <returns>複製新的物件參考</returns>
        public override BaseInitialValue DeepCopy()
        {
            // Delegates to the copy constructor, which deep-copies every element.
            return new ArrayValue(this);
        }
    }
}
