/*
 * Rebuilds the program and function-block folder trees of a project from a layout XML.
 * ParsingFolder picks the ProgramFolder and FBFolder sections and passes each, with its matching
 * mother node, to PaserFolderLayoutXml, which reads the key=value lines of every FolderContent
 * element. AddXmlItem then creates a folder or POU node under the parent that GetParentNode finds
 * by walking the entry's slash-separated path through nodes that already exist. Entries are
 * handled in document order, so a folder must come before the items placed inside it, or those
 * items land in its nearest existing ancestor.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.UI.TreeNodeManager;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.IspProgramming.Converter
{
    [Export(typeof(FolderParser))]
    public class FolderParser
    {
        /// <summary>
        /// 資料夾結構的型別ID
        /// </summary>
        public enum ISP_POU_TYPE
        {
            /// <summary>
            /// The integer after ContentType= is cast to this enum; only FOLDER, PROGRAM and FB
            /// produce nodes, and any other value, named or not, is ignored by AddXmlItem.
            /// </summary>
            FOLDER = -1,
            PROGRAM = 0,
            FB = 1,
            API = 2,
            ACTION = 3,
            TRANS = 4,
            CRESOURCE = 5,
            POUFUNCTION = 6,
            INLINEST = 7,
            PT_CLIB = 8,
        }

        public FolderParser()
        {
            
        }

        /// <summary>解析檔案夾</summary>
        public void ParsingFolder(XElement folderListElement, ProgrammingProject project, ProgrammingRootNodeManager programmingRootNodeManager)
        {
            // Each section is parsed only when its mother node exists; a missing ProgramFolder or
            // FBFolder element arrives as null and the callee returns at once.
            if (programmingRootNodeManager?.pouTreeNodeManager?.ProgMotherNode != null)
            { 
                PaserFolderLayoutXml(programmingRootNodeManager.pouTreeNodeManager, programmingRootNodeManager.pouTreeNodeManager.ProgMotherNode, folderListElement.Element("ProgramFolder"));
            }

            if (programmingRootNodeManager?.pouTreeNodeManager?.FbMotherNode != null)
            { 
                PaserFolderLayoutXml(programmingRootNodeManager.pouTreeNodeManager, programmingRootNodeManager.pouTreeNodeManager.FbMotherNode, folderListElement.Element("FBFolder"));
            }
        }

        public void PaserFolderLayoutXml(PouTreeNodeManager pouTreeNodeManager, ITreeNodeItem parentNode, XElement data)
        {
            if (parentNode == null || data == null)
                return;
            foreach (XElement xmlElement in data?.Elements())
            {
                // 處理POU區塊
                if (xmlElement.Name == "FolderContent")
                {
                    // Each FolderContent body is expected to hold ContentType, ContentName and
                    // ContentPath lines; the value taken is the text between the first and second
                    // '=', and a key with no matching line makes the Split throw.
                    var properties = xmlElement.Value.Trim()?.Split('\n');
                    var contenType = (ISP_POU_TYPE)Convert.ToInt32(properties.Where((item) => { return (item != "" && item.Contains("ContentType")); }).FirstOrDefault().Split('=')[1]);
                    var name = properties.Where((item) => { return (item.Contains("ContentName")); })?.FirstOrDefault().Split('=')[1];
                    var path = properties.Where((item) => { return (item.Contains("ContentPath")); })?.FirstOrDefault().Split('=')[1];

                    this.AddXmlItem(pouTreeNodeManager, parentNode, contenType, name, path);
                }
            }
        }

        private void AddXmlItem(PouTreeNodeManager pouTreeNodeManager, ITreeNodeItem rootNode, ISP_POU_TYPE pouType, string name, string path)
        {
            if (pouType == ISP_POU_TYPE.FOLDER)
            {
                var guid = Guid.NewGuid();
                pouTreeNodeManager.AddFolderEvent(this.GetParentNode(rootNode, path), name, guid);
            }
            else if (pouType == ISP_POU_TYPE.PROGRAM || pouType == ISP_POU_TYPE.FB)
            {
                pouTreeNodeManager.CreatePouTreeNode(name, this.GetParentNode(rootNode, path));
            }
        }

        private ITreeNodeItem GetParentNode(ITreeNodeItem rootNode, string path)
        {
            // Example: path "A/B" where A exists under rootNode but B does not returns A; EditName
            // must match exactly, and rootNode must be a TreeNodeItem for Nodes to be reachable.
            path = path.Trim();
            var parentNode = rootNode as TreeNodeItem;

            var pathList = path.Split('/');
            for (int i = 0; i < pathList.Length; i++)
            {
                var folderName = pathList[i];
                var childNode = parentNode.Nodes.Where((node) => (node.EditName.Equals(folderName)))?.FirstOrDefault();
                if (childNode == null)
                {
                    return parentNode;
                }
                parentNode = childNode as TreeNodeItem;
            }
            return parentNode;
        }
    }
}
