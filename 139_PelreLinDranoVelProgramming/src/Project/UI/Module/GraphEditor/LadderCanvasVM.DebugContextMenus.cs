/*
 * Builds the ladder canvas context-menu models for debugging, for rising and falling trigger
 * registration, and for force-lock settings. Each method wraps DelegateCommandFactory closures in
 * CommandViewModel items, and those closures capture the network and object IDs or the sender.
 * When an item is invoked, its closure forwards to TriggerDebugOperation, TriggerExecute or
 * SetForceLockExecute. Every IsEnabled flag is computed once, while the menu is built, from the
 * debug mode, the PLC-state handler, the continue-run event and the device's breakpoint
 * collection. A later change in state shows only when the menu is built again. Devices on the FW2
 * firmware platform get a longer debug menu than other devices.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Win32;
using System.Windows.Media.Imaging;
using System.Windows.Ink;
using System.Windows.Threading;
using System.IO;
using System.Windows.Shapes;
using DevExpress.Xpf.Bars;

using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.MVVM;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;

using PelreLin.DranoVel.Programming.Library;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Checker;
using PelreLin.DranoVel.Tag;


using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Communication.CommProcessMgr;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.Programming.UI.Utility.Device;


using File = System.IO.File;
using Path = System.IO.Path;
using System.Windows.Media.Effects;
using DevExpress.Xpf.Core;
using DeviceOption = PelreLin.DIAStudio.Programming.UI.Utility.Device.DeviceOption;


namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    /// <summary>
    /// Ladder網路
    /// </summary>
    public partial class LadderCanvasVM : Canvas, IGraphicLangAddressUsages, IDisposable, IGraphicEventObject, ICommandRerouter, ICommonEdit, IFindReplace
    {
        #region Debug

        /// <summary>
        /// Get context menu of debug related operations.
        /// </summary>
        /// <param name="networkID">[in] network ID</param>
        /// <param name="objID">[in] device ID</param>
        /// <param name="isDebugMode">[in] is debugging or not</param>
        private ICommandModel GetDebugContextMenu(long networkID, long objID, bool isDebugMode)
        {
            // These four values describe the single start/stop item. In debug mode they produce a
            // stop item with the stop label, key and icon. Otherwise they produce a start item
            // with the start label, key and icon.
            DebugAdaptor.DEBUG_OPERATION debugOperation;
            string debugStart;
            string debugStartKey;
            string debugStartTreeNodeKey;
            if (isDebugMode)
            {
                debugOperation = DebugAdaptor.DEBUG_OPERATION.DBG_STOP;
                debugStart = "DebugStop";
                debugStartKey = "PRG_StopDebug";
                debugStartTreeNodeKey = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_StopDebug.ico";
            }
            else
            {
                debugOperation = DebugAdaptor.DEBUG_OPERATION.DBG_START;
                debugStart = "DebugStart";
                debugStartKey = "PRG_StartDebug";
                debugStartTreeNodeKey = @"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_StartDebug.ico";
            }
            // The out value from OnTryGetPlcStatesHandler enables only the start/stop item. Every
            // other debug item is gated by isDebugMode or values derived from it, so a PLC-state
            // failure greys out start/stop alone.
            bool tryGetPalcStates;
            OnTryGetPlcStatesHandler(out tryGetPalcStates);
            // The closure captures debugOperation as chosen at build time. If the debug mode
            // changes while this menu is still shown, clicking the item still sends the operation
            // picked here, either DBG_STOP or DBG_START.
            ICommand debugStartCommand = DelegateCommandFactory.Create(() =>
            {
                TriggerDebugOperation(networkID, objID, debugOperation);
            });
            ICommandModel debuggingStartContextMenu = new CommandViewModel(debugStart, debugStartCommand)
            {
                Key = debugStartKey,
                Glyph = new BitmapImage(new Uri(debugStartTreeNodeKey)),
                IsEnabled = tryGetPalcStates
            };

            // Toggle breakpoint acts on the captured objID in networkID. Like the other stepping
            // and breakpoint items, it is enabled only while isDebugMode is true.
            ICommand debugSetUnsetBreakPointCommand = DelegateCommandFactory.Create(() =>
            {
                TriggerDebugOperation(networkID, objID, DebugAdaptor.DEBUG_OPERATION.DBG_TOGGLE_BREAKPOINT);
            });
            ICommandModel debugSetUnsetBreakPointContextMenu = new CommandViewModel("DebugSetUnsetBreakPoint", debugSetUnsetBreakPointCommand)
            {
                Key = "PRG_SetUnsetBreakPoint",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_SetUnsetBreakPoint.ico")),
                IsEnabled = isDebugMode
            };

            // Clear-all-breakpoints receives the same network and object IDs as the other items.
            // TriggerDebugOperation is given CLEAR_BREAK_POINT and decides how far the clearing
            // reaches.
            ICommand debugClearAllBreakPointCommand = DelegateCommandFactory.Create(() =>
            {
                TriggerDebugOperation(networkID, objID, DebugAdaptor.DEBUG_OPERATION.CLEAR_BREAK_POINT);
            });
            ICommandModel debugClearAllBreakPointContextMenu = new CommandViewModel("DebugClearAllBreakPoint", debugClearAllBreakPointCommand)
            {
                Key = "PRG_ClearAllBreakPoint",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ClearAllBreakPoint.ico")),
                IsEnabled = isDebugMode
            };

            // Next-breakpoint follows the same build pattern. It is a fixed DBG_NEXT_BREAKPOINT
            // operation, enabled only in debug mode.
            ICommand debugNextBreakPointCommand = DelegateCommandFactory.Create(() =>
            {
                TriggerDebugOperation(networkID, objID, DebugAdaptor.DEBUG_OPERATION.DBG_NEXT_BREAKPOINT);
            });
            ICommandModel debugNextBreakPointContextMenu = new CommandViewModel("DebugNextBreakPoint", debugNextBreakPointCommand)
            {
                Key = "PRG_NextBreakPoint",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_NextBreakPoint.ico")),
                IsEnabled = isDebugMode
            };

            // Step over sends DBG_STEPOVER for the captured network and object and is available
            // only while debugging.
            ICommand debugStepOverCommand = DelegateCommandFactory.Create(() =>
            {
                TriggerDebugOperation(networkID, objID, DebugAdaptor.DEBUG_OPERATION.DBG_STEPOVER);
            });
            ICommandModel debugStepOverContextMenu = new CommandViewModel("DebugStepOver", debugStepOverCommand)
            {
                Key = "PRG_StepOver",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_StepOver.ico")),
                IsEnabled = isDebugMode
            };

            // Step out is built for every device, but it is placed in the returned list only for
            // FW2 devices.
            ICommand debugStepOutCommand = DelegateCommandFactory.Create(() =>
            {
                TriggerDebugOperation(networkID, objID, DebugAdaptor.DEBUG_OPERATION.DBG_STEPOUT);
            });
            ICommandModel debugStepOutContextMenu = new CommandViewModel("DebugStepOut", debugStepOutCommand)
            {
                Key = "PRG_StepOut",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_StepOut.ico")),
                IsEnabled = isDebugMode
            };

            // Go-to-current-step reuses the PRG_StepOver icon and keeps its own label and key.
            // Like step out, it is added to the menu only on FW2 devices.
            ICommand goToCurrentStepCommand = DelegateCommandFactory.Create(() =>
            {
                TriggerDebugOperation(networkID, objID, DebugAdaptor.DEBUG_OPERATION.DBG_GO_TO_CURRENT_STEP);
            });
            ICommandModel goToCurrentStepContextMenu = new CommandViewModel("GoToCurrentStep", goToCurrentStepCommand)
            {
                Key = "PRG_GoToCurrentStep",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_StepOver.ico")),
                IsEnabled = isDebugMode
            };

            // Trace into needs debug mode and also needs BreakPointCollection.IsDebugInlineST to
            // be false. For example, in debug mode with IsDebugInlineST true it is disabled while
            // step over stays enabled. DeviceInfoObject is dereferenced here and again for the
            // platform check, so it must be set before this menu is built.
            ICommand debugTraceIntoCommand = DelegateCommandFactory.Create(() =>
            {
                TriggerDebugOperation(networkID, objID, DebugAdaptor.DEBUG_OPERATION.DBG_TRACEINTO);
            });
            ICommandModel debugTraceIntoContextMenu = new CommandViewModel("DebugTraceInto", debugTraceIntoCommand)
            {
                Key = "PRG_TraceInto",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_TraceInto.ico")),
                IsEnabled = isDebugMode && !this.DeviceInfoObject.BreakPointCollection.IsDebugInlineST
            };

            // The event is invoked directly with no null check, so at least one handler must be
            // attached, or building the menu throws. Its boolean result drives both continue-run
            // items below.
            var debugInContinue = OnIsDebugContinueRunEnabledEvent.Invoke();
            // Continue-run and stop-continue-run are exclusive while debugging. With isDebugMode
            // true and debugInContinue true, continue is enabled and stop is disabled. With
            // debugInContinue false it is the reverse. Outside debug mode both are disabled.
            var debugInContinueRunStatus = isDebugMode && debugInContinue;

            ICommand debugContinueRunCommand = DelegateCommandFactory.Create(() =>
            {
                TriggerDebugOperation(networkID, objID, DebugAdaptor.DEBUG_OPERATION.DBG_CONTINUE_RUN);
            });
            ICommandModel debugContinueRunContextMenu = new CommandViewModel("DebugStartContinueRun", debugContinueRunCommand)
            {
                Key = "PRG_ContinueRun",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ContinueRun.ico")),
                IsEnabled = debugInContinueRunStatus
            };

            ICommand debugStopContinueRunCommand = DelegateCommandFactory.Create(() =>
            {
                TriggerDebugOperation(networkID, objID, DebugAdaptor.DEBUG_OPERATION.DBG_STOP_CONTINUE_RUN);
            });
            // This is the complement of debugInContinueRunStatus within debug mode, computed from
            // the same single event result so the two items stay consistent.
            var stopContinueRunStatus = isDebugMode && !debugInContinue;
            ICommandModel debugStopContinueRunContextMenu = new CommandViewModel("DebugStopContinueRun", debugStopContinueRunCommand)
            {
                Key = "PRG_ContinueRun_Stop",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_ContinueRun_Stop.ico")),
                IsEnabled = stopContinueRunStatus
            };

            // The list is chosen by firmware platform. FW2 gets ten entries, adding step out after
            // trace into and ending with go to current step. Other platforms get eight entries in
            // the same order without those two.
            List<ICommandModel> debugContextMenu = null;
            if (DeviceOption.GetFwPlatform(DeviceInfoObject.ProductType, DeviceInfoObject.ProductSeries)
                == DeviceOption.E_FW_PLATFORM.FW2)
            {
                debugContextMenu = new List<ICommandModel>()
                {
                    debuggingStartContextMenu,
                    debugSetUnsetBreakPointContextMenu,
                    debugClearAllBreakPointContextMenu,
                    debugNextBreakPointContextMenu,
                    debugStepOverContextMenu,
                    debugTraceIntoContextMenu,
                    debugStepOutContextMenu,
                    debugContinueRunContextMenu,
                    debugStopContinueRunContextMenu,
                    goToCurrentStepContextMenu
                };
            }
            else
            {
                debugContextMenu = new List<ICommandModel>()
                {
                    debuggingStartContextMenu,
                    debugSetUnsetBreakPointContextMenu,
                    debugClearAllBreakPointContextMenu,
                    debugNextBreakPointContextMenu,
                    debugStepOverContextMenu,
                    debugTraceIntoContextMenu,
                    debugContinueRunContextMenu,
                    debugStopContinueRunContextMenu
                };
            }

            // The parent item is always enabled and only groups the children, each of which keeps
            // its own IsEnabled flag. Its glyph is the start-debug icon whatever the current mode.
            return new CommandViewModel("DebugOperations", debugContextMenu)
            {
                Key = "PRG_DEBUG",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_StartDebug.ico")),
                IsEnabled = true
            };
        }

        /// <summary>
        /// Get trigger setting context menu.
        /// </summary>
        /// <param name="sender">[in] target object to be triggered</param>
        /// <param name="triggerType">[in] trigger setting</param>
        private ICommandModel GetTriggerContextMenu(object sender, TRIGGER_SETTING triggerType)
        {
            // This stays null for any TRIGGER_SETTING other than rising or falling, so callers
            // must handle a null menu item.
            ICommandModel triggerPointContextMenu = null;
            if (triggerType == TRIGGER_SETTING.RISING_TRIGGER)
            {
                // Both branches pass the received triggerType through unchanged, so TriggerExecute
                // receives RISING_TRIGGER from this branch. The branches differ only in label, key
                // and icon.
                ICommand risingTriggerCommand = DelegateCommandFactory.Create(() =>
                {
                    TriggerExecute(sender, triggerType);
                });

                triggerPointContextMenu = new CommandViewModel("RisingTrigger", risingTriggerCommand)
                {
                    Key = "PRG_RisingTriggerRegister",
                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_RisingTriggerRegister.ico")),
                    IsEnabled = true
                };
            }
            else if (triggerType == TRIGGER_SETTING.FALLING_TRIGGER)
            {
                // The falling branch mirrors the rising one, with FALLING_TRIGGER captured in the
                // closure.
                ICommand fallingTriggerCommand = DelegateCommandFactory.Create(() =>
                {
                    TriggerExecute(sender, triggerType);
                });

                triggerPointContextMenu = new CommandViewModel("FallingTrigger", fallingTriggerCommand)
                {
                    Key = "PRG_FallingTriggerRegister",
                    Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Programming/PRG_FallingTriggerRegister.ico")),
                    IsEnabled = true
                };
            }

            return triggerPointContextMenu;
        }

        /// <summary>
        /// Get force lock setting context menu.
        /// </summary>
        /// <param name="sender">[in] forced object</param>
        /// <param name="isForceAddress">[in] is force address or not</param>
        private ICommandModel GetForceLockSettingContextMenu(object sender, bool isForceAddress = false)
        {
            // Force ON and force OFF forward the caller's isForceAddress, which defaults to false.
            // All four force-lock items use the same BOP_NewDevice icon and are always enabled.
            ICommand forceOnCommand = DelegateCommandFactory.Create(() =>
            {
                SetForceLockExecute(sender, FORCE_LOCK_SETTING.FORCE_ON, isForceAddress);
            });
            CommandViewModel forceOnContextMenu = new CommandViewModel("ForceOn", forceOnCommand)
            {
                Key = "PRG_ForceON",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico")),
                IsEnabled = true
            };

            // Force OFF differs from force ON only in the FORCE_OFF setting, its label and its
            // key.
            ICommand forceOffCommand = DelegateCommandFactory.Create(() =>
            {
                SetForceLockExecute(sender, FORCE_LOCK_SETTING.FORCE_OFF, isForceAddress);
            });
            CommandViewModel forceOffContextMenu = new CommandViewModel("forceOff", forceOffCommand)
            {
                Key = "PRG_ForceOFF",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico")),
                IsEnabled = true
            };

            // Both release items always pass false for isForceAddress, whatever value this method
            // received. Only the force ON and OFF actions distinguish the address case.
            ICommand releaseLockCommand = DelegateCommandFactory.Create(() =>
            {
                SetForceLockExecute(sender, FORCE_LOCK_SETTING.RELEASE_FORCE_SETTING_LOCK, false);
            });
            CommandViewModel releaseLockSettingContextMenu = new CommandViewModel("ReleaseLock", releaseLockCommand)
            {
                Key = "PRG_ReleaseForceSetting",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico")),
                IsEnabled = true
            };

            // Release-all passes the same sender as the other items, and SetForceLockExecute
            // receives RELEASE_ALL_FORCE_SETTING_LOCK.
            ICommand releaseAllLockCommand = DelegateCommandFactory.Create(() =>
            {
                SetForceLockExecute(sender, FORCE_LOCK_SETTING.RELEASE_ALL_FORCE_SETTING_LOCK, false);
            });
            CommandViewModel releaseAllLockSettingContextMenu = new CommandViewModel("ReleaseAllLock", releaseAllLockCommand)
            {
                Key = "PRG_ReleaseAllForceSetting",
                Glyph = new BitmapImage(new Uri(@"pack://application:,,,/PelreLin.DranoVel.PI;component/Resources/Images/Platform/BOP_NewDevice.ico")),
                IsEnabled = true
            };

            // The submenu order is force ON, force OFF, release, then release all.
            var forceLockSettingContextMenu = new List<ICommandModel>()
            {
                forceOnContextMenu,
                forceOffContextMenu,
                releaseLockSettingContextMenu,
                releaseAllLockSettingContextMenu
            };

            // The parent command is labelled "DisplayFormat" with key PRG_ForceLockSetting and has
            // no glyph. It is always enabled, and the child items carry the actions.
            return new CommandViewModel("DisplayFormat", forceLockSettingContextMenu)
            {
                Key = "PRG_ForceLockSetting",
                IsEnabled = true
            };
        }
        #endregion
    }
}
