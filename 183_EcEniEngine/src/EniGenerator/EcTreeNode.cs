/*
 * A generic tree whose nodes own an IDisposable payload and a fixed number of child slots, created
 * as nulls so that a child's position in the list carries meaning. The splice methods keep parent
 * and child links in step: InsertSubTree hooks a chain of nodes into a slot and hangs the former
 * occupant below the chain's last node, while RemoveSubTree and LinkParentNode cut such a chain
 * out and reconnect what hung below it. The pre-order enumerators walk the tree lazily with an
 * explicit stack and can prune the walk or stop it at chosen nodes.
 */
using System.Collections.Generic;
using System.Linq;
using DraneZa;

namespace EcEniEngine.EniGenerator
{
    internal class EcTreeNode<T> where T : System.IDisposable
    {
        private List<EcTreeNode<T>> _children;

        /// <summary>
        /// A negative child count is treated as zero; the list is filled with nulls so that callers
        /// address children by slot index rather than by appending.
        /// </summary>
        public EcTreeNode(T payload, int childCnt, EcTreeNode<T> parent)
        {
            if (childCnt < 0)
            {
                childCnt = 0;
            }

            _children = new List<EcTreeNode<T>>(childCnt);
            for (var i = 0; i < childCnt; i++)
            {
                _children.Add(null);
            }

            Parent = parent;
            Value = payload;
        }

        /// <summary>
        /// Disposes the whole subtree depth-first and nulls each slot, then clears the parent
        /// pointer and disposes the payload; the parent's slot still references this node.
        /// </summary>
        public void Dispose()
        {
            for (var i = 0; i < _children.Count; i++)
            {
                if (_children[i] == null)
                {
                    continue;
                }

                _children[i].Dispose();
                _children[i] = null;
            }

            Parent = null;
            if (Value == null)
            {
                return;
            }

            Value.Dispose();
            Value = default(T);
        }

        public EcTreeNode<T> Parent { get; set; }
        public List<EcTreeNode<T>> Children
        {
            get { return _children; }
            set { _children = value; }
        }

        public T Value { get; set; }

        public EcTreeNode<T> Root()
        {
            var root = this;
            while (root.Parent != null)
            {
                root = root.Parent;
            }

            return root;
        }

        /// <summary>
        /// Returns this node's slot in its parent, found by IndexOf, or -1 when there is no parent.
        /// </summary>
        public int GetMyParentLinkIdx()
        {
            if (Parent == null)
            {
                return -1;
            }

            return Parent.Children.IndexOf(this);
        }

        /// <summary>
        /// Splices the chain firstNode..lastNode into slot idx1 of this node, and the node
        /// previously there becomes child idx2 of lastNode. With A.Children[0] = C,
        /// A.InsertSubTree(B, B, 0, 1) gives A to B at slot 0 and B to C at slot 1. A null end or
        /// an out-of-range index leaves the tree unchanged.
        /// </summary>
        public void InsertSubTree(EcTreeNode<T> firstNode, EcTreeNode<T> lastNode, int idx1, int idx2)
        {
            if (firstNode == null ||
                lastNode == null ||
                idx1 >= Children.Count || idx1 < 0 ||
                idx2 >= lastNode.Children.Count || idx2 < 0)
            {
                return;
            }

            var tmp = Children[idx1];
            Children[idx1] = firstNode;
            firstNode.Parent = this;
            lastNode.Children[idx2] = tmp;
            if (tmp != null)
            {
                tmp.Parent = lastNode;
            }
        }

        /// <summary>
        /// Reverses InsertSubTree when this node heads the chain: the child in lastNode's slot idx2
        /// takes this node's slot in its parent, and this node is detached. Continuing the example,
        /// B.RemoveSubTree(B, 1) puts C back in A's slot 0 and leaves B with no parent and an empty
        /// slot 1.
        /// </summary>
        public void RemoveSubTree(EcTreeNode<T> lastNode, int idx2)
        {
            if (lastNode == null ||
                idx2 >= lastNode.Children.Count || idx2 < 0)
            {
                return;
            }

            var prarentLinkIndex = GetMyParentLinkIdx();
            if (prarentLinkIndex == -1)
            {
                return;
            }

            var tmp = lastNode.Children[idx2];
            lastNode.Children[idx2] = null;
            if (tmp != null)
            {
                tmp.Parent = Parent;
            }

            if (Parent != null)
            {
                Parent.Children[prarentLinkIndex] = tmp;
                Parent = null;
            }
        }

        /// <summary>
        /// Inserts the chain into the slot this node occupies in its parent, so this node ends up
        /// as child idx2 of lastNode.
        /// </summary>
        public void InsertSubTreeAfterParent(EcTreeNode<T> firstNode, EcTreeNode<T> lastNode, int idx2)
        {
            if (Parent == null)
            {
                return;
            }

            var prarentLinkIndex = GetMyParentLinkIdx();
            Parent.InsertSubTree(firstNode, lastNode, prarentLinkIndex, idx2);
        }

        /// <summary>
        /// Places newNode in slot idx1 and sets its parent; a node already in that slot leaves the
        /// list, but its parent link is not cleared.
        /// </summary>
        public bool AppendChildNode(EcTreeNode<T> newNode, int idx1)
        {
            if (newNode == null || idx1 >= Children.Count || idx1 < 0)
            {
                return false;
            }

            Children[idx1] = newNode;
            newNode.Parent = this;
            return false;
        }

