/*
 * Edits connections between CFC block pins and drives the inline combo-box editors used to name
 * variables and blocks. Connections live in two places: the pins' mutual ConnectionList
 * collections in the model, and the AStarLinkElement links in the designer document. Model changes
 * go through the private connect and remove helpers, which also push undo entries. The combo-box
 * handlers work as a chain. Key-up refreshes suggestions, key-down moves through them or commits
 * them and jumps to the next editor, and end-edit plus visibility changes check the text against
 * the _oriComboText snapshot before any block or variable status is updated.
 */
using Obledex.GraphicEngine.CFC.UndoManager;
using DevExpress.XtraBars;
using Dalssoft.DiagramNet;
using static Dalssoft.DiagramNet.Designer;
using Diagram.NET;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;
using PelreLin.Component.Common.UI;
using PelreLin.Component.Common.Utils;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.DIAStudio.Programming.Utility;
using PelreLin.DIAStudio.Tag;
using PelreLin.DIAStudio.Tag.Type;
using PelreLin.DranoVel.Tag.Type;
using Obledex.GraphicEngine.CFC.Intellisense;
using Obledex.GraphicEngine.CFC.UiComponent;
using SolsaVel.Common.Utility;
using SolsaVel.Programming.CFC;
using SolsaVel.Programming.CFC.Command;
using SolsaVel.Programming.CFC.DataChangedAction;
using SolsaVel.Programming.CFC.GraphicObject;
using SolsaVel.Programming.CFC.UndoManager;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Obledex.GraphicEngine.Control;

namespace Obledex.GraphicEngine.CFC;

public partial class Controller : PropertyObservable, IGraphicParent, IDisposable
{
	/// <summary>
	/// Connects the selected pin to the nearest free pin in the given direction, via the two-pin
	/// AddConnection overload. The roles are set by the selection. A free in pin looks for an out
	/// pin. An in pin that is already linked moves its source onto the nearest free in pin and
	/// drops its own link. An out pin looks for an in pin. If nothing is found, only the button
	/// status is refreshed.
	/// </summary>
	public void AddConnection(Direction direction)
	{
		ResetInitialState();
		if (!(_cfcGraphicControl.Designer.SelectedElement is ConnectorElement connectorElement))
		{
			return;
		}
		BaseElement baseElement = null;
		CAVPinGraphic cAVPinGraphic = null;
		CAVPinGraphic cAVPinGraphic2 = null;
		if (connectorElement.ParentElement is CAVInPinGraphic cAVInPinGraphic)
		{
			// A null result means no link element ends at this in pin.
			if (IsPinHasConnection(cAVInPinGraphic) == null)
			{
				baseElement = SearchNearestGraphic(direction, SearchGraphics.AVAILABLE_OUT_PIN);
				if (baseElement is ConnectorElement connectorElement2 && connectorElement2.ParentElement is CAVOutPinGraphic cAVOutPinGraphic)
				{
					cAVPinGraphic = cAVInPinGraphic;
					cAVPinGraphic2 = cAVOutPinGraphic;
				}
			}
			else
			{
				baseElement = SearchNearestGraphic(direction, SearchGraphics.AVAILABLE_IN_PIN);
				if (baseElement is ConnectorElement connectorElement3 && connectorElement3.ParentElement is CAVInPinGraphic cAVInPinGraphic2)
				{
					cAVPinGraphic = cAVInPinGraphic2;
					// Takes the source out pin of the existing link before RemoveConnection
					// detaches it, so that the same source is reconnected to the new in pin.
					cAVPinGraphic2 = IsPinHasConnection(cAVInPinGraphic).First();
					RemoveConnection(cAVInPinGraphic.PinGraphicBase);
				}
			}
		}
		else if (connectorElement.ParentElement is CAVOutPinGraphic cAVOutPinGraphic2)
		{
			baseElement = SearchNearestGraphic(direction, SearchGraphics.AVAILABLE_IN_PIN);
			if (baseElement is ConnectorElement connectorElement4 && connectorElement4.ParentElement is CAVInPinGraphic cAVInPinGraphic3)
			{
				cAVPinGraphic = cAVInPinGraphic3;
				cAVPinGraphic2 = cAVOutPinGraphic2;
			}
		}
		if (baseElement != null)
		{
			AddConnection(cAVPinGraphic, cAVPinGraphic2);
			_cfcGraphicControl.Designer.RequireRedraw(RedrawObject.All, setChanged: true);
			// Selects the found connector, so that repeated calls walk on from it.
			_cfcGraphicControl.Designer.SelectElement(baseElement, allowMultiSelection: true);
		}
		UpdateButtonStatus();
	}

