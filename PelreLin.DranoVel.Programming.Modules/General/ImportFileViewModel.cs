using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using PelreLin.DranoVel.Programming.Project.UI.TreeNode;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Modules.General
{
    /// <summary>
    /// Picker of what to import from a project file: the subclasses add the groups (programs,
    /// function blocks, global variables, data types) under one mother node; checking a node
    /// checks its children, and CheckState tells whether anything is checked.
    /// </summary>
    public abstract class ImportFileViewModel : ViewModelBase, ICheckedState
    {
        private readonly Node motherNode = new Node() { NodeIsChecked = false, NodeIsEnabled = true };

        protected ImportFileViewModel(XDocument doc, bool isLibraryProject)
        {
            this.IsLibraryProject = isLibraryProject;
            this.AddChildren(this.motherNode, doc);
        }

        public bool IsLibraryProject { get; private set; }

        public ObservableCollection<Node> Nodes
        {
            get { return this.motherNode.ChildNodes; }
        }

        public bool CheckState
        {
            get { return this.Nodes.Any(IsAnyChecked); }
        }

        protected abstract void AddChildren(Node motherNode, XDocument doc);

        protected void MotherNode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var node = sender as Node;
            if (node != null && e.PropertyName == "NodeIsChecked")
            {
                foreach (var child in node.ChildNodes.Where(c => c.NodeIsEnabled))
                {
                    child.NodeIsChecked = node.NodeIsChecked;
                }
                this.RaisePropertyChanged(nameof(CheckState));
            }
        }

        protected virtual void ReadProgramFile(Node programNode, XDocument doc)
        {
            this.ReadPous(programNode, doc, PLCopenXMLTag.Program);
        }

        protected virtual void ReadFbFile(Node fbNode, XDocument doc)
        {
            this.ReadPous(fbNode, doc, PLCopenXMLTag.FunctionBlock);
        }

        /// <summary>The global variables of the file, one node a variable.</summary>
        protected void ReadVarFile(Node varNode, XDocument doc)
        {
            foreach (var variable in doc.Descendants().Where(x => x.Name.LocalName == PLCopenXMLTag.GlobalVars)
                .SelectMany(x => x.Elements().Where(v => v.Name.LocalName == PLCopenXMLTag.Variable)))
            {
                this.AddNode(varNode, (string)variable.Attribute("name"), null);
            }
        }

        /// <summary>The data types (DUT) of the file, one node a type.</summary>
        protected void ReadDutFile(Node dutNode, XDocument doc)
        {
            foreach (var dataType in doc.Descendants().Where(x => x.Name.LocalName == PLCopenXMLTag.DataType && x.Attribute("name") != null))
            {
                this.AddNode(dutNode, (string)dataType.Attribute("name"), null);
            }
        }

        /// <summary>The POUs of the given type, native ISP (POU/P_Name) or PLCopen (pou/name).</summary>
        private void ReadPous(Node parent, XDocument doc, string pouType)
        {
            foreach (var pou in doc.Descendants().Where(x => x.Name.LocalName.ToUpper() == PLCopenXMLTag.POU.ToUpper()
                && (string)x.Attribute(PLCopenXMLTag.POUType) == pouType))
            {
                this.AddNode(parent, (string)pou.Attribute("P_Name") ?? (string)pou.Attribute("name"), typeof(PouTreeNode));
            }
        }

        private void AddNode(Node parent, string name, System.Type itemType)
        {
            var node = new Node() { DisplayName = name, NodeIsChecked = false, NodeIsEnabled = true, ItemType = itemType };
            node.PropertyChanged += this.MotherNode_PropertyChanged;
            parent.AddChildren(node);
        }

        private static bool IsAnyChecked(Node node)
        {
            return node.NodeIsChecked || node.ChildNodes.Any(IsAnyChecked);
        }
    }
}
