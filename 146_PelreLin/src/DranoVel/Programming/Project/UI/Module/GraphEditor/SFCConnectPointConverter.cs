/*
 * Decides which connection points of the hovered diagram item stay available while a connector is
 * dragged. values[0] is the point view-model array and values[1] the diagram. When no drag is in
 * progress, all points are returned. Otherwise the points are filtered by comparing the hovered
 * item's type with the type of the connector's start item, then keeping or excluding the point
 * whose Index matches the connector's begin point index. Some combinations return null instead of
 * a sequence.
 */
using PelreLin.DranoVel.UIFramework;
using DevExpress.Xpf.Diagram;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
    using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
    public class SFCConnectPointConverter : IMultiValueConverter
    {
        public object Convert(object[] values, System.Type targetType, object parameter, CultureInfo culture)
        {
            var vms = values[0] as ConnectionPointViewModel[];
            var diagram = values[1] as SFCDiagramControl;
            // Without a diagram, a current connector, a pressed left button (read from the live
            // WPF mouse state) and a hovered item, the points are returned unfiltered.
            if (diagram == null || diagram.CurrentConnector == null || Mouse.LeftButton != MouseButtonState.Pressed || diagram.HoveredItem == null)
            {
                return vms;
            }
            if (diagram.HoveredItem != null)
            {
                var currentcontroller = diagram.CurrentConnector.BeginItem as SFCDiagramItem;
                var hoveritem = diagram.HoveredItem as SFCDiagramItem;
                // When starting from a Comment, a hovered Step keeps only the begin index and a
                // Transition keeps the others. Otherwise a matching type keeps the begin index and
                // a different type keeps the other points. For example, dragging from a step's
                // point 1 onto a transition keeps the points whose Index is not 1.
                switch (hoveritem.ItemType)
                {
                    case ItemType.Step:
                    case ItemType.Transition:
                        if (currentcontroller.ItemType == ItemType.Comment)
                        {
                            if (hoveritem.ItemType == ItemType.Step)
                            {
                                return vms.Where(model => model.Index == diagram.CurrentConnector.BeginItemPointIndex);
                            }

                            return vms.Where(model => model.Index != diagram.CurrentConnector.BeginItemPointIndex);
                        }
                        else if (hoveritem.ItemType == currentcontroller.ItemType)
                        {
                            return vms.Where(model => model.Index == diagram.CurrentConnector.BeginItemPointIndex);
                        }
                        else
                        {
                            return vms.Where(model => model.Index != diagram.CurrentConnector.BeginItemPointIndex);
                        }
                    case ItemType.Line:
                        // When the hovered item is a line, its view model decides; a Step or
                        // Transition start tests the line's own type flag through
                        // GetPointViewModel.
                        var lineviewmodel = hoveritem.DataContext as LineViewModel;
                        if (currentcontroller.ItemType == ItemType.Step)
                        {
                            return GetPointViewModel(lineviewmodel,
                                lineviewmodel.IsStepType, diagram.CurrentConnector.BeginItemPointIndex, vms);
                        }
                        else if (currentcontroller.ItemType == ItemType.Transition)
                        {
                            return GetPointViewModel(lineviewmodel,
                                lineviewmodel.IsTransitionType, diagram.CurrentConnector.BeginItemPointIndex, vms);
                        }
                        else if (currentcontroller.ItemType == ItemType.Comment)//绘制跳转线时，箭头不反向
                        {
                            // When starting from a Comment, an Out transition line offers only
                            // point 0, a step-type line follows the step rule, and any other line
                            // yields null.
                            if (lineviewmodel.IsTransitionType == true && lineviewmodel.ConnectPointType == ConnectPointType.Out)
                            {
                                return vms.Where(model => model.Index == 0);
                            }
                            else if (lineviewmodel.IsStepType)
                            {
                                //当是绘制跳转线时，箭头方向不需要反转
                                return GetPointViewModel(lineviewmodel, lineviewmodel.IsStepType,
                                    diagram.CurrentConnector.BeginItemPointIndex, vms);
                            }
                        }
                        return null;
                    case ItemType.Comment://现阶段绘制跳转线会悬浮到注释上
                        // A hovered Comment keeps the begin index for a Step or Comment start,
                        // keeps the other points for a Transition start, and returns null
                        // otherwise.
                        if (currentcontroller.ItemType == ItemType.Step || currentcontroller.ItemType == ItemType.Comment)
                        {
                            return vms.Where(model => model.Index == diagram.CurrentConnector.BeginItemPointIndex);
                        }
                        else if (currentcontroller.ItemType == ItemType.Transition)
                        {
                            return vms.Where(model => model.Index != diagram.CurrentConnector.BeginItemPointIndex);
                        }
                        return null;
                    // Any other hovered item type leaves the points unfiltered.
                    default: return vms;
                }
            }

            return vms.Where(model => model.Index != diagram.CurrentConnector.BeginItemPointIndex);

        }

        /// <summary>
        /// On a same-type line, begin 0 with an In line or begin 1 with an Out line removes the
        /// point at InOrOutItemIndex. On a different-type line, begin 0 with Out or begin 1 with In
        /// keeps only that point. Other cases return null. For example, begin 0, a step-type In
        /// line and InOrOutItemIndex 1 keep every point except index 1.
        /// </summary>
        private IEnumerable<ConnectionPointViewModel> GetPointViewModel(LineViewModel vm,
            bool IsSameType, int beginitempointindex, ConnectionPointViewModel[] viewmodels)
        {
            if (IsSameType)
            {
                if ((beginitempointindex == 0 && vm.ConnectPointType == ConnectPointType.In) ||
                    (beginitempointindex == 1 && vm.ConnectPointType == ConnectPointType.Out))
                {
                    return viewmodels.Where(model => model.Index != vm.InOrOutItemIndex);
                }
            }
            else
            {
                if ((beginitempointindex == 0 && vm.ConnectPointType == ConnectPointType.Out) ||
                    (beginitempointindex == 1 && vm.ConnectPointType == ConnectPointType.In))
                {
                    return viewmodels.Where(model => model.Index == vm.InOrOutItemIndex);
                }
            }
            return null;
        }

        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Returns null, so the binding is one-way only.
            return null;
        }
    }
}
