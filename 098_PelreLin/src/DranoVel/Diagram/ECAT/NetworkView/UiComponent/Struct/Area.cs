// Adapted from 009 (./UiComponent/Struct/Area.cs): bound to 120's network (PelreLin.DranoVel.Network.EtherCAT) instead of 038's.
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.Diagram.ECAT.NetworkView.UiComponent.Struct
{
    /// <summary>
    /// Root of a layout tree: holds the area's main node and top-level groups; being the root, its
    /// absolute position equals its relative position.
    /// </summary>
    internal abstract class Area : IDiagramBasicComponent
    {
        protected DiagramContainer_Node _mainNode;
        protected IList<Group> _subGroupList;
        protected DiagramContainer_Scope _diagramContainer_Scope;

        public Area(DiagramContainer_Scope diagramContainer_Scope)
        {
            _subGroupList = new List<Group>();
            _diagramContainer_Scope = diagramContainer_Scope;
        }

        #region IDiagramBasicComponent Interface
        public DiagramContainer_Node MainNode { get => _mainNode; }        
        public float AbsoluteX { get => this.RelativeX; }
        public float AbsoluteY { get => this.RelativeY; }
        public float RelativeX { get; set; }
        public float RelativeY { get; set; }
        public float Height { get; set; }
        public float Width { get; set; }
        public IList<Group> SubGroupList { get => _subGroupList; }
        public object ParentItem { get => _diagramContainer_Scope; }
        #endregion
        
        public DiagramContainer_Node GetFirstNode()
        {
            // Returns null when there are no groups; a first group with no nodes also gives null.
            if (_subGroupList.Any())
            {
                return _subGroupList[0].GetFirstNode();
            }
            return null;
        }

        /// <summary>
        /// 額外去做的Alignment
        /// 目的，將這部分，抽象出來
        /// </summary>
        public void AlignmentForExtraCall()
        {
            // Children are aligned first so their Width and Height are final before this area
            // stacks them; ToList guards against children changing the list.
            foreach (var item in SubGroupList.ToList()) 
            {
                item.AlignmentForExtraCall();
            }
            // Empty groups are dropped before Alignment so they take no space in the stack.
            CheckSubGroupItemsExist();
            Alignment();
        }

        public abstract void AddGroup(Group group);

        public void AddMainNode(DiagramContainer_Node nodeContainer)
        {
            _mainNode = nodeContainer;
            _mainNode.CustomDefinedParentItem = this;
            // Reference check keeps the node from being added to the scope twice when AddMainNode
            // is called again.
            if (!_diagramContainer_Scope.Items.Any(x => x == _mainNode))
            {
                _diagramContainer_Scope.Items.Add(_mainNode);
            }
        }

        /// <summary>
        /// Children are cleared before the list is emptied, so nested groups release their nodes
        /// too.
        /// </summary>
        internal void Clear()
        {
            foreach (var item in _subGroupList)
            {
                item.Clear();
            }
            _mainNode = null;
            _subGroupList.Clear();
        }

        protected void CheckSubGroupItemsExist()
        {
            foreach (var group in SubGroupList.ToList())
            {
                if (!group.MainNodeList.Any() && !group.SubGroupList.Any())
                {
                    SubGroupList.Remove(group);
                }
            }
        }

        protected abstract void Alignment();
    }
}
