using LanguageType = PelreLin.DranoVel.Product.DescriptionFile.LanguageType;
using DeviceModel = PelreLin.DranoVel.Product.DescriptionFile.Models.DeviceModel;
using PelreLin.DranoVel.Configuration.CommonModel;
using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.ErrorCodeDefinition;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Vfd.Function.HWConfig.GUI;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Vfd.Function.HWConfig
{
    /// <summary>
    /// Keeps the card support list for one drive description, the card in use and the card picked
    /// in the combo box but not yet applied. Dispose detaches it from the language-change event.
    /// </summary>
    public class VfdHWCardManager: NotifyPropertyChangedModel, IDisposable
    {
        /// <summary>
        /// Device image
        /// </summary>
        private BitmapImage deviceImage;
        public BitmapImage DeviceImage
        {
            get { return deviceImage; }
            private set { deviceImage = value; RaisePropertyChanged(() => DeviceImage); }
        }

        /// <summary>
        /// Communication card is a COP type.
        /// </summary>
        private List<string> COPCardList = new List<string>()
        {
            QIP_CARD_EMC_COP01,
            QIP_CARD_CMM_COP01,
            QIP_CARD_EMC_COP01_V3000,
        };

        /// <summary>
        /// Communication card is a MOD type.
        /// </summary>
        private List<string> MODCardList = new List<string>()
        {
            QIP_CARD_CMC_MOD01,
            QIP_CARD_CMM_MOD01,
            QIP_CARD_CMC_MOD01_V3000,
        };

        /// <summary>
        /// Communication card is a EIP type.
        /// </summary>
        private List<string> EIPCardList = new List<string>()
        {
            QIP_CARD_CMC_EIP01,
            QIP_CARD_CMC_EIP02,
            QIP_CARD_CMM_EIP0102,
            QIP_CARD_CMM_EIP03,
        };

        /// <summary>
        /// Communication card support list, it contains all of IP module support by VFD. 
        /// Key   = Card name, Value = supported index
        /// Line install view will display the card name, and the functions based on the card name.
        /// </summary>
        public Dictionary<object, VfdHWCard> DicCommunicationCardID_InstanceSupportList
        {
            get { return dicCommunicationCardID_InstanceSupportList; }
            private set { dicCommunicationCardID_InstanceSupportList = value; RaisePropertyChanged(() => DicCommunicationCardID_InstanceSupportList); }
        }
        private Dictionary<object, VfdHWCard> dicCommunicationCardID_InstanceSupportList = new Dictionary<object, VfdHWCard>();

        /// <summary>
        /// The communication card is user selected in using.
        /// </summary>
        private VfdHWCard communicationCard_UserSelectedInUsing;
        public VfdHWCard CommunicationCard_UserSelectedInUsing
        {
            get { return communicationCard_UserSelectedInUsing; }
            private set { communicationCard_UserSelectedInUsing = value; RaisePropertyChanged(() => CommunicationCard_UserSelectedInUsing); }
        }

        /// <summary>
        /// The communication card is user selected in combo box. (To temporary setting)
        /// </summary>
        private VfdHWCard communicationCard_TempSettingInComboBox;
        public VfdHWCard CommunicationCard_TempSettingInComboBox
        {
            get { return communicationCard_TempSettingInComboBox; }
            private set { communicationCard_TempSettingInComboBox = value; RaisePropertyChanged(() => CommunicationCard_TempSettingInComboBox); }
        }

        // This view can edit or not, it will be override when the device is connected.
        public bool EnableViewEdit
        {
            get { return enableViewEdit; }
            internal set { enableViewEdit = value; RaisePropertyChanged(() => EnableViewEdit); }
        }
        private bool enableViewEdit = true;

        public bool EnableViewEditDisableMessage
        {
            get { return enableViewEditDisableMessage; }
            internal set { enableViewEditDisableMessage = value; RaisePropertyChanged(() => EnableViewEditDisableMessage); }
        }
        private bool enableViewEditDisableMessage = false;

        /// <summary>
        /// Event when ever user change the setting, to trigger the VFD ComMessage.
        /// </summary>
        public Action<IHWModuleBase> Event_CommunicationCardChange;
        public Action Event_HW_IOScan;
        public Func<bool> Event_IsDeviceConnected;
        public Func<bool> Event_IsDeviceSupportQIP;

        /// <summary>
        /// The device description.
        /// </summary>
        private IDeviceDescription DDF = null;

        private VfdHWMsg vfdHWMsg = new VfdHWMsg();

        /// <summary>
        /// Define the address for getting the communication card support list.
        /// Prod series AFE = 0x13200(JAPAN)  0x0130 (Normal) and Family is "AFE".
        /// </summary>
        private const string PRODSERIES_V3000 = "V3000 Family";
        private const string PRODSERIES_AFE = "AFE Family";
        private const string PARAM_NO_COMMUNICATION_SUPPORT_LIST = "960";
        private const string ADDRESS_COMMUNICATION_SUPPORT_LIST_V3000 = "130003";
        private const string ADDRESS_COMMUNICATION_SUPPORT_LIST_AFE = "306";
        private const int CARD_NONE_IDX_IN_PARAM_960 = 0;


        /// <summary>
        /// The supported communication card and its index.(e.g CMC-EIP01 = 4).
        /// </summary>
        private Dictionary<string, int> DicCommunicationCardSupportList = new Dictionary<string, int>();

        /// <summary>
        /// Support QIP card.
        /// </summary>
        private const string QIP_CARD_EMC_COP01 = "0x0000FF000002";
        private const string QIP_CARD_CMM_COP01 = "0x0000FF000102";
        private const string QIP_CARD_EMC_COP01_V3000 = "0x0000FF100002";

        private const string QIP_CARD_CMC_MOD01 = "0x0000FF000003";
        private const string QIP_CARD_CMM_MOD01 = "0x0000FF000103";
        private const string QIP_CARD_CMC_MOD01_V3000 = "0x0000FF100003";

        private const string QIP_CARD_CMC_EIP01 = "0x0000FF000004";
        private const string QIP_CARD_CMC_EIP02 = "0x0000FF000206";
        private const string QIP_CARD_CMM_EIP0102 = "0x0000FF000104";
        private const string QIP_CARD_CMM_EIP03 = "0x0000FF000205";

        /// <summary>
        /// The select able supported fieldbus type.
        /// </summary>
        private List<FieldbusType> SupFieldbus = new List<FieldbusType>();

        /// <summary>
        /// Construct the VFD Communication card management with the communication card Name.
        /// </summary>
        public VfdHWCardManager(IDeviceDescription ddf)
        {

            // With a null description the constructor stops here. The support list stays empty, so
            // GetNoneCardFromSupportList returns null and both selected cards stay null.
            if (ddf == null)
            {
                VfdHWMsg.WriteToLog("ddf is null during constructin VfdHWCardManager", null);
                return;
            }

            this.DDF = ddf;
           
            #region create VFD image and init the card setting
            InitDeviceImage(ddf);

            /// parse relative device information from the device DDF for interpreting.
            /// 1. Support fieldbus. (EtherNet/IP type has one more child object.)
            InitSupportFieldbus();

            /// 2. Support communication card. (Different by VFD version)
            InitCommunicationCardNameAndInstanceSupportList(ddf);

            // default select none card
            InitCommunicationDefaultUsingCardToNoneCard();
            #endregion

            #region register event

            // related to language
            UIFrameworkManager.LanguageManager.LanguageChanged += LanguageManager_LanguageChanged;

            #endregion


        }


        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {

            // update description content according to current language
            foreach (var node in DicCommunicationCardID_InstanceSupportList)
            {
                node.Value.UpdateModuleDescription();
            }
        }

        /// <summary>
        /// Initial fieldbus type. 
        /// Master ON. (Bit 0)
        /// EtherNet/IP ON. (Bit 1)
        /// Modbus-RTU ON. (Bit 2)
        /// BACnet_Client = Done.
        /// </summary>
        private void InitSupportFieldbus()
        {
            // A card is kept if it supports any one of these types.
            SupFieldbus.Add(FieldbusType.Master);
            SupFieldbus.Add(FieldbusType.EtherNetIP_Client);
            SupFieldbus.Add(FieldbusType.MODBUS_RTU_MASTER1);
            SupFieldbus.Add(FieldbusType.BACnet_Client);
        }

        /// <summary>
        /// Set the communication card to default state.
        /// </summary>
        public void InitCommunicationDefaultUsingCardToNoneCard()
        {
            // If no dummy card is in the support list this is null. SetUsingCommunicationCard then
            // returns false and leaves the card in use as it was.
            VfdHWCard noneCard = GetNoneCardFromSupportList();
            CommunicationCard_TempSettingInComboBox = noneCard;
            this.SetUsingCommunicationCard(noneCard);
        }
        /// <summary>
        /// Get device image, if device image is null, use default image;
        /// </summary>
        /// <param name="ddf"></param>
        private void InitDeviceImage(IDeviceDescription ddf)
        {
            //find Product image.
            BitmapImage bitmap = ddf.GetImage(ImageType.FrontView);
            if (bitmap != null)
            {
                DeviceImage = bitmap;
            }
            else
            {
                DeviceImage = null;
                VfdHWMsg.WriteToLog("fail to find the image of the Vfd device = " + ddf.Product.ProdType, null);
            }

        }

        /// <summary>
        /// Init the support communication card settings. (Different by VFD version)
        /// </summary>
        /// <param name="deviceDDF"></param>
        private void InitCommunicationCardNameAndInstanceSupportList(IDeviceDescription deviceDDF)
        {
            #region  cleat datat and support list
            /// clear data and support list if ready exists. -----------------------------------
            DicCommunicationCardSupportList?.Clear();
            // On an exception the parser returns null rather than an empty dictionary, and the
            // null checks below allow for that.
            DicCommunicationCardSupportList = this.ParseCommunicationCardSupportListFromDevice(deviceDDF);

            ///Earse old data.
            DicCommunicationCardID_InstanceSupportList.Clear();

            // Remove the card at index 0, the "None" card is created separately.
            if (DicCommunicationCardSupportList != null && DicCommunicationCardSupportList.ContainsValue(0))
            {
                var temp = DicCommunicationCardSupportList.FirstOrDefault((x) => { return x.Value == 0; });
                DicCommunicationCardSupportList.Remove(temp.Key);
            }

            /// Create a instance "None" card to display. (None is default, and always support)-------
            var noneCard = VfdHWCardFactory.CreateVfdCardByPartNumber("None", DDF);
            DicCommunicationCardID_InstanceSupportList.Add(noneCard.ID, noneCard);

            // Create instance by the supported card = "DicCommunicationCardSupportList"
            if (DicCommunicationCardSupportList != null)
            {
                foreach (var cardInfo in DicCommunicationCardSupportList)
                {
                    VfdHWCard card = VfdHWCardFactory.CreateVfdCardByPartNumber(cardInfo.Key, DDF);

                    // Cards with no description are skipped entirely, and so are their other
                    // versions.
                    if (card != null && card.DDF != null) // ddf file is not exist
                    {
                        if (card.NetworkInfoManager != null && this.IsVfdCardInSupportFieldBus(card))
                        {
                            DicCommunicationCardID_InstanceSupportList.Add(card.ID, card);
                        }

                        // Add other version
                        List<string> verSupportList = new List<string>();
                        (card.DDF as DeviceDescription).Parser.GetAllVersionList(out verSupportList);

                        var productClassCode = (card.DDF as DeviceDescription).Product.ProdClassCode;
                        var productCode = (card.DDF as DeviceDescription).Product.ProdCode;

                        // If a description has more than one version, each other version gets its
                        // own card instance. The current version was already added above, so it is
                        // removed from the list first. Two entries with the same ID would make Add
                        // throw.
                        if (verSupportList.Count() != 1)
                        {
                            verSupportList.Remove(card.DDF.CurrentVersion);
                            foreach (var version in verSupportList)
                            {
                                VfdHWCard card2 = VfdHWCardFactory.CreateVfdCardByDDFinfo(productClassCode, productCode, version, DDF);

                                // No null check is made on card2 here, unlike the check made on
                                // card above.
                                if (card2.NetworkInfoManager!= null && this.IsVfdCardInSupportFieldBus(card2))
                                {
                                    DicCommunicationCardID_InstanceSupportList.Add(card2.ID, card2);
                                }
                            }
                        }
                    }
                }
            }

            #endregion

        }

        /// <summary>
        /// If card parsed is not suppor the Fieldbus type. Remove it!
        /// </summary>
        /// <param name="card"></param>
        /// <returns></returns>
        private bool IsVfdCardInSupportFieldBus(VfdHWCard card)
        {
            // A card with no NetworkInfoManager is never counted as supported.
            bool supportFieldbus = false;

            if (card.NetworkInfoManager != null)
            {
                foreach (var fieldbus in SupFieldbus)
                {
                    if (card.NetworkInfoManager.IsSupportFieldbusType(fieldbus))
                    {
                        supportFieldbus = true;
                        break;
                    }
                }
            }

            return supportFieldbus;
        }


        /// <summary>
        /// Parse the communication card supported by Card version. 
        /// Example.
        /// C2000 VER 1.25 = Step "-" 3 = CMC-EIP01/CME-COP01(X)
        /// C2000 VER 2.00 = Step "-" 5 = CMC-EIP01/CME-COP01/CMC-PN01/CMC-EIP02(X)
        /// V1000 VER 1.04 = Step "-" 3 = CMC-EIP01/CMC-MOD01/CME-COP01(X)
        /// </summary>
        /// <param name="deviceDDF"></param>
        /// <returns></returns>
        private Dictionary<string, int> ParseCommunicationCardSupportListFromDevice(IDeviceDescription deviceDDF)
        {
            // Returns the product type of each card mapped to its index in the drive's combo
            // parameter. It returns empty when the parameter is absent and null when parsing
            // throws.
            Dictionary<string, int> dicSupportCard = new Dictionary<string, int>(); ;
            ///empty test. release memory.
            if (dicSupportCard != null)
            {
                dicSupportCard.Clear();
            }
            

            // Define the address for getting the communication card support list.
            // Prod series AFE = 0x13200(JAPAN)  0x0130 (Normal)
            string address = "//Parameter//OrigVersion//ComboPar/Param-";
            
            // The parameter that lists the cards depends on the product series. V3000 and AFE each
            // use their own parameter, and every other series uses parameter 960.
            if (deviceDDF.Product.ProdSeries == PRODSERIES_V3000)
            {
                address += ADDRESS_COMMUNICATION_SUPPORT_LIST_V3000;
            }
            else if (deviceDDF.Product.ProdSeries == PRODSERIES_AFE)
            {
                address += ADDRESS_COMMUNICATION_SUPPORT_LIST_AFE;
            }
            else 
            {
                address += PARAM_NO_COMMUNICATION_SUPPORT_LIST;
            }

            try
            {
                XElement xtz;
                (deviceDDF as DeviceDescription).Parser.GetNodeContentByXpath(deviceDDF.CurrentVersion, address, out xtz, LanguageType.EN_US);

                //不支援不做以下動作
                if (xtz == null)
                {
                    return dicSupportCard;
                }

                // If an element has no "Index" attribute, or its "Index" does not parse, it gets
                // the previous index plus one. The first element gets 0. For example, with no
                // indices at all, three entries get 0, 1 and 2.
                int lastIdex = 0;
                int count = 0;

                foreach (var item in xtz.Elements())
                {
                    string name = item.Attribute("Name").Value.Trim();
                    int count1 = -1;
                    int count2 = -1;
                    // Cuts the name down to the text before the first '/' or '(' and also drops
                    // the two characters in front of it. For example, "CMC-EIP01 (X)" with '(' at
                    // 10 becomes the first 8 characters. A separator at position 2 or less leaves
                    // the name unchanged.
                    if (name.Contains("/"))
                    {
                        count1 = name.IndexOf('/');
                    }
                    if (name.Contains("("))
                    {
                        count2 = name.IndexOf('(');
                    }
                    if (name.Contains("(") && name.Contains("/"))
                    {
                        //看哪一個比較靠前
                        if (count2 > count1)
                        {
                            // When both separators are present and one of them sits at position 0
                            // or 1, Substring gets a negative length and throws. The catch then
                            // makes the whole list null.
                            name = name.Substring(0, count1 - 2);
                        }
                        else
                        {
                            name = name.Substring(0, count2 - 2);
                        }
                    }
                    else if (count2 > -1 && count2 > 2)
                    {
                        name = name.Substring(0, count2 - 2);
                    }
                    else if (count1 > 2)
                    {
                        name = name.Substring(0, count1 - 2);

                    }

                    if (!string.IsNullOrEmpty(item?.Attribute("Index")?.Value.ToString()))
                    {
                        if (Int32.TryParse(item?.Attribute("Index")?.Value.ToString(), out lastIdex))
                        {
                            var prodInfos = DdfManager.GetDevicesByVfdFunctionCardName(name);
                            if (prodInfos != null && prodInfos.Count > 0)
                            {
                                foreach (var p in prodInfos)
                                {
                                    // Dictionary.Add throws if a product type appears twice. One
                                    // name that maps to the same product as an earlier one would
                                    // make the whole parse return null.
                                    dicSupportCard.Add(p.ProdType, lastIdex);
                                }
                            }
                            
                        }
                        else
                        {
                            if (count != 0) lastIdex++;
                            var prodInfos = DdfManager.GetDevicesByVfdFunctionCardName(name);
                            if (prodInfos != null && prodInfos.Count > 0)
                            {
                                foreach (var p in prodInfos)
                                {
                                    dicSupportCard.Add(p.ProdType, lastIdex);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (count != 0) lastIdex++;

                        var prodInfos = DdfManager.GetDevicesByVfdFunctionCardName(name);
                        if (prodInfos != null && prodInfos.Count > 0)
                        {
                            foreach (var p in prodInfos)
                            {
                                dicSupportCard.Add(p.ProdType, lastIdex);
                            }
                        }
                    }

                    //index
                    count++;
                }

                ///[ISP v1.7] start M300H CAN support issue(Not suport comminstion card, delete can support in combobox.)----------
                if (deviceDDF?.Product?.ProdSubseries?.Contains("MH300") == true) 
                {
                    var canCardInx = 3;
                    if (dicSupportCard?.ContainsValue(canCardInx) == true)
                    {
                        var items = dicSupportCard?.Where(x => x.Value == canCardInx);
                        if(items != null)
                        {
                            // ToList copies the matches first, so removing keys does not break the
                            // lazy Where enumeration.
                            foreach(var item in items.ToList())
                            {
                                dicSupportCard.Remove(item.Key);
                            }
                        }
                    }
                }
                ///[ISP v1.7] end M300H CAN support issue(Not suport comminstion card, delete can support in combobox.)----------

                return dicSupportCard;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Get the VFD card instance by its card Short Name. Example "CMC-EIP01".
        /// </summary>
        /// <param name="modelName"></param>
        /// <returns></returns>
        public VfdHWCard GetVfdCardInstanceFromSupportListByPartNumber(string modelName)
        {
            VfdHWCard vfdHWCard = null;

            // Keys are card IDs of type object, so the string lookup only finds IDs that are equal
            // as strings.
            if (DicCommunicationCardID_InstanceSupportList.ContainsKey(modelName))
            {
                vfdHWCard = DicCommunicationCardID_InstanceSupportList[modelName];
            }
            return vfdHWCard;
        }

        /// <summary>
        /// Get the "None" VFD card ID, and get the "None" VFD card instance.
        /// </summary>
        /// <returns></returns>
        public VfdHWCard GetNoneCardFromSupportList()
        {
            VfdHWCard noneCard = null;
            foreach (var item in DicCommunicationCardID_InstanceSupportList)
            {
                // The dummy module is the "None" card. The first one found is returned, or null if
                // there is none.
                if (item.Value.IsDummyModule)
                {
                    noneCard = (item.Value as VfdHWCard);
                    break;
                }
            }
            return noneCard;
        }

        /// <summary>
        /// Set the card in using, if it is in the support list.
        /// </summary>
        /// <param name="usingCard"></param>
        /// <returns></returns>
        public bool SetUsingCommunicationCard(VfdHWCard usingCard)
        {
            bool isSetSuccessfully = false;
            // Only card instances that are in the current support list are accepted. Reference
            // equality applies unless VfdHWCard overrides Equals.
            if (usingCard != null && DicCommunicationCardID_InstanceSupportList.ContainsValue(usingCard) == true)
            {

                // The change event fires only when the card really changes, so applying the same
                // card again does not resend it.
                if (CommunicationCard_UserSelectedInUsing != usingCard)
                {
                    CommunicationCard_UserSelectedInUsing = usingCard;
                    Event_CommunicationCardChange?.Invoke(CommunicationCard_UserSelectedInUsing as IHWModuleBase);
                }

                isSetSuccessfully = true;

            }
            return isSetSuccessfully;
        }

        /// <summary>
        /// Set the selected case, before user apply this setting in HW config view.
        /// </summary>
        /// <param name="comboBoxItem"></param>
        public bool SetComboBoxSelectedCommunicationCard(VfdHWCard comboBoxItem)
        {
            bool isSetSuccessfully = false;
            if (comboBoxItem != null && DicCommunicationCardID_InstanceSupportList.ContainsValue(comboBoxItem) == true)
            {
                CommunicationCard_TempSettingInComboBox = comboBoxItem;
                isSetSuccessfully = true;
            }
            else if (comboBoxItem == null)
            {
                VfdHWMsg.WriteToLog($"SetComboBoxSelectedCommunicationCard, comboBoxItem is null");
            }
            else
            {
                VfdHWMsg.WriteToLog($"Not allow to set the card ={ comboBoxItem.ModuleName} in combo box selected item");
            }
            return isSetSuccessfully;
        }

        /// <summary>
        /// If vfdID is not in the support communication list, return false.
        /// Check Using Card or QIP.
        /// </summary>
        /// <param name="vfdID"></param>
        /// <returns></returns>
        public bool IsSupportComCardSettingFunction(Object vfdID)
        {
            // Only cards whose display name has CMC or CMM and also EIP or MOD get the card
            // setting function. An unknown ID returns false.
            if (DicCommunicationCardID_InstanceSupportList.ContainsKey(vfdID))
            {
                string displayName = DicCommunicationCardID_InstanceSupportList[vfdID].DisplayName.ToString();
                if (displayName.Contains("CMC") || displayName.Contains("CMM"))
                {
                    if (displayName.Contains("EIP") || displayName.Contains("MOD"))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Sync the setting from combo box UI to Module setting, is apply == true.
        /// </summary>
        public bool ApplyCardSettingFromComboBoxValueInView(VfdHWCard selectedModule)
        {
            bool isApplySuccessfully = false;

            // Both steps always run. The result is true only if the card became the card in use
            // and the combo box also accepted it.
            isApplySuccessfully = this.SetUsingCommunicationCard(selectedModule);
            return (this.SetComboBoxSelectedCommunicationCard(selectedModule)) && isApplySuccessfully;
        }

        /// <summary>
        /// Get the matching user select fieldbus card. 
        /// </summary>
        private List<VfdHWCard> GetMatchCardListByFieldbus(FieldbusType fieldbus)
        {
            //找出所有支援的Fieldbus
            List<VfdHWCard> MatchCardList = new List<VfdHWCard>();
            foreach(var node in DicCommunicationCardID_InstanceSupportList)
            {
                if (node.Value != null)
                {
                    if (node.Value?.NetworkInfoManager != null && node.Value?.NetworkInfoManager.IsSupportFieldbusType(fieldbus) == true)
                    {
                        MatchCardList.Add(node.Value);
                    }
                }

            }
            return MatchCardList;
        }

        /// <summary>
        /// SetCommunicationUsingCardByFieldbus
        /// </summary>
        /// <param name="fieldbus"></param>
        /// <returns></returns>
        public bool SetCommunicationUsingCardByFieldbus(FieldbusType fieldbus)
        {
            VfdHWCard vfdHWCard = null;

            List<VfdHWCard> MatchCardList = this.GetMatchCardListByFieldbus(fieldbus);
            if(MatchCardList != null)
            {
                // The card picked is the first match in dictionary order, which is usually
                // insertion order, so "None" is checked first. With no match, the null card leads
                // to a false return.
                vfdHWCard = MatchCardList.FirstOrDefault();
            }

            return this.SetUsingCommunicationCard(vfdHWCard);
        }

        /// <summary>
        /// Get the card by product class code, product code and version. 
        /// </summary>
        /// <param name="productClassCode"></param>
        /// <param name="productCode"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public VfdHWCard GetVfdCardInstanceByBasicInfo(string productClassCode, string productCode, string version)
        {
            VfdHWCard getCard = null;

            ///Compare cards induing the dummy card.
            foreach (var item in DicCommunicationCardID_InstanceSupportList)
            {
                //已抓出符合條件的卡片即可離開
                if (!(item.Value as VfdHWCard).IsDummyModule
                    && (item.Value as VfdHWCard).DDF.Product.ProdClassCode == productClassCode 
                    && (item.Value as VfdHWCard).DDF.Product.ProdCode == productCode
                    && (item.Value as VfdHWCard).DDF.CurrentVersion == version )
                {
                    getCard = (item.Value as VfdHWCard);
                    break;
                }
            }

            return getCard;
        }

        /// <summary>
        /// Get the card by product class code and product code. 
        /// </summary>
        /// <param name="productClassCode"></param>
        /// <param name="productCode"></param>
        /// <returns></returns>
        public List<VfdHWCard> GetVfdCardInstanceByBasicInfo(string productClassCode, string productCode)
        {
            List<VfdHWCard> models = new List<VfdHWCard>();
            models.Clear();
            ///Compare cards induing the dummy card.
            foreach (var item in DicCommunicationCardID_InstanceSupportList)
            {
                if (!(item.Value as VfdHWCard).IsDummyModule
                    && (item.Value as VfdHWCard).DDF.Product.ProdClassCode == productClassCode
                    && (item.Value as VfdHWCard).DDF.Product.ProdCode == productCode)
                {
                    models.Add((item.Value as VfdHWCard));
                    // The loop breaks after the first match, so the list holds at most one card.
                    break;
                }
            }

            return models;
        }

        /// <summary>
        /// Search possible cards for same protocol.
        /// </summary>
        /// <param name="productClassCode"></param>
        /// <param name="productCode"></param>
        /// <returns></returns>
        public VfdHWCard GetVfdCardInstanceByBasicInfoAndSearchPossibleCard(string productClassCode, string productCode)
        {
            VfdHWCard getCard = null;
            // Tries an exact product code first. If that fails, it tries the other codes in the
            // same COP, EIP or MOD group, in list order, and returns the first card found.
            getCard = GetVFDCardByQIP(productClassCode, productCode);

            if (null == getCard)
            {
                if (COPCardList?.Contains(productCode) ?? false)
                {
                    foreach (var item in COPCardList)
                    {
                        if(item != productCode)
                        {
                            getCard = GetVFDCardByQIP(productClassCode, item);
                            if (null != getCard)
                            {
                                break;
                            }
                        }
                    }
                }
                else if (EIPCardList?.Contains(productCode) ?? false)
                {
                    foreach (var item in EIPCardList)
                    {
                        if (item != productCode)
                        {
                            getCard = GetVFDCardByQIP(productClassCode, item);
                            if (null != getCard)
                            {
                                break;
                            }
                        }
                    }
                }
                else if (MODCardList?.Contains(productCode) ?? false)
                {
                    foreach (var item in MODCardList)
                    {
                        if (item != productCode)
                        {
                            getCard = GetVFDCardByQIP(productClassCode, item);
                            if (null != getCard)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return getCard;
        }

        /// <summary>
        /// Get the VFD card by product class code and product code.
        /// </summary>
        /// <param name="productClassCode"></param>
        /// <param name="productCode"></param>
        /// <returns></returns>
        private VfdHWCard GetVFDCardByQIP(string productClassCode, string productCode)
        {
            VfdHWCard getCard = null;

            ///Compare cards induing the dummy card.
            foreach (var item in DicCommunicationCardID_InstanceSupportList)
            {
                //已抓出符合條件的卡片即可離開
                if (!(item.Value as VfdHWCard).IsDummyModule
                    && (item.Value as VfdHWCard).DDF.Product.ProdClassCode == productClassCode
                    && (item.Value as VfdHWCard).DDF.Product.ProdCode == productCode)
                {
                    getCard = (item.Value as VfdHWCard);
                    break;
                }
            }

            return getCard;
        }


        /// <summary>
        /// Get the card by product class code, product code and version. 
        /// </summary>
        /// <param name="productClassCode"></param>
        /// <param name="productCode"></param>
        /// <param name="version"></param>
        /// <returns></returns>
        public bool SetCommunicationUsingCardByBasicInfo(string productClassCode, string productCode, string version)
        {
            VfdHWCard getCard = null;
            List<VfdHWCard> cardList = new List<VfdHWCard>();
            bool isIncomSupport = false;
            getCard = GetVfdCardInstanceByBasicInfo(productClassCode, productCode, version);

            // Sometime it will not exist, so we should get the other version of card.
            if (null == getCard)
            {
                // Get the first card with productClassCode and productCode in list
                cardList = GetVfdCardInstanceByBasicInfo(productClassCode, productCode);
                if (cardList != null && cardList.Count != 0)
                {
                    // Use first card to get any version of card.
                    VfdHWCard card = cardList.FirstOrDefault();

                    if(card != null)
                    {
                        // Get Model Info
                        DeviceModel deviceModel;
                        // The result of TryGetDeviceByProdType is not checked. If no model is
                        // found, deviceModel is null and the next line throws.
                        DdfManager.TryGetDeviceByProdType(card.ModuleName, out deviceModel);

                        // Get {write project file} card.
                        getCard = GetVfdCardInstanceByBasicInfo(productClassCode, productCode, deviceModel.LatestVer); // write file card.
                        VfdHWMsg.WriteToLog("Auto change to the latest version VFD card " + getCard?.ModuleName + " - " + getCard?.DDF.CurrentVersion + "due to the version: " + version + " is not in the version list" );
                    }
                }
                else 
                {
                    // Use first card to get any version of card.
                    VfdHWCard card = GetVfdCardInstanceByBasicInfoAndSearchPossibleCard(productClassCode, productCode);

                    if (card != null)
                    {
                        // Get Model Info
                        DeviceModel deviceModel;
                        DdfManager.TryGetDeviceByProdType(card.ModuleName, out deviceModel);

                        // Get {write project file} card.
                        getCard = GetVfdCardInstanceByBasicInfo(deviceModel.ProdClassCode, deviceModel.ProdCode, deviceModel.LatestVer); // write file card.
                    }
                }
            }

            // isIncomSupport is false when no card was found. When
            // a card is found, it holds the result of the apply instead.
            if (null == getCard)
            {
                isIncomSupport = false;
                VfdHWMsg.WriteToLog("Don't find mapping VFD card in the support list. (product class, product code ) = " 
                    + " ( " + productClassCode + ", " + productCode + " ) " + "Version = " + version);
            }

            else
            {
                //sync value to combo box, and create card instance.
                isIncomSupport = this.ApplyCardSettingFromComboBoxValueInView(getCard);
            }

            return isIncomSupport;

        }

        public void IOScan()
        {
            Event_HW_IOScan?.Invoke();
        }

        #region Property handle format

        public bool CanIOScanCommadExecute()
        {
            // Both delegates must be set and return true. An unset delegate gives null, which
            // counts as false.
            var isDeviceConnected = Event_IsDeviceConnected?.Invoke();
            bool? isDeviceSupportQIP = false;

            isDeviceSupportQIP = Event_IsDeviceSupportQIP?.Invoke();
            bool flag = false;
            if (isDeviceConnected == true && isDeviceSupportQIP == true)
            {
                flag = true;
            }
            return flag;
        }

        #endregion


        #region  Dispose
        private bool disposedValue;

        /// <summary>
        /// Disposing twice is harmless, because disposedValue guards every step.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                //unregiester event.
                UIFrameworkManager.LanguageManager.LanguageChanged -= LanguageManager_LanguageChanged;

                if (DicCommunicationCardSupportList != null)
                {
                    DicCommunicationCardSupportList.Clear();
                    DicCommunicationCardSupportList = null;
                }

                DeviceImage = null;

                disposedValue = true;
            }
        }
        public void Dispose()
        {
            this.Dispose(disposing: true);
        }

        #endregion

    }
}
