/*
 * Turns a VFD device into a library project device. The constructor tags the library information
 * with the "VFD" series. Only when the device has a PLC function does it create the
 * ProgrammingLibrary and hook it into the programming project's tree-node and view managers.
 * ConfigureTreeNodes builds the device node and, under the same condition, hangs the library,
 * image, global variable and function block nodes below it. LoadProgrammingXml restores the name,
 * ID, project and library data from saved XML, and the Add images node opens the library's
 * LibImages folder in Explorer.
 */
using Path = System.IO.Path;
using Directory = System.IO.Directory;
using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Modules.TreeNodes;
using PelreLin.DranoVel.Programming.Project.Library;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Programming.Project.UI.ViewManager;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.Vfd.GUI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.IspProgramming.Project.UI;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Base;
using PelreLin.DranoVel.Programming.LibraryDeveloper.Interface;

namespace PelreLin.DranoVel.Vfd.Device
{
    using PelreLin.DranoVel.UIFramework;

    public class VfdLibrary : VfdDevice, ILibraryDevice
    {
        /// <summary>
        /// Stays null unless HasPlcFunction was true in the constructor, and Library returns it as
        /// it is.
        /// </summary>
        ProgrammingLibrary programmingLibrary;
        ILibraryInformation information;

        public ILibraryObject Library
        {
            get
            {
                return programmingLibrary;
            }
        }

        public ILibraryInformation LibraryInfomation
        {
            get
            {
                return information;
            }
        }
        /// <summary>
        /// Leaves information and programmingLibrary null, so GetImageFolderPath and the two
        /// properties give nothing useful after this constructor.
        /// </summary>
        public VfdLibrary()
        {
        }

        public VfdLibrary(VfdDdf ddf, ILibraryInformation information)
            :base(ddf)
        {
            this.information = information;
            // Overwrites any Series already set on the passed information object.
            this.information.Series = "VFD";
            if (HasPlcFunction)
            {
                // The library is created first, because the POU tree manager and the two
                // project-info managers below are all given it.
                programmingLibrary = new ProgrammingLibrary(information, ProgrammingProjectFunction.ProgrammingProject, ProgrammingProjectFunction.ProgrammingProject.LibraryManager, null);
                ProgrammingProjectFunction.PouTreeNodeManager.libProjectLibrary = this.programmingLibrary;

                ProgrammingProjectFunction.ProjectInfoViewManager = new ProjectInfoViewManager(ProgrammingProjectFunction, programmingLibrary);
                ProgrammingProjectFunction.ProjectInfoTreeNodeManager = new ProjectInfoTreeNodeManager(ProgrammingProjectFunction, programmingLibrary);
                ProgrammingProjectFunction.ProgrammingProject.TaskManager.TaskList.Clear();

                (DeviceTreeNode as TreeNodeItem).ExtensionName = "(" + DDF.Product.ProdSubseries + ")";

                (this.ProgrammingProjectFunction.PouViewManager as IspProgramming.Project.UI.VfdPouViewManager).IsVfdLibrary = true;
                // A VFD library hides function blocks and functions in the instruction wizard.
                this.Programming.InstructionWizardManager.HideFunctionBlock = true;
                this.Programming.InstructionWizardManager.HideFunction = true;
            }
        }

        public List<string> GetSeriesList()
        {
            // Asks Programming for device types limited to the "VFD" series, with empty strings
            // for the first two arguments.
            return Programming.GetDeviceType(string.Empty, string.Empty, new List<string> { "VFD" });
        }

        public override bool EnableBackupRestore
        {
            get
            {
                return false;
            }
        }

        protected override DeviceTreeNode ConfigureTreeNodes()
        {
            DeviceTreeNode libTreeNode = null;

            // The node is created with the VFD icon and its display name as text, then gets the
            // library context menu and is made renamable.
            libTreeNode = new DeviceTreeNode(this, @"/PelreLin.DranoVel.PI;component/Resources/Images/Network/ProductList/NWC_ProdList_VFD_16x16.png");
            libTreeNode.DisplayContent = new TextBlock() { Text = libTreeNode.DisplayName };
            libTreeNode.ContextMenuViewModel = new VfdLibDeviceContextMenu(this, libTreeNode);

            libTreeNode.IsEnableRename = true;

            // The later assignment is guarded the same way and overwrites this value.
            if (DeviceDescription != null)
            {
                libTreeNode.ExtensionName = string.Format("({0})", DeviceDescription.Product.ProdType);
            }

            // Only devices with a PLC function get the programming subtree. The order matters: the
            // library manager, global variable and function block nodes are all attached to the
            // programming root node appended just before them.
            if (HasPlcFunction)
            {
                ProgrammingProjectFunction.ProjectInfoTreeNodeManager.AppendLibraryManagerNode(libTreeNode);

                // The Add images node sits directly under the device node.
                AppendAddLibImages(libTreeNode);

                ProgrammingProjectFunction.ProgrammingRootNodeManager.AppendProgrammingRootNode(libTreeNode);
                ProgrammingProjectFunction.LibraryTreeNodeManager.AppendLibraryManagerNode(ProgrammingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode);

                //Variable
                ProgrammingProjectFunction.GlobalVarTreeNodeManager.AppendProgrammingGlobalVarMotherNodes(this.ProgrammingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode);

                //PLCopen
                ProgrammingProjectFunction.PouTreeNodeManager.AppendFbPouMotherNode(this.ProgrammingProjectFunction.ProgrammingRootNodeManager.ProgrammingRootNode);
            }

            var iconPath = "pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Network/ProductList/NWC_ProdList_Controller_16x16.png";
            var img = string.IsNullOrEmpty(iconPath) ? null : new BitmapImage(new Uri(iconPath));
            // The glyph set here is the controller icon.
            libTreeNode.Glyph = img;

            if (DeviceDescription != null)
            {
                libTreeNode.ExtensionName = string.Format("({0})", DeviceDescription.Product.ProdType);
            }

            return libTreeNode;
        }


