/*
 * Code-behind for a WPF user control that draws a hardware rack layout in the DevExpress diagram
 * dcHWView. The control is bound to a ModuleSettingBaseViewModel built from the given hardware
 * info and ModuleSettingManager. The constructor routes the diagram's undo and redo to the view
 * model, removes several default hotkeys, follows the manager's hand-mode flag, and schedules a
 * 100% zoom. The diagram's zoom events, Ctrl+wheel and the zoom edit box all go through
 * AdjustZoomFactor, which keeps the diagram's ZoomFactor and the view model's ZoomValue in step.
 * When a Conn1 shape loads or unloads, every connector is rebuilt from the rack items' positions.
 * Dispose releases the view model and unsubscribes from the manager.
 */
namespace PelreLin.DranoVel.Configuration.ModuleSetting.Base
{
	using PelreLin.DranoVel.Configuration.CommonModel;
	using PelreLin.DranoVel.Configuration.CommonModel.Hardware;
	using PelreLin.DranoVel.Configuration.CommonModel.Helpers;
	using PelreLin.DranoVel.Configuration.ModuleSetting.Model;
	using PelreLin.DranoVel.ProjectFile.Latest;
	using DevExpress.Diagram.Core;
	using DevExpress.Xpf.Bars;
	using DevExpress.Xpf.Diagram;
	using DevExpress.Xpf.Editors;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using System.Windows.Media;
	using System.Windows.Media.Imaging;

	/// <summary>
	/// ModuleSettingBaseView.xaml 交互逻辑
	/// </summary>
	public partial class ModuleSettingBaseView : System.Windows.Controls.UserControl, IDisposable
	{
		#region 字段
		/// <summary>
		/// 视图模型
		/// </summary>
		ModuleSettingBaseViewModel baseViewModel = null;
		/// <summary>
		/// 模块设置管理器
		/// </summary>
		ModuleSettingManager moduleSettingManager = null;

		// 用来标志导轨是否已经饶过动画
		bool animationPlayed = false;

		bool leaveGrid = false;

		bool disposedValue = false;
		#endregion

		#region 构造函数

