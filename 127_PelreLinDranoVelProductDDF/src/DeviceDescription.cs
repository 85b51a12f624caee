/*
 * Wraps one device description file, found by its file name, and exposes its sections and XML
 * content for one firmware version. The constructor opens a Parser on the file and asks DdfManager
 * for the device's version list. It then picks CurrentVersion and loads the Product, Parameter,
 * Communication, Exception and UserDefine section models for that version once. The Read methods
 * and GetCornerContent query the Parser with whatever CurrentVersion holds at call time, which
 * ChangeFirmwareVersion can switch. A static factory picks the subclass from the device's product
 * class, and Dispose releases and clears the Parser.
 */
using PelreLin.DranoVel.Core;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.DDF.Parser;
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.ProjectFile.Latest;
using System;
using LanguageType = PelreLin.DranoVel.Product.DescriptionFile.LanguageType;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using static PelreLin.DranoVel.Product.DDF.Parser.Parser;

namespace PelreLin.DranoVel.Product.DDF
{
    /// <summary>
    ///Device Description File
    /// </summary>
    public class DeviceDescription : IDeviceDescription, IDisposable
    {
        /// <summary>
        /// The double slashes are XPath descendant steps, so each name is matched at any depth
        /// below the one before it; COMMUNICATION_XPATH matches a Communication element anywhere in
        /// the document.
        /// </summary>
        private static readonly string MONITOR_XPATH = "//Product//OrigVersion//ProdFunSup//Monitor";
        private static readonly string OSCILLOSCOPE_XPATH = "//Product//OrigVersion//ProdFunSup//Oscilloscope";
        private static readonly string COMMUNICATION_XPATH = "//Communication";

        #region properties

        /// <summary>
        /// Set from the file name and used as the key for the DdfManager lookups made by instance
        /// members.
        /// </summary>
        public string QIPCode { get; }
        /// <summary>
        /// Chosen in the constructor and changed only by ChangeFirmwareVersion; every Parser call
        /// in this class passes it as the version to read.
        /// </summary>
        public string CurrentVersion { get; private set; }

        public List<string> FirmwareVersionList { get; }

        /// <summary>
        /// Product 資訊
        /// </summary>
        public ProductModel Product { get; }

        /// <summary>
        /// Parameter 資訊
        /// </summary>
        public ParameterModel Parameter { get; }

        /// <summary>
        /// Communication 資訊
        /// </summary>
        public CommunicationModel Communication { get; }

        /// <summary>
        /// Exception 資訊
        /// </summary>
        public ExceptionModel Exception { get; }

        /// <summary>
        /// UserDefine 資訊
        /// </summary>
        public UserDefineModel UserDefine { get; }

        /// <summary>
        /// DDF 解析
        /// </summary>
        public Parser.Parser Parser { get; private set; }

        /// <summary>
        /// Each of these three properties repeats the DdfManager lookup on every read and yields
        /// null when the lookup by QIPCode fails.
        /// </summary>
        public string ProductType => DdfManager.TryGetDevice(QIPCode, out DeviceModel device) ? device.ProdType : null;

        public string ProductSeries => DdfManager.TryGetDevice(QIPCode, out DeviceModel device) ? device.ProdSeries : null;

        public string ProductClass => DdfManager.TryGetDevice(QIPCode, out DeviceModel device) ? device.ProdClassCode : null;
        #endregion

        /// <summary>
        /// 建構式
        /// 由DDF file檔名找到QIP，設定DDF file資訊
        /// </summary>
        /// <param name="path">DDF file路徑</param>
        public DeviceDescription(string path) : this(path, "") { }

