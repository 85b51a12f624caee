using System.Xml;
using System.Xml.XPath;
using DraneZa;
using System.Diagnostics;

namespace EcEniEngine.Xml.Esi
{
	/// <summary>
	/// Data of a "ModuleClass" element.
	/// </summary>
    public class EcEsiInfoModuleClass
    {
        /// <summary>
        /// Gets or sets the element "Class" (required).
        /// </summary>
        public string Class { get; set; }
        
		/// <summary>
		/// Gets or sets the element "VendorId", if present.
		/// </summary>
        public uint? VendorId { get; set; }

        /// <summary>
        /// Gets or sets the <see cref="EcEsiText"/> from elements "Name".
        /// </summary>
        public EcEsiText Name { get; set; }
        
		/// <summary>
		/// Gets or sets the image data, if present.
		/// </summary>
        public byte[] ImageData16X14 { get; set; }
        
		/// <summary>
		/// Overrides the ToString method.
		/// </summary>
		/// <returns>The name of the module class.</returns>
		public override string ToString()
		{
			return Name != null ? Name.Get(1033) : "";
		}

        /// <summary>
        /// Deserializes a "ModuleClass" node into a new instance of EcEsiInfoModuleClass.
        /// </summary>
		/// <param name="serInfo">Used to report deserialize errors.</param>
		/// <param name="moduleClassNode">The node to deserialize.</param>
        /// <returns>The new instance, or null if an argument is null.</returns>
        public static EcEsiInfoModuleClass DeserializeXml(EcEsiSerializationInfo serInfo, XPathNavigator moduleClassNode)
        {
		    if (Logger.InternalError.AssertArgument(serInfo != null, "EcInfoModuleClass.DeserializeXml: serInfo is null."))
                return null;

		    if (Logger.InternalError.AssertArgument(moduleClassNode != null, "EcInfoModuleClass.DeserializeXml: moduleClassNode is null!"))
                return null;
                    
            EcEsiInfoModuleClass moduleClass = new EcEsiInfoModuleClass();

            moduleClass.Name = EcXmlUtility.ParseMultiLangText(moduleClassNode, "Name");
           
    	    XPathNavigator memberNav = moduleClassNode.SelectSingleNode("Class");

			// Class is required; in release builds a missing Class throws a NullReferenceException
			// on the next line.
			Debug.Assert(memberNav != null);
		    moduleClass.Class = memberNav.Value;

		    memberNav = moduleClassNode.SelectSingleNode("VendorId");

		    if (memberNav != null)
		    {
			    uint tempUint = EcXmlUtility.ParseHexInt(serInfo, memberNav);

			    // Unlike other parsers here, a failed VendorId is not stored and stays null.
			    if (tempUint == uint.MaxValue)
			    {
				    EcXmlUtility.ReportEsiError(serInfo, memberNav, "ModuleClass.VendorId (Tag)");
			    }
			    else
			    {
				    moduleClass.VendorId = tempUint;
			    }
		    }

		    moduleClass.ImageData16X14 = EcXmlUtility.ParseImage(serInfo, moduleClassNode, serInfo.CurrentXmlSource);

            return moduleClass;
        }


        /// <summary>
        /// Serializes this instance as a "ModuleClass" element.
        /// </summary>
		/// <param name="writer">The XmlWriter to write to.</param>
        public void SerializeToXml(XmlWriter writer)
		{
			if (Logger.InternalError.AssertArgument(writer != null, "SerializeToXml: writer is null."))
				return;
				
            writer.WriteStartElement("ModuleClass");

            // MANDATORY
			writer.WriteElementString("Class", Class);

            if (VendorId != null)
            {
                // Written in decimal, while the reader uses ParseHexInt.
                writer.WriteElementString("VendorId", VendorId.ToString());
            }

            EcXmlUtility.WriteMultiLangText(writer, "Name", Name);

			if (ImageData16X14 != null)
			{
				writer.WriteElementString("ImageData16x14", EcXmlUtility.ToHexBinary(ImageData16X14));
			}

            writer.WriteEndElement();
        }
    }

}
