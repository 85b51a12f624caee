/*
 * Library variant of the controller device. It wraps a ProgrammingLibrary built from
 * ILibraryInformation, wires it into the project's view and tree-node managers, clears the task
 * list and fixes the namespace. Saving replaces the base layout with product attributes,
 * programming XML and the library's own XML. Loading reads Name and ID, then the programming data,
 * then the "library" child. The tree root is built once and cached in controllerDeviceNode, and it
 * adds an "Add images" node that opens a LibImages folder in Explorer.
 */
using PelreLin.DranoVel.Communication.CommProcessMgr;
using Directory = System.IO.Directory;
using Path = System.IO.Path;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.UI.Utility.Menu;
using PelreLin.DranoVel.Quamevik.GUI;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Media.Imaging;
using System.Xml.Linq;

namespace PelreLin.DranoVel.QUAMEVIK.Device
{
    /// <summary>
    /// HasPlcFunction always returns false for this device type.
    /// </summary>
    public class QuamevikLibrary : QuamevikController, ILibraryDevice
    {
        /// <summary>
        /// Created only by the constructor that takes ILibraryInformation; the parameterless
        /// constructor leaves it null.
        /// </summary>
        ProgrammingLibrary programmingLibrary;
        ILibraryInformation information;

        public ILibraryObject Library
        {
            get { return this.programmingLibrary; }
        }

        public bool HasPlcFunction { get { return false; } }

        public ILibraryInformation LibraryInfomation
        {
            get
            {
                return this.information;
            }
        }
        /// <summary>
        /// information is not assigned on this path, so LibInfo receives null.
        /// </summary>
        public QuamevikLibrary() : base()
        {
            this.Programming.CompileFunction.LibInfo = this.information;
        }

        #region Save Data
        /// <summary>
        /// Unlike the base layout, category, series and type go on the device element, while
        /// version, code and class go into a DeviceDescription child. This method hides the base
        /// one instead of overriding it, so only this class's own AppendDeviceXml reaches it.
        /// </summary>
        protected virtual void AppendDeviceInforXML(XElement source)
        {
            if (source == null)
            {
                return;
            }

            if (this.DeviceDescription != null)
            {
                source.Add(
                            new XAttribute("ProductCategory", this.DeviceDescription.Product.ProdCate),
                            new XAttribute("ProductSeries", this.DeviceDescription.Product.ProdSeries),
                            new XAttribute("ProductType", this.DeviceDescription.Product.ProdType));

                var ddf = new XElement("DeviceDescription",
                                 new XAttribute("CurrentVersion", this.DeviceDescription.CurrentVersion),
                                 new XAttribute("ProductCode", this.DeviceDescription.Product.ProdCode),
                                 new XAttribute("ProductClass", this.DeviceDescription.Product.ProdClassCode));

                source.Add(ddf);

            }
            else
            {
                QuamevikDeviceBase.WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, otherMessage: "DeviceDescription is null", ex: null);
            }
           
        }
        #endregion
        /// <summary>
        /// information is dereferenced immediately, so it must not be null. Its Series is
        /// overwritten with the DDF product series.
        /// </summary>
        public QuamevikLibrary(QuamevikDdf ddf, ILibraryInformation information)
           : base(ddf)
        {
            this.information = information;
            this.information.Series = this.DDF.Product.ProdSeries;
            this.Programming.CompileFunction.LibInfo = this.information;


            // The library is created before the info view and tree managers, because both of them
            // take it as an argument.
            this.programmingLibrary = new ProgrammingLibrary(information, this.ProgrammingProjectFunction.ProgrammingProject, this.ProgrammingProjectFunction.ProgrammingProject.LibraryManager, null);
            this.ProgrammingProjectFunction.ProjectInfoViewManager = new ProjectInfoViewManager(this.ProgrammingProjectFunction, this.programmingLibrary);
            this.ProgrammingProjectFunction.ProjectInfoTreeNodeManager = new ProjectInfoTreeNodeManager(this.ProgrammingProjectFunction, this.programmingLibrary);

            // Leaves the programming project with no tasks.
            this.ProgrammingProjectFunction.ProgrammingProject.TaskManager.TaskList.Clear();
            this.ProgrammingProjectFunction.PouTreeNodeManager.libProjectLibrary = this.programmingLibrary;
            this.ProgrammingProjectFunction.DutTreeNodeManager.libProjectLibrary = this.programmingLibrary;

            // A null or empty NameSpace falls back to DefaultNameSpace, and the library is given
            // the same value.
            this.ProgrammingProjectFunction.ProgrammingProject.NameSpace = string.IsNullOrEmpty(information.NameSpace) ? information.DefaultNameSpace : information.NameSpace;

            this.programmingLibrary.NameSpace = this.ProgrammingProjectFunction.ProgrammingProject.NameSpace;
        }

