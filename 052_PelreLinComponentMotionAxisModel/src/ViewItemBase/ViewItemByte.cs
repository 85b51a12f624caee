/*
 * Byte setting item. Value notifies on change, and Default, Min and Max are read from protected
 * fields that start at 0. XML round-trips the value as hex text in an element named after the
 * concrete type.
 */
using PelreLin.Component.Common.Utils.Interface;
using SolsaVel.Common.Utility;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Xml;

namespace PelreLin.Component.Motion.Axis.Model.ViewItemBase
{
    public class ViewItemByte : PropertyObservable, IViewItem, ISourceCodeXmlData
    {
        public string Name { get; set; } = "ViewItemByte";
        public bool CanRestoreToDefault { get; set; } = true;


        protected byte RDefaultValue = 0;
        protected byte MinValue = 0;
        /// <summary>
        /// Min and Max are only exposed; the Value setter stores any byte without checking them.
        /// </summary>
        protected byte MaxValue = 0;

        protected ReferenceByte _Value = new ReferenceByte(0);
        public byte Value
        {
            get => this._Value.Value;
            set
            {
                this._Value.Value = value;
                this.OnPropertyChanged(nameof(this.Value));
            }
        }
        public byte Default { get => this.RDefaultValue; }
        public byte Max { get => this.MaxValue; }
        public byte Min { get => this.MinValue; }
        public Type DataType { get => typeof(Byte); }
        public void RestoreValueToDefault()
        {
            this.Value = this.Default;
        }

        /// <summary>
        /// The element name must equal the concrete type name. The attribute is read as hexadecimal
        /// text, and a failed parse gives 0. No change notification is raised.
        /// </summary>
        public void FromXmlElement(XmlElement element)
        {
            if (element.Name != this.GetType().Name)
            {
                throw new Exception($"{element.Name}from xml is not simular with {this.GetType().Name}");
            }
            if (element.HasAttribute("Value"))
            {
                byte.TryParse(element.GetAttribute("Value"), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out byte resultData);
                this._Value.Value = resultData;
            }
        }
        public XmlElement ToXmlElement(XmlDocument document)
        {
            var xmlRoot = document.CreateElement(this.GetType().Name);
            // Uppercase hex without padding or prefix, e.g. 10 gives "A" and 255 gives "FF".
            // FromXmlElement reads this back with NumberStyles.HexNumber.
            var valueStr = this._Value.Value.ToString("X"); //hex
            xmlRoot.SetAttribute("Value", valueStr);

            return xmlRoot;
        }
    }


}
