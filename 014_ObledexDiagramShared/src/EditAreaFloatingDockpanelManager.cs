/*
 * Manages a DevExpress dock panel that shows an edit area beside a diagram view container, either
 * docked at the bottom or floating over the container. The constructor hooks panel and container
 * events and builds a 100 ms timer that is left stopped; showing the panel floating, or a dock
 * change to floating, starts it. While the panel floats, each tick shows or hides it according to
 * whether the container is the active document. Closing is cancelled while validation fails or
 * raises a restricted message box, and a successful close stops the timer.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking;
using SolsaVel.Common.CustomUI;
using SolsaVel.Define.Enum;

namespace Obledex.Diagram.Shared
{
    /// <summary>
    /// Float EditArea
    /// </summary>
    public sealed class EditAreaFloatingDockpanelManager : IDisposable
    {
        DockPanel _dockPanel;
        System.Windows.Forms.Timer _timer;
        DevExpress.XtraEditors.XtraUserControl _diagramViewContainer;
        public EditAreaFloatingDockpanelManager(DevExpress.XtraEditors.XtraUserControl diagramViewContainer, DockPanel dockPanel)
        {

            _diagramViewContainer = diagramViewContainer;
            _dockPanel = dockPanel;

            _dockPanel.ClosingPanel += DockPanel_ClosingPanel;
            _dockPanel.MouseDoubleClick += DockPanel_MouseDoubleClick;
            _dockPanel.DockChanged += DockPanel_DockChanged;

            // Float size matches the container, and the docked height is three fifths of it: a
            // client height of 500 gives 300.
            _dockPanel.FloatSize = _diagramViewContainer.ClientSize;// diagram view 大小
            _dockPanel.Height = _diagramViewContainer.ClientSize.Height * 3 / 5;

            //  diagramViewContainer Disposed
            _diagramViewContainer.Disposed += DiagramViewContainer_Disposed;

            // Created stopped; only the show call and a dock change to floating start it.
            _timer = new System.Windows.Forms.Timer();
            _timer.Interval = 100;
            _timer.Tick += Timer_Tick;
            _timer.Stop();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The timer starts first so the panel's visibility tracks the container as soon as it
        /// floats.
        /// </summary>
        public void UserControl_Notify_ShowFloatingEditArea()
        {
            _timer.Start();
            _dockPanel.FloatSize = _diagramViewContainer.ClientSize;// diagram view 大小
            _dockPanel.Show();
            // The location is set after Show, putting the floating window's top-left corner on the
            // container's top-left corner in screen coordinates.
            _dockPanel.FloatLocation = _diagramViewContainer.PointToScreen(new System.Drawing.Point(0, 0));
        }
        public void UserControl_Notify_SetDefaultLayout(UiDisplayMode uiDisplayMode)
        {
            switch (uiDisplayMode)
            {
                // Show, MakeFloat, then Close leaves the panel set up as floating but not visible
                // until it is shown again.
                case UiDisplayMode.Floating:
                    _dockPanel.Show();
                    _dockPanel.MakeFloat();
                    _dockPanel.Close();
                    break;
                case UiDisplayMode.Docking:
                    _dockPanel.Show();
                    _dockPanel.Dock = DockingStyle.Bottom;
                    // The bottom dock is sized like the constructor's, at three fifths of the
                    // container height.
                    _dockPanel.Index = 1;
                    _dockPanel.Height = _diagramViewContainer.ClientSize.Height * 3 / 5;
                    break;
            }
        }
        #region 实现接口
        bool disposedValue;
        void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    //  dispose managed state (managed objects)
                    _timer.Stop();
                    _timer.Tick -= Timer_Tick;
                    _dockPanel.ClosingPanel -= DockPanel_ClosingPanel;
                    _dockPanel.MouseDoubleClick -= DockPanel_MouseDoubleClick;
                    _dockPanel.DockChanged -= DockPanel_DockChanged;
                    _diagramViewContainer.Disposed -= DiagramViewContainer_Disposed;
                    // The Deactivate handler exists only on a float form, so it is unhooked only
                    // when one exists.
                    if (_dockPanel.FloatForm != null)
                    {
                        ((Form)_dockPanel.FloatForm).Deactivate -= Form_Deactivate;
                    }
                    // Clearing these makes the handlers that use them unusable after disposal, so
                    // every subscription is removed first.
                    _dockPanel = null;
                    _diagramViewContainer = null;
                }
                disposedValue = true;
            }
        }
        #endregion

        #region 事件
        void DockPanel_DockChanged(object sender, EventArgs e)
        {
            if (_dockPanel.Dock == DockingStyle.Float && _dockPanel.FloatForm != null)
            {
                Form targetForm = (Form)_dockPanel.FloatForm;
                // Removing before adding keeps a single Deactivate subscription when the panel is
                // floated more than once on the same form.
                targetForm.Deactivate -= Form_Deactivate;
                targetForm.Deactivate += Form_Deactivate;
            }


            if (_dockPanel.Dock == DockingStyle.Float && !_timer.Enabled)
            {
                _timer.Start();
            }
        }
        void Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Shares the lock with the stop in DockPanel_ClosingPanel, and the Enabled check
                // drops a tick that is already queued after the timer stops.
                lock (_timer)
                {
                    if (!_timer.Enabled)
                    {
                        return;
                    }

                    if (_dockPanel.Dock is DockingStyle.Float)
                    {
                        // The panel follows the container: visible only while the container is the
                        // active document, otherwise hidden. Any exception is caught and ignored,
                        // and the next tick tries again.
                        if (IsControlVisibleToUser(_diagramViewContainer))
                        {
                            _dockPanel.Visibility = DockVisibility.Visible;
                        }
                        else
                        {
                            _dockPanel.Visibility = DockVisibility.Hidden;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        void DockPanel_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Only acts on a floating panel and toggles its window between maximized and normal.
            if (_dockPanel.FloatForm != null)
            {
                if (_dockPanel.FloatFormWindowState is not FormWindowState.Maximized)
                {
                    _dockPanel.FloatFormWindowState = FormWindowState.Maximized;
                    return;
                }
                _dockPanel.FloatFormWindowState = FormWindowState.Normal;
            }

        }
        bool IsControlVisibleToUser(UserControl control)
        {
            // Looks at the container's grandparent: either a documents host whose active document
            // is this control, or a floating document form whose active control is this control.
            bool isDocking = control?.Parent?.Parent is DevExpress.XtraBars.Docking2010.DocumentsHost documentsHost
                 && documentsHost.ActiveDocument?.Control == control;

            bool isFloating = (control?.Parent?.Parent as DevExpress.XtraBars.Docking2010.FloatDocumentForm)?.ActiveControl == control;
            return isDocking || isFloating;
        }
        void DockPanel_ClosingPanel(object sender, DockPanelCancelEventArgs e)
        {
            // The first failed validation cancels the close.
            if (!_dockPanel.Validate())
            {
                e.Cancel = true;
                return;
            }

            // The flag is cleared, then validation runs again, so a restricted message box raised
            // by this second pass cancels the close as well.
            MyRestrictMessageBox.IsShownMessageBox = false;
            _dockPanel.Validate();
            bool requestRestricted = MyRestrictMessageBox.IsShownMessageBox;
            if (requestRestricted)
            {
                e.Cancel = true;
                return;
            }
            // Stopping under the lock keeps a tick from changing visibility after the close is
            // accepted.
            lock (_timer)
            {
                _timer.Stop();
            }
        }
        void DiagramViewContainer_Disposed(object sender, EventArgs e)
        {
            _timer.Stop();
        }

        private void Form_Deactivate(object sender, EventArgs e)
        {
            // The panel is validated when its floating window loses focus, but not while a
            // restricted message box is showing.
            if (!MyRestrictMessageBox.IsShowingMessageBox)
            {
                _dockPanel.Validate();
            }
        }
        #endregion
    }
}
