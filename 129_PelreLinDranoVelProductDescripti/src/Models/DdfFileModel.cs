/*
 * Holds the in-memory model of a DDF description file. A root DdfFileModel keeps dictionaries of
 * products, parameters, communications, registers and exceptions, plus the item models those
 * sections contain. Most setters are internal, so values are filled inside the assembly and read
 * publicly. Raw "Native" values are often internal and exposed through computed properties that
 * convert them with TypeHelper or Utility on each read. ParameterModel owns the flat ParamList,
 * the group tree and the combo and bit-set lists, and GroupModel, AssocParItemModel and ParamModel
 * all keep a reference back to it so parameter IDs resolve against that ParamList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Product.DescriptionFile.Models
{
    #region Ddf Main
    /// <summary>DDF總檔案格式的型別模型</summary>
    [Serializable]
    public class DdfFileModel : IDataModel
    {
        /// <summary>建構子，新建DDF Model的空白物件</summary>
        public DdfFileModel()
        {
            // Every collection starts empty so the loading code can add entries without null
            // checks; File and UserDefine are not set here and stay null until assigned.
            VersionList = new List<string>();
            Products = new Dictionary<string, ProductModel>();
            Parameters = new Dictionary<string, ParameterModel>();
            Communications = new Dictionary<string, CommunicationModel>();
            Registers = new Dictionary<string, RegisterModel>();
            Exceptions = new Dictionary<string, ExceptionModel>();
        }

        #region 公開屬性

        /// <summary>取得或設定DDF檔案版本清單</summary>
        public List<string> VersionList { get; internal set; }

        /// <summary>取得或設定存放檔案基本資訊的檔頭物件</summary>
        public FileModel File { get; internal set; }

        /// <summary>取得或設定產品資訊內容的類別，以ProdCode做為Key的物件</summary>
        public Dictionary<string, ProductModel> Products { get; internal set; }

        /// <summary>取得或設定參數資訊內容的類別，以ProdCode做為Key的物件</summary>
        public Dictionary<string, ParameterModel> Parameters { get; internal set;}

        /// <summary>取得或設定通訊資訊內容的類別，以BoardCode做為Key的物件</summary>
        public Dictionary<string, CommunicationModel> Communications { get; internal set; }

        /// <summary>取得或設定暫存器資訊內容的類別，以ProdCode做為Key的物件</summary>
        public Dictionary<string, RegisterModel> Registers { get; internal set; }

        /// <summary>取得或設定例外處理資訊內容的類別，以ProdCode做為Key的物件</summary>
        public Dictionary<string, ExceptionModel> Exceptions { get; internal set; }
        
        /// <summary>取得或設定DDF檔案內客戶自行增加的UserDefine</summary>
        public XElement UserDefine { get; internal set; }

        /// <summary>取得DDF File名稱</summary>
        public string DdfName 
        {
            // The name is computed on every read from the product that Products.Values.Last()
            // yields, so it changes whenever Products changes. Last() throws
            // InvalidOperationException when Products is empty, so DdfName can only be read after
            // at least one product has been added.
            get 
            {
                // TypeHelper maps the product's ProdClass to a class code, and that code becomes
                // the prefix of the returned name.
                var strProdClassCode = TypeHelper.ToProdClassCode(Products.Values.Last().ProdClass);
                var strProdCode = Products.Values.Last().ProdCode;
                // A hex prefix is removed without regard to case, so "0x1A2B" and "0X1A2B" both
                // become "1A2B", and "1A2B" is used as it stands. A null ProdCode would throw
                // NullReferenceException at StartsWith.
                if (strProdCode.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                {
                    strProdCode = strProdCode.Substring(2);
                }
                // The class code and product code are joined with no separator; for example, class
                // code "XY" with ProdCode "0x1A2B" gives "XY1A2B".
                return strProdClassCode + strProdCode;
            }
        }
        #endregion
    }
    #endregion

    #region InfoGroup
    /// <summary>提供InfoGroup的群組類別</summary>
    [Serializable]
    public class InfoGroupModel : IDataModel
    {
        /// <summary>建構子，建立以Info-Group為單位的模型物件</summary>
        public InfoGroupModel()
        {
            // Both item lists are get-only and created here, so callers add to them and never
            // replace them.
            CommunicationItems = new List<InfoItemModel>();
            StaticItems = new List<InfoItemModel>();
        }

        #region 公開屬性

        /// <summary>取得表格類型</summary>
        public FunctionType FunctionType
        {
            // The raw nullable Type is converted by TypeHelper on each access; assigning Type
            // changes FunctionType right away.
            get { return TypeHelper.ToFunctionType(Type); }
        }

        /// <summary>取得具有三語系結構化的Name，同時提供CHT、CHS、ENU等項目</summary>
        public Dictionary<LanguageType, string> Names
        {
            // The dictionary is rebuilt by Utility.GetMultiLangDict on each access from this
            // instance and the name "Name". Because Name, Name_CHT and Name_CHS are internal,
            // outside code reads group names only through this property.
            get { return Utility.GetMultiLangDict(this, nameof(Name)); }
        }

        /// <summary>取得InfoGroup中的項目(通訊區)</summary>
        public List<InfoItemModel> CommunicationItems { get; }

        /// <summary>取得InfoGroup中的項目(靜態區)</summary>
        public List<InfoItemModel> StaticItems { get; }

        /// <summary>(Native)取得或設定TYPE</summary>
        internal int? Type { get; set; }

        /// <summary>(Native)取得或設定預設語系的項目名稱</summary>
        internal string Name { get; set; }

        /// <summary>(Native)取得或設定國字語系的項目名稱</summary>
        internal string Name_CHT { get; set; }

        /// <summary>(Native)取得或設定簡字語系的項目名稱</summary>
        internal string Name_CHS { get; set; }
        #endregion
    }
    #endregion

    #region 通用 Items

    /// <summary>提供連線資料的裝置項目的型別描述模型</summary>
    [Serializable]
    public class DeviceItemModel : IDataModel
    {
        /// <summary>建構子，建立以Device-Item為單位的模型物件</summary>
        public DeviceItemModel()
        {
            // AddressList is get-only, so this list is the only one the item ever has; loaders
            // append to it.
            this.AddressList = new List<AddressModel>();
        }

        #region 公開屬性

        /// <summary>取得或設定裝置名稱(EN-US)</summary>
        public string Name { get; internal set; }

        /// <summary>取得或設定裝置名稱(zh-CN)</summary>
        public string Name_CHS { get; internal set; }

        /// <summary>取得或設定裝置名稱(zh-TW)</summary>
        public string Name_CHT { get; internal set; }

        /// <summary>取得或設定裝置類型</summary>
        public int? ObjType { get; internal set; }

        /// <summary>取得或設定裝置使用的數字系統(16進制或是10進制)</summary>
        public int? NumSys { get; internal set; }

        /// <summary>取得或設定是否有保留位址(Reserve Address)</summary>
        public int? IsDotAvbl { get; internal set; }

        /// <summary>取得或設定裝置是否可視</summary>
        public int? Visible { get; internal set; }

        /// <summary>取得或設定讀值的最後值是否保留以及支援Write</summary>
        public int? DataExchReadLocViStus { get; internal set; }

        /// <summary>取得或設定寫值後的最後值是否保留以及支援Write</summary>
        public int? DataExchWriteLocViStus { get; internal set; }

        /// <summary>取得裝置項目的位置模型(包含絕對位置、保留位置等)</summary>
        public List<AddressModel> AddressList { get; }
        #endregion
    }

    #endregion

    #region Document
    /// <summary>提供DeviceDb裡每份Document的檔案模型，以檔案模型包含之檔案定義來表達使用角度產生的結構</summary>
    [Serializable]
    public class DocumentDbModel : IDbDataModel
    {
        /// <summary>建構子，建立Document並連接其父層Device的結構</summary>
        /// <param name="deviceDb">父層Device的模型</param>
        /// <param name="parentId">父層Device的編號</param>
        public DocumentDbModel(DeviceDbModel deviceDb, int parentId)
        {
            // The parent is stored as IDbModel; the DeviceDb property casts it back to
            // DeviceDbModel.
            DB = deviceDb;
            // The ID is computed from the documents already in the parent's list, before this
            // instance is added on the next lines. That keeps the new document out of its own ID
            // calculation.
            UniqueId = Utility.GetNextUniqueId(deviceDb.DocumentList.Cast<IDbDataModel>());
            ParentDeviceId = parentId;
            // Constructing a document has a side effect: it registers the document in the parent's
            // DocumentList. A separate Add by the caller would list it twice.
            deviceDb.DocumentList.Add(this);
        }

        #region 公開屬性
        /// <summary>取得檔案的類型</summary>
        public DocumentType DocumentType { get { return TypeHelper.ToDocumentType(Type); } }

        /// <summary>取得文件的協定種類</summary>
        public ExtFileProtocolType ExtFileProtocolType { get { return TypeHelper.ToProtocolType(ProtocolType); } }

        /// <summary>取得文件的操作模式</summary>
        public WorkingMode WorkingMode { get { return TypeHelper.ToWorkMode(WorkMode); } }

        /// <summary>取得父層的DB資料庫物件</summary>
        public IDbModel DB { get; internal set; }

        /// <summary>取得父層的Device資料庫物件</summary>
        public DeviceDbModel DeviceDb { get { return DB as DeviceDbModel; } }

        /// <summary>取得這份檔案的唯一編號</summary>
        public int UniqueId { get; }

        /// <summary>取得這份檔案的父層裝置編號</summary>
        public int ParentDeviceId { get; internal set; }

        /// <summary>取得或設定檔案敘述</summary>
        public string Title { get; internal set; }

        /// <summary>取得或設定檔案版本</summary>
        public string Version { get; internal set; }

        /// <summary>(Native)取得或設定檔案類型</summary>
        public int Type { get; internal set; }

        /// <summary>(Native)取得或設定檔案作用產品系列分類(AS、EH、TP)(目前僅用於SubLogic有作特別過濾)</summary>
        public int? ProtocolType { get; internal set; }

        /// <summary>(Native)取得或設定檔案操作模式(DOP、GOP、EGOP)</summary>
        public string WorkMode { get; internal set; }

        /// <summary>(Native)取得或設定檔案作用產品系列描述(除Scope文件可能取值AS2、AS3外，其餘都取值有("TX1","TX8","S1-WX","ES","AS","EH","TP","EC","EX","IE","TP5","LE")</summary>
        public string AppSeries { get; internal set; }

        #endregion

        #region 內部函式

        /// <summary>使用CDX中的XML內容更新Model</summary>
        internal void SetValue(XElement elemDocumentItem)
        {
            // Title and Type are required: if either attribute is missing, Attribute returns null
            // and .Value throws NullReferenceException. The remaining attributes use ?. and become
            // null when absent.
            this.Title = elemDocumentItem.Attribute("Title").Value;
            this.Type = TypeHelper.ConvertToInt(elemDocumentItem.Attribute("Type").Value, false);
            this.Version = elemDocumentItem.Attribute("Version")?.Value;
            this.AppSeries = elemDocumentItem.Attribute("AppSeries")?.Value;
            this.WorkMode = elemDocumentItem.Attribute("WorkMode")?.Value;
            // A missing ProtocolType attribute passes null to ConvertToNullableInt; the flag
            // argument is passed through unchanged.
            this.ProtocolType = TypeHelper.ConvertToNullableInt(elemDocumentItem.Attribute("ProtocolType")?.Value, false);
        }

        /// <summary>使用DDF中的XML內容更新Model</summary>
        internal void SetValue(DocumentItemModel ddfDocument)
        {
            // Only the descriptive fields are copied from the DDF document; UniqueId,
            // ParentDeviceId and DB keep the values set by the constructor.
            this.AppSeries = ddfDocument.AppSeries;
            this.ProtocolType = ddfDocument.ProtocolType;
            this.Title = ddfDocument.Title;
            this.Type = ddfDocument.Type;
            this.WorkMode = ddfDocument.WorkMode;
            this.Version = ddfDocument.Version;
        }

        #endregion
    }
    #endregion

    #region INSTANCE
    /// <summary>提供參數群組的類別描述</summary>
    [Serializable]
    public class GroupModel : IDataModel
    {
        /// <summary>建構子，建立以Device-Item為單位的模型物件</summary>
        public GroupModel(ParameterModel parameter, bool isOrphansGroup = false)
        {
            // Every group keeps its owning ParameterModel so ParamItemList can resolve IDs against
            // ParameterRoot.ParamList. The orphans group is the only one given a fixed Name here.
            ParameterRoot = parameter;
            SubGroupList = new List<GroupModel>();
            IsOrphansGroup = isOrphansGroup;
            if (IsOrphansGroup)
            {
                Name = "Orphans";
            }
        }

        #region 公開屬性

        /// <summary>取得群組下的參數項目的模型(包含參數名稱、屬性、行為等)</summary>
        public List<ParamModel> ParamItemList
        {
            // The list is rebuilt on every read and is not cached, so it follows later changes to
            // ParamNo, GroupList or ParamList.
            get
            {
                List<int> listParamNo = null;
                #region CASE1: 取Orphans的列表
                // An orphans group has no ParamNo of its own. Its members are the parameters in
                // ParamList that no group references through ParamNo, looking only at the first
                // three levels of GroupList; groups nested deeper are not visited.
                if (this.IsOrphansGroup)
                {
                    List<int> listWhole = new List<int>();
                    foreach (var firstLayer in this.ParameterRoot.GroupList)
                    {
                        listWhole.AddRange(Utility.GetParamNoList(firstLayer.ParamNo));
                        foreach (var secondLayer in firstLayer.SubGroupList)
                        {
                            listWhole.AddRange(Utility.GetParamNoList(secondLayer.ParamNo));
                            foreach (var thirdLayer in secondLayer.SubGroupList)
                            {
                                listWhole.AddRange(Utility.GetParamNoList(thirdLayer.ParamNo));
                            }
                        }
                    }
                    // Duplicates are removed because one parameter can belong to several groups.
                    // For example, with ParamList IDs {1,2,3,4} and groups referencing 1, 3 and 3
                    // again, Except leaves 2 and 4 as orphans.
                    listWhole = listWhole.Distinct().ToList();
                    listParamNo = this.ParameterRoot.ParamList.ConvertAll(c => c.ParamId).Except(listWhole).ToList();
                }
                #endregion
                #region CASE2: 取一般群組下的列表
                else
                {
                    // An ordinary group lists only the IDs parsed from its own ParamNo.
                    // AdvParamNo, HidParamNo and any subgroups are not included.
                    listParamNo = Utility.GetParamNoList(this.ParamNo);
                }
                #endregion
                List<ParamModel> listParam = new List<ParamModel>();
                // Order follows listParamNo. An ID with no matching ParamModel adds a null entry,
                // since Find returns null and the result is not filtered.
                foreach (var paramNo in listParamNo)
                {
                    var paramModel = this.ParameterRoot.ParamList.Find(f => f.ParamId == paramNo);                   
                    listParam.Add(paramModel);
                }
                return listParam;
            }
        }

        /// <summary>取得或設定該群組的唯一編號</summary>
        public int Id { get; internal set; }

        /// <summary>取得或設定群組名稱(EN-US)</summary>
        public string Name { get; internal set; }

        /// <summary>取得或設定群組名稱(zh-CN)</summary>
        public string Name_CHS { get; internal set; }

        /// <summary>取得或設定群組名稱(zh-TW)</summary>
        public string Name_CHT { get; internal set; }

        /// <summary>取得或設定該群組下所屬的子群組</summary>
        public List<GroupModel> SubGroupList { get; internal set; }

        /// <summary>取得或設定該群組的一般參數編號</summary>
        public string ParamNo { get; internal set; }

        /// <summary>取得或設定該群組的進階參數編號</summary>
        public string AdvParamNo { get; internal set; }

        /// <summary>取得或設定隱藏參數的編號</summary>
        public string HidParamNo { get; internal set; }

        /// <summary>取得或設定群組的行為屬性(僅 "Orphans", "IODef", "AlarmHistory"參數群組有這個屬性)</summary>
        public int? GroupAttr { get; internal set; }

        /// <summary>
        /// The ParameterModel that owns this group; it is set once by the constructor and used for
        /// ID lookups in ParamItemList.
        /// </summary>
        public ParameterModel ParameterRoot { get; }

        /// <summary>
        /// True only for the group that ParameterModel creates as OrphansGroup; it selects the
        /// first branch in ParamItemList.
        /// </summary>
        public bool IsOrphansGroup { get; }
        #endregion
    }
    #endregion

    #region Combo Item--ComboParItem and BitComboSetItem
    /// <summary>提供「參數下拉(或位元下拉)」的「項目值-參數編號」模型</summary>
    [Serializable]
    public class ComboItemModel : IDataModel
    {
        /// <summary>(ComboParItem)建構子，此模式為該項目對應於指定的參數下拉列表</summary>
        public ComboItemModel(int paramId)
        {
            // SetId stays null in this mode, which makes IsBitComboSetItem false.
            ParamId = paramId;
        }

        /// <summary>(BitComboSetItem)建構子，此模式為該項目對應於指定的位元號碼</summary>
        public ComboItemModel(int paramId, int setId)
        {
            // A non-null SetId marks the item as a bit-combo member, so IsBitComboSetItem returns
            // true.
            ParamId = paramId;
            SetId = setId;
        }

        #region 公開屬性

        /// <summary>取得ComboItem的流水號</summary>
        public int ItemId { get; internal set; }

        /// <summary>取得ComboItem所指定之參數號碼</summary>
        public int ParamId { get; }

        /// <summary>(ComboParItem無值，BitComboSetItem有值)取得ComboItem專用於BitCombo之位元號碼</summary>
        public int? SetId { get; }

        /// <summary>取得或設定兩兩對應之數值的名稱(EN-US)</summary>
        public string Name { get; internal set; }

        /// <summary>取得或設定兩兩對應之數值的名稱(zh-CN)</summary>
        public string Name_CHS { get; internal set; }

        /// <summary>取得或設定兩兩對應之數值的名稱(zh-TW)</summary>
        public string Name_CHT { get; internal set; }

        /// <summary>取得兩兩對應之數值的列表索引號碼(序列化時賦予_Index欄位)</summary>
        public int Index { get; set; }

        /// <summary>取得或設定用於分組此項目的分類號碼</summary>
        public string ItemGrpNo { get; internal set; }

        /// <summary>取得此ComboItem是否為BitCombo的成員</summary>
        public bool IsBitComboSetItem { get { return SetId != null; } }
        #endregion
    }
    #endregion

    #region AssocParItem
    /// <summary>
    /// Describes one parameter association: when the source parameter or bit meets Condition
    /// against SrcValue1/SrcValue2, the destination group, parameter or bit is shown or hidden
    /// according to Control, or receives DstValue.
    /// </summary>
    [Serializable]
    public class AssocParItemModel : IDataModel
    {
        /// <summary>
        /// ItemId and the owning ParameterModel are fixed at construction; every other field is
        /// filled through the internal setters.
        /// </summary>
        public AssocParItemModel(ParameterModel parameter, int itemId)
        {
            ParameterRoot = parameter;
            ItemId = itemId;
        }

        #region 公開屬性

        /// <summary>取得此連動項目的流水號</summary>
        public int ItemId { get; }

        /// <summary> 取得或設定建議的 Source 參數編號</summary>
        public string SrcParamNo { get; internal set; }

        /// <summary> 取得或設定建議的 Source 位元參數編號</summary>
        public string SrcBitNo { get; internal set; }

        /// <summary> 取得或設定建議的 Source 參數判斷 Condition</summary>
        public int Condition { get; internal set; }

        /// <summary> 取得或設定建議的 Source 值 1</summary>
        public string SrcValue1 { get; internal set; }

        /// <summary> 取得或設定建議的 Source 值 2</summary>
        public string SrcValue2 { get; internal set; }

        /// <summary> 取得或設定建議的 Destination 群組編號</summary>
        public string DstGroupNo { get; internal set; }

        /// <summary> 取得或設定建議的 Destination 參數編號</summary>
        public string DstParamNo { get; internal set; }

        /// <summary> 取得或設定建議的 Destination 位元號碼</summary>
        public string DstBitNo { get; internal set; }

        /// <summary> 取得或設定建議的用於bit combo的項目分類號碼(目前ES/AS系未使用)</summary>
        public string ComboGrpNo { get; internal set; }

        /// <summary> 取得或設定建議的控制的方法(1=隱藏,0=顯示)</summary>
        public int Control { get; internal set; }

        /// <summary>取得Destination設定的連動值</summary>
        public string DstValue { get; internal set; }

        /// <summary>
        /// The ParameterModel this association belongs to; source and destination numbers refer to
        /// parameters inside it.
        /// </summary>
        public ParameterModel ParameterRoot { get; }
        #endregion
    }
    #endregion

    #region Comm 通訊資訊
    /// <summary>通訊的指令規格</summary>
    [Serializable]
    public class CommunicationModel : IDataModel
    {
        /// <summary>建構子，建立Device-Item為單位的模型物件</summary>
        public CommunicationModel(bool isOrigVersion)
        {
            // IsOrigVersion can only be set here. The four lists are get-only and start empty, so
            // loaders add entries instead of assigning new lists.
            this.IsOrigVersion = isOrigVersion;
            Ports = new List<PortModel>();
            Baudrates = new List<string>();
            Formats = new List<string>();
            ProtocolModes = new List<string>();
        }

        #region 公開屬性

        /// <summary>取得是否為COMM目錄底下的原始資料</summary>
        public bool IsOrigVersion { get; }

        /// <summary>取得或設定此Comm支援的韌體版本</summary>
        public string FWVer { get; internal set; }

        /// <summary>取得或設定對應於通訊連線設定中的CommPort編號</summary>
        public int? DefPCCommPortId { get; internal set; }

        /// <summary>取得關於Port的模型列表</summary>
        public List<PortModel> Ports { get; }

        /// <summary>取得關於Baudrate的String列表</summary>
        public List<string> Baudrates { get; }

        /// <summary>取得關於Format的字串列表</summary>
        public List<string> Formats { get; }

        /// <summary>取得關於ProtocolMode的字串列表</summary>
        public List<string> ProtocolModes { get; }
        #endregion
    }
    #endregion

    #region HardWareDescr--Items -- 產品描述 類別
    /// <summary>提供「產品內部項目」的項目描述</summary>
    [Serializable]
    public class HWDescrItemModel : IDataModel
    {
        /// <summary>建構子</summary>
        public HWDescrItemModel()
        {

        }

        #region 公開屬性

        /// <summary>取得或設定此產品內部項目的名稱(預設EN-US)</summary>
        public string Name { get; internal set; }

        /// <summary>取得或設定此產品內部項目的名稱(zh-CN)</summary>
        public string Name_CHS { get; internal set; }

        /// <summary>取得或設定此產品內部項目的名稱(zh-TW)</summary>
        public string Name_CHT { get; internal set; }

        /// <summary>取得或設定此產品內部項目的內容名稱(預設EN-US)</summary>
        public string ContentName { get; internal set; }

        /// <summary>取得或設定此產品內部項目的內容名稱(zh-CN)</summary>
        public string ContentName_CHS { get; internal set; }

        /// <summary>取得或設定此產品內部項目的內容名稱(zh-TW)</summary>
        public string ContentName_CHT { get; internal set; }

        /// <summary>取得或設定此產品內部項目起始位置</summary>
        public int Location { get; internal set; }

        /// <summary>取得或設定此產品內部項目之大小(尚未使用)</summary>
        public int Length { get; internal set; }
        #endregion
    }
    #endregion

    #region HardWareDescr--Model -- 產品描述類別
    /// <summary>提供「產品模型屬性」的模型型別</summary>
    [Serializable]
    public class HWDescrModelModel : IDataModel
    {
        /// <summary>建構子 - 硬體資訊列表中(編號+類型、Width、長度等資訊)</summary>
        public HWDescrModelModel()
        {

        }

        #region 公開屬性

        /// <summary>取得或設定此product model的編號</summary>
        public int Index { get; internal set; }

        /// <summary>取得或設定此product model的類型</summary>
        public string Type { get; internal set; }

        /// <summary>取得或設定產品寬度</summary>
        public int ProdWidth { get; internal set; }

        /// <summary>取得或設定產品的用電量</summary>
        public int CurrentConsumption { get; internal set; }

        /// <summary>取得或設定延伸模組的用電量</summary>
        public int ExtCurrentConsumption { get; internal set; }

        /// <summary>取得或設定此產品的DI</summary>
        public int DI { get; internal set; }

        /// <summary>取得或設定此產品的DO</summary>
        public int DO { get; internal set; }

        /// <summary>取得或設定此產品可擴充的模組數量</summary>
        public int? ExtModuleMaxQuan { get; internal set; }

        /// <summary>取得或設定此產品可擴充的輸入點位數</summary>
        public int? ExtInPointMaxQuan { get; internal set; }

        /// <summary>取得或設定此產品可擴充的輸出點位數</summary>
        public int? ExtOutPointMaxQuan { get; internal set; }

        /// <summary>取得或設定此產品可擴充的輸入輸出點位數</summary>
        public int? ExtInOutPointMaxQuan { get; internal set; }
        #endregion
    }
    #endregion

    #region Oscilloscope--IO Descr Items -- 示波器 IO圖示
    /// <summary>提供示波器IO圖示各項目的模型</summary>
    [Serializable]
    public class IODescrItemModel : IDataModel
    {
        /// <summary>建構子</summary>
        public IODescrItemModel()
        {
        }

        #region 公開屬性

        /// <summary>取得或設定圖中IO所顯示的名稱(EN-US)</summary>
        public string Name { get; internal set; }

        /// <summary>取得或設定圖中IO所顯示的名稱(zh-CN)</summary>
        public string Name_CHS { get; internal set; }

        /// <summary>取得或設定圖中IO所顯示的名稱(zh-TW)</summary>
        public string Name_CHT { get; internal set; }

        /// <summary>取得或設定圖中IO所代表的單位</summary>
        public int DataUnit { get; internal set; }

        /// <summary>取得或設定數據的起始偏移寄存器大小</summary>
        public int WordBegin { get; internal set; }

        /// <summary>取得或設定在起始偏移寄存器大小之內的偏移位元個數</summary>
        public int BitBegin { get; internal set; }

        /// <summary>取得或設定圖中 IO 所代表的長度</summary>
        public int Length { get; internal set; }
        #endregion
    }
    #endregion

    #region Oscilloscope--NormalItems和AddressItems (Oscilloscope--QuickSettings - Monitor - UserArray - DataTracer - DataLoger)
    /// <summary>提供示波器Setting各項目的一般性模型</summary>
    [Serializable]
    public class NormalItemModel : IDataModel
    {
        /// <summary>建構子</summary>
        public NormalItemModel()
        {
        }

        #region 公開屬性

        /// <summary>取得具有三語系結構化的Name，同時提供CHT、CHS、ENU等項目</summary>
        public Dictionary<LanguageType, string> Names
        {
            // Like the other Names properties, the dictionary is rebuilt on each read from the
            // internal Name, Name_CHT and Name_CHS through Utility.GetMultiLangDict.
            get { return Utility.GetMultiLangDict(this, nameof(Name)); }
        }

        /// <summary>取得或設定此Signal在位置清單中的位置</summary>
        public int Address { get; internal set; }

        /// <summary>取得或設定此Signal的放大係數(以指數型態出現)</summary>
        public string Scale { get; internal set; }

        /// <summary>取得或設定此Signal所表示單位名稱(EN-US)</summary>
        public string Unit { get; internal set; }

        /// <summary>(Native)取得或設定預設語系的項目名稱</summary>
        internal string Name { get; set; }

        /// <summary>(Native)取得或設定國字語系的項目名稱</summary>
        internal string Name_CHT { get; set; }

        /// <summary>(Native)取得或設定簡字語系的項目名稱</summary>
        internal string Name_CHS { get; set; }
        #endregion
    }
    #endregion

    #region Oscilloscope
    /// <summary>
    /// Holds the scope settings of a product. Channel count, record time, bandwidth and frequency
    /// are typed values, while the auxiliary, sampling, data-type and user-defined sections are
    /// kept as raw XElement nodes. Unlike the other models here, it does not implement IDataModel.
    /// </summary>
    [Serializable]
    public class OscilloscopeModel
    {
        /// <summary>
        /// Only the two item lists are created; every XElement property stays null until a loader
        /// assigns it.
        /// </summary>
        public OscilloscopeModel()
        {
            NormalItems = new List<NormalItemModel>();
            AddressItems = new List<AddressItemModel>();
        }

        #region 公開屬性

        /// <summary>取得或設定Scope Record CH 的通道數量</summary>
        public int ChannelNumber { get; internal set; }

        /// <summary>取得或設定Scope Record 記錄的最大時間長度</summary>
        public int RecordTime { get; internal set; }

        /// <summary>取得或設定Scope的帶寬(與通訊頻率的適配性列表有關)</summary>
        public string BandWidth { get; internal set; }

        /// <summary>取得或設定Scope的通訊頻率(與示波器取樣頻率的適配性列表有關)</summary>
        public string CommunicationFreq { get; internal set; }

        /// <summary>取得或設定Auxiliary功能配置的XML節點</summary>
        public XElement AuxiliaryFunction { get; internal set; }

        /// <summary>取得或設定Sampling Period功能配置的XML節點</summary>
        public XElement SamplingPeriod { get; internal set; }

        /// <summary>取得或設定Sampling Frequency Setting功能配置的XML節點</summary>
        public XElement SamplingFrequencySetting { get; internal set; }

        /// <summary>取得或設定DeviceDataTypes的XML節點</summary>
        public XElement DeviceDataTypes { get; internal set; }

        /// <summary>取得快速項目模型(快速項目設定中的
        /// 可選信號項目)</summary>
        public List<NormalItemModel> NormalItems { get; }

        /// <summary>取得或設定QuickSettings的XML節點(User-Define用)</summary>
        public XElement QuickSettings { get; internal set; }

        /// <summary>取得或設定Monitor的XML節點(User-Define用)</summary>
        public XElement Monitor { get; internal set; }

        /// <summary>取得或設定UserArray的XML節點(User-Define用)</summary>
        public XElement UserArray { get; internal set; }

        /// <summary>取得位址項目模型列表</summary>
        public List<AddressItemModel> AddressItems { get; }

        /// <summary>取得或設定DataTracer的XML節點(User-Define用)</summary>
        public XElement DataTracer { get; internal set; }

        /// <summary>取得或設定DataLoger的XML節點(User-Define用)</summary>
        public XElement DataLoger {get;internal set;}
        #endregion

    }
    #endregion

    #region Param
    /// <summary>提供參數相關的定義類別</summary>
    public abstract class ParamBase : IDataModel
    {
        /// <summary>
        /// The base keeps a plain auto-property with a protected setter. ParamModel overrides it
        /// and derives the value from its Type string. This value decides how GetValueFromType
        /// converts Default, Max and Min.
        /// </summary>
        public virtual ParameterType ParameterType { get; protected set; }

        #region 公開屬性
        /// <summary>取得此參數的選項類型</summary>
        public FieldType FieldType { get { return TypeHelper.ToFieldType(Field); } }

        /// <summary>取得此參數的屬性</summary>
        public FieldAttribute FieldAttribute { get { return TypeHelper.ToFieldAttribute(FieldAttr); } }

        /// <summary>取得參數的預設值(Object型別，會依 ParameterType 轉換至適當型別，如16進位會轉換至整數型態)</summary>
        public object DefaultValue { get { return GetValueFromType(Default); } }

        /// <summary>取得參數的最大值(Object型別，會依 ParameterType 轉換至適當型別，如16進位會轉換至整數型態)</summary>
        public object MaxValue { get { return GetValueFromType(Max); } }

        /// <summary>取得參數的最小值(Object型別，會依 ParameterType 轉換至適當型別，如16進位會轉換至整數型態)</summary>
        public object MinValue { get { return GetValueFromType(Min); } }

        /// <summary>取得具有三語系結構化的Name，同時提供CHT、CHS、ENU等項目</summary>
        public Dictionary<LanguageType, string> Names
        {
            // The dictionary is rebuilt on each read from the internal Name variants.
            get { return Utility.GetMultiLangDict(this, nameof(Name)); }
        }

        /// <summary>取得具有三語系結構化的UnitName，同時提供CHT、CHS、ENU等項目</summary>
        public Dictionary<LanguageType, string> UnitNames
        {
            // Built the same way as Names, but from the UnitName, UnitName_CHS and UnitName_CHT
            // properties.
            get { return Utility.GetMultiLangDict(this, nameof(UnitName)); }
        }

        /// <summary>取得或設定此參數的編號</summary>
        public int ParamId { get; protected set; }

        /// <summary>取得或設定此參數佔有的記憶空間大小(位元為單位)</summary>
        public int Size { get; internal set; }

        /// <summary>取得或設定該參數的最大值(唯讀參數不需要)</summary>
        public string Max { get; internal set; }

        /// <summary>取得或設定該參數的最小值(唯讀參數不需要)</summary>
        public string Min { get; internal set; }

        /// <summary>取得或設定該參數的預設值(唯讀參數不需要)</summary>
        public string Default { get; internal set; }

        /// <summary>取得或設定該參數的說明文件超連結</summary>
        public string HlpLink { get; internal set; }

        /// <summary>取得或設定該參數的寄存器暫存位置(建議不使用，目前也未使用)</summary>
        public int? Address { get; internal set; }

        /// <summary>取得或設定該參數的特殊屬性</summary>
        public string ParamAttr { get; internal set; }
        
        /// <summary>取得或設定該參數的鎖定屬性</summary>
        public int? CmdAttr { get; internal set; }

        /// <summary>(Native)取得或設定預設語系的項目名稱</summary>
        internal string Name { get; set; }

        /// <summary>(Native)取得或設定簡字語系的項目名稱</summary>
        internal string Name_CHS { get; set; }

        /// <summary>(Native)取得或設定國字語系的項目名稱</summary>
        internal string Name_CHT { get; set; }

        /// <summary>(Native)取得或設定預設語系的單位名稱</summary>
        internal string UnitName { get; set; }

        /// <summary>(Native)取得或設定簡字語系的單位名稱</summary>
        internal string UnitName_CHS { get; set; }

        /// <summary>(Native)取得或設定國字語系的單位名稱</summary>
        internal string UnitName_CHT { get; set; }

        /// <summary>(Native)取得或設定此參數的選項類型</summary>
        internal int Field { get; set; }

        /// <summary>(Native)取得或設定此參數的屬性</summary>
        internal string FieldAttr { get; set; }

        /// <summary>取得父層的 Parameter 物件</summary>
        protected ParameterModel ParameterRoot { get; set; }
        #endregion

        #region 私有/保護方法
        /// <summary>
        /// Converts a raw Default, Max or Min string to the numeric type that ParameterType names.
        /// Types outside the five listed cases, and strings that cannot be converted, come back as
        /// the original string, so callers may receive either a number or a string from
        /// DefaultValue, MaxValue and MinValue.
        /// </summary>
        private object GetValueFromType(string str)
        {
            try
            {
                
                // A null string throws here; the catch below then returns null. Convert.ToXxx with
                // base 16 accepts the "0x" prefix itself, so the string is passed on unchanged.
                var isHex = str.StartsWith("0x", StringComparison.OrdinalIgnoreCase);
                switch (this.ParameterType)
                {
                    case ParameterType.U8:
                        // For U8, "200" gives byte 200 and "0xC8" also gives 200. "300" overflows
                        // a byte, and the catch returns the string "300".
                        return isHex ? Convert.ToByte(str, 16) : Convert.ToByte(str);
                    case ParameterType.S16:
                        // With base 16, S16 reads hex as a 16-bit pattern: "0xFFFF" becomes -1,
                        // while the decimal "65535" overflows Int16 and comes back as the string.
                        return isHex ? Convert.ToInt16(str, 16) : Convert.ToInt16(str);
                    case ParameterType.U16:
                        return isHex ? Convert.ToUInt16(str, 16) : Convert.ToUInt16(str);
                    case ParameterType.S32:
                        // S32 works like S16 at 32 bits; for example, "0xFFFFFFFF" gives -1.
                        return isHex ? Convert.ToInt32(str, 16) : Convert.ToInt32(str);
                    case ParameterType.U32:
                        return isHex ? Convert.ToUInt32(str, 16) : Convert.ToUInt32(str);
                    default:
                        // Any other ParameterType leaves the value as its raw string, hex prefix
                        // included.
                        return str;
                }
            }
            catch (Exception)
            {
                // Every exception is absorbed, including format, overflow and null errors. A bad
                // value never throws to the caller and is returned exactly as stored.
                return str;
            }
        }
        #endregion
    }
    #endregion

    #region Parameter
    /// <summary>資料模型中的參數類別項目</summary>
    [Serializable]
    public class ParameterModel : IDataModel
    {
        /// <summary>建構子，建立具備唯一性的參數項目模型</summary>
        public ParameterModel(bool isOrigVersion)
        {
            // All lists are created before OrphansGroup, which receives this instance as its root.
            // The orphans group is not added to GroupList, so walking GroupList never meets it.
            this.IsOrigVersion = isOrigVersion;
            GroupList = new List<GroupModel>();
            ParamList = new List<ParamModel>();
            AssocParList = new List<AssocParItemModel>();
            CheckParList = new List<CheckParModel>();
            ComboParItemList = new List<ComboItemModel>();
            BitParSetList = new List<SetModel>();                       
            BitComboSetItemList = new List<ComboItemModel>();
            OrphansGroup = new GroupModel(this, true);
        }

        #region 公開屬性

        /// <summary>取得是否為COMM目錄底下的原始資料</summary>
        public bool IsOrigVersion { get; }

        /// <summary>取得是否有任何一個Parameter存在</summary>
        public bool HasParameter { get { return this.ParamList.Count > 0; } }

        /// <summary>
        /// A synthetic group whose ParamItemList holds the parameters that no group in GroupList
        /// references. It is created once in the constructor and never replaced.
        /// </summary>
        public GroupModel OrphansGroup { get; }

        /// <summary>取得或設定此Parameter所該有參數群組列表</summary>
        public List<GroupModel> GroupList { get; internal set; }

        /// <summary>取得或設定此Parameter中所有參數的物件列表</summary>
        public List<ParamModel> ParamList { get; }
        
        /// <summary>取得或設定此Parameter所擁有的連動性參數列表</summary>
        public List<AssocParItemModel> AssocParList { get; }

        /// <summary>取得此Parameter中所有位元參數的物件列表</summary>
        public List<ParamModel> BitParList
        {
            get
            {
                // Each parameter ID appears once even when it has several bit sets. The ParamModel
                // is looked up with GetParam, and an ID missing from ParamList adds a null entry,
                // whereas the two combo lists below skip such IDs.
                var setParCollection = BitParSetList.ConvertAll(c => c.ParamId).Distinct();
                List<ParamModel> listParam = new List<ParamModel>();
                foreach (var paramNo in setParCollection)
                {
                    listParam.Add(GetParam(paramNo));
                }
                return listParam;
            }
        }

        /// <summary>取得此Parameter中所有有綁定「參數下拉」的參數物件列表(不包含隱藏的參數下拉)</summary>
        public List<ParamModel> ComboParList
        {
            get
            {
                // A parameter with several combo items appears once. IDs not found in ParamList
                // are dropped by the null check.
                var comboParCollection = ComboParItemList.ConvertAll(c => c.ParamId).Distinct();
                List<ParamModel> listParam = new List<ParamModel>();
                foreach (var paramNo in comboParCollection)
                {
                    var param = GetParam(paramNo);
                    if (param != null)
                    {
                        listParam.Add(param);
                    }
                }
                return listParam;
            }
        }

        /// <summary>取得此Parameter中所有有綁定「位元下拉」的參數物件列表</summary>
        public List<ParamModel> BitComboParList
        {
            get
            {
                // Built like ComboParList, but from the bit-combo items; each parameter appears
                // once and unknown IDs are skipped.
                var bitComboParCollection = BitComboSetItemList.ConvertAll(c => c.ParamId).Distinct();
                List<ParamModel> listParam = new List<ParamModel>();
                foreach (var paramNo in bitComboParCollection)
                {
                    var param = GetParam(paramNo);
                    if (param != null)
                    {
                        listParam.Add(param);
                    }
                }
                return listParam;
            }
        }

        /// <summary>取得此Parameter的連線失敗檢查清單</summary>
        public List<CheckParModel> CheckParList { get; internal set; }

        /// <summary>取得或設定此Parameter所適用的韌體版本</summary>
        public string FWVer { get; internal set; }

        /// <summary>取得或設定此產品所能運作的最小韌體版本</summary>
        public string MinCompFWVer { get; internal set; }

        /// <summary>取得或設定此Parameter的Data編碼模式</summary>
        public int Endian { get; internal set; }

        /// <summary>(Native)取得此Parameter下有綁定「位元下拉」的項目列表</summary>
        internal List<SetModel> BitParSetList { get; }

        /// <summary>(Native)取得此Parameter下的「參數下拉」項目</summary>
        internal List<ComboItemModel> ComboParItemList { get; }

        /// <summary>(Native)取得此Parameter下「位元下拉」項目</summary>
        internal List<ComboItemModel> BitComboSetItemList { get; }
        #endregion

        #region 公開函式區

        /// <summary>取得指定 Param No 的參數物件</summary>
        public ParamModel GetParam(int paramId)
        {
           // Returns the first parameter with a matching ParamId, or null when none exists.
           return this.ParamList.Find(f => f.ParamId == paramId);
        }

        /// <summary>取得指定 bit param number 與 set number 的位元設定物件</summary>
        public SetModel GetBitSet(int paramId, int setId)
        {
            // A bit set is identified by the pair of parameter ID and set ID. The first match is
            // returned, or null when there is none.
            return this.BitParSetList.Find(f => f.ParamId == paramId && f.SetId == setId);
        }

        /// <summary>取得指定 bit param number 的位元設定物件之列表</summary>
        public List<SetModel> GetBitSetList(int paramId)
        {
            // Returns a new list with every bit set of the parameter in stored order; it is empty,
            // not null, when none match.
            return this.BitParSetList.Where(w => w.ParamId == paramId).ToList();
        }
        #endregion
    }
    #endregion

    #region CheckPar
    /// <summary>檢查自動連線失敗的模型</summary>
    [Serializable]
    public class CheckParModel : IDataModel
    {
        /// <summary>建構子</summary>
        public CheckParModel(int paramId)
        {
            // The checked parameter ID is fixed at construction; the name variants are filled
            // later through internal setters.
            this.ParamId = paramId;
        }

        #region 公開屬性

        /// <summary>取得擇檢查的Parameter編號</summary>
        public int ParamId { get; }

        /// <summary>(Native)取得或設定預設語系的項目名稱</summary>
        internal string Name { get; set; }

        /// <summary>(Native)取得或設定簡字語系的項目名稱</summary>
        internal string Name_CHS { get; set; }

        /// <summary>(Native)取得或設定國字語系的項目名稱</summary>
        internal string Name_CHT { get; set; }

        #endregion
    }
    #endregion

    #region Param

    /// <summary>提供參數的定義類別</summary>
    [Serializable]
    public class ParamModel : ParamBase
    {
        /// <summary>建構子，建立一個參數的模型</summary>
        public ParamModel(ParameterModel parameter, int paramId)
        {
            // ParameterRoot and ParamId have protected setters in ParamBase, so they are assigned
            // here once at construction.
            this.ParameterRoot = parameter;
            this.ParamId = paramId;
        }

        /// <summary>
        /// The base property is replaced by one derived from the Type string on each read. Changing
        /// Type therefore changes how DefaultValue, MaxValue and MinValue are converted right away.
        /// </summary>
        public override ParameterType ParameterType => TypeHelper.ToParameterType(this.Type);

        #region 公開屬性
        /// <summary>(Native)取得或設定此參數的型態</summary>
        internal string Type { get; set; }
        #endregion
    }

    #endregion

    #region Normal ParamRW--ParamRW Items--常態讀取區
    /// <summary>提供Setting中「參數讀取區」的定義模型</summary>
    [Serializable]
    public class ParamRWItemModel : IDataModel
    {
        /// <summary>建構子</summary>
        public ParamRWItemModel()
        {
            
        }

        #region 公開屬性
        /// <summary>
        /// Parsed by Utility.GetParamNoList from the internal ParamNo string on each read, then
        /// returned through the IReadOnlyList interface.
        /// </summary>
        public IReadOnlyList<int> ParamNos
        {
            get
            {
                return Utility.GetParamNoList(ParamNo);
            }
        }

        /// <summary>取得或設定本組合的名稱</summary>
        public string Name { get; internal set; }

        /// <summary>取得或設定本組合的讀取功能碼</summary>
        public int ReadFunc { get; internal set; }

        /// <summary>取得或設定本組合的寫入功能碼</summary>
        public int WriteFunc { get; internal set; }

        /// <summary>取得或設定本組合的存取區域</summary>
        public PlcAreaCode AreaCode { get; internal set; }

        /// <summary>取得或設定本組合的區域位置(可能的型別: (1)十六進位數字表示(16!~FFFFFF), (2)任意參數編號如"123")</summary>
        public string Address { get; internal set; }

        /// <summary>取得或設定本組合的CheckSum型別</summary>
        public CheckSum CheckSum { get; internal set; }

        /// <summary>取得或設定給予通訊策略一個提示，告知一次讀最多只能讀取多少個項目</summary>
        public WriteLimit WriteLimit { get; internal set; }

        /// <summary>
        /// The raw parameter-number string; it stays internal, and outside code reads the parsed
        /// numbers through ParamNos.
        /// </summary>
        internal string ParamNo { get; set; }
        #endregion
    }
    #endregion
}