	/// <summary>
	/// Public removal: detaches the model connections and redraws. If a ProgramModified listener is
	/// set, it is told that a connection was removed.
	/// </summary>
	public void RemoveConnection(CAVPinGraphic cAVPinGraphic)
	{
		RemoveConnection(cAVPinGraphic.PinGraphicBase);
		_cfcGraphicControl.Designer.RequireRedraw(RedrawObject.All, setChanged: true);
		UpdateButtonStatus();
		_cfcWorkSheet.ProgramModified?.InformApplicationDataChanged(new CfcRemoveConnectionAction());
	}

	/// <summary>
	/// Looks up the link in the designer document, not in the pin model. It returns null instead of
	/// an empty list when no link matches, and a one-element list otherwise, because only the first
	/// matching link is taken. An in pin is matched against each link's Connector2 end. The list
	/// then holds the pin on that link's Connector1 end.
	/// </summary>
	public IList<CAVPinGraphic> IsPinHasConnection(CAVPinGraphic cAVPinGraphic)
	{
		IList<CAVPinGraphic> GetConnectionOutPinGraphicByInPinId(Guid inPinId)
		{
			AStarLinkElement diagramLinkElement = _cfcGraphicControl.Designer.Document.Elements.OfType<AStarLinkElement>().FirstOrDefault((AStarLinkElement x) => ((x as BaseLinkElement).Connector2.ParentElement as CAVPinGraphic).PinGraphicBase.GlobalId == inPinId);
			if (!(diagramLinkElement is null))
			{
				return new List<CAVPinGraphic> { (diagramLinkElement as BaseLinkElement).Connector1.ParentElement as CAVPinGraphic };
			}
			return null;
		}

		// Matches the pin against Connector1 and also returns the Connector1 pin of that link.
		IList<CAVPinGraphic> GetConnectionOutPinGraphicByOutPinId(Guid outPinId)
		{
			AStarLinkElement diagramLinkElement = _cfcGraphicControl.Designer.Document.Elements.OfType<AStarLinkElement>().FirstOrDefault((AStarLinkElement x) => ((x as BaseLinkElement).Connector1.ParentElement as CAVPinGraphic).PinGraphicBase.GlobalId == outPinId);
			if (!(diagramLinkElement is null))
			{
				return new List<CAVPinGraphic> { (diagramLinkElement as BaseLinkElement).Connector1.ParentElement as CAVPinGraphic };
			}
			return null;
		}
		if (cAVPinGraphic is CAVInPinGraphic)
		{
			return GetConnectionOutPinGraphicByInPinId(cAVPinGraphic.PinGraphicBase.GlobalId);
		}
		return GetConnectionOutPinGraphicByOutPinId(cAVPinGraphic.PinGraphicBase.GlobalId);
	}

