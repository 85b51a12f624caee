namespace SolsaVel.DescriptionFile.Xml.ESI
{
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Xml;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    using SolsaVel.Common.Utility;
    using SolsaVel.Language;

    public static class EsiHandler
    {
        private static readonly Dictionary<string, XmlSerializer> _cacheXmlSerializerMap = new Dictionary<string, XmlSerializer>();

        /// <summary>
        /// _esiXmlReaderSettings 的快取，避免每次在讀檔時都重新產生一次。
        /// </summary>
        private static readonly XmlReaderSettings _esiXmlReaderSettings = GetEsiXmlReaderSettings();

        /// <summary>
        /// 取得該 ESI 檔含 Reference 的所有路徑
        /// </summary>
        public static List<string> GetAllReferencePath(string directoryName, EtherCATInfo etherCATInfo)
        {
            List<string> list = new List<string>();
            if (etherCATInfo.InfoReference != null)
            {
                foreach (string infoReference in etherCATInfo.InfoReference)
                {
                    MyResult<EtherCATModule> result = GetEtherCATModule(Path.Combine(directoryName, infoReference));
                    if (result.Result)
                    {
                        list.AddRange(GetAllReferencePath(result.ReturnValue));
                    }
                }

                list.AddRange(etherCATInfo.InfoReference);
            }

            if (etherCATInfo.Vendor.ItemElementName == ItemChoiceType.ImageFile16x14)
            {
                string imageFile16X14 = etherCATInfo.Vendor.Item as string;
                if (imageFile16X14 != null)
                {
                    list.Add(imageFile16X14);
                }
            }

            var imageFiles =
                etherCATInfo.Descriptions.Groups.Where(x => x.ItemElementName == ItemChoiceType2.ImageFile16x14)
                            .Select(x => x.Item as string);
            if (imageFiles.Any())
            {
                foreach (string imageFileName in imageFiles)
                {
                    list.Add(imageFileName);
                }
            }

            foreach (EtherCATInfoDescriptionsDevice device in etherCATInfo.Descriptions.Devices)
            {
                if (device.ItemElementName == ItemChoiceType6.ImageFile16x14)
                {
                    string deviceImage = device.Item as string;
                    if (deviceImage != null)
                    {
                        list.Add(deviceImage);
                    }
                }

                if (device.Profile != null)
                {
                    foreach (DeviceTypeProfile profile in device.Profile)
                    {
                        if (profile.Item is string customTagName)
                        {
                            list.Add(customTagName);
                        }

                        if (profile.Items1 != null)
                        {
                            foreach (object item in profile.Items1)
                            {
                                if (item is string customPath)
                                {
                                    list.Add(customPath);
                                }
                            }
                        }
                    }
                }
            }

            if (etherCATInfo.Descriptions.Modules != null)
            {
                foreach (EtherCATInfoDescriptionsModule module in etherCATInfo.Descriptions.Modules)
                {
                    if (module.ItemElementName == ItemChoiceType1.ImageFile16x14)
                    {
                        string moduleImage = module.Item as string;
                        if (moduleImage != null)
                        {
                            list.Add(moduleImage);
                        }
                    }

                    if (module.Profile != null)
                    {
                        if (module.Profile.Item is string moduleProfileTag)
                        {
                            list.Add(moduleProfileTag);
                        }

                        if (module.Profile.Items1 != null)
                        {
                            foreach (object moduleProfileitem in module.Profile.Items1)
                            {
                                if (moduleProfileitem is string moduleProfilePath)
                                {
                                    list.Add(moduleProfilePath);
                                }
                            }
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// 取得該 Module 檔的所有參照路徑
        /// </summary>
        public static List<string> GetAllReferencePath(EtherCATModule etherCATModule)
        {
            List<string> list = new List<string>();

            foreach (EtherCATModuleModule module in etherCATModule.Modules)
            {
                if (module.ItemElementName == ItemChoiceType1.ImageFile16x14)
                {
                    string moduleImage = module.Item as string;
                    if (moduleImage != null)
                    {
                        list.Add(moduleImage);
                    }
                }

                if (module.Profile != null)
                {
                    if (module.Profile.Item is string profileTag)
                    {
                        list.Add(profileTag);
                    }

                    if (module.Profile.Items1 != null)
                    {
                        foreach (object item in module.Profile.Items1)
                        {
                            if (item is string path)
                            {
                                list.Add(path);
                            }
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// 取得並驗證是否為 EtherCAT Option File.
        /// </summary>
        /// <param name="filePath">檔案路徑</param>
        public static MyResult<EtherCATInfo> GetEtherCATInfo(string filePath)
        {
            return GetEsiXmlInfo<EtherCATInfo>(filePath);
        }

        public static MyResult<EtherCATModule> GetEtherCATModule(string filePath)
        {
            return GetEsiXmlInfo<EtherCATModule>(filePath);
        }

        public static MyResult<EtherCATDict> GetEtherCATDict(string filePath)
        {
            return GetEsiXmlInfo<EtherCATDict>(filePath);
        }

        public static MyResult<EtherCATDiag> GetEtherCATDiag(string filePath)
        {
            return GetEsiXmlInfo<EtherCATDiag>(filePath);
        }

        private static MyResult<T> GetEsiXmlInfo<T>(string filePath)
        {
            if (File.Exists(filePath) == false)
            {
                return MyResult<T>.Failure(Message.FileNotFound + " : " + filePath);
            }

            XmlSerializer serializer;
            if (_cacheXmlSerializerMap.ContainsKey(typeof(T).FullName))
            {
                serializer = _cacheXmlSerializerMap[typeof(T).FullName];
            }
            else
            {
                serializer = new XmlSerializer(typeof(T));
                _cacheXmlSerializerMap.Add(typeof(T).FullName, serializer);
            }

            string errorMessage = null;

            using (XmlReader reader = XmlReader.Create(filePath, _esiXmlReaderSettings))
            {
                try
                {
                    object esiObject = serializer.Deserialize(reader);

                    if (esiObject is T esi)
                    {
                        return MyResult<T>.OK(esi);
                    }

                    return MyResult<T>.Failure($"Cannot transfer to \"{typeof(T)}\", {filePath}");
                }
                catch (InvalidOperationException ex)
                {
                    errorMessage = ex.Message + "\r\n" + ex.InnerException?.Message + "\r\n" + filePath;
                }
            }

            // 由於 SSI (Slave Static Information) Value 會遺漏 (無法產生), 因此改採鬆散的方式做轉換
            var result = GetEsiXmlInfoLoose<T>(filePath);
            if (result.Result)
            {
                return result;
            }

            return MyResult<T>.Failure(errorMessage);
        }

        private static MyResult<T> GetEsiXmlInfoLoose<T>(string filePath)
        {
            if (File.Exists(filePath) == false)
            {
                return MyResult<T>.Failure(Message.FileNotFound + " : " + filePath);
            }

            XmlSerializer serializer;
            if (_cacheXmlSerializerMap.ContainsKey(typeof(T).FullName))
            {
                serializer = _cacheXmlSerializerMap[typeof(T).FullName];
            }
            else
            {
                serializer = new XmlSerializer(typeof(T));
                _cacheXmlSerializerMap.Add(typeof(T).FullName, serializer);
            }

            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(filePath);
            }
            catch (XmlException ex)
            {
                return MyResult<T>.Failure(ex);
            }

            foreach (XmlNode textNode in doc.SelectNodes("//text()"))
            {
                textNode.InnerText = textNode.InnerText.TrimStart();
            }

            using (MemoryStream stream = new MemoryStream())
            {
                doc.Save(stream);
                stream.Flush();
                stream.Position = 0;

                using (XmlReader reader = XmlReader.Create(stream, _esiXmlReaderSettings))
                {
                    try
                    {
                        object esiObject = serializer.Deserialize(reader);

                        if (esiObject is T esi)
                        {
                            return MyResult<T>.OK(esi);
                        }

                        return MyResult<T>.Failure($"Cannot transfer to \"{typeof(T)}\", {filePath}");
                    }
                    catch (InvalidOperationException ex)
                    {
                        return MyResult<T>.Failure(ex.Message + "\r\n" + ex.InnerException?.Message + "\r\n" + filePath);
                    }
                }
            }
        }

        // 讀取並且建立 ESI XmlReaderSettings
        private static XmlReaderSettings GetEsiXmlReaderSettings()
        {
            Dictionary<string, XmlSchema> schemaList = new Dictionary<string, XmlSchema>();
            Assembly assembly = Assembly.GetExecutingAssembly();

            foreach (string resourceName in assembly.GetManifestResourceNames())
            {
                string[] names = resourceName.Split('.');

                if (resourceName.Contains("V1011"))
                {
                    if (names[names.Length - 1].Equals("xsd", StringComparison.OrdinalIgnoreCase))
                    {
                        using (Stream stream = assembly.GetManifestResourceStream(resourceName))
                        {
                            XmlSchema schema = XmlSchema.Read(stream, null);
                            string key = names[names.Length - 2] + "." + names[names.Length - 1];

                            schemaList.Add(key, schema);
                        }
                    }
                }
            }

            XmlSchemaSet schemaSet = new XmlSchemaSet();

            foreach (string key in schemaList.Keys)
            {
                XmlSchema schema = schemaList[key];

                foreach (XmlSchemaObject schemaObj in schema.Includes)
                {
                    XmlSchemaInclude include = schemaObj as XmlSchemaInclude;

                    if (include != null)
                    {
                        if (schemaList.TryGetValue(include.SchemaLocation, out XmlSchema val))
                        {
                            include.Schema = val;
                        }
                    }
                }

                schemaSet.Add(schema);
            }

            XmlReaderSettings settings = new XmlReaderSettings()
                                         {
                                             IgnoreComments = true,
                                             IgnoreWhitespace = true,
                                             Schemas = schemaSet,
                                             ValidationType = ValidationType.Schema,
                                             ValidationFlags = XmlSchemaValidationFlags.ProcessInlineSchema
                                                               | XmlSchemaValidationFlags.ReportValidationWarnings
                                                               | XmlSchemaValidationFlags.ProcessIdentityConstraints
                                                               | XmlSchemaValidationFlags.AllowXmlAttributes
                                         };

            return settings;
        }
    }

    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class EtherCATDiag
    {
        private DiagnosticsType diagMessagesField;

        private string versionField;

        public DiagnosticsType DiagMessages
        {
            get => this.diagMessagesField;
            set => this.diagMessagesField = value;
        }

        [XmlAttribute()]
        public string Version
        {
            get => this.versionField;
            set => this.versionField = value;
        }
    }

    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class DiagnosticsType
    {
        private EnumInfoType[] diagResetField;

        private EnumInfoType[] diagReactionField;

        private EnumInfoType[] diagTypeField;

        private DiagnosticsTypeDiagMessage[] diagMessageField;

        [XmlElement("DiagReset")]
        public EnumInfoType[] DiagReset
        {
            get => this.diagResetField;
            set => this.diagResetField = value;
        }

        [XmlElement("DiagReaction")]
        public EnumInfoType[] DiagReaction
        {
            get => this.diagReactionField;
            set => this.diagReactionField = value;
        }

        [XmlElement("DiagType")]
        public EnumInfoType[] DiagType
        {
            get => this.diagTypeField;
            set => this.diagTypeField = value;
        }

        [XmlElement("DiagMessage")]
        public DiagnosticsTypeDiagMessage[] DiagMessage
        {
            get => this.diagMessageField;
            set => this.diagMessageField = value;
        }
    }

    /// <summary>
    /// EtherCAT Diag Enum 元素
    /// </summary>
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class EnumInfoType
    {
        private NameType[] textField;

        private string enumField;

        private NameType[] commentField;

        [XmlElement("Text")]
        public NameType[] Text
        {
            get => this.textField;
            set => this.textField = value;
        }

        public string Enum
        {
            get => this.enumField;
            set => this.enumField = value;
        }

        [XmlElement("Comment")]
        public NameType[] Comment
        {
            get => this.commentField;
            set => this.commentField = value;
        }
    }

    /// <summary>
    /// 包含語言與文章 (多語系)
    /// </summary>
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class NameType
    {
        private string lcIdField;

        private string valueField;

        public NameType()
        {
            this.lcIdField = "1033";
        }

        /// <summary>
        /// 語言系統代碼
        /// </summary>
        [XmlAttribute(DataType = "integer")]
        [DefaultValue("1033")]
        public string LcId
        {
            get => this.lcIdField;
            set => this.lcIdField = value;
        }

        [XmlText()]
        public string Value
        {
            get => this.valueField;
            set => this.valueField = value;
        }
    }

    /// <summary>
    /// EtherCAT Diag 清單單項
    /// </summary>
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class DiagnosticsTypeDiagMessage
    {
        private string textIdField;

        private NameType[] messageTextField;

        private NameType[] descriptionField;

        private DiagnosticsTypeDiagMessageFlags flagsField;

        private DiagnosticsTypeDiagMessageCauseRemedy[] causeRemedyField;

        private NameType[] infoField;

        private NameType[] hintField;

        private NameType[] uRLField;

        /// <summary>
        /// 訊息編號
        /// </summary>
        public string TextId
        {
            get => this.textIdField;
            set => this.textIdField = value;
        }

        /// <summary>
        /// 錯誤訊息
        /// </summary>
        [XmlElement("MessageText")]
        public NameType[] MessageText
        {
            get => this.messageTextField;
            set => this.messageTextField = value;
        }

        /// <summary>
        /// 錯誤訊息詳細
        /// </summary>
        [XmlElement("Description")]
        public NameType[] Description
        {
            get => this.descriptionField;
            set => this.descriptionField = value;
        }

        public DiagnosticsTypeDiagMessageFlags Flags
        {
            get => this.flagsField;
            set => this.flagsField = value;
        }

        /// <summary>
        /// 解決方式
        /// </summary>
        [XmlElement("CauseRemedy")]
        public DiagnosticsTypeDiagMessageCauseRemedy[] CauseRemedy
        {
            get => this.causeRemedyField;
            set => this.causeRemedyField = value;
        }

        [XmlElement("Info")]
        public NameType[] Info
        {
            get => this.infoField;
            set => this.infoField = value;
        }

        [XmlElement("Hint")]
        public NameType[] Hint
        {
            get => this.hintField;
            set => this.hintField = value;
        }

        /// <summary>
        /// 說明網址
        /// </summary>
        [XmlElement("URL")]
        public NameType[] URL
        {
            get => this.uRLField;
            set => this.uRLField = value;
        }
    }

    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class DiagnosticsTypeDiagMessageFlags
    {
        private DiagnosticsTypeDiagMessageFlagsDiagClass diagClassField;

        private bool diagClassFieldSpecified;

        private int diagResetField;

        private bool diagResetFieldSpecified;

        private int diagReactionField;

        private bool diagReactionFieldSpecified;

        private int diagTypeField;

        private bool diagTypeFieldSpecified;

        public DiagnosticsTypeDiagMessageFlagsDiagClass DiagClass
        {
            get => this.diagClassField;
            set => this.diagClassField = value;
        }

        [XmlIgnore()]
        public bool DiagClassSpecified
        {
            get => this.diagClassFieldSpecified;
            set => this.diagClassFieldSpecified = value;
        }

        public int DiagReset
        {
            get => this.diagResetField;
            set => this.diagResetField = value;
        }

        [XmlIgnore()]
        public bool DiagResetSpecified
        {
            get => this.diagResetFieldSpecified;
            set => this.diagResetFieldSpecified = value;
        }

        public int DiagReaction
        {
            get => this.diagReactionField;
            set => this.diagReactionField = value;
        }

        [XmlIgnore()]
        public bool DiagReactionSpecified
        {
            get => this.diagReactionFieldSpecified;
            set => this.diagReactionFieldSpecified = value;
        }

        public int DiagType
        {
            get => this.diagTypeField;
            set => this.diagTypeField = value;
        }

        [XmlIgnore()]
        public bool DiagTypeSpecified
        {
            get => this.diagTypeFieldSpecified;
            set => this.diagTypeFieldSpecified = value;
        }
    }

    /// <summary>
    /// EtherCAT Diag 清單單向項的 [解決方式]
    /// </summary>
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class DiagnosticsTypeDiagMessageCauseRemedy
    {
        private DiagnosticsTypeDiagMessageCauseRemedyCause[] causeField;

        private DiagnosticsTypeDiagMessageCauseRemedyRemedy[] remedyField;

        private string idxField;

        [XmlElement("Cause")]
        public DiagnosticsTypeDiagMessageCauseRemedyCause[] Cause
        {
            get => this.causeField;
            set => this.causeField = value;
        }

        [XmlElement("Remedy")]
        public DiagnosticsTypeDiagMessageCauseRemedyRemedy[] Remedy
        {
            get => this.remedyField;
            set => this.remedyField = value;
        }

        [XmlAttribute()]
        public string Idx
        {
            get => this.idxField;
            set => this.idxField = value;
        }
    }

    /// <summary>
    /// EtherCAT Diag 清單單項的 [解決方式] 的 [可能原因] 項
    /// </summary>
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class DiagnosticsTypeDiagMessageCauseRemedyCause : NameType
    {
    }

    /// <summary>
    /// EtherCAT Diag 清單單項的 [解決方式] 的 [解決方案] 項
    /// </summary>
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class DiagnosticsTypeDiagMessageCauseRemedyRemedy : NameType
    {
    }

    /// <summary>
    /// Slave Dictionary Mapping 用
    /// </summary>
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class EtherCATDict
    {
        private DictionaryType dictionaryField;

        private string versionField;

        public DictionaryType Dictionary
        {
            get => this.dictionaryField;
            set => this.dictionaryField = value;
        }

        [XmlAttribute()]
        public string Version
        {
            get => this.versionField;
            set => this.versionField = value;
        }
    }

    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class DictionaryType
    {
        private UnitTypeType[] unitTypesField;

        private DataTypeType[] dataTypesField;

        private ObjectType[] objectsField;

        [XmlArrayItem("UnitType", IsNullable = false)]
        public UnitTypeType[] UnitTypes
        {
            get => this.unitTypesField;
            set => this.unitTypesField = value;
        }

        [XmlArrayItem("DataType", IsNullable = false)]
        public DataTypeType[] DataTypes
        {
            get => this.dataTypesField;
            set => this.dataTypesField = value;
        }

        [XmlArrayItem("Object", IsNullable = false)]
        public ObjectType[] Objects
        {
            get => this.objectsField;
            set => this.objectsField = value;
        }
    }

    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class UnitTypeType
    {
        private string notationIndexField;

        private string indexField;

        private string nameField;

        private string symbolField;

        public string NotationIndex
        {
            get => this.notationIndexField;
            set => this.notationIndexField = value;
        }

        public string Index
        {
            get => this.indexField;
            set => this.indexField = value;
        }

        public string Name
        {
            get => this.nameField;
            set => this.nameField = value;
        }

        public string Symbol
        {
            get => this.symbolField;
            set => this.symbolField = value;
        }
    }

    /// <summary>
    /// EtherCAT Dict Mapping DataType
    /// </summary>
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class DataTypeType
    {
        private string indexField;

        private string nameField;

        private string baseTypeField;

        private NameType[] commentField;

        private int bitSizeField;

        private object[] itemsField;

        private PropertyType[] propertiesField;

        private DataTypeTypeXml xmlField;

        public string Index
        {
            get => this.indexField;
            set => this.indexField = value;
        }

        public string Name
        {
            get => this.nameField;
            set => this.nameField = value;
        }

        /// <summary>
        /// 資料型態 (如 BOOLEAN, BIT1 ~ BIT64, BITARR 8 ~ BITARR 64, INTEGER8 ~ INTEGER64, UNSIGNED8 ~ UNSIGNED64, REAL32 ~ REAL64, VisibleString, STRING, WSTRING, DOMAIN)
        /// </summary>
        public string BaseType
        {
            get => this.baseTypeField;
            set => this.baseTypeField = value;
        }

        [XmlElement("Comment")]
        public NameType[] Comment
        {
            get => this.commentField;
            set => this.commentField = value;
        }

        /// <summary>
        /// BitSize
        /// </summary>
        public int BitSize
        {
            get => this.bitSizeField;
            set => this.bitSizeField = value;
        }

        [XmlElement("ArrayInfo", typeof(ArrayInfoType))]
        [XmlElement("EnumInfo", typeof(EnumInfoType))]
        [XmlElement("SubItem", typeof(SubItemType))]
        public object[] Items
        {
            get => this.itemsField;
            set => this.itemsField = value;
        }

        [XmlArrayItem("Property", IsNullable = false)]
        public PropertyType[] Properties
        {
            get => this.propertiesField;
            set => this.propertiesField = value;
        }

        public DataTypeTypeXml Xml
        {
            get => this.xmlField;
            set => this.xmlField = value;
        }
    }

    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class ArrayInfoType
    {
        private string lBoundField;

        private string elementsField;

        [XmlElement(DataType = "integer")]
        public string LBound
        {
            get => this.lBoundField;
            set => this.lBoundField = value;
        }

        [XmlElement(DataType = "integer")]
        public string Elements
        {
            get => this.elementsField;
            set => this.elementsField = value;
        }
    }

    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class SubItemType
    {
        private string subIdxField;

        private string nameField;

        private NameType[] displayNameField;

        private string typeField;

        private NameType[] commentField;

        private int bitSizeField;

        private int bitOffsField;

        private object[] itemsField;

        private ItemsChoiceType[] itemsElementNameField;

        private SubItemTypeFlags flagsField;

        private PropertyType[] propertyField;

        private SubItemTypeXml xmlField;

        public string SubIdx
        {
            get => this.subIdxField;
            set => this.subIdxField = value;
        }

        public string Name
        {
            get => this.nameField;
            set => this.nameField = value;
        }

        [XmlElement("DisplayName")]
        public NameType[] DisplayName
        {
            get => this.displayNameField;
            set => this.displayNameField = value;
        }

        public string Type
        {
            get => this.typeField;
            set => this.typeField = value;
        }

        [XmlElement("Comment")]
        public NameType[] Comment
        {
            get => this.commentField;
            set => this.commentField = value;
        }

        public int BitSize
        {
            get => this.bitSizeField;
            set => this.bitSizeField = value;
        }

        public int BitOffs
        {
            get => this.bitOffsField;
            set => this.bitOffsField = value;
        }

        [XmlElement("DefaultData", typeof(byte[]), DataType = "hexBinary")]
        [XmlElement("DefaultString", typeof(string))]
        [XmlElement("DefaultValue", typeof(string))]
        [XmlElement("MaxValue", typeof(string))]
        [XmlElement("MinValue", typeof(string))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public object[] Items
        {
            get => this.itemsField;
            set => this.itemsField = value;
        }

        [XmlElement("ItemsElementName")]
        [XmlIgnore()]
        public ItemsChoiceType[] ItemsElementName
        {
            get => this.itemsElementNameField;
            set => this.itemsElementNameField = value;
        }

        public SubItemTypeFlags Flags
        {
            get => this.flagsField;
            set => this.flagsField = value;
        }

        [XmlElement("Property")]
        public PropertyType[] Property
        {
            get => this.propertyField;
            set => this.propertyField = value;
        }

        public SubItemTypeXml Xml
        {
            get => this.xmlField;
            set => this.xmlField = value;
        }
    }

    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [GeneratedCode("xsd", "4.8.3928.0")]
    public class SubItemTypeFlags
    {
        private SubItemTypeFlagsAccess accessField;

        private SubItemTypeFlagsCategory categoryField;

        private bool categoryFieldSpecified;

        private SubItemTypeFlagsPdoMapping pdoMappingField;

        private bool pdoMappingFieldSpecified;

        private SubItemTypeFlagsSafetyMapping safetyMappingField;

        private bool safetyMappingFieldSpecified;

        private string attributeField;

        private int backupField;

        private bool backupFieldSpecified;

        private int settingField;

        private bool settingFieldSpecified;

        public SubItemTypeFlagsAccess Access
        {
            get => this.accessField;
            set => this.accessField = value;
        }

        public SubItemTypeFlagsCategory Category
        {
            get => this.categoryField;
            set => this.categoryField = value;
        }

        [XmlIgnore()]
        public bool CategorySpecified
        {
            get => this.categoryFieldSpecified;
            set => this.categoryFieldSpecified = value;
        }

        public SubItemTypeFlagsPdoMapping PdoMapping
        {
            get => this.pdoMappingField;
            set => this.pdoMappingField = value;
        }

        [XmlIgnore()]
        public bool PdoMappingSpecified
        {
            get => this.pdoMappingFieldSpecified;
            set => this.pdoMappingFieldSpecified = value;
        }

        public SubItemTypeFlagsSafetyMapping SafetyMapping
        {
            get => this.safetyMappingField;
            set => this.safetyMappingField = value;
        }

        [XmlIgnore()]
        public bool SafetyMappingSpecified
        {
            get => this.safetyMappingFieldSpecified;
            set => this.safetyMappingFieldSpecified = value;
        }

        public string Attribute
        {
            get => this.attributeField;
            set => this.attributeField = value;
        }

        public int Backup
        {
            get => this.backupField;
            set => this.backupField = value;
        }

        [XmlIgnore()]
        public bool BackupSpecified
        {
            get => this.backupFieldSpecified;
            set => this.backupFieldSpecified = value;
        }

        public int Setting
        {
            get => this.settingField;
            set => this.settingField = value;
        }

        [XmlIgnore()]
        public bool SettingSpecified
        {
            get => this.settingFieldSpecified;
            set => this.settingFieldSpecified = value;
        }
    }
}
