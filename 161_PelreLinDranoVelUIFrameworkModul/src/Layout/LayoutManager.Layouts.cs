using System;
using System.Collections.Specialized;

namespace PelreLin.DranoVel.UIFramework.Modules.Layout
{
    public partial class LayoutManager
    {
        /// <summary>
        /// Follows the layouts while they are in the collection: closing one removes it
        /// (OnLayoutRequestClose), activating a panel makes it the active panel, and removing the
        /// current document clears the current document.
        /// </summary>
        private void OnLayoutsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (ILayout layout in e.OldItems)
                {
                    layout.Closed -= OnLayoutRequestClose;
                    layout.Activated -= OnLayoutActivated;
                    if (ReferenceEquals(layout, currentDocument))
                    {
                        ClearCurrentDocument();
                    }
                }
            }
            if (e.NewItems != null)
            {
                foreach (ILayout layout in e.NewItems)
                {
                    layout.Closed += OnLayoutRequestClose;
                    layout.Activated += OnLayoutActivated;
                }
            }
        }

        private void OnLayoutActivated(object sender, EventArgs e)
        {
            if (sender is ILayoutPanel panel)
            {
                ActiveLayoutPanel = panel;
            }
        }
    }
}
