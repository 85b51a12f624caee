/*
 * Builds the checkable tree of items offered for import from an XML document, as a subclass of the
 * generic import view model. AddChildren adds a program branch when the document has program
 * folders and always adds a function block branch, filling them through ReadProgramFile and
 * ReadFbFile. ReadFbFile reads either folder-content entries, rebuilding each entry's path as
 * nested folder nodes, or native POU elements listed flat. Every node built here is wired to the
 * same property-changed handler.
 */
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.UI.Utility;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Modules.General
{
    /// <summary>
    /// This viewModel is an instance of ImportFileViewModel.
    /// It is used to import an ISP file or a PLCopen file. 
    /// It can parse a native ISP structure from PLCopen Data.
    /// </summary> 
    public class ImportIspPouViewModel : ImportFileViewModel
    {
        /// <summary>
        /// Kind of data to import; starts as the PLCopen program tag and is replaced by the
        /// constructor argument.
        /// </summary>
        private string ImportData = PLCopenXMLTag.Program;

        /// <summary>
        /// ImportViewModel initialization 
        /// </summary>
        /// <param name="doc">Document to import</param>
        /// <param name="isLibraryProject">Whether the target is a library project</param>
        /// <param name="importData">Kind of data to import</param>
        public ImportIspPouViewModel(XDocument doc, bool isLibraryProject, string importData) : base(doc, isLibraryProject)
        {
            this.ImportData = importData;
        }

        /// <summary>
        /// Both branches of the second if add a function block node, so one is added for every
        /// document, even one without FBFolder elements.
        /// </summary>
        protected override void AddChildren(Node motherNode, XDocument doc)
        {
            string productName = doc.Root.Element(PLCopenXMLTag.FileHeader)?.Attribute(PLCopenXMLTag.ProductName)?.Value;
            if (doc.Descendants("ProgramFolder").Any())
            {
                // PRG file
                Node prg = new Node() { DisplayName = UIFrameworkManager.LanguageManager.GetString("PRG_Program"), NodeIsChecked = false, NodeIsEnabled = true };
                prg.PropertyChanged += MotherNode_PropertyChanged;
                motherNode.AddChildren(prg);
                ReadProgramFile(prg, doc);
            }
            if (doc.Descendants("FBFolder").Any())
            {
                // FB file
                Node fb = new Node() { DisplayName = UIFrameworkManager.LanguageManager.GetString("PRG_FunctionBlock"), NodeIsChecked = false, NodeIsEnabled = true };
                fb.PropertyChanged += MotherNode_PropertyChanged;
                motherNode.AddChildren(fb);
                ReadFbFile(fb, doc);
            }
            else
            {
                // FB file
                Node fb = new Node() { DisplayName = UIFrameworkManager.LanguageManager.GetString("PRG_FunctionBlock"), NodeIsChecked = false, NodeIsEnabled = true };
                fb.PropertyChanged += MotherNode_PropertyChanged;
                motherNode.AddChildren(fb);
                ReadFbFile(fb, doc);
            }
        }


        protected virtual void ReadFbFile(Node fbNode, XDocument doc)
        {
            // If the file has folder content
            var folder = doc.Descendants("FolderContent");
            if (folder != null && folder != null && folder.Count() > 0)
            {
                // For each POU in Folder
                foreach (XElement pou in folder)
                {
                    // Each entry's text is expected as at least three lines, ContentType,
                    // ContentName and ContentPath in that order, and Replace strips each line's
                    // key.
                    var data = pou.Value?.Trim().Split('\n');
                    string contentPath = data[0].Replace("ContentType=", string.Empty);
                    string displayName = data[1].Replace("ContentName=", string.Empty);
                    // A path such as /A/B/Timer splits into an empty first item followed by A, B
                    // and Timer, which is why the walk below starts at index 1.
                    string[] contentPaths = data[2].Replace("ContentPath=", string.Empty).Split('/');
                    // More than two items means at least one folder level: for /A/B/Timer, indices
                    // 1 and 2 become folders and index 3 the function block. A path like /Timer
                    // gives two items and puts the block straight under fbNode.
                    if (contentPaths.Length > 2)
                    {
                        Node parent = fbNode;
                        for (int i = 1; i < contentPaths.Length; i++)
                        {
                            if (i < contentPaths.Length - 1)
                            {
                                Node folderNode;
                                // The search covers only the direct folder children of parent,
                                // so a same-named node elsewhere is never returned as the folder.
                                if (isNodeExist(parent, contentPaths[i], out folderNode) == false)
                                {
                                    // Missing folders are created on demand, so entries that share
                                    // a path prefix end up under the same folder nodes.
                                    parent = CreateFolderNode(parent, contentPaths[i]);
                                }
                                else
                                {
                                    parent = folderNode;
                                }
                            }
                            else
                            {
                                // The last path item is the block name; filterTipString drops a
                                // trailing bracketed tip before it is stored as NodeName, while
                                // the display name comes from ContentName.
                                CreateFbNode(parent, displayName, filterTipString(contentPaths[i]));
                            }
                        }
                    }
                    else
                    {
                        CreateFbNode(fbNode, displayName, filterTipString(contentPaths[1]));
                    }
                }
            }
            else
            {
                // If the file is a native ISP file
                foreach (XElement pou in doc.Descendants(PLCopenXMLTag.POU.ToUpper()))
                {

                    string type = pou.Attribute(PLCopenXMLTag.POUType)?.Value;
                    string name = pou.Attribute("P_Name")?.Value;

                    Node fb = new Node() { DisplayName = name, NodeIsChecked = false, NodeIsEnabled = true, ItemType = typeof(PouTreeNode) };
                    fb.PropertyChanged += MotherNode_PropertyChanged;
                    fbNode.AddChildren(fb);
                }
            }

        }

        /// <summary>
        /// Cuts the text after the last '[': 'Fb[1][tip]' splits into three parts and rejoins the
        /// first two as 'Fb[1]', 'Timer [tip]' gives 'Timer', and text without '[' comes back
        /// unchanged. Any exception, such as one from a null name, also returns the input as given.
        /// </summary>
        private string filterTipString(string fbName)
        {
            string result = string.Empty;

            try
            {
                string[] str = fbName.Split('[');
                if (str.Length > 2)
                {
                    var str1 = str.Take(fbName.Split('[').Length - 1).ToArray();
                    result = string.Join("[", str1).Trim();
                }
                else if (str.Length == 2)
                {
                    result = str.First().Trim();
                }
                else
                {
                    result = fbName;
                }
            }
            catch (Exception)
            {
                result = fbName;
            }

            return result;
        }
        /// <summary>
        /// Creates a folder-typed child and returns it so the caller can keep descending along the
        /// path.
        /// </summary>
        private Node CreateFolderNode(Node parent, string name)
        {
            Node folder = new Node() { DisplayName = name, NodeIsChecked = false, NodeIsEnabled = true, ItemType = typeof(FolderTreeNode) };
            folder.PropertyChanged += MotherNode_PropertyChanged;
            parent.AddChildren(folder);
            return folder;
        }

        /// <summary>
        /// Keeps the readable name and the filtered block name apart: DisplayName comes from the
        /// entry, NodeName from the path.
        /// </summary>
        private Node CreateFbNode(Node fbNode, string displayName, string fbName)
        {
            Node fb = new Node() { DisplayName = displayName, NodeName = fbName, NodeIsChecked = false, NodeIsEnabled = true, ItemType = typeof(PouTreeNode) };
            fb.PropertyChanged += MotherNode_PropertyChanged;
            fbNode.AddChildren(fb);
            return fb;
        }

        /// <summary>
        /// check the node is exist or not
        /// </summary>
        private bool isNodeExist(Node parent, string name, out Node findNode)
        {
            findNode = null;
            foreach (var node in parent.ChildNodes)
            {
                // Both name and FolderTreeNode type must match, so a function block with the
                // folder's name does not stop the folder from being created; the first match wins.
                if (node.DisplayName == name && node.ItemType == typeof(FolderTreeNode))
                {
                    findNode = node;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// search the children node 
        /// </summary>
        private bool isSearchChild(Node parent, string name, out Node findNode)
        {
            // Depth-first search in pre-order: the start node itself is checked first, then each
            // child, recursing into children that have their own children, and the first match
            // stops the walk.
            bool b = false;
            findNode = null;
            if (parent.DisplayName == name)
            {
                b = true;
                findNode = parent;
            }
            if (!b)
            {
                foreach (var node in parent.ChildNodes)
                {
                    // Nodes with children are matched by the recursive call, which checks their
                    // own name first; leaves are compared here directly.
                    if (node.ChildNodes.Count > 0)
                    {
                        b = isSearchChild(node, name, out findNode);
                        if (b)
                        {
                            break;
                        }
                    }
                    else
                    {
                        if (node.DisplayName == name)
                        {
                            b = true;
                            findNode = node;
                            break;
                        }
                    }
                }
            }
            return b;
        }
    }
}
