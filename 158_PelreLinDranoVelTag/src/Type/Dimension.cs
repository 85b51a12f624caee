namespace PelreLin.DranoVel.Tag.Type
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
    using PelreLin.DranoVel.Programming.Utility.Xml;

    /// <summary>
    /// Dimension of symbol
    /// </summary>
    public class Dimension : IXMLObject
    {
        /// <summary>
        /// Member variable.
        /// </summary>
        private int lower;

        /// <summary>
        /// Member variable.
        /// </summary>
        private int upper;

        /// <summary>
        /// Initializes a new instance of the <see cref="Dimension"/> class.
        /// </summary>
        /// <param name="lower">The lower.</param>
        /// <param name="upper">The upper.</param>
        public Dimension(int lower, int upper)
        {
            this.lower = lower;
            this.upper = upper;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Dimension"/> class.
        /// </summary>
        /// <param name="copy">The copy.</param>
        public Dimension(Dimension copy)
        {
            lower = copy.lower;
            upper = copy.upper;
        }

        /// <summary>
        /// Gets the lower.
        /// </summary>
        /// <value>The lower.</value>
        public int Lower
        {
            get
            {
                return lower;
            }

            set
            {
                lower = value;
            }
        }

        /// <summary>
        /// Gets the upper.
        /// </summary>        
        /// <value>The upper.</value>
        public int Upper
        {
            get
            {
                return upper;
            }

            set
            {
                upper = value;
            }
        }

        /// <summary>
        /// Gets the dimension string.
        /// </summary>        
        /// <value>The dimension string.</value>
        public string DimensionString
        {
            get
            {
                // Bounds as "lower..upper", e.g. 0 and 9 give "0..9".
                return Convert.ToString(lower) + ".." + Convert.ToString(upper);
            }
        }

        /// <summary>
        /// Determines whether [is within range] [the specified index].
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>
        /// <c>true</c> if [is within range] [the specified index]; otherwise, <c>false</c>.
        /// </returns>
        public bool IsWithinRange(int index)
        {
            // Both bounds are inclusive: for 1..3, indexes 1, 2 and 3 are in range, while 0 and 4
            // are not.
            return !(index < lower || index > upper);
        }

        /// <summary>
        /// Determines whether this instance is valid.
        /// </summary>
        /// <returns>
        /// <c>true</c> if this instance is valid; otherwise, <c>false</c>.
        /// </returns>
        public bool IsValid()
        {
            // Equal bounds are valid and describe one element; lower greater than upper is
            // invalid.
            return Lower <= Upper;
        }

        /// <summary>
        /// Gets the index of the difference of.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>The difference is.</returns>
        public int GetDifferenceOfIndexAndBase(int index)
        {
            if (this.IsWithinRange(index))
            {
                // Offset from the lower bound, e.g. index 4 in 2..5 gives 2.
                return index - lower;
            }

            // An index outside the range also gives 0, the same as index == lower, so 0 alone does
            // not show the index was in range.
            return 0;
        }

        /// <summary>
        /// Get count total of Dimension.
        /// </summary>
        /// <returns>The total</returns>
        public int GetTotalCount()
        {
            if (this.IsValid())
            {
                // Element count, bounds inclusive: 2..5 gives 4, and 3..3 gives 1. An invalid
                // range gives 0.
                return upper - lower + 1;
            }

            return 0;
        }

        /// <summary>
        /// Get index array.
        /// </summary>
        /// <returns>The IEnumerable.</returns>
        public IEnumerable<string> GetIndexList()
        {
            List<string> executeIndex = new List<string>();
            // An inverted range yields an empty list; otherwise it lists every index from lower to
            // upper as text, ascending, e.g. 1..3 gives "1", "2", "3".
            if (upper >= lower)
            {
                for (int index = lower; index <= upper; index++)
                {
                    executeIndex.Add(index.ToString());
                }
            }

            return executeIndex;
        }

        /// <inheritdoc/>
        public void AppendXml(XElement source)
        {
            // Writes a Dimension element with Lower and Upper attributes as decimal text; validity
            // is not checked here.
            XElement xElement = new XElement(PLCopenXMLTag.Dimension);
            XAttribute xLower = new XAttribute(PLCopenXMLTag.Lower, Convert.ToString(lower));
            XAttribute xUpper = new XAttribute(PLCopenXMLTag.Upper, Convert.ToString(upper));
            xElement.Add(xLower, xUpper);
            source.Add(xElement);
        }

        /// <inheritdoc/>
        public void ParseXml(XElement source)
        {
        }

        /// <summary>
        /// Deep copy method
        /// </summary>
        /// <returns>object of the same type</returns>
        public Dimension DeepCopy()
        {
            return new Dimension(this);
        }
    }
}
