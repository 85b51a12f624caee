/*
 * A generic tree whose nodes have a fixed number of child slots, where null marks an empty slot,
 * and a disposable payload. The splicing methods move whole sub-trees by swapping slot contents
 * and fixing Parent links: InsertSubTree places a chain between a node and its former child, and
 * RemoveSubTree reverses that. Two stack-based pre-order walks yield nodes lazily, with optional
 * pruning and stop predicates; one of them reorders children for one slave type. CopyTree copies
 * depth-first without recursion.
 */
using System.Collections.Generic;
using System.Xml.XPath;
using System.Collections;
using System;
using System.Linq;
using System.CodeDom;

using DraneZa;

namespace EcEniEngine
{
	class EcTreeNode<T> where T : IDisposable
	{
		/// <summary>
		/// A negative count is treated as 0. Slots are pre-filled with null, so every index below
		/// the count is valid.
		/// </summary>
		public EcTreeNode(T payload, Int32 childCnt, EcTreeNode<T> parent)
		{
			if (childCnt < 0)
				childCnt = 0;
			_children = new List<EcTreeNode<T>>(childCnt);
			for (Int32 i = 0; i < childCnt; i++ )
				_children.Add(null);

			Parent = parent;
			Value = payload;
		}

		/// <summary>
		/// Disposes all descendants and the payload depth-first and nulls each slot, but keeps the
		/// slot count.
		/// </summary>
		public void Dispose()
		{
			for (Int32 i = 0; i < _children.Count; i++)
				if (_children[i] != null)
				{
					_children[i].Dispose();
					_children[i] = null;
				}

			Parent = null;
			if (Value != null)
			{
				Value.Dispose();
				Value = default(T);
			}
		}

		public EcTreeNode<T> Parent { get; set; }
		public List<EcTreeNode<T> > Children 
		{ 
			get { return _children; }
			set { _children = value; }
		}
		
		public T Value { get; set; }

		List<EcTreeNode<T> > _children;		
		
		#region Tree Algorithms
		public EcTreeNode<T> Root()
		{
			EcTreeNode<T> n = this;
			while (n.Parent != null)
				n = n.Parent;
			return n;
		}

		/// <summary>
		/// Returns -1 for a root.
		/// </summary>
		public Int32 GetMyParentLinkIdx()
		{
			if (Parent == null)
				return -1;

			return Parent.Children.IndexOf(this);
		}

		/// <summary>
		/// If this node's slot idx1 holds C, then InsertSubTree(B, B, idx1, 1) puts B in slot idx1
		/// and C in B's slot 1, so B sits between this node and C. With a pre-built chain,
		/// firstNode is its top and lastNode its bottom. Invalid indexes or nulls change nothing.
		/// </summary>
		public void InsertSubTree(EcTreeNode<T> firstNode, EcTreeNode<T> lastNode, Int32 idx1, Int32 idx2)
		{
			if (firstNode == null || lastNode == null || idx1 >= Children.Count || idx1 < 0 || idx2 >= lastNode.Children.Count || idx2 < 0)
				return;

			EcTreeNode<T> n = Children[idx1];
			Children[idx1] = firstNode;
			firstNode.Parent = this;

			lastNode.Children[idx2] = n;
			if (n != null)
				n.Parent = lastNode;
		}

		/// <summary>
		/// Reverse of InsertSubTree. For A→B→C, B.RemoveSubTree(B, 1) moves C into B's slot in A,
		/// empties B's slot 1 and detaches B, which keeps its other children.
		/// </summary>
		public void RemoveSubTree(EcTreeNode<T> lastNode, Int32 idx2)
		{
			if (lastNode == null || idx2 >= lastNode.Children.Count || idx2 < 0)
				return;

			// A root cannot be cut out; the method returns before any slot is touched.
			Int32 linkIdx1 = GetMyParentLinkIdx();
			if(linkIdx1 == -1)
				return;

			EcTreeNode<T> n = lastNode.Children[idx2];
			lastNode.Children[idx2] = null;
			if (n != null)
				n.Parent = Parent;

			if (Parent != null)
			{
				Parent.Children[linkIdx1] = n;
				Parent = null;
			}
		}

