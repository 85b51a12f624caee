/*
 * Abstract base for a boolean setting item. Value raises a change notification when set, and
 * Default, Min and Max come from protected fields a subclass fills. The value round-trips through
 * an XML element named after the concrete type, with a Value attribute of "True" or "False".
 */
using PelreLin.Component.Common.Utils.Interface;
using SolsaVel.Common.Utility;
using System;
using System.Xml;

namespace PelreLin.Component.Motion.Axis.Model.ViewItemBase
{
    public abstract class ViewItemBool : PropertyObservable, IViewItem, ISourceCodeXmlData
    {
        public string Name { get; set; } = "ViewItemBool";
        public bool CanRestoreToDefault { get; set; } = true;

        protected bool RDefaultValue = false;
        protected bool MinValue = false;
        protected bool MaxValue = false;
        
        /// <summary>
        /// Held in a ReferenceBool. Writes straight to it, as FromXmlElement makes, raise no change
        /// notification.
        /// </summary>
        protected ReferenceBool _Value = new ReferenceBool(false);
        public bool Value
        {
            get => this._Value.Value;
            set
            {
                this._Value.Value = value;
                this.OnPropertyChanged("Value");
            }
        }
        public bool Default { get => this.RDefaultValue; }
        public bool Max { get => this.MaxValue; }
        public bool Min { get => this.MinValue; }
        public Type DataType { get => typeof(Boolean); }
        public void RestoreValueToDefault()
        {
            this.Value = this.Default;
        }

        public void FromXmlElement(XmlElement element)
        {
            if (element.Name != this.GetType().Name)
            {
                throw new Exception($"{element.Name}from xml is not simular with {this.GetType().Name}");
            }
            if (element.HasAttribute("Value"))
            {
                // bool.TryParse ignores case and yields false on failure, so a bad or empty
                // attribute sets the value to false.
                bool.TryParse(element.GetAttribute("Value"), out bool tempValue);
                this._Value.Value = tempValue;
            }
        }
        public XmlElement ToXmlElement(XmlDocument document)
        {
            var xmlRoot = document.CreateElement(this.GetType().Name);
            var valueStr = this._Value.Value.ToString();
            xmlRoot.SetAttribute("Value", valueStr);

            return xmlRoot;
        }
    }


}
