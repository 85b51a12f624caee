/*
 * Code-behind for the editable name box of an SFC transition, bound to a TransitionViewModel. The
 * view-model constructor subscribes to two events. A focus request from search selects the
 * matching text, or all text when there is no search text. An enter/leave event moves keyboard
 * focus to TextBorder. CloseView unsubscribes from both and drops the view model. Variables
 * dragged from the same device are accepted, and their name is written through SetName. Mouse and
 * key handlers record the caret position and set IsTextInput on the view model.
 */
using PelreLin.DranoVel.Core.DragDrop;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Programming.UI.Utility.Device;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// TransitionView.xaml 的互動邏輯
    /// </summary>
    public partial class TransitionView : UserControl, ISFCGraphView, IRendering
    {
        private TransitionViewModel viewmodel;
        /// <summary>
        /// Caret index captured on the preview mouse press, before the text box moves the caret;
        /// the double-click handler passes it to CheckArraySelectedText.
        /// </summary>
        public int CaretPosition { get; set; }
        /// <summary>
        /// Loads XAML and hooks GotFocus only. Without the view-model overload, viewmodel stays
        /// null and Canvas_DragOver refuses every drag.
        /// </summary>
        public TransitionView()
        {
            InitializeComponent();
            GotFocus += SelectEventHandler;
        }

        public TransitionView(TransitionViewModel vm) : this()
        {
            viewmodel = vm;
            DataContext = vm;
            // Gives the view model a back-reference to this view.
            viewmodel.Content = this;
            viewmodel.ModelSetFocusItemEvent += new Action<ISFCCommon, string, bool, bool>(Viewmodel_ModelSetFocusItemEvent);
            viewmodel.EnterLeaveEvent += Viewmodel_EnterLeaveEvent;
        }

        /// <summary>
        /// GotFocus bubbles, so focus landing on a child such as the name box also arrives here;
        /// sender is this view, and its layout is updated synchronously.
        /// </summary>
        public void SelectEventHandler(object sender, RoutedEventArgs e)
        {
            (sender as TransitionView).UpdateLayout();
        }

        private void Viewmodel_EnterLeaveEvent()
        {
            Keyboard.Focus(this.TextBorder);
        }

        public void CloseView()
        {
            viewmodel.EnterLeaveEvent -= Viewmodel_EnterLeaveEvent;
            viewmodel.ModelSetFocusItemEvent -= Viewmodel_ModelSetFocusItemEvent;
            GotFocus -= SelectEventHandler;
            viewmodel = null;
            DataContext = null;
        }

        public void SelectAll()
        {
            // Posted at Background priority so focus and full selection are applied after pending
            // layout work.
            this.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                TrainstionName.Focus();
                TrainstionName.SelectAll();
            }));
        }

        /// <summary>
        /// IRendering hook: draws this control's OnRender output into the given context;
        /// isRealtimeSynchronization is not used.
        /// </summary>
        public void RenderCanvas(DrawingContext drawingContext, bool isRealtimeSynchronization = true)
        {
            OnRender(drawingContext);
        }

        void Viewmodel_ModelSetFocusItemEvent(ISFCCommon obj, string searchText, bool isEnter, bool IsGotoPosition = false)
        {
            //搜尋結果進來的
            if (obj.Equals(viewmodel))
            {
                if (!string.IsNullOrEmpty(searchText))
                {
                    // Case-sensitive search in the current name. For example, text "T_Start" with
                    // search "Start" gives startIndex 2 and len 5, so "Start" is selected; null
                    // text gives null, and nothing is selected.
                    int? startIndex = this.TrainstionName.Text?.IndexOf(searchText);
                    int len = searchText.Length;

                    if (startIndex != null && startIndex != -1)
                    {
                        this.TrainstionName.Focus();
                        // The selection is posted to the dispatcher so it runs after the focus
                        // change has been processed.
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.TrainstionName.Select(startIndex.Value, len);
                        }));
                    }
                }
                else
                {
                    this.TrainstionName.Focus();
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.TrainstionName.SelectAll();
                    }));
                }
            }
        }

        private void Canvas_DragOver(object sender, DragEventArgs e)
        {
            // Starts at None and becomes Move only when a view model exists and it is not in
            // online mode. The "Variable" payload must also carry a DeviceInfo that
            // CheckDeviceIsSameHandler accepts, plus at least one variable with an elementary
            // type, a derived type not named STEP (case-insensitive), or an array type.
            e.Effects = DragDropEffects.None;
            if (viewmodel == null||viewmodel.IsOnlineMode)
            {
                e.Handled = true;
                return;
            }

            try
            {
                if (e.Data.GetDataPresent("Variable"))
                {
                    var tempData = e.Data.GetData("Variable") as DragDropObject;
                    if (tempData != null)
                    {
                        var DragDropObject = tempData.Data;
                        var targetDeviceInfo = DragDropObject["DeviceInfo"] as DeviceInfoObject;
                        var isSameDevice = false;
                        if (targetDeviceInfo != null)
                        {
                            isSameDevice = viewmodel.CheckDeviceIsSameHandler(targetDeviceInfo);
                        }

                        if (isSameDevice == true)
                        {
                            // The first qualifying variable sets Move and ends the loop. For
                            // example, a list whose first entry is of derived type STEP and whose
                            // second is elementary is accepted through the second.
                            foreach (var tmpVariable in DragDropObject["Variable"] as List<Variable>)
                            {
                                //Step Type check
                                if (tmpVariable.DataType is ElementaryType)
                                {
                                    e.Effects = DragDropEffects.Move;
                                    break;
                                }
                                else if (tmpVariable.DataType is DerivedType && !(tmpVariable.DataType as DerivedType).Name.EqualsIgnoreCase("STEP"))
                                {
                                    e.Effects = DragDropEffects.Move;
                                    break;
                                }
                                else if (tmpVariable.DataType is ArrayType)
                                {
                                    e.Effects = DragDropEffects.Move;
                                    break;
                                }
                                else if (tmpVariable.DataType is ArrayType && (tmpVariable.DataType as ArrayType).BaseType is DerivedType)
                                {
                                    e.Effects = DragDropEffects.Move;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A malformed payload that throws, for example on a failed lookup or cast, is
                // logged to the console and leaves the effect at None; the event is still marked
                // handled.
                Console.WriteLine(ex.ToString());
            }
            e.Handled = true;
        }

        /// <summary>
        /// Uses the name of the first variable with an elementary, derived or array type as the
        /// transition name via SetName, then makes this view focusable and gives it keyboard focus.
        /// The device and STEP filtering happens only in Canvas_DragOver.
        /// </summary>
        private void Canvas_Drop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent("Variable"))
            {
                var dragDropData = (e.Data.GetData("Variable") as DragDropObject).Data;

                var vars = dragDropData["Variable"] as List<Variable>;
                if (vars != null)
                {
                    foreach (var tmpVariable in vars)
                    {
                        Variable tmpItem = tmpVariable as Variable;
                        if (tmpItem != null)
                        {
                            if (tmpItem.DataType is ElementaryType)
                            {
                                var data = tmpItem.DataType as ElementaryType;
                                if (data != null)
                                {
                                    viewmodel.SetName(tmpItem.Name, true);

                                    Focusable = true;
                                    Keyboard.Focus(this);
                                    e.Handled = true;
                                    break;
                                }
                            }
                            else if (tmpItem.DataType is DerivedType || tmpItem.DataType is ArrayType)
                            {
                                viewmodel.SetName(tmpItem.Name, true);

                                Focusable = true;
                                Keyboard.Focus(this);
                                e.Handled = true;
                                break;
                            }
                        }
                    }
                }

                // Reporting None tells the drag source that no move took place.
                e.Effects = DragDropEffects.None;
            }
        }

        private void TrainstionName_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Flags text entry for the view model and stores the caret before the click changes
            // it.
            viewmodel.IsTextInput = true;
            CaretPosition = TrainstionName.SelectionStart;
        }

        private void TrainstionName_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // CheckArraySelectedText returns bounds from the text, the selected word and the
            // stored caret. When they differ, only the characters strictly between them are
            // selected: start 3 and end 7 select from index 4 with length 3.
            var (selectStart, selectEnd) = CheckSelectedTextUtility.CheckArraySelectedText(TrainstionName.Text, TrainstionName.SelectedText, CaretPosition);
            if (selectStart != selectEnd)
            {
                TrainstionName.Select(selectStart + 1, selectEnd - 1 - selectStart);
            }
        }

        private void TrainstionName_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Enter also flags text input for the view model.
            if (e.Key == Key.Return)
            {
                viewmodel.IsTextInput = true;
            }
        }
    }
}
