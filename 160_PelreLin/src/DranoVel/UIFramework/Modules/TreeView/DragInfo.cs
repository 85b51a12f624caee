/*
 * Plain data holders for a drag: the dragged items, each with its source, plus a drop target type
 * and a drop position.
 */
using System.Collections.Generic;

namespace PelreLin.DranoVel.UIFramework.Modules.TreeView
{
	public class DragInfo
	{
		public IEnumerable<DragItem> DragItems { get; protected set; }

		public DropTargetType DropTargetType { get; protected set; }

		/// <summary>
		/// Unlike the other properties, the position can be set from outside after construction.
		/// </summary>
		public DropTargetType DropPosition { get; set; }

		public DragInfo(IEnumerable<DragItem> dragItems, DropTargetType dropTargetType)
		{
			DragItems = dragItems;
			this.DropTargetType = dropTargetType;
		}
	}

	public class DragItem
	{
		public ITreeNodeItem Node { get; protected set; }
		public object Source { get; protected set; }

		public DragItem(ITreeNodeItem node, object source)
		{
			Node = node;
			Source = source;
		}
	}
}
