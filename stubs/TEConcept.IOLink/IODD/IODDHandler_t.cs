// Stand-in for the TEConcept IO-Link/IODD library: reads IODD files (IO-Link device descriptions,
// IODD 1.0.1 and 1.1) into IOLinkDeviceDescription_t.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using TEConcept.IOLink.IODD.Types;

namespace TEConcept.IOLink.IODD
{
    public static class IODDHandler_t
    {
        private static bool _standardDefinitionsLoaded;
        private static XDocument _lastDocument;

        public static bool IsStandardDefinitionsLoaded() => _standardDefinitionsLoaded;

        /// <summary>
        /// The standard definition files must be IODD standard files (root IODDStandardDefinitions
        /// or IODDStandardUnitDefinitions).
        /// </summary>
        public static void ParseStandardDefinition(params string[] files)
        {
            foreach (var file in files)
            {
                var root = XDocument.Load(file).Root;
                if (root == null || !root.Name.LocalName.StartsWith("IODDStandard", StringComparison.Ordinal))
                {
                    throw new InvalidDataException(Path.GetFileName(file) + " is no IODD standard definition file.");
                }
            }
            _standardDefinitionsLoaded = true;
        }

        /// <summary>
        /// Parses the file with the texts of its primary language; errorMessage is empty on success.
        /// </summary>
        public static IOLinkDeviceDescription_t Parse(string filePath, out string errorMessage)
        {
            errorMessage = string.Empty;
            XDocument document;
            try
            {
                document = XDocument.Load(filePath);
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                return null;
            }
            if (document.Root?.Name.LocalName != "IODevice")
            {
                errorMessage = "The file is no IODD file (root element IODevice expected).";
                return null;
            }
            _lastDocument = document;
            IOLinkDeviceDescription_t.ExternalTextCollection = ReadTexts(document.Root);
            return Build(document.Root, IOLinkDeviceDescription_t.ExternalTextCollection.Languages.FirstOrDefault(), out errorMessage);
        }

        /// <summary>
        /// The model of the file parsed last, with the texts of the language asked for.
        /// </summary>
        public static IOLinkDeviceDescription_t SetNewLanguage(Languages language, out string errorMessage)
        {
            errorMessage = string.Empty;
            if (_lastDocument == null)
            {
                errorMessage = "No IODD file has been parsed.";
                return null;
            }
            var texts = IOLinkDeviceDescription_t.ExternalTextCollection.Languages.FirstOrDefault(x => x.Language == language);
            if (texts == null)
            {
                errorMessage = "The IODD file holds no texts in " + language + ".";
                return null;
            }
            return Build(_lastDocument.Root, texts, out errorMessage);
        }

        private static XElement Child(XElement element, string name) => element?.Elements().FirstOrDefault(x => x.Name.LocalName == name);

        private static string Attribute(XElement element, string name) => element?.Attributes().FirstOrDefault(x => x.Name.LocalName == name)?.Value;

        private static ExternalTextCollection_t ReadTexts(XElement root)
        {
            var collection = new ExternalTextCollection_t();
            var texts = Child(root, "ExternalTextCollection");
            if (texts == null)
            {
                return collection;
            }
            // The primary language comes first.
            foreach (var languageElement in texts.Elements().Where(x => x.Name.LocalName == "PrimaryLanguage" || x.Name.LocalName == "Language"))
            {
                var code = languageElement.Attribute(XNamespace.Xml + "lang")?.Value ?? string.Empty;
                var language = new TextLanguage_t
                {
                    LanguageCode = code,
                    Language = code.StartsWith("en") ? Languages.English : code.StartsWith("de") ? Languages.German : code.StartsWith("zh") ? Languages.Chinese : Languages.Other
                };
                foreach (var text in languageElement.Elements().Where(x => x.Name.LocalName == "Text"))
                {
                    language.Texts[Attribute(text, "id") ?? string.Empty] = Attribute(text, "value") ?? string.Empty;
                }
                collection.Languages.Add(language);
            }
            return collection;
        }

        private static Text_t Text(XElement element, TextLanguage_t texts)
        {
            var id = Attribute(element, "textId");
            if (id == null)
            {
                return new Text_t { Value = string.Empty };
            }
            string value = null;
            texts?.Texts.TryGetValue(id, out value);
            return new Text_t { TextId = id, Value = value ?? string.Empty };
        }

        private static IOLinkDeviceDescription_t Build(XElement root, TextLanguage_t texts, out string errorMessage)
        {
            errorMessage = string.Empty;
            var body = Child(root, "ProfileBody");
            var identity = Child(body, "DeviceIdentity");
            if (identity == null)
            {
                errorMessage = "ProfileBody/DeviceIdentity is missing.";
                return null;
            }
            if (!ushort.TryParse(Attribute(identity, "vendorId"), out var vendorId) || !uint.TryParse(Attribute(identity, "deviceId"), out var deviceId))
            {
                errorMessage = "DeviceIdentity needs a numeric vendorId and deviceId.";
                return null;
            }
            var revision = Child(Child(root, "ProfileHeader"), "ProfileRevision")?.Value?.Trim();
            IODDVersion version;
            if (revision == "1.1")
            {
                version = IODDVersion._1_1;
            }
            else if (revision == "1.0.1" || revision == "1.0")
            {
                version = IODDVersion._1_0_1;
            }
            else
            {
                errorMessage = "Unsupported IODD version: " + revision;
                return null;
            }
            var variants = new DeviceVariantCollection_t();
            foreach (var variant in (Child(identity, "DeviceVariantCollection")?.Elements() ?? Enumerable.Empty<XElement>()).Where(x => x.Name.LocalName == "DeviceVariant"))
            {
                variants.DeviceVariants.Add(new DeviceVariant_t
                {
                    ProductId = Attribute(variant, "productId"),
                    DeviceSymbol = Attribute(variant, "deviceSymbol"),
                    DeviceIcon = Attribute(variant, "deviceIcon"),
                    Name = Text(Child(variant, "Name"), texts),
                    Description = Text(Child(variant, "Description"), texts)
                });
            }
            var physicalLayer = root.Descendants().FirstOrDefault(x => x.Name.LocalName == "PhysicalLayer");
            var features = Child(Child(body, "DeviceFunction"), "Features");
            uint.TryParse(Attribute(physicalLayer, "minCycleTime"), out var minCycleTime);
            return new IOLinkDeviceDescription_t
            {
                DeviceBasicInfo = new DeviceBasicInfo_t
                {
                    VendorId = vendorId,
                    DeviceId = deviceId,
                    VendorName = Attribute(identity, "vendorName"),
                    DeviceName = Text(Child(identity, "DeviceName"), texts).Value,
                    DeviceFamily = Text(Child(identity, "DeviceFamily"), texts).Value,
                    VendorLogo = Attribute(Child(identity, "VendorLogo"), "name"),
                    IoddVersion = version,
                    MinCycleTime = minCycleTime,
                    DataStorageSupported = string.Equals(Attribute(features, "dataStorage"), "true", StringComparison.OrdinalIgnoreCase),
                    DeviceVariantCollection = variants
                }
            };
        }
    }
}
