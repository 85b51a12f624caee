using System;
using System.Collections.Generic;

namespace PelreLin.Component.Motion.Axis.UI
{
    /// <summary>
    /// Holds the graphic view models that a series builds for the pages of one axis, and disposes
    /// them together when the pages close.
    /// </summary>
    public abstract class GraphicViewController : IDisposable
    {
        private readonly List<IDisposable> _graphicViews = new List<IDisposable>();

        /// <summary>
        /// Registers a view model to be disposed with this controller.
        /// </summary>
        protected void AddGraphicView(IDisposable graphicView)
        {
            if (graphicView != null)
                _graphicViews.Add(graphicView);
        }

        public void Dispose()
        {
            DisposeImplement();
        }

        protected virtual void DisposeImplement()
        {
            foreach (var view in _graphicViews)
                view.Dispose();
            _graphicViews.Clear();
        }
    }
}