        #region AddImages
        protected void AppendAddLibImages(ITreeNodeItem baseNode)
        {
            // The non-breaking space keeps the label from breaking across lines. Double-clicking
            // the node runs OnAddImage.
            var node = TreeNodeItem.Create("Add\u00A0images", "/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_AddImage.ico");
            node.Key = "PRG_Add_Image";
            node.DoubleClick = OnAddImage;
            baseNode.Nodes.Add(node);
        }

        protected void OnAddImage()
        {
            // Creates the folder on first use, then starts Explorer with the folder path as its
            // argument, so that folder opens.
            string dir = GetImageFolderPath();
            if (!PelreLin.DranoVel.IO.File.IsExist_Folder(dir))
            {
                Directory.CreateDirectory(dir);
            }                

            var process = new Process()
            {
                StartInfo = { FileName = @"explorer.exe", Arguments = dir }
            };
            process.Start();
        }

        protected string GetImageFolderPath()
        {
            // For example, a FilePath of C:\Libs\Motor gives C:\Libs\Motor\LibImages.
            return Path.Combine(information.FilePath, "LibImages");
        }
        #endregion

        protected override void LoadProgrammingXml(XElement source)
        {
            // A missing Name or ID attribute gives null through the null-conditional access. The
            // ID is copied to the device info object and to the tree node, so all three agree
            // before the project is parsed.
            Name = source.Attribute("Name")?.Value;
            ID = source.Attribute("ID")?.Value;
            programmingProjectBase.DeviceInfoObject.ID = ID;
            DeviceTreeNode.ChangeContentID(ID);
            Programming.ParseProgrammingProject(source.Descendants("project").FirstOrDefault());

            XElement libraryXML = null;
            // Library data is read from the library element under the first VfdProgramming
            // element, with an information element as the fallback. When neither exists, the
            // library is left unparsed.
            libraryXML = source.Descendants("VfdProgramming").FirstOrDefault().Element("library");
            if (libraryXML == null)
            {
                libraryXML = source.Descendants("VfdProgramming").FirstOrDefault().Element("information");
            }
            if (libraryXML != null)
            {
                programmingLibrary.ParseXml(libraryXML);
            }
        }

        /// <summary>
        /// Adds a PLC function node under the device node, plus one subtree for each entry in
        /// plcToolList. Nothing is added when the list is null or empty.
        /// </summary>
        protected void AppendPlcFunctionNodeWith(DeviceTreeNode deviceNode)
        {
            if (plcToolList == null)
            {
                return;
            }            

            if (plcToolList.Count <= 0)
            {
                return;
            }             

            ITreeNodeItem plcFunctionBaseNode = null;

            plcFunctionBaseNode = deviceNode.AppendChildNode(ID.ToString(), string.Empty, null, string.Empty);

            plcFunctionBaseNode.Key = "BOP_PLC_FUNCTION";
            plcFunctionBaseNode.Glyph = new BitmapImage(new Uri("pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_PLC.ico"));

            foreach (string plcTabFunctionKey in plcToolList.Keys)
            {
                ITreeNodeItem childBaseNode = null;

                // The programming project, security, auxiliary and system error entries append
                // straight into the PLC function node. Every other entry first gets a child node
                // of its own.
                if ((plcTabFunctionKey == programmingProjectBase.NODE_NAME) ||
                    (plcTabFunctionKey == "SEC_Security") ||
                    (plcTabFunctionKey == PelreLin.DranoVel.Auxiliary.AuxiliaryTreeNode.NODE_NAME)
                    ||(plcTabFunctionKey == "CMS_SystemErrorInfo_TAB_NAME"))
                {
                    childBaseNode = plcFunctionBaseNode;
                }
                else
                {
                    childBaseNode = (plcFunctionBaseNode as TreeNodeItem).AppendChildNode(ID.ToString(), string.Empty, null, string.Empty);
                }

                if (plcToolList[plcTabFunctionKey] != null)
                {
                    plcToolList[plcTabFunctionKey].AppendTreeNode(childBaseNode);
                }
                else
                {
                    // A null tool is written to the error log, and the loop goes on with the next
                    // key.
                    WriteErrorLogMessage(true, true, ERROR_TITLE_NAME, "FunctionNode" + plcTabFunctionKey + " is null", null);
                }
            }
        }
    }
}
