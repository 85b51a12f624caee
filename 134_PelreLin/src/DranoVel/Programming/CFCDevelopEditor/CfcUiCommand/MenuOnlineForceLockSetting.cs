/*
 * Builds the online force-lock submenu of the CFC editor and its four buttons, which force the
 * selected monitored device on or off, release its force lock, or release all force locks. The
 * menu hands its private IsVisible method to each button as a Func<bool>, so the menu and every
 * button show or hide under one rule. That rule is: the device is online, and the selected element
 * is a VariableMonitoring MonitoringRect whose RealDevice the address manager accepts for forcing.
 * Each button takes its glyph and caption key from a CommandViewModel fetched from the IoC command
 * manager. Each click handler checks Visible again before calling LockExecute, UnLockExecute or
 * UnLockAllExecute on the editor view model.
 */
using Obledex.GraphicEngine.CFC.UIMenuItem;
using PelreLin.DranoVel.UIFramework.Commands;
using System;
using System.Collections.Generic;
using Caliburn.Micro;
using PelreLin.DranoVel.Programming.UI.Utility.Command;
using PelreLin.DranoVel.UIFramework;
using SolsaVel.Programming.CFC.GraphicObject;
using Obledex.GraphicEngine.CFC.UiComponent;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.CfcUiCommand
{
    internal class MenuOnlineForceLockSetting : AppImpBarSubItemMenu
    {
        internal MenuOnlineForceLockSetting(CFCEditViewModel cfcViewModel) : base(cfcViewModel)
        {
            // Each button gets the IsVisible method group bound to this menu, not a stored result,
            // so every read of a button's Visible re-runs the test against the current selection
            // and online state.
            this.BtnOnlineForceOn = new ButtonOnlineForceOn(cfcViewModel, IsVisible);
            this.BtnOnlineForceOff = new ButtonOnlineForceOff(cfcViewModel, IsVisible);
            this.BtnOnlineReleaseForceLock = new ButtonOnlineReleaseForceLock(cfcViewModel, IsVisible);
            this.BtnOnlineReleaseAllForceLock = new ButtonOnlineReleaseAllForceLock(cfcViewModel, IsVisible);
            // The buttons are passed to AddMenuItemRange in force on, force off, release, release
            // all order.
            base.AddMenuItemRange(new List<IMenuItem>
            {
                this.BtnOnlineForceOn,
                this.BtnOnlineForceOff,
                this.BtnOnlineReleaseForceLock,
                this.BtnOnlineReleaseAllForceLock
            });
        }

        public override string Caption
        {
            get
            {
                // The caption is looked up by resource key on every read rather than cached.
                return UIFrameworkManager.LanguageManager.GetString("PRG_ForceLockSetting");
            }
        }

        /// <summary>
        /// 是否可視
        /// </summary>
        public override bool Visible
        {
            get
            {
                // Delegates to IsVisible so the menu and its four buttons cannot disagree about
                // visibility.
                return this.IsVisible();
            }
        }
        /// <summary>
        /// 是否可視
        /// </summary>
        /// <returns></returns>
        private bool IsVisible()
        {
            var isVisible = false;
            // The null-conditional check also returns false when vModel itself is null, so a
            // missing view model or offline device hides the menu and all its buttons.
            if (this.vModel?.DeviceInfoObject == null || !this.vModel.DeviceInfoObject.IsOnline) return false;
            // Any null link from container to designer yields a null selection and hides the menu.
            // Because of this, the button click handlers can walk the same chain without null
            // checks once Visible has passed.
            var selectElement = this.vModel.CfcContainer?.GraphicControl?.Designer?.SelectedElement;
            if (selectElement == null) return false;
            CAVGraphicBase pageGraphicBase = selectElement as CAVGraphicBase;
            if (pageGraphicBase != null)
            {
                MonitoringRect monitoringRect = pageGraphicBase.GraphObject as MonitoringRect;
                if (monitoringRect != null)
                {
                    // Both conditions must hold. For example, a MonitoringRect in any other edit
                    // style returns false here even if its device could be forced, and that is
                    // exactly the case in which MenuOnlineDisplayFormat shows instead.
                    if (monitoringRect.EditToolStyle.Equals(Dalssoft.DiagramNet.EditToolStyle.VariableMonitoring)
                        && this.vModel.AddressManager.CanAddressBeForceOnAndOff(monitoringRect.RealDevice)
                        )
                    {
                        isVisible = true;
                    }
                }
            }
            return isVisible;
        }

        internal IMenuItem BtnOnlineForceOn { get; }
        internal IMenuItem BtnOnlineForceOff { get; }
        internal IMenuItem BtnOnlineReleaseForceLock { get; }
        internal IMenuItem BtnOnlineReleaseAllForceLock { get; }
    }

    internal class ButtonOnlineForceOff : AppImpBarSubItemButton
    {
        private CommandViewModel _forceOff;
        /// <summary>
        /// Visibility test supplied by the owning menu; when it is null, Visible is false.
        /// </summary>
        Func<bool> _IsVisible;
        internal ButtonOnlineForceOff(CFCEditViewModel cfcViewModel, Func<bool> isVisible) : base(cfcViewModel)
        {
            ICommandManager commandManager = IoC.Get<ICommandManager>();
            this._forceOff = commandManager.GetCommand(typeof(ForceOffCommand));
            // The icon comes from the shared command's glyph, converted through
            // BitmapImageToBitmap.
            base.Image = BitmapImageToBitmap(this._forceOff.Glyph);
            _IsVisible = isVisible;
            // The click re-checks Visible, so it acts only if the selection still passes the
            // menu's test at click time; otherwise it does nothing.
            base.OnButtonClickEvt += () =>
            {
                if (!this.Visible) return;
                // Reached only after Visible passed, which requires this whole chain to be
                // non-null. The casts repeat the menu's type checks to obtain the MonitoringRect.
                var cAVGraphicBase = this.vModel.CfcContainer.GraphicControl.Designer.SelectedElement as CAVGraphicBase;
                if (cAVGraphicBase != null)
                {
                    var monitoringRect = cAVGraphicBase.GraphObject as MonitoringRect;
                    if (monitoringRect != null)
                    {
                        // False selects force off; ButtonOnlineForceOn passes true to the same
                        // LockExecute.
                        this.vModel.LockExecute(monitoringRect.RealDevice, false);
                    }
                }
            };
        }

        public override string Caption
        {
            get
            {
                // The caption key comes from the ForceOffCommand view model, so this button shares
                // its text with that command.
                return UIFrameworkManager.LanguageManager.GetString(this._forceOff.Key);
            }
        }

        public override bool Visible
        {
            get
            {
                // Short-circuits on a null delegate before invoking it.
                return _IsVisible != null && _IsVisible.Invoke() ;
            }
        }

        /// <summary>
        /// 按下按鈕
        /// </summary>
        private void ButtonDown()
        {
            if (!this.Visible) return;

            var cAVGraphicBase = this.vModel.CfcContainer.GraphicControl.Designer.SelectedElement as CAVGraphicBase;
            if (cAVGraphicBase != null)
            {
                var monitoringRect = cAVGraphicBase.GraphObject as MonitoringRect;
                if (monitoringRect != null)
                {
                    this.vModel.LockExecute(monitoringRect.RealDevice, false);
                }
            }
        }
    }

    internal class ButtonOnlineForceOn : AppImpBarSubItemButton
    {
        private CommandViewModel _forceOn;
        Func<bool> _IsVisible;
        internal ButtonOnlineForceOn(CFCEditViewModel cfcViewModel, Func<bool> isVisible) : base(cfcViewModel)
        {
            ICommandManager commandManager = IoC.Get<ICommandManager>();
            this._forceOn = commandManager.GetCommand(typeof(ForceOnCommand));
            base.Image = BitmapImageToBitmap(this._forceOn.Glyph);
            _IsVisible = isVisible;
            // Same guard and selection walk as ButtonOnlineForceOff; only the flag passed to
            // LockExecute differs.
            base.OnButtonClickEvt += () =>
            {
                if (!this.Visible) return;
                var cAVGraphicBase = this.vModel.CfcContainer.GraphicControl.Designer.SelectedElement as CAVGraphicBase;
                if (cAVGraphicBase != null)
                {
                    var monitoringRect = cAVGraphicBase.GraphObject as MonitoringRect;
                    if (monitoringRect != null)
                    {
                        // True selects force on for the selected rectangle's RealDevice.
                        this.vModel.LockExecute(monitoringRect.RealDevice, true);
                    }
                }
            };
        }

        public override string Caption
        {
            get
            {
                return UIFrameworkManager.LanguageManager.GetString(this._forceOn.Key);
            }
        }

        public override bool Visible
        {
            get
            {
                // False when the delegate is null, otherwise whatever the menu's IsVisible returns
                // now.
                return _IsVisible != null && _IsVisible.Invoke();
            }
        }

        /// <summary>
        /// 按下按鈕
        /// </summary>
        private void ButtonDown()
        {
            if (!this.Visible) return;

            var cAVGraphicBase = this.vModel.CfcContainer.GraphicControl.Designer.SelectedElement as CAVGraphicBase;
            if (cAVGraphicBase != null)
            {
                var monitoringRect = cAVGraphicBase.GraphObject as MonitoringRect;
                if (monitoringRect != null)
                {
                    this.vModel.LockExecute(monitoringRect.RealDevice, true);
                }
            }
        }
    }

    internal class ButtonOnlineReleaseAllForceLock : AppImpBarSubItemButton
    {
        private CommandViewModel _releaseAllForceLock;
        Func<bool> _IsVisible;
        internal ButtonOnlineReleaseAllForceLock(CFCEditViewModel cfcViewModel, Func<bool> isVisible) : base(cfcViewModel)
        {
            ICommandManager commandManager = IoC.Get<ICommandManager>();
            this._releaseAllForceLock = commandManager.GetCommand(typeof(ReleaseAllForceLockCommand));
            base.Image = BitmapImageToBitmap(this._releaseAllForceLock.Glyph);
            _IsVisible = isVisible;
            // Release-all needs no device argument, yet the click still requires Visible and a
            // selected MonitoringRect. It can therefore only run while a forceable monitored
            // variable is selected.
            base.OnButtonClickEvt += () =>
            {
                if (!this.Visible) return;

                var cAVGraphicBase = this.vModel.CfcContainer.GraphicControl.Designer.SelectedElement as CAVGraphicBase;
                if (cAVGraphicBase != null && cAVGraphicBase.GraphObject is MonitoringRect)
                {
                    // No device is passed, unlike UnLockExecute in ButtonOnlineReleaseForceLock.
                    this.vModel.UnLockAllExecute();
                }
            };
        }

        public override string Caption
        {
            get
            {
                return UIFrameworkManager.LanguageManager.GetString(this._releaseAllForceLock.Key);
            }
        }

        public override bool Visible
        {
            get
            {
                return _IsVisible != null && _IsVisible.Invoke();
            }
        }

        /// <summary>
        /// 按下按鈕
        /// </summary>
        private void ButtonDown()
        {
            if (!this.Visible) return;

            var cAVGraphicBase = this.vModel.CfcContainer.GraphicControl.Designer.SelectedElement as CAVGraphicBase;
            if (cAVGraphicBase != null && cAVGraphicBase.GraphObject is MonitoringRect)
            {
                this.vModel.UnLockAllExecute();
            }
        }
    }

    internal class ButtonOnlineReleaseForceLock : AppImpBarSubItemButton
    {
        private CommandViewModel _releaseForceLock;
        Func<bool> _IsVisible;
        internal ButtonOnlineReleaseForceLock(CFCEditViewModel cfcViewModel, Func<bool> isVisible) : base(cfcViewModel)
        {
            ICommandManager commandManager = IoC.Get<ICommandManager>();
            this._releaseForceLock = commandManager.GetCommand(typeof(ReleaseForceLockCommand));
            base.Image = BitmapImageToBitmap(this._releaseForceLock.Glyph);
            _IsVisible = isVisible;
            // Same guard as the other buttons; this one passes only the selected rectangle's
            // RealDevice to UnLockExecute.
            base.OnButtonClickEvt += () =>
            {
                if (!this.Visible) return;
                var cAVGraphicBase = this.vModel.CfcContainer.GraphicControl.Designer.SelectedElement as CAVGraphicBase;
                if (cAVGraphicBase != null)
                {
                    var monitoringRect = cAVGraphicBase.GraphObject as MonitoringRect;
                    if (monitoringRect != null)
                    {
                        this.vModel.UnLockExecute(monitoringRect.RealDevice);
                    }
                }
            };
        }

        public override string Caption
        {
            get
            {
                return UIFrameworkManager.LanguageManager.GetString(this._releaseForceLock.Key);

            }
        }

        public override bool Visible
        {
            get
            {
                return _IsVisible != null && _IsVisible.Invoke();
            }
        }

        /// <summary>
        /// 按下按鈕
        /// </summary>
        private void ButtonDown()
        {
            if (!this.Visible) return;

            var cAVGraphicBase = this.vModel.CfcContainer.GraphicControl.Designer.SelectedElement as CAVGraphicBase;
            if (cAVGraphicBase != null)
            {
                var monitoringRect = cAVGraphicBase.GraphObject as MonitoringRect;
                if (monitoringRect != null)
                {
                    this.vModel.UnLockExecute(monitoringRect.RealDevice);
                }
            }
        }
    }

}
