/*
 * Turns a DVP device into a library project that exposes a ProgrammingLibrary. The two-argument
 * constructor builds that library and shares it with the project's POU, DUT and project-info
 * managers. Tree building runs ConfigureTreeNodes, which creates the main node, hangs the
 * programming nodes under it, then sets its icon and label. AppendDeviceXml and LoadDeviceXml
 * write and read the device info, the programming project and the library element. Load decrypts a
 * .plc file and passes each matching element to LoadDeviceXml.
 */
using PelreLin.DIAStudio.Interface;
using PelreLin.DranoVel.Plc.Devices.DVP.Options;
using PelreLin.DranoVel.Plc.Modules.Menu;
using PelreLin.DIAStudio.Product;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.Programming.Library;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.UI;
using PelreLin.DranoVel.Programming.Project.UI.Option;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.VariableTable;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using Directory = System.IO.Directory;
using File = PelreLin.DranoVel.IO.File;
using IOManage = PelreLin.DranoVel.UIFramework.UIFrameworkManager;

namespace PelreLin.DranoVel.PLC
{
    /// <summary>
    /// Backup and restore are turned off, and HasPlcFunction is always true for this device.
    /// </summary>
    public class DvpLibrary : DVP, ILibraryDevice
    {
        /// <summary>
        /// Set only in the two-argument constructor. The parameterless constructor leaves it and
        /// information null, so members that use them expect the other constructor to have run.
        /// </summary>
        private ProgrammingLibrary programmingLibrary;
        private ILibraryInformation information;

        public ILibraryObject Library => programmingLibrary;

        public bool HasPlcFunction => true;

        /// <summary>A library made on a DVP model carries the DVP family's code.</summary>
        public override PelreLin.DranoVel.PLC.Product.PlcDeviceTypeCode DeviceTypeCode => PelreLin.DranoVel.PLC.Product.PlcDeviceTypeCode.DVP;

        public ILibraryInformation LibraryInfomation => information;

        public override bool EnableBackupRestore => false;

        #region 建構子

        /// <summary>
        /// Leaves programmingLibrary and information unset.
        /// </summary>
        public DvpLibrary()
            : base()
        {
        }
        public DvpLibrary(PlcDdf ddf, ILibraryInformation information)
            : base(ddf)
        {
            this.information = information;
            // Changes the caller's information object in place, replacing its Series with the DDF
            // product series.
            this.information.Series = DDF.Product.ProdSeries;

            // The managers below receive this one instance, so POU, DUT and project-info views all
            // work on the same library.
            programmingLibrary = new ProgrammingLibrary(information, ProgrammingProjectFunction.ProgrammingProject, ProgrammingProjectFunction.ProgrammingProject.LibraryManager, null);
            ProgrammingProjectFunction.PouTreeNodeManager.libProjectLibrary = programmingLibrary;
            ProgrammingProjectFunction.DutTreeNodeManager.libProjectLibrary = programmingLibrary;
            ProgrammingProjectFunction.ProjectInfoViewManager = new ProjectInfoViewManager(ProgrammingProjectFunction, programmingLibrary);
            ProgrammingProjectFunction.ProjectInfoTreeNodeManager = new ProjectInfoTreeNodeManager(ProgrammingProjectFunction, programmingLibrary);
            ProgrammingProjectFunction.ProgrammingProject.TaskManager.TaskList.Clear();

            // Two product types get a family label. Any other type falls back to the series; for
            // example, series DVP-X gives "(DVP-X)".
            if (DDF.Product.ProdType.Equals("DVP-ES3"))
            {
                DeviceTreeNode.ExtensionName = "(DVP-E)";
            }
            else if (DDF.Product.ProdType.Equals("DVP-SV3"))
            {
                DeviceTreeNode.ExtensionName = "(DVP-S)";
            }
            else
            {
                DeviceTreeNode.ExtensionName = "(" + DDF.Product.ProdSeries + ")";
            }
        }

        #endregion

        #region Method

        /// <summary>
        /// Asks GetDeviceType for the DVP family, with an empty first argument and null as the
        /// third.
        /// </summary>
        public List<string> GetSeriesList()
        {
            return GetDeviceType(string.Empty, "DVP", null);
        }

