using System;
using System.Xml.Linq;
using PelreLin.DranoVel.Tag.InitialValue;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Tag.Type
{
	/// <summary>
	/// Base class of Type
	/// </summary>
	public abstract class BaseType : IXMLObject
	{
        /// <summary>
        /// IsRefTo marks a REF_TO type. Writers add the RefTo attribute only when this is true.
        /// </summary>
        public abstract bool IsRefTo { get; set; }
		public abstract BaseInitialValue InitialValue { get; set; }

		/// <summary>
		/// Every type must supply its declaration text; ArrayType equality is built on it.
		/// </summary>
		public abstract override string ToString();

		/// <summary>
		/// Appends its information to XElement.
		/// </summary>
		/// <param name="source">XElement where array data appended to</param>
		public abstract void AppendXml(XElement source);

		/// <summary>
		/// Parse the XML.
		/// </summary>
		/// <param name="source">The source.</param>
		public abstract void ParseXml(XElement source);

		/// <summary>
		/// Must return an independent instance; the copy constructors rely on this so that copies
		/// share no type objects.
		/// </summary>
		public abstract BaseType DeepCopy();
	}
}