	/// <summary>
	/// Detaches a pin from every peer. For each peer it first records where the pin sat in the
	/// peer's list. For example, if a peer's list is [X, pin], it records (peer, 1), so that undo
	/// can reinsert the pin at that same index.
	/// </summary>
	private void RemoveConnection(IPinBase pin)
	{
		List<Tuple<IPinBase, int>> list = new List<Tuple<IPinBase, int>>(pin.ConnectionList.Count);
		foreach (IPinBase connection in pin.ConnectionList)
		{
			int item = connection.ConnectionList.IndexOf(pin);
			list.Add(new Tuple<IPinBase, int>(connection, item));
			connection.ConnectionList.Remove(pin);
		}
		if (_undoList.IsAllowedToAddUndo)
		{
			_undoList.AddUndo(CAVUndoRemoveConnection.GetUndoRemove(pin, list));
		}
		// The pin's own list is cleared last and through a ToList copy, since the loop above has
		// to read it while the peers are edited.
		pin.ConnectionList.RemoveRange(pin.ConnectionList.ToList());
	}

	/// <summary>
	/// Orders the pair as (out, in) whichever way it is passed. Null pins and two pins of the same
	/// direction are ignored. A link is made only when the in pin has no connection yet. This lets
	/// an in pin take one source, while an out pin may feed many.
	/// </summary>
	private void ConnectObjectToPin(IPinBase pin1, IPinBase pin2)
	{
		if (pin1 == null || pin2 == null)
		{
			return;
		}
		IPinBase pinBase;
		IPinBase pinBase2;
		if (pin1 is IOutPinBase && pin2 is IInPinBase)
		{
			pinBase = pin1;
			pinBase2 = pin2;
		}
		else
		{
			if (!(pin1 is IInPinBase) || !(pin2 is IOutPinBase))
			{
				return;
			}
			pinBase = pin2;
			pinBase2 = pin1;
		}
		// When the in pin is already connected, the request is dropped without an undo entry.
		if (pinBase2.ConnectionList.Count == 0)
		{
			pinBase.ConnectionList.Add(pinBase2);
			pinBase2.ConnectionList.Add(pinBase);
			if (_undoList.IsAllowedToAddUndo)
			{
				_undoList.AddUndo(CAVUndoAddConnection.GetUndoAdd(pinBase, pinBase2));
			}
		}
	}

