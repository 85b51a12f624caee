// Stand-in for the TEConcept IO-Link/IODD library: reads IODD files (IO-Link device descriptions,
// IODD 1.0.1 and 1.1) into IOLinkDeviceDescription_t.
using System;
using System.Collections.Generic;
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
            var description = new IOLinkDeviceDescription_t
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
                    DeviceVariantCollection = variants,
                    VendorUrl = Attribute(identity, "vendorURL"),
                    SioSupported = string.Equals(Attribute(physicalLayer, "sioSupported"), "true", StringComparison.OrdinalIgnoreCase),
                    IsduSupported = true
                }
            };
            ReadFunction(Child(body, "DeviceFunction"), texts, description);
            return description;
        }

        private static IEnumerable<XElement> Children(XElement element, string name) => element?.Elements().Where(x => x.Name.LocalName == name) ?? Enumerable.Empty<XElement>();

        /// <summary>
        /// Reads the variables, the process data and the events of the device.
        /// </summary>
        private static void ReadFunction(XElement function, TextLanguage_t texts, IOLinkDeviceDescription_t description)
        {
            var datatypes = Children(Child(function, "DatatypeCollection"), "Datatype").Where(x => Attribute(x, "id") != null).ToDictionary(x => Attribute(x, "id"));
            var variablesById = new Dictionary<string, Variable_t>();
            // The variables are offered under one menu.
            var parameterMenu = new Models.MenuModel_t { Name = new Text_t { Value = "Parameter" } };
            foreach (var element in Children(Child(function, "VariableCollection"), "Variable"))
            {
                ushort.TryParse(Attribute(element, "index"), out var index);
                var variable = new Variable_t
                {
                    Index = index,
                    Name = Text(Child(element, "Name"), texts),
                    AccessRights = ReadAccess(Attribute(element, "accessRights")),
                    Datatype = ReadDatatype(element, datatypes, texts)
                };
                if (variable.Datatype == null)
                {
                    continue;
                }
                description.VariableCollection.Variables.Add(variable);
                variablesById[Attribute(element, "id") ?? string.Empty] = variable;
                parameterMenu.Children.Add(new Models.VariableModel_t(variable));
            }
            if (parameterMenu.CanExpand())
            {
                description.Menus.Add(parameterMenu);
            }
            foreach (var element in Children(Child(function, "ProcessDataCollection"), "ProcessData"))
            {
                var processData = new ProcessData_t { Id = Attribute(element, "id") };
                var condition = Child(element, "Condition");
                if (condition != null)
                {
                    processData.Condition.Value = Attribute(condition, "value");
                    if (variablesById.TryGetValue(Attribute(condition, "variableId") ?? string.Empty, out var conditionVariable))
                    {
                        description.VariableCollection.ProcessDataCondition = conditionVariable;
                    }
                }
                processData.ProcessDataIn = ReadProcessData(Child(element, "ProcessDataIn"), datatypes, texts);
                processData.ProcessDataOut = ReadProcessData(Child(element, "ProcessDataOut"), datatypes, texts);
                description.ProcessDataCollection.Items.Add(processData);
            }
            foreach (var element in Children(Child(function, "EventCollection"), "Event"))
            {
                ushort.TryParse(Attribute(element, "code"), out var code);
                var type = Attribute(element, "type");
                description.EventCollection.Events.Add(new Event_t
                {
                    Code = code,
                    EventType = type == "Error" ? EventType.Error : type == "Warning" ? EventType.Warning : EventType.Notification,
                    Name = Text(Child(element, "Name"), texts),
                    Description = Text(Child(element, "Description"), texts)
                });
            }
        }

        private static Access ReadAccess(string accessRights)
        {
            switch (accessRights)
            {
                case "ro": return Access.ReadOnly;
                case "wo": return Access.WriteOnly;
                case "rw": return Access.ReadWrite;
                default: return Access.Unknown;
            }
        }

        private static ProcessDataInOut_t ReadProcessData(XElement element, Dictionary<string, XElement> datatypes, TextLanguage_t texts)
        {
            if (element == null)
            {
                return null;
            }
            ushort.TryParse(Attribute(element, "bitLength"), out var bitLength);
            return new ProcessDataInOut_t
            {
                Id = Attribute(element, "id"),
                BitLength = bitLength,
                Name = Text(Child(element, "Name"), texts),
                Datatype = ReadDatatype(element, datatypes, texts)
            };
        }

        /// <summary>
        /// The data type an element holds (Datatype, SimpleDatatype) or refers to (DatatypeRef);
        /// null for a type the model does not handle.
        /// </summary>
        private static Datatypes.Datatype_t ReadDatatype(XElement element, Dictionary<string, XElement> datatypes, TextLanguage_t texts)
        {
            var type = Child(element, "Datatype") ?? Child(element, "SimpleDatatype");
            var reference = Child(element, "DatatypeRef");
            if (type == null && reference != null)
            {
                datatypes.TryGetValue(Attribute(reference, "datatypeId") ?? string.Empty, out type);
            }
            if (type == null)
            {
                return null;
            }
            ushort.TryParse(Attribute(type, "bitLength"), out var bitLength);
            Datatypes.Datatype_t datatype;
            switch (Attribute(type, "type"))
            {
                case "BooleanT":
                    datatype = new Datatypes.Boolean_t();
                    break;
                case "UIntegerT":
                    datatype = new Datatypes.UInteger_t { BitLength = bitLength };
                    break;
                case "IntegerT":
                    datatype = new Datatypes.Integer_t { BitLength = bitLength };
                    break;
                case "RecordT":
                    var record = new Datatypes.Record_t { BitLength = bitLength };
                    foreach (var item in Children(type, "RecordItem"))
                    {
                        byte.TryParse(Attribute(item, "subindex"), out var subindex);
                        ushort.TryParse(Attribute(item, "bitOffset"), out var bitOffset);
                        var itemType = ReadDatatype(item, datatypes, texts);
                        if (itemType != null)
                        {
                            record.Items.Add(new RecordItem_t { Subindex = subindex, BitOffset = bitOffset, Name = Text(Child(item, "Name"), texts), Datatype = itemType });
                        }
                    }
                    datatype = record;
                    break;
                default:
                    return null;
            }
            foreach (var single in Children(type, "SingleValue"))
            {
                datatype.SingleValues.Add(new Datatypes.SingleValue_t { Value = Attribute(single, "value"), Name = Text(Child(single, "Name"), texts) });
            }
            foreach (var range in Children(type, "ValueRange"))
            {
                datatype.ValueRanges.Add(new Datatypes.ValueRange_t { LowerValue = Attribute(range, "lowerValue"), UpperValue = Attribute(range, "upperValue") });
            }
            return datatype;
        }
    }
}