        /// <summary>
        /// 建構式
        /// 由DDF file檔名找到QIP，設定DDF file資訊
        /// </summary>
        /// <param name="path">DDF file路徑</param>
        /// <param name="version">ddf 版本號</param>
        public DeviceDescription(string path, string version)
        {
            // A missing file is logged and the constructor returns early, so Parser, QIPCode, the
            // version fields and all five section properties stay null.
            if (!System.IO.File.Exists(path))
            {
                LogService.Error("File could not be found! " + path);
                return;
            }

            Parser = new Parser.Parser(path);
            // A path ending in ABC123 plus an extension gives ABC123; both the folder and the
            // extension are dropped.
            QIPCode = System.IO.Path.GetFileNameWithoutExtension(path);

            DeviceModel deivce;
            // The return value is not checked; the null-conditional reads below cover a null
            // device.
            DdfManager.TryGetDevice(QIPCode, out deivce);
            FirmwareVersionList = deivce?.Versions;
            // A requested version is kept only when it appears in the device's list; otherwise,
            // including the empty default, the device's latest version is used. With a list of
            // 1.00 and 1.02, asking for 1.01 gives the latest version, and a null device gives
            // null.
            CurrentVersion = FirmwareVersionList?.Contains(version) == true ? version : deivce?.LatestVer;

            IDataModel data;
            // Each section is looked up by QIPCode and CurrentVersion; a failed lookup or an
            // object of another model type leaves the property null.
            Product = DdfManager.TryGetDdfSection(QIPCode, CurrentVersion, DdfSection.Product, out data) ? data as ProductModel : null;
            Parameter = DdfManager.TryGetDdfSection(QIPCode, CurrentVersion, DdfSection.Parameter, out data) ? data as ParameterModel : null;
            Communication = DdfManager.TryGetDdfSection(QIPCode, CurrentVersion, DdfSection.Communication, out data) ? data as CommunicationModel : null;
            Exception = DdfManager.TryGetDdfSection(QIPCode, CurrentVersion, DdfSection.Exception, out data) ? data as ExceptionModel : null;
            // This call is skipped when the Exception section lookup failed, so the UserDefine
            // section is still loaded.
            Exception?.SetDeviceInfo(deivce);
            UserDefine = DdfManager.TryGetDdfSection(QIPCode, CurrentVersion, DdfSection.UserDefine, out data) ? data as UserDefineModel : null;
        }

        /// <summary>
        /// 依使用者所使用的產品編號，產生該筆產品編號的Ddf 檔案
        /// </summary>
        /// <param name="productClass">產品類別，VFD=4,SOLRADEX=3,GMC=7,PLC=1</param>
        /// <param name="productCode">產品代號，ex:VFD-CP2000=2342</param>
        /// <param name="ddfVersion">ddf 版本號</param>
        public static IDeviceDescription CreateDDFByFullProductCode(string productClass, string productCode, string ddfVersion)
        {
            string path;
            DeviceModel device;

            // productClass is parsed as a hexadecimal byte, so 4 gives 4 and 1A gives 26; non-hex
            // text or a value above FF throws here. Together with productCode it forms the name
            // whose lookup returns both the path and the device entry.
            if (!DdfManager.TryGetDdfFilePath(DdfManager.GetDdfName((ProjectFile.Latest.ProductClassCode)Convert.ToByte(productClass, 16), productCode), out path, out device))
            {
                // Logged at Error level, because false selects Error in MsgWriteToLog, and the
                // caller gets null rather than an exception.
                MsgWriteToLog(false, "Cannot find the file " + path);
                return null;
            }

            // The subclass is chosen from the device entry's own product class, not from the
            // productClass argument; ddfVersion goes on to the base constructor's version choice.
            switch ((ProductClassCode)device.ProductClass)
            {
                case ProductClassCode.Plc:
                    return new PlcDdf(path, ddfVersion);
                case ProductClassCode.Tc:
                    return new TcDdf(path, ddfVersion);
                case ProductClassCode.Solradex:
                    return new SolradexDdf(path, ddfVersion);
                case ProductClassCode.Vfd:
                    return new VfdDdf(path, ddfVersion);
                case ProductClassCode.Gmc:
                    return new QuamevikDdf(path, ddfVersion);
                default:
                    // Any other product class throws rather than falling back to a plain
                    // DeviceDescription.
                    throw new NotImplementedException("Undefined DDF type " + path);
            }
        }

        #region Print Message

