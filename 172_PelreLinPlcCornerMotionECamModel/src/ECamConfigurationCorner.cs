/*
 * Reads the compile-format limits from a device description XML and defines the objects that hold
 * them. ECamConfigurationCorner runs the base parse, then parses the same string again. It writes
 * the Default, MinValue and MaxValue attributes of Element1 and Element2 into the
 * CompileFormatProperties owned by ECamPropertiesCorner. ECamDataCorner later copies the two
 * Default values into its CompileOption, which the cam file reader and writer store per cam.
 */
using PelreLin.Component.Motion.ECam.Model;
using System;
using System.Xml;

namespace PelreLin.Plc.Corner.Motion.ECam.Model
{
    internal class ECamConfigurationCorner : ECamConfiguration
    {
        public ECamConfigurationCorner(IECamProperties properties) : base(properties)
        {

        }

        public override void ParsingXmlStr(string xmlStr)
        {
            // The base parse runs first, and the code below only adds the CompileFormat values on
            // top of it.
            base.ParsingXmlStr(xmlStr);
            ECamPropertiesCorner properties = _Properties as ECamPropertiesCorner;
            var xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xmlStr);
            var rootNode = xmlDoc.DocumentElement;
            // Only a DeviceInformation root with child nodes is read. Any other root leaves the
            // compile-format values unchanged.
            if (rootNode.Name.Equals("DeviceInformation") && rootNode.HasChildNodes)
            {
                var compileOption = rootNode["CompileFormat"];
        
                if (compileOption != null)
                {
                    var compileFormatProp = properties.CompileFormatProp;
                    var item1 = compileOption["Element1"];
                    
                    // Each attribute is optional, and an absent one keeps the previous value. A
                    // present but unparsable one, such as Default="abc" or "-5", makes TryParse
                    // yield 0, and 0 is then stored.
                    if(item1.HasAttribute("Default"))
                    {
                        uint default1 = 0;
                        uint.TryParse(item1.GetAttribute("Default"), out default1);
                        compileFormatProp.DefaultElement1.DefaultValue = default1;
                    }
                    if (item1.HasAttribute("MinValue"))
                    {
                        uint min1 = 0;
                        uint.TryParse(item1.GetAttribute("MinValue"), out min1);
                        compileFormatProp.DefaultElement1.MinValue = min1;
                    }
                    if (item1.HasAttribute("MaxValue"))
                    {
                        uint max1 = 0;
                        uint.TryParse(item1.GetAttribute("MaxValue"), out max1);
                        compileFormatProp.DefaultElement1.MaxValue = max1;
                    }

                    // Element2 follows the same rules as Element1 above.
                    var item2 = compileOption["Element2"];
                    if (item2.HasAttribute("Default"))
                    {
                        uint default2 = 0;
                        uint.TryParse(item2.GetAttribute("Default"), out default2);
                        compileFormatProp.DefaultElement2.DefaultValue = default2;
                    }
                    if (item2.HasAttribute("MinValue"))
                    {
                        uint min2 = 0;
                        uint.TryParse(item2.GetAttribute("MinValue"), out min2);
                        compileFormatProp.DefaultElement2.MinValue = min2;
                    }
                    if (item2.HasAttribute("MaxValue"))
                    {
                        uint max2 = 0;
                        uint.TryParse(item2.GetAttribute("MaxValue"), out max2);
                        compileFormatProp.DefaultElement2.MaxValue = max2;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Holds the per-device limits for the two element values. Both entries are created here so the
    /// configuration can write into them directly, and each value reads 0 until it is configured.
    /// </summary>
    public class CompileFormatProperties
    {
        internal CompileFormatProperties()
        {
            DefaultElement1 = new DefaultElement();
            DefaultElement2 = new DefaultElement();
        }

        public DefaultElement DefaultElement1 { get; set; }

        public DefaultElement DefaultElement2 { get; set; }

        public class DefaultElement
        {
            public uint DefaultValue { get; set; }

            public uint MaxValue { get; set; }

            public uint MinValue { get; set; }
        }
    }

    /// <summary>
    /// Per-cam compile settings. Element and Element2 start at 128, and Output starts at
    /// PolynomialStyle (0).
    /// </summary>
    public class CompileOption
    {
        private OutputStyle _output;
        private uint _element = 128;
        private uint _element2 = 128;
        /// <summary>
        /// The members after TwoDimensionalPointArrayStyle are numbered 3, 4 and 5 implicitly, so
        /// inserting a member before them shifts their numeric values.
        /// </summary>
        public enum OutputStyle
        {
            PolynomialStyle = 0,
            OneDimensionalPointArrayStyle = 1,
            TwoDimensionalPointArrayStyle = 2,
            // added for 117 (motion controller)
            MakeEquiSpace, MakeTwoDimArray, MakeVDIConfig
        }

        public CompileOption()
        {
           
        }

        public OutputStyle Output
        {
            get { return _output; }
            set { _output = value; }
        }

        public uint Element
        {
            get { return _element; }
            set 
            {
                _element = value;
            }
        }

        public uint Element2
        {
            get { return _element2; }
            set {
                _element2 = value;
            }
        }
    }
}
