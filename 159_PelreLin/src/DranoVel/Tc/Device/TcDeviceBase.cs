/*
 * Keeps a TC device in an encrypted XML file with the .tc extension. Save builds a document with a
 * TcDevice root and fills it through AppendDeviceXml: base content first, then product attributes
 * from DeviceDescription, then one child element per FunctionNode entry. The document is then
 * encrypted to disk. Load(string) decrypts the file and feeds each TcDevice element to
 * LoadDeviceXml, which hands every function its matching element through ParserXml.
 * GetLatestProjectDevice and Load(Project_Device) make the same round trip with project
 * structures, but only for the TCCommunication and ParameterSetting functions.
 */
using PelreLin.DIAStudio.IO;
using PelreLin.DranoVel.IO;
using PelreLin.DIAStudio.Interface;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.Tc.Product;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using System.Diagnostics;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Caliburn.Micro;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.Tc.GUI;
using PelreLin.DranoVel.ProjectFile.Latest;
using PelreLin.DranoVel.Product.Function;

namespace PelreLin.DranoVel.Tc.Device
{
    public abstract class TcDeviceBase : DeviceBase
    {
        /// <summary>
        /// Name of the root element that Save writes and that Load(string) searches for anywhere in
        /// the decrypted document.
        /// </summary>
        public const string NODE_NAME = "TcDevice";
        /// <summary>
        /// Appended by Load(string) when the path has no extension; Save writes the ".tc" suffix
        /// literally instead of using this constant.
        /// </summary>
        public const string FILE_EXTENSION = "tc";
        /// <summary>
        /// Prefix passed as ownTitle to WriteErrorLogMessage, so log lines from this class start
        /// with this tag.
        /// </summary>
        public const string ERROR_TITLE_NAME = "[TcDevice]";

        /// <summary>
        /// Set only by the constructor that takes a TcDdf; the parameterless constructor leaves it
        /// null.
        /// </summary>
        readonly TcDdf TcDdf;

        /// <summary>
        /// Created in InitialDevice by both constructors and returned by File; Load(string) changes
        /// its path when given a path without an extension.
        /// </summary>
        TcFile TcFile;

        public override IFileInfo File
        {
            get { return TcFile; }
        }

        protected TcDeviceBase() : base(true) { InitialDevice(); }

        protected TcDeviceBase(TcDdf ddf) : base(ddf, true)
        {
            TcDdf = ddf;
            InitialDevice();
        }

        private void InitialDevice()
        {
            TcFile = new TcFile(this);
        }

        #region override

        private bool disposedValue;
        /// <summary>
        /// The disposedValue flag makes repeated calls, including the one from the finalizer, run
        /// base.Dispose and GC.Collect only once.
        /// </summary>
        public override void Dispose()
        {
            if (!disposedValue)
            {
                base.Dispose();
                disposedValue = true;

                GC.Collect();
            }
        }

        ~TcDeviceBase()
        {
            Dispose();
        }

        /// <summary>
        /// Builds the device's tree node with its icon and glyph, shows the product type in
        /// parentheses as the extension name (ProdType "X" becomes "(X)"), and attaches the TC
        /// context menu.
        /// </summary>
        protected virtual DeviceTreeNode CreateDeviceMainNodes()
        {
            var tcDeviceNode = new DeviceTreeNode(this, "/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_Device.ico");

            tcDeviceNode.Glyph = (ImageSource)new BitmapImage(new Uri("pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Network/ProductList/NWC_ProdList_Controller_16x16.png"));

            tcDeviceNode.ExtensionName = string.Format("({0})", DeviceDescription.Product.ProdType);
            tcDeviceNode.ContextMenuViewModel = new TcDeviceContextMenu(tcDeviceNode);
            return tcDeviceNode;
        }

        #region Save

        /// <summary>
        /// 寫入本體XML檔
        /// </summary>
        /// <param name="source"></param>
        public override void AppendDeviceXml(XElement source)
        {
            // Base content is written first, then the description attributes, then one child
            // element per function.
            base.AppendDeviceXml(source);

            AppendDeviceInforXML(source);
            AppendDeviceToolsXML(source);
        }

