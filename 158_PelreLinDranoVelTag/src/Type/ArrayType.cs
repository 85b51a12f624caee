/*
 * Models an array data type as an ordered list of dimensions plus an element base type, with an
 * optional reference flag. Index strings or index lists become a zero-based flat position in
 * row-major order, where the last dimension varies fastest. GetArrayCount gives the element total
 * from the same per-dimension counts. ToString renders "ARRAY [...] OF ..." text, and Equals
 * compares arrays by that text and the reference flag. AppendXml writes the dimensions and base
 * type into an XML element, and the copy constructor backs DeepCopy by copying dimensions, base
 * type and initial value.
 */
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System.Text.RegularExpressions;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System;
using System.Collections.Generic;


namespace PelreLin.DranoVel.Tag.Type
{
    /// <summary>
    /// Class of Array data type
    /// </summary>
	public class ArrayType : BaseType
	{
		/// <summary>
		/// Dimensions in declaration order; the first one varies slowest when flat positions are
		/// computed.
		/// </summary>
		private List<Dimension> dimensionList;

		/// <summary>
		/// Element type; its ToString text is part of this array's text and therefore decides part
		/// of Equals.
		/// </summary>
		private BaseType baseType;

		/// <summary>
		/// Array 's inital value
		/// </summary>
		private BaseInitialValue initialValue = new ArrayValue();
        /// <summary>
        /// When set, ToString prefixes "REF_TO ", and both Equals and the copy constructor carry
        /// the flag along.
        /// </summary>
        public override bool IsRefTo { get; set; }
        /// <summary>
        /// Initializes a new instance of the <see cref="ArrayType"/> class.
        /// </summary>
        /// <param name="dimensionList">The dimension list.</param>
        /// <param name="baseType">Type of the base.</param>
        public ArrayType(List<Dimension> dimensionList, BaseType baseType)
		{
			// The caller's list itself is kept, not a copy, so later changes to that list show up
			// in this type.
			this.dimensionList = dimensionList;
			this.baseType = baseType;
		}

		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="copy">ArrayType object which want to copy</param>
		public ArrayType(ArrayType copy)
		{
			// A new list is filled with copied dimensions, so editing the copy's dimensions leaves
			// the source untouched.
			this.dimensionList = new List<Dimension>();
			foreach (Dimension dimension in copy.dimensionList)
			{
				this.dimensionList.Add(dimension.DeepCopy());
			}

			this.baseType = copy.baseType.DeepCopy();
			// The initial value is copied here, whereas the other constructor keeps the default
			// new ArrayValue.
			this.initialValue = copy.initialValue.DeepCopy();
            this.IsRefTo = copy.IsRefTo;
		}

		public override BaseInitialValue InitialValue
		{
			get
			{
				return this.initialValue;
			}

			set
			{
				this.initialValue = value;
			}
		}

		/// <summary>
		/// Property of base data type
		/// </summary>
		/// <value>
		/// The type of the base.
		/// </value>
		/// <returns>Type</returns>
		public BaseType BaseType
		{
			get
			{
				return this.baseType;
			}

			set
			{
				this.baseType = value;
			}
		}

		/// <summary>
		/// Property of dimension list
		/// </summary>
		/// <value>
		/// The dimension list.
		/// </value>
		/// <returns>dimension list</returns>
		public List<Dimension> DimensionList
		{
			get
			{
				return this.dimensionList;
			}

			set
			{
				this.dimensionList = value;
			}
		}

        /// <summary>
        /// Multiplies the total counts of the last layer dimensions, walking back from the end of
        /// the list; layer 0 gives 1. With later dimensions of counts 4 and 5, layer 2 gives 20.
        /// The layer must not exceed the number of dimensions, or the walk runs past the start of
        /// the list.
        /// </summary>
        private int GetCountOfDimensionLayer(int layer)
        {
            var count = 1;
            var dimensionIndex = this.dimensionList.Count - 1;

            for (; layer != 0; layer--)
            {
                count = count * this.dimensionList[dimensionIndex].GetTotalCount();
                dimensionIndex--;
            }

            return count;
        }

