/*
 * Replaces the text of one text object on a network canvas as an undoable action, optionally
 * resizing a comment panel along with it. The constructor records how to find the object again:
 * network, item id, object type and, for pin variable editors, the pin reference name. It also
 * records the old and new text and sizes. Execute and undo each re-locate the object through
 * GetTextItem and write the text to the object and its rendering shape. They then update label
 * visibility, resize a comment panel whose size differs, redraw, and push the text into a hidden
 * active editor.
 */
using System;
using System.Windows;

using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Undo.UndoableAction;

namespace PelreLin.DranoVel.Programming.Model
{
	public class SetTextUndoableAction : AbstractUndoableAction
	{
		private string newText;
		private string oldText;
		private string defaultText;

		private long networkID;
		private long itemID;
		/// <summary>
		/// Chooses how GetTextItem locates the object: a background lookup for comment panels and
		/// labels, a block part lookup otherwise.
		/// </summary>
		private OBJECT_TYPE objType;

		private GraphicProgCanvasData mainGraphicCanvas;

		/// <summary>
		/// Set only for input or output pin variable editors; it selects that pin's editor within
		/// the block.
		/// </summary>
		private readonly string pinReferenceName;

		/// <summary>
		/// Size.Empty means no boundary was given, and execute and undo then leave the size alone.
		/// </summary>
		private Size orgSize = Size.Empty;
		private Size newSize = Size.Empty;


		public SetTextUndoableAction(GraphicProgCanvasData graphCanvas,
														long networkID,
														ObjectTextBase textBase,
														string newText,
														string defaultText = "",
														IBoundary boundary = null)
		{
			objType = textBase.ObjectType;
			if (objType == OBJECT_TYPE.OT_PIN_INPUT_VAR_EDITOR)
			{
				pinReferenceName = (textBase as ObjBlockInVarEditor)?.ReferenceName;
			}
			else if (objType == OBJECT_TYPE.OT_PIN_OUTPUT_VAR_EDITOR)
			{
				pinReferenceName = (textBase as ObjBlockOutVarEditor)?.ReferenceName;
			}
			if (objType == OBJECT_TYPE.OT_NETWORK_LABEL_EDITOR)
			{
				// Network label text is stored in upper case on both sides, so typing "main" over
				// "start" gives "MAIN" on execute and "START" on undo.
				this.newText = newText.ToUpper();
				this.oldText = textBase.Text.ToUpper();
			}
			else
			{
				this.newText = newText;
				this.oldText = textBase.Text;
			}
			this.defaultText = defaultText;

			if (boundary != null)
			{
				orgSize = new Size(textBase.Width, textBase.Height);
				newSize = new Size(boundary.Width, boundary.Height);
			}

			this.itemID = textBase.ID;
			this.networkID = networkID;
			this.mainGraphicCanvas = graphCanvas;
		}

		protected override void ExecuteCore()
		{
			ObjectTextBase item = GetTextItem();
			if (item == null)
			{
				return;
			}

			ShapeTextBase itemShape = item?.RenderingShape != null ? item?.RenderingShape as ShapeTextBase : null;

			if (item == null)
			{
				return;
			}
			// Null or empty new text falls back to defaultText; undo, by contrast, always restores
			// oldText as it was captured.
			if (!string.IsNullOrEmpty(newText))
			{
				item.Text = this.newText;
				if (itemShape != null)
				{
					itemShape.Text = this.newText;
				}
			}
			else
			{
				item.Text = this.defaultText;
				if (itemShape != null)
				{
					itemShape.Text = this.defaultText;
				}
			}
			CheckIsLabelObj(item);

			// The size and layout are only updated when the width or the height actually differs.
			if (item.ObjectType == OBJECT_TYPE.OT_COMMENT_PANEL
				&& newSize != Size.Empty
				&& (item.Width != newSize.Width || item.Height != newSize.Height))
			{
				item.Width = newSize.Width;
				item.Height = newSize.Height;

				if (itemShape != null)
				{
					itemShape.Width = newSize.Width;
					itemShape.Height = newSize.Height;
				}

				mainGraphicCanvas.UpdateCanvas(networkID);
				mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
			}

			// Both the model object and its shape are invalidated so that the change is redrawn.
			item.InvalidateVisual();
			if (itemShape != null)
			{
				itemShape.InvalidateVisual();
			}

			mainGraphicCanvas.OnContentModifiedByOperation();

			SyncTextToEditorForInputingWithoutEditor(item);
		}