        /// <summary>
        /// 將訊息顯示於下方訊息視窗、寫入log檔案
        /// </summary>
        /// <param name="isNormalInfo">訊息為一般訊息(true)，加強顯示訊息(false)</param>
        /// <param name="errorMessage">錯誤訊息</param>
        /// <param name="ex">Exception代碼</param>
        private static void MsgWriteToLog(bool isNormalInfo, string errorMessage, Exception ex = null)
        {
            // Every message gets the DDF: prefix; true logs at Info level and false at Error
            // level, and both pass the exception along.
            errorMessage = "DDF: " + errorMessage;

            if (isNormalInfo)
            {
                LogService.Info(errorMessage, ex);
            }
            else if (!isNormalInfo)
            {
                LogService.Error(errorMessage, ex);
            }
            else if (ex == null)
            {
                LogService.Error(errorMessage);
            }
        }

        #endregion Print Message

        public BitmapImage GetImage(ImageType imageType)
        {
            // The image comes from DdfManager by QIPCode, not from the Parser.
            return DdfManager.GetDeviceImage(QIPCode, imageType);
        }

        /// <summary>
        /// 切換不同韌體版本的DDF
        /// </summary>
        /// <param name="newVersion">WriterKit提供的WriterKit版本號</param>
        public bool ChangeFirmwareVersion(string newVersion)
        {
            bool result = false;
            // Needs the FirmwareVersionList set by the constructor. Only CurrentVersion changes:
            // later Parser reads use the new version, while the section properties and any cached
            // corner content keep the earlier version's data. An unlisted version changes nothing
            // and returns false.
            if(FirmwareVersionList.Contains( newVersion))
            {
                CurrentVersion = newVersion;
                result = true;
            }
            return result;

        }

        public XElement ReadCommunicationData(LanguageType languageType = LanguageType.EN_US)
        {
            try
            {
                XElement communicationData;
                Parser.GetNodeContentByXpath(CurrentVersion, COMMUNICATION_XPATH, out communicationData, languageType);

                // A null result skips the log, because the null-conditional chain gives null and
                // null == 0 is false; only an element with no children logs the Info message.
                // Either way the element or null is returned.
                if (communicationData?.Elements()?.Count() == 0)
                {
                    string msg = "[DeviceDescription]: ReadCommunicationData - Data is empty. " + Product?.ProdType;
                    MsgWriteToLog(true, msg);
                }

                return communicationData;
            }
            catch (Exception ex)
            {
                // Any exception thrown inside the try is logged at Error level with the product
                // type, and the caller gets null.
                string msg = "[DeviceDescription]: ReadCommunicationData Error. " + Product?.ProdType;
                MsgWriteToLog(false, msg, ex);
                return null;
            }
        }
        public CommunicationInfo ReadCommunicationInfo(LanguageType languageType = LanguageType.EN_US)
        {
            CommunicationInfo communicationInfo;
            // Unlike the XElement readers, this has no try/catch, so Parser exceptions reach the
            // caller.
            Parser.GetCommunicationInfo(CurrentVersion, out communicationInfo, languageType);
            return communicationInfo;
        }
        public XElement ReadParameterData(LanguageType languageType = LanguageType.EN_US)
        {
            try
            {
                XElement parameterData;
                // Uses the same empty check, logging and null-on-exception handling as
                // ReadCommunicationData.
                Parser.GetAllParamofGroupContent(CurrentVersion, out parameterData, languageType);

                if (parameterData?.Elements()?.Count() == 0)
                {
                    string msg = "[DeviceDescription]: ReadParameterData - Data is empty. " + Product?.ProdType;
                    MsgWriteToLog(true, msg);
                }

                return parameterData;
            }
            catch (Exception ex)
            {
                string msg = "[DeviceDescription]: ReadParameterData Error. " + Product?.ProdType;
                MsgWriteToLog(false, msg, ex);
                return null;
            }
        }
        /// <summary>
        /// 提供參數功能資訊
        /// </summary>
        /// <param name="languageType"></param>
        /// <returns></returns>
        public XElement ReadFFTP01ParameterData(LanguageType languageType = LanguageType.EN_US)
        {
            
            try
            {
                XElement parameterData;
                // Same flow as ReadParameterData, but through the Parser's FFTP01 method.
                Parser.GetFFTP01AllParamofGroupContent(CurrentVersion, out parameterData, languageType);

                if (parameterData?.Elements()?.Count() == 0)
                {
                    string msg = "[DeviceDescription]: ReadParameterData - Data is empty. " + Product?.ProdType;
                    MsgWriteToLog(true, msg);
                }

                return parameterData;
            }
            catch (Exception ex)
            {
                string msg = "[DeviceDescription]: ReadParameterData Error. " + Product?.ProdType;
                MsgWriteToLog(false, msg, ex);
                return null;
            }
        }

