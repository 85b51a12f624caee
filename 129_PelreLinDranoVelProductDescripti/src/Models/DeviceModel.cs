/*
 * Represents one device row in a DeviceDbModel and fills it from one of three sources: a stored
 * XML device element, an existing DeviceModel, or a parsed DdfFileModel. Creating an instance adds
 * it to the database's DeviceList, so it belongs to that database from the start. Raw values are
 * kept as strings or ints, and the typed views (node type, class, function, category, setup
 * position, language dictionaries) are converted through TypeHelper and Utility on every read.
 * Ports and documents are not stored here; they are found by filtering the database lists on this
 * device's UniqueId. SetParentId reads values that a SetValue call fills, so it runs after one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    [Serializable]
    public class DeviceModel : IDbDataModel
    {
        /// <summary>
        /// The id is computed over the devices already in DeviceList before this instance is added,
        /// so the new device is not counted in its own id calculation; the two steps must stay in
        /// this order.
        /// </summary>
        public DeviceModel(DeviceDbModel deviceDb)
        {
            DB = deviceDb;
            UniqueId = Utility.GetNextUniqueId(deviceDb.DeviceList.Cast<IDbDataModel>());
            deviceDb.DeviceList.Add(this);
        }

        #region IDbDataModel Members

        /// <summary>
        /// Assigned once in the constructor and read-only afterwards. Ports and documents point to
        /// their device through this value.
        /// </summary>
        public int UniqueId
        {
            get;
        }

        /// <summary>
        /// Set by SetParentId only when the device has no subseries; otherwise it keeps its
        /// previous value.
        /// </summary>
        public int? ParentSeriesId
        {
            get;
            internal set;
        }

        /// <summary>
        /// Set by SetParentId only when ProdSubseries is non-empty.
        /// </summary>
        public int? ParentSubseriesId
        {
            get;
            internal set;
        }

        public IDbModel DB
        {
            get;
            internal set;
        }

        /// <summary>
        /// Returns null when DB holds a different IDbModel type, and PortList and DocumentList then
        /// fail on access.
        /// </summary>
        public DeviceDbModel DeviceDb
        {
            get
            {
                return this.DB as DeviceDbModel;
            }
        }

        #endregion

        #region 內部專用Property

        /// <summary>
        /// Raw text form behind IsUserImport, which reads and writes it through TypeHelper
        /// conversions.
        /// </summary>
        internal string UserImport
        {
            get;
            set;
        }

        /// <summary>
        /// Raw number behind ProductNodeType. It is filled from the NodeType attribute or copied
        /// from the DDF product.
        /// </summary>
        internal int NodeType
        {
            get;
            set;
        }

        /// <summary>
        /// Stays null when the SetupPos attribute is absent; SetupPosition converts it on each
        /// read.
        /// </summary>
        internal int? SetupPos
        {
            get;
            set;
        }

        /// <summary>
        /// The _CHS and _CHT properties hold per-language variants of the matching base name. The
        /// Descr and Brief variants are collected into ProdDescrNames and ProdBriefNames through
        /// the name string passed to Utility.GetMultiLangDict.
        /// </summary>
        internal string ProdDescrName_CHS
        {
            get;
            set;
        }

        internal string ProdDescrName_CHT
        {
            get;
            set;
        }

        internal string ProdBriefName_CHS
        {
            get;
            set;
        }

        internal string ProdBriefName_CHT
        {
            get;
            set;
        }

        internal string ProdSpecName_CHS
        {
            get;
            set;
        }

        internal string ProdSpecName_CHT
        {
            get;
            set;
        }

        #endregion

        #region 欄位

        public string DdfName
        {
            get;
            internal set;
        }

        public string ProdCate
        {
            get;
            internal set;
        }

        public string ProdClass
        {
            get;
            internal set;
        }

        /// <summary>
        /// Read as stored from XML, but recomputed from ProdClass with TypeHelper.ToProdClassCode
        /// when filled from a DDF.
        /// </summary>
        public string ProdClassCode
        {
            get;
            internal set;
        }

        public string ProdSeries
        {
            get;
            internal set;
        }

        public string ProdSubseries
        {
            get;
            internal set;
        }

        /// <summary>
        /// When filled from a DDF this is the last entry of Versions, for example "2.0" from
        /// "1.0|2.0".
        /// </summary>
        public string LatestVer
        {
            get;
            internal set;
        }

        /// <summary>
        /// 版本列表, 用'|'間隔
        /// </summary>
        public string VersionList
        {
            get;
            internal set;
        }

        /// <summary>
        /// Holds the text "True" or "False" when filled from a DDF; from XML it holds whatever text
        /// the attribute contains.
        /// </summary>
        public string HasParameter
        {
            get;
            internal set;
        }

        public string ProdType
        {
            get;
            internal set;
        }

        public string ProdCode
        {
            get;
            internal set;
        }

        public string SerialNumber
        {
            get;
            internal set;
        }

        public string ProdFuncName
        {
            get;
            internal set;
        }

        public string DDFContentVer
        {
            get;
            internal set;
        }

        public string ProdLevel
        {
            get;
            internal set;
        }

        public string ProdDescrName
        {
            get;
            internal set;
        }

        public string ProdBriefName
        {
            get;
            internal set;
        }

        public string ProdSpecName
        {
            get;
            internal set;
        }

        /// <summary>
        /// This and DefPCCommPortId come from the Communication section's OrigVersion element. They
        /// stay null when that element or its Port child is missing.
        /// </summary>
        public string CommunicationFWVer
        {
            get;
            internal set;
        }

        public int? DefPCCommPortId
        {
            get;
            internal set;
        }

        #endregion


        /// <summary>
        /// Converts UserImport on each read, and setting it rewrites UserImport through
        /// TypeHelper.ConvertToString.
        /// </summary>
        public bool IsUserImport { get => TypeHelper.ConvertToBool(UserImport); internal set => UserImport = TypeHelper.ConvertToString(value); } 
        /// <summary>
        /// Splits VersionList on '|', so "1.0|1.1|2.0" gives three entries, and returns an empty
        /// list for null or empty text. A new list is built on each read, so adding to the returned
        /// list does not change VersionList; assign the property to change it.
        /// </summary>
        public List<string> Versions { get => string.IsNullOrEmpty(VersionList) ? new List<string>() : VersionList.Split('|').ToList(); internal set => VersionList = string.Join("|", value); } 
        public ProductNodeType ProductNodeType { get => TypeHelper.ToNodeType(NodeType); } 
        public ProductClassCode ProductClass { get => TypeHelper.ToProdClass(ProdClass); } 
        public HWProductFunction ProductFunction { get => TypeHelper.ToProdFunc(ProdFuncName); } 
        public SetupPosition SetupPosition { get => TypeHelper.ToSetupPos(SetupPos); } 
        /// <summary>
        /// A device has a subseries only when ProdSubseries is neither null nor empty. This decides
        /// which parent id SetParentId assigns.
        /// </summary>
        public bool HasSubseries => !string.IsNullOrEmpty(ProdSubseries);
        /// <summary>
        /// Filters the database's shared port list on ParentDeviceId each time it is read. The
        /// result includes ports added later, but it is a new list, and changing it does not change
        /// the database.
        /// </summary>
        public List<PortDbModel> PortList { get => DeviceDb.PortList.Where(w => w.ParentDeviceId == UniqueId).ToList() ?? new List<PortDbModel>(); } 
        public List<DocumentDbModel> DocumentList { get => DeviceDb.DocumentList.Where(w => w.ParentDeviceId == UniqueId).ToList() ?? new List<DocumentDbModel>(); } 
        public ProdCate ProdCategory { get => TypeHelper.ToProdCate(ProdCate); } 
        public Dictionary<LanguageType, string> ProdDescrNames { get => Utility.GetMultiLangDict(this, "ProdDescrName"); } 
        public Dictionary<LanguageType, string> ProdBriefNames { get => Utility.GetMultiLangDict(this, "ProdBriefName"); } 
        /// <summary>
        /// Attributes read with .Value are required, and a missing one throws
        /// NullReferenceException. Attributes read with ?. are optional and become null when
        /// absent.
        /// </summary>
        internal void SetValue(System.Xml.Linq.XElement elemDevice) 
        {
            this.DdfName = elemDevice.Attribute("ddfName").Value;
            this.ProdCate = elemDevice.Attribute("ProdCate").Value;
            this.ProdClass = elemDevice.Attribute("ProdClass").Value;
            this.ProdClassCode = elemDevice.Attribute("ProdClassCode").Value;
            this.ProdSeries = elemDevice.Attribute("ProdSeries").Value;
            this.LatestVer = elemDevice.Attribute("LatestVer").Value;
            this.VersionList = elemDevice.Attribute("VersionList").Value;
            this.UserImport = elemDevice.Attribute("UserImport").Value;
            this.HasParameter = elemDevice.Attribute("HasParameter").Value;
            this.ProdType = elemDevice.Attribute("ProdType").Value;
            this.ProdCode = elemDevice.Attribute("ProdCode").Value;
            this.DDFContentVer = elemDevice.Attribute("DDFContentVer").Value;
            this.ProdFuncName = elemDevice.Attribute("ProdFuncName").Value;
            this.ProdDescrName = elemDevice.Attribute("ProdDescrName").Value;
            this.ProdDescrName_CHS = elemDevice.Attribute("ProdDescrName_CHS").Value;
            this.ProdDescrName_CHT = elemDevice.Attribute("ProdDescrName_CHT").Value;
            // NodeType is required and converted to int; SetupPos below is optional and converted
            // to a nullable int.
            this.NodeType = TypeHelper.ConvertToInt(elemDevice.Attribute("NodeType").Value);
            this.ProdSubseries = elemDevice.Attribute("ProdSubseries")?.Value;
            this.ProdLevel = elemDevice.Attribute("ProdLevel")?.Value;
            this.SerialNumber = elemDevice.Attribute("SerialNumber")?.Value;
            this.ProdBriefName = elemDevice.Attribute("ProdBriefName")?.Value;
            this.ProdBriefName_CHS = elemDevice.Attribute("ProdBriefName_CHS")?.Value;
            this.ProdBriefName_CHT = elemDevice.Attribute("ProdBriefName_CHT")?.Value;
            this.ProdSpecName = elemDevice.Attribute("ProdSpecName")?.Value;
            this.ProdSpecName_CHS = elemDevice.Attribute("ProdSpecName_CHS")?.Value;
            this.ProdSpecName_CHT = elemDevice.Attribute("ProdSpecName_CHT")?.Value;
            this.SetupPos = TypeHelper.ConvertToNullableInt(elemDevice.Attribute("SetupPos")?.Value);

            // The section element name comes from DdfSection.Communication.ToString(). A missing
            // section, OrigVersion or Port element leaves the communication values null instead of
            // throwing.
            var elemComm = elemDevice.Element(DdfSection.Communication.ToString())?.Element("OrigVersion");
            var elemPort = elemComm?.Element("Port");
            this.CommunicationFWVer = elemComm?.Attribute("FWVer")?.Value;
            this.DefPCCommPortId = TypeHelper.ConvertToNullableInt(elemPort?.Attribute("DefPCCommPortId")?.Value);
        }

        /// <summary>
        /// DDF轉入時, 使用原本Device Model的資料
        /// </summary>
        /// <param name="oldDevice"></param>
        internal void SetValue(DeviceModel oldDevice)
        {
            // UserImport and VersionList are copied through IsUserImport and Versions, so they
            // pass through the same conversions as any other write. ParentSeriesId,
            // ParentSubseriesId, UniqueId and DB are not copied.
            this.IsUserImport = oldDevice.IsUserImport;
            this.DDFContentVer = oldDevice.DDFContentVer;
            this.Versions = oldDevice.Versions;
            this.ProdCate = oldDevice.ProdCate;
            this.ProdSeries = oldDevice.ProdSeries;
            this.ProdSubseries = oldDevice.ProdSubseries;
            this.ProdClass = oldDevice.ProdClass;
            this.ProdClassCode = oldDevice.ProdClassCode;
            this.ProdCode = oldDevice.ProdCode;
            this.ProdLevel = oldDevice.ProdLevel;
            this.ProdType = oldDevice.ProdType;
            this.SerialNumber = oldDevice.SerialNumber;
            this.SetupPos = oldDevice.SetupPos;
            this.NodeType = oldDevice.NodeType;
            this.ProdBriefName = oldDevice.ProdBriefName;
            this.ProdBriefName_CHS = oldDevice.ProdBriefName_CHS;
            this.ProdBriefName_CHT = oldDevice.ProdBriefName_CHT;
            this.ProdDescrName = oldDevice.ProdDescrName;
            this.ProdDescrName_CHS = oldDevice.ProdDescrName_CHS;
            this.ProdDescrName_CHT = oldDevice.ProdDescrName_CHT;
            this.ProdFuncName = oldDevice.ProdFuncName;
            this.ProdSpecName = oldDevice.ProdSpecName;
            this.ProdSpecName_CHS = oldDevice.ProdSpecName_CHS;
            this.ProdSpecName_CHT = oldDevice.ProdSpecName_CHT;

            this.DdfName = oldDevice.DdfName;
            this.CommunicationFWVer = oldDevice.CommunicationFWVer;
            this.DefPCCommPortId = oldDevice.DefPCCommPortId;
            this.HasParameter = oldDevice.HasParameter;
            this.LatestVer = oldDevice.LatestVer;
        }

        /// <summary>
        /// 將DDF中的欄位轉成實際使用的Device資料
        /// </summary>
        /// <param name="ddf"></param>
        internal void SetValue(DdfFileModel ddf, bool isUserImport)
        {
            // Fills the device from the last entry of the DDF's Products, Communications and
            // Parameters collections. Last throws InvalidOperationException if any of them is
            // empty.
            this.IsUserImport = isUserImport;
            this.DDFContentVer = ddf.File.DDFContentVer;
            // Versions must be set before LatestVer, which takes its last entry; an empty version
            // list makes that final Last call throw.
            this.Versions = ddf.VersionList;
            var ddfProd = ddf.Products.Values.Last();
            var commBody = ddf.Communications.Values.Last();
            
            this.ProdCate = ddfProd.ProdCate;
            this.ProdSeries = ddfProd.ProdSeries;
            this.ProdSubseries = ddfProd.ProdSubseries;
            this.ProdClass = ddfProd.ProdClass;
            // Unlike the XML path, the class code is derived from ProdClass rather than read as
            // stored.
            this.ProdClassCode = TypeHelper.ToProdClassCode(ddfProd.ProdClass);
            this.ProdCode = ddfProd.ProdCode;
            this.ProdLevel = ddfProd.ProdLevel;
            this.ProdType = ddfProd.ProdType;
            this.SerialNumber = ddfProd.SerialNumber;
            this.SetupPos = ddfProd.SetupPos;
            this.NodeType = ddfProd.NodeType;
            this.ProdBriefName = ddfProd.ProdBriefName;
            this.ProdBriefName_CHS = ddfProd.ProdBriefName_CHS;
            this.ProdBriefName_CHT = ddfProd.ProdBriefName_CHT;
            this.ProdDescrName = ddfProd.ProdDescrName;
            this.ProdDescrName_CHS = ddfProd.ProdDescrName_CHS;
            this.ProdDescrName_CHT = ddfProd.ProdDescrName_CHT;
            this.ProdFuncName = ddfProd.ProdFuncName;
            this.ProdSpecName = ddfProd.ProdSpecName;
            this.ProdSpecName_CHS = ddfProd.ProdSpecName_CHS;
            this.ProdSpecName_CHT = ddfProd.ProdSpecName_CHT;
            
            this.DdfName = ddf.DdfName;
            this.CommunicationFWVer = commBody.FWVer;
            this.DefPCCommPortId = commBody.DefPCCommPortId;
            // The boolean HasParameter of the last parameter entry is stored as the text "True" or
            // "False".
            this.HasParameter = ddf.Parameters.Last().Value.HasParameter ? "True" : "False";
            this.LatestVer = Versions.Last();
        }

        /// <summary>
        /// Places the device in the category, series and subseries tree. The category lookup's
        /// result is not used, and the series is looked up even when a subseries exists. Only one
        /// of ParentSubseriesId or ParentSeriesId is assigned, and the other keeps its previous
        /// value. ProdCategory and ProdSeries must already be filled, so call this after SetValue.
        /// </summary>
        internal void SetParentId()
        {
            //首先先確認是否有ProdCategory存在
            var deviceDb = this.DeviceDb;
            var cate = this.ProdCategory;
            DeviceDbOperator.FindProdCate(deviceDb, cate, true);
            var series = DeviceDbOperator.FindSeries(deviceDb, cate, this.ProdSeries, true);
            
            if (this.HasSubseries)
            {
                var oModel = DeviceDbOperator.FindSubseries(deviceDb, cate, this.ProdSeries, this.ProdSubseries, true);
                this.ParentSubseriesId = oModel.UniqueId;
            }
            else {

                this.ParentSeriesId = series.UniqueId;
            }
        }
    }
}
