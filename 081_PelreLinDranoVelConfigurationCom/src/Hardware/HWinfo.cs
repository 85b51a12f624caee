/*
 * Reads hardware facts about one device from its device description: install limits, function card
 * choices, register data layouts and supported hardware models. Every value comes from an XPath
 * lookup through the description's parser against its current version, and most lookups run again
 * on each property access. Text that depends on the UI language is read with a cached language
 * type that follows the language manager's change event, while structural lookups use
 * LanguageType.ab. The constructor fills HWModels once. GetGeneralRegisterDataXml must run before
 * InputPoints and OutputPoints hold anything but zero, and Dispose detaches the language handler.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Linq;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Product;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.UIFramework;
using System.Globalization;
using System.Text.RegularExpressions;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    /// <summary>
    /// Implements IDisposable mainly to detach the LanguageChanged handler. Until Dispose runs, the
    /// language manager keeps a reference to this instance through that handler.
    /// </summary>
    public class HWinfo : IDisposable
    {
        /// <summary>
        /// Members get implicit values by position, so the first four members are 0 to 3. These
        /// match the string constants PARAM_NO_AS_FCOPM_WORKING_MODE_VALUE_* "0" to "3" below in
        /// the same order.
        /// </summary>
        public enum ENUM_AS_FCOPM_WORK_MODE
        {
            PARAM_AS_FCOPM_WORKING_MODE_VALUE_AS_REMOTE,
            PARAM_AS_FCOPM_WORKING_MODE_VALUE_DELTA_SPECIAL_DRIVER_AND_AS_REMOTE,
            PARAM_AS_FCOPM_WORKING_MODE_VALUE_CANOPEN_DS301,
            PARAM_AS_FCOPM_WORKING_MODE_VALUE_DELTA_SPECIAL_DRIVER_AND_CANOPEN_DS30,
            None,
            APPLICATIONMODE,
            MAINTENANCEMODE,
            // used by the PLC device (123)
            AS_SCANNER,
            AUTOSELECT_PROTOCOL,
            EIP_ADAPTER,
            EIP_ADAPTER_EXPLICIT,
            // AS-FCOPM CANopen work modes read by the AS module (123)
            General_Automation, CNC_Automation, Temp_Automation, Big_Chuckle_Automation
        }
        #region parameter index
        /// <summary>
        /// Parameter numbers are appended to "Param-" to build ComboPar XPaths. For example, 501
        /// gives "//Parameter//OrigVersion//ComboPar/Param-501".
        /// </summary>
        public const int PARAM_NO_COM1_FUNCTION_CARD_TYPE = 0;
        private const int PARAM_NO_COM1_PROTOCOL = 1;
        private const int PARAM_NO_COM1_ID = 4;
        private const int PARAM_NO_COM1_BAUD_RATE = 5;
        private const int PARAM_NO_COM1_FORMAT = 6;
        public const int PARAM_NO_COM2_FUNCTION_CARD_TYPE = 20;
        private const int PARAM_NO_COM2_PROTOCOL = 21;
        private const int PARAM_NO_COM2_ID = 24;
        private const int PARAM_NO_COM2_BAUD_RATE = 25;
        private const int PARAM_NO_COM2_FORMAT = 26;
        public const int PARAM_NO_RTU_FUNCTION_CARD2_TYPE = 44;

        public const int PARAM_NO_AS_SCM_RTU_IP = 64;
        private const int PARAM_NO_COM1_ID_NO = 80;

        private const int PARAM_NO_PROTOCOL_SETUP_OPPORTUNITY = 96;
        private const int PARAM_NO_IP_ADDRESS = 106;
        private const int PARAM_NO_SUBNET_MASK = 107;
        private const int PARAM_NO_MODE = 110;
        private const int PARAM_NO_COM1_DELAY_TIME_TO_REPLY = 88;
        private const int PARAM_NO_COM1_RECEIVED_DATA_TIMEOUT = 89;
        private const int PARAM_NO_COM2_DELAY_TIME_TO_REPLY = 104;
        private const int PARAM_NO_COM2_RECEIVED_DATA_TIMEOUT = 105;


        public const int PARAM_NO_AS_FCOPM_NODE_ID = 616;
        public const int PARAM_NO_AS_FCOPM_BIT_RATE = 623;

        public const int PARAM_NO_CARD_1_DETECT_MODE = 500;
        public const int IO_Allocation_Setting_When_Power_On = 4;
        public const int PARAM_NO_MANUAL_SELECT_CARD_1 = 501;

        public const int PARAM_NO_CARD_2_DETECT_MODE = 600;
        public const int PARAM_NO_MANUAL_SELECT_CARD_2 = 601;

        public const int PARAM_NO_AS_FCOPM_WORKING_MODE = 615;
        public const string PARAM_NO_AS_FCOPM_WORKING_MODE_VALUE_AS_REMOTE = "0";
        public const string PARAM_NO_AS_FCOPM_WORKING_MODE_VALUE_DELTA_SPECIAL_DRIVER_AND_AS_REMOTE = "1";
        public const string PARAM_NO_AS_FCOPM_WORKING_MODE_VALUE_CANOPEN_DS301 = "2";
        public const string PARAM_NO_AS_FCOPM_WORKING_MODE_VALUE_DELTA_SPECIAL_DRIVER_AND_CANOPEN_DS301 = "3";
        public const int PARAM_NO_AS_REMOTE_MODULE_NO = 617;

        public const int PARAM_NUMBER_OF_REMOTE_MODULE_FOR_ASDA = 625;
        #endregion

        #region Function Card Type Index
        /// <summary>
        /// The CPU and RTU tables number cards independently, and 7 names a different card in each
        /// table. Compare an index only against the table for the matching product.
        /// </summary>
        public const int AS_CPU_FUNCTION_CARD_IDX_NONE = 0;
        public const int AS_CPU_FUNCTION_CARD_IDX_AS_FEN02_ = 7;

        public const int AS_RTU_FUNCTION_CARD_IDX_NONE = 0;
        public const int AS_RTU_FUNCTION_CARD_IDX_AS_FEN02_ = 8;        
        public const int AS_RTU_FUNCTION_CARD_IDX_AS_FCOPM_ = 7;        
        #endregion

        #region define device names
        public const int ALERT_POWER_SUPPLY_NEED_MAX_AIO_AMOUNT = 2;
        public const string AS_SCM_DEFAULT_IP = "192.168.1.3";
        public const string PWR_MODULE_NAME_AS_PS02 = "AS-PS02";
        public const string PWR_MODULE_NAME_AS_PS02A = "AS-PS02A";
        public const string AS_SCM_MODULE_NAME = "AS00SCM-A";
        public const string DVPEN02_SL_MODULE_NAME = "DVPEN02-SL";
        public const string LC_MODULE_NAME_AS_02LC_A = "AS02LC-A";
        public const string AS_MODULE_NAME_AS04SIL_A = "AS04SIL-A";
        #endregion

        private bool disposedValue = false; // 偵測多餘的呼叫
        /// <summary>
        /// Set from the current culture in the constructor and refreshed by
        /// LanguageManager_LanguageChanged. It selects the language for the name properties, the
        /// card lists and the register data reads.
        /// </summary>
        private LanguageType languageType;
        private DeviceDescription DDF;
        /// <summary>
        /// Consulted only by FunctionCard2, and only for Master_Remote products, to choose which
        /// card type parameter is read.
        /// </summary>
        private bool IsInRemoteRack;
        /// <summary>
        /// HWModels must exist before InitialHWDeviceModels adds to it. ddf must be non-null,
        /// because that call dereferences DDF.Parser straight away. The handler is subscribed last,
        /// so a failure while models load leaves no subscription behind.
        /// </summary>
        public HWinfo(DeviceDescription ddf, bool IsInRemoteRack)
        {
            this.DDF = ddf;
            this.IsInRemoteRack = IsInRemoteRack;
            CultureInfo currentCulture = UIFrameworkManager.LanguageManager.CurrentCulture;
            this.languageType = TypeHelper.ToLanguage(currentCulture.Name);
            this.HWModels = new List<DeviceModel>();
            this.InitialHWDeviceModels();
            UIFrameworkManager.LanguageManager.LanguageChanged += new EventHandler(LanguageManager_LanguageChanged);
        }
        /// <summary>
        /// Only a sender of the language manager type updates languageType; any other sender leaves
        /// the current language unchanged. The change affects later lookups only, and HWModels is
        /// not rebuilt.
        /// </summary>
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            if (sender is PelreLin.DIAStudio.UIFramework.Globalization.LanguageManager)
            {
                CultureInfo currentCulture = (sender as PelreLin.DIAStudio.UIFramework.Globalization.LanguageManager).CurrentCulture;
                this.languageType = TypeHelper.ToLanguage(currentCulture.Name);
            }
        }

        #region HWDescriptionData
        /// <summary>
        /// 此物件裡有所有 RegisterMap 的資料
        /// </summary>
        public DeviceDescription DeviceDescription
        {
            get { return DDF; }
        }
        public string ProdDescrName
        {
            // Looked up again on each access with the language cached at that moment, so the text
            // follows language switches.
            get { return this.DDF.Product.GetProdDescrName(languageType); }
        }
        public string CommentName
        {
            get { return this.DDF.Product.GetCommentName(languageType); }
        }
        public List<DeviceModel> HWModels { get; private set; }
        /// <summary>
        /// Returns "Unknown" unless the SupportInReg attribute is present and contains at least one
        /// ASCII letter. For example, "12" gives "Unknown", while "D" or "3A" is returned as is.
        /// </summary>
        public string SupportInReg
        {
            get
            {
                string value = "";
                this.DDF.Parser.GetValueofAttrByXpath(this.DDF.CurrentVersion, @"//Product//OrigVersion//InstallLimit", "SupportInReg", out value, LanguageType.ab);
                Regex regLetters = new Regex("[a-zA-Z]");
                if (value == null)
                {
                    return "Unknown";
                }

                if (!regLetters.IsMatch(value))
                {
                    return "Unknown";
                }
                else
                {
                    return value;
                }
            }
        }
        /// <summary>
        /// Applies the same rule as SupportInReg to the SupportOutReg attribute: a missing value,
        /// or one with no ASCII letter, becomes "Unknown".
        /// </summary>
        public string SupportOutReg
        {
            get
            {
                string value = "";
                this.DDF.Parser.GetValueofAttrByXpath(this.DDF.CurrentVersion, @"//Product//OrigVersion//InstallLimit", "SupportOutReg", out value, LanguageType.ab);
                Regex regLetters = new Regex("[a-zA-Z]");
                if (value == null)
                {
                    return "Unknown";
                }

                if (!regLetters.IsMatch(value))
                {
                    return "Unknown";
                }
                else
                {
                    return value;
                }
            }
        }
        public string ExtCardMaxInsQuan
        {
            get
            {
                string value = "";
                this.DDF.Parser.GetValueofAttrByXpath(this.DDF.CurrentVersion, @"//Product//OrigVersion//InstallLimit", "ExtCardMaxInsQuan ", out value, LanguageType.ab);
                value = "2";
                return value;
            }
        }
        /// <summary>
        /// Maps card index to short card name for the first card slot. It returns null when ExtCard
        /// is 0, when the product is neither Master nor Master_Remote, or when anything throws.
        /// Throwing cases include a lookup that yields no node, an option without a Name attribute,
        /// and two options that produce the same key.
        /// </summary>
        public Dictionary<int, String> FunctionCard1()
        {
            try
            {
                if (this.DDF.Product.ExtCard == 0)
                {
                    return null;
                }
                string xpath = "";
                if (this.DDF.Product.ProductFunction == HWProductFunction.Master)   // DVP-SE, AS CPU
                {
                    // Master products read the manual card-selection parameter, while
                    // Master_Remote products read the COM1 function card type parameter.
                    xpath = @"//Parameter//OrigVersion//ComboPar/Param-" + PARAM_NO_MANUAL_SELECT_CARD_1.ToString();
                }
                else if (this.DDF.Product.ProductFunction == HWProductFunction.Master_Remote)   // AS RTU
                {
                    xpath = @"//Parameter//OrigVersion//ComboPar/Param-" + PARAM_NO_COM1_FUNCTION_CARD_TYPE.ToString();
                }
                else
                {
                    return null;
                }

                Dictionary<int, string> dicCard = new Dictionary<int, string>();
                XElement Card = null;
                this.DDF.Parser.GetNodeContentByXpath(this.DDF.CurrentVersion, xpath, out Card, this.languageType);
                int cardIndex = 0;
                int count = 0;
                // Each option's name is cut at its first space after trimming, so "ABC xyz"
                // becomes "ABC". The key comes from the Index attribute when it parses as an
                // integer; otherwise it is the previous key plus one, and the first option gets 0.
                foreach (XElement number in Card.Elements())
                {
                    string name = number.Attribute("Name").Value.Trim();
                    if (name.Contains(" "))
                    {
                        int name_index = name.IndexOf(" ");
                        name = name.Remove(name_index, name.Length - name_index);
                    }

                    if (!String.IsNullOrEmpty(number?.Attribute("Index")?.Value))
                    {
                        // 如果是數字的話，直接使用數字
                        if (Int32.TryParse(number?.Attribute("Index")?.Value, out cardIndex))
                        {
                            dicCard.Add(cardIndex, name);
                        }
                        else
                        {
                            if (count != 0)
                            {
                                cardIndex = cardIndex + 1;
                            }
                            dicCard.Add(cardIndex, name);
                        }
                    }
                    else
                    {
                        if (count != 0)
                        {
                            cardIndex = cardIndex + 1;
                        }
                        dicCard.Add(cardIndex, name);
                    }
                    count++;
                }
                return dicCard;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Builds the same index-to-name map as FunctionCard1, under the same null cases, but for
        /// the second card slot.
        /// </summary>
        public Dictionary<int, String> FunctionCard2()
        {
            try
            {
                if (this.DDF.Product.ExtCard == 0)
                {
                    return null;
                }
                string xpath = "";
                if (this.DDF.Product.ProductFunction == HWProductFunction.Master)   // DVP-SE, AS CPU
                {
                    xpath = @"//Parameter//OrigVersion//ComboPar/Param-" + PARAM_NO_MANUAL_SELECT_CARD_2.ToString();
                }
                else if (this.DDF.Product.ProductFunction == HWProductFunction.Master_Remote)   // AS RTU       
                {
                    // An RTU outside a remote rack reads the COM2 function card type parameter,
                    // and one inside a remote rack reads the RTU card-2 type parameter.
                    if (IsInRemoteRack == false)  // Extract function card 2
                    {
                        xpath = @"//Parameter//OrigVersion//ComboPar/Param-" + PARAM_NO_COM2_FUNCTION_CARD_TYPE.ToString();
                    }
                    else if (IsInRemoteRack == true)   // RTU function card 2
                    {
                        xpath = @"//Parameter//OrigVersion//ComboPar/Param-" + PARAM_NO_RTU_FUNCTION_CARD2_TYPE.ToString();
                    }
                }
                else
                {
                    return null;
                }

                Dictionary<int, string> dicCard = new Dictionary<int, string>();

                XElement Card = null;
                this.DDF.Parser.GetNodeContentByXpath(this.DDF.CurrentVersion, xpath, out Card, this.languageType);
                int cardIndex = 0;
                int count = 0;
                // Keys are numbered by the same rules as FunctionCard1, including the restart at 0
                // when an Index is not numeric.
                foreach (XElement number in Card.Elements())
                {
                    string name = number.Attribute("Name").Value.Trim();
                    if (name.Contains(" "))
                    {
                        int name_index = name.IndexOf(" ");
                        name = name.Remove(name_index, name.Length - name_index);
                    }
                    if (!String.IsNullOrEmpty(number?.Attribute("Index")?.Value))
                    {
                        // 如果是數字的話，直接使用數字
                        if (Int32.TryParse(number?.Attribute("Index")?.Value, out cardIndex))
                        {
                            dicCard.Add(cardIndex, name);
                        }
                        else
                        {
                            if (count != 0)
                            {
                                cardIndex = cardIndex + 1;
                            }
                            dicCard.Add(cardIndex, name);
                        }
                    }
                    else
                    {
                        if (count != 0)
                        {
                            cardIndex = cardIndex + 1;
                        }
                        dicCard.Add(cardIndex, name);
                    }
                    count++;
                }
                return dicCard;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        public Dictionary<int, IFunctionCardBase> FunctionCardSupportList
        {
            get
            {
                Dictionary<int, IFunctionCardBase> supportlist = new Dictionary<int, IFunctionCardBase>();

                string xpath = @"//Parameter//OrigVersion//ComboPar/Param-" + PARAM_NO_MANUAL_SELECT_CARD_2.ToString();
                XElement card = null;

                this.DDF.Parser.GetNodeContentByXpath(this.DDF.CurrentVersion, xpath, out card, this.languageType);

                return supportlist;
            }
        }

        /// <summary>
        /// Supported SetupPosition 0:Up&amp;Down, 1:Left&amp;Right
        /// </summary>
        public SetupPosition SetupPosition
        {
            // Only the attribute value "1" means LeftRight. Any other value, including a missing
            // attribute, falls back to UpDown.
            get
            {
                string xpath = @"//Product//OrigVersion//InstallLimit";
                string SupportSetupPosition;
                this.DDF.Parser.GetValueofAttrByXpath(this.DDF.CurrentVersion, xpath, "SetupPos", out SupportSetupPosition, LanguageType.ab);
                if (SupportSetupPosition == "1")
                {
                    return SetupPosition.LeftRight;
                }
                else
                {
                    return SetupPosition.UpDown;
                }
            }
        }
        /// <summary>
        /// Input Status bytes.
        /// </summary>
        public int InputPoints { get; private set; }
        /// <summary>
        /// Output Status bytes.
        /// </summary>
        public int OutputPoints { get; private set; }
        /// <summary>
        /// Get Input reg data description xml from DDF.
        /// </summary>
        public XElement InDescr
        {
            // Runs a fresh lookup with LanguageType.ab on every access and returns whatever node
            // the parser yields, which may be null.
            get
            {
                XElement InDescr;
                string xpath = @"//Product//OrigVersion//InDescr";
                this.DDF.Parser.GetNodeContentByXpath(this.DDF.CurrentVersion, xpath, out InDescr, LanguageType.ab);
                return InDescr;
            }
        }
        /// <summary>
        /// Get output reg data description xml from DDF //Product//OrigVersion//OutDescr
        /// </summary>
        public XElement OutDescr
        {
            get
            {
                XElement OutDescr;
                string xpath = @"//Product//OrigVersion//OutDescr";
                this.DDF.Parser.GetNodeContentByXpath(this.DDF.CurrentVersion, xpath, out OutDescr, LanguageType.ab);
                return OutDescr;
            }
        }
        /// <summary>
        /// Get reg data descriptjion Xml.
        /// </summary>
        /// <returns>XML</returns>
        public XElement GetGeneralRegisterDataXml()
        {
            // Sums the integer Length attributes of the InDescr and OutDescr children into
            // InputPoints and OutputPoints, which stay 0 until this runs. Children whose Length is
            // missing or not an integer are skipped, so Length values 2, 4 and "x" give 6. A
            // missing section gives 0.
            int totalLength = 0, length = 0;
            XElement inDescr;
            string xpath = @"//Product//OrigVersion//InDescr";
            // Reads in the current UI language, while the InDescr and OutDescr properties read
            // with LanguageType.ab.
            this.DDF.Parser.GetNodeContentByXpath(this.DDF.CurrentVersion, xpath, out inDescr, this.languageType);
            if (inDescr != null)
            {
                foreach (XElement inDescrelem in inDescr?.Elements())
                {
                    if (Int32.TryParse(inDescrelem?.Attribute("Length")?.Value, out length))
                    {
                        totalLength += length;
                    }
                }
            }
            this.InputPoints = totalLength;
            // Both running variables are reset, so the output total does not include the input
            // sum.
            totalLength = 0; length = 0;
            XElement outDescr;
            string xpath1 = @"//Product//OrigVersion//OutDescr";
            this.DDF.Parser.GetNodeContentByXpath(this.DDF.CurrentVersion, xpath1, out outDescr, this.languageType);
            if (outDescr != null)
            {
                foreach (XElement outDescrelem in outDescr?.Elements())
                {
                    if (Int32.TryParse(outDescrelem?.Attribute("Length")?.Value, out length))
                    {
                        totalLength += length;
                    }
                }
            }
            this.OutputPoints = totalLength;
            // XElement.Add ignores null, so a missing section is simply absent from the result. If
            // a found node still has a parent in the description tree, LINQ to XML adds a copy
            // instead, and edits to the returned element do not reach the description.
            XElement Descr = new XElement("Descr");
            Descr.Add(inDescr);
            Descr.Add(outDescr);
            return Descr;
        }
        /// <summary>
        /// Get RTU Slave reg data description Xml.
        /// </summary>
        /// <returns>XML</returns>
        public XElement GetRTURegisterDataXml()
        {
            // Reads the RTU layouts from the UserDefine PLC section and copies their children into
            // wrappers with fixed names. The result is always a Descr holding both
            // RTU_InputDataDescription and RTU_OutputDataDescription, and a wrapper stays empty
            // when its lookup yields nothing, because ?.Elements() then passes null to Add. This
            // method does not change InputPoints or OutputPoints.
            XElement Elementds = new XElement("Descr");
            string RTU_InputDataDescription_xpath = @"//UserDefine//PLC//OrigVersion//RTU_InputDataDescription";
            string RTU_OutputDataDescription_xpath = @"//UserDefine//PLC//OrigVersion//RTU_OutputDataDescription";

            XElement RTU_InputDataDescription;
            this.DDF.Parser.GetNodeContentByXpath(this.DDF.CurrentVersion, RTU_InputDataDescription_xpath, out RTU_InputDataDescription, this.languageType);

            XElement RTU_OutputDataDescription;
            this.DDF.Parser.GetNodeContentByXpath(this.DDF.CurrentVersion, RTU_OutputDataDescription_xpath, out RTU_OutputDataDescription, this.languageType);


            var RTU_InputDataDescriptionConvert = new XElement("RTU_InputDataDescription");
            var RTU_OutputDataDescriptionConvert = new XElement("RTU_OutputDataDescription");
            RTU_InputDataDescriptionConvert.Add(RTU_InputDataDescription?.Elements());
            RTU_OutputDataDescriptionConvert.Add(RTU_OutputDataDescription?.Elements());
            Elementds.Add(RTU_InputDataDescriptionConvert);
            Elementds.Add(RTU_OutputDataDescriptionConvert);
            return Elementds;
        }
        /// <summary>
        /// Initial DeviceModels.
        /// </summary>
        private void InitialHWDeviceModels()
        {
            // Creates one DeviceModel per child of the Models node, in document order. A missing
            // node or a node with no children leaves HWModels empty. It runs once from the
            // constructor, and the models are read with LanguageType.ab rather than the UI
            // language.
            XElement SupportModels;
            string xpath = @"//Product//OrigVersion//HWDescr//Models";
            this.DDF.Parser.GetNodeContentByXpath(this.DDF.CurrentVersion, xpath, out SupportModels, LanguageType.ab);
            if (SupportModels != null)
            {
                if (SupportModels?.Elements()?.Any() == true)
                {
                    foreach (XElement model in SupportModels?.Elements())
                    {
                        DeviceModel model1 = new DeviceModel(model);
                        this.HWModels.Add(model1);
                    }
                }
            }
        }

        #endregion

        #region IDisposable Support
        /// <summary>
        /// disposedValue makes a second call do nothing. Removing a newly created delegate works
        /// because delegates for the same method and target compare equal. After disposal DDF is
        /// null, so any property or method that reads the description throws
        /// NullReferenceException.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                UIFrameworkManager.LanguageManager.LanguageChanged -= new EventHandler(LanguageManager_LanguageChanged);
                if (this.DDF != null)
                {
                    this.DDF = null;
                }
                disposedValue = true;
            }
        }
        /// <summary>
        /// Runs the shared cleanup once and tells the garbage collector not to finalize this
        /// instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

    }
}
