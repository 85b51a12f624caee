/*
 * Holds the root nodes of a tree view and exposes them as Items, raising a change of Items
 * whenever the root collection changes. The selected node's property changes are re-raised under
 * the same names on this view model. The drag and drop commands look up the TreeViewItem under the
 * pointer and move a dragged node under the target node, but only for matching data formats,
 * targets that accept drops and drops that would not place a node inside its own subtree. Dispose
 * and DetachProject dispose the roots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using PelreLin.DIAStudio.Collections;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DIAStudio.UIFramework.Extension;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System.Windows.Controls;
using System.ComponentModel;
using System.Collections.Specialized;

namespace PelreLin.DranoVel.UIFramework.Modules.TreeView
{
	public class DIATreeViewModel<T> : UIViewModelBase, IDIATreeViewModel<T>, IDIATreeViewModel, ICommandRerouter where T : IDIATreeNodeItem
	{
		/// <summary>
		/// Holds only the root nodes; deeper nodes live in each node's own collection.
		/// </summary>
		protected InternalObservableCollection<T> _nodes;

		public ICommand DragCommand { get; }

		public ICommand DropCommand { get; }

		private object _content;

		private ContextMenuViewModel _contextMenuViewModel;

		public object Content
		{
			get { return _content; }
			set
			{
				Set(ref _content, value, "Content");
			}
		}

		public ContextMenuViewModel ContextMenuViewModel
		{
			get { return _contextMenuViewModel; }
			set
			{
				Set(ref _contextMenuViewModel, value, "ContextMenuViewModel");
			}
		}

		private bool _isInEditMode;

		public bool IsInEditMode
		{
			get { return _isInEditMode; }
			set
			{
				Set(ref _isInEditMode, value, "IsInEditMode");
			}
		}

		public IEnumerable<T> Items
		{
			get { return _nodes; }
		}

		private T _selectedItem;

		public T SelectedItem
		{
			get { return _selectedItem; }
			set
			{
				// The old item loses focus and its forwarding subscription only when a different
				// value replaces it.
				if (_selectedItem != null && _selectedItem.Equals(value) == false)
				{
					_selectedItem.IsFristFocus = false;
					
					_selectedItem.PropertyChanged -= SelectedItem_PropertyChanged;
				}
				// The subscription is made only when Set reports a change, so setting the same
				// item twice does not subscribe it twice.
				if (Set(ref _selectedItem, value, "SelectedItem"))
				{
					if (_selectedItem != null)
					{
						_selectedItem.PropertyChanged += SelectedItem_PropertyChanged;
					}
				}
			}
		}

		public DIATreeViewModel(string key)
		{
			DragCommand = DelegateCommandFactory.Create<DragEventArgs>(DoDrag, CanDoDrag);
			DropCommand = DelegateCommandFactory.Create<DragEventArgs>(DoDrop, CanDrop);
			Key = key;
			_nodes = new InternalObservableCollection<T>();
			_nodes.CollectionChanged += Nodes_CollectionChanged;
		}

		/// <summary>
		/// Disposes and clears the roots but keeps the collection and its handler, so new nodes can
		/// be added afterwards.
		/// </summary>
		public void DetachProject()
		{
			if (_nodes != null)
			{
				foreach (var node in _nodes)
				{
					node.Dispose();
				}
				_nodes.Clear();
			}
		}

		public void AddNode(T node)
		{
			// Adding a node that is already a root does nothing.
			if (!_nodes.Contains(node))
			{
				_nodes.Add(node);
			}
		}

		public void AddNodes(IEnumerable<T> nodes)
		{
			foreach (var node in nodes)
			{
				AddNode(node);
			}
		}

		#region Display

		public virtual bool CanDoDrag(DragEventArgs e)
		{
			var item = e.OriginalSource as DependencyObject;
			// Finds the TreeViewItem that contains the element under the pointer; its Header must
			// be a T, because it is cast without a check.
			var treeViewItem = item.GetDependencyObjectParent<TreeViewItem>();

			if (treeViewItem == null)
				return false;
			else
				return ((T)treeViewItem.Header).AllowDrop || ((T)treeViewItem.Header).ParentNode == null;
		}

		public virtual bool CanDrop(DragEventArgs e)
		{
			var item = e.OriginalSource as DependencyObject;
			var treeViewItem = item.GetDependencyObjectParent<TreeViewItem>();

			if (treeViewItem == null)
				return false;
			else
				return ((T)treeViewItem.Header).AllowDrop || ((T)treeViewItem.Header).ParentNode == null;
		}

		public virtual void DoDrag(DragEventArgs e)
		{
			// The effect stays None unless every check below passes, so the cursor shows no drop
			// by default.
			e.Effects = DragDropEffects.None;
			var treeViewItem = (e.OriginalSource as UIElement).GetDependencyObjectParent<TreeViewItem>(); //发出拖动作的treeview实例
			if (treeViewItem != null && treeViewItem.Header is T)
			{
				var targetItem = (T)treeViewItem.Header;

				foreach (var dragFormate in e.Data.GetFormats())
				{
					if (dragFormate.Equals(targetItem.Data_Formate))
					{
						if (targetItem.AllowDrop || targetItem.ParentNode == null)
						{
							var draggedItem = e.Data.GetData(dragFormate);
							// A node cannot be dropped onto itself.
							if ((draggedItem is T) && !draggedItem.Equals(targetItem)) //符合拖动条件
							{
								e.Effects = DragDropEffects.Move;
							}
						}
					}
				}
			}
			e.Handled = true;
		}

		public virtual void DoDrop(DragEventArgs e)
		{

			var treeViewItem = (e.OriginalSource as UIElement).GetDependencyObjectParent<TreeViewItem>();//发出拖动作的treeview实例
			if (treeViewItem.Header is T)// 拖动目的地是符合要求
			{
				var targetItem = (T)treeViewItem.Header;

				foreach (var dragFormate in e.Data.GetFormats())
				{
					if (dragFormate.Equals(targetItem.Data_Formate))
					{
						var draggedItem = e.Data.GetData(dragFormate);
						// The ancestor check stops a node from being moved into its own subtree,
						// which would make a cycle.
						if ((draggedItem is T) && !draggedItem.Equals(targetItem) && !IsAncestorOf((T)draggedItem, targetItem))
						{
							T newItem = (T)draggedItem;
							// Assumes the dragged node has a parent. Removing it clears
							// ParentNode, and adding it to the target sets ParentNode to the
							// target.
							newItem.ParentNode.RemoveChildItem(newItem);
							targetItem.AddChildItem(newItem);
						}
					}
				}
			}
			e.Handled = true;
		}

		private bool IsAncestorOf(T item, T target)
		{
			// Walks up from target: with item A and target C whose chain is C to B to A, this
			// returns true.
			for (var p = target.ParentNode; p != null; p = p.ParentNode)
			{
				if (p.Equals(item))
					return true;
			}
			return false;
		}
		#endregion
		/// <summary>
		/// 获取选择的 Command 处理类（从根节点数据类型的右键菜单获取）
		/// </summary>
		/// <param name="command">命令 CommandViewModel.</param>
		/// <returns>处理 Command 命令的类实体</returns>
		public virtual Commands.ICommandHandler GetCommandHandler(CommandViewModel command)
		{
			return ContextMenuViewModel?.GetCommandHandler(command);
		}

		public void RemoveAllNode()
		{
			// Unlike DetachProject, the removed nodes are not disposed.
			_nodes.Clear();
		}

		public void RemoveNode(T node)
		{
			_nodes.Remove(node);
		}

		public void RemoveNodes(IEnumerable<T> nodes)
		{
			foreach (var node in nodes)
			{
				RemoveNode(node);
			}
		}

		#region IDisposable

		protected override void OnDispose()
		{
			if (_nodes != null)
			{
				foreach (var node in _nodes)
				{
					node.Dispose();
				}
				_nodes.Clear();
				_nodes.CollectionChanged -= Nodes_CollectionChanged;
				_nodes = null;
			}

			if (Content != null)
			{
				Content = null;
			}
			base.OnDispose();
		}

		#endregion IDisposable

		protected virtual void OnNodeChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
		}

		#region Event

		private void Nodes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Subclasses see the change before bindings are told to read Items again.
			OnNodeChanged(sender, e);
			RaisePropertyChanged("Items");
		}

		private void SelectedItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A node change such as DisplayName is re-raised on this view model under the same
			// property name.
			RaisePropertyChanged(e.PropertyName);
		}

		#endregion Event
	}
}
