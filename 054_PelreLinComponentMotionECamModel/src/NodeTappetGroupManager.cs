/*
 * Keeps the ordered list of tappet groups for one cam and enforces the group-count limits from the
 * cam's ECamProperties. Adding or inserting checks the upper limit first, and afterwards every
 * group's GroupID is renumbered from 1 in list order. Inserts and removals send data-changed
 * notices to the application through the cam's SuperManager. The same list is exposed twice: once
 * as plain ITappetGroup entries, and once as the observable collection that the option undo record
 * edits directly.
 */
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.ECam.Model.DataChangedAction;
using SolsaVel.Common.Utility;
using System.Collections.Generic;
using System.Drawing;

namespace PelreLin.Component.Motion.ECam.Model
{
    public class NodeTappetGroupManager : ITappetGroupManager
    {
        private ECamData _ECamData;
        /// <summary>
        /// These properties are read once, in the constructor, by casting the SuperManager's
        /// Properties. The Max and Min group limits therefore come from that object.
        /// </summary>
        private ECamProperties _ECamProps;
        private ObservableCollectionEx<NodeTappetDataGroup> _NodeTappetDataGroupList = new ObservableCollectionEx<NodeTappetDataGroup>();
        public NodeTappetGroupManager(ECamData ecamData)
        {
            _ECamData = ecamData;
            _ECamProps = ecamData.SuperManager.Properties as ECamProperties;
        }
        public IEnumerable<ITappetGroup> TappetGroupData
        {
            get { return _NodeTappetDataGroupList; }
        }
        public ObservableCollectionEx<NodeTappetDataGroup> NodeTappetDataGroupList
        {
            get { return _NodeTappetDataGroupList; }
        }
        public bool IsNodeTappetGroupCanBeAdded()
        {
            // Example: with MaxTpGroup 4 and four groups, 5 > 4, so nothing can be added. With
            // three groups, 4 > 4 is false, so one more is allowed.
            if ((_NodeTappetDataGroupList.Count + 1) > _ECamProps.TappetGroupProperties.MaxTpGroup)
            {
                return false;
            }
            return true;
        }
        public bool IsNodeTappetGroupCanRemoved()
        {
            // Removal is blocked only when the count equals MinTpGroup exactly. Example: with
            // MinTpGroup 1, a single group gives false and two groups give true.
            if (_NodeTappetDataGroupList.Count == _ECamProps.TappetGroupProperties.MinTpGroup)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Disposes and drops every current group, then appends the given groups in their order. No
        /// count check, GroupID renumbering or notice happens here.
        /// </summary>
        public void ReCreateTappetGroupsByList(List<NodeTappetDataGroup> tpGroupList)
        {
            RemoveAll();
            foreach (var nodeTpGroup in tpGroupList)
            {
                Add(nodeTpGroup);
            }
        }
        public NodeTappetDataGroup AddDefaultTappetGroup(Color? shownColor = null)
        {
            if (!IsNodeTappetGroupCanBeAdded())
            {
                return null;
            }
            NodeTappetDataGroup nodeTpGroup = NewTappetGroup();
            // Without a colour argument the group is shown in yellow. Unlike the insert methods,
            // this path sends no data-changed notice.
            nodeTpGroup.ShownColor = shownColor ?? Color.Yellow;
            Add(nodeTpGroup);
            UpdateInformation();
            return nodeTpGroup;
        }
        //1.Add a Tappet Data Group after current node Tp Group
        public NodeTappetDataGroup InsertATappetGroup(NodeTappetDataGroup curGroup = null, Color? shownColor = null)
        {
            if (!IsNodeTappetGroupCanBeAdded())
            {
                return null;
            }
            NodeTappetDataGroup nodeTpGroup = NewTappetGroup();
            nodeTpGroup.ShownColor = shownColor ?? Color.Yellow;
            // With no current group, the new group goes to the end and is reported as an add.
            // Otherwise it goes right after the current group and is reported as an insert.
            if (curGroup == null)
            {
                Add(nodeTpGroup);
                (_ECamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod)?.InformApplicationDataChanged(new ECamTappetGroupAdd(_ECamData, new List<NodeTappetDataGroup>() { nodeTpGroup }));
            }
            else
            {
                int pos = _NodeTappetDataGroupList.IndexOf(curGroup);
                if (pos > -1)
                {
                    // Example: with [A, B, C] and current group B at index 1, the group is
                    // inserted at index 2, giving [A, B, new, C], and UpdateInformation then
                    // numbers them 1 to 4.
                    InsertTappetGroup(pos + 1, nodeTpGroup);
                    (_ECamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod)?.InformApplicationDataChanged(new ECamTappetGroupInsert(_ECamData, new List<NodeTappetDataGroup>() { nodeTpGroup }));
                }
            }
            UpdateInformation();
            return nodeTpGroup;
        }
        public NodeTappetDataGroup InsertNodeTappetGroupAt(int posIndex, NodeTappetDataGroup nodeTpGroup)
        {
            if (!IsNodeTappetGroupCanBeAdded())
            {
                return null;
            }
            // posIndex is passed unchanged to the collection's Insert. The group undo records use
            // this method to put a group back at its recorded index.
            InsertTappetGroup(posIndex, nodeTpGroup);
            UpdateInformation();
            (_ECamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod)?.InformApplicationDataChanged(new ECamTappetGroupInsert(_ECamData, new List<NodeTappetDataGroup>() { nodeTpGroup }));
            return nodeTpGroup;
        }
        public void RemoveTappetGroup(NodeTappetDataGroup group)
        {
            // Remove disposes the group and sends a notice. Renumbering afterwards closes the gap:
            // for example, IDs 1, 2, 3 become 1, 2 once the second group is removed.
            Remove(group);
            UpdateInformation();
        }
        public void RelocatedAllTappetData()
        {
            // Each group relocates its own tappet data; the manager only walks the list in order.
            foreach (var nodeTpGroup in _NodeTappetDataGroupList)
            {
                nodeTpGroup.RelocatedAllTappetData();
            }
        }
        public void MackAllTappetDataInRange()
        {
            foreach (var nodeTpGroup in _NodeTappetDataGroupList)
            {
                nodeTpGroup.MackAllTappetDataInRange();
            }
        }

        private NodeTappetDataGroup NewTappetGroup()
        {
            return new NodeTappetDataGroup(_ECamData);
        }

        /// <summary>
        /// GroupID is purely positional. The first group gets 1, the next 2, and so on, so the IDs
        /// follow the current list order after every change.
        /// </summary>
        private void UpdateInformation()
        {
            int id = 1;
            foreach (var tpGroup in _NodeTappetDataGroupList)
            {
                tpGroup.GroupID = id++;
            }
        }
        private void Remove(NodeTappetDataGroup node)
        {
            // The group is disposed before it leaves the list, and the removal notice then carries
            // that disposed group.
            node.Dispose();
            _NodeTappetDataGroupList.Remove(node);
            (_ECamData.SuperManager?.AppImpFuncObj as ICommponentDataChangedMethod)?.InformApplicationDataChanged(new ECamTappetGroupRemove(_ECamData, new List<NodeTappetDataGroup>() { node }));
        }
        private void Add(NodeTappetDataGroup nodeGroup)
        {
            _NodeTappetDataGroupList.Add(nodeGroup);
        }

        private void InsertTappetGroup(int index, NodeTappetDataGroup nodeGroup)
        {
            _NodeTappetDataGroupList.Insert(index, nodeGroup);
        }
        private void RemoveAll()
        {
            // Every group is disposed before the list is cleared, and no removal notice is sent.
            foreach (var node in _NodeTappetDataGroupList)
            {
                node.Dispose();
            }
            _NodeTappetDataGroupList.Clear();
        }
    }
}