        public XElement ReadOscilloscopeData(LanguageType languageType = LanguageType.EN_US)
        {
            try
            {
                XElement oscilloscopeinfo;
                // Same null, empty and exception handling as ReadCommunicationData, applied to the
                // node at OSCILLOSCOPE_XPATH.
                Parser.GetNodeContentByXpath(CurrentVersion, OSCILLOSCOPE_XPATH, out oscilloscopeinfo, languageType);

                if (oscilloscopeinfo?.Elements()?.Count() == 0)
                {
                    string msg = "[DeviceDescription]: ReadOscilloscopeData - Data is empty. " + Product?.ProdType;
                    MsgWriteToLog(true, msg);
                }

                return oscilloscopeinfo;
            }
            catch (Exception ex)
            {
                string msg = "[DeviceDescription]: ReadOscilloscopeData Error. " + Product?.ProdType;
                MsgWriteToLog(false, msg, ex);
                return null;
            }
        }

        public XElement ReadMonitorData(LanguageType languageType = LanguageType.EN_US)
        {
            try
            {
                XElement monitorInfo;
                // Same handling again, applied to the node at MONITOR_XPATH.
                Parser.GetNodeContentByXpath(CurrentVersion, MONITOR_XPATH, out monitorInfo, languageType);

                if (monitorInfo?.Elements()?.Count() == 0)
                {
                    string msg = "[DeviceDescription]: ReadMonitorData - Data is empty. " + Product?.ProdType;
                    MsgWriteToLog(true, msg);
                }

                return monitorInfo;
            }
            catch (Exception ex)
            {
                string msg = "[DeviceDescription]: ReadMonitorData Error. " + Product?.ProdType;
                MsgWriteToLog(false, msg, ex);
                return null;
            }
        }

        /// <summary>
        /// Cache for GetCornerContent; it stays null until a Parser call fills it.
        /// </summary>
        private CornerContent cornerContent;

        public CornerContent GetCornerContent()
        {
            // Read once, for the CurrentVersion in effect at that moment, and reused afterwards;
            // if the Parser leaves it null, the next call tries again.
            if (cornerContent == null)
                Parser.GetUserDefineCorner(CurrentVersion, out cornerContent);

            return cornerContent;
        }

        public bool IsCornerBaseDevice()
        {
            // Decided by DdfManager from QIPCode, not from the Parser.
            return DdfManager.IsCorner(QIPCode);
        }

        #region IDisposable Support

        /// <summary>
        /// Lets only the first Dispose call do the work; later calls do nothing.
        /// </summary>
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // The Parser is disposed and then cleared, so methods that call Parser must run
                // before Dispose.
                if (Parser != null)
                {
                    ((IDisposable)Parser)?.Dispose();
                    Parser = null;
                }

                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion IDisposable Support
    }

    /// <summary>
    /// Plain settable property holder with no behaviour in this class.
    /// </summary>
    public class OldDeviceInfo
    {
        public string CurrentVersion { get; set; }

        public string LatestVersion { get; set; }

        public string ProductCategory { get; set; }

        public string ProductClass { get; set; }

        public string ProductSeries { get; set; }

        public string ProductSubseries { get; set; }

        public string ProductType { get; set; }
        #region 增加匯出QIP所需產品號碼
        public string ProductCode { get; set; }
        public string ProductClassCode { get; set; }
        #endregion
    }
}
