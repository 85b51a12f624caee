/*
 * Represents an AS device that holds a reusable library instead of a runnable controller project.
 * The constructor builds a ProgrammingLibrary from the supplied library information, hands it to
 * the POU, DUT and project-info managers, and clears the task list. Tree setup adds a library
 * node, an "Add images" node that opens a LibImages folder, and a programming root holding
 * library, global-variable, DUT and function-block nodes. Saving writes device info, project and
 * library XML in that order, and Load decrypts a .plc file and replays each matching element
 * through LoadDeviceXml.
 */
using PelreLin.DranoVel.Plc.Devices.AS.Options;
using PelreLin.DranoVel.Plc.Modules.Menu;
using PelreLin.DranoVel.Product.DDF;
using System;
using PelreLin.DranoVel.UIFramework;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.UI.Option;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DIAStudio.Interface;
using PelreLin.DranoVel.Security;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.PLC
{
    using System.Xml.Linq;

    public class AsLibrary : AS, ILibraryDevice
    {
        private ProgrammingLibrary programmingLibrary;
        private ILibraryInformation information;

        /// <summary>
        /// The as cast yields null if programmingLibrary is unset, as after the parameterless
        /// constructor.
        /// </summary>
        public ILibraryObject Library
        {
            get
            {
                return this.programmingLibrary as ILibraryObject;
            }
        }

        public Boolean HasPlcFunction
        {
            get
            {
                return true;
            }
        }

        public ILibraryInformation LibraryInfomation
        {
            get
            {
                return this.information;
            }
        }

        /// <summary>
        /// Backup and restore is switched off for library devices.
        /// </summary>
        public override bool EnableBackupRestore
        {
            get { return false; }
        }

        /// <summary>
        /// Leaves information and programmingLibrary null.
        /// </summary>
        public AsLibrary() : base()
        {
        }
 
        public AsLibrary(PlcDdf ddf, ILibraryInformation information)
            : base(ddf)
        {
            this.information = information;
            // Series is copied from the product description before the library is built, so the
            // ProgrammingLibrary receives information that already carries it.
            this.information.Series = ((DeviceDescription)this.DDF).Product.ProdSeries;

            this.programmingLibrary = new ProgrammingLibrary(information, this.ProgrammingProjectFunction.ProgrammingProject, this.ProgrammingProjectFunction.ProgrammingProject.LibraryManager, (XElement)null);
            // The POU and DUT managers get the same library instance, so their edits and the
            // library's XML stay in step.
            this.ProgrammingProjectFunction.PouTreeNodeManager.libProjectLibrary = this.programmingLibrary;
            this.ProgrammingProjectFunction.DutTreeNodeManager.libProjectLibrary = this.programmingLibrary;
            this.ProgrammingProjectFunction.ProjectInfoViewManager = new ProjectInfoViewManager(ProgrammingProjectFunction, this.programmingLibrary);
            this.ProgrammingProjectFunction.ProjectInfoTreeNodeManager = new ProjectInfoTreeNodeManager(ProgrammingProjectFunction, this.programmingLibrary);
            // Existing tasks are removed from the project.
            this.ProgrammingProjectFunction.ProgrammingProject.TaskManager.TaskList.Clear();

            // Shows the product series in parentheses beside the device name.
            this.DeviceTreeNode.ExtensionName = "(" + ((DeviceDescription)this.DDF).Product.ProdSeries + ")";             
        }

        public List<String> GetSeriesList()
        {
            // Delegates to the inherited GetDeviceType with an empty first argument, "AS" and
            // null.
            return GetDeviceType(string.Empty, "AS", null);
        }

        protected override IPouOptionManager GetPouOptionManager()
        {
            return new AsLibPouOptionManager();
        }

        protected override DeviceTreeNode CreateDeviceMainNodes()
        {
            var deviceTreeNode = new DeviceTreeNode(this, "/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Device.ico", null, null){ExtensionName="(" + ((DeviceDescription)this.DDF).Product.ProdType + ")"};
            deviceTreeNode.ContextMenuViewModel = new PlcLibDeviceTreeNodeMenu(deviceTreeNode, this.deviceInfoObject);
            return deviceTreeNode;
        }

        public override void Compile()
        {
            // The variable address cache is cleared before any checks run, and both
            // null-conditionals skip the step when the function or manager is absent.
            this.ProgrammingProjectFunction?.VarAddressManager?.CleanVarAddrCache();
            (UIFrameworkManager.LayoutManager.CurrentDocument as VariableTable.IPreCheck)?.PreCompileHandler();
            // The open document, if it implements IPreCheck, runs its pre-compile handler first,
            // so the full check sees its current state.
            this.ispCompilationFunction.AllCheck();
        }

       protected override DeviceTreeNode ConfigureTreeNodes()
        {
            DeviceTreeNode mainNodes = this.CreateDeviceMainNodes();

            this.InitialProgrammingTreeNode(mainNodes);

           // The URI is a non-empty constant, so the glyph is always a BitmapImage.
           string imgIcon = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Network/ProductList/NWC_ProdList_Controller_16x16.png";
           (mainNodes as UIViewModelBase).Glyph = string.IsNullOrEmpty(imgIcon) ? null : new System.Windows.Media.Imaging.BitmapImage(new Uri(imgIcon));

            // Overwrites the extension with the product type, matching what CreateDeviceMainNodes
            // already set.
            mainNodes.ExtensionName = String.Format("({0})", this.DeviceDescription.Product.ProdType);

            return mainNodes;
        }

        protected override void InitialProgrammingTreeNode(ITreeNodeItem mainNode)
        {
            /** 第二層 **/
            ProgrammingProjectFunction.ProjectInfoTreeNodeManager.AppendLibraryManagerNode(mainNode);
            // Append order sets sibling order: library manager, then Add images, then the
            // programming root.
            this.AppendAddLibImages(mainNode);
            /** 第二層 **/
            ProgrammingProjectFunction.ProgrammingRootNodeManager.AppendProgrammingRootNode(mainNode);
            /** 第三層 **/
            ProgrammingProjectFunction.LibraryTreeNodeManager.AppendLibraryManagerNode(ProgrammingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode);
            // ProgrammingRootNode is read only after AppendProgrammingRootNode has run, and the
            // library, global-variable, DUT and FB POU nodes are added beneath it in that order.
            ProgrammingProjectFunction.GlobalVarTreeNodeManager.AppendProgrammingGlobalVarMotherNodes(ProgrammingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode);
            ProgrammingProjectFunction.DutTreeNodeManager  .AppendDutMotherNode                      (ProgrammingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode);
            ProgrammingProjectFunction.PouTreeNodeManager  .AppendFbPouMotherNode                    (ProgrammingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode);
        }

        protected void AppendAddLibImages(ITreeNodeItem baseNode)
        {
            // The no-break space keeps the two words of the label together.
            var addImg = TreeNodeItem.Create("Add\u00A0images", "/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddImage.ico", null, null, null);
            addImg.Key = "PRG_Add_Image";
            // Double-clicking the node runs OnAddImage.
            addImg.DoubleClick = this.OnAddImage;

            baseNode.Nodes.Add(addImg);

        }

        protected void OnAddImage()
        {
            string fp = this.GetImageFolderPath();
            // The folder is created on demand, so the first double-click still opens an existing
            // folder.
            if (!PelreLin.DranoVel.IO.File.IsExist_Folder(fp))
            {
                Directory.CreateDirectory(fp);
            }

            Process proc = new Process();
            proc.StartInfo.FileName = "explorer.exe";
            // Quoting passes a path that contains spaces to explorer.exe as one argument.
            proc.StartInfo.Arguments = "\"" + fp + "\"";
            proc.Start();
        }

        protected string GetImageFolderPath()
        {
            // For example, a FilePath of Libs\A gives Libs\A\LibImages.
            return Path.Combine(this.information.FilePath, "LibImages");
        }

        protected override void InitialProgrammingRootNodeManager()
        {         
            ProgrammingProjectFunction.ProgrammingRootNodeManager = new ProgrammingRootNodeManager(DeviceOperationHolder, ProgrammingProjectFunction);
            ProgrammingProjectFunction.PouTreeNodeManager = new PouTreeNodeManager(ProgrammingProjectFunction, SecurityManager.SecurityData);
            // Project modifications raised by the POU manager are forwarded to
            // ProgrammingModifiedEvent.
            ProgrammingProjectFunction.PouTreeNodeManager.ProjectModified += new EventHandler<PelreLin.DranoVel.Programming.Utility.EventArg.ProjectModifiedEventArgs>(this.ProgrammingModifiedEvent);
        }

        public override void AppendDeviceXml(XElement source)
        {
            this.AppendDeviceInforXML(source);
            source.Add(this.AppendProgrammingProject());
            // The library block is written last, after the device info and the project.
            source.Add(this.programmingLibrary.GenerateXml());
        }

        public override void LoadDeviceXml(XElement source)
        {
            // A missing Name or ID attribute leaves the property null.
            this.Name = source.Attribute("Name")?.Value;
            this.ID = source.Attribute("ID")?.Value;
            this.deviceInfoObject.ID = this.ID;

            // The new ID is passed to both deviceInfoObject and the tree node, so they match the
            // loaded device.
            this.DeviceTreeNode.ChangeContentID(this.ID);

            this.ParseProgrammingProject(source.Element("project"), false);
            var storeElement = default(XElement);
            // A "library" element is preferred and "information" is the fallback; if neither
            // exists, the library keeps its current state.
            storeElement = source.Element("library");
            if (storeElement == null) 
            {
                storeElement = source.Element("information");
            }
            if (storeElement != null) this.programmingLibrary.ParseXml(storeElement);
        }

        /// <summary>
        /// No default variable worksheets are created for a library device.
        /// </summary>
        protected override void InitialDefaultVariableWorkSheets() { return; }

        public override void Load(string fullPath)
        {
            var ts = this.DeviceTreeNode;

            string path = fullPath;

            // A bare name such as MyLib becomes MyLib.plc, while MyLib.lib stays unchanged.
            if (!System.IO.Path.HasExtension(fullPath))
            {
                path = $"{fullPath}.plc";
            }

            // If the file does not exist, nothing is loaded and no error is reported.
            if (PelreLin.DranoVel.IO.File.IsExist_File(path))
            {
                XDocument doc = null;

                try
                {
                    doc = PelreLin.DranoVel.Security.Cryption.CryptionService.DecryptXml(path, null);
                }
                catch (Exception ex)
                {
                    // A decryption failure is recorded under "LoadPlcFile" and leaves doc null, so
                    // nothing is loaded.
                    UIFrameworkManager.GetManager<IProjectExceptionManager>().AddException("LoadPlcFile", ex, false);
                }

                if (doc != null)
                {
                    // Every descendant named NodeName is loaded in turn, so a later match
                    // overwrites the name, ID and library state set by an earlier one.
                    foreach (XElement element in doc.Descendants(NodeName))
                    {
                        this.LoadDeviceXml(element);
                    }
                }
            }
        }
    }
}