		public void InsertSubTreeAfterParent(EcTreeNode<T> firstNode, EcTreeNode<T> lastNode, Int32 idx2)
		{
			if (Parent == null)
				return;

			Int32 linkIdx1 = GetMyParentLinkIdx();
			Parent.InsertSubTree(firstNode, lastNode, linkIdx1, idx2);
		}

		public void InsertNodeAfterParent(EcTreeNode<T> newNode, Int32 idx2)
		{
			if (Parent == null)
				return;

			Int32 linkIdx1 = GetMyParentLinkIdx();
			Parent.InsertSubTree(newNode, newNode, linkIdx1, idx2);
		}

		public void InsertChildNode(EcTreeNode<T> newNode, Int32 idx1, Int32 idx2)
		{
			InsertSubTree(newNode, newNode, idx1, idx2);
		}

		public bool AppendChildNode(EcTreeNode<T> newNode, Int32 idx1)
		{
			if (newNode == null || idx1 >= Children.Count || idx1 < 0)
				return false;

			Children[idx1]= newNode;
			newNode.Parent = this;
			return false;
		}

		/// <summary>
		/// Cuts out the chain from this node down to nextNode's parent, and nextNode takes this
		/// node's slot.
		/// </summary>
		public void LinkParentNode(EcTreeNode<T> nextNode)
		{
			if (nextNode == null || nextNode == this)
				return;

			Int32 linkIdx1 = nextNode.GetMyParentLinkIdx();
			if(linkIdx1 == -1)
				return;

			RemoveSubTree(nextNode.Parent, linkIdx1);
		}

		/// <summary>
		/// Detaches this node with its whole subtree; the parent's slot becomes null.
		/// </summary>
		public void RemoveNode()
		{
			if(Parent == null)
				return;

			Int32 idx = GetMyParentLinkIdx();
			if(idx == -1)
				return;

			Parent.Children[idx] = null;
			Parent = null;
		}

		public IEnumerable<EcTreeNode<T> > PreOrderTraversalEnumerator
		{
			get { return GetPreOrderTraversalEnumerator(null, null); }
		}

		public IEnumerable<EcTreeNode<T> > PreOrderTraversalEnumeratorAlphabetic
		{
			get { return GetPreOrderTraversalEnumeratorAlphabetic(null, null); }
		}

		/// <summary>
		/// Children are pushed right to left, so slot 0 is visited first. A child that meets
		/// nodeQuitCondition is skipped with its subtree. If it also meets nodeBreakCondition,
		/// pending nodes are dropped, but that node's lower-index children are still pushed
		/// afterwards.
		/// </summary>
		public IEnumerable<EcTreeNode<T> > GetPreOrderTraversalEnumerator(Predicate<EcTreeNode<T> > nodeQuitCondition, Predicate<EcTreeNode<T> > nodeBreakCondition = null)
		{
			Stack<EcTreeNode<T> > stack = new Stack<EcTreeNode<T> >();

			stack.Push(this);
			EcTreeNode<T> curNode = null;
			Int32 counter = 0;

			while (stack.Count > 0)
			{
				curNode = stack.Pop();
				// The counter check against 5000 goes to the assert helper, and a true result ends
				// the walk.
				if(Logger.InternalError.Assert(++counter < 5000, "EcTreeNode: GetPreOrderTraversalEnumerator() avoid possible endless loop"))
					break;

				yield return curNode;

				if (curNode.Children.Count == 0)
					continue;
				
				for(Int32 i = curNode.Children.Count -1; i >= 0 ; i--)
				{
					if(curNode.Children[i] != null)
					{
						if(nodeQuitCondition == null || ! nodeQuitCondition(curNode.Children[i]))
							stack.Push(curNode.Children[i]);
						else if (nodeBreakCondition != null && nodeBreakCondition(curNode.Children[i]))
							stack.Clear();//pretend that we are done
					}
				}
				curNode = null;
			}
		}

