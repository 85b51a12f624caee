/*
 * Abstract base for an integer setting item, with a notifying Value and with Default, Min and Max
 * from protected fields that start at 0. XML persistence stores the value as hex text in an
 * element named after the concrete type.
 */
using PelreLin.Component.Common.Utils.Interface;
using SolsaVel.Common.Utility;
using SolsaVel.Common.Utility.Extension;
using System;
using System.ComponentModel;
using System.Xml;

namespace PelreLin.Component.Motion.Axis.Model.ViewItemBase
{
    public abstract class ViewItemInt : PropertyObservable, IViewItem, ISourceCodeXmlData
    {
        public string Name { get; set; } = "ViewItemInt";
        public bool CanRestoreToDefault { get; set; } = true;

        protected int RDefaultValue = 0;
        protected int MinValue = 0;
        protected int MaxValue = 0;

        protected ReferenceInt _Value = new ReferenceInt(0);
        public int Value
        {
            get => this._Value.Value;
            set
            {
                this._Value.Value = value;
                this.OnPropertyChanged(nameof(this.Value));
            }
        }
        public int Default { get => this.RDefaultValue; }
        public int Max { get => this.MaxValue; }
        public int Min { get => this.MinValue; }
        public Type DataType { get => typeof(Int32); }
        public void RestoreValueToDefault()
        {
            this.Value = this.Default;
        }

        /// <summary>
        /// Throws when the element name differs from the concrete type. A missing Value attribute
        /// keeps the current value. The value is written to _Value directly, so no change
        /// notification is raised.
        /// </summary>
        public void FromXmlElement(XmlElement element)
        {
            if (element.Name != this.GetType().Name)
            {
                throw new Exception($"{element.Name}from xml is not simular with {this.GetType().Name}");
            }
            if (element.HasAttribute("Value"))
            {
                string valueStr = element.GetAttribute("Value");
                this._Value.Value = valueStr.ConvertHexStringToInt32();
            }
        }
        public XmlElement ToXmlElement(XmlDocument document)
        {
            var xmlRoot = document.CreateElement(this.GetType().Name);
            // Negative values come out as 32-bit two's complement, e.g. -1 gives "FFFFFFFF", while
            // 26 gives "1A".
            var valueStr = this._Value.Value.ToString("X");
            xmlRoot.SetAttribute("Value", valueStr);

            return xmlRoot;
        }
    }


}
