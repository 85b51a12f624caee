/*
 * Builds and sizes a ladder-diagram view from a dictionary of render data keyed by render type.
 * The constructor creates a print render calculator that holds a reference back to this view
 * model. InitialDiagramControl gives the calculation canvas data to that calculator and registers
 * it as a UI element. UpdateDiagramsSize recomputes the view sizes from the same kind of
 * dictionary on each call. OnClosed clears the references the view model holds.
 */
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using DevExpress.Xpf.Diagram;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class LadderDiagramControlViewModel : DiagramControlViewModel
    {
        #region property
        /// <summary>
        /// Hides the base member of the same name. The constructor passes eventObj only to the base
        /// constructor, so this property stays null until it is set, and OnClosed clears it.
        /// </summary>
        public new IRenderEventObject EventObj { get; set; }
        #endregion


        private bool isCanvasRendering = false;

        System.Windows.UIElement VariablesCanvas = null;
        public LadderPrintRenderCalculator PrintCalculator
        {
            get { return _printCalculator; }
        }
        #region Command define

        #endregion

        #region Construct and Destruct
        /// <summary>
        /// Fixed size for the Display render view: 900 wide by 200 high.
        /// </summary>
        private Size DefaultTableSize = new Size(900, 200);
        static LadderDiagramControlViewModel()
        {
        }

        public LadderDiagramControlViewModel(IRenderEventObject eventObj) : base(eventObj)
        {

            // The calculator gets a new id from Utilities.GetUUID and a reference back to this
            // view model.
            _printCalculator = new LadderPrintRenderCalculator(Utilities.GetUUID(), this);
        }

        private LadderPrintRenderCalculator _printCalculator = null;
        /// <summary>
        /// The null-conditional call skips the calculator step when no calculator exists.
        /// </summary>
        public void OnClosed()
        {
            VariablesCanvas = null;
            _printCalculator?.OnClosed();
            EventObj = null;
        }
        #endregion



        #region Functions
        /// <summary>
        /// Only the Calculation entry registers a UI element; its value must be a
        /// GraphicProgCanvasData for the RealBoundary read to succeed.
        /// </summary>
        public override void InitialDiagramControl(Dictionary<RenderType, object> renderingDatas)
        {       
            foreach (var renderingData in renderingDatas)
            {
                switch (renderingData.Key)
                {
                    case RenderType.Display:
                        var variableDatas = renderingData.Value;
                        Size size = this.DefaultTableSize;
                        break;
                    case RenderType.Calculation:
                        var graphicCanvasData = renderingData.Value as GraphicProgCanvasData;
                        PrintCalculator.SetCanvasData(graphicCanvasData);
                        // RealBoundary X and Y become width and height, so a boundary of (1200,
                        // 800) gives a 1200 by 800 render view.
                        Size pRenderSize = new Size(graphicCanvasData.RealBoundary.X, graphicCanvasData.RealBoundary.Y);
                        AppendUIElement(RenderType.Calculation, "LD Render Canvas Table", PrintCalculator, pRenderSize);
                        break;
                }
            }
        }

        /// <summary>
        /// Sizes of missing entries stay 0, so each render type that is absent adds nothing to the
        /// total height.
        /// </summary>
        public override Size UpdateDiagramsSize(Dictionary<RenderType, object> renderingDatas)
        {

            size.Width = 0;
            size.Height = 0;
            Size renderSize = new Size(0, 0);
            Size calculateSize = new Size(0, 0);
            foreach (var renderingData in renderingDatas)
            {
                switch (renderingData.Key)
                {
                    case RenderType.Display:
                        renderSize = this.DefaultTableSize;
                        if (size.Width < renderSize.Width)
                        {
                            size.Width = renderSize.Width;
                        }
                        SetRenderViewSize(RenderType.Display, renderSize);
                        break;
                    case RenderType.Calculation:
                        var graphicCanvasData = renderingData.Value as GraphicProgCanvasData;
                        calculateSize = new Size(graphicCanvasData.RealBoundary.X, graphicCanvasData.RealBoundary.Y);
                        if (this.Size.Width < calculateSize.Width)
                        {
                            size.Width = calculateSize.Width;
                        }
                        // Gives the calculator the calculation height so that its drawing height
                        // matches the size set for its view.
                        PrintCalculator.Height = calculateSize.Height;
                        SetRenderViewSize(RenderType.Calculation, calculateSize);
                        break;
                }
            }
            // With a 900 by 200 display and a 1200 by 800 calculation, the height is 200 + 800 =
            // 1000.
            size.Height = renderSize.Height + calculateSize.Height;
            return this.Size;
        }


        /// <summary>
        /// The redraw is passed on to the print calculator, which draws the ladder canvas.
        /// </summary>
        public void InvalidateVisual()
        {
            this.PrintCalculator.InvalidateVisual();
        }

        public void EndRendering()
        {

        }
        #endregion
    }
}