        /// <summary>
        /// 取得PouOption
        /// </summary>
        /// <returns></returns>
        protected override IPouOptionManager GetPouOptionManager()
        {
            // The option manager is keyed by both the product type and the series of this DDF.
            return new DvpLibPouOptionManager(DDF.Product.ProdType, DDF.Product.ProdSeries);
        }

        /// <summary>
        /// 生成該裝置的樹跟節點
        /// </summary>
        /// <returns>裝置樹跟節點，傳回null則不建立</returns>
        protected override DeviceTreeNode CreateDeviceMainNodes()
        {
            // ConfigureTreeNodes later replaces this node's Glyph and ExtensionName, so the values
            // set here are not the final ones.
            DeviceTreeNode node = new DeviceTreeNode(this, "/PelreLin.DIAStudio.PI;component/Resources/Images/Platform/BOP_Device.ico", null, null);

            node.ExtensionName = "(" + DDF.Product.ProdType + ")";

            // The context menu is the library-device menu, built from this node and
            // deviceInfoObject.
            node.ContextMenuViewModel = new PlcLibDeviceTreeNodeMenu(node, deviceInfoObject);
            return node;
        }

        public override void Compile()
        {
            // Compiling a library only runs checks. Cached variable addresses are cleared first.
            // If the active document implements IPreCheck, its PreCompileHandler runs before
            // AllCheck.
            ProgrammingProjectFunction?.VarAddressManager?.CleanVarAddrCache();
            (UIFrameworkManager.LayoutManager.CurrentDocument as IPreCheck)?.PreCompileHandler();
            ispCompilationFunction.AllCheck();
        }

        /// <summary>
        /// 配置樹狀結構
        /// </summary>
        /// <returns>傳回建立好的DeviceTreeNode</returns>
        protected override DeviceTreeNode ConfigureTreeNodes()
        {
            // Order matters: the node is created, the programming children are appended, then the
            // icon and label overwrite what CreateDeviceMainNodes set.
            DeviceTreeNode mainNode = CreateDeviceMainNodes();
            InitialProgrammingTreeNode(mainNode);

            string icon = "pack://application:,,,/PelreLin.DIAStudio.PI;component/Resources/Images/Network/ProductList/NWC_ProdList_Controller_16x16.png";
            BitmapImage image = string.IsNullOrEmpty(icon) ? null : new BitmapImage(new Uri(icon));
            mainNode.Glyph = image;

            // The label comes from DeviceDescription's product type; for example, DVP-ES3 gives
            // "(DVP-ES3)".
            mainNode.ExtensionName = string.Format("({0})", DeviceDescription.Product.ProdType);
            return mainNode;
        }

        /// <summary>
        /// Initials the programming tree node.
        /// </summary>
        /// <param name="mainNode">The main node.</param>
        protected override void InitialProgrammingTreeNode(ITreeNodeItem mainNode)
        {
            // The library manager node, the Add images node and the programming root are added to
            // mainNode in that order. The library, global variable, DUT and function-block POU
            // nodes then go under ProgrammingRootNode, so AppendProgrammingRootNode must run
            // before they read it.
            ProgrammingProjectFunction.ProjectInfoTreeNodeManager.AppendLibraryManagerNode(mainNode);
            AppendAddLibImages(mainNode);
            ProgrammingProjectFunction.ProgrammingRootNodeManager.AppendProgrammingRootNode(mainNode);
            ProgrammingProjectFunction.LibraryTreeNodeManager.AppendLibraryManagerNode(ProgrammingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode);
            ProgrammingProjectFunction.GlobalVarTreeNodeManager.AppendProgrammingGlobalVarMotherNodes(ProgrammingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode);
            ProgrammingProjectFunction.DutTreeNodeManager.AppendDutMotherNode(ProgrammingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode);
            ProgrammingProjectFunction.PouTreeNodeManager.AppendFbPouMotherNode(ProgrammingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode);
        }

        /// <summary>
        /// The node's label uses a no-break space between its two words, and a double-click opens
        /// the library image folder.
        /// </summary>
        protected void AppendAddLibImages(ITreeNodeItem baseNode)
        {
            var LibImagesRootNode = TreeNodeItem.Create("Add\u00A0images", "/PelreLin.DIAStudio.PI;component/Resources/Images/Programming/PRG_AddImage.ico");
            LibImagesRootNode.Key = "PRG_Add_Image";
            LibImagesRootNode.DoubleClick = OnAddImage;
            baseNode.Nodes.Add(LibImagesRootNode);
        }