	/// <summary>
	/// Returns true when the pin is connected to any of the block's input variables (for an
	/// InVariable pin) or output variables (for an OutVariable pin). Unconnected pins and other pin
	/// kinds give false.
	/// </summary>
	private bool IsBlockConnectWithVariable(Block block, IPinBase pinBase)
	{
		ObservableCollectionEx<IPinBase> connectionList = pinBase.ConnectionList;
		if (!connectionList.Any())
		{
			return false;
		}
		bool result = false;
		IEnumerable<IPinBase> blockPins = null;
		if (pinBase is InVariable)
		{
			blockPins = block.InputVariables.OfType<IPinBase>();
		}
		else if (pinBase is OutVariable)
		{
			blockPins = block.OutputVariables.OfType<IPinBase>();
		}
		if (blockPins != null && connectionList.Any((IPinBase x) => blockPins.Contains(x)))
		{
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Resets the jump-navigation state, so that the next Enter or Tab search starts fresh.
	/// </summary>
	internal void InitializeJumpComboboxEditor()
	{
		_allLinkedBlocks.Clear();
		_currentLinkBlock = null;
		_lastJumpComboboxGuid = Guid.Empty;
	}

	/// <summary>
	/// Owner-draws each suggestion row: a gray background when selected and white otherwise, the
	/// icon at the left edge and the name shifted 20 pixels right to clear it. The selected row's
	/// description is shown as a tooltip beside the popup. Handled stops the default drawing.
	/// </summary>
	private void DComboBoxDrawItem(object sender, ListBoxDrawItemEventArgs e)
	{
		if (e.State == DrawItemState.Selected)
		{
			using SolidBrush brush = new SolidBrush(Color.LightGray);
			e.Cache.FillRectangle(brush, e.Bounds);
		}
		else
		{
			using SolidBrush brush2 = new SolidBrush(Color.White);
			e.Cache.FillRectangle(brush2, e.Bounds);
		}
		Rectangle rectangle = e.Bounds;
		rectangle.X += 20;
		Point location = new Point(e.Bounds.X, e.Bounds.Y);
		if (e.Item is ImageListBoxItem imageListBoxItem && imageListBoxItem.Tag is ISuggestedItem suggestedItem)
		{
			e.Cache.DrawString(suggestedItem.Name, e.Appearance.Font, Brushes.Black, rectangle);
			e.Cache.DrawImage(imageListBoxItem.Image, location);
			if ((e.State & DrawItemState.Selected) == DrawItemState.Selected && sender is DComboBoxEdit dComboBoxEdit && !string.IsNullOrEmpty(suggestedItem.Description))
			{
				ComboBoxPopupListBoxForm comboBoxPopupListBoxForm = dComboBoxEdit.GetPopupEditForm();
				dComboBoxEdit.ShowToolTip(suggestedItem.Description, comboBoxPopupListBoxForm.Width, dComboBoxEdit.Height);
			}
		}
		e.Handled = true;
	}

	/// <summary>
	/// Up and Down move within the popup's bounds. Down with the popup closed first moves the caret
	/// to the end and refreshes the suggestions, then opens the popup if there are any. Enter and
	/// Tab commit the text and move to the next editor.
	/// </summary>
	private void DComboBoxKeyDown(object sender, KeyEventArgs e)
	{
		if (!(sender is ComboBoxEdit comboBoxEdit))
		{
			return;
		}
		ComboBoxPopupListBoxForm comboBoxPopupListBoxForm = null;
		if (comboBoxEdit.IsPopupOpen)
		{
			comboBoxPopupListBoxForm = comboBoxEdit.GetPopupEditForm();
		}
		if (e.KeyCode == Keys.Up)
		{
			if (comboBoxPopupListBoxForm != null && comboBoxPopupListBoxForm.SelectedItemIndex - 1 >= 0)
			{
				comboBoxPopupListBoxForm.SelectedItemIndex--;
			}
			e.Handled = true;
			return;
		}
		if (e.KeyCode == Keys.Down)
		{
			if (comboBoxPopupListBoxForm == null)
			{
				comboBoxEdit.SelectionStart = comboBoxEdit.Text.Length;
				UpdateSuggestionList(comboBoxEdit);
				if (comboBoxEdit.Properties.Items.Count > 0)
				{
					comboBoxEdit.ShowPopup();
				}
			}
			else if (comboBoxPopupListBoxForm != null && comboBoxPopupListBoxForm.SelectedItemIndex + 1 < comboBoxPopupListBoxForm.Properties.Items.Count)
			{
				comboBoxPopupListBoxForm.SelectedItemIndex++;
			}
			e.Handled = true;
			return;
		}
		if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab)
		{
			// Collects the types expected at the edited spot. A variable takes the types of its
			// first connected pin, and an FB combo takes the block's type name. The list is passed
			// to intellisense along with the text.
			List<BaseType> list = new List<BaseType>();
			BaseElement selectedElement = _cfcGraphicControl.Designer.SelectedElement;
			if (selectedElement is null)
			{
				return;
			}
			bool flag = true;
			if (selectedElement is CAVVariableInGraphic cAVVariableInGraphic)
			{
				if (cAVVariableInGraphic.InVariable.ConnectionList.Count > 0)
				{
					IPinBase pinBase = cAVVariableInGraphic.InVariable.ConnectionList.FirstOrDefault();
					list.AddRange(pinBase.TypeList);
				}
			}
			else if (selectedElement is CAVVariableOutGraphic cAVVariableOutGraphic)
			{
				if (cAVVariableOutGraphic.OutVariable.ConnectionList.Count > 0)
				{
					IPinBase pinBase2 = cAVVariableOutGraphic.OutVariable.ConnectionList.FirstOrDefault();
					list.AddRange(pinBase2.TypeList);
				}
			}
			else if (selectedElement is ComboBoxElement comboBoxElement && comboBoxElement.Parent is CAVFBGraphic cAVFBGraphic)
			{
				if (comboBoxElement is IFBTypeName)
				{
					// Editing the FB type name turns off the jump to the next editor.
					flag = false;
				}
				else
				{
					list.Add(new DerivedType(cAVFBGraphic.Block.TypeName));
				}
			}
			// A highlighted popup item overrides the typed value with its FullName.
			string text = comboBoxEdit.EditValue?.ToString() ?? string.Empty;
			if (comboBoxPopupListBoxForm != null && comboBoxPopupListBoxForm.SelectedItemIndex >= 0)
			{
				if (comboBoxEdit.Properties.Items[comboBoxPopupListBoxForm.SelectedItemIndex] is ImageListBoxItem imageListBoxItem && imageListBoxItem.Tag is SuggestedItem suggestedItem)
				{
					text = suggestedItem.FullName;
				}
				if (!comboBoxEdit.Text.Equals(text))
				{
					comboBoxEdit.Text = text;
				}
			}
			if (!string.IsNullOrWhiteSpace(text) && selectedElement is IComboBoxElement comboBoxElement2)
			{
				bIntellisense.OnComboboxKeyPressEnter(comboBoxElement2, text, list);
			}
			// With the popup closed, focus jumps to the next combo: backwards when Shift is held,
			// with the Tab flag passed on. If the jump lands on the same element or its parent,
			// the jump state is reset, the parent is selected and the editor closes. With the
			// popup open, the first Enter or Tab only closes it.
			if (comboBoxPopupListBoxForm is null && flag)
			{
				BaseElement baseElement = GetNextComboboxEdit(selectedElement, !e.Shift, e.KeyCode == Keys.Tab);
				if (selectedElement != baseElement && selectedElement.Parent != baseElement)
				{
					_cfcGraphicControl.Designer.SelectElement(baseElement, allowMultiSelection: true);
					ShowEditor();
					return;
				}
				InitializeJumpComboboxEditor();
				if (baseElement.Parent != null)
				{
					baseElement = baseElement.Parent;
				}
				_cfcGraphicControl.Designer.SelectElement(baseElement, allowMultiSelection: true);
				CallInvokeCloseEditor();
			}
			else
			{
				comboBoxEdit.ClosePopup();
			}
			e.Handled = true;
		}
	}

	/// <summary>
	/// Navigation, modifier and commit keys are swallowed here, because key-down handles them.
	/// Every other key refreshes the suggestions and the error marker, unless the editor has
	/// advanced keyboard behavior on.
	/// </summary>
	private void DComboBoxKeyUp(object sender, KeyEventArgs e)
	{
		if (!(sender is DComboBoxEdit dComboBoxEdit))
		{
			return;
		}
		if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab || e.KeyCode == Keys.Escape || e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.Left || e.KeyCode == Keys.Right || e.KeyCode == Keys.PageUp || e.KeyCode == Keys.PageDown || e.KeyCode == Keys.Home || e.KeyCode == Keys.End || e.KeyCode == Keys.ShiftKey || e.KeyCode == Keys.ControlKey || e.KeyCode == Keys.CapsLock || e.KeyCode == Keys.PrintScreen)
		{
			e.Handled = true;
			return;
		}
		if (dComboBoxEdit.IsAdvancedKeyboardBehavior)
		{
			return;
		}
		UpdateSuggestionList(dComboBoxEdit);
		if (!dComboBoxEdit.IsPopupOpen && dComboBoxEdit.Properties.Items.Count > 0)
		{
			dComboBoxEdit.ShowPopup();
		}
		DComboBoxEdit dComboBoxEdit2 = sender as DComboBoxEdit;
		UpdateComboErrorInformation(dComboBoxEdit2);
	}

