/*
 * Holds one ladder network as a graph of Joint and Part nodes rooted at pHead. It also holds a
 * BLOCK that marks the current selection by its left and right joints and by index ranges into
 * their branch and merge lists. A Part leaves a joint through that joint's branch list and reaches
 * its next joint, whose merge list collects every part that arrives there. The recursive walks
 * (selection lookup, marking, deletion) enter a next joint from only one of its merge entries, so
 * a joint reached by several parallel parts is visited once. The insert methods rewire branch
 * lists and prev links, and InsertBlock writes the resulting selection range into a BLOCK the
 * caller supplies.
 */
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// 邏輯運算方塊的網路。 
    public class Network : INetwork
    {
        #region Fields
        /// 網路物件的唯獨識別值。
        private long _id;

        /// 代表Contract和聯集的資料型態。
        public BLOCK block;

        /// 表示第一個接合點。
        public Joint pHead;

        /// 網路的標籤。
        private string label = "";

        /// 網路的名稱。
        private string title = "";

        /// 網路物件的註解。
        private string comments = "";

        #endregion

        #region Properties
        /// 取得或設定網路物件的唯獨識別值。
        public long ID
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    _id = value;
                }
            }
        }

        /// 前一個網路物的唯一識別值。
        public long PreviousRefID { get; set; }

        /// 相對於參考網路的插入方向。
        public INSERT_DIRECTION RefDirection { get; set; }

        /// 圖形向下垂直邊界Y要增加的數值。
        public double GraphicalAdditionalBoundaryY { get; set; }

        #endregion

        /// 在預設網路上呼叫時初始化此範例。
        public Network(long nID)
        {
            // Every network starts with a fresh selection block and head joint, so block and pHead
            // are non-null after construction and the walks below can read them directly.
            ID = nID;
            title = "";
            comments = "";
            label = "";
            block = new BLOCK();
            pHead = new Joint();
        }

        /// 取得是否有被選中的區塊。
        public bool IsSelBlockExist()
        {
            // A selection counts as present when both ends of the block are set; the index ranges
            // are not checked here.
            if (block.leftJoint != null && block.rightJoint != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// 取得是否有選中的線圈。
        public bool IsSelCoilExist()
        {
            // Relies on GetSelectedPart returning the first selected part in depth-first order,
            // and is true only when that particular part is a coil.
            Part selPart = GetSelectedPart(pHead);
            if (selPart != null && selPart.partType == PART_TYPE.PT_COIL)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// 取得被選中的Part。
        public Part GetSelectedPart(Joint head)
        {
            Part part = null;
            Joint next = null;

            // Depth-first search. Each branch part of head is tested in order, and the walk enters
            // part.next only when this part is the last entry of next.merge, so a joint fed by
            // parallel parts is searched once. Example: A and B both merge into J with merge = [A,
            // B]; the walk skips J from A and enters it from B.
            for (int i = 0; i < head.branch.Count; i++)
            {
                part = head.branch[i];
                if (part.bSel)
                {
                    return part;
                }

                next = part.next;
                if (next != null)
                {
                    // Precondition: next.merge holds at least this part, so Count - 1 is a valid
                    // index.
                    int ncount = next.merge.Count - 1;
                    if (part == next.merge[ncount])
                    {
                        Part p = GetSelectedPart(next);
                        if (p != null)
                        {
                            return p;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>檢查函式是否存在所選定的聯合體。</summary>
        public bool IsSelJointExist()
        {
            if (GetSelectedJoint(pHead) != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// 取得被選中的聯合體。
        private Joint GetSelectedJoint(Joint head)
        {
            Part part = null;
            Joint next = null;

            // The joint itself is tested before its branches, so the head joint is found before
            // any joint downstream.
            if (head.bSel)
            {
                return head;
            }

            for (int i = 0; i < head.branch.Count; i++)
            {
                part = head.branch[i];
                next = part.next;
                if (next != null)
                {
                    int ncount = next.merge.Count - 1;
                    if (part == next.merge[ncount])
                    {
                        Joint jt = GetSelectedJoint(next);
                        if (jt != null)
                        {
                            return jt;
                        }
                    }
                }
            }

            return null;
        }

        /// 設定區域中的被選定屬性。
        public void SetBlockNodesSelected(Joint start)
        {
            // On the block's left joint only the range ljStartIndex..ljEndIndex is marked, and on
            // any inner joint the whole branch list is marked. Example: ljStartIndex 1 and
            // ljEndIndex 2 on a left joint with four branches marks parts 1 and 2 only.
            int startIndex = 0;
            int endIndex = 0;

            // 判定你是否可以自己選擇區段或段內的第一個節點。
            if (start == block.leftJoint)
            {
                startIndex = block.ljStartIndex;
                endIndex = block.ljEndIndex;
            }
            else
            {
                endIndex = start.branch.Count - 1;
            }

            for (int i = startIndex; i <= endIndex; i++)
            {
                Part part = start.branch[i];
                Joint next = part.next;

                part.bSel = true;

                if (next != null)
                {
                    // Reaching the block's right joint stops descent. The return fires only for
                    // the merge entry at rjEndIndex and ends this call's loop only; a caller
                    // higher up goes on with its remaining branches.
                    if (next == block.rightJoint)
                    {
                        if (part == block.rightJoint.merge[block.rjEndIndex])
                        {
                            return;
                        }
                    }
                    else
                    {
                        int ncount = next.merge.Count;
                        if (part == next.merge[ncount - 1])
                        {
                            // Inner joints are entered only from their last merge entry, the same
                            // rule GetSelectedPart uses.
                            SetBlockNodesSelected(next);
                        }
                    }
                }
            }
        }

        /// 刪除所有網路節點。
        public void DeleteNetwork()
        {
            DeleteAllNodes(pHead);
        }

        /// <summary>
        /// Tears down the graph below head from the bottom up. Branch parts are removed last to
        /// first, and a downstream joint is cleared first when the current part is its last merge
        /// entry. A joint with no branches instead has its merge list emptied and each incoming
        /// part's next link cleared.
        /// </summary>
        public void DeleteAllNodes(Joint head)
        {
            if (head == null)
            {
                return;
            }

            if (head.branch.Count == 0)
            {
                // Walking backwards keeps each RemoveAt index valid as the list shrinks.
                for (int i = head.merge.Count - 1; i >= 0; i--)
                {
                    head.merge[i].next = null;
                    head.merge.RemoveAt(i);
                }

                head = null;

                return;
            }

            for (int i = head.branch.Count - 1; i >= 0; i--)
            {
                Part part = head.branch[i];

                Joint next = part.next;
                if (next != null)
                {
                    int ncount = next.merge.Count - 1;
                    if (part == next.merge[ncount])
                    {
                        // Recursing before RemoveAt clears the downstream joint while it can still
                        // be reached through part.next.
                        DeleteAllNodes(next);
                    }
                }

                head.branch.RemoveAt(i);
                part = null;
            }
        }

        /// <summary>删除函数的指定范围内的节点。</summary>
        public void DeleteBlock(BLOCK localblock, BLOCK_DELETE_RANGE bdr)
        {
            // Collects the joints touched by the deletion: the left joint for DELETE_ALL or
            // DELETE_BOTH, each inner joint found by DeletePartInBlock, and the right joint for
            // DELETE_RIGHT or DELETE_BOTH. The final loop sets each entry of this local list to
            // null.
            List<Joint> jlist = new List<Joint>();

            // 清理範圍的左側。
            if (bdr == BLOCK_DELETE_RANGE.DELETE_ALL || bdr == BLOCK_DELETE_RANGE.DELETE_BOTH)
            {
                jlist.Add(localblock.leftJoint);
            }

            DeletePartInBlock(localblock, localblock.leftJoint, jlist);

            // 清理範圍的右側。
            if (bdr == BLOCK_DELETE_RANGE.DELETE_RIGHT || bdr == BLOCK_DELETE_RANGE.DELETE_BOTH)
            {
                jlist.Add(localblock.rightJoint);
            }

            for (int i = 0; i < jlist.Count; i++)
            {
                jlist[i] = null;
            }
        }

        /// <summary>
        /// Walks the block's parts from the highest index down to the lowest: only
        /// ljStartIndex..ljEndIndex on the left joint, and the whole branch list on inner joints.
        /// Each visited slot in start.branch is set to null rather than removed, so list counts and
        /// the indices of other parts do not change.
        /// </summary>
        public void DeletePartInBlock(BLOCK localblock, Joint start, List<Joint> js)
        {
            int startIndex = 0;
            int endIndex = 0;

            if (start == localblock.leftJoint)
            {
                endIndex = localblock.ljEndIndex;
                startIndex = localblock.ljStartIndex;
            }
            else
            {
                endIndex = start.branch.Count - 1;
            }

            for (int i = endIndex; i >= startIndex; i--)
            {
                Part part = start.branch[i];
                Joint next = part.next;

                // Stops when the part is the right joint's merge entry at rjStartIndex. A part
                // reaching the right joint at any other merge index falls through and its slot is
                // nulled like any other.
                if (next == localblock.rightJoint)
                {
                    if (part == localblock.rightJoint.merge[localblock.rjStartIndex])
                    {
                        part = null;
                        return;
                    }
                }
                else
                {
                    // The null check skips parts that end the graph. Each inner joint is entered
                    // once, from its first merge entry, and is recorded in js before the
                    // recursion.
                    if (next != null && part == next.merge[0])
                    {
                        js.Add(next);
                        DeletePartInBlock(localblock, next, js);
                    }
                }

                start.branch[i] = null;
            }
        }

        #region Insert

        /// 取得預設插入元件的參考位置。
        public void GetDefInsertPos(Joint refJoint)
        {
            // Asks GetLastNode for the end of the graph and takes a joint from it: the node itself
            // when it is a joint, otherwise the part's prev joint.
            object pNode = null;

            // pNode和NodeType的資訊可以從GetLastNode中取得。  
            NODE_TYPE nodeType = NODE_TYPE.NODE_TYPE_NULL;

            GetLastNode(out pNode, ref nodeType);

            // 判斷叫出的節點型別。
            if (nodeType == NODE_TYPE.NODE_TYPE_JOINT)
            {
                refJoint = pNode as Joint;
            }
            else
            {
                refJoint = (pNode as Part).prev;
            }
        }

        /// 線圈插入
        public void InsertCoil(Coil pCoil, Joint refJoint, int index)
        {
            // index must lie in 0..branch.Count. Only the coil's prev link is set here, and its
            // next link is left as it was.
            refJoint.branch.Insert(index, pCoil);
            pCoil.prev = refJoint;
        }

        /// 區塊插入
        public void InsertBlock(BLOCK inBlock, Joint joint, ref BLOCK resultBlock)
        {
            // Splices a block in after joint. The parts that left joint move onto the block's
            // right joint, then the block's left-joint parts move onto joint; each move rewrites
            // prev before adding. Example: joint had [P] and the block's left joint had [A, B];
            // afterwards joint has [A, B] and rightJoint.branch ends with P.
            Joint leftJoint = inBlock.leftJoint;
            Joint rightJoint = inBlock.rightJoint;

            for (int i = 0; i < joint.branch.Count; i++)
            {
                joint.branch[i].prev = rightJoint;
                rightJoint.branch.Add(joint.branch[i]);
            }

            // Clearing comes after the copy loop so the parts being moved are not lost.
            joint.branch.Clear();

            for (int i = 0; i < leftJoint.branch.Count; i++)
            {
                leftJoint.branch[i].prev = joint;
                joint.branch.Add(leftJoint.branch[i]);
            }


            leftJoint.branch.Clear();
            leftJoint = null;

            // The result covers every branch of joint and every merge entry of the right joint,
            // which is the whole inserted block.
            resultBlock.leftJoint = joint;
            resultBlock.ljStartIndex = 0;
            resultBlock.ljEndIndex = joint.branch.Count - 1;
            resultBlock.rightJoint = rightJoint;
            resultBlock.rjStartIndex = 0;
            resultBlock.rjEndIndex = rightJoint.merge.Count - 1;
        }
        #endregion

        /// 取得最後的節段。
        private void GetLastNode(out object pNode, ref NODE_TYPE nodeType)
        {
            // An empty network reports pHead itself, as a joint.
            if (pHead.branch.Count == 0)
            {
                pNode = pHead;
                nodeType = NODE_TYPE.NODE_TYPE_JOINT;
                return;
            }

            // 線路第一段輸入。
            Part part = pHead.branch[0];

            // 沿著部件的下一段往後走，直到沒有後續分支。
            while (part.next != null && part.next.branch.Count > 0)
            {
                // Follows the last branch at each joint. The walk stops at a part with no next,
                // reported as a part, or at a next joint with no branches, reported as that joint.
                part = part.next.branch[part.next.branch.Count - 1];
            }

            // 部件的下一部分是空的。  
            if (part.next == null)
            {
                pNode = part;
                nodeType = NODE_TYPE.NODE_TYPE_PART;
            }
            else
            {
                pNode = part.next;
                nodeType = NODE_TYPE.NODE_TYPE_JOINT;
            }
        }

        /// 釋放
        public void Dispose()
        {

        }
    }
}
