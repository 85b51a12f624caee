/*
 * A tree node that groups axis nodes under one parent. When the package manager supports adding
 * axes, the node enables paste with its own handler and offers a context menu with add-axis and
 * paste commands. It listens to the function's data change event. On paste, cut or partial delete,
 * it resyncs each child axis node's edit name and panel title with the axis's current text. After
 * any axis change it reports "Axis" to the device. Dispose detaches the listener before base
 * disposal.
 */
using System;
using System.Linq;
using PelreLin.Component.Common.Utils.Interface;
using PelreLin.Component.Motion.Axis.Model;
using PelreLin.Component.Motion.Axis.Model.DataChangedAction;
using PelreLin.Component.Motion.Axis.Model.Interface;
using PelreLin.DranoVel.Motion.Universal.Commands;
using PelreLin.DranoVel.Product.Function;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.ContextMenu;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;

namespace PelreLin.DranoVel.Motion.Universal
{
	public class AxisMotherTreeNodeItem : MotionTreeNodeItem
	{
		private readonly AxisAppImpFuncObject _function;
		private bool _isDisposed;

		#region Properties

		public IAxisService AxisService { get; }

		public override bool EnablePaste { get; }

		public ITreeViewManager TreeViewManager { get; }

		#endregion Properties

		#region Methods

		public AxisMotherTreeNodeItem(IAxisService service, AxisAppImpFuncObject function, ITreeViewManager treeViewManager)
		{
			this.AxisService = service;
			this._function = function;
			this.TreeViewManager = treeViewManager;

			this.Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Motion/MOT_AxisUnitConversion_128x128.png", UriKind.Relative));
			this.IsEnabled = true;
			this.Key = "MOT_Axis_Unit_Conversion";

			// Without this support EnablePaste stays false, and the node gets no paste handler and
			// no context menu.
			if (this.AxisService.Package.Manager.Properties.IsSupportAddAxis)
			{
				this.EnablePaste = true;
				this.CommandHandlerMap[typeof(PasteCommand)] = new AxisPasteCommandHandler(this);
				this.ContextMenuViewModel = new ContextMenuViewModel();
				// The add command is created with empty text and targets this node.
				this.ContextMenuViewModel.ContextMenuCommands.Add(new CommandViewModel(string.Empty, new AxisAddNodeCommand(this))
				{
					Glyph = new System.Windows.Media.Imaging.BitmapImage(new Uri("/PelreLin.DranoVel.PI;component/Resources/Images/Motion/MOT_AddAxis.png", UriKind.Relative)),
					IsEnabled = true,
					Key = "BOP_ADD"
				});
				// Uses the globally registered paste command; routing to this node goes through
				// the handler mapped above.
				this.ContextMenuViewModel.ContextMenuCommands.Add(UIFrameworkManager.CommandManager.GetCommand(typeof(PasteCommand)));
			}

			this._function.InformDataChangeEvent += this.OnInformDataChangeEvent;
		}

		public void Refresh() 
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (_isDisposed)
			{
				return;
			}

			if (disposing)
			{
				this._function.InformDataChangeEvent -= this.OnInformDataChangeEvent;
			}

			this._isDisposed = true;
			// Reached only on the first call, after the flag is set.
			base.Dispose(disposing);
		}

		private void OnInformDataChangeEvent(IDataChangeAction obj)
		{
			// Actions that are not axis actions are ignored entirely, with no device notification.
			IAxisChangedAction axisChangedAction = obj as IAxisChangedAction;
			if (axisChangedAction != null)
			{
				AxisActionType action = axisChangedAction.GetAction();
				// Only paste, cut and partial delete trigger the rename pass; other axis actions
				// go straight to the device notification.
				if (AxisActionType.Paste == action || AxisActionType.Cut == action || AxisActionType.DeletePartialNode == action)
				{
					foreach (AxisTreeNodeItem node in this.Nodes.OfType<AxisTreeNodeItem>())
					{
						var newText = (node.Item.Value as IAxisNodeTextDisplay)?.NodeText.RString ?? node.Item.Value.IdentifierName.RString;
						// Only nodes whose text changed are touched; for example, edit name "A1"
						// with value text "A2" on device "Dev" becomes "A2" with panel title "Dev
						// A2".
						if (node.EditName != newText)
						{
							node.EditName = newText;
							node.Item.ViewModel.DisplayName = node.Parent.AxisService.Device.Name + " " + newText;
						}
					}

					this.Refresh();
				}

				// Sent with SourceId.Self and message "Axis", so AxisItem's handler, which only
				// reacts to a device-sourced "Name", does not rename panels.
				this.AxisService.Device.OnDataChanged("Axis", SourceId.Self);
			}
		}

		#endregion Methods
	}
}
