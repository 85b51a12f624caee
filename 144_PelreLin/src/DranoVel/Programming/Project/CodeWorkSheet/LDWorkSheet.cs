/*
 * Connects a ladder-diagram worksheet to two sources of program data: the live drawing in
 * GraphicProgCanvasData and the flat list of IspConvertData records in ProgrammingStructureLoader.
 * The loader's IsConvertData flag picks the source. When the flag is set, ExecuteConvertData and
 * ConvertNetwork turn each drawn network into separator-delimited text records, and
 * ParserNetworkData rebuilds LDNetwork objects from them; otherwise ParserRemainGrapgicData builds
 * the networks directly from the loader's records. The resulting LDNetwork lists feed XML export,
 * address-usage scanning and GetNetworks, and find/replace follows the same split. Names of POUs,
 * variables and instructions are resolved through events that the host subscribes and unbinds.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.Programming.Project.GraphObject;
using PelreLin.DranoVel.Programming.Project.GraphObject.Common;
using PelreLin.DranoVel.Programming.Project.GraphObject.LD;
using PelreLin.DranoVel.Programming.Project.IspProject;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.Language;
using PelreLin.DranoVel.Programming.Utility.StringPattern;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using System.Windows;
using SearchValueType = PelreLin.DranoVel.UIFramework.Modules.SearchResults.ProgrammingLookAtMode;
using Coil = PelreLin.DranoVel.Programming.Project.GraphObject.LD.Coil;
using Comment = PelreLin.DranoVel.Programming.Project.GraphObject.Common.Comment;

namespace PelreLin.DranoVel.Programming.Project.CodeWorkSheet
{
    /// <summary>
    /// LD 語言
    /// </summary>
    [Export(typeof(LDWorkSheet))]
    [PartCreationPolicyAttribute(CreationPolicy.NonShared)]
    public partial class LDWorkSheet : IAddressUsageFunction, IAddressUsageSFCMemberFunction, ICodeWorkSheet, IXMLObject, IDisposable, IFindReplace
    {
        #region variable

        /// <summary>
        /// Set through ApiManager, whose setter also hands the manager to the loader and fills
        /// apiNumberList from it.
        /// </summary>
        IApiManager apiManager;

        /// <summary>
        /// Set through PouLibraryManager, whose setter also forwards the manager to the loader.
        /// </summary>
        IPouLibraryManager pouLibManager;

        /// <summary>
        /// One-shot flag set by SetFbInstanceFlag. AppendXml reads it to keep global ids on
        /// loader-built objects and then clears it, so it must be set again before each export that
        /// needs it.
        /// </summary>
        private bool IsFbInstance;

        /// <summary>
        /// Map from instruction name to API number, filled from apiManager.GetApiNumber().
        /// ExecuteConvertData looks inline block names up in it and ParserRemainGrapgicData passes
        /// it to each record's OutPutXml, so a non-null ApiManager must be set before any
        /// conversion.
        /// </summary>
        private Dictionary<string, int> apiNumberList;

        /// <summary>
        /// Running count of the inline blocks met so far in the current network during
        /// find/replace. It is reset at the start of each network and shared with the branch walk,
        /// so nested inline blocks continue the count from where the flat list stopped.
        /// </summary>
        private int previousInlineBlockSequence;

        #endregion variable

        #region event
        /// <summary>
        /// Raised through the IsProjectModified setter; CleanProjectModifiedEvent removes every
        /// handler.
        /// </summary>
        public event EventHandler<ProjectModifiedEventArgs> ProjectModified;

        /// <summary>
        /// The three Try-style delegates let the host resolve names. Each returns true when the
        /// name is found and sets the out value, and this sheet treats an event with no subscriber
        /// as not found.
        /// </summary>
        public delegate bool GraphicLangTryGetFbPouByNameHandler(string name, out POU fbPou);

        public delegate bool GraphicLangTryGetPouByNameHandler(string name, out POU pou);

        public delegate bool GraphicLangTryGetVarInLocalAndGlobalHandler(LocalVarWorkSheet localVarWorkSheet, string varName, out Variable variable);

        /// <summary>
        /// Usage scan with no owning member. While the drawing is open for editing, the canvas
        /// scans by the info's name; otherwise the worksheet data is parsed and scanned with an
        /// empty member name.
        /// </summary>
        public void ScanUsingInfoEvent(object info, ScanUsageEventArgs args)
        {
            if (this.graphicCanvasData.IsOpenEditing == true)
            {
                this.graphicCanvasData.ScanUsingInfoEvent((info as IBaseInfo).Name, args);
            }
            else
            {
                ScanUsingInfoInWorkSheet(info, null, args);
            }
        }

        /// <summary>
        /// Same split as the other overload, but member is passed on, so SFC actions and
        /// transitions get their own name in each location and their own GlobalId as the key of the
        /// usage list.
        /// </summary>
        public void ScanUsingInfoEvent(IBaseInfo info, object member, ScanUsageEventArgs args)
        {
            if (this.graphicCanvasData.IsOpenEditing == true)
            {
                this.graphicCanvasData.ScanUsingInfoEvent(info.Name, args);
            }
            else
            {
                ScanUsingInfoInWorkSheet(info, member, args);
            }
        }

        /// <summary>
        /// Rebuilds LDNetwork objects from whichever source IsConvertData selects and records one
        /// AddressUsingInfo for each register usage that has addresses. Kn-prefixed addresses are
        /// expanded into one entry per covered unit instead, and the finished list is handed to
        /// args under a single key.
        /// </summary>
        private void ScanUsingInfoInWorkSheet(object info, object sender, ScanUsageEventArgs args)
        {
            // Compiler info is refreshed first so that the usage lists read from the objects match
            // the current drawing.
            this.GraphicCanvasData.UpdateCompilerInfo(GraphicProgBase.PARSER_ALGORITHM.PARSER_COMPLIER);

            List<ILDObject> lds = null;
            if (programmingDataLoader.IsConvertData == false)
            {
                lds = ParserRemainGrapgicData(false);
            }
            else
            {
                lds = ParserGrapgicData(false);
            }

            if (lds != null)
            {
                List<AddressUsingInfo> rangeInfo = new List<AddressUsingInfo>();
                IBaseInfo addressInfo = info as IBaseInfo;
                // memberName stays empty unless sender is an SfcAction or a Transition; the second
                // test replaces the first result only when sender is a Transition.
                string memberName = sender is SfcAction == true ? (sender as SfcAction).Name : string.Empty;
                memberName = sender is Transition ? (sender as Transition).Name : memberName;
                // line counts every entry of lds, null ones included, so it stays equal to the
                // index of the network in which the usage was found.
                int line = 0;
                foreach (ILDObject ldObj in lds)
                {
                    if (ldObj != null)
                    {
                        IGraphicLangAddressUsages addressUsages = ldObj as IGraphicLangAddressUsages;
                        foreach (IGraphicLangAddressUsageInfo item in addressUsages.AllRegisterUsageList)
                        {
                            // Usages without addresses are skipped. The prefix test below reads
                            // the first address, so it needs a non-empty list.
                            if (item.Addresses != null && item.Addresses.Count > 0)
                            {
                                AddressUsingInfo addressUsingInfo = new AddressUsingInfo();
                                addressUsingInfo.ParentGuid = addressInfo.GlobalId;
                                addressUsingInfo.Line = line;
                                addressUsingInfo.UsingItemGuid = Model.Utilities.LongToGuid(item.ObjectID);
                                // Guid.Empty unless the object is an LDNetwork that owns the pin.
                                addressUsingInfo.ObjBlockGuid = GetBlockGuid(item.ObjectID, ldObj);
                                addressUsingInfo.UsingObjectKey = item.ObjectName;
                                addressUsingInfo.RangeList = item.Addresses;
                                addressUsingInfo.Category = UsageCategory.Normal;
                                // Every usage starts at offset 0 with the PRG_LD_Network display
                                // key; KnXmUsingInfo copies both values into its expanded entries.
                                addressUsingInfo.Location = new ProgramLocation(addressInfo.Name, memberName, addressUsingInfo.Line, addressUsingInfo.UsingItemGuid);
                                addressUsingInfo.Location.StartLocation = 0;
                                addressUsingInfo.Location.LocationShowingKey = "PRG_LD_Network";
                                // The inline-block index, inline line number and text span are
                                // copied only when the usage carries a location.
                                if (item.Location != null)
                                {
                                    addressUsingInfo.InlineBlockIndex = item.InlineBlockIndex;
                                    addressUsingInfo.InlineLineNumber = item.InlineLineNumber;
                                    addressUsingInfo.Location.TextOffset = item.Location.TextOffset;
                                    addressUsingInfo.Location.TextLength = item.Location.TextLength;
                                }

                                // A K1 to K8 prefix, in either case, marks a grouped address. Such
                                // usages go to KnXmUsingInfo, which adds the expanded entries
                                // itself, so the unexpanded entry is never added to rangeInfo.
                                if (Regex.Match(item.Addresses.FirstOrDefault(), @"^[kK][1-8]").Success == true)
                                {
                                    KnXmUsingInfo(addressUsingInfo, addressInfo.Name, memberName, args.AddressManager, rangeInfo);
                                }
                                else
                                {
                                    rangeInfo.Add(addressUsingInfo);
                                }
                            }
                        }
                    }
                    line++;
                }
                // Results are keyed by the member's GlobalId when a member was passed, otherwise
                // by the GlobalId of the scanned info.
                if (sender != null)
                {
                    args.AddNewUsageList((sender as IBaseInfo).GlobalId, rangeInfo);
                }
                else
                {
                    args.AddNewUsageList(addressInfo.GlobalId, rangeInfo);
                }
            }
        }

        /// <summary>
        /// Finds the block that owns a pin id. Only LDNetwork objects can answer; any other object
        /// gives Guid.Empty.
        /// </summary>
        private Guid GetBlockGuid(long pinGuid, ILDObject ldOject)
        {
            Guid blockGuid = Guid.Empty;
            if (ldOject as LDNetwork is LDNetwork)
            {
                blockGuid = (ldOject as LDNetwork).FindBlockGuidFromPinID(pinGuid);
            }

            return blockGuid;
        }

        /// <summary>
        /// Expands a K-prefixed address into one usage per covered unit. The digit after K times
        /// four gives the count, the next letter gives the area and the rest gives the start
        /// number. Example: K2M10 gives header K2, count 8, unit M and start 10, and adds M10
        /// through M17. An address the manager rejects, or one whose numbers do not parse, adds
        /// nothing.
        /// </summary>
        private void KnXmUsingInfo(AddressUsingInfo copyInfo, string pouName, string memberName, AddressManager addressManager, List<AddressUsingInfo> addressUsingInfoList)
        {
            string addressString = copyInfo.AllRangeString;
            string headerString = Regex.Match(addressString, @"^[kK][1-8]").Value;
            // tailString is everything after the prefix, for example M10 for K2M10.
            string tailString = addressString.Substring(headerString.Length, addressString.Length - headerString.Length);
            if (!addressManager.IsValidAddress(addressString))
            {
                return;
            }
            int knxmValue = 0;
            // The digit after K must parse as an integer, so K1 to K8 yields 4 to 32 entries.
            if (int.TryParse(headerString.Substring(1, headerString.Length - 1), out knxmValue) == true)
            {
                int count = knxmValue * 4;
                // Only the first character of the tail is taken as the area letter, and the
                // remainder must parse as an integer.
                string addressUnit = tailString.Substring(0, 1);
                int tryPareseValue = 0;
                if (int.TryParse(tailString.Substring(1), out tryPareseValue) == true)
                {
                    //類別
                    int decimalValue = 0;
                    string tempString;
                    for (int i = 0; i < count; i++)
                    {
                        // Each entry is a new object with its own RangeList and Location, so
                        // changing one entry leaves the others and copyInfo unchanged. RangeList
                        // is then replaced below by the single computed address.
                        AddressUsingInfo newAddressUsingInfo = new AddressUsingInfo();
                        newAddressUsingInfo.ParentGuid = copyInfo.ParentGuid;
                        newAddressUsingInfo.Line = copyInfo.Line;
                        newAddressUsingInfo.UsingItemGuid = copyInfo.UsingItemGuid;
                        newAddressUsingInfo.ObjBlockGuid = copyInfo.ObjBlockGuid;
                        newAddressUsingInfo.UsingObjectKey = copyInfo.UsingObjectKey;
                        newAddressUsingInfo.RangeList = new List<string>();
                        foreach (string item in copyInfo.RangeList)
                        {
                            newAddressUsingInfo.RangeList.Add(item);
                        }
                        newAddressUsingInfo.Category = copyInfo.Category;
                        newAddressUsingInfo.Location = new ProgramLocation(pouName, memberName, copyInfo.Line, copyInfo.UsingItemGuid);
                        newAddressUsingInfo.Location.StartLocation = copyInfo.Location.StartLocation;
                        newAddressUsingInfo.Location.LocationShowingKey = copyInfo.Location.LocationShowingKey;
                        // For X and Y, the start is converted to decimal, i is added, and the sum
                        // is converted back, so the step carries in base eight rather than base
                        // ten.
                        if (addressUnit == "X" || addressUnit == "Y")  //8進位
                        {
                            decimalValue = NumericPattern.OctalToDecimal(tryPareseValue);
                            decimalValue += i;
                            tempString = addressUnit + NumericPattern.DecimalToOctal(decimalValue).ToString();
                        }
                        else if (addressUnit == "S") //S區不能加入使用
                        {
                            // For the S area the loop stops on its first pass, so an S-area group
                            // adds no entries at all.
                            break;
                        }
                        else  // 10進位
                        {
                            // Decimal areas simply add the offset. Example: start 10 with i equal
                            // to 3 gives 13.
                            decimalValue = tryPareseValue + i;
                            tempString = addressUnit + decimalValue.ToString();
                        }
                        newAddressUsingInfo.RangeList = new List<string> { tempString };
                        addressUsingInfoList.Add(newAddressUsingInfo);
                    }
                }
            }
        }

        public event GraphicLangTryGetVarInLocalAndGlobalHandler OnGraphicLangTryGetVarInLocalAndGlobalEvent;
        public event GraphicLangTryGetPouByNameHandler OnGraphicLangTryGetPouByNameEvent;
        public event GraphicLangTryGetFbPouByNameHandler OnGraphicLangTryGetFbPouByNameEvent;
        public event IsInstructionExistHandler OnIsInstructionExistEvent;

        /// <summary>
        /// Subscriber counts; each property returns 0 when its event has no handlers.
        /// </summary>
        public int GraphicLangTryGetVarInLocalAndGlobalEventCount
        {
            get { return OnGraphicLangTryGetVarInLocalAndGlobalEvent != null ? OnGraphicLangTryGetVarInLocalAndGlobalEvent.GetInvocationList().Length : 0; }
        }
        public int GraphicLangTryGetPouByNameCount
        {
            get { return OnGraphicLangTryGetPouByNameEvent != null ? OnGraphicLangTryGetPouByNameEvent.GetInvocationList().Length : 0; }
        }

        public int GraphicLangTryGetFbPouByNameCount
        {
            get { return OnGraphicLangTryGetFbPouByNameEvent != null ? OnGraphicLangTryGetFbPouByNameEvent.GetInvocationList().Length : 0; }
        }
        
        public int GraphicLangIsInstructionExistEventCount
        {
            get { return OnIsInstructionExistEvent != null ? OnIsInstructionExistEvent.GetInvocationList().Length : 0; }
        }
        #endregion event

        #region property

        //中繼器
        private GraphicModel graphicModel = new GraphicModel();

        //畫布上的資料
        private GraphicProgCanvasData graphicCanvasData = new GraphicProgCanvasData();

        /// <summary>
        /// converche 輸出Ispvision data
        /// </summary>
        private ProgrammingStructureLoader programmingDataLoader = new ProgrammingStructureLoader();

        public LDWorkSheet()
        {
        }
        ~LDWorkSheet()
        {
        }
        /// <summary>
        /// Only the canvas data is disposed; the graphic model and the loader are left as they are.
        /// </summary>
        public void Dispose()
        {
            this.graphicCanvasData.Dispose();
        }

        /// <summary>
        /// 解除當前Task FB binding的Info
        /// </summary>
        /// <param name="action"></param>
        public void UnBindingGraphicLangTryGetFbPouByNameEvent(GraphicLangTryGetFbPouByNameHandler action)
        {
            // Besides removing the given FB lookup handler, this clears every instruction-exist
            // handler, so both have to be bound again together.
            if (this.OnGraphicLangTryGetFbPouByNameEvent != null)
            {
                this.OnGraphicLangTryGetFbPouByNameEvent -= action;
            }
            this.OnIsInstructionExistEvent = null;
        }

        public void UnBindingGraphicLangTryGetVarInLocalAndGlobalEvent(GraphicLangTryGetVarInLocalAndGlobalHandler action)
        {
            if (this.OnGraphicLangTryGetVarInLocalAndGlobalEvent != null)
            {
                this.OnGraphicLangTryGetVarInLocalAndGlobalEvent -= action;
            }
        }

        public void UnBindingGraphicLangTryGetPouByNameEvent(GraphicLangTryGetPouByNameHandler action)
        {
            if (this.OnGraphicLangTryGetPouByNameEvent != null)
            {
                this.OnGraphicLangTryGetPouByNameEvent -= action;
            }
        }

        /// <summary>
        /// Setting a manager also passes it to the loader and reloads apiNumberList. Setting null
        /// clears the field but keeps the number map loaded earlier.
        /// </summary>
        public IApiManager ApiManager
        {
            get { return this.apiManager; }
            set
            {
                this.apiManager = value;
                this.programmingDataLoader.ApiManager = value;
                if (value != null)
                {
                    this.apiNumberList = this.apiManager.GetApiNumber();
                }
            }
        }

        /// <summary>
        /// PouLibraryManager
        /// </summary>
        public IPouLibraryManager PouLibraryManager
        {
            get { return this.pouLibManager; }
            set
            {
                // The same manager is forwarded to the loader so that both use one library.
                this.pouLibManager = value;
                this.programmingDataLoader.PouLibraryManager = value;
            }
        }

        /// <summary>
        /// 中繼器
        /// </summary>
        public GraphicModel GraphicModel
        {
            get
            {
                return this.graphicModel;
            }
            set
            {
                this.graphicModel = value;
            }
        }

        /// <summary>
        /// get graphic model
        /// </summary>
        public GraphicProgCanvasData GraphicCanvasData
        {
            get
            {
                return this.graphicCanvasData;
            }
            set
            {
                this.graphicCanvasData = value;
            }
        }


        public ProgrammingLanguage CodeLanguage
        {
            get
            {
                return codeLanguage;
            }
        }

        private ProgrammingLanguage codeLanguage;

        /// <summary>
        /// Owner of this sheet's code, expected to be a POU, SfcAction, Transition or Method.
        /// Find/replace, CanOpenPOU and IsVariable branch on its type, and a value of any other
        /// type leaves the source ids of results unset.
        /// </summary>
        public object DataSource { get; set; }
        /// <summary>
        /// converche 輸出Ispvision data
        /// </summary>
        public ProgrammingStructureLoader ProgrammingDataLoader
        {
            get
            {
                return this.programmingDataLoader;
            }
        }



        /// <summary>
        /// Optional predicate read by CheckFunctionBlockPinByName. An FB POU is marked for pin
        /// refresh when this returns false for its name; when the predicate is null, the POU is
        /// marked not to be replaced.
        /// </summary>
        public Func<string, bool> IsMatchInitial;

        #endregion property

        #region method

        /// <summary>
        /// 設置是 TR
        /// </summary>
        public void SetTransitionFlag()
        {
            // Marks the loader as holding a transition body; transition coils are then added
            // through AddTransitionCoil.
            this.programmingDataLoader.IsTransition = true;
        }

        /// <summary>
        /// 當project或其他檔案被修改就要重新生成project
        /// </summary>
        public bool IsProjectModified
        {
            // Raises ProjectModified directly, so a handler must be subscribed before this is set.
            // Setting false still raises the event, and the event carries false.
            set
            {
                ProjectModified(this, new ProjectModifiedEventArgs(value));
            }
        }

        /// <summary>
        /// Copying is not supported for ladder worksheets, as for SFC ones.
        /// </summary>
        public ICodeWorkSheet DeepCopy()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// 設定 FB instance 旗號
        /// </summary>
        /// <param name="isFbInstance"></param>
        public void SetFbInstanceFlag(bool isFbInstance)
        {
            this.IsFbInstance = isFbInstance;
        }

        public void CleanProjectModifiedEvent()
        {
            this.ProjectModified = null;
        }

        /// <summary>
        /// 輸出此WorkSheet的Xml
        /// </summary>
        /// <param name="source">Xml存檔的根結點</param>
        public void AppendCompileXml(XElement source)
        {
            // The refresh runs on the calling thread here, unlike AppendXml, which hands it to the
            // UI dispatcher.
            this.GraphicCanvasData.UpdateCompilerInfo(GraphicProgBase.PARSER_ALGORITHM.PARSER_COMPLIER);

            // Both branches parse with IsCompile true and set every object to write its global id.
            if (programmingDataLoader.IsConvertData == false)
            {
                List<ILDObject> lds = ParserRemainGrapgicData(true);
                if (lds != null)
                {
                    foreach (ILDObject ldObj in lds)
                    {
                        if (ldObj != null)
                        {
                            ldObj.IsUseGlobalId = true;
                            ldObj.AppendXml(source);
                        }
                    }
                }
            }
            else
            {
                List<ILDObject> lds = ParserGrapgicData(true);
                if (lds != null)
                {
                    foreach (ILDObject ldObj in lds)
                    {
                        if (ldObj != null)
                        {
                            ldObj.IsUseGlobalId = true;
                            ldObj.AppendXml(source);
                        }
                    }
                }
            }

        }

        /// <param name="source"></param>
        public void AppendXml(XElement source)
        {
            // Invoke blocks until the refresh has run on the UI thread, which owns the canvas
            // objects.
            Application.Current.Dispatcher.Invoke(new Action(() => { GraphicCanvasData.UpdateCompilerInfo(GraphicProgBase.PARSER_ALGORITHM.PARSER_COMPLIER); }));

            if (programmingDataLoader.IsConvertData == false)
            {
                List<ILDObject> lds = ParserRemainGrapgicData(false);
                if (lds != null)
                {
                    foreach (ILDObject ldObj in lds)
                    {
                        if (ldObj != null)
                        {
                            // Loader-built networks keep their global ids only for FB instances;
                            // canvas-built networks always keep them.
                            if (IsFbInstance == false)
                            {
                                ldObj.IsUseGlobalId = false;
                            }
                            else
                            {
                                ldObj.IsUseGlobalId = true;
                            }
                            ldObj.AppendXml(source);
                        }
                    }
                }
            }
            else
            {
                List<ILDObject> lds = ParserGrapgicData(false);
                if (lds != null)
                {
                    foreach (ILDObject ldObj in lds)
                    {
                        if (ldObj != null)
                        {
                            ldObj.IsUseGlobalId = true;
                            ldObj.AppendXml(source);
                        }
                    }
                }
            }

            // Clearing the flag here makes the FB instance setting last for a single export.
            if (IsFbInstance == true)
            {
                IsFbInstance = false;
            }
        }

        /// <param name="source"></param>
        public void ParseXml(XElement source)
        {

        }
        
        /// <summary>
        /// 解析圖形語言格式轉換成ISPvision格式 變數IspConvertData
        /// </summary>
        /// <returns></returns>
        public List<LDNetwork> GetNetworks()
        {
            // Entries that are not LDNetwork objects are added as null, and so is the null entry
            // that ParserRemainGrapgicData returns for an empty record list, so callers must check
            // each element.
            List<LDNetwork> networks = new List<LDNetwork>();
            if (programmingDataLoader.IsConvertData == false)
            {
                List<ILDObject> lds = ParserRemainGrapgicData(true);
                if (lds != null)
                {
                    foreach (ILDObject ldObj in lds)
                    {
                        networks.Add(ldObj as LDNetwork);
                    }
                }
            }
            else
            {
                List<ILDObject> lds = ParserGrapgicData(true);
                if (lds != null)
                {
                    foreach (ILDObject ldObj in lds)
                    {
                        networks.Add(ldObj as LDNetwork);
                    }
                }
            }
            return networks;
        }

        public void AddTransitionCoil(string name)
        {
            this.programmingDataLoader.AddTransitionCoil(name);
        }

        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        public void ModifyTransitionCoil(string oldName,string newName)
        {
            // Only the first network is searched, and within it only blocks whose first part is a
            // coil. Every text part equal to oldName is renamed and redrawn.
            if (GraphicCanvasData.networks.Count > 0)
            {
                foreach (ObjectBase item in (GraphicCanvasData.networks[0] as NetworkCanvasData).BlockObjs())
                {
                    if (item is BlockCanvasData)
                    {
                        if (((item as BlockCanvasData)).BlockParts.First().ObjectType == Utility.GraphicDefition.OBJECT_TYPE.OBJ_COIL)
                        {
                            foreach (ObjectBase objItem in ((item as BlockCanvasData)).BlockParts)
                            {
                                if (objItem is ObjectTextBase)
                                {
                                    if (oldName == (objItem as ObjectTextBase).Text)
                                    {
                                        (objItem as ObjectTextBase).Text = newName;
                                        (objItem as ObjectTextBase).InvalidateVisual();
                                    }
                                }
                            }
                        }
                    }
                    
                }
            }
        }
        #endregion method

        #region Private method


        /// <summary>
        /// convert auto completion (code body)
        /// </summary>
        private void CheckFunctionBlockPinByName(string apiName, IspConvertData inVarMarco, IspConvertData outVarMarco, bool IsCompile)
        {
            //獲取fb的pin
            try
            {
                // Resizes the input and output macros of an FB call to match the FB's current
                // pins. The POU is fetched through the FB lookup event, and its pin lists are
                // built from its variable sheet. Each macro is then refilled with one placeholder
                // variable per pin, each with a new GUID and the expression "...". Any exception
                // is caught, and the macros keep whatever state they had reached.
                List<BlockParameter> inputsBlockPram = new List<BlockParameter>();
                List<BlockParameter> outputsBlockPram = new List<BlockParameter>();
                POU pou = null;
                if (OnGraphicLangTryGetFbPouByNameEvent != null)
                {
                    OnGraphicLangTryGetFbPouByNameEvent(apiName, out pou);
                }
                // IsReplace is decided only when not compiling, in canvas mode, and while it is
                // still false. Once it is true it is never reset here, so later calls go straight
                // to the refresh.
                if (pou != null && IsCompile == false && programmingDataLoader.IsConvertData == true && pou.IsReplace == false)
                {
                    if (IsMatchInitial != null)
                    {
                        pou.IsReplace = !IsMatchInitial(pou.Name);
                    }
                    else
                    {
                        pou.IsReplace = false;
                    }
                }
                // When there is no POU, or its IsReplace is false, the macros are left untouched.
                if (pou != null && pou.IsReplace)
                {
                    LocalVarWorkSheet fbWorksheet = pou.PouInterface.GetVarWorkSheet() as LocalVarWorkSheet;
                    List<Variable> inputs = fbWorksheet.GetInputAndInOutVariables().ToList();
                    List<Variable> outputs = fbWorksheet.GetOutputVariables().ToList();
                    InstructionUtil.Instance().GetFBBlockParameters(apiName, inputs, outputs, ref inputsBlockPram, ref outputsBlockPram, "");
                    //先做假修改
                    if (inVarMarco is InVariablesMacro)
                    {
                        (inVarMarco as InVariablesMacro).GetInVariable().Clear();
                        for (int i = 0; i < inputsBlockPram.Count; i++)
                        {
                            InVariable inVar = new InVariable();
                            inVar.GlobalID = Guid.NewGuid().ToString();
                            inVar.Expression = "...";
                            (inVarMarco as InVariablesMacro).GetInVariable().Add(inVar);
                        }
                    }
                    else
                    {
                        (inVarMarco as InVariablesMacro).GetInVariable().Clear();
                    }
                    //先做假修改
                    if (outVarMarco is OutVariablesMacro)
                    {
                        (outVarMarco as OutVariablesMacro).GetOutVariable().Clear();
                        for (int i = 0; i < outputsBlockPram.Count; i++)
                        {
                            OutVariable outVar = new OutVariable();
                            outVar.GlobalID = Guid.NewGuid().ToString();
                            outVar.Expression = "...";
                            (outVarMarco as OutVariablesMacro).GetOutVariable().Add(outVar);
                        }
                    }
                    //CS 與 JMP 假修改
                    else if (outVarMarco is InVariablesMacro)
                    {
                        (outVarMarco as OutVariablesMacro).GetOutVariable().Clear();
                        for (int i = 0; i < outputsBlockPram.Count; i++)
                        {
                            OutVariable outVar = new OutVariable();
                            outVar.GlobalID = Guid.NewGuid().ToString();
                            outVar.Expression = "...";
                            (outVarMarco as OutVariablesMacro).GetOutVariable().Add(outVar);
                        }
                    }
                    else
                    {
                        (outVarMarco as OutVariablesMacro).GetOutVariable().Clear();
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// convert auto completion (code body)
        /// </summary>
        public void CheckFunctionBlockPinFromConvertData(string apiName, bool IsInVar, System.Collections.Specialized.NotifyCollectionChangedAction e, int Index)
        {
            // Applies one pin add or remove to every call of apiName in the loader's record list.
            // Each FB call is expected as input macro, block and output macro in adjacent records,
            // so input changes go to the record before the block and output changes to the record
            // after it.
            POU pou = null;
            if (OnGraphicLangTryGetFbPouByNameEvent != null)
            {
                OnGraphicLangTryGetFbPouByNameEvent(apiName, out pou);
            }
            if (pou != null)
            {
                List<IspConvertData> convertDataList = programmingDataLoader.GetConvertDataList();
                LocalVarWorkSheet fbWorksheet = pou.PouInterface.GetVarWorkSheet() as LocalVarWorkSheet;
                List<Variable> inputs = fbWorksheet.GetInputAndInOutVariables().ToList();
                List<Variable> outputs = fbWorksheet.GetOutputVariables().ToList();
                for (int i = 0; i < convertDataList.Count; i++)
                {
                    if (convertDataList[i] is Block && (convertDataList[i] as Block).TypeName == apiName)
                    {
                        if (IsInVar == true)
                        {
                            //輸入變數
                            UpdateFunctionBlockPinData(convertDataList[i - 1], IsInVar, e, Index);
                        }
                        else
                        {
                            //輸出變數
                            UpdateFunctionBlockPinData(convertDataList[i + 1], IsInVar, e, Index);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Mirrors one collection change on a macro. Add inserts a placeholder variable at Index,
        /// or appends it when Index is past the end; Remove deletes at Index only when Index is in
        /// range. Example: with three variables, Index 1 inserts at position 1, while Index 5
        /// appends a fourth variable. The macro's own type decides which list changes, and actions
        /// other than Add and Remove are ignored.
        /// </summary>
        private void UpdateFunctionBlockPinData(IspConvertData pinData, bool isInVar, System.Collections.Specialized.NotifyCollectionChangedAction e, int Index)
        {
            if (e == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                if (pinData is InVariablesMacro)
                {
                    InVariable inVar = new InVariable();
                    inVar.GlobalID = Guid.NewGuid().ToString();
                    inVar.Expression = "...";
                    if (Index <= (pinData as InVariablesMacro).GetInVariable().Count - 1)
                    {
                        (pinData as InVariablesMacro).GetInVariable().Insert(Index, inVar);
                    }
                    else
                    {
                        (pinData as InVariablesMacro).GetInVariable().Add(inVar);
                    }
                }
                if (pinData is OutVariablesMacro)
                {
                    OutVariable OutVar = new OutVariable();
                    OutVar.GlobalID = Guid.NewGuid().ToString();
                    OutVar.Expression = "...";
                    if (Index <= (pinData as OutVariablesMacro).GetOutVariable().Count - 1)
                    {
                        (pinData as OutVariablesMacro).GetOutVariable().Insert(Index, OutVar);
                    }
                    else
                    {
                        (pinData as OutVariablesMacro).GetOutVariable().Add(OutVar);
                    }
                }
            }
            else if (e == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                if (pinData is InVariablesMacro)
                {
                    if (Index <= (pinData as InVariablesMacro).GetInVariable().Count - 1)
                    {
                        (pinData as InVariablesMacro).GetInVariable().RemoveAt(Index);
                    }
                }
                if (pinData is OutVariablesMacro)
                {
                    if (Index <= (pinData as OutVariablesMacro).GetOutVariable().Count - 1)
                    {
                        (pinData as OutVariablesMacro).GetOutVariable().RemoveAt(Index);
                    }
                }
            }
        }

        /// <summary>
        /// Add In Var Data
        /// </summary>
        private void AddInVarData(ref InVariablesMacro inVarMarco, List<BlockParameter> inputs)
        {
            // Replaces every input variable with one placeholder per parameter, each with a new
            // GUID.
            inVarMarco.GetInVariable().Clear();

            for (int i = 0; i < inputs.Count; i++)
            {
                InVariable inVar = new InVariable();
                inVar.GlobalID = Guid.NewGuid().ToString();
                inVar.Expression = "...";
                inVarMarco.GetInVariable().Add(inVar);
            }
        }

        /// <summary>
        /// Add Out Var Data
        /// </summary>
        private void AddOutVarData(ref OutVariablesMacro outVarMarco, List<BlockParameter> outputs)
        {
            // Same rebuild as AddInVarData, for output variables.
            outVarMarco.GetOutVariable().Clear();
            for (int i = 0; i < outputs.Count; i++)
            {
                OutVariable outVar = new OutVariable();
                outVar.GlobalID = Guid.NewGuid().ToString();
                outVar.Expression = "...";
                outVarMarco.GetOutVariable().Add(outVar);
            }
        }

        /// <summary>
        /// 解析圖形語言格式轉換成ISPvision格式
        /// </summary>
        /// <returns></returns>
        private List<ILDObject> ParserRemainGrapgicData(bool IsCompile)
        {
            // Rebuilds LDNetwork objects from the loader's flat record list. A NetWorkData record
            // closes the network being built and opens the next one. LinkData records switch
            // between the input side (root link) and the output side (out link). Every other
            // record is turned into LD objects and attached to the current side. The list is
            // expected to start with a NetWorkData record, since any object before it has no
            // network to join.
            List<ILDObject> codeBody = new List<ILDObject>();

            List<IspConvertData> convertDataList = programmingDataLoader.GetConvertDataList();

            LDNetwork ldNetwork = null;
            bool IsOutLink = false;
            int outputCount = 0;
            // network_cnt rises only when a finished network is stored, so the first network is
            // built with index 0, the second with 1, and so on.
            int network_cnt = 0;
            ILDObject[] ldt = null;
            for (int i = 0; i < convertDataList.Count; i++)
            {

                if (convertDataList[i] is NetWorkData)
                {
                    if (ldNetwork != null)
                    {
                        codeBody.Add(ldNetwork);
                        network_cnt++;
                    }
                    // outputCount restarts for each network and is passed by reference through
                    // every OutPutXml call within it.
                    outputCount = 0;
                    ldNetwork = (convertDataList[i] as NetWorkData).OutPutXml(network_cnt, ref outputCount) as LDNetwork;
                    ldNetwork.Active = (convertDataList[i] as NetWorkData).Active;
                    ldNetwork.IsFoldingIn = (convertDataList[i] as NetWorkData).IsFoldingIn;
                    ldNetwork.IsShowComment = (convertDataList[i] as NetWorkData).IsShowComment;
                    ldNetwork.BookMark = (convertDataList[i] as NetWorkData).BookMark;
                    // Each new network starts on the input side.
                    if (IsOutLink)
                    {
                        IsOutLink = false;
                    }
                }
                else if (convertDataList[i] is SpaceData)
                {
                    //有combineLinks 就串在input
                    if (!IsOutLink)
                    {
                        ldNetwork.AddLDObjectToRootLink((convertDataList[i] as SpaceData).OutPutXml(IsOutLink));
                    }
                    else  //有combineLinks 就串在output
                    {
                        ldNetwork.AddLDObjectToOutLink((convertDataList[i] as SpaceData).OutPutXml(IsOutLink));
                    }
                    // SpaceData records use their own OutPutXml overload and skip the generic path
                    // below.
                    continue;
                }
                else if (convertDataList[i] is LinkData)
                {
                    IsOutLink = (convertDataList[i] as LinkData).IsOutLink;
                    continue;
                }
                else
                {
                    //function block instance 會切成 open instance close 三部分，此處把instance用pin來source，讓兩端都可以查到source
                    if (convertDataList[i] is InVariablesMacro && convertDataList[i + 1] is Block)
                    {
                        string apiName = (convertDataList[i + 1] as Block).TypeName;
                        CheckFunctionBlockPinByName(apiName, convertDataList[i], convertDataList[i + 2], IsCompile);
                    }

                    // Only the first object of the output array is attached to the network.
                    convertDataList[i].OutPutXml(ref outputCount, out ldt, apiNumberList);

                    //有combineLinks 就串在input
                    if (!IsOutLink)
                    {
                        ldNetwork.AddLDObjectToRootLink(ldt[0]);
                    }
                    else  //有combineLinks 就串在output
                    {
                        ldNetwork.AddLDObjectToOutLink(ldt[0]);
                    }
                }
            }

            // The last open network is added after the loop. With an empty record list this adds a
            // single null entry, which the XML writers skip.
            codeBody.Add(ldNetwork);
            return codeBody;
        }

        private List<ILDObject> ParserBranchData(BranchData branchdata)
        {
            List<ILDObject> ldObjList = new List<ILDObject>();
            for (int i = 0; i < branchdata.RowCount; i++)
            {
                for (int j = 0; j < branchdata.ColumnCount; j++)
                {
                    if (branchdata.DataArray[i, j] is BranchData)
                    {
                        ldObjList.AddRange(ParserBranchData(branchdata.DataArray[i, j] as BranchData));
                    }
                }
            }

            return ldObjList;
        }
        /// <summary>
        /// Canvas-to-LD path in three steps. Each drawn network becomes a list of text records, the
        /// records are parsed into one LDNetwork per network, and the enabled, folded,
        /// comment-shown and Y settings are copied across by index. The third step relies on
        /// Convert2PLCOpenXml adding exactly one LDNetwork per network, in the same order.
        /// </summary>
        private List<ILDObject> ConvertionLadderData(List<INetwork> networks, bool IsCompile)
        {
            //1.建立格式轉換的中繼資料表，高效率存取
            Dictionary<int, List<string>> parserData = new Dictionary<int, List<string>>();
            for (int i = 0; i < networks.Count; i++)
            {
                parserData.Add(i, ConvertNetwork(networks[i] as NetworkCanvasData, IsCompile));
            }

            //2.轉換中繼資料表的型別成xml
            List<ILDObject> codeBody = new List<ILDObject>();
            int localidCount = 1;

            Convert2PLCOpenXml(parserData, localidCount, codeBody);

            //3.非功能性都屬於networks
            for (int i = 0; i < networks.Count; i++)
            {
                (codeBody[i] as LDNetwork).Active = (networks[i] as NetworkCanvasData).Enabled;
                (codeBody[i] as LDNetwork).IsFoldingIn = (networks[i] as NetworkCanvasData).IsFoldingIn();
                (codeBody[i] as LDNetwork).IsShowComment = (networks[i] as NetworkCanvasData).IsShowNetworkComment;
                (codeBody[i] as LDNetwork).Y = (networks[i] as NetworkCanvasData).Y;
            }

            return codeBody;
        }

        /// <summary>
        /// Serializes one drawn block into an LD element tagged Block. Its records go through the
        /// copy-buffer overload of ParserNetworkData, which builds bare objects and ignores label,
        /// comment, title and outLink records. Every object writes its global id.
        /// </summary>
        public XElement GetBlockXml(BlockBase Block, int localidCount, bool IsCompile)
        {
            int input_cnt;

            List<ILDObject> codeBody = new List<ILDObject>();

            XElement structure = new XElement(PLCopenXMLTag.LD);
            structure.Add(new XAttribute(PLCopenXMLTag.Type, "Block"));
            string[] convertDataArray = ExecuteConvertData(Block, out input_cnt, IsCompile).ToArray();
            foreach (string blockSplit in convertDataArray)
            {
                string[] tempArray = blockSplit.Split('♋');
                ParserNetworkData(tempArray, localidCount, codeBody);
            }

            foreach (ILDObject ldObj in codeBody)
            {
                if (ldObj != null)
                {
                    ldObj.IsUseGlobalId = true;
                    ldObj.AppendXml(structure);
                }
            }
            return structure;
        }

        /// <summary>
        /// Same as GetBlockXml for a selection of blocks: the records of all blocks are
        /// concatenated in selection order under an element tagged GroupBlock.
        /// </summary>
        public XElement GetGroupBlockXml(List<ObjectBase> SelectedAreaBlocks, int localidCount, bool IsCompile)
        {
            int input_cnt;

            List<ILDObject> codeBody = new List<ILDObject>();

            List<string> convertDataList = new List<string>();
            XElement structure = new XElement(PLCopenXMLTag.LD);
            structure.Add(new XAttribute(PLCopenXMLTag.Type, "GroupBlock"));
            foreach (ObjectBase item in SelectedAreaBlocks)
            {
                convertDataList.AddRange(ExecuteConvertData(item as BlockBase, out input_cnt, IsCompile));
            }

            foreach (string blockSplit in convertDataList)
            {
                string[] tempArray = blockSplit.Split('♋');
                ParserNetworkData(tempArray, localidCount, codeBody);
            }

            foreach (ILDObject ldObj in codeBody)
            {
                if (ldObj != null)
                {
                    ldObj.IsUseGlobalId = true;
                    ldObj.AppendXml(structure);
                }
            }
            return structure;
        }

        /// <summary>
        /// Turns each network's record list into an LDNetwork whose index and local id are the
        /// dictionary key. IsOutLink, label and title are passed by reference through
        /// ParserNetworkData, so an outLink record moves every later object of that network to the
        /// output side. The label and title are applied once, after all records have been read.
        /// </summary>
        private void Convert2PLCOpenXml(Dictionary<int, List<string>> parserdata, int localidCount, List<ILDObject> codeBody)
        {
            LDNetwork network;
            foreach (KeyValuePair<int, List<string>> item in parserdata)
            {
                network = new LDNetwork(item.Key);
                network.LocalId = item.Key;
                bool IsOutLink = false;
                string label = string.Empty;
                string title = string.Empty;
                for (int i = 0; i < item.Value.Count; i++)
                {

                    // A record that fails to parse is reported in a message box and skipped, and
                    // the rest of the network is still parsed.
                    try
                    {
                        string[] dataList = item.Value[i].Split('♋');
                        ParserNetworkData(dataList, localidCount, ref network, ref IsOutLink, ref label, ref title);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show("ParserGrapgicData Occured error : " + ex.Message);
                    }
                }

                // The label was stored as its text and id joined by the separator. An id that is
                // missing or not a GUID leaves the label with its default id.
                if (!string.IsNullOrEmpty(label))
                {
                    string[] temp = label.Split('♋');
                    PelreLin.DranoVel.Programming.Project.GraphObject.FBD.Label l = new PelreLin.DranoVel.Programming.Project.GraphObject.FBD.Label(1, temp[0]);
                    Guid globalId = Guid.Empty;
                    if (temp.Length > 1 && Guid.TryParse(temp[1], out globalId))
                    {
                        l.GlobalId = globalId;
                    }
                    network.Label = l;
                }

                if (!string.IsNullOrEmpty(title))
                {
                    network.Title = title;
                }

                codeBody.Add(network);
            }
        }
        /// <summary>
        /// Parses one record whose field 0 names the kind, then attaches the object to the network
        /// side selected by IsOutLink. Label and title records only fill the ref strings, a comment
        /// record replaces the network comment, and an outLink record sets IsOutLink for the rest
        /// of the network. Unknown kinds are ignored.
        /// </summary>
        private void ParserNetworkData(string[] dataList, int localidCount, ref LDNetwork network, ref bool IsOutLink, ref string label, ref string title)
        {
            // Fields are 1 modifier code, 2 variable and 3 GUID. Code 1 negates the contact; codes
            // 2 to 5 give rising, falling, inverse-rising and inverse-falling edges; any other
            // code leaves a plain contact. Example: code 3 yields a falling-edge contact.
            if (dataList[0] == "Contact")
            {
                Contact cont = new Contact(localidCount);
                cont.GlobalId = Guid.Parse(dataList[3]);
                cont.Variable = dataList[2];
                if (dataList[1] == "1")
                {
                    cont.Negated = true;
                }
                else if (dataList[1] == "2")
                {
                    cont.EdgeModifier = EdgeModifierType.rising;
                }
                else if (dataList[1] == "3")
                {
                    cont.EdgeModifier = EdgeModifierType.falling;
                }
                else if (dataList[1] == "4")
                {
                    cont.EdgeModifier = EdgeModifierType.inverse_rising;
                }
                else if (dataList[1] == "5")
                {
                    cont.EdgeModifier = EdgeModifierType.inverse_falling;
                }

                AddToNetwork(network, cont, IsOutLink);
                localidCount++;
            }
            else if (dataList[0] == "InlineBlock")
            {
                // Fields are 1 type name, 2 structured-text code and 3 GUID.
                InlineBlock instruction = new InlineBlock(localidCount);
                instruction.GlobalId = Guid.Parse(dataList[3]);
                instruction.TypeName = dataList[1];
                instruction.STCode = dataList[2];
                AddToNetwork(network, instruction, IsOutLink);
                localidCount++;
            }
            else if (dataList[0] == "Coil")
            {
                // Field 1 holds the modifier code: 1 means set, 2 reset and 5 not. Any other code
                // leaves the default coil.
                Coil coil = new Coil(localidCount);
                coil.GlobalId = Guid.Parse(dataList[3]);
                coil.Variable = dataList[2];
                if (dataList[1] == "1")
                {
                    coil.StorageModifier = StorageModifierType.set;
                }
                else if (dataList[1] == "2")
                {
                    coil.StorageModifier = StorageModifierType.reset;
                }
                else if (dataList[1] == "5")
                {
                    coil.StorageModifier = StorageModifierType.not;
                }
                AddToNetwork(network, coil, IsOutLink);
                localidCount++;
            }
            else if (dataList[0] == "Macro")
            {
                // Field 3 names the macro kind. An fb macro carries no size. Other kinds read
                // column and row counts from fields 1 and 2, and a normal macro with at least six
                // fields takes its GUID from field 5.
                MacroType macrotype = MacroType.normal;
                if (dataList[3] == "fb")
                {
                    macrotype = MacroType.fb;
                }
                else if (dataList[3] == "mps")
                {
                    macrotype = MacroType.mps;
                }
                Macro macro = new Macro(macrotype);
                if (dataList[3] != "fb")
                {
                    macro.ColumnCount = int.Parse(dataList[1]);
                    macro.RowCount = int.Parse(dataList[2]);
                    Guid globalId;
                    if (dataList[3] == "normal" && dataList.Length >= 6 && Guid.TryParse(dataList[5], out globalId))
                    {
                        macro.GlobalId = globalId;
                    }

                }
                if (dataList[4] == "in")
                {
                    AddToNetwork(network, macro, IsOutLink);
                }
                else
                {
                    AddToNetwork(network, macro, IsOutLink);
                }
            }
            else if (dataList[0] == "verticalLine")
            {
                VerticalLine verticalLine = new VerticalLine();
                AddToNetwork(network, verticalLine, IsOutLink);
            }
            else if (dataList[0] == "emptyObject")
            {
                EmptyObject emptyObject = new EmptyObject();
                AddToNetwork(network, emptyObject, IsOutLink);
            }
            else if (dataList[0] == "Block")
            {
                // A record that is not JUMP reads the type name, instance name and optional EN,
                // ENO and owner from fields 2 to 6; EN and ENO are true when their field contains
                // True. A JUMP record reads only the type name. The GUID is always the last field.
                GraphObject.FBD.Block block = null;
                if (dataList[1] != "JUMP")
                {
                    int total = dataList.Count();
                    block = new GraphObject.FBD.Block(localidCount, dataList[2]);
                    block.InstanceName = dataList[3];
                    if (total > 4)
                    {
                        block.EN = dataList[4].Contains("True");
                    }
                    if (total > 5)
                    {
                        block.ENO = dataList[5].Contains("True");
                    }
                    if (total > 6)
                    {
                        block.OwnerName = dataList[6];
                    }
                }
                else
                {
                    block = new GraphObject.FBD.Block(localidCount, dataList[2]);
                }
                block.GlobalId = Guid.Parse(dataList.Last());
                // The API number comes from field 4 for API and COMMAND records and from field 3
                // otherwise. It is stored only for API and JUMP records. An FB record gets -1 when
                // field 3 is not an integer and keeps the default otherwise.
                int apiNumber = 0;
                string numString = "";
                if (dataList[1] == "API" || dataList[1] == "COMMAND")
                {
                    numString = dataList[4];
                }
                else
                {
                    numString = dataList[3];
                }
                if (int.TryParse(numString, out apiNumber))
                {
                    if (dataList[1] == "API" || dataList[1] == "JUMP")
                    {
                        block.ApiNum = apiNumber;
                    }
                }
                else
                {
                    if (dataList[1] == "FB")
                    {
                        block.ApiNum = -1;
                    }
                }
                AddToNetwork(network, block, IsOutLink);
                localidCount++;
            }
            else if (dataList[0] == "InVariablesMarco")
            {
                // Field 2 holds the variables separated by '|'. The loop stops before the last
                // piece, which is the text after the final separator, and skips empty pieces. For
                // JUMP, FB, Function and API kinds, each piece is an expression and a GUID joined
                // by the inner separator. Example: a|b| yields the variables a and b.
                GraphObject.FBD.InVariablesMarco inMarco = new GraphObject.FBD.InVariablesMarco();
                string[] varListData = dataList[2].Split('|');
                for (int i = 0; i < varListData.Length - 1; i++)
                {
                    if (varListData[i] != "")
                    {
                        GraphObject.FBD.InVariable inVar = new GraphObject.FBD.InVariable(localidCount);

                        if (dataList[1] == "JUMP" | dataList[1] == "FB" | dataList[1] == "Function" | dataList[1] == "API")
                        {
                            string[] variableData = varListData[i].Split('♑');
                            inVar.Expression = variableData[0];
                            inVar.GlobalId = Guid.Parse(variableData[1]);
                        }
                        else
                        {
                            inVar.Expression = varListData[i];
                        }

                        inMarco.AddInVariable(inVar);
                        localidCount++;
                    }
                }
                AddToNetwork(network, inMarco, IsOutLink);
            }
            else if (dataList[0] == "OutVariablesMarco")
            {
                // Same layout as the input macro record.
                GraphObject.FBD.OutVariablesMarco outMarco = new GraphObject.FBD.OutVariablesMarco();
                string[] varListData = dataList[2].Split('|');
                for (int i = 0; i < varListData.Length - 1; i++)
                {
                    if (varListData[i] != "")
                    {
                        GraphObject.FBD.OutVariable outVar = new GraphObject.FBD.OutVariable(localidCount);
                        if (dataList[1] == "JUMP" | dataList[1] == "FB" | dataList[1] == "Function" | dataList[1] == "API")
                        {
                            string[] variableData = varListData[i].Split('♑');
                            outVar.Expression = variableData[0];
                            outVar.GlobalId = Guid.Parse(variableData[1]);
                        }
                        else
                        {
                            outVar.Expression = varListData[i];
                        }
                        outMarco.AddOutVariable(outVar);
                        localidCount++;
                    }
                }
                AddToNetwork(network, outMarco, IsOutLink);
            }
            else if (dataList[0] == "Trigger")
            {
                // Field 1 selects np, pn, fb_np or fb_pn, and anything else gives inv. Only the
                // fb_ kinds take a variable, from field 2. The GUID is the last field.
                string id = "";
                RegionLogicCommandType rlType = RegionLogicCommandType.inv;
                if (dataList[1] == "np")
                {
                    rlType = RegionLogicCommandType.np;
                }
                else if (dataList[1] == "pn")
                {
                    rlType = RegionLogicCommandType.pn;
                }
                else if (dataList[1] == "fb_np")
                {
                    rlType = RegionLogicCommandType.fb_np;
                    id = dataList[2];
                }
                else if (dataList[1] == "fb_pn")
                {
                    rlType = RegionLogicCommandType.fb_pn;
                    id = dataList[2];
                }

                RegionLogicCommand rlCommand = new RegionLogicCommand(localidCount, rlType);
                rlCommand.GlobalId = Guid.Parse(dataList.Last());
                rlCommand.Variable = id;
                AddToNetwork(network, rlCommand, IsOutLink);
                localidCount++;
            }
            else if (dataList[0] == "label")
            {
                // Kept as its text and id joined by the separator; Convert2PLCOpenXml splits them
                // again.
                label = dataList[1] + "♋" + dataList[2];
            }
            else if (dataList[0] == "comment")
            {
                Comment cm = new Comment(localidCount);
                cm.Content = dataList[1];
                network.Comment = cm;
                localidCount++;
            }
            else if (dataList[0] == "title")
            {
                title = dataList[1];
            }
            else if (dataList[0] == "outLink")
            {
                // Once set, the flag stays set for every later record of the network.
                IsOutLink = true;
            }

        }
        /// <summary>
        /// Copy-buffer variant: builds the same objects into a flat list with no network sides, and
        /// ignores label, comment, title, outLink and unknown records.
        /// </summary>
        private void ParserNetworkData(string[] dataList, int localidCount, List<ILDObject> CopyBuffer)
        {
            if (dataList[0] == "Contact")
            {
                Contact cont = new Contact(localidCount);
                cont.GlobalId = Guid.Parse(dataList[3]);
                cont.Variable = dataList[2];
                if (dataList[1] == "1")
                {
                    cont.Negated = true;
                }
                else if (dataList[1] == "2")
                {
                    cont.EdgeModifier = EdgeModifierType.rising;
                }
                else if (dataList[1] == "3")
                {
                    cont.EdgeModifier = EdgeModifierType.falling;
                }
                else if (dataList[1] == "4")
                {
                    cont.EdgeModifier = EdgeModifierType.inverse_rising;
                }
                else if (dataList[1] == "5")
                {
                    cont.EdgeModifier = EdgeModifierType.inverse_falling;
                }

                CopyBuffer.Add(cont);
                localidCount++;
            }
            else if (dataList[0] == "Coil")
            {
                Coil coil = new Coil(localidCount);
                coil.GlobalId = Guid.Parse(dataList[3]);
                coil.Variable = dataList[2];
                if (dataList[1] == "1")
                {
                    coil.StorageModifier = StorageModifierType.set;
                }
                else if (dataList[1] == "2")
                {
                    coil.StorageModifier = StorageModifierType.reset;
                }
                else if (dataList[1] == "5")
                {
                    coil.StorageModifier = StorageModifierType.not;
                }
                CopyBuffer.Add(coil);
                localidCount++;
            }
            else if (dataList[0] == "InlineBlock")
            {
                InlineBlock instruction = new InlineBlock(localidCount);
                instruction.GlobalId = Guid.Parse(dataList[3]);
                instruction.TypeName = dataList[1];
                instruction.STCode = dataList[2];
                CopyBuffer.Add(instruction);
                localidCount++;
            }
            else if (dataList[0] == "Macro")
            {
                MacroType macrotype = MacroType.normal;
                if (dataList[3] == "fb")
                {
                    macrotype = MacroType.fb;
                }
                else if (dataList[3] == "mps")
                {
                    macrotype = MacroType.mps;
                }
                Macro macro = new Macro(macrotype);
                if (dataList[3] != "fb")
                {
                    macro.ColumnCount = int.Parse(dataList[1]);
                    macro.RowCount = int.Parse(dataList[2]);
                    Guid globalId;
                    if (dataList[3] == "normal" && dataList.Length >= 6 && Guid.TryParse(dataList[5], out globalId))
                    {
                        macro.GlobalId = globalId;
                    }
                }
                if (dataList[4] == "in")
                {
                    CopyBuffer.Add(macro);
                }
                else
                {
                    CopyBuffer.Add(macro);
                }
            }
            else if (dataList[0] == "verticalLine")
            {
                VerticalLine verticalLine = new VerticalLine();
                CopyBuffer.Add(verticalLine);
            }
            else if (dataList[0] == "emptyObject")
            {
                EmptyObject emptyObject = new EmptyObject();
                CopyBuffer.Add(emptyObject);
            }
            else if (dataList[0] == "Block")
            {
                GraphObject.FBD.Block block = null;
                if (dataList[1] != "JUMP")
                {
                    int total = dataList.Count();
                    block = new GraphObject.FBD.Block(localidCount, dataList[2]);
                    block.InstanceName = dataList[3];
                    if (total > 4)
                    {
                        block.EN = dataList[4].Contains("True");
                    }
                    if (total > 5)
                    {
                        block.ENO = dataList[5].Contains("True");
                    }
                    if (total > 6)
                    {
                        block.OwnerName = dataList[6];
                    }
                }
                else
                {
                    block = new GraphObject.FBD.Block(localidCount, dataList[2]);
                }
                block.GlobalId = Guid.Parse(dataList.Last());
                int apiNumber = 0;
                string numString = "";
                if (dataList[1] == "API" || dataList[1] == "COMMAND")
                {
                    numString = dataList[4];
                }
                else
                {
                    numString = dataList[3];
                }
                // Here any non-negative number is stored as the API number, whatever kind field 1
                // names.
                if (int.TryParse(numString, out apiNumber))
                {
                    if (apiNumber > -1)
                    {
                        block.ApiNum = apiNumber;
                    }
                }
                CopyBuffer.Add(block);
                localidCount++;
            }
            else if (dataList[0] == "InVariablesMarco")
            {
                GraphObject.FBD.InVariablesMarco inMarco = new GraphObject.FBD.InVariablesMarco();
                string[] varListData = dataList[2].Split('|');
                for (int i = 0; i < varListData.Length - 1; i++)
                {
                    if (varListData[i] != "")
                    {
                        GraphObject.FBD.InVariable inVar = new GraphObject.FBD.InVariable(localidCount);
                        // Unlike the network overload, this overload reads Function-kind pieces as
                        // plain expressions.
                        if (dataList[1] == "JUMP" | dataList[1] == "FB" | dataList[1] == "API")
                        {
                            string[] variableData = varListData[i].Split('♑');
                            inVar.Expression = variableData[0];
                            inVar.GlobalId = Guid.Parse(variableData[1]);
                        }
                        else
                        {
                            inVar.Expression = varListData[i];
                        }

                        inMarco.AddInVariable(inVar);
                        localidCount++;
                    }
                }
                CopyBuffer.Add(inMarco);
            }
            else if (dataList[0] == "OutVariablesMarco")
            {
                GraphObject.FBD.OutVariablesMarco outMarco = new GraphObject.FBD.OutVariablesMarco();
                string[] varListData = dataList[2].Split('|');
                for (int i = 0; i < varListData.Length - 1; i++)
                {
                    if (varListData[i] != "")
                    {
                        GraphObject.FBD.OutVariable outVar = new GraphObject.FBD.OutVariable(localidCount);
                        if (dataList[1] == "JUMP" | dataList[1] == "FB" | dataList[1] == "API")
                        {
                            string[] variableData = varListData[i].Split('♑');
                            outVar.Expression = variableData[0];
                            outVar.GlobalId = Guid.Parse(variableData[1]);
                        }
                        else
                        {
                            outVar.Expression = varListData[i];
                        }
                        outMarco.AddOutVariable(outVar);
                        localidCount++;
                    }
                }
                CopyBuffer.Add(outMarco);
            }
            else if (dataList[0] == "Trigger")
            {
                string id = "";
                RegionLogicCommandType rlType = RegionLogicCommandType.inv;
                if (dataList[1] == "np")
                {
                    rlType = RegionLogicCommandType.np;
                }
                else if (dataList[1] == "pn")
                {
                    rlType = RegionLogicCommandType.pn;
                }
                else if (dataList[1] == "fb_np")
                {
                    rlType = RegionLogicCommandType.fb_np;
                    id = dataList[2];
                }
                else if (dataList[1] == "fb_pn")
                {
                    rlType = RegionLogicCommandType.fb_pn;
                    id = dataList[2];
                }
                RegionLogicCommand rlCommand = new RegionLogicCommand(localidCount, rlType);
                rlCommand.GlobalId = Guid.Parse(dataList.Last());
                rlCommand.Variable = id;
                CopyBuffer.Add(rlCommand);
                localidCount++;
            }
        }


        /// <summary>
        /// 解析圖形語言格式轉換成ISPvision格式
        /// </summary>
        /// <returns></returns>
        private List<ILDObject> ParserGrapgicData(bool IsCompile)
        {
            // Converts every network currently on the canvas.
            return ConvertionLadderData(this.GraphicCanvasData.networks, IsCompile);
        }

        /// <summary>
        /// Converts the given networks into an LD element tagged Network; global ids are written
        /// only when not compiling.
        /// </summary>
        public XElement GetLadderDataXml(List<INetwork> networks, bool IsCompile)
        {
            XElement structure = new XElement(PLCopenXMLTag.LD);
            structure.Add(new XAttribute(PLCopenXMLTag.Type, "Network"));
            List<ILDObject> codeBody = ConvertionLadderData(networks, IsCompile);
            if (codeBody != null)
            {
                foreach (ILDObject ldObj in codeBody)
                {
                    if (ldObj != null)
                    {
                        ldObj.IsUseGlobalId = !IsCompile;
                        ldObj.AppendXml(structure);
                    }
                }
            }
            return structure;
        }

        /// <summary>
        /// Puts obj on the output side when isout is set, otherwise on the input side.
        /// </summary>
        private void AddToNetwork(LDNetwork network, ILDObject obj, bool isout)
        {
            if (isout)
            {
                network.AddLDObjectToOutLink(obj);
            }
            else
            {
                network.AddLDObjectToRootLink(obj);
            }
        }
        /// <summary>
        /// Serializes one drawn network as text records: an optional label, then the comment and
        /// the title, then each block's records in drawing order. A single outLink marker is
        /// inserted before the first block whose records belong on the output side, so everything
        /// after it goes to the output side. The network needs at least one label, comment and
        /// title editor among its background objects.
        /// </summary>
        private List<string> ConvertNetwork(NetworkCanvasData network, bool IsCompile)
        {
            List<string> convertedData = new List<string>();
            bool IsOutLink = false;
            #region Network Label
            ObjNetworkLabelEditor networkLabel = network.BackgroundObjs(false).OfType<ObjNetworkLabelEditor>().ElementAt(0);
            // A label whose text equals its own ID is treated as the default and is not written.
            // The label record carries the network's id as a GUID.
            if (networkLabel.ID.ToString() != networkLabel.Text)
            {
                convertedData.Add(string.Format("label♋{0}♋{1}", networkLabel.Text, Utilities.LongToGuid(network.ID)));
            }
            #endregion
            #region Net Comment
            ObjNetworkCommentEditor networkComment = network.BackgroundObjs(false).OfType<ObjNetworkCommentEditor>().ElementAt(0);
            // The comment and title records are always written, even when their text is empty.
            convertedData.Add(string.Format("comment♋{0}", networkComment.Text));
            #endregion
            #region Network Title
            ObjNetworkTitleEditor networkTitle = network.BackgroundObjs(false).OfType<ObjNetworkTitleEditor>().ElementAt(0);
            convertedData.Add(string.Format("title♋{0}", networkTitle.Text));
            #endregion
            foreach (ObjectBase objBase in network.BlockObjs())
            {

                int outcount = 0;
                string[] databuffer = ExecuteConvertData((objBase as BlockBase), out outcount, IsCompile).ToArray();
                if (!IsOutLink)
                {
                    if (IsOutLinkData(databuffer))
                    {
                        convertedData.Add(string.Format("outLink♋"));
                        IsOutLink = true;
                    }
                }
                convertedData.AddRange(databuffer);
            }
            return convertedData;
        }

        /// <summary>
        /// True when any record is a Coil or InlineBlock record, or ends with the field out.
        /// Example: a macro record whose last field is out returns true.
        /// </summary>
        private bool IsOutLinkData(string[] array)
        {
            bool IsOutLink = false;
            foreach (string objdata in array)
            {
                string[] convData = objdata.Split('♋');

                if (convData != null && ((convData[0] == "Coil") || (convData[0] == "InlineBlock") || convData.Last() == "out"))
                {
                    IsOutLink = true;
                    break;
                }
            }
            return IsOutLink;
        }
        /// <summary>
        /// Turns one drawn block into its text records through ConvertDataFactory. The converter is
        /// chosen by the kind of the block's first part, and the column count of the last converter
        /// used is returned. Everything runs synchronously on the UI dispatcher because it reads
        /// canvas objects. The block must have at least one part.
        /// </summary>
        private List<string> ExecuteConvertData(BlockBase block, out int cloumnCount, bool IsCompile)
        {
            List<string> buff = new List<string>();
            // Set inside the dispatcher call and copied to the out parameter after the call
            // returns.
            int _cloumnCount = 0;
            // Stays -1 unless a function macro, an inline block listed in apiNumberList, or a
            // canvas JUMP call sets it; only in those cases are Block records rewritten below.
            int apiNumber = -1;
            Application.Current.Dispatcher.Invoke(new Action(() => 
            {
                IspConvertData convertData;

                //Blockcod info
                if (block.BlockParts.FirstOrDefault() is ObjContact)
                {
                    convertData = ConvertDataFactory.GetCodConvertData((BlockCanvasData)block);
                    _cloumnCount = convertData.GetCloumnCount(this.programmingDataLoader);
                    buff.Add(convertData.DataToString());
                }
                //block coil info
                else if (block.BlockParts.FirstOrDefault().ObjectType == Utility.GraphicDefition.OBJECT_TYPE.OBJ_COIL)
                {
                    convertData = ConvertDataFactory.GetCoilConvertData((BlockCanvasData)block);
                    _cloumnCount = convertData.GetCloumnCount(this.programmingDataLoader);
                    buff.Add(convertData.DataToString());

                }
                else if (block.BlockParts.FirstOrDefault().ObjectType == Utility.GraphicDefition.OBJECT_TYPE.OBJ_TRIGGER)
                {
                    convertData = ConvertDataFactory.GetRegionLogicConvertData((BlockCanvasData)block);
                    _cloumnCount = convertData.GetCloumnCount(this.programmingDataLoader);
                    buff.Add(convertData.DataToString());

                }
                else if (block.BlockParts.FirstOrDefault().ObjectType == Utility.GraphicDefition.OBJECT_TYPE.OBJ_VERTICAL_LINE)
                {
                    // A vertical line becomes a LinkData record with an empty GUID and local id 0.
                    convertData = new LinkData();
                    convertData.GlobalID = Guid.Empty.ToString();
                    convertData.LocalID = 0;
                    _cloumnCount = convertData.GetCloumnCount(this.programmingDataLoader);
                    buff.Add(convertData.DataToString());

                }
                else if (block.BlockParts.FirstOrDefault().ObjectType == Utility.GraphicDefition.OBJECT_TYPE.OBJ_COIL_CONTROL)
                {
                    BlockBase box = block;
                    MacroControl macroControl = box.BlockParts.First() as MacroControl;
                    // A normal macro with unchanged rows and columns emits a start record and an
                    // end record; a resized one emits only the start record.
                    if (macroControl.MacroData.MacroType == Utility.GraphicDefition.MacroType.normal)
                    {
                        //macro end info
                        if (macroControl.MacroData.IsColChanged == false && macroControl.MacroData.IsRowChanged == false)
                        {
                            convertData = ConvertDataFactory.GetMacroConvertData((BlockCanvasData)block);
                            _cloumnCount = convertData.GetCloumnCount(this.programmingDataLoader);
                            buff.Add(convertData.DataToString());

                            convertData = ConvertDataFactory.GetMacroConvertDataEnd((BlockCanvasData)block);
                            buff.Add(convertData.DataToString());

                        }
                        //macro info
                        else
                        {
                            convertData = ConvertDataFactory.GetMacroConvertData((BlockCanvasData)block);
                            _cloumnCount = convertData.GetCloumnCount(this.programmingDataLoader);
                            buff.Add(convertData.DataToString());

                        }
                    }
                    //function info
                    else if (macroControl.MacroData.MacroType == Utility.GraphicDefition.MacroType.function)
                    {
                        // The function's number is the count of functions the loader already
                        // holds.
                        apiNumber = this.programmingDataLoader.FunctionList.Count;
                        convertData = ConvertDataFactory.GetFunctionConvertData((BlockCanvasData)block);
                        _cloumnCount = convertData.GetCloumnCount(this.programmingDataLoader);
                        buff.Add(convertData.DataToString());
                        #region function open block typename 特別用特殊API來連結open區塊與function區塊
                        // The block's GUID is appended to the first input and output expression;
                        // when a list is empty, a variable made of the type name and GUID is added
                        // instead, so the open part and the function part can be matched later.
                        // The block record is written again after this change, so the buffer holds
                        // it before and after tagging, followed by the end record.
                        if (((convertData as Block).InVariablesMacro as InVariablesMacro).InVarList.Count > 0)
                        {
                            ((convertData as Block).InVariablesMacro as InVariablesMacro).InVarList[0].Expression += "♑" + (convertData as Block).GlobalID;
                        }
                        else
                        {
                            InVariable in1 = new InVariable();
                            in1.LocalID = (convertData as Block).LocalID;
                            in1.Expression = (convertData as Block).TypeName + "♑" + (convertData as Block).GlobalID;
                            ((convertData as Block).InVariablesMacro as InVariablesMacro).InVarList.Add(in1);
                        }

                        if (((convertData as Block).OutVariablesMacro as OutVariablesMacro).OutVarList.Count > 0)
                        {
                            ((convertData as Block).OutVariablesMacro as OutVariablesMacro).OutVarList[0].Expression += "♑" + (convertData as Block).GlobalID;

                        }
                        else
                        {
                            OutVariable out1 = new OutVariable();
                            out1.LocalID = (convertData as Block).LocalID;
                            out1.Expression = (convertData as Block).TypeName + "♑" + (convertData as Block).GlobalID;
                            ((convertData as Block).OutVariablesMacro as OutVariablesMacro).OutVarList.Add(out1);
                        }
                        #endregion
                        buff.Add(convertData.DataToString());

                        convertData = ConvertDataFactory.GetMacroConvertDataEnd((BlockCanvasData)block);
                        buff.Add(convertData.DataToString());

                    }
                    else if (macroControl.MacroData.MacroType == Utility.GraphicDefition.MacroType.mps)
                    {
                        // mps macros always emit both a start record and an end record.
                        convertData = ConvertDataFactory.GetMpsConvertData((BlockCanvasData)block);
                        _cloumnCount = convertData.GetCloumnCount(this.programmingDataLoader);
                        buff.Add(convertData.DataToString());

                        convertData = ConvertDataFactory.GetMpsConvertDataEnd((BlockCanvasData)block);
                        buff.Add(convertData.DataToString());
                    }
                }
                //Block info
                else if (block.BlockParts.FirstOrDefault().ObjectType == Utility.GraphicDefition.OBJECT_TYPE.OBJ_BLOCK)
                {
                    // A block without original data is converted as a function-block call against
                    // the loader's records; otherwise it is converted as a plain block.
                    if ((block as BlockCanvasData).Block.OrgData == null)
                    {
                        convertData = ConvertDataFactory.GetFunctionBlockConvertData((BlockCanvasData)block, this.programmingDataLoader.GetConvertDataList());
                        _cloumnCount = convertData.GetCloumnCount(this.programmingDataLoader);
                        buff.Add(convertData.DataToString());
                    }
                    else
                    {
                        convertData = ConvertDataFactory.GetBlockConvertData((BlockCanvasData)block);
                        _cloumnCount = convertData.GetCloumnCount(this.programmingDataLoader);
                        buff.Add(convertData.DataToString());
                    }
                }
                else if (block.BlockParts.FirstOrDefault().ObjectType == Utility.GraphicDefition.OBJECT_TYPE.OBJ_BLOCK_EX)
                {
                    //block jump info
                    if ((block.BlockParts.FirstOrDefault() as ObjBlock).Instruction == "JUMP")
                    {
                        convertData = ConvertDataFactory.GetBlockJumpConvertData((BlockCanvasData)block);
                        _cloumnCount = convertData.GetCloumnCount(this.programmingDataLoader);
                    }
                    else
                    {
                        convertData = ConvertDataFactory.GetBlockConvertData((BlockCanvasData)block);
                        _cloumnCount = convertData.GetCloumnCount(this.programmingDataLoader);
                    }


                    buff.Add(convertData.DataToString());
                }
                //block flip flop info
                else if (block.BlockParts.FirstOrDefault().ObjectType == Utility.GraphicDefition.OBJECT_TYPE.OBJ_FLIP_FLOP)
                {
                    convertData = ConvertDataFactory.GetFlipFlopConvertData((BlockCanvasData)block);
                    _cloumnCount = convertData.GetCloumnCount(this.programmingDataLoader);
                    buff.Add(convertData.DataToString());
                }
                else if (block.BlockParts.FirstOrDefault().ObjectType == Utility.GraphicDefition.OBJECT_TYPE.OBJ_BLOCK_EMPTY)
                {
                    convertData = ConvertDataFactory.GetBlockEmptyConvertData((BlockCanvasData)block);
                    _cloumnCount = convertData.GetCloumnCount(this.programmingDataLoader);
                    buff.Add(convertData.DataToString());
                }
                else if (block.BlockParts.FirstOrDefault().ObjectType == Utility.GraphicDefition.OBJECT_TYPE.OBJ_INLINE_BLOCK)
                {
                    // Needs apiNumberList, so ApiManager must have been set; a name missing from
                    // the map leaves apiNumber at -1.
                    if (apiNumberList.ContainsKey((block.BlockParts.FirstOrDefault() as ObjInlineBlock).BlockName))
                    {
                        apiNumber = apiNumberList[(block.BlockParts.FirstOrDefault() as ObjInlineBlock).BlockName];
                    }
                    convertData = ConvertDataFactory.GetInlineBlockConvertData((BlockCanvasData)block);
                    _cloumnCount = convertData.GetCloumnCount(this.programmingDataLoader);
                    buff.Add(convertData.DataToString());
                }

                // In canvas mode, a JUMP call whose first record is an input macro, and that is
                // neither JUMP_IEC nor CJ_IEC, is numbered one past the loader's current jump
                // count.
                if (programmingDataLoader.IsConvertData == true)
                {
                    if (buff.Count > 0
                            && buff.First().ToString().Contains("InVariablesMarco")
                            && buff.First().ToString().Contains("JUMP")
                            && !buff.First().ToString().Contains("JUMP_IEC")
                            && !buff.First().ToString().Contains("CJ_IEC")
                            )
                    {
                        apiNumber = programmingDataLoader.JumpCall.Count + 1;
                        buff.Last().ToString().Replace("FB", "API");
                    }
                }


                if (apiNumber >= 0)
                {
                    // Each Block record tagged API, FB or COMMAND is rewritten as the kind, then
                    // the number six times, then field 4 of the old record. Example: with
                    // apiNumber 4 the record becomes Block, 4, 4, 4, 4, 4, 4 and the old field 4,
                    // joined by the separator.
                    for (int bi = 0; bi < buff.Count; bi++)
                    {
                        string[] YU = buff[bi].Split('♋');
                        if (YU[0].Equals("Block") && (YU[1].Equals("API") || YU[1].Equals("FB") || YU[1].Equals("COMMAND")))
                        {
                            string d = "♋" + apiNumber;
                            buff[bi] = YU[0] + d + d + d + d + d + d + "♋" + YU[4];
                        }
                    }
                }
            }));

            cloumnCount = _cloumnCount;
            return buff;
        }

        #region update variable
        /// <summary>
        /// 更新變數的時候作連動
        /// </summary>
        public void UpdateVariableName(BaseType dataType, string oldName, string newName)
        {
            // Only the loader's records are renamed; in canvas mode nothing changes here.
            if (!this.ProgrammingDataLoader.IsConvertData)
            {
                this.ProgrammingDataLoader.ModifyFunctionBlockName(dataType, oldName, newName, "Var");
            }
        }
        #endregion update variable

        /// <summary>
        /// 取得使用到的變數
        /// </summary>
        public List<string> GetUsageVariables()
        {
            // Loader mode asks the loader for the names. Canvas mode walks every block of every
            // drawn network and collects the text of each variable or address symbol, keeping
            // duplicates.
            List<string> usageResult = new List<string>();

            if (!this.ProgrammingDataLoader.IsConvertData)
            {
                this.ProgrammingDataLoader.SearchUsageVariables(usageResult);
            }
            else
            {
                for (int i = 0; i < this.GraphicCanvasData.networks.Count; i++)
                {
                    var network = this.GraphicCanvasData.networks[i] as NetworkCanvasData;
                    for (int j = 0; j < network.BlockObjs().Count; j++)
                    {
                        var blockObj = (network.BlockObjs()[j] as BlockBase).BlockParts;
                        SearchUsageVariables(blockObj, usageResult);
                    }

                }
            }

            return usageResult;
        }

        /// <summary>
        /// Adds the variable or address text of each symbol part of a drawn block to usageResult.
        /// </summary>
        private void SearchUsageVariables(List<ObjectBase> blockParts, List<string> usageResult)
        {
            foreach (ObjectSymbolBase symbol in blockParts.OfType<ObjectSymbolBase>())
            {
                if (symbol.IsVarOrAddr && !string.IsNullOrEmpty(symbol.FullText))
                {
                    usageResult.Add(symbol.FullText);
                }
            }
        }



        #endregion Private method

        #region IFindReplace

        /// <summary>
        /// Find All
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public IEnumerable<IFindResultInfo> FindAll(IFindReplaceInfo info)
        {
            // Returns an empty list for empty search text or a locked POU. Canvas mode hands the
            // search to the canvas after refreshing its local-variable scope, and loader mode
            // walks the record tree. Both rewrite each hit's TargetPosition as device, source,
            // Network/Element, a 1-based network number and the block name, and set the owner's
            // GlobalId on it.
            List<ProgrammingFindResultInfo> result = new List<ProgrammingFindResultInfo>();
            if (string.IsNullOrEmpty(info?.FindEditorValue) || !CanOpenPOU())
            {
                return result;
            }
            // Device name plus the owner's display name, reused in every location string.
            var currentDevice = info.CurrentDevice + " " + DataSourceUtility.GetDataSourceDisplayName(DataSource);

            var locationSourceName = DataSourceUtility.GetProgrammingLocationSourceName(DataSource);
            var locationMemberName = DataSourceUtility.GetProgrammingLocationMemberName(DataSource);

            var programmingViewManagerType = DataSourceUtility.GetDataSourceProgrammingViewManagerType(DataSource);

            if (this.GraphicCanvasData != null && this.programmingDataLoader.IsConvertData)
            {
                this.GraphicCanvasData.ProjectEventObject.UpdateLocalVarInfos(info, this.GraphicCanvasData.POUName);//中继器需要刷新Local Variable Scope
                var findResult = this.GraphicCanvasData.FindAll(info)?.OfType<ProgrammingFindResultInfo>();
                foreach (var item in findResult)
                {
                    string location = currentDevice + " " + UIFrameworkManager.LanguageManager.GetString("PRG_Network") + "/" + UIFrameworkManager.LanguageManager.GetString("PRG_DisplayForElement") + " (" + (item.ProgramLocation.MainLocation + 1) + ", " + item.BlockName + ")";

                    // Inline-block hits keep their original position text after the network and
                    // element.
                    if (item.ElementType == ElementType.InlineBlock)
                    {
                        location += " " + item.TargetPosition;
                    }

                    item.TargetPosition = location;
                    item.ProgrammingViewManagerType = programmingViewManagerType;

                    if (DataSource is POU)
                    {
                        item.ProgramLocation.SourceGlobalId = (DataSource as POU).GlobalId;
                        item.ProgramLocation.SourceName = locationSourceName;
                    }
                    else if (DataSource is SfcAction)
                    {
                        item.ProgramLocation.SourceGlobalId = (DataSource as SfcAction).GlobalId;
                        item.ProgramLocation.SourceName = locationSourceName;
                        item.ProgramLocation.MemberName = locationMemberName;
                    }
                    else if (DataSource is Transition)
                    {
                        item.ProgramLocation.SourceGlobalId = (DataSource as Transition).GlobalId;
                        item.ProgramLocation.SourceName = locationSourceName;
                        item.ProgramLocation.MemberName = locationMemberName;
                    }
                    else if (DataSource is Method)
                    {
                        item.ProgramLocation.SourceGlobalId = (DataSource as Method).GlobalId;
                        item.ProgramLocation.SourceName = locationSourceName;
                        item.ProgramLocation.MemberName = locationMemberName;
                    }
                }
                // Hits are kept only when the look-at rule matches their content, except
                // inline-block hits, which are always kept.
                foreach (var findedResult in findResult)
                {
                    bool isInline = (findedResult.ElementType == ElementType.InlineBlock);
                    if (FindReplaceUtils.HasMatchLookAt(info, findedResult.TargetContent, true) || isInline)
                    {
                        result.Add(findedResult);
                    }
                }
            }
            else
            {
                List<IspConvertData> codebodyList = this.programmingDataLoader.GetConvertDataList();
                var allResult = FindReplaceAllinCodeBody(info, codebodyList).OfType<ProgrammingFindResultInfo>();

                foreach (var item in allResult)
                {
                    string location = currentDevice + " " + UIFrameworkManager.LanguageManager.GetString("PRG_Network") + "/" + UIFrameworkManager.LanguageManager.GetString("PRG_DisplayForElement") + " (" + (item.ProgramLocation.MainLocation + 1) + ", " + item.BlockName + ")";
                    location = item.ElementType == ElementType.InlineBlock ? location + " " + item.TargetPosition : location;
                    item.TargetPosition = location;
                    item.ProgrammingViewManagerType = programmingViewManagerType;
                    // Source and member names are set here for inline blocks, and again below for
                    // SFC actions and transitions; POU and Method hits only receive the GlobalId.
                    if (item.ElementType == ElementType.InlineBlock)
                    {
                        item.ProgramLocation.SourceName = locationSourceName;
                        item.ProgramLocation.MemberName = locationMemberName;
                    }

                    if (DataSource is POU)
                    {
                        item.ProgramLocation.SourceGlobalId = (DataSource as POU).GlobalId;
                    }
                    else if (DataSource is SfcAction)
                    {
                        item.ProgramLocation.SourceGlobalId = (DataSource as SfcAction).GlobalId;
                        item.ProgramLocation.SourceName = locationSourceName;
                        item.ProgramLocation.MemberName = locationMemberName;
                    }
                    else if (DataSource is Transition)
                    {
                        item.ProgramLocation.SourceGlobalId = (DataSource as Transition).GlobalId;
                        item.ProgramLocation.SourceName = locationSourceName;
                        item.ProgramLocation.MemberName = locationMemberName;
                    }
                    else if (DataSource is Method)
                    {
                        item.ProgramLocation.SourceGlobalId = (DataSource as Method).GlobalId;
                    }
                }
                foreach (var findedResult in allResult)
                {
                    if (FindReplaceUtils.HasMatchLookAt(info, findedResult.TargetContent, true))
                    {
                        result.Add(findedResult);
                    }
                }
                // Loader-mode hits are further narrowed by the look-at mode.
                filterInValidResult(result, info.ProgrammingLookAtMode);
            }

            return result;
        }

        private bool CanOpenPOU()
        {
            // Finds the owning POU: an SfcAction or Transition uses its Owner, and a Method is
            // itself taken as the POU. The result is false when IsDeltaLib, IsSystemDefault or
            // ForeverLock is set. For a DataSource of any other type the POU stays null and the
            // result is true.
            POU pou = null;
            if (this.DataSource is POU)
            {
                pou = this.DataSource as POU;
            }
            else if (this.DataSource is SfcAction)
            {
                pou = (this.DataSource as SfcAction).Owner;
            }
            else if (this.DataSource is Transition)
            {
                pou = (this.DataSource as Transition).Owner;
            }
            else if (this.DataSource is Method)
            {
                pou = this.DataSource as Method;
            }

            return pou?.IsDeltaLib != true && pou?.IsSystemDefault != true && pou?.ForeverLock != true;
        }

        private void filterInValidResult(List<ProgrammingFindResultInfo> result, SearchValueType mode)
        {
            // OnlyAddress keeps only FBName hits, VariableName drops FBName and Other hits, and
            // any other mode leaves the list unchanged. Matching items are gathered first and
            // removed afterwards, so the list is not changed while it is being enumerated.
            List<ProgrammingFindResultInfo> removeOption = new List<ProgrammingFindResultInfo>();
            if (mode == SearchValueType.OnlyAddress)
            {
                foreach (var item in result)
                {
                    if (item.ElementType != ElementType.FBName)
                    {
                        removeOption.Add(item);
                    }
                }
            }
            else if (mode == SearchValueType.VariableName)
            {

                foreach (var item in result)
                {
                    if (item.ElementType == ElementType.FBName || item.ElementType == ElementType.Other)
                    {
                        removeOption.Add(item);
                    }
                }
            }
            if (removeOption.Count > 0)
            {
                foreach (var item in removeOption)
                {
                    result.Remove(item);
                }
            }
        }

        /// <summary>
        /// 是否是变数
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        private bool IsVariable(string str)
        {
            // Resolves the owner's local variable sheet and then asks the host through the lookup
            // event. The result is false when no handler is subscribed, and the sheet passed is
            // null for a DataSource of any other type.
            bool result = false;

            if (OnGraphicLangTryGetVarInLocalAndGlobalEvent != null)
            {
                Variable variable = null;
                LocalVarWorkSheet localVarWorkSheet = null;
                if (this.DataSource is POU)
                {
                    localVarWorkSheet = (this.DataSource as POU).PouInterface.GetVarWorkSheet() as LocalVarWorkSheet;
                }
                else if (this.DataSource is SfcAction)
                {
                    localVarWorkSheet = (this.DataSource as SfcAction).Owner.PouInterface.GetVarWorkSheet() as LocalVarWorkSheet;
                }
                else if (this.DataSource is Transition)
                {
                    localVarWorkSheet = (this.DataSource as Transition).Owner.PouInterface.GetVarWorkSheet() as LocalVarWorkSheet;
                }
                else if (this.DataSource is Method)
                {
                    localVarWorkSheet = (this.DataSource as Method).PouInterface.GetVarWorkSheet() as LocalVarWorkSheet;
                }

                result = OnGraphicLangTryGetVarInLocalAndGlobalEvent(localVarWorkSheet, str, out variable);
            }

            return result;
        }

        private bool IsInstruction(string str)
        {
            // True when the name resolves to a POU, otherwise when the instruction-exist event
            // reports it. When no POU lookup handler is subscribed, the result is false and the
            // instruction event is never asked.
            bool result = false;

            if (OnGraphicLangTryGetPouByNameEvent != null)
            {
                POU pou = null;

                if (OnGraphicLangTryGetPouByNameEvent(str, out pou))
                {
                    result = true;
                }
                else if (OnIsInstructionExistEvent?.Invoke(str) == true)
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Stepwise find and replace are not carried out by this sheet; both methods always return
        /// false.
        /// </summary>
        public bool FindNext(IFindReplaceInfo info)
        {
            return false;
        }

        public bool Replace(IFindReplaceInfo info)
        {
            return false;
        }

        /// <summary>
        /// 替換此物件功能
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public IEnumerable<IFindResultInfo> ReplaceAll(IFindReplaceInfo info)
        {
            // Proceeds when batch register pairs are given, or when both the find and replace
            // texts are set and the POU can be opened; with batch pairs, CanOpenPOU is not
            // checked. Canvas mode replaces through the canvas, loader mode edits the records in
            // place, and each hit receives a location as in FindAll.
            List<ProgrammingFindResultInfo> result = new List<ProgrammingFindResultInfo>();
            if (info?.BatchRegisterPairs?.Any() != true && (string.IsNullOrEmpty(info?.FindEditorValue) || string.IsNullOrEmpty(info?.ReplaceEditorValue) || !CanOpenPOU()))
            {
                return result;
            }
            var currentDevice = info.CurrentDevice + " " + DataSourceUtility.GetDataSourceDisplayName(DataSource);

            var locationSourceName = DataSourceUtility.GetProgrammingLocationSourceName(DataSource);
            var locationMemberName = DataSourceUtility.GetProgrammingLocationMemberName(DataSource);

            var programmingViewManagerType = DataSourceUtility.GetDataSourceProgrammingViewManagerType(DataSource);

            if (this.GraphicCanvasData != null && this.programmingDataLoader.IsConvertData)
            {
                //更新中继器的 Loacl Variable
                this.GraphicCanvasData.ProjectEventObject.UpdateLocalVarInfos(info, this.GraphicCanvasData.POUName);

                var replaceAll = this.GraphicCanvasData.ReplaceAll(info)?.OfType<ProgrammingFindResultInfo>();
                if (replaceAll?.Any() == true)
                {
                    foreach (var item in replaceAll)
                    {
                        string location = currentDevice + " " + UIFrameworkManager.LanguageManager.GetString("PRG_Network") + "/" + UIFrameworkManager.LanguageManager.GetString("PRG_DisplayForElement") + " (" + (item.ProgramLocation.MainLocation + 1) + ", " + item.BlockName + ")";
                        item.TargetPosition = location;
                        item.ProgrammingViewManagerType = programmingViewManagerType;

                        if (DataSource is POU)
                        {
                            item.ProgramLocation.SourceGlobalId = (DataSource as POU).GlobalId;
                            item.ProgramLocation.SourceName = locationSourceName;
                        }
                        else if (DataSource is SfcAction)
                        {
                            item.ProgramLocation.SourceGlobalId = (DataSource as SfcAction).GlobalId;
                            item.ProgramLocation.SourceName = locationSourceName;
                            item.ProgramLocation.MemberName = locationMemberName;
                        }
                        else if (DataSource is Transition)
                        {
                            item.ProgramLocation.SourceGlobalId = (DataSource as Transition).GlobalId;
                            item.ProgramLocation.SourceName = locationSourceName;
                            item.ProgramLocation.MemberName = locationMemberName;
                        }
                        else if (DataSource is Method)
                        {
                            item.ProgramLocation.SourceGlobalId = (DataSource as Method).GlobalId;
                            item.ProgramLocation.SourceName = locationSourceName;
                            item.ProgramLocation.MemberName = locationMemberName;
                        }
                    }
                    foreach (var findedResult in replaceAll)
                    {
                        // Hits whose content no longer passes the look-at rule are left out of the
                        // report; the replacement itself has already been made.
                        if (FindReplaceUtils.HasMatchLookAt(info, findedResult.TargetContent, true))
                        {
                            result.Add(findedResult);
                        }
                    }
                }
            }
            else
            {
                List<IspConvertData> codebodyList = this.programmingDataLoader.GetConvertDataList();

                var allResult = FindReplaceAllinCodeBody(info, codebodyList, true)?.OfType<ProgrammingFindResultInfo>();

                if (allResult?.Any() == true)
                {
                    foreach (var item in allResult)
                    {
                        string location = currentDevice + " " + UIFrameworkManager.LanguageManager.GetString("PRG_Network") + "/" + UIFrameworkManager.LanguageManager.GetString("PRG_DisplayForElement") + " (" + (item.ProgramLocation.MainLocation + 1) + ", " + item.BlockName + ")";
                        item.TargetPosition = location;
                        item.ProgrammingViewManagerType = programmingViewManagerType;
                        if (item.ElementType == ElementType.InlineBlock)
                        {
                            item.ProgramLocation.SourceName = locationSourceName;
                            item.ProgramLocation.MemberName = locationMemberName;
                        }
                        if (DataSource is POU)
                        {
                            item.ProgramLocation.SourceGlobalId = (DataSource as POU).GlobalId;
                        }
                        else if (DataSource is SfcAction)
                        {
                            item.ProgramLocation.SourceGlobalId = (DataSource as SfcAction).GlobalId;
                            item.ProgramLocation.SourceName = locationSourceName;
                            item.ProgramLocation.MemberName = locationMemberName;
                        }
                        else if (DataSource is Transition)
                        {
                            item.ProgramLocation.SourceGlobalId = (DataSource as Transition).GlobalId;
                            item.ProgramLocation.SourceName = locationSourceName;
                            item.ProgramLocation.MemberName = locationMemberName;
                        }
                        else if (DataSource is Method)
                        {
                            item.ProgramLocation.SourceGlobalId = (DataSource as Method).GlobalId;
                        }
                    }


                    foreach (var findedResult in allResult)
                    {
                        if (FindReplaceUtils.HasMatchLookAt(info, findedResult.TargetContent, true))
                        {
                            result.Add(findedResult);
                        }
                    }
                    filterInValidResult(result, info.ProgrammingLookAtMode);
                }
            }

            return result;
        }

        /// <summary>
        /// Walks the top-level records and visits only NetWorkData entries, each counted as the
        /// next 0-based network. In All mode, the network's label, title and comment are matched,
        /// and replaced when replaceAll is set, unless a batch replace is running. The network's
        /// inner records then go to FindReplaceAllinNetwork.
        /// </summary>
        private IEnumerable<IFindResultInfo> FindReplaceAllinCodeBody(IFindReplaceInfo info, List<IspConvertData> convertdatalist, bool replaceAll = false)
        {
            bool isBatchReplace = info?.BatchRegisterPairs?.Any() == true;
            Regex keywordRegExPattern = StringMatch.GetRegEx(info, true);

            List<ProgrammingFindResultInfo> findedResult = new List<ProgrammingFindResultInfo>();
            string currentDevice = info.CurrentDevice + " " + DataSourceUtility.GetDataSourceDisplayName(DataSource);
            string sourceName = DataSourceUtility.GetProgrammingLocationSourceName(DataSource);
            string memberName = DataSourceUtility.GetProgrammingLocationMemberName(DataSource);
            int locationNetwork = 0;
            Guid subLocation = Guid.Empty;
            NetWorkData networkData = null;

            for (int i = 0; i < convertdatalist.Count; i++)
            {
                subLocation = Guid.Empty;

                if (convertdatalist[i] is NetWorkData)
                {
                    networkData = convertdatalist[i] as NetWorkData;

                    // Network labels, titles and comments are searched only in All mode.
                    if (info.ProgrammingLookAtMode == SearchValueType.All)
                    {
                        string networkLocation = currentDevice + " " + UIFrameworkManager.LanguageManager.GetString("PRG_Network") + " (" + (locationNetwork + 1) + ")";
                        #region Network Label
                        if (keywordRegExPattern.IsMatch(networkData.Label) && !isBatchReplace)
                        {
                            if (replaceAll)
                            {
                                // The replacement is made before the hit is built, so the hit
                                // reports the new text.
                                networkData.Label = keywordRegExPattern.Replace(networkData.Label, info.ReplaceEditorValue);
                            }
                            // Label hits point at the label id, title hits at the network's
                            // GlobalID and comment hits at the comment id; each id must parse as a
                            // GUID.
                            subLocation = Guid.Parse(networkData.LabelId);
                            ProgrammingFindResultInfo resultinfo = new ProgrammingFindResultInfo(new ProgramLocation(sourceName, memberName, locationNetwork, subLocation), networkLocation, networkData.Label, networkData.Label);
                            resultinfo.BlockName = UIFrameworkManager.LanguageManager.GetString("PRG_NetworkLabel");
                            findedResult.Add(resultinfo);
                        }
                        #endregion
                        #region Network Title
                        if (keywordRegExPattern.IsMatch(networkData.Title) && !isBatchReplace)
                        {
                            if (replaceAll)
                            {
                                networkData.Title = keywordRegExPattern.Replace(networkData.Title, info.ReplaceEditorValue);
                            }
                            subLocation = Guid.Parse(networkData.GlobalID);
                            ProgrammingFindResultInfo resultinfo = new ProgrammingFindResultInfo(new ProgramLocation(sourceName, memberName, locationNetwork, subLocation), networkLocation, networkData.Title, networkData.Title);
                            resultinfo.BlockName = UIFrameworkManager.LanguageManager.GetString("PRG_NetworkTitle");
                            findedResult.Add(resultinfo);
                        }
                        #endregion
                        #region Net Comment
                        if (keywordRegExPattern.IsMatch(networkData.Comment) && !isBatchReplace)
                        {
                            if (replaceAll)
                            {
                                networkData.Comment = keywordRegExPattern.Replace(networkData.Comment, info.ReplaceEditorValue);
                            }
                            subLocation = Guid.Parse(networkData.CommentId);
                            ProgrammingFindResultInfo resultinfo = new ProgrammingFindResultInfo(new ProgramLocation(sourceName, memberName, locationNetwork, subLocation), networkLocation, networkData.Comment, networkData.Comment);
                            resultinfo.BlockName = UIFrameworkManager.LanguageManager.GetString("PRG_NetworkComment");
                            findedResult.Add(resultinfo);
                        }
                        #endregion
                    }
                    // locationNetwork counts every NetWorkData entry, matched or not, so hit
                    // positions follow the order of the networks.
                    var findResultInfo = FindReplaceAllinNetwork(info, (convertdatalist[i] as NetWorkData).List, sourceName, memberName, locationNetwork, replaceAll) as List<ProgrammingFindResultInfo>;
                    findedResult.AddRange(findResultInfo);
                    locationNetwork++;
                }
            }
            return findedResult;
        }

        /// <summary>
        /// Searches one network's inner records. Contacts, coils and triggers are matched directly,
        /// inline blocks are numbered in order of appearance, and branches are handed to the grid
        /// walk.
        /// </summary>
        private IEnumerable<IFindResultInfo> FindReplaceAllinNetwork(IFindReplaceInfo info, List<IspConvertData> convertdatalist, string sourceName, string memberName, int mainLocation, bool replaceAll = false)
        {
            List<ProgrammingFindResultInfo> findedResult = new List<ProgrammingFindResultInfo>();
            #region 改善巢狀inline block搜索 選項
            // Numbering restarts for each network, so the first inline block in it is 1.
            previousInlineBlockSequence = 0;
            #endregion
            for (int i = 0; i < convertdatalist.Count; i++)
            {
                if (convertdatalist[i] is ContactData || convertdatalist[i] is CoilData || convertdatalist[i] is RegionLogicCommandData)
                {
                    var findResultInfo = FindReplaceAllInBlock(info, convertdatalist[i], sourceName, memberName, mainLocation, replaceAll) as List<ProgrammingFindResultInfo>;
                    findedResult.AddRange(findResultInfo);
                }
                else if (convertdatalist[i] is InlineBlockData)
                {
                    #region 改善巢狀inline block搜索
                    // Inline hits get the running number as their sequence and EXECUTE n as their
                    // block name. Example: an inline block in the flat list and a second one
                    // inside a later branch become EXECUTE 1 and EXECUTE 2.
                    previousInlineBlockSequence++;
                    var findResultInfo = FindReplaceAllInBlock(info, convertdatalist[i], sourceName, memberName, mainLocation, replaceAll) as List<ProgrammingFindResultInfo>;
                    findResultInfo.ForEach(x => x.ProgramLocation.InlineBlockSequence = previousInlineBlockSequence);
                    findResultInfo.ForEach(x => x.BlockName = string.Format("EXECUTE {0}", previousInlineBlockSequence));
                    #endregion
                    findedResult.AddRange(findResultInfo);
                }
                else if (convertdatalist[i] is BranchData)
                {
                    IspConvertData[,] dataArray = (convertdatalist[i] as BranchData).DataArray;
                    List<ProgrammingFindResultInfo> ResultBuffer = FindReplaceAllInBranch(info, dataArray, sourceName, memberName, mainLocation, replaceAll) as List<ProgrammingFindResultInfo>;
                    findedResult.AddRange(ResultBuffer);
                }
            }
            return findedResult;
        }

        /// <summary>
        /// Scans a branch grid row by row. An FB call sits in one column with its input macro in
        /// row 0, the block in row 1 and the output macro in row 2, so macro hits are labelled with
        /// the neighbouring block's type name. Input hits of CJ, CJ_IEC, JMP and JMP_IEC calls are
        /// marked Other. Nested branches recurse through FindReplaceAllInBlock.
        /// </summary>
        private IEnumerable<IFindResultInfo> FindReplaceAllInBranch(IFindReplaceInfo info, IspConvertData[,] dataArray, string sourceName, string memberName, int mainLocation, bool replaceAll = false)
        {
            List<ProgrammingFindResultInfo> findedResult = new List<ProgrammingFindResultInfo>();
            for (int j = 0; j < dataArray.GetLength(0); j++)
            {
                for (int k = 0; k < dataArray.GetLength(1); k++)
                {
                    List<ProgrammingFindResultInfo> ResultBuffer = null;
                    if (dataArray[j, k] is ContactData || dataArray[j, k] is CoilData || dataArray[j, k] is RegionLogicCommandData
                        || dataArray[j, k] is InVariablesMacro || dataArray[j, k] is Block || dataArray[j, k] is OutVariablesMacro
                        || dataArray[j, k] is BranchData)
                    {
                        ResultBuffer = FindReplaceAllInBlock(info, dataArray[j, k], sourceName, memberName, mainLocation, replaceAll) as List<ProgrammingFindResultInfo>;
                        if (ResultBuffer != null && ResultBuffer.Any())
                        {
                            if (dataArray[j, k] is InVariablesMacro)
                            {
                                // A grid with an input macro in row 0 needs a second row for this
                                // check.
                                if (j == 0 && dataArray[j + 1, k] is Block)
                                {
                                    string typename = (dataArray[j + 1, k] as Block).TypeName;
                                    ResultBuffer.ForEach(x => x.BlockName = typename);
                                    if (typename == "CJ" || typename == "CJ_IEC" || typename == "JMP" || typename == "JMP_IEC")
                                    {
                                        foreach (ProgrammingFindResultInfo item in ResultBuffer)
                                        {
                                            item.ElementType = ElementType.Other;
                                        }
                                    }
                                }
                            }
                            else if (dataArray[j, k] is OutVariablesMacro)
                            {
                                if (j == 2 && dataArray[j - 1, k] is Block)
                                {
                                    string typename = (dataArray[j - 1, k] as Block).TypeName;
                                    ResultBuffer.ForEach(x => x.BlockName = typename);
                                }
                                //中间一排比较特殊,  只搜寻括号括起來的词汇
                                else if (j == 0 && dataArray[j, k] is Block)
                                {
                                    string typename = (dataArray[j, k] as Block).TypeName;
                                    ResultBuffer.ForEach(x => x.BlockName = typename);
                                }
                            }
                        }

                    }
                    else if (dataArray[j, k] is InlineBlockData)
                    {
                        #region 改善巢狀inline block搜索
                        // Shares the counter with FindReplaceAllinNetwork, so numbering continues
                        // across branches.
                        previousInlineBlockSequence++;
                        ResultBuffer = FindReplaceAllInBlock(info, dataArray[j, k], sourceName, memberName, mainLocation, replaceAll) as List<ProgrammingFindResultInfo>;
                        ResultBuffer.ForEach(x => x.ProgramLocation.InlineBlockSequence = previousInlineBlockSequence);
                        ResultBuffer.ForEach(x => x.BlockName = string.Format("EXECUTE {0}", previousInlineBlockSequence));
                        #endregion
                    }

                    if (ResultBuffer != null && ResultBuffer.Any())
                    {
                        findedResult.AddRange(ResultBuffer);
                    }
                }
            }
            return findedResult;
        }


        /// <summary>
        /// Finds, and with replaceAll also rewrites, the texts of one record. In replace mode the
        /// new text comes from the batch utility or the regex and is written back only when it
        /// differs, and a hit is reported only for a changed text. In find mode every matching text
        /// is reported. The final match check goes through FindReplaceAllInObjValue.
        /// </summary>
        private IEnumerable<IFindResultInfo> FindReplaceAllInBlock(IFindReplaceInfo info, IspConvertData convertdata, string sourceName, string memberName, int mainLocation, bool replaceAll = false)
        {
            bool isBatchReplace = info?.BatchRegisterPairs?.Any() == true;
            Regex keywordRegExPattern = isBatchReplace ? StringMatch.GetBatchRegEx(info, true, false) : StringMatch.GetRegEx(info, false);

            List<ProgrammingFindResultInfo> findedResult = new List<ProgrammingFindResultInfo>();
            string newExpression = "";
            bool isFound = false;

            ProgrammingFindResultInfo resultInfo = null;

            if (convertdata is ContactData)
            {
                ContactData contact = convertdata as ContactData;
                #region replace
                if (replaceAll)
                {
                    string varExpre = contact.Variable;
                    if (isBatchReplace)
                    {
                        newExpression = BatchReplaceUtility.GetBatchReplaceNewExpression(varExpre, info);

                    }
                    else
                    {
                        newExpression = keywordRegExPattern.Replace(varExpre, info.ReplaceEditorValue);
                    }
                    if (!varExpre.Equals(newExpression))
                    {
                        contact.Variable = newExpression;
                        isFound = true;
                    }
                }
                #endregion

                if (!replaceAll || isFound)
                {
                    resultInfo = FindReplaceAllInObjValue(info, contact.Variable, sourceName, memberName, mainLocation, contact.GlobalID, replaceAll);
                }
                if (resultInfo != null)
                {
                    resultInfo.BlockName = GetBlockName(convertdata);
                    findedResult.Add(resultInfo);
                }
            }
            else if (convertdata is CoilData)
            {
                CoilData coil = convertdata as CoilData;
                #region replace
                if (replaceAll)
                {
                    string varExpre = coil.Variable;
                    if (isBatchReplace)
                    {
                        newExpression = BatchReplaceUtility.GetBatchReplaceNewExpression(varExpre, info);
                    }
                    else
                    {
                        newExpression = keywordRegExPattern.Replace(varExpre, info.ReplaceEditorValue);
                    }
                    if (!varExpre.Equals(newExpression))
                    {
                        coil.Variable = newExpression;
                        isFound = true;
                    }
                }
                #endregion

                if (!replaceAll || isFound)
                {
                    resultInfo = FindReplaceAllInObjValue(info, coil.Variable, sourceName, memberName, mainLocation, coil.GlobalID, replaceAll);
                }
                // Coil hits are not reported when the sheet belongs to a Transition.
                if (resultInfo != null && !(this.DataSource is Transition))
                {
                    resultInfo.BlockName = GetBlockName(convertdata);
                    findedResult.Add(resultInfo);
                }
            }
            else if (convertdata is RegionLogicCommandData)
            {
                RegionLogicCommandData RegionLogicCommand = convertdata as RegionLogicCommandData;
                #region replace
                if (replaceAll)
                {
                    string varExpre = RegionLogicCommand.Variable;

                    if (isBatchReplace)
                    {
                        newExpression = BatchReplaceUtility.GetBatchReplaceNewExpression(varExpre, info);
                    }
                    else
                    {
                        newExpression = keywordRegExPattern.Replace(varExpre, info.ReplaceEditorValue);
                    }
                    if (!varExpre.Equals(newExpression))
                    {
                        RegionLogicCommand.Variable = newExpression;
                        isFound = true;
                    }
                }
                #endregion

                if (!replaceAll || isFound)
                {
                    resultInfo = FindReplaceAllInObjValue(info, RegionLogicCommand.Variable, sourceName, memberName, mainLocation, RegionLogicCommand.GlobalID, replaceAll);
                }
                if (resultInfo != null)
                {
                    resultInfo.BlockName = GetBlockName(convertdata);
                    findedResult.Add(resultInfo);
                }
            }
            else if (convertdata is InVariablesMacro)
            {
                foreach (InVariable item in (convertdata as InVariablesMacro).InVarList)
                {
                    // Reset for each variable, so one changed variable does not cause unchanged
                    // ones to be reported.
                    isFound = false;
                    resultInfo = null;
                    #region replace
                    if (replaceAll)
                    {
                        string varExpre = item.Expression;

                        if (isBatchReplace)
                        {
                            newExpression = BatchReplaceUtility.GetBatchReplaceNewExpression(varExpre, info);
                        }
                        else
                        {
                            newExpression = keywordRegExPattern.Replace(varExpre, info.ReplaceEditorValue);
                        }
                        if (!varExpre.Equals(newExpression))
                        {
                            item.Expression = newExpression;
                            isFound = true;
                        }
                    }
                    #endregion

                    if (!replaceAll || isFound)
                    {
                        resultInfo = FindReplaceAllInObjValue(info, item.Expression, sourceName, memberName, mainLocation, item.GlobalID, replaceAll);
                    }
                    if (resultInfo != null)
                    {
                        findedResult.Add(resultInfo);
                    }
                }
            }
            else if (convertdata is Block)
            {
                Block block = convertdata as Block;
                #region replace

                if (replaceAll)
                {
                    string varExpre = block.TypeName;
                    if (isBatchReplace)
                    {
                        newExpression = BatchReplaceUtility.GetBatchReplaceNewExpression(varExpre, info);
                    }
                    else
                    {
                        newExpression = keywordRegExPattern.Replace(varExpre, info.ReplaceEditorValue);
                    }
                    if (!varExpre.Equals(newExpression))
                    {
                        block.TypeName = newExpression;
                        isFound = true;
                    }
                }
                #endregion
                ProgrammingFindResultInfo typeNameResultInfo = null;
                if (!replaceAll || isFound)
                {
                    typeNameResultInfo = FindReplaceAllInObjValue(info, block.TypeName, sourceName, memberName, mainLocation, block.NameId, replaceAll);
                }
                if (typeNameResultInfo != null)
                {
                    typeNameResultInfo.BlockName = GetBlockName(convertdata);
                    // Type-name hits are marked FBName, which is the only element type the
                    // OnlyAddress filter keeps.
                    typeNameResultInfo.ElementType = ElementType.FBName;
                    findedResult.Add(typeNameResultInfo);
                }

                #region replace

                if (replaceAll)
                {
                    string varExpre = block.InstanceName;

                    if (isBatchReplace)
                    {
                        newExpression = BatchReplaceUtility.GetBatchReplaceNewExpression(varExpre, info);
                    }
                    else
                    {
                        newExpression = keywordRegExPattern.Replace(varExpre, info.ReplaceEditorValue);
                    }

                    if (!varExpre.Equals(newExpression))
                    {
                        block.InstanceName = newExpression;
                        isFound = true;
                    }
                }
                #endregion
                // isFound is not reset after the type-name step, so in replace mode a changed type
                // name also lets the instance name be checked.
                ProgrammingFindResultInfo instanceNameResultInfo = null;
                if (!replaceAll || isFound)
                {
                    instanceNameResultInfo = FindReplaceAllInObjValue(info, block.InstanceName, sourceName, memberName, mainLocation, block.InstanceId, replaceAll);
                }
                if (instanceNameResultInfo != null)
                {
                    instanceNameResultInfo.BlockName = GetBlockName(convertdata);
                    // Jump-type instance names count as Other, so the VariableName filter drops
                    // them, while the names of FB instances pass it.
                    if (block.TypeName == "CJ" || block.TypeName == "CJ_IEC" || block.TypeName == "JMP" || block.TypeName == "JMP_IEC")
                    {
                        instanceNameResultInfo.ElementType = ElementType.Other;
                    }
                    else
                    {
                        instanceNameResultInfo.ElementType = ElementType.FBInstance;
                    }
                    instanceNameResultInfo.TypeName = block.TypeName;
                    findedResult.Add(instanceNameResultInfo);
                }
            }
            else if (convertdata is OutVariablesMacro)
            {
                foreach (OutVariable item in (convertdata as OutVariablesMacro).OutVarList)
                {
                    isFound = false;
                    resultInfo = null;
                    #region replace
                    if (replaceAll)
                    {
                        string varExpre = item.Expression;

                        if (isBatchReplace)
                        {
                            newExpression = BatchReplaceUtility.GetBatchReplaceNewExpression(varExpre, info);
                        }
                        else
                        {
                            newExpression = keywordRegExPattern.Replace(varExpre, info.ReplaceEditorValue);
                        }
                        if (!varExpre.Equals(newExpression))
                        {
                            item.Expression = newExpression;
                            isFound = true;
                        }
                    }
                    #endregion

                    if (!replaceAll || isFound)
                    {
                        resultInfo = FindReplaceAllInObjValue(info, item.Expression, sourceName, memberName, mainLocation, item.GlobalID, replaceAll);
                    }

                    if (resultInfo != null)
                    {
                        findedResult.Add(resultInfo);
                    }
                }
            }
            else if (convertdata is InlineBlockData)
            {
                InlineBlockData inlineBlock = convertdata as InlineBlockData;
                IEnumerable<IFindResultInfo> stCodeResultInfos = null;

                #region replace
                if (replaceAll)
                {
                    string varExpre = inlineBlock.STCode;
                    // Inline structured text goes through its own find and replace helpers, which
                    // return a hit for each occurrence. In replace mode the new code is written
                    // back only when it has changed.
                    stCodeResultInfos = BatchReplaceUtility.InlineSTCoreReplaceAll(info, ref varExpre, mainLocation, Guid.Parse(inlineBlock.GlobalID), inlineBlock.LocalID, false, out newExpression);

                    if (!varExpre.Equals(newExpression))
                    {
                        inlineBlock.STCode = newExpression;
                        isFound = true;
                    }
                }
                else
                {
                    stCodeResultInfos = BatchReplaceUtility.InlineSTCoreFindAll(info, inlineBlock.STCode, mainLocation, Guid.Parse(inlineBlock.GlobalID), inlineBlock.LocalID);
                }

                #endregion

                if (stCodeResultInfos != null && stCodeResultInfos.Any())
                {
                    foreach (ProgrammingFindResultInfo item in stCodeResultInfos.OfType<ProgrammingFindResultInfo>())
                    {
                        findedResult.Add(item);
                    }
                }
            }
            else if (convertdata is BranchData)
            {
                IspConvertData[,] dataArray = (convertdata as BranchData).DataArray;
                List<ProgrammingFindResultInfo> ResultBuffer = FindReplaceAllInBranch(info, dataArray, sourceName, memberName, mainLocation, replaceAll) as List<ProgrammingFindResultInfo>;
                findedResult.AddRange(ResultBuffer);
            }

            return findedResult;
        }

        private string GetBlockName(IspConvertData convertdata)
        {
            // Maps a record's ToString code to its instruction mnemonic. Contact codes 0 to 3 give
            // LD, LDI, LDP and LDF; coil codes 0 to 3 give OUT, SET, RST and JUMP; triggers map
            // OnNP, OnPN, OnFBNP, OnFBPN and OnINV. A Block gives its type name, and anything else
            // gives an empty string.
            string blockName = "";

            if (convertdata is ContactData)
            {
                switch (convertdata.ToString())
                {
                    case "0":
                        blockName = "LD";
                        break;
                    case "1":
                        blockName = "LDI";
                        break;
                    case "2":
                        blockName = "LDP";
                        break;
                    case "3":
                        blockName = "LDF";
                        break;
                }
            }
            else if (convertdata is CoilData)
            {
                switch (convertdata.ToString())
                {
                    case "0":
                        blockName = "OUT";
                        break;
                    case "1":
                        blockName = "SET";
                        break;
                    case "2":
                        blockName = "RST";
                        break;
                    case "3":
                        blockName = "JUMP";
                        break;
                }
            }
            else if (convertdata is RegionLogicCommandData)
            {
                switch (convertdata.ToString())
                {
                    case "OnNP":
                        blockName = "NP";
                        break;
                    case "OnPN":
                        blockName = "PN";
                        break;
                    case "OnFBNP":
                        blockName = "FB_NP";
                        break;
                    case "OnFBPN":
                        blockName = "FB_PN";
                        break;
                    case "OnINV":
                        blockName = "INV";
                        break;
                }
            }
            else if (convertdata is Block)
            {
                blockName = (convertdata as Block).TypeName;
            }

            return blockName;
        }

        /// <summary>
        /// 在方框指令里查询
        /// </summary>
        /// <param name="info"></param>
        /// <param name="objVal"></param>
        /// <param name="sourceName"></param>
        /// <param name="memberName"></param>
        /// <param name="subLocation"></param>
        /// <param name="replaceAll"></param>
        /// <returns></returns>
        private ProgrammingFindResultInfo FindReplaceAllInObjValue(IFindReplaceInfo info, string objVal, string sourceName, string memberName, int mainLocation, string subLocation, bool replaceAll = false)
        {
            Regex keywordRegExPattern = null;
            ProgrammingFindResultInfo result = null;

            // A batch replace uses the batch pattern. After a replace, the pattern is built with
            // the replacement text, so the new value is what must match. A plain find uses the
            // search pattern.
            if (info?.BatchRegisterPairs?.Any() == true)
            {
                keywordRegExPattern = StringMatch.GetBatchRegEx(info, true, true);
            }
            else if (replaceAll)
            {
                keywordRegExPattern = StringMatch.GetRegEx(info, true, info.ReplaceEditorValue);
            }
            else
            {
                keywordRegExPattern = StringMatch.GetRegEx(info, true);
            }


            if (keywordRegExPattern.IsMatch(objVal))
            {
                result = CreateObjectPosition(info.CurrentDevice, objVal, sourceName, memberName, mainLocation, subLocation);
            }
            return result;
        }

        /// <summary>
        /// 创建搜索结果對象
        /// </summary>
        /// <param name="objVal"></param>
        /// <param name="sourceName"></param>
        /// <param name="memberName"></param>
        /// <param name="mainLocation"></param>
        /// <param name="subLocation"></param>
        /// <returns></returns>
        private ProgrammingFindResultInfo CreateObjectPosition(string CurrentDevice, string objVal, string sourceName, string memberName, int mainLocation, string subLocation)
        {
            // subLocation must be a GUID string. The position reads the device, then the source or
            // source.member, then Network with a 1-based number. Example: device D, source P,
            // member A and mainLocation 0 give D P.A Network (1), with the word Network taken from
            // the language manager.
            Guid guidSubLocation = Guid.Parse(subLocation);
            ProgramLocation location = new ProgramLocation(sourceName, memberName, mainLocation, guidSubLocation);

            var locationMember = memberName != string.Empty ? (sourceName + "." + memberName) : sourceName;


            string targetPosition = CurrentDevice + " " + locationMember + " " + UIFrameworkManager.LanguageManager.GetString("PRG_Network") + " (" + (mainLocation + 1) + ")";

            ProgrammingFindResultInfo result = new ProgrammingFindResultInfo(location, targetPosition, objVal, objVal);
            return result;
        }
        #endregion
    }
}
