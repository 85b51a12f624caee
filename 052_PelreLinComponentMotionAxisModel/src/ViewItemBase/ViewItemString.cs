/*
 * Abstract base for a text setting item. Value is virtual and notifies on change, and Min and Max
 * report the protected length limits. XML persistence stores the raw text in the Value attribute
 * of an element named after the concrete type. Dispose is virtual and does nothing here.
 */
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Interface;
using SolsaVel.Common.Utility;
using System;
using System.Linq;
using System.Xml;

namespace PelreLin.Component.Motion.Axis.Model.ViewItemBase
{
    public abstract class ViewItemString : PropertyObservable, IViewItem, ISourceCodeXmlData, IDisposable
    {
        public string Name { get; set; } = "ViewItemString";
        public bool CanRestoreToDefault { get; set; } = true;

        /// <summary>
        /// These limits are only reported through Min and Max; the Value setter does not check
        /// them.
        /// </summary>
        protected int MaxStringLength = 0;
        protected int MinStringLength = 0;
       
        /// <summary>
        /// Starts null. Because the setter calls ToString on its value, RestoreValueToDefault
        /// throws a NullReferenceException unless a subclass assigns a default first.
        /// </summary>
        protected string RDefaultString;

        protected ReferenceString _Value = new ReferenceString(string.Empty);
        public virtual string Value
        {
            get => this._Value.RString;
            set
            {
                this._Value.RString = value.ToString();
                this.OnPropertyChanged(nameof(this.Value));
            }
        }
        public string Default { get => this.RDefaultString; }
        public int Max { get => this.MaxStringLength; }
        public int Min { get => this.MinStringLength; }
        public Type DataType { get => typeof(String); }
        public void RestoreValueToDefault()
        {
            this.Value = this.Default;
        }

        public virtual void FromXmlElement(XmlElement element)
        {
            if (element.Name != this.GetType().Name)
            {
                throw new Exception($"{element.Name}from xml is not simular with {this.GetType().Name}");
            }
            if (element.HasAttribute("Value"))
            {
                this._Value.RString = element.GetAttribute("Value");
            }
        }
        public virtual XmlElement ToXmlElement(XmlDocument document)
        {
            var xmlRoot = document.CreateElement(this.GetType().Name);
            // Reads the backing text rather than the virtual Value, so an override of the Value
            // getter does not change what is saved.
            var valueStr = this._Value.RString;
            xmlRoot.SetAttribute("Value", valueStr);
            return xmlRoot;
        }

        public virtual void Dispose()
        {

        }
    }


}
