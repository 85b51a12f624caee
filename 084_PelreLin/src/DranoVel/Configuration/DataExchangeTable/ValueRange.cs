/*
 * Holds a lower and an upper bound both as decimals and as the text they came from, and formats
 * that text for display in three styles. The uint constructor fills both forms; the string
 * constructors turn null or empty bounds into "0".
 */
using System;
using System.Globalization;
using PelreLin.DranoVel.IO;

namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    [Serializable]
    public class ValueRange : ICloneable, IDisposable
    {
        private decimal lowerBound;
        public decimal LowerBound => lowerBound;

        private decimal upperBound;
        public decimal UpperBound => upperBound;

        private string strLowerBound;
        private string strUpperBound;

        private string registerName;

        public ValueRange(uint lowerBound, uint upperBound)
        {
            this.lowerBound = lowerBound;
            this.upperBound = upperBound;
            this.strLowerBound = lowerBound.ToString();
            this.strUpperBound = upperBound.ToString();
        }

        /// <summary>
        /// Stores only the text bounds and the register name; LowerBound and UpperBound stay 0.
        /// </summary>
        public ValueRange(string registerName, string lowerBound, string upperBound)
        {
            if (String.IsNullOrEmpty(lowerBound))
            {
                lowerBound = "0";
            }

            if (String.IsNullOrEmpty(upperBound))
            {
                upperBound = "0";
            }

            this.registerName = registerName;

            this.strLowerBound = lowerBound;
            this.strUpperBound = upperBound;
        }

        /// <summary>
        /// Parses each bound as a long with the given styles. A bound that fails to parse is logged
        /// and keeps the value 0, while its text keeps the raw input; for example "abc" gives
        /// LowerBound 0 and the display text "abc".
        /// </summary>
        public ValueRange(string lowerBound, string upperBound, NumberStyles numberStyles = NumberStyles.Integer)
        {
            if (String.IsNullOrEmpty(lowerBound))
            {
                lowerBound = "0";
            }

            if (String.IsNullOrEmpty(upperBound))
            {
                upperBound = "0";
            }

            this.strLowerBound = lowerBound;
            this.strUpperBound = upperBound;

            try
            {
                this.lowerBound = long.Parse(lowerBound, numberStyles);
            }
            catch (Exception ex)
            {
                LogService.Error(ex.Message);
            }

            try
            {
                this.upperBound = long.Parse(upperBound, numberStyles);
            }
            catch (Exception ex)
            {
                LogService.Error(ex.Message);
            }
        }

        #region ICloneable

        /// <summary>
        /// MemberwiseClone is a shallow copy, which is sufficient here because every field is a
        /// value type or a string.
        /// </summary>
        public object Clone()
        {
            if (this.GetType().IsSerializable)
            {
                return this.MemberwiseClone();
            }

            return null;
        }

        #endregion

        public string ShowValueRangeStyle1()
        {
            return " (" + strLowerBound + " - " + strUpperBound + ")";
        }

        public string ShowValueRangeStyle2()
        {
            // Prefixes each bound with the register name, for example " (D0 - D255)" for the
            // register name "D"; a null registerName concatenates as empty text.
            return " (" + registerName + this.strLowerBound + " - " + registerName + this.strUpperBound + ")";
        }

        public string ShowValueRangeStyle3()
        {
            return " (Min. " + this.strLowerBound + " - Max. " + this.strUpperBound + ")";
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Only marks the instance as disposed; no resources are released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