	/// <summary>
	/// Clears the error marker when the editor hides and refreshes it when it shows. When it hides
	/// with text that differs from the snapshot, the status of the selected variable or non-label
	/// FB is updated.
	/// </summary>
	private void DComboBoxOnLostVisibleChange(object sender, EventArgs e)
	{
		DComboBoxEdit dComboBoxEdit = sender as DComboBoxEdit;
		try
		{
			if (!dComboBoxEdit.Visible)
			{
				UiControlUtils.SetError(dComboBoxEdit, string.Empty);
			}
			else
			{
				UpdateComboErrorInformation(dComboBoxEdit);
			}
			if (dComboBoxEdit.Visible || _oriComboText.Equals(dComboBoxEdit.Text))
			{
				return;
			}
			BaseElement selectedElement = _cfcGraphicControl.Designer.SelectedElement;
			if (selectedElement is null)
			{
				return;
			}
			if (selectedElement is CAVVariableGraphic cAVVariableGraphic)
			{
				UpdateVariableGraphicStatus(cAVVariableGraphic);
			}
			else if ((selectedElement.Parent ?? selectedElement) is CAVFBGraphic cAVFBGraphic && !cAVFBGraphic.Block.IsLabel)
			{
				if (selectedElement.Equals(cAVFBGraphic.BlockTypeNameElement))
				{
					UpdateFBGraphicStatus(cAVFBGraphic, isblockNameModified: true);
					UpdateButtonStatus();
				}
				else if (selectedElement is CAVFBGraphic.CAVInstanceNameComboboxElement)
				{
					UpdateFBGraphicStatus(cAVFBGraphic, isblockNameModified: false);
				}
			}
		}
		finally
		{
			// Takes a new snapshot each time, even after an early return: the current text while
			// visible, empty when hidden. Both this handler and DComboBoxEndEdit compare against
			// this baseline.
			_oriComboText = ((!dComboBoxEdit.Visible) ? string.Empty : dComboBoxEdit.Text);
		}
	}

