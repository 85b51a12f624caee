/*
 * Defines the PLC device type that reports PlcDeviceTypeCode.AH_PM, with PLCDeviceBase supplying
 * all real behaviour. The base CreateDeviceMainNodes helper builds its device tree. The
 * connection, run-state and device XML members forward unchanged to the base class.
 * ProgResourceList and AddressOptionManager return null, and the download, upload, import and
 * export overrides have empty bodies, so they leave the device and project as they were.
 */
using PelreLin.DranoVel.PLC.Devices;
using PelreLin.DranoVel.PLC.Product;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.Programming.Modules.General;
using PelreLin.DranoVel.Programming.Address.Option;
using System.Xml.Linq;
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.Compilation.Function.Resource;

namespace PelreLin.DranoVel.PLC
{
    /// <summary>
    /// AH 閉迴路脈波控制器
    /// </summary>
    public class AH_PM : PLCDeviceBase
    {
        /// <summary>
        /// A null result here means a caller must check before enumerating, or foreach will throw.
        /// </summary>
        public override IEnumerable<ProgResourceItem> ProgResourceList
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Returns null, so this device type offers no address options.
        /// </summary>
        public override IAddressOptionManager AddressOptionManager
        {
            get
            {
                return null;
            }
        }

        public override PlcDeviceTypeCode DeviceTypeCode
        {
            get
            {
                // The only device-specific value in this class, and it is what separates it from
                // AH_EMC and AH_PM.
                return PlcDeviceTypeCode.AH_PM;
            }
        }

        /// <summary>
        /// No initialisation code sets this, so it stays null until a caller assigns it.
        /// </summary>
        public override DownloadItem DownloadItem { get; set; }

        public override UploadItem UploadItem { get; set; }

        public AH_PM()
        {

        }

        /// <summary>
        /// The description object goes straight to the base constructor, and nothing else is
        /// initialised here.
        /// </summary>
        public AH_PM(PlcDdf ddf) : base(ddf)
        {

        }

        /// <summary>
        /// The tree is built only by the base helper, with nothing device-specific added.
        /// </summary>
        protected override DeviceTreeNode ConfigureTreeNodes()
        {
            return CreateDeviceMainNodes();
        }

        public override void Online()
        {
            base.Online();
        }

        public override void Offline()
        {
            base.Offline();
        }

        public override void StartDownloadToDevice()
        {

        }

        public override void StopDownloadToDevice()
        {

        }

        public override void StartUploadFromDevice()
        {

        }

        public override void StopUploadFromDevice()
        {

        }

        public override void InitialUploadItem()
        {

        }

        public override void InitialDownloadItem()
        {

        }

        public override void Run()
        {
            base.Run();
        }

        public override void Stop()
        {
            base.Stop();
        }

        public override void Shutdown()
        {
            base.Shutdown();
        }

        public override void Restart()
        {
            base.Restart();
        }

        public override void AppendDeviceXml(XElement source)
        {
            base.AppendDeviceXml(source);
        }

        public override void LoadDeviceXml(XElement source)
        {
            base.LoadDeviceXml(source);
        }

        /// <summary>
        /// Import and export requests are accepted and ignored here, and none of the arguments are
        /// read.
        /// </summary>
        public override void ImportToProjectTree(XDocument doc, IEnumerable<Node> importList)
        {

        }
        public override void ImportCsvToProjectTree(string filePath, IEnumerable<Node> importList)
        {

        }
        public override void ImportIspToProjectTree(XDocument doc, IEnumerable<Node> importList)
        {

        }
        public override void ImportToUserDefinedLibrary(IEnumerable<Node> importList, string fileName)
        {

        }
        public override void ImportFileToUserDefinedLibrary(string filePath)
        {

        }
        public override void ExportInProjectTree(IEnumerable<Node> exportList, string passowrd)
        {

        }
        public override void ExportFileInUserDefinedLibrary(IEnumerable<PLCLibraryItem> exportList)
        {

        }
    }
}