		public IEnumerable<EcTreeNode<T> > GetPreOrderTraversalEnumeratorAlphabetic(Predicate<EcTreeNode<T> > nodeQuitCondition, Predicate<EcTreeNode<T> > nodeBreakCondition = null)
		{
			Stack<EcTreeNode<T> > stack = new Stack<EcTreeNode<T> >();

			stack.Push(this);
			EcTreeNode<T> curNode = null;
			Int32 counter = 0;

			while (stack.Count > 0)
			{
				curNode = stack.Pop();
				if(Logger.InternalError.Assert(++counter < 5000, "EcTreeNode: GetPreOrderTraversalEnumeratorAlphabetic() avoid possible endless loop"))
					break;

				yield return curNode;

				List<EcTreeNode<T> > nodeChildren = curNode.Children;
				EcEniSlave curSlave = curNode.Value as EcEniSlave;

				// For an EcEniSlave payload with this vendor id and "YYYY" port physics, with all
				// three slots filled, children are visited in slot order 1, 2, 0. The node's own
				// Children list is not changed.
				if (curSlave != null && curSlave.VendorId == 24776 && curSlave.PortPhysics.Equals("YYYY") && nodeChildren.Count == 3)
				{
					if (nodeChildren.Count(n => n != null) == 3)
					{
						nodeChildren = new List<EcTreeNode<T>> { curNode.Children[1], curNode.Children[2], curNode.Children[0] };
					}
				}

				if (nodeChildren.Count == 0)
					continue;
				
				for(Int32 i = nodeChildren.Count -1; i >= 0 ; i--)
				{
					if(nodeChildren[i] != null)
					{
						if(nodeQuitCondition == null || ! nodeQuitCondition(nodeChildren[i]))
							stack.Push(nodeChildren[i]);
						else if (nodeBreakCondition != null && nodeBreakCondition(nodeChildren[i]))
							stack.Clear();//pretend that we are done
					}
				}
				curNode = null;
			}
		}

		/// <summary>
		/// copyFunc must return a node with at least as many empty child slots as its source. The
		/// root copy must have a null Parent, since the loop ends when the cursor climbs above it.
		/// nodeCancelCondition is checked at every source node the cursor reaches, including on the
		/// way back up, and returns the partial copy.
		/// </summary>
		public EcTreeNode<T> CopyTree(Func<EcTreeNode<T>, EcTreeNode<T>> copyFunc, Predicate<EcTreeNode<T>> nodeCancelCondition = null)
		{
			if (Logger.InternalError.Assert(copyFunc != null, "CopyTree: copyFunc is null"))
				return null;

			EcTreeNode<T> curSelf = this;
			EcTreeNode<T> curNew = copyFunc(curSelf);
			EcTreeNode<T> retTree = curNew;

			while (curNew != null)
			{
				if (nodeCancelCondition != null && nodeCancelCondition(curSelf))
					return retTree;

				bool doContinue = false;

				// Finds the first source child whose copy slot is still empty, copies it and
				// descends into it. When none is left, both cursors climb one level.
				for (Int32 i = 0; i < curSelf.Children.Count; i++)
					if (curSelf.Children[i] != null && curNew.Children[i] == null)
					{
						curNew.Children[i] = copyFunc(curSelf.Children[i]);
						curNew.Children[i].Parent = curNew;

						curSelf = curSelf.Children[i];
						curNew = curNew.Children[i];
						doContinue = true;

						break;
					}

				if (!doContinue)
				{
					curSelf = curSelf.Parent; curNew = curNew.Parent;
				}
			}

			return retTree;
		}
		#endregion
	};
}