		protected override void UnExecuteCore()
		{
			ObjectTextBase item = GetTextItem();
			if (item == null)
			{
				return;
			}

			ShapeTextBase itemShape = item.RenderingShape != null ? item.RenderingShape as ShapeTextBase : null;

			// Undo writes oldText even when it is empty, because that was the text before the
			// action.
			item.Text = this.oldText;
			if (itemShape != null)
			{
				itemShape.Text = this.oldText;
			}
			CheckIsLabelObj(item);

			if (item.ObjectType == OBJECT_TYPE.OT_COMMENT_PANEL
				&& orgSize != Size.Empty
				&& (item.Width != orgSize.Width || item.Height != orgSize.Height))
			{
				item.Width = orgSize.Width;
				item.Height = orgSize.Height;

				if (itemShape != null)
				{
					itemShape.Width = orgSize.Width;
					itemShape.Height = orgSize.Height;
				}

				mainGraphicCanvas.UpdateCanvas(networkID);
				mainGraphicCanvas.OnUpdateWhenContentChangedEvent();
			}

			item.InvalidateVisual();
			if (itemShape != null)
			{
				itemShape.InvalidateVisual();
			}

			mainGraphicCanvas.OnContentModifiedByOperation();

			SyncTextToEditorForInputingWithoutEditor(item);
		}

		/// <summary>
		/// Acts only when the action targets a network label editor. A non-empty label makes the
		/// network show its label and closes the active editor, and the content-changed handler is
		/// raised in either case.
		/// </summary>
		private void CheckIsLabelObj(ObjectTextBase item)
		{
			if (objType == OBJECT_TYPE.OT_NETWORK_LABEL_EDITOR
				&& item is ObjNetworkLabelEditor)
			{
				ObjNetworkLabelEditor LabelObj = item as ObjNetworkLabelEditor;

				if (!LabelObj.CheckEmptyContent())
				{
					((mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData)).ShowNetworkLabel();
					mainGraphicCanvas.HideActiveEditor();
				}

				mainGraphicCanvas.OnContentChangedHandler();
			}
		}

		/// <summary>
		/// Looks the object up fresh on every call instead of holding a reference, and returns null
		/// if the network, block or part is missing. Comment panels and network labels are found by
		/// type among background objects, pin editors by type and pin reference name, and other
		/// parts by type with HT_NONE.
		/// </summary>
		private ObjectTextBase GetTextItem()
		{
			ObjectTextBase item = null;

			NetworkCanvasData network = mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData;
			if (network != null)
			{
				if (objType == OBJECT_TYPE.OT_COMMENT_PANEL
					|| objType == OBJECT_TYPE.OT_NETWORK_LABEL_EDITOR
					|| objType == OBJECT_TYPE.OT_NETWORK_LABEL)
				{
					item = network.FindBackgroundObject(objType) as ObjectTextBase;
				}
				else
				{
					BlockCanvasData block = network.FindBlockByUUID(itemID) as BlockCanvasData;
					if (block != null)
					{
						if (objType == OBJECT_TYPE.OT_PIN_INPUT_VAR_EDITOR
							|| objType == OBJECT_TYPE.OT_PIN_OUTPUT_VAR_EDITOR)
						{
							item = block.FindBlockPart(objType, pinReferenceName) as ObjectTextBase;
						}
						else
						{
							item = block.FindBlockPart(objType, HIT_TYPE.HT_NONE) as ObjectTextBase;
						}
					}
				}
			}

			return item;
		}

		/// <summary>
		/// When an active editor exists but is hidden, the new text is copied into it and the
		/// editor is hidden again, keeping it in step with text that was changed without it.
		/// </summary>
		private void SyncTextToEditorForInputingWithoutEditor(ObjectTextBase textBase)
		{
			if (this.mainGraphicCanvas != null
				&& textBase != null)
			{
				NetworkCanvasData networkCanvasData = mainGraphicCanvas.FindNetworkByUUID(networkID) as NetworkCanvasData;
				UIElement uiElement = mainGraphicCanvas.EventObject?.OnGetActiveEditorHandler();

				if (networkCanvasData != null
					&& uiElement != null
					&& uiElement.Visibility == Visibility.Hidden
					&& textBase.ObjectType != OBJECT_TYPE.OT_MSM_COMMENT_PANEL) //msmWpf only commentPanel not has the real editor.
				{
					networkCanvasData.SyncTextValueToActiveEditor(textBase, false, false, false, false);
					mainGraphicCanvas.HideActiveEditor();
				}
			}
		}
	}
}