	/// <summary>
	/// Checks changed text before it is kept. An unsupported block type name goes back to the
	/// snapshot. Instance names, and variable names, are normalized as register device names.
	/// </summary>
	private void DComboBoxEndEdit(object sender)
	{
		if (!(sender is DComboBoxEdit dComboBoxEdit) || _oriComboText.Equals(dComboBoxEdit.Text))
		{
			return;
		}
		BaseElement selectedElement = _cfcGraphicControl.Designer.SelectedElement;
		if (selectedElement is null)
		{
			return;
		}
		BaseElement baseElement = selectedElement.Parent ?? selectedElement;
		if (baseElement is CAVFBGraphic cAVFBGraphic && !cAVFBGraphic.Block.IsLabel)
		{
			if (selectedElement.Equals(cAVFBGraphic.BlockTypeNameElement))
			{
				if (!bUpdateFbInform.IsSupportBlockName(dComboBoxEdit.Text))
				{
					dComboBoxEdit.Text = _oriComboText;
				}
			}
			else if (selectedElement.Equals(cAVFBGraphic.InstanceNameElement))
			{
				dComboBoxEdit.Text = bUpdateFbInform.NormalizeRegisterDeviceName(dComboBoxEdit.Text);
			}
		}
		else if (baseElement is CAVVariableGraphic cAVVariableGraphic)
		{
			// A variable connected to any label pin keeps its text as typed instead of being
			// normalized.
			bool flag = false;
			if (cAVVariableGraphic.GraphObject is InVariable inVariable && inVariable.ConnectionList.Count > 0)
			{
				foreach (IPinBase item in inVariable.ConnectionList)
				{
					if ((item as BlockVariable).IsLabelPin)
					{
						flag = true;
					}
				}
			}
			if (!flag)
			{
				dComboBoxEdit.Text = bUpdateFbInform.NormalizeRegisterDeviceName(dComboBoxEdit.Text);
			}
		}
	}
}