        /// <summary>
        /// Creates the LibImages folder if it is absent, then starts Explorer on it. The path is
        /// quoted so that a folder name with spaces stays one argument.
        /// </summary>
        protected void OnAddImage()
        {
            var path = GetImageFolderPath();
            if (!PelreLin.DranoVel.IO.File.IsExist_Folder(path))
            {
                Directory.CreateDirectory(path);
            }
            Process process = new Process()
            {
                StartInfo = {
                   FileName = "explorer.exe",    // 開啟檔案總管
                   Arguments = "\"" + path + "\""
               }
            };
            process.Start();
        }

        protected string GetImageFolderPath()
        {
            // Combines information.FilePath with LibImages; for example, "Lib" gives
            // "Lib\LibImages".
            return Path.Combine(information.FilePath, "LibImages");
        }

        protected override void InitialProgrammingRootNodeManager()
        {
            // Replaces the root node manager and creates a new POU tree node manager. Its
            // ProjectModified event is routed to ProgrammingModifiedEvent.
            ProgrammingProjectFunction.ProgrammingRootNodeManager = new ProgrammingRootNodeManager(DeviceOperationHolder, ProgrammingProjectFunction);

            ProgrammingProjectFunction.PouTreeNodeManager = new PouTreeNodeManager(ProgrammingProjectFunction, SecurityManager.SecurityData);
            ProgrammingProjectFunction.PouTreeNodeManager.ProjectModified += ProgrammingModifiedEvent;
        }

        /// <summary>
        /// 將該演算裝置資料儲存成 XML 格式
        /// </summary>
        /// <param name="source">XNode</param>
        public override void AppendDeviceXml(XElement source)
        {
            // Writes in a fixed order: device info, then the programming project, then the library
            // XML. LoadDeviceXml reads the project element and then the library element.
            AppendDeviceInforXML(source);
            source.Add(AppendProgrammingProject());
            source.Add(programmingLibrary.GenerateXml());
        }

        /// <summary>
        /// 將該演算裝置資料由 XML 格式讀回
        /// </summary>
        /// <param name="source">XNode</param>
        public override void LoadDeviceXml(XElement source)
        {
            // A missing Name or ID attribute sets that value to null. The ID is also copied to
            // deviceInfoObject and to the tree node.
            Name = source.Attribute("Name")?.Value;
            ID = source.Attribute("ID")?.Value;
            deviceInfoObject.ID = this.ID;
            DeviceTreeNode.ChangeContentID(ID);

            ParseProgrammingProject(source.Element("project"), false);

            XElement Information = null;
            // Prefers a library element and falls back to information. When neither exists, the
            // library is left as it was.
            Information = source.Element("library");
            if (Information == null)
            {
                Information = source.Element("information");
            }
            if (Information != null)
            {
                programmingLibrary.ParseXml(Information);
            }
        }

        /// <summary>
        /// Empty override, so no default variable worksheets are created for a library device.
        /// </summary>
        protected override void InitialDefaultVariableWorkSheets()
        {
        }

        public override void Load(string fullPath)
        {
            var tn = DeviceTreeNode;
            string fullName = fullPath;
            // A path with no extension gets .plc added, so MyLib becomes MyLib.plc. A path with
            // any other extension is used as it is.
            if (!Path.HasExtension(fullPath)) fullName += ".plc";
            // Nothing happens if the file does not exist.
            if (PelreLin.DranoVel.IO.File.IsExist_File(fullName))
            {
                XDocument xmlFile = null;
                try
                {
                    // A decryption failure is logged with the project exception manager rather
                    // than thrown. xmlFile then stays null and loading stops.
                    xmlFile = Security.Cryption.CryptionService.DecryptXml(fullName);
                }
                catch (Exception ex)
                {
                    IOManage.GetManager<IProjectExceptionManager>().AddException("LoadPlcFile", ex, false);
                }
                if (xmlFile != null)
                {
                    // Each descendant named NodeName is loaded in turn. With several matches, the
                    // last one's Name and ID are the ones kept.
                    foreach (XElement AsElement in xmlFile.Descendants(NodeName))
                    {
                        LoadDeviceXml(AsElement);
                    }
                }
            }
        }

        #endregion
    }
}
