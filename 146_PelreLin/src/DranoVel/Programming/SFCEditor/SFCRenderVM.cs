/*
 * Acts as the canvas-backed view model for printing an SFC diagram. OnPrintPreview passes graph
 * render data to a print render calculator that it owns. It then calls back into its bound
 * IRenderEventObject, which places that calculator, exposed as RenderObject, on screen.
 * EventObject must be set before OnPrintPreview runs, because it is used without a null check.
 */
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.SFCEditor
{
    public class SFCRenderVM : Canvas, IDisposable
    {
        ~SFCRenderVM()
        {
        }
        #region UI Events
        /// <summary>
        /// Print Preview.
        /// </summary>
        /// <param name="graphDatas">graph render data.</param>
        public void OnPrintPreview(List<UIElementInfo> graphDatas)
        {
            // The data is loaded before the layout callback, so the calculator already holds the
            // new graph when the event object re-adds it.
            RenderCalculator.SetCanvasData(graphDatas);
            eventObject.UpdateDiagramsLayout();
        }
        public void OnPrint(List<UIElementInfo> graphDatas)
        { }
        #endregion

        #region Implementation Packaging    
        /// <summary>
        /// Render Canvas size.
        /// </summary>
        public Size CanvasSize
        {
            get
            {
                // Recomputed on every read: the width follows the global graphic size and the
                // height stays fixed at 1.
                canvasSize.Width = (GraphicSize.SIZE.Width);
                canvasSize.Height = 1;
                return canvasSize;
            }
        }
        /// <summary>
        /// Rendering Object.
        /// </summary>
        public UIElement RenderObject
        {
            get
            {
                // The calculator itself is the UIElement that the view adds to its children.
                return RenderCalculator;
            }

        }
        /// <summary>
        /// Event object.
        /// </summary>
        public IRenderEventObject EventObject { get { return eventObject; } set { eventObject = value; } }
        /// <summary>
        /// Render calculator.
        /// </summary>
        private SfcPrintRenderCalculator RenderCalculator = new SfcPrintRenderCalculator(Utilities.GetUUID());
        /// <summary>
        /// Raise event to print view.
        /// </summary>
        /// <param name="notification">raise buttons event.</param>
        private void RaiseEvent(EventHandler notification)
        {
            // The delegate is copied to a local before the null check, so the check and the call
            // see the same handler; this VM is passed as the sender.
            EventHandler handler = notification;
            if (null != handler) { handler(this, EventArgs.Empty); }
        }

        public SFCRenderVM() : base() { }
        #endregion

        #region Overrides
        protected override Size MeasureOverride(Size constraint)
        {
            base.MeasureOverride(constraint);
            // The children are still measured, but that result is discarded, so the parent is
            // always told the desired size is CanvasSize, whatever the children need.
            return CanvasSize;
        }
        public void Dispose()
        {
        }
        #endregion

        #region Variables declaration
        private IRenderEventObject eventObject;
        /// <summary>
        /// The render view canvas size.
        /// </summary>
        private Size canvasSize;
        #endregion
    }
}