        /// <summary>
        /// Cuts out the chain from this node down to nextNode's parent and puts nextNode in this
        /// node's former slot; nothing happens when nextNode has no parent or is this node.
        /// </summary>
        public void LinkParentNode(EcTreeNode<T> nextNode)
        {
            if (nextNode == null || nextNode == this)
            {
                return;
            }

            var parentLinkIdx = nextNode.GetMyParentLinkIdx();
            if (parentLinkIdx == -1)
            {
                return;
            }

            RemoveSubTree(nextNode.Parent, parentLinkIdx);
        }

        /// <summary>
        /// Empties this node's slot in its parent and clears the parent link; the subtree below
        /// stays attached to this node.
        /// </summary>
        public void RemoveNode()
        {
            if (Parent == null)
            {
                return;
            }

            var myParrentLinkIndex = GetMyParentLinkIdx();
            if (myParrentLinkIndex == -1)
            {
                return;
            }

            Parent.Children[myParrentLinkIndex] = null;
            Parent = null;
        }

        // Depth-first search: PreOrder Traversal. Root is first element. (Recommended: Fastest mode)
        public IEnumerable<EcTreeNode<T>> PreOrderTraversalEnumerator
        {
            get { return GetPreOrderTraversalEnumerator(null, null); }
        }

        // Depth-first search: PreOrder Traversal. Root is first element. Output is orderd alphabetic
        public IEnumerable<EcTreeNode<T>> PreOrderTraversalEnumeratorAlphabetic
        {
            get { return GetPreOrderTraversalEnumeratorAlphabetic(null, null); }
        }

        // Depth-first search: PreOrder Traversal. Root is first element. A quit function may be returned. (Recommended: Fastest mode)
        public IEnumerable<EcTreeNode<T>> GetPreOrderTraversalEnumerator(System.Predicate<EcTreeNode<T>> nodeQuitCondition,
            System.Predicate<EcTreeNode<T>> nodeBreakCondition = null)
        {
            // Children are pushed from the last slot to the first, so the first slot is popped and
            // yielded next, which gives pre-order. A child that matches nodeQuitCondition is
            // skipped along with its subtree. If it also matches nodeBreakCondition, the pending
            // stack is cleared, but siblings in lower slots are checked afterwards in the same
            // loop and can still be pushed.
            var stack = new Stack<EcTreeNode<T>>();
            stack.Push(this);

            var watchDog = 0;
            while (stack.Count > 0)
            {
                var current = stack.Pop();
                // Every popped node raises the counter. The enumeration ends whenever Assert
                // returns true for this check, which is given the condition that fewer than 5000
                // nodes have been popped so far.
                if (DraneZa.Logger.InternalError.Assert(++watchDog < 5000, "EcTreeNode: GetPreOrderTraversalEnumerator() avoid possible endless loop"))
                {
                    yield break;
                }

                yield return current;
                
                if (current.Children.Count == 0)
                {
                    continue;
                }

                for (var i = current.Children.Count - 1; i >= 0; i--)
                {
                    if (current.Children[i] == null)
                    {
                        continue;
                    }

                    if (nodeQuitCondition == null || !nodeQuitCondition(current.Children[i]))
                    {
                        stack.Push(current.Children[i]);
                    }
                    else if (nodeBreakCondition != null && nodeBreakCondition(current.Children[i]))
                    {
                        stack.Clear();
                    }
                }
            }
        } // End of GetPreOrderTraversalEnumerator()

        // Depth-first search: PreOrder Traversal. Root is first element. A quit function may be returned. Output is orderd alphabetic
        public IEnumerable<EcTreeNode<T>> GetPreOrderTraversalEnumeratorAlphabetic(System.Predicate<EcTreeNode<T>> nodeQuitCondition, 
            System.Predicate<EcTreeNode<T>> nodeBreakCondition = null)
        {
            // Walks the tree like GetPreOrderTraversalEnumerator; the only change to the visiting
            // order is the reordering below, and otherwise children are visited in slot order.
            var stack = new Stack<EcTreeNode<T>>();
            stack.Push(this);

            var watchDog = 0;
            while (stack.Count > 0)
            {
                var current = stack.Pop();
                if (DraneZa.Logger.InternalError.Assert(++watchDog < 5000, "EcTreeNode: GetPreOrderTraversalEnumeratorAlphabetic() avoid possible endless loop"))
                {
                    yield break;
                }

                yield return current;

                List<EcTreeNode<T>> children = current.Children;

                var myslv = current.Value as EcEniSlave;
                // The reordering applies only when the payload is an EcEniSlave with the VendorId
                // and PortPhysics tested here and all three slots are filled. A new list is built
                // for pushing, so the node's own Children list is not modified.
                if (myslv != null && myslv.VendorId == 0x6098 && myslv.PortPhysics.Equals("YYYY"))
                {
                    if (children.Count == 3 && children.Count(n => n != null) == 3)
                    {
                        // Reorder children to: right, bottom, port
                        children = new List<EcTreeNode<T>>
                        {
                            current.Children[1],
                            current.Children[2],
                            current.Children[0]
                        };
                    }
                }

                if (children.Count == 0)
                {
                    continue;
                }
                
                for (var i = children.Count - 1; i >= 0; i--)
                {
                    if (children[i] == null)
                    {
                        continue;
                    }

                    if (nodeQuitCondition == null || !nodeQuitCondition(children[i]))
                    {
                        stack.Push(children[i]);
                    }
                    else if (nodeBreakCondition != null && nodeBreakCondition(children[i]))
                    {
                        stack.Clear();
                    }
                }
            }
        } // End of GetPreOrderTraversalEnumeratorAlphabetic()
    } // End of class EcTreeNode
}
