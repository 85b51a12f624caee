/*
 * Overrides Caliburn.Micro's window creation so that views which are not already windows are
 * hosted in a DevExpress DXWindow. The new window sizes to its content and is centered on the
 * owner that InferOwnerOf finds, or on the screen when there is none. A view that is already a
 * Window is returned unchanged, except that a dialog gets the inferred owner.
 */
using Caliburn.Micro;
using DevExpress.Xpf.Core;
using System.Windows;

namespace PelreLin.DranoVel.UIFramework.Modules.Layout
{
    public class DockWindowManager : WindowManager
    {
        /// <summary>
        /// Provides an opportunity to apply further mutations to the window.
        /// </summary>
        protected override Window EnsureWindow(object model, object view, bool isDialog)
        {
            Window window = view as Window;

            if (window == null)
            {
                window = new DXWindow
                {
                    Content = view,
                    SizeToContent = SizeToContent.WidthAndHeight
                };

                // Flags the window as generated by the window manager rather than written as a
                // view.
                window.SetValue(View.IsGeneratedProperty, true);

                var owner = InferOwnerOf(window);
                if (owner != null)
                {
                    window.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    window.Owner = owner;
                }
                else
                {
                    window.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                }
            }
            else
            {
                var owner = InferOwnerOf(window);
                // A view that is itself a Window gets an owner only when shown as a dialog; its
                // startup location is left as the view defines it.
                if (owner != null && isDialog)
                {
                    window.Owner = owner;
                }
            }

            return window;
        }
    }
}
