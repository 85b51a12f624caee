// Types that the SFC editor's code calls and that stand nowhere in the tree, written from their callers.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// The diagram's empty command: it never runs, so the diagram's own command it stands for stays off.
    /// </summary>
    public class SFCDiagramCommand : ICommand
    {
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => false;

        public void Execute(object parameter) { }
    }

    /// <summary>
    /// The print page of an SFC chart: each diagram item is drawn at its position by a picture of it,
    /// so the items stay in the editor's diagram.
    /// </summary>
    public class SfcPrintRenderCalculator : Canvas
    {
        public SfcPrintRenderCalculator(long id)
        {
            Id = id;
        }

        public long Id { get; }

        public void SetCanvasData(List<UIElementInfo> graphDatas)
        {
            Children.Clear();
            if (graphDatas == null)
            {
                return;
            }

            foreach (var info in graphDatas)
            {
                if (info.ControlElem == null)
                {
                    continue;
                }
                var picture = new Rectangle
                {
                    Width = info.ControlElem.ActualWidth,
                    Height = info.ControlElem.ActualHeight,
                    Fill = new VisualBrush(info.ControlElem) { Stretch = Stretch.None },
                };
                SetLeft(picture, info.Position.X);
                SetTop(picture, info.Position.Y);
                Children.Add(picture);
            }
        }
    }

}