        /// <summary>
        /// Try to get the index count.
        /// </summary>
        /// <param name="indexList">The index list.</param>
        /// <param name="count">The count.</param>
        /// <returns></returns>
        public bool TryGetIndexCount(List<int> indexList, out int count)
        {
            // One index is required per dimension; any other count fails with count 0.
            if (indexList.Count != dimensionList.Count)
            {
                count = 0;
                return false;
            }

            var indexSum = 0;
            for (int i = 0; i < indexList.Count; i++)
            {
                if (this.dimensionList[i].IsWithinRange(indexList[i]))
                {
                    // Stride of this dimension: the product of the counts of every dimension after
                    // it, so the last dimension has stride 1.
                    var layerCount = GetCountOfDimensionLayer(indexList.Count - i - 1);

                    // Adds this index's distance from its dimension's base, scaled by the stride.
                    // For three dimensions with counts 3, 4 and 5, the first distance is scaled by
                    // 20, the second by 5 and the third by 1.
                    indexSum += this.dimensionList[i].GetDifferenceOfIndexAndBase(indexList[i]) * layerCount;
                }
                else
                {
                    // Any out-of-range index stops the walk and discards the partial sum.
                    count = 0;
                    return false;
                }
            }

            count = indexSum;
            return true;
        }


        /// <summary>
        /// Get the array count.
        /// </summary>
        /// <returns>The  array count.</returns>
        public int GetArrayCount()
        {
            // An array with no dimensions counts as zero elements.
            if (this.dimensionList.Count == 0)
            {
                return 0;
            }

            var arrayCount = 1;
            foreach (var dimension in this.dimensionList)
            {
                arrayCount = arrayCount * dimension.GetTotalCount();
            }

            // A product of zero, which comes from any dimension whose total count is zero, is
            // reported as one element.
            if (arrayCount == 0)
            {
                return 1;
            }

            return arrayCount;
        }

