namespace PelreLin.DranoVel.Programming.Project.Function.Allocation
{
    /// <summary>
    /// Hands out consecutive addresses as the location prefix followed by a running number that
    /// grows by the requested size.
    /// </summary>
    public class AllocationUnit
    {
        private int currentNumber;

        private int lowerBound;

        private int upperBound;

        private string location = string.Empty;

        public AllocationUnit()
        {
        }

        /// <summary>A unit of the area location whose allowed and current bounds are lower and upper.</summary>
        public AllocationUnit(string location, int lower, int upper)
        {
            this.location = location;
            LowerBound = lowerBound = lower;
            UpperBound = upperBound = upper;
        }

        /// <summary>First address number the area allows; the current bounds are set within it.</summary>
        public int LowerBound { get; set; }

        /// <summary>Last address number the area allows.</summary>
        public int UpperBound { get; set; }

        /// <summary>The memory area that the unit hands addresses out of (D, M, T, C, ...).</summary>
        public string Location
        {
            get { return location; }
            set { location = value; }
        }

        /// <summary>First address number of the area the unit may hand out.</summary>
        public int CurrentLowerBound
        {
            get { return lowerBound; }
            set { lowerBound = value; }
        }

        /// <summary>Last address number of the area the unit may hand out.</summary>
        public int CurrentUpperBound
        {
            get { return upperBound; }
            set { upperBound = value; }
        }

        /// <summary>
        /// Returns the address before advancing, with no check against upperBound. With
        /// currentNumber 10 and size 4 the result is location + "10", and the next call starts at
        /// 14.
        /// </summary>
        public string AllocationWithSize(int size)
        {
            var result = location + currentNumber;

            currentNumber += size;

            return result;            
        }

        /// <summary>
        /// Fails without advancing when the block would pass upperBound. A block ending exactly on
        /// upperBound is accepted: currentNumber 8, size 2, upperBound 10 succeeds and leaves
        /// currentNumber at 10.
        /// </summary>
        public bool TryAllocateWitSize(int size, out string result)
        {
            if (currentNumber + size > upperBound)
            {
                result = string.Empty;

                return false;
            }

            result = location + currentNumber;

            currentNumber += size;

            return true;
        }

        /// <summary>
        /// Adds the unit's area as a usage element (location, lower and upper bound), as the
        /// allocation resource manager's ParseXml reads it back.
        /// </summary>
        public void AppendXml(System.Xml.Linq.XElement source)
        {
            source.Add(new System.Xml.Linq.XElement(PelreLin.DranoVel.Programming.Utility.Xml.PLCopenXMLTag.Usage,
                new System.Xml.Linq.XAttribute(PelreLin.DranoVel.Programming.Utility.Xml.PLCopenXMLTag.Location, location),
                new System.Xml.Linq.XAttribute(PelreLin.DranoVel.Programming.Utility.Xml.PLCopenXMLTag.Lower, lowerBound),
                new System.Xml.Linq.XAttribute(PelreLin.DranoVel.Programming.Utility.Xml.PLCopenXMLTag.Upper, upperBound)));
        }
    }
}