        /// <summary>
        /// 產生專案檔資訊相關設定
        /// </summary>
        /// <param name="source"></param>
        protected virtual void AppendDeviceInforXML(XElement source)
        {
            // A null source writes nothing; a null DeviceDescription writes no attributes and only
            // logs an error.
            if (source != null)
            {
                if (DeviceDescription != null)
                {
                    source.Add(new XAttribute("CurrentVersion", DeviceDescription.CurrentVersion),
                       new XAttribute("ProductCode", DeviceDescription.Product.ProdCode),
                       new XAttribute("ProductClass", DeviceDescription.Product.ProdClassCode),
                       new XAttribute("ProductCategory", DeviceDescription.Product.ProdCate),
                       new XAttribute("ProductSeries", DeviceDescription.Product.ProdSeries),
                       new XAttribute("ProductType", DeviceDescription.Product.ProdType));
                }
                else
                {
                    WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "DeviceDescription is null");
                }
            }
        }

        /// <summary>
        /// 產生專案檔Item相關設定
        /// </summary>
        /// <param name="source"></param>
        protected virtual void AppendDeviceToolsXML(XElement source)
        {
            if (source != null)
            {
                // Each function key becomes a child element name, so keys must be valid XML names;
                // the element is added to source before the function fills it through AppendXml.
                List<string> list = FunctionNode.Keys.ToList();
                foreach (string item in list)
                {
                    XElement node = new XElement(item);
                    source.Add(node);
                    FunctionNode[item].AppendXml(node);
                }
            }
        }
        #endregion Save
        /// <summary>
        /// 儲存Tc檔
        /// </summary>
        /// <param name="fold"></param>
        /// <param name="filename"></param>
        public virtual void Save(string fold, string filename)
        {
            // The two strings are joined with no separator, so fold must already end with one.
            Save(fold + filename);
        }
        public virtual void Save(string fullPath)
        {
            try
            {

                // The document is built in memory and written only through
                // CryptionService.EncryptXml, to fullPath with ".tc" appended even if fullPath
                // already has an extension.
                XDocument xDoc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XComment("Tc device file"));
                XElement root = new XElement(NODE_NAME);
                xDoc.Add(root);

                AppendDeviceXml(root);

                CryptionService.EncryptXml(xDoc, fullPath + ".tc", null);
            }
            catch (Exception e)
            {
                // Failures are recorded and swallowed, so callers get neither an exception nor a
                // return value telling them the save failed.
                ErrorProcessor.Record(e);
            }
        }

        public override Project_Device GetLatestProjectDevice()
        {
            var liteData = base.GetLatestProjectDevice();

            liteData.IsNotLoadFromXML = true;
            liteData.IsProgrammingNotLoadFromXML=true;

            //Device 會有不同的子project Function apeend進去
            foreach (var item in FunctionNode)
            {
                // Only the TCCommunication and ParameterSetting functions are copied into the
                // project data; each structure is cast to the matching project type, which throws
                // if it is another type, and other keys are skipped.
                switch (item.Key)
                {
                    case "TCCommunication":
                        liteData.Communication = (Project_Communication)item.Value.GetLatestProjectStructure();
                        break;
                    case "ParameterSetting":
                        liteData.ParameterSetting = (Project_ParameterSetting)item.Value.GetLatestProjectStructure();
                        break;
                    default:
                        break;
                }
            }
            return liteData;
        }

        /// <summary>
        /// 讀取Tc檔
        /// </summary>
        /// <param name="fullPath"></param>
        public override void Load(string fullPath)
        {
            string fixPath = fullPath;

            // For a path without an extension the file read is path + ".tc", while TcFile is given
            // the path without the extension.
            if (System.IO.Path.HasExtension(fullPath) == false)
            {
                fixPath += "." + FILE_EXTENSION;
                this.TcFile.ChangePath(fullPath);
            }

            // A missing file returns silently and leaves the device unchanged.
            if (System.IO.File.Exists(fixPath))
            {
                XDocument xDoc = CryptionService.DecryptXml(fixPath);

                #region XDoc
                // Every TcDevice element anywhere in the document is passed to LoadDeviceXml; a
                // decrypted document with none is ignored without any report.
                if (xDoc != null && xDoc.Descendants(NODE_NAME).Count() > 0)
                {
                    foreach (XElement node in xDoc.Descendants(NODE_NAME))
                    {
                        LoadDeviceXml(node);
                    }
                }
                else if (xDoc == null)
                {
                    // Only a null decryption result is reported, both to the project exception
                    // manager and to the log.
                    Exception ex = new Exception("Get null from DecryptXml, File is incorrect.");
                    IoC.Get<IProjectExceptionManager>().AddException(NODE_NAME, ex);

                    WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "doc is null");
                }
                #endregion XDoc
            }
        }

        public override void Load(Project_Device projectDevice)
        {
            if (projectDevice == null)
            {
                throw new ArgumentNullException(nameof(projectDevice));
            }
            base.Load(projectDevice);

            // Both handled keys pass the whole projectDevice to the function's
            // LoadProjectStructure; other functions are not loaded here.
            foreach (var device in FunctionNode)
            {

                switch (device.Key)
                {
                    case "TCCommunication":
                        device.Value.LoadProjectStructure(projectDevice);
                        break;
                    case "ParameterSetting":
                        device.Value.LoadProjectStructure(projectDevice);
                        break;
                    default:
                        break;
                }
            }

            if (DeviceTreeNode != null)
                DeviceTreeNode.IsExpanded = true;
        }

        /// <summary>
        /// 開啟設備檔上Device路徑中檔案先讀出該設備檔上工具設定
        /// </summary>
        /// <param name="source"></param>
        public override void LoadDeviceXml(XElement source)
        {
            // Order is base device data, then the description (ParserDeviceInforXML has an empty
            // body), then each function's tools, and finally the node is expanded if it exists.
            base.LoadDeviceXml(source);

            ParserDeviceInforXML(source);
            LoadDeviceToolsXML(source);

            if (DeviceTreeNode != null)
                DeviceTreeNode.IsExpanded = true;
        }

        /// <summary>
        /// 分析Xml簡單參數
        /// </summary>
        /// <param name="source"></param>
        public void ParserDeviceInforXML(XElement source)
        {
        }

        public void LoadDeviceToolsXML(XElement source)
        {
            if (source != null)
            {
                //建立樹狀節點
                InitialTreeNodeForNodeLoadFile();

                //使用Function本身的Parse同步功能及函數
                List<string> list = FunctionNode.Keys.ToList();
                foreach (string item in list)
                {
                    // Descendants searches the whole subtree and takes the first element named
                    // after the key; when none exists, ParserXml receives null. This local name
                    // hides the FunctionNode property, hence this.FunctionNode on the next line.
                    XElement FunctionNode = source != null ? source.Descendants(item).FirstOrDefault() : null;
                    this.FunctionNode[item].ParserXml(FunctionNode);
                }
            }
        }

        /// <summary>
        /// 建立樹狀節點
        /// </summary>
        void InitialTreeNodeForNodeLoadFile()
        {
            // The body only reads DeviceTreeNode, so any node creation depends on that property's
            // getter.
            var temp = DeviceTreeNode;
        }

        public static void WriteErrorLogMessage(bool needWriteToLogFile, bool needWriteToDebug, string ownTitle = "", string otherMessage = "", Exception ex = null)
        {
            // Frame 1 is the caller, so a call from AppendDeviceInforXML yields
            // "[TcDevice]TcDeviceBase/AppendDeviceInforXML DeviceDescription is null", with no
            // space after the title.
            var temp = new StackTrace();
            MethodBase method = temp.GetFrame(1).GetMethod();
            string error = ownTitle + method.ReflectedType.Name + "/" + method.Name + " " + otherMessage;

            // Nothing is written unless needWriteToLogFile is true; when ex is given it is passed
            // along to LogService.Error with the message.
            if (ex == null)
            {
                if (needWriteToLogFile == true)
                    LogService.Error(error);
            }
            else
            {
                if (needWriteToLogFile == true)
                    LogService.Error(error, ex);
            }
        }
        #endregion

    }
}
