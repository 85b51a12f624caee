using System.Windows;
using System.Windows.Controls;
using DevExpress.Xpf.Core;

namespace PelreLin.DranoVel.Programming.Compilation.IspSystem
{
    /// <summary>
    /// A modal dialog around the given content with OK (and Cancel) below it; ShowDialog gives true for OK.
    /// </summary>
    public class PopupDialogView : DXWindow
    {
        private readonly ContentPresenter presenter = new ContentPresenter();

        public PopupDialogView(string title, DialogButtons buttons)
        {
            this.Title = title;
            var bar = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            var ok = new Button { Content = "OK", IsDefault = true, MinWidth = 75, Margin = new Thickness(4) };
            ok.Click += (s, e) => this.DialogResult = true;
            bar.Children.Add(ok);
            if (buttons == DialogButtons.OkCancel)
            {
                bar.Children.Add(new Button { Content = "Cancel", IsCancel = true, MinWidth = 75, Margin = new Thickness(4) });
            }
            var dock = new DockPanel();
            DockPanel.SetDock(bar, Dock.Bottom);
            dock.Children.Add(bar);
            dock.Children.Add(this.presenter);
            base.Content = dock;
        }

        /// <summary>The dialog's own content, shown above the buttons.</summary>
        public new object Content
        {
            get { return this.presenter.Content; }
            set { this.presenter.Content = value; }
        }
    }
}
