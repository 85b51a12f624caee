using System;
using System.Collections.ObjectModel;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Modules.General
{
    /// <summary>
    /// A checkable node of the pickers that copy the project tree (POU password, CSV import):
    /// the tree node's name and id, whether it is checked or can be checked, and its children.
    /// </summary>
    public class Node : ViewModelBase
    {
        private bool nodeIsChecked;
        private bool nodeIsEnabled = true;

        public string DisplayName { get; set; }

        private string nodeName;

        /// <summary>Name of the item in the imported file, where it differs from the display name; else the display name.</summary>
        public string NodeName
        {
            get { return nodeName ?? DisplayName; }
            set { nodeName = value; }
        }

        /// <summary>ContentId of the project tree node this node stands for.</summary>
        public object NodeId { get; set; }

        /// <summary>Type of the project tree node.</summary>
        public Type ItemType { get; set; }

        public Node Parent { get; private set; }

        public ObservableCollection<Node> ChildNodes { get; } = new ObservableCollection<Node>();

        public bool NodeIsChecked
        {
            get { return nodeIsChecked; }
            set { Set(ref nodeIsChecked, value); }
        }

        public bool NodeIsEnabled
        {
            get { return nodeIsEnabled; }
            set { Set(ref nodeIsEnabled, value); }
        }

        public void AddChildren(Node child)
        {
            child.Parent = this;
            ChildNodes.Add(child);
        }
    }

    /// <summary>
    /// A picker page that tells its dialog whether anything is chosen, so the dialog can enable Confirm.
    /// </summary>
    public interface ICheckedState
    {
        bool CheckState { get; }
    }
}
