using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    /// <summary>
    /// The File section of a description file: who built it and in which languages.
    /// </summary>
    [Serializable]
    public class FileModel : IDataModel
    {
        public FileModel()
        {
            DDFDescrItems = new List<DDFDescrItemModel>();
            LangSupportItems = new List<LangSupportItemModel>();
        }

        public string BuilderVer { get; internal set; }
        public string DDFContentVer { get; internal set; }
        public string DDFSpecVer { get; internal set; }
        public string DescText { get; internal set; }
        public string Revision { get; internal set; }
        public DateTime BuilderDescr_CreateDateTime { get; internal set; }
        public DateTime BuilderDescr_ModDateTime { get; internal set; }
        public List<DDFDescrItemModel> DDFDescrItems { get; }
        public List<LangSupportItemModel> LangSupportItems { get; }
    }

    /// <summary>
    /// A language that the description file supports.
    /// </summary>
    [Serializable]
    public class LangSupportItemModel : IDataModel
    {
        public LangSupportItemModel()
        {
        }

        public string Name { get; internal set; }
        public string Extend { get; internal set; }
        public int LangID { get; internal set; }
    }

    /// <summary>
    /// The Product section of one firmware version of a description file.
    /// </summary>
    [Serializable]
    public class ProductModel : IDataModel
    {
        public ProductModel(bool isOrigVersion)
        {
            IsOrigVersion = isOrigVersion;
            DocumentItems = new List<DocumentItemModel>();
            InfoGroups = new List<InfoGroupModel>();
            HWDescrItems = new List<HWDescrItemModel>();
            HWDescrModels = new List<HWDescrModelModel>();
            InDescrItems = new List<IODescrItemModel>();
            OutDescrItems = new List<IODescrItemModel>();
        }

        public bool IsOrigVersion { get; }

        public string ProdCate { get; internal set; }
        /// <summary>The product category as its enum (used by the PLC device, 123).</summary>
        public ProdCate ProdCategory => TypeHelper.ToProdCate(ProdCate);
        public string ProdClass { get; internal set; }

        /// <summary>The product class as its four-digit code.</summary>
        public string ProdClassCode => TypeHelper.ToProdClassCode(ProdClass);

        public PelreLin.DranoVel.ProjectFile.Latest.ProductClassCode ProductClass => TypeHelper.ToProdClass(ProdClass);

        public string ProdCode { get; internal set; }
        public string ProdGroup { get; internal set; }
        public string ProdLevel { get; internal set; }
        public string ProdSeries { get; internal set; }
        public string ProdSubseries { get; internal set; }
        public string ProdType { get; internal set; }
        public string SerialNumber { get; internal set; }
        public string VendorCode { get; internal set; }
        public int? CheckUnit { get; internal set; }
        public int? ProdaliasLen { get; internal set; }
        public string PowerId { get; internal set; }
        /// <summary>Whether the drive takes extension (communication) cards ("IsExtCardAble" of ProdDescr).</summary>
        public bool IsExtCardAble { get; internal set; }
        public string VoltPhase { get; internal set; }
        public string ProdBriefName { get; internal set; }
        public string ProdBriefName_CHS { get; internal set; }
        public string ProdBriefName_CHT { get; internal set; }
        public string ProdClassName { get; internal set; }
        public string ProdClassName_CHS { get; internal set; }
        public string ProdClassName_CHT { get; internal set; }
        public string ProdDescrName { get; internal set; }
        public string ProdDescrName_CHS { get; internal set; }
        public string ProdDescrName_CHT { get; internal set; }
        public string ProdFuncName { get; internal set; }
        public string ProdFuncName_CHS { get; internal set; }
        public string ProdFuncName_CHT { get; internal set; }
        public string ProdSpecName { get; internal set; }
        public string ProdSpecName_CHS { get; internal set; }
        public string ProdSpecName_CHT { get; internal set; }
        public string CommentName { get; internal set; }
        public string CommentName_CHS { get; internal set; }
        public string CommentName_CHT { get; internal set; }
        public int? IOPoint { get; internal set; }
        public int ProdAxisNum { get; internal set; }
        public int? ProdParamBak { get; internal set; }
        public int? ProdProgAble { get; internal set; }
        public int SlotNumber { get; internal set; }
        public List<DocumentItemModel> DocumentItems { get; }
        public List<InfoGroupModel> InfoGroups { get; }
        public string ProdIcon { get; internal set; }
        public string ProdNetIcon { get; internal set; }
        public string ProdSimIcon { get; internal set; }
        public int CurrentConsumption { get; internal set; }
        public int ExtCurrentConsumption { get; internal set; }
        public int? ProdHeight { get; internal set; }
        public int? ProdLength { get; internal set; }
        public int? ProdWeight { get; internal set; }
        public int ProdWidth { get; internal set; }
        public string ASReadBeginAddr { get; internal set; }
        public string ASWriteBeginAddr { get; internal set; }
        public int MaxParamLength { get; internal set; }
        public int DEReadLen { get; internal set; }
        public int DEReadLenMax { get; internal set; }
        public int DEReadLenMin { get; internal set; }
        public int DEWriteLen { get; internal set; }
        public int DEWriteLenMax { get; internal set; }
        public int DEWriteLenMin { get; internal set; }
        public int InDataDescQuan { get; internal set; }
        public int OutDataDescQuan { get; internal set; }
        public List<HWDescrItemModel> HWDescrItems { get; }
        public List<HWDescrModelModel> HWDescrModels { get; }
        public List<IODescrItemModel> InDescrItems { get; }
        public List<IODescrItemModel> OutDescrItems { get; }
        public string MaxParamToD { get; internal set; }
        public int NodeType { get; internal set; }
        public int CommModMaxQuan { get; internal set; }
        public int ExtCard { get; internal set; }
        public int ExtCardMaxQuan { get; internal set; }
        public int? FieldDevice { get; internal set; }
        public int? HighSpeedMod { get; internal set; }
        public int? HighSpeedModQuan { get; internal set; }
        public int? InstMainRack { get; internal set; }
        public int? IsRackEnb { get; internal set; }
        public int? LocationType { get; internal set; }

        /// <summary>Whether the description file's LocationType (InstallLimit) is the given type (093).</summary>
        public bool IsLocationType(PelreLin.DranoVel.Product.DescriptionFile.LocationType type) => LocationType == (int)type;
        public int LSlotQuan { get; internal set; }
        public int? MaxRack { get; internal set; }
        public int? RackType { get; internal set; }
        public int RemModRMaxQuan { get; internal set; }
        public int RSlotQuan { get; internal set; }
        public int? SupportInReg { get; internal set; }
        public int? SupportOutReg { get; internal set; }
        public int? SetupPos { get; internal set; }
        public string MonitorMapping { get; internal set; }
        public string MonitorValue { get; internal set; }
        public OscilloscopeModel Oscilloscope { get; internal set; }

        public ProjectFile.Latest.HWProductFunction ProductFunction { get => TypeHelper.ToProdFunc(ProdFuncName); }

        /// <summary>
        /// The product description in the given language; the one without a language suffix for ab.
        /// </summary>
        public string GetProdDescrName(LanguageType lang)
        {
            return lang == LanguageType.ab ? ProdDescrName : this.GetMultiLangDict("ProdDescrName")[lang];
        }

        /// <summary>
        /// The comment name in the given language; the one without a language suffix for ab.
        /// </summary>
        public string GetCommentName(LanguageType lang)
        {
            return lang == LanguageType.ab ? CommentName : this.GetMultiLangDict("CommentName")[lang];
        }

        /// <summary>
        /// The titles of the documents (EDS files) of the given protocol.
        /// </summary>
        public List<string> GetDocumentTitles(ExtFileProtocolType protocolType)
        {
            return DocumentItems.Where(d => d.ExtFileProtocolType == protocolType).Select(d => d.Title).ToList();
        }

        /// <summary>
        /// The titles of the documents made for the given application series.
        /// </summary>
        public List<string> GetDocumentTitles(string appSeries)
        {
            return DocumentItems.Where(d => d.AppSeries == appSeries).Select(d => d.Title).ToList();
        }

        /// <summary>
        /// The titles of the documents for the given working mode.
        /// </summary>
        public List<string> GetDocumentTitles(WorkingMode workingMode)
        {
            return DocumentItems.Where(d => d.WorkingMode == workingMode).Select(d => d.Title).ToList();
        }
    }

    /// <summary>
    /// An item of a device information group.
    /// </summary>
    [Serializable]
    public class InfoItemModel : IDataModel
    {
        public InfoItemModel()
        {
        }

        public int Index { get; internal set; }
        public int Field { get; internal set; }
        public string Name { get; internal set; }
        public string Name_CHS { get; internal set; }
        public string Name_CHT { get; internal set; }
        public string ValueName { get; internal set; }
        public string ValueName_CHS { get; internal set; }
        public string ValueName_CHT { get; internal set; }
    }

    /// <summary>
    /// A communication port of the device.
    /// </summary>
    [Serializable]
    public class PortModel : IDataModel
    {
        public PortModel()
        {
            PortItems = new List<PortItemModel>();
        }

        public int IsFwdEnb { get; internal set; }
        public int IsPortScanEnb { get; internal set; }
        public string Name { get; internal set; }
        public string Name_CHS { get; internal set; }
        public string Name_CHT { get; internal set; }
        public int? PortId { get; internal set; }
        public int? DefItemNum { get; internal set; }
        public int? IsQIPPortEnb { get; internal set; }
        public int? IsQIPProtEnb { get; internal set; }
        public int? ScanTableQuan { get; internal set; }
        public List<PortItemModel> PortItems { get; }
        public bool IsDefPCCommPort { get; internal set; }
    }

    /// <summary>
    /// A protocol setting of a communication port.
    /// </summary>
    [Serializable]
    public class PortItemModel : IDataModel
    {
        public PortItemModel()
        {
        }

        public string InterfaceType { get; internal set; }
        public string ProtocolType { get; internal set; }
        public string DefIPNum { get; internal set; }
        public string DefSubMask { get; internal set; }
        public string DefGateway { get; internal set; }
        public string RTUMapping { get; internal set; }
        public string SupportedBauds { get; internal set; }
        public int? DefIPMode { get; internal set; }
        public int? DefPortNum { get; internal set; }
        public int? DefStationNum { get; internal set; }
        public int? TCPConQua1 { get; internal set; }
        public int? TCPConQua2 { get; internal set; }
        public int? CIPConQua1 { get; internal set; }
        public int? CIPConQua2 { get; internal set; }
        public int? CIPConQuan1 { get; internal set; }
        public int? CIPConQuan2 { get; internal set; }
        public int? SlaveRespMaxMs { get; internal set; }
        public int? TCPConQuaGroup { get; internal set; }
        public int? RPIMin { get; internal set; }
        public int? PPS { get; internal set; }
        public int? RPISupport { get; internal set; }
        public int? DefFormat { get; internal set; }
        public int? DefBaud { get; internal set; }
        public int? DataExchMaster { get; internal set; }
        public int? DEMaxItem { get; internal set; }
        public int? DefMode { get; internal set; }
        public int? LEDSupport { get; internal set; }
        public int? DEStructVer { get; internal set; }
    }

    /// <summary>
    /// The Exception section of one firmware version: warnings and errors.
    /// </summary>
    [Serializable]
    public class ExceptionModel : IDataModel
    {
        public ExceptionModel(bool isOrigVersion)
        {
            IsOrigVersion = isOrigVersion;
            WarningItems = new List<ErrorItemModel>();
            ErrorItems = new List<ErrorItemModel>();
        }

        public bool IsOrigVersion { get; }

        public string FWVer { get; internal set; }
        public List<ErrorItemModel> WarningItems { get; }
        public List<ErrorItemModel> ErrorItems { get; }

        /// <summary>
        /// The device record whose description file holds this section.
        /// </summary>
        public DeviceModel DeviceInfo { get; private set; }

        public void SetDeviceInfo(DeviceModel device)
        {
            DeviceInfo = device;
        }

        /// <summary>
        /// The error or warning items by the product type of the device they belong to (the
        /// device's ProdType; empty when no device is set). The two switches callers pass are
        /// kept by the section as given: every item of the section is listed.
        /// </summary>
        public Dictionary<string, List<ErrorItemModel>> GetItems(ExceptionType type, bool includeAll, bool useLanguage)
        {
            var items = type == ExceptionType.Warning ? WarningItems : ErrorItems;
            return new Dictionary<string, List<ErrorItemModel>> { { DeviceInfo?.ProdType ?? string.Empty, items } };
        }

        /// <summary>
        /// The error items of the section with the product type of their device (as GetItems keys
        /// them); the system error information of a controller lists these.
        /// </summary>
        public KeyValuePair<string, List<ErrorItemModel>> GetPlcErrorItems()
        {
            return new KeyValuePair<string, List<ErrorItemModel>>(DeviceInfo?.ProdType ?? string.Empty, ErrorItems);
        }
    }
}
