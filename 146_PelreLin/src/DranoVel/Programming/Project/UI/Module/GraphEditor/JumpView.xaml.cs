/*
 * Code-behind for a jump element's view in a graph editor. The constructor binds a JumpViewModel
 * as DataContext, registers this view as the model's Content, and subscribes to two model events
 * that move keyboard focus or text selection into the JumpName box. Drag handlers on a polygon and
 * a canvas accept "Variable" payloads only when the payload's device passes
 * CheckDeviceIsSameHandler. Drops pass a variable name to viewModel.SetName. CloseView undoes the
 * constructor's subscriptions and clears viewModel, so the view should not be reused after it.
 */
using PelreLin.DranoVel.Programming.Project.UI;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// JumpView.xaml 的交互逻辑
    /// </summary>
    public partial class JumpView : UserControl, ISFCGraphView
	{
        /// <summary>
        /// Assigned in the constructor and set to null by CloseView; every handler below reads it.
        /// </summary>
        JumpViewModel viewModel;
        public JumpView(JumpViewModel viewmodel)
        {
            InitializeComponent();
            this.DataContext = viewmodel;
            this.viewModel = viewmodel;
            // Gives the view model a reference back to this view.
            this.viewModel.Content = this;
            viewModel.ModelSetFocusItemEvent += Viewmodel_ModelSetFocusItemEvent;
            viewmodel.EnterLeaveEvent += Viewmodel_EnterLeaveEvent;
            // Forces a layout pass whenever focus enters the control, including focus bubbling up
            // from child elements.
            this.GotFocus += new RoutedEventHandler(SelectEventHandler);
        }

        public void SelectEventHandler(object sender, RoutedEventArgs e)
        {
            (sender as JumpView).UpdateLayout();
        }

        /// <summary>
        /// Removing a newly created RoutedEventHandler works because delegate equality compares
        /// target and method, not instance.
        /// </summary>
        public void CloseView()
        {
            viewModel.ModelSetFocusItemEvent -= Viewmodel_ModelSetFocusItemEvent;
            viewModel.EnterLeaveEvent -= Viewmodel_EnterLeaveEvent;
            GotFocus -= new RoutedEventHandler(SelectEventHandler);
            viewModel = null;
            DataContext = null;
        }

		public void SelectAll()
		{
			// Background priority defers the focus change until pending layout and input work has
			// run.
			Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
			{
				this.JumpName.Focus();
				this.JumpName.SelectAll();
			}));
		}

		private void Viewmodel_ModelSetFocusItemEvent(ISFCCommon arg1, string arg2, bool isEnter, bool IsGotoPosition = false)
		{
            // The event is raised on this view's own model, and arg1 is still compared against it
            // before acting.
            if (arg1.Equals(viewModel))
            {
                // A non-empty arg2 selects its first occurrence: Text "S_Step1" with arg2 "Step"
                // gives startIndex 2 and len 4. No match selects nothing. A null or empty arg2
                // selects the whole name.
                if (!string.IsNullOrEmpty(arg2))
                {
                    // The null-conditional makes startIndex an int?, which is null when Text is
                    // null, hence the two-part check below.
                    var startIndex = JumpName.Text?.IndexOf(arg2);
                    int len = arg2.Length;
                    if (startIndex != null && startIndex != -1)
                    {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            JumpName.Focus();
                            JumpName.Select(startIndex.Value, len);
                        }));
                    }
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        JumpName.Focus();
                        JumpName.SelectAll();
                    }));
                }
            }
		}
        
		private void Viewmodel_EnterLeaveEvent()
		{
			// Entering or leaving moves keyboard focus to TextBorder rather than to the name box.
			Keyboard.Focus(this.TextBorder);
        }

		public void RenderCanvas(DrawingContext drawingContext, bool isRealtimeSynchronization = true)
		{
			// Draws through the base control's OnRender using the caller's drawing context.
			base.OnRender(drawingContext);
        }

        /// <summary>
        /// Effects starts as None and becomes Move only if the device matches and at least one
        /// variable's DataType is a DerivedType named "STEP", compared case-insensitively. Any
        /// exception is logged and leaves Effects at None. Handled is always set.
        /// </summary>
        private void Polygon_DragOver(object sender, DragEventArgs e)
		{
            e.Effects = DragDropEffects.None;
            try
            {
				if (e.Data.GetDataPresent("Variable"))
				{
					object data = e.Data.GetData("Variable");
					if (data != null)
					{
						Dictionary<string, object> obj = (data as PelreLin.DranoVel.Core.DragDrop.DragDropObject).Data;
						// A payload without a "DeviceInfo" key makes the indexer throw
						// KeyNotFoundException, which the catch below turns into a refused drag.
						var deviceInfo = obj["DeviceInfo"] as PelreLin.DranoVel.Programming.UI.Utility.Device.DeviceInfoObject;
						bool isValidDevice = false;
						if(deviceInfo != null)
						{
							isValidDevice = viewModel.CheckDeviceIsSameHandler(deviceInfo);
						}
						if(isValidDevice)
						{
							var items = obj["Variable"] as List<PelreLin.DranoVel.Tag.Variable>;
							foreach (var item in items)
							{
								if ((item as PelreLin.DranoVel.Tag.Variable).DataType is PelreLin.DranoVel.Tag.Type.DerivedType
									&& ((item as PelreLin.DranoVel.Tag.Variable).DataType as PelreLin.DranoVel.Tag.Type.DerivedType).Name.EqualsIgnoreCase("STEP"))
								{
									e.Effects = DragDropEffects.Move;
									break;
								}
							}
						}
					}
				}
			}
			catch (Exception err)
            {
                Console.WriteLine(err.ToString());
			}
            e.Handled = true;
        }

		/// <summary>
		/// Repeats the STEP-type filter from Polygon_DragOver but without the device check. The
		/// loop does not break, so SetName(name, false) is called for every matching variable, in
		/// list order.
		/// </summary>
		private void Polygon_Drop(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent("Variable"))
			{
				var items = ((e.Data.GetData("Variable") as PelreLin.DranoVel.Core.DragDrop.DragDropObject).Data as Dictionary<string, object>)["Variable"] as List<PelreLin.DranoVel.Tag.Variable>;
				if (items != null)
				{
					foreach (var item in items)
                    {
						if (item != null)
                        {
							var tempItem = item as PelreLin.DranoVel.Tag.Variable;
							if (tempItem.DataType is PelreLin.DranoVel.Tag.Type.DerivedType)
							{
								string typeName = (tempItem.DataType as PelreLin.DranoVel.Tag.Type.DerivedType).Name;
								if (typeName.EqualsIgnoreCase("STEP"))
								{
									
									this.viewModel.SetName(tempItem.Name, false);
									e.Handled = true;
								}
							}
						}
                    }

				}
			}
            e.Effects = DragDropEffects.None;
        }
		/// <summary>
		/// Refuses every drop in online mode. Otherwise it accepts a variable with any DerivedType
		/// regardless of its name, or an ArrayType whose BaseType.ToString() is exactly "STEP";
		/// this comparison is case-sensitive, unlike the polygon's check.
		/// </summary>
		private void Canvas_DragOver(object sender, DragEventArgs e)
		{
            e.Effects = DragDropEffects.None;
            if (viewModel == null || viewModel.IsOnlineMode)
            {
                e.Handled = true;
                return;
            }
            try
            {
				if (e.Data.GetDataPresent("Variable"))
				{
					object data = e.Data.GetData("Variable");
					if (data != null)
					{
						Dictionary<string, object> obj = (data as PelreLin.DranoVel.Core.DragDrop.DragDropObject).Data;
						var deviceInfo = obj["DeviceInfo"] as PelreLin.DranoVel.Programming.UI.Utility.Device.DeviceInfoObject;
						bool isValidDevice = false;
						if(deviceInfo != null)
						{
							isValidDevice = viewModel.CheckDeviceIsSameHandler(deviceInfo);
						}
						if(isValidDevice)
						{
							var items = obj["Variable"] as List<PelreLin.DranoVel.Tag.Variable>;
							foreach (var item in items)
							{
								if ((item as PelreLin.DranoVel.Tag.Variable).DataType is PelreLin.DranoVel.Tag.Type.DerivedType)
								{
									e.Effects = DragDropEffects.Move;
									break;
								}else if((item as PelreLin.DranoVel.Tag.Variable).DataType is PelreLin.DranoVel.Tag.Type.ArrayType)
								{
									if((((item as PelreLin.DranoVel.Tag.Variable).DataType as PelreLin.DranoVel.Tag.Type.ArrayType).BaseType).ToString().Equals("STEP"))
									{
										e.Effects = DragDropEffects.Move;
										break;
									}
								}
							}
						}
					}
				}
			}
            catch (Exception err)
			{
				Console.WriteLine(err.ToString());
			}
			e.Handled = true;
        }

		/// <summary>
		/// Derived-type variables call SetName(name, true) and the loop continues. The first
		/// array-type variable calls it and stops the loop.
		/// </summary>
		private void Canvas_Drop(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent("Variable") )
			{
				var items = ((e.Data.GetData("Variable") as PelreLin.DranoVel.Core.DragDrop.DragDropObject).Data as Dictionary<string, object>)["Variable"] as List<PelreLin.DranoVel.Tag.Variable>;
				if (items != null)
				{
					foreach (var item in items)
                    {
						if (item != null)
                        {
							var tempItem = item as PelreLin.DranoVel.Tag.Variable;
							if (tempItem.DataType is PelreLin.DranoVel.Tag.Type.DerivedType)
							{
									this.viewModel.SetName(tempItem.Name, true);
									// The control is made focusable first so that Keyboard.Focus
									// can actually move focus onto it.
									this.Focusable = true;
                                    Keyboard.Focus(this);
                                    e.Handled = true;
							}else if (tempItem.DataType is PelreLin.DranoVel.Tag.Type.ArrayType)
							{
								this.viewModel.SetName(tempItem.Name, true);
                                this.Focusable = true;
                                Keyboard.Focus(this);
                                e.Handled = true;
								break;
							}
						}
                    }

				}
			}
            // Reset after the drop so the drag source is told nothing was moved.
            e.Effects = DragDropEffects.None;
        }

        
    }
}
