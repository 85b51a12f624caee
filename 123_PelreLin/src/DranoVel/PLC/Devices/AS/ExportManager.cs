/*
 * Creates an export manager from a project factory, the project function and the device, and
 * builds the top-level folder layout of an export. The layout is a FolderLayout element with up to
 * three sections: the children of the program mother node, the children of the function block
 * mother node, and the children of this device's programming node. In each section, folders go
 * through the folder overload of AppendFolderXml only when they hold checked content. Direct DUT
 * and POU children become VirtualDut or VirtualPou elements when checked. The finished layout is
 * added to the given element as the last step.
 */
using PelreLin.DranoVel.Plc.Devices;
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.Product.Device.Options;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.Programming.Library.LibraryManager;
using PelreLin.DranoVel.Programming.LibraryDeveloper;
using PelreLin.DranoVel.Programming.Modules.General;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.UI.Function;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.Security;
using PelreLin.DranoVel.Security.Cryption;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Modules.WindowView;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Xml.Linq;
using Application = System.Windows.Application;
using MessageBox = System.Windows.Forms.MessageBox;
using MessageBoxImage = System.Windows.MessageBoxImage;
using UserControl = System.Windows.Controls.UserControl;

namespace PelreLin.DranoVel.Plc.Devices.AS
{
    public partial class ExportManager
    {
        #region constructor
        /// <summary>
        /// The factory is called once per export to get the project that selected items are copied
        /// into; the device supplies the tree in which node IDs are looked up.
        /// </summary>
        public ExportManager(Func<ProgrammingProject> createProgrammingProject, ProgrammingProjectFunction programmingProjectFunction, IDevice device)
        {
            this.createProgrammingProject = createProgrammingProject;
            this.programmingProjectFunction = programmingProjectFunction;
            this.device = device;
        }
        #endregion
        #region method
        private void AppendFolderXml(PouTreeNodeManager pouTreeNodeManager, XElement source, string deviceName, IEnumerable<Node> exportList)
        {
            ITreeViewManager treeViewManager = Caliburn.Micro.IoC.Get<ITreeViewManager>();
            var treeNodeItemCol = treeViewManager.TreeNodeItems;

            ITreeNodeItem treeNodeItem = null;

            XElement rootXElement = new XElement("FolderLayout");

            // A section element is added whenever its mother node exists, even if none of its
            // children end up checked.
            if (pouTreeNodeManager.ProgMotherNode != null)
            {
                XElement programXElement = new XElement("ProgramNode");
                rootXElement.Add(programXElement);
                // Only direct children are walked here; deeper levels are reached through the
                // folder overload.
                foreach (var item in pouTreeNodeManager.ProgMotherNode?.Nodes)
                {
                    if (item is FolderTreeNode)
                    {
                        if (IsFolderContainCheckedPou(item as FolderTreeNode, exportList))
                        {
                            // Folder content is nested under the program section element, one
                            // VirtualFolder per level that holds checked content.
                            AppendFolderXml(item as FolderTreeNode, programXElement, exportList);
                        }
                    }
                    else
                    {
                        // Leaves are matched first and then sorted by type; a checked node that is
                        // neither a DUT nor a POU adds nothing.
                        if (IsNodeInExportListAndChecked(item.ContentId, exportList))
                        {
                            if (item is DutTreeNode)
                            {
                                // Leaf elements have the same shape as in the folder overload:
                                // name and content ID only.
                                XElement dutXElement = new XElement("VirtualDut");
                                dutXElement.Add(new XAttribute(PLCopenXMLTag.Name, item.EditName));
                                dutXElement.Add(new XAttribute(PLCopenXMLTag.GlobalID, item.ContentId));
                                programXElement.Add(dutXElement);
                            }
                            else if (item is PouTreeNode)
                            {
                                XElement pouXElement = new XElement("VirtualPou");
                                pouXElement.Add(new XAttribute(PLCopenXMLTag.Name, item.EditName));
                                pouXElement.Add(new XAttribute(PLCopenXMLTag.GlobalID, item.ContentId));
                                programXElement.Add(pouXElement);
                            }
                        }
                    }
                }
            }

            // The function block section follows the same rules as the program section above.
            if (pouTreeNodeManager.FbMotherNode != null)
            {
                XElement fbXElement = new XElement("FBNode");
                rootXElement.Add(fbXElement);
                foreach (var item in pouTreeNodeManager.FbMotherNode?.Nodes)
                {
                    if (item is FolderTreeNode)
                    {
                        if (IsFolderContainCheckedPou(item as FolderTreeNode, exportList))
                        {
                            AppendFolderXml(item as FolderTreeNode, fbXElement, exportList);
                        }
                    }
                    else
                    {
                        if (IsNodeInExportListAndChecked(item.ContentId, exportList))
                        {
                            if (item is DutTreeNode)
                            {
                                XElement dutXElement = new XElement("VirtualDut");
                                dutXElement.Add(new XAttribute(PLCopenXMLTag.Name, item.EditName));
                                dutXElement.Add(new XAttribute(PLCopenXMLTag.GlobalID, item.ContentId));
                                fbXElement.Add(dutXElement);
                            }
                            else if (item is PouTreeNode)
                            {
                                XElement pouXElement = new XElement("VirtualPou");
                                pouXElement.Add(new XAttribute(PLCopenXMLTag.Name, item.EditName));
                                pouXElement.Add(new XAttribute(PLCopenXMLTag.GlobalID, item.ContentId));
                                fbXElement.Add(pouXElement);
                            }

                        }
                    }
                }
            }


            // The programming node is looked up by key name together with the device name, so only
            // the given device's node is used.
            treeNodeItem = pouTreeNodeManager.GetNodeByKeyNameAndDeviceName("PRG_Programming", deviceName);
            if (treeNodeItem != null)
            {
                // This section uses the element name FBNode and comes after the program and
                // function block sections.
                XElement programXElement = new XElement("FBNode");
                rootXElement.Add(programXElement);
                // An existing node with no children still yields an empty section element.
                foreach (var item in treeNodeItem?.Nodes)
                {
                    if (item is FolderTreeNode)
                    {
                        if (IsFolderContainCheckedPou(item as FolderTreeNode, exportList))
                        {
                            AppendFolderXml(item as FolderTreeNode, programXElement, exportList);
                        }
                    }
                    else
                    {
                        // Same leaf rule as the other sections: the ID is matched first, then the
                        // type decides the element.
                        if (IsNodeInExportListAndChecked(item.ContentId, exportList))
                        {
                            if (item is DutTreeNode)
                            {
                                XElement dutXElement = new XElement("VirtualDut");
                                dutXElement.Add(new XAttribute(PLCopenXMLTag.Name, item.EditName));
                                dutXElement.Add(new XAttribute(PLCopenXMLTag.GlobalID, item.ContentId));
                                programXElement.Add(dutXElement);
                            }
                            else if (item is PouTreeNode)
                            {
                                XElement pouXElement = new XElement("VirtualPou");
                                pouXElement.Add(new XAttribute(PLCopenXMLTag.Name, item.EditName));
                                pouXElement.Add(new XAttribute(PLCopenXMLTag.GlobalID, item.ContentId));
                                programXElement.Add(pouXElement);
                            }

                        }
                    }
                }
            }
            // Attached to the source only at the end, so the layout element already holds all its
            // sections.
            source.Add(rootXElement);
        }
        #endregion
    }
}
