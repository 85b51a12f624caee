/*
 * Abstract base for a double setting item, with a notifying Value and with Default, Min and Max
 * taken from protected fields. Writing stores the value as IEEE 754 hex text. Reading goes through
 * ParseStoredDouble, which accepts that hex form or decimal text.
 */
using PelreLin.Component.Common.Utils.Interface;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using System;
using System.Globalization;
using System.Xml;

namespace PelreLin.Component.Motion.Axis.Model.ViewItemBase
{
    public abstract class ViewItemDouble : PropertyObservable, IViewItem, ISourceCodeXmlData
    {
        public string Name { get; set; } = "ViewItemDouble";
        public bool CanRestoreToDefault { get; set; } = true;

        protected double RDefaultValue = 0;
        protected double MinValue = 0;
        protected double MaxValue = 0;

        protected ReferenceDouble _Value = new ReferenceDouble(0.0);
        public double Value
        {
            get => this._Value.Value;
            set
            {
                this._Value.Value = value;
                this.OnPropertyChanged(nameof(this.Value));
            }
        }
        public double Default { get => this.RDefaultValue; }
        public double Max { get => this.MaxValue; }
        public double Min { get => this.MinValue; }
        public Type DataType { get => typeof(Double); }
        public void RestoreValueToDefault()
        {
            this.Value = this.Default;
        }

        /// <summary>
        /// The element name must equal the concrete type name. The attribute is read as IEEE 754 hex
        /// text, or as decimal text, and a failed parse gives 0. No change notification is raised.
        /// </summary>
        public void FromXmlElement(XmlElement element)
        {
            if (element.Name != this.GetType().Name)
            {
                throw new Exception($"{element.Name}from xml is not simular with {this.GetType().Name}");
            }
            if (element.HasAttribute("Value"))
            {
                Double resultData = ParseStoredDouble(element.GetAttribute("Value"));
                this._Value.Value = resultData;
            }
        }
        /// <summary>
        /// Hex is tried first: after trimming and dropping an optional "0x", up to 16 hex digits
        /// are taken as the 64-bit pattern, so "3FF0000000000000" gives 1.0. Text that is not pure
        /// hex, such as "1.5" or "-2", falls back to Double.TryParse on the untrimmed text with the
        /// current culture. If that also fails, the result is 0.
        /// </summary>
        private static Double ParseStoredDouble(string text)
        {
            string hex = text.Trim();
            if (hex.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                hex = hex.Substring(2);
            }
            if (ulong.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out ulong bits))
            {
                return BitConverter.Int64BitsToDouble(unchecked((long)bits));
            }
            Double.TryParse(text, out Double resultData);
            return resultData;
        }
        public XmlElement ToXmlElement(XmlDocument document)
        {
            var xmlRoot = document.CreateElement(this.GetType().Name);
            var valueStr = this._Value.Value.ToIEEE754HexString();
            xmlRoot.SetAttribute("Value", valueStr);

            return xmlRoot;
        }
    }


}