        /// <summary>
        /// Builds the root only on the first call; later calls return the cached
        /// controllerDeviceNode.
        /// </summary>
        protected override DeviceTreeNode ConfigureTreeNodes()
        {
            if (this.controllerDeviceNode == null)
            {
                var root = this.CreateDeviceMainNodes();
                // Replaces the glyph and extension name set by CreateDeviceMainNodes with the
                // controller image and "(ProdType)".
                root.Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Network/ProductList/NWC_ProdList_Controller_16x16.png"));
                root.ExtensionName = string.Format("({0})", this.DeviceDescription.Product.ProdType);

                this.ProgrammingProjectFunction.ProjectInfoTreeNodeManager.AppendLibraryManagerNode(root);
                this.AppendAddLibImages(root);

                // 程式節點會添加在Device節點
                this.ProgrammingProjectFunction.ProgrammingRootNodeManager.AppendProgrammingRootNode(root);
                // Lib的LibraryManger必須在程式根節點之後添加
                this.ProgrammingProjectFunction.LibraryTreeNodeManager.AppendLibraryManagerNode(this.ProgrammingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode);

                // 介面的_mother_節點必須添加在程式根節點之後
                this.ProgrammingProjectFunction.PouTreeNodeManager.AppendInterfacePouMotherNode(this.ProgrammingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode);

                this.controllerDeviceNode = root;
            }

            return this.controllerDeviceNode as DeviceTreeNode;
        }

        /// <summary>
        /// The label uses a non-breaking space, and a double-click runs OnAddImage.
        /// </summary>
        protected void AppendAddLibImages( ITreeNodeItem baseNode)
        {
            var addImageNode = TreeNodeItem.Create(
                          "Add\u00A0images",
                          "/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddImage.ico"
                      );

            addImageNode.Key = "PRG_Add_Image";

            addImageNode.DoubleClick = this.OnAddImage;

            baseNode.Nodes.Add(addImageNode);
        }

        protected string GetImageFolderPath()
        {
            // The image folder is LibImages inside the library's FilePath.
            return Path.Combine(this.information.FilePath, "LibImages");
        }

        /// <summary>
        /// Creates the folder if it is missing, then opens it in Explorer. The path is quoted so
        /// that spaces in it survive as one argument.
        /// </summary>
        protected void OnAddImage()
        {
            var imagepath = GetImageFolderPath();
            if (!IO.File.IsExist_Folder(imagepath))
            {
                Directory.CreateDirectory(imagepath);
            }

            Process p = new Process();
            p.StartInfo.FileName = "explorer.exe";
            p.StartInfo.Arguments = "\"" + imagepath + "\"";
            p.Start();
        }

        /// <summary>
        /// Takes the product type from DDF rather than DeviceDescription and uses the library
        /// context menu, which also receives deviceInfoObject.
        /// </summary>
        protected override DeviceTreeNode CreateDeviceMainNodes()
        {
            DeviceTreeNode deviceTreeNode = new DeviceTreeNode(this, "/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_Device.ico", null, null)
            {
                ExtensionName = "(" + this.DDF.Product.ProdType + ")"
            };

            deviceTreeNode.ContextMenuViewModel = new QUAMEVIKLibDeviceTreeNodeMenu(deviceTreeNode, this.deviceInfoObject);

            return deviceTreeNode;
        }

        /// <summary>
        /// Does not call the base method, so the base attributes and per-tool elements are not
        /// written. Only product info, programming data and the library element are saved.
        /// </summary>
        public override void AppendDeviceXml(XElement source)
        {
            this.AppendDeviceInforXML(source);
            this.Programming.AppendXml(source);
            source.Add(this.programmingLibrary.GenerateXml());
        }

        public override void LoadDeviceXml(XElement source)
        {
            // A missing Name or ID attribute gives null.
            this.Name = source.Attribute("Name")?.Value;
            this.ID = source.Attribute("ID")?.Value;
            // The ID is passed on to the programming project's info object and the tree node
            // before parsing.
            this.ProgrammingProjectFunction.DeviceInfoObject.ID = this.ID;
            this.DeviceTreeNode.ChangeContentID(this.ID);

            this.Programming.ParserXml(source);
            // Element looks only at direct children, so a "library" element nested deeper is not
            // found and null is passed.
            this.programmingLibrary.ParseXml(source.Element("library"));
        }

        public List<string> GetSeriesList()
        {
            // Searches the device's own series together with MCS-QUAMEVIK.
            return this.Programming.GetDeviceType(string.Empty, string.Empty, new List<string>() { this.DeviceDescription.Product.ProdSeries, "MCS-QUAMEVIK" });
        }
    }
}