        /// <summary>
        /// Try to get the array value index.
        /// </summary>
        /// <param name="indexer">The index string.</param>
        /// <param name="index">The value index.</param>
        /// <returns>Determine whether the value index exists.</returns>
        public bool TryGetArrayValueIndex(string indexer, out int index)
        {
            bool result = false;
            index = -1;
            // The text needs both brackets somewhere in it, and index stays -1 on every failure
            // path.
            if (!string.IsNullOrWhiteSpace(indexer) && indexer.Contains("[") && indexer.Contains("]"))
            {
                // Splitting on brackets, commas and whitespace accepts "[2,3]", "[2, 3]" and
                // "[2][3]" alike, leaving only the number tokens.
                string[] indexes = indexer.Split(new[] { '[', ']', ',', ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
                // The token count must equal the dimension count. Only one, two or three
                // dimensions are handled below, so arrays with more dimensions always return
                // false.
                if (indexes != null && indexes.Length == this.dimensionList.Count)
                {
                    int realValue; 
                    if (indexes.Length == 1)
                    {
                        if (int.TryParse(indexes.FirstOrDefault(), out realValue))
                        {
                            if (realValue >= this.dimensionList.FirstOrDefault().Lower && realValue <= this.dimensionList.FirstOrDefault().Upper)
                            {
                                // One dimension: the position is the index minus the lower bound,
                                // so "[5]" on a dimension starting at 1 gives 4.
                                index = realValue - this.dimensionList.FirstOrDefault().Lower;
                                result = true;
                            }
                        }
                    }
                    else if (indexes.Length == 2)
                    {
                        if (int.TryParse(indexes.FirstOrDefault(), out realValue))
                        {
                            if (realValue >= this.dimensionList.FirstOrDefault().Lower && realValue <= this.dimensionList.FirstOrDefault().Upper)
                            {
                                if (int.TryParse(indexes.ElementAt(1), out int secondRealValue))
                                {
                                    if (secondRealValue >= this.dimensionList.ElementAt(1).Lower && secondRealValue <= this.dimensionList.ElementAt(1).Upper)
                                    {
                                        int firstIndex = realValue - this.dimensionList.FirstOrDefault().Lower;
                                        int secondIndex = secondRealValue - this.dimensionList.ElementAt(1).Lower;
                                        // Row-major position: with lower bounds 1 and 0 and a
                                        // second dimension whose total count is 5, "[2,3]" gives
                                        // (2-1)*5 + 3 = 8.
                                        index = firstIndex * this.dimensionList.ElementAt(1).GetTotalCount() + secondIndex;
                                        result = true;
                                    }
                                }
                            }
                        }

                    }
                    else if (indexes.Length == 3)
                    {
                        if (int.TryParse(indexes.FirstOrDefault(), out realValue))
                        {
                            if (realValue >= this.dimensionList.FirstOrDefault().Lower && realValue <= this.dimensionList.FirstOrDefault().Upper)
                            {
                                if (int.TryParse(indexes.ElementAt(1), out int secondRealValue))
                                {
                                    if (secondRealValue >= this.dimensionList.ElementAt(1).Lower && secondRealValue <= this.dimensionList.ElementAt(1).Upper)
                                    {
                                        if (int.TryParse(indexes.ElementAt(2), out int thirdRealValue))
                                        {
                                            if (thirdRealValue >= this.dimensionList.ElementAt(2).Lower && thirdRealValue <= this.dimensionList.ElementAt(2).Upper)
                                            {
                                                int firstIndex = realValue - this.dimensionList.FirstOrDefault().Lower;
                                                int secondIndex = secondRealValue - this.dimensionList.ElementAt(1).Lower;
                                                int thirdIndex = thirdRealValue - this.dimensionList.ElementAt(2).Lower;
                                                // Same rule for three dimensions: the first offset
                                                // is scaled by the counts of the second and third
                                                // dimensions, and the second offset by the third's
                                                // count. With counts 4 and 5 for the second and
                                                // third dimensions and all lower bounds 0, "[1,2,3]"
                                                // gives 1*20 + 2*5 + 3 = 33.
                                                index = firstIndex * this.dimensionList.ElementAt(1).GetTotalCount() * this.dimensionList.ElementAt(2).GetTotalCount() + secondIndex * this.dimensionList.ElementAt(2).GetTotalCount() + thirdIndex;
                                                result = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        public override string ToString()
        {
            // Both forms share the dimension text and base type text, so any change to this
            // rendering also changes what Equals treats as equal.
            if (IsRefTo)
            {
                return $"REF_TO ARRAY {this.GetDimensionString()} OF {Convert.ToString(this.baseType)}";
            }

            return $"ARRAY {this.GetDimensionString()} OF {Convert.ToString(this.baseType)}";
        }

        /// <summary>
        /// Appends its information to XElement.
        /// </summary>
        /// <param name="source">XElement where array data appended to</param>
        public override void AppendXml(XElement source)
        {
            // Each dimension writes its own XML into the array element first, then the base type
            // follows in its own wrapper element, so dimensions precede the base type in the
            // output.
            var arrayElement = new XElement(PLCopenXMLTag.Array);

			foreach (Dimension dimension in this.dimensionList)
			{
				dimension.AppendXml(arrayElement);
            }

			var baseTypeElement = new XElement(PLCopenXMLTag.BaseType);
            this.baseType.AppendXml(baseTypeElement);
            
            arrayElement.Add(baseTypeElement);

            source.Add(arrayElement);
        }

        /// <summary>
        /// Parse the XML.
        /// </summary>
        /// <param name="source">The source.</param>
        public override void ParseXml(XElement source)
        {
        }

        /// <summary>
        /// Makes the deep copy of the object.
        /// </summary>
        /// <returns>the copied object</returns>
        public override BaseType DeepCopy()
        {
            // Delegates to the copy constructor, so dimensions, base type, initial value and the
            // reference flag are all copied.
            return new ArrayType(this);
        }

        /// <summary>
        /// Compares the target object with this object
        /// </summary>
        /// <param name="obj">The object.</param>
        /// <returns>
        ///   <c>true</c> if the specified object is equal; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            bool result = false;
			if (obj is ArrayType)
			{
                // When the other array's text starts with "REF_TO " and this array is not a
                // reference, the result is false.
                if (!this.IsRefTo && Regex.Match((obj as ArrayType).ToString(), @"^REF_TO\ ", RegexOptions.IgnoreCase).Success)
                {
                    return false;
                }
                // The comparison ignores case, so arrays whose dimensions and base types render
                // the same text are equal even when built from different objects.
                if (!this.ToString().EqualsIgnoreCase((obj as ArrayType).ToString()))
                {
                    return false;
                }

                if (!this.IsRefTo.Equals((obj as ArrayType).IsRefTo))
                {
                    return false;
                }

                return true;
			}

            // Anything that is not an ArrayType, including null, is unequal.
            return result;
		}

        /// <summary>
        /// Gets the dimension string.
        /// </summary>
        /// <returns></returns>
        private string GetDimensionString()
        {
            StringBuilder dimensionMember = new StringBuilder();
            // Dimension strings are joined with ", " inside a single pair of brackets, giving the
            // bracket part of the ToString text.
            dimensionMember.Append("[");
            foreach (var dimension in this.dimensionList)
            {
                dimensionMember.Append(dimension.DimensionString);
                if (!dimension.Equals(this.dimensionList.Last()))
                {
                    dimensionMember.Append(", ");
                }
            }

            dimensionMember.Append("]");

            return dimensionMember.ToString();
        }
    }
}