		/// <summary>
		/// InitializeComponent must run first because the later steps use dcHWView. The view model
		/// must exist before OverrideBasicOperationCommands, because the undo and redo handlers
		/// call into it.
		/// </summary>
		public ModuleSettingBaseView(CommonHWinfo hwInfo, ModuleSettingManager moduleManager, bool isToolBarVisible = true )
		{
			InitializeComponent();
			baseViewModel = new ModuleSettingBaseViewModel(hwInfo, moduleManager, isToolBarVisible);
			this.DataContext = baseViewModel;

			moduleSettingManager = moduleManager;
			// This subscription keeps the manager pointing at this view until Dispose removes it.
			moduleSettingManager.PropertyChanged += ModuleSettingManager_PropertyChanged;

			this.OverrideBasicOperationCommands();

			// BeginInvoke defers the initial 100% zoom (factor 1) until after the constructor
			// returns.
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				this.AdjustZoomFactor(100.0);
			}));

			// 初始化时处理默认命令
			this.HandleDefaultCommands();
		}
		#endregion

		#region 析构函数
		#endregion
		#region 事件		
		#endregion
		#region 属性
		#endregion
		#region 事件响应
		/// <summary>
		/// Only the hotkeys are cleared. The commands stay registered, so menu or code calls to
		/// them still work, but their key combinations no longer fire inside the diagram.
		/// </summary>
		private void HandleDefaultCommands()
		{
			// 将指定的Command注销。
			dcHWView.Commands.RegisterHotKeys(x =>
			{
				x.ClearHotKeys(DiagramCommandsBase.NewFileCommand);
				x.ClearHotKeys(DiagramCommandsBase.OpenFileCommand);
				x.ClearHotKeys(DiagramCommandsBase.SaveFileCommand);
				x.ClearHotKeys(DiagramCommandsBase.SaveFileAsCommand);
				x.ClearHotKeys(DiagramCommandsBase.ToggleFontUnderlineCommand);
				x.ClearHotKeys(DiagramCommandsBase.RotateCommand);
				x.ClearHotKeys(DiagramCommandsBase.ShowPrintPreviewCommand);
			});
		}

		/// <summary>
		/// 模式改变时调整视图
		/// </summary>
		private void ModuleSettingManager_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Changes to any other property are ignored.
			if (e.PropertyName == "IsEnableHandModelInView")
			{
				if (moduleSettingManager.IsEnableHandModelInView)
				{
					// In hand mode, dragging pans the view. Otherwise the pointer tool selects
					// items.
					this.dcHWView.ActiveTool = this.dcHWView.PanTool;
				}
				else
				{
					this.dcHWView.ActiveTool = this.dcHWView.PointerTool;
				}
			}
		}
		/// <summary>
		/// 重写基本命令, 添加Undo和Redo重绘时赋值参数
		/// </summary>
		private void OverrideBasicOperationCommands()
		{
			// 添加新的修改数据操作
			this.dcHWView.Commands.RegisterHandlers(x =>
			{
				// 备注[撤销按钮]执行命令
				x.RegisterHandlerEx(DiagramCommandsBase.UndoCommand,
					(d, baseExecute) =>
					{
						this.baseViewModel.UndoCommand.Execute(null);
					},
					(d, baseCanExecute) =>
					{
						return this.baseViewModel.UndoCommand.CanExecute(null);
					}
					);
			}, false);

			// 添加新的修改数据操作
			this.dcHWView.Commands.RegisterHandlers(x =>
			{
				// 备注[恢复命令]执行命令
				x.RegisterHandlerEx(DiagramCommandsBase.RedoCommand,
					(d, baseExecute) =>
					{
						this.baseViewModel.RedoCommand.Execute(null);
					},
					(d, baseCanExecute) =>
					{
						return this.baseViewModel.RedoCommand.CanExecute(null);
					}
					);
			}, false);
		}
		/// <summary>
		/// 调整缩放视图
		/// </summary>
		private void AdjustZoomFactor(double zoomValue)
		{
			// isNeedAlign is set if either the diagram or the view model gets a new value.
			bool isNeedAlign = false;
			// zoomValue is a percentage. Examples: 125 becomes 1.25; 30 becomes 0.3 and is clamped
			// to 0.5; 123.456 becomes 1.23456, is rounded to 1.23, and newZoomValue becomes 123.
			double tempZoomValue = zoomValue / 100.0;
			double newZoomFactor = 1;
			/* 所支持的视图缩放范围是50% - 400% */
			const double MAX_ZOOMFACTOR = 4;
			const double MIN_ZOOMFACTOR = 0.5;
			if (tempZoomValue < MIN_ZOOMFACTOR)
			{
				newZoomFactor = MIN_ZOOMFACTOR;
			}
			else if (tempZoomValue > MAX_ZOOMFACTOR)
			{
				newZoomFactor = MAX_ZOOMFACTOR;
			}
			else
			{
				newZoomFactor = Math.Round(tempZoomValue, 2, MidpointRounding.AwayFromZero);
			}
			/* 新值更改会触发两个 */
			double newZoomValue = newZoomFactor * 100.0;
			// dcHWView_ZoomFactorChanged sends the new factor back into this method. On that
			// second pass both values already match, so nothing is set and the cycle ends.
			if (this.dcHWView.ZoomFactor != newZoomFactor)
			{
				this.dcHWView.ZoomFactor = newZoomFactor;
				isNeedAlign = true;
			}

			if (this.baseViewModel.ZoomValue != newZoomValue)
			{
				this.baseViewModel.ZoomValue = newZoomValue;
				isNeedAlign = true;
			}

			if (isNeedAlign)
			{
				// The page is aligned only after a real change, so repeated calls with the same
				// value do not move the view.
				this.dcHWView.AlignPage(HorizontalAlignment.Stretch, VerticalAlignment.Top);
			}
		}
		private void insertBorder_DragEnter(object sender, DragEventArgs e)
		{
			(sender as Border).BorderBrush = Brushes.Yellow;
		}
		/// <summary>
		/// 重写默认行为. 保证拖动的对象不能放入设置页面中.
		/// </summary>
		private void View_Default_DragOver(object sender, DragEventArgs e)
		{
			// Setting the effect to None and marking the event handled makes the diagram refuse
			// every drop.
			e.Effects = DragDropEffects.None;
			e.Handled = true;
		}
		/// <summary>
		/// 设置连线属性
		/// </summary>
		private void SetConnectionProperties(DiagramConnector connector)
		{
			connector.CanDragBeginPoint = false;
			connector.CanEdit = false;
			connector.CanMove = false;
			connector.CanDelete = false;
			connector.CanSelect = false;
			connector.CanDragBeginPoint = false;
			connector.CanChangeRoute = true;
			connector.CanDragEndPoint = false;
			connector.StrokeThickness = 3;
			connector.EndArrowSize = new Size(0, 0);
			connector.Type = DevExpress.Diagram.Core.ConnectorType.Straight;
			BarManager.SetDXContextMenu(connector, null);
			connector.Stroke = FieldbusColorManager.GetColorFromFieldbus(this.moduleSettingManager.ModuleRemoteNetwork.SelectedNetwork);
		}

		/// <summary>
		/// 按照深度优先查找节点
		/// </summary>
		private void FindVisualChild(DependencyObject obj, ref List<ListViewItem> children)
		{
			for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
			{
				DependencyObject child = VisualTreeHelper.GetChild(obj, i);
				if (child != null && child is ListViewItem)
					children.Add((ListViewItem)child);
				else
					FindVisualChild(child, ref children);
			}
		}
		#endregion

		#region 事件处理
		/// <summary>
		/// 待输出点图片显示
		/// </summary>
		private void Image1_Loaded(object sender, RoutedEventArgs e)
		{
			// Copies the loaded image into the Image named widthImage in HWContentHolder, using a
			// new BitmapImage built from the source's URI string. Image2_Loaded and Image3_Loaded
			// do the same for CurrImage and PWRImage.
			Image bimg = Helper.FindChild<Image>(this.HWContentHolder, "widthImage");
			ImageSource imgSource = (e.Source as Image).Source;
			if (imgSource != null)
			{
				bimg.Source = new BitmapImage(new Uri(imgSource.ToString()));
			}
		}
		/// <summary>
		/// 待输入点图片显示
		/// </summary>
		private void Image2_Loaded(object sender, RoutedEventArgs e)
		{
			Image bimg = Helper.FindChild<Image>(this.HWContentHolder, "CurrImage");
			ImageSource imgSource = (e.Source as Image).Source;
			if (imgSource != null)
			{
				bimg.Source = new BitmapImage(new Uri(imgSource.ToString()));
			}
		}
		/// <summary>
		/// 电源点图片显示
		/// </summary>
		private void Image3_Loaded(object sender, RoutedEventArgs e)
		{
			Image bimg = Helper.FindChild<Image>(this.HWContentHolder, "PWRImage");
			ImageSource imgSource = (e.Source as Image).Source;
			if (imgSource != null)
			{
				bimg.Source = new BitmapImage(new Uri(imgSource.ToString()));
			}
		}

		/// <summary>
		/// 鼠标掠过时,展开导轨
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void grid_MouseEnter(object sender, MouseEventArgs e)
		{
			// animationPlayed and leaveGrid pair each enter with one leave. Entering shows the
			// toggle switch and hides the mark overlay once; leaving reverses it once.
			if(!animationPlayed)
			{
				// A null manager also passes this check, because the ?. operator gives null, which
				// is not true. Only an online device blocks the reveal.
				if (moduleSettingManager?.IsDeviceObjectOnline != true)
				{
					Grid curGrid = sender as Grid;
					ToggleSwitch toggleSwitch = this.FindElementInTemplate<ToggleSwitch>(curGrid, "toggleButton");
					Grid markGrid = this.FindElementInTemplate<Grid>(curGrid, "mark");

					this.animationPlayed = true;
					this.leaveGrid = false;
					markGrid.Opacity = 0;
					markGrid.IsEnabled = false;

					toggleSwitch.Visibility = Visibility.Visible;
				}
			}
		}

		/// <summary>
		/// 鼠标离开导轨
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void grid_MouseLeave(object sender, MouseEventArgs e)
		{
			// leaveGrid stops repeated leave events from acting again. It is reset only by
			// grid_MouseEnter.
			if (!this.leaveGrid)
			{
				this.leaveGrid = true;
				if(animationPlayed)
				{
					if (moduleSettingManager?.IsDeviceObjectOnline != true)
					{
						Grid curGrid = sender as Grid;
						ToggleSwitch toggleSwitch = this.FindElementInTemplate<ToggleSwitch>(curGrid, "toggleButton");
						Grid markGrid = this.FindElementInTemplate<Grid>(curGrid, "mark");

						this.animationPlayed = false;

						toggleSwitch.Visibility = Visibility.Collapsed;
						markGrid.Opacity = 1;
						markGrid.IsEnabled = true;
					}
				}
			}
		}

		/// <summary>
		/// 循环查找元素
		/// </summary>
		/// <typeparam name="T">要查找的元素类型</typeparam>
		/// <param name="parent">父节点</param>
		/// <param name="name">查找的按钮名字</param>
		/// <returns>查找到的指定类型节点</returns>
		private T FindElementInTemplate<T>(DependencyObject parent, string name) where T : FrameworkElement
		{
			// First check, if this element matches...
			int childCount = VisualTreeHelper.GetChildrenCount(parent);
			for (int i = 0; i < childCount; i++)
			{
				var child = VisualTreeHelper.GetChild(parent, i);
				T elementToFind = child as T;

				if (elementToFind != null)
				{
					var element = elementToFind as FrameworkElement;

					if (element != null && element.Name == name)
					{
						return elementToFind;
					}
				}

				T controlInChildChildren = FindElementInTemplate<T>(child, name);
				if (controlInChildChildren != null)
				{
					return controlInChildChildren;
				}
			}

			return null;
		}

		/// <summary>
		/// 加载连接控件
		/// </summary>
		private void Conn1_Loaded(object sender, RoutedEventArgs e)
		{
			// Both Loaded and Unloaded rebuild all connectors, so adding or removing a rack
			// redraws every line.
			UpdateConnPortVerticalLines(sender);
		}

		/// <summary>
		/// 删除线
		/// </summary>
		private void Conn1_Unloaded(object sender, RoutedEventArgs e)
		{
			UpdateConnPortVerticalLines(sender);
		}

		/// <summary>
		/// 隐藏时并未删除连线
		/// </summary>
		private void Conn1_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
		}

		/// <summary>
		/// 更新 连接端口竖线
		/// </summary>
		private void UpdateConnPortVerticalLines(object sender)
		{
			// Skips the work while the manager is disposing, or after Dispose has cleared the
			// manager.
			if (moduleSettingManager == null || moduleSettingManager.IsInDisposing)
			{
				return;
			}

			DiagramShape target = sender as DiagramShape;
			target.Background = FieldbusColorManager.GetColorFromFieldbus(this.moduleSettingManager.ModuleRemoteNetwork.SelectedNetwork);

			// 先删除
			List<DiagramItem> connItems = new List<DiagramItem>();

			for (int i = 0; i < this.dcHWView.Items.Count; i++)
			{
				if (this.dcHWView.Items[i] is DiagramConnector)
				{
					connItems.Add(this.dcHWView.Items[i]);
				}
			}

			ListView rackView = Helper.FindChild<ListView>(this.HWContentHolder, "rackListView");
			// Forces the template and the layout so that the ListViewItems exist and their
			// positions are current before the transforms read them.
			rackView.OnApplyTemplate();
			rackView.ApplyTemplate();
			rackView.UpdateLayout();

			List<ListViewItem> list = new List<ListViewItem>();
			this.FindVisualChild(rackView, ref list);

			// If Visible, delete and rebuild. If Hidden, delete only when exactly two items exist.
			// If Collapsed, nothing changes.
			if (target.Visibility == Visibility.Visible)
			{
				this.dcHWView.DeleteItems(connItems);

				if (list.Count != 0)
				{
					// The first item's Conn1 is the start of the trunk line. If it is missing, the
					// method returns after the old lines have already been deleted, so no lines
					// are shown.
					DiagramShape _conn = Helper.FindChild<DiagramShape>(list[0], "Conn1");
					if (_conn == null)
					{
						return;
					}

					DiagramConnector im = new DiagramConnector();
					this.SetConnectionProperties(im);

					GeneralTransform gt = _conn.TransformToAncestor(rackView);
					var p0 = gt.Transform(new Point(0, 0));
					// The points are Conn1's top-left corner in rackView coordinates plus an
					// offset. For example, p0 = (20,40) gives a begin point of (27,50).
					im.BeginPoint = new Point(p0.X + 7, p0.Y + 10);

					// The trunk is drawn only when there are more than two items. It ends at the
					// last item, or at the second-to-last item when the last one is a dummy rack.
					// For example, with 4 items and a dummy last rack, it ends at list[2].
					if (list.Count > 2)
					{
						ListViewItem _rackitemContainer = list[list.Count - 2];
						var obj = list[list.Count - 1].DataContext as IVirtualRack;
						if (!obj.IsDummyRack)
						{
							_rackitemContainer = list[list.Count - 1];
						}

						DiagramShape _conn2 = Helper.FindChild<DiagramShape>(_rackitemContainer, "Conn1");
						if (_conn2 != null)
						{
							GeneralTransform gt2 = _conn2.TransformToAncestor(rackView);
							var p2 = gt2.Transform(new Point(0, 0));
							// The end point reuses the trunk's X and takes the Y of the end rack,
							// so the line runs down the rack column.
							im.EndPoint = new Point(p0.X + 10, p2.Y + 10);
							this.dcHWView.Items.Add(im);
						}
					}

					rackView = Helper.FindChild<ListView>(this.HWContentHolder, "rackListView");
					rackView.OnApplyTemplate();
					rackView.ApplyTemplate();
					rackView.UpdateLayout();

					DiagramConnector im2 = new DiagramConnector();
					// Index 0 is skipped because it is the trunk's start. For example, with p0.X =
					// 20 and p3 = (200,300), a branch runs from (30,307) to (210,307).
					for (int i = 1; i <= list.Count - 1; i++)
					{
						DiagramShape _conn1 = Helper.FindChild<DiagramShape>(list[i], "Conn1");
						if (_conn1 != null)
						{
							Point p3;
							this.dcHWView.ApplyTemplate();
							this.dcHWView.UpdateLayout();
							// TransformToAncestor throws if rackView is not an ancestor of the
							// shape, so such shapes are skipped.
							if (rackView.IsAncestorOf(_conn1))
							{
								GeneralTransform gt3 = _conn1.TransformToAncestor(rackView);
								p3 = gt3.Transform(new Point(0, 0));
								im2 = new DiagramConnector();
								this.SetConnectionProperties(im2);

								im2.BeginPoint = new Point(p0.X + 10, p3.Y + 7);
								im2.EndPoint = new Point(p3.X + 10, p3.Y + 7);
								this.dcHWView.Items.Add(im2);
							}
						}
					}
				}
			}
			else if (target.Visibility == Visibility.Hidden)
			{
				if (list.Count == 2)
				{
					this.dcHWView.DeleteItems(connItems);
				}
			}
		}

		/// <summary>
		/// Shows CPU and SCM modules that support an extension card with their own styles, and
		/// every other module with DgmImageStyle. FindResource throws if a key is missing.
		/// </summary>
		private void ImgCntrl_Loaded(object sender, RoutedEventArgs e)
		{
			DiagramContentItem ic = e.OriginalSource as DiagramContentItem;
			ControllerModule cm = ic.DataContext as ControllerModule;
			if (cm.ModuleType == HWProductFunction.CPU && cm.IsSupportExtenCard)
			{
				Style s = this.FindResource("CPUStyle_AS300") as Style;
				ic.Style = s;
			}
			else if (cm.ModuleType == HWProductFunction.SCM && cm.IsSupportExtenCard)
			{
				Style s = this.FindResource("SCMStyle_AS300") as Style;
				ic.Style = s;
			}
			else
			{
				Style s = this.FindResource("DgmImageStyle") as Style;
				ic.Style = s;
			}
		}

		/// <summary>
		/// 结合布局视图问题
		/// </summary>
		private void dcHWView_Loaded(object sender, RoutedEventArgs e)
		{
			// On load, the diagram scrolls to its top-left origin.
			dcHWView.ScrollToPoint(new Point(0, 0), HorizontalAlignment.Left, VerticalAlignment.Top);
		}

		private void dcHWView_ZoomFactorChanged(object sender, DiagramZoomFactorChangedEventArgs e)
		{
			// Turns the factor into a percentage, so 0.75 becomes 75, and sends it through the
			// same clamping path as the other zoom inputs.
			double rightZoomValue = e.NewValue;
			double zoomValue = rightZoomValue * 100.0;
			this.AdjustZoomFactor(zoomValue);
		}

		/// <summary>
		/// Running it a second time does nothing. Setting moduleSettingManager to null makes later
		/// connector updates return early.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!this.disposedValue)
			{
				if (this.baseViewModel != null)
				{
					this.baseViewModel.Dispose();
					this.baseViewModel = null;
				}
				if (moduleSettingManager != null)
				{
					this.moduleSettingManager.PropertyChanged -= ModuleSettingManager_PropertyChanged;
					this.moduleSettingManager = null;
				}
				disposedValue = true;
			}
		}

		public void Dispose()
		{
			// 不要更改此代码。请将清理代码放入上面的 Dispose(bool disposing) 中。
			Dispose(disposing: true);
		}

		private void dcHWView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			// ScrlMgView滚动视图区域单击框选导轨
			if (e.OriginalSource.GetType() == typeof(ScrollViewer))
			{
				this.ClearSelection(e.Source);
			}

		}

		private void rackView_PreviewMouseDown(object sender, MouseButtonEventArgs e)
		{
			// e.Source is passed so that ClearSelection can leave the clicked rack's own selection
			// in place.
			this.ClearSelection(e.Source);
		}

		/// <summary>
		/// 去除导轨选中状态
		/// </summary>
		void ClearSelection(object source)
		{
			ListView lv = Helper.FindChild<ListView>(this.HWContentHolder, "rackListView");
			lv.UnselectAll();
			List<ListViewItem> _lstView = new List<ListViewItem>();
			this.FindVisualChild(lv, ref _lstView);

			//循环去除导轨选中状态
			foreach (ListViewItem lvi in _lstView)
			{

				if (!(source is ListView && (source as ListView).DataContext == lvi.Content))
				{
					lv = Helper.FindChild<ListView>(lvi, "rackView");
					lv.UnselectAll();

				}
			}
		}

		/// <summary>
		/// 滑轮滚动放大和缩小视图
		/// </summary>
		private void dcHWView_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			// Ctrl+wheel changes the zoom in steps of 10 percentage points, clamped to 50–400. For
			// example, 55 with the wheel moved down would be 45, so it becomes 50.
			const int baseValue = 10;
			/* 所支持的视图缩放范围是50% - 400% */
			const int minZoomFactor = 50;
			const int maxZoomFactor = 400;

			if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
			{
				if (this.baseViewModel != null)
				{
					if (e.Delta < 0)
					{
						if (this.baseViewModel.ZoomValue - baseValue < minZoomFactor)
						{
							this.AdjustZoomFactor(minZoomFactor);
						}
						else
						{
							this.AdjustZoomFactor(this.baseViewModel.ZoomValue - baseValue);
						}
					}
					else
					{
						if (this.baseViewModel.ZoomValue + baseValue > maxZoomFactor)
						{
							this.AdjustZoomFactor(maxZoomFactor);
						}
						else
						{
							this.AdjustZoomFactor(this.baseViewModel.ZoomValue + baseValue);
						}
					}
				}
				// Without Ctrl the event is left unhandled, so normal scrolling happens.
				e.Handled = true;
			}
		}
		#endregion

		#region Public方法
		/// <summary>
		/// 显示打印预览界面
		/// </summary>
		public void ShowPrintPreview()
		{
			try
			{
				// Any exception raised while showing the print preview is caught and discarded.
				this.dcHWView.ShowPrintPreview();
			}
			catch (Exception)
			{
			}
		}

		#endregion

		#region Protected方法
		#endregion

		#region Private方法
		#endregion

		/// <summary>
		/// Re-applies the view model's ZoomValue so that a typed value is clamped, rounded and
		/// pushed to the diagram. For example, typing 1000 becomes 400.
		/// </summary>
		private void EditItem_EditValueChanged(object sender, RoutedEventArgs e)
		{
			// 前台调整 
			AdjustZoomFactor(this.baseViewModel.ZoomValue);
		}
	}
}
