/*
 * Uploads the monitor variable tables from the connected drive and rebuilds the list of items that
 * the oscilloscope channels select from. The method returns early when IsMNTR is off, when there
 * is no serial-port communication object, or when another function is running. In those last two
 * cases it reports either by modal dialog or by an error-list entry, depending on isShowDlg.
 * Otherwise it sets displayShutdownEvent, shows a locking busy overlay and reads the tables with
 * retries on a worker task. A continuation then rebuilds mntrDefaultItems and re-points each
 * channel's selection, or falls back to the single default item on failure. A third task waits for
 * that chain and restarts displayTask when the device is still online.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.ProjectFile.Latest;
namespace PelreLin.DranoVel.Vfd.Function.Oscilloscope
{
    public partial class VfdOscilloscope : VfdNodeBase
    {
        /// <param name="isShowDlg">Whether need pop up error message</param>
        public void OnUploadMNTRInfo(bool isShowDlg = true)
        {
            // Nothing is reported here: when the oscilloscope is not in MNTR mode the call is a
            // silent no-op.
            if (!IsMNTR)
            {
                return;
            }

            // A null vfdCommunication also lands in this branch, so a missing connection is
            // reported with the same serial-port-only message as a non-serial connector.
            if (!(vfdCommunication != null && vfdCommunication.Setup.ConnectorInterface.Equals(ConnectorInterfaceType.SERIAL_PORT)))
            {
                // isShowDlg picks the reporting channel used throughout: true shows a blocking
                // message box, false adds a warning to the Build Output error list.
                if (isShowDlg)
                {
                    string msg = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_OnlySupportSerialPortInterface");
                    string id = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                    PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(msg, id, "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                }
                else
                {
                    string msg = UIFrameworkManager.LanguageManager.GetString("CMS_OSCILLOSCOPE_MSG_OnlySupportSerialPortInterface");
                    string function = UIFrameworkManager.LanguageManager.GetString("CMS_VfdOscilloscope");
                    //UIThread update!
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        // The entry carries DeviceName so the user can tell which drive it came
                        // from, and ShowLayout then brings the Build Output pane into view.
                        UIFrameworkManager.ErrorListManager.AddItem(
                            PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListType.BuildOutput,
                            PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListItemType.Warning,
                            msg,
                            function,
                            DeviceName, string.Empty);
                        UIFrameworkManager.ErrorListManager.ShowLayout(
                            PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListType.BuildOutput);
                    } ));
                }
                return;
            }
            string executionFuncStr = string.Empty;
            // When another function is busy, the text that IsAnyFunctionBeingExecuted returns
            // through executionFuncStr is shown as the message itself.
            if (IsAnyFunctionBeingExecuted(out executionFuncStr))
            {
                if (isShowDlg)
                {
                    string title = UIFrameworkManager.LanguageManager.GetString("BOP_INFORMATION");
                    PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(executionFuncStr, title, System.Windows.MessageBoxImage.Information);
                }
                else
                {
                    string function = UIFrameworkManager.LanguageManager.GetString("CMS_VfdOscilloscope");
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        UIFrameworkManager.ErrorListManager.AddItem(
                        PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListType.BuildOutput,
                        PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListItemType.Warning,
                        executionFuncStr,
                        function,
                        DeviceName, string.Empty);
                        UIFrameworkManager.ErrorListManager.ShowLayout(
                            PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListType.BuildOutput);
                    }));
                }
                return;
            }

            // The event is set before displayTask is waited on below, so the display work and the
            // table read do not use the link at the same time.
            displayShutdownEvent.Set();
            // IsLockFull makes the overlay cover the whole UI until the continuation calls Stop.
            UIFrameworkManager.LoadingDecoratorManager.Start(null,
                new PelreLin.DranoVel.UIFramework.LoadStateEventArgs(PelreLin.DranoVel.UIFramework.LoadState.LoadBegin, "BOP_UPLOADING")
                {
                    IsLockFull = true
                });
            // With AutoReset false the timer elapses once, 15000 ms after Start, instead of
            // repeating.
            decoratorTimer.Interval = 15000;
            decoratorTimer.AutoReset = false;
            decoratorTimer.Start();


            // These locals are captured by both lambdas; the worker writes them and the
            // continuation reads them only after the worker has finished, because ContinueWith
            // orders the two.
            bool initStatus = false;
            int retryTimes = 0;
            MNTR_Library.ErrorState errorCode = MNTR_Library.ErrorState.None;
            Task commTask = Task.Run(() =>
            {
                try
                {
                    // The wait happens only while displayTask is actually Running, and the 15000
                    // ms timeout lets the upload go ahead even if the display task never
                    // completes.
                    if (displayTask.Status == TaskStatus.Running)
                    {
                        Task.WaitAll(new[] { displayTask }, 15000); // wait for display task finish
                    }

                    // The read stops at the first success or after UPLOAD_RETRY_TIMES attempts.
                    // For example, with a limit of 3, a failure followed by a success ends with
                    // retryTimes at 2 and initStatus true.
                    while (!initStatus && retryTimes < UPLOAD_RETRY_TIMES)
                    {
                        // This writes the fields mntrDefaultTables and mntrInfo. errorCode keeps
                        // only the result of the last attempt, and the failure branch uses it to
                        // pick its message.
                        initStatus = vfdCommunication.GetOscilloscopeDefaultTables(out mntrDefaultTables,
                            out mntrInfo, out errorCode);

                        retryTimes++;
                    }
                }
                catch (Exception ex)
                {
                    // An exception ends the retry loop. initStatus is then still false unless an
                    // earlier attempt succeeded, so the continuation also takes its failure path
                    // after this report.
                    if (isShowDlg)
                    {
                        // ToString gives the exception type, message and stack trace, not only the
                        // message.
                        string message = ex.ToString();
                        string id = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                        PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(message, id, "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                    }
                    else
                    {
                        string msg = ex.ToString();
                        string function = UIFrameworkManager.LanguageManager.GetString("CMS_VfdOscilloscope");
                        //UIThread update!
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            UIFrameworkManager.ErrorListManager.AddItem(
                                PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListType.BuildOutput,
                                PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListItemType.Warning,
                                msg,
                                function,
                                DeviceName, string.Empty);
                            UIFrameworkManager.ErrorListManager.ShowLayout(
                                PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListType.BuildOutput);
                        }));
                    }
                }
            }).ContinueWith((t) =>
            {
                // ContinueWith without options runs whether or not the worker faulted, so the
                // overlay is always stopped, and the Stop call is marshalled to the UI thread.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {

                    UIFrameworkManager.LoadingDecoratorManager.Stop(PelreLin.DranoVel.UIFramework.LoadState.LoadComplete);
                }));

                if (initStatus)
                {
                    // A successful read that yields null tables skips the rebuild but is still
                    // reported as a success below.
                    if (mntrDefaultTables != null)
                    {

                        // The list is cleared once, before the table loop, so items from every
                        // table accumulate into one list.
                        mntrDefaultItems.Clear();
                        foreach (var table in mntrDefaultTables)
                        {
                            // The fallback for unmatched channels starts as the information's
                            // default item for each table. Only if that is null does it become the
                            // first "No Selection" entry found in this table.
                            MNTRDefaultItem useTableItem = oscilloscopeInformation.MntrDefaultItem;
                            for (int varIndex = 0; varIndex < table.ListDefaultVariableInfo.Count(); varIndex++)
                            {
                                MNTR_Library.DefaultVariableInfo defaultVariableInfo = table.ListDefaultVariableInfo[varIndex];
                                // Entries without a VariableType are dropped and never become
                                // selectable.
                                if (defaultVariableInfo.VariableType == null)
                                {
                                    continue;
                                }
                                // Trimming spaces and NUL padding makes descriptions comparable by
                                // name. For example, "Speed\0\0 " becomes "Speed", which can then
                                // match a channel's saved selection or "No Selection".
                                defaultVariableInfo.Description = defaultVariableInfo.Description.Trim(new char[] { (char)' ', (char)'\0' });
                                MNTRDefaultItem item = new MNTRDefaultItem(defaultVariableInfo);

                                mntrDefaultItems.Add(item);

                                // Because useTableItem is no longer null after the first match,
                                // only the first "No Selection" entry is used.
                                if (useTableItem == null && defaultVariableInfo.Description == "No Selection")
                                {
                                    useTableItem = item;
                                }
                            }

                            // This remapping runs inside the table loop. Each pass matches against
                            // all items gathered so far, so the pass after the last table decides
                            // the final selections.
                            if (mntrDefaultItems.Any())
                            {
                                // Only the first ChannelNumber channels are remapped; ElementAt
                                // assumes DeviceChannels holds at least that many.
                                for (int i = 0; i < channelGroup.ChannelNumber; i++)
                                {
                                    var channel = channelGroup.DeviceChannels.ElementAt(i);

                                    //If current MNTRDefaultItem is out of range Reset as default
                                    if (mntrDefaultItems.Any(m => m.MNTRItem != null && channel.SelectedMNTRDefaultItem != null
                                    && channel.SelectedMNTRDefaultItem.Name == m.MNTRItem.Description))
                                    {
                                        // The channel keeps its choice by name: it is rebound to
                                        // the first new item whose description equals its
                                        // previously selected item's Name, so the stale instance
                                        // is replaced.
                                        MNTRDefaultItem firstEle = mntrDefaultItems.First(m => m.MNTRItem != null
                                        && channel.SelectedMNTRDefaultItem.Name == m.MNTRItem.Description);
                                        channel.SelectedMNTRDefaultItem = firstEle;

                                    }
                                    else
                                    {
                                        // Channels whose previous choice is gone, or that had
                                        // none, get the fallback, which is null when there is no
                                        // default item and no "No Selection" entry.
                                        channel.SelectedMNTRDefaultItem = useTableItem;
                                    }
                                }
                            }
                            //Update UI
                            OnPropertyChanged("MNTRDefaultItems");
                        }
                    }

                    // The success notice is added to the error list with the Warning item type,
                    // like the failure messages.
                    if (isShowDlg)
                    {
                        string msg = UIFrameworkManager.LanguageManager.GetString("BOP_UPLOAD_SUCCESS");
                        string id = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                        PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(msg, id, "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
                    }
                    else
                    {
                        string msg = UIFrameworkManager.LanguageManager.GetString("BOP_UPLOAD_SUCCESS");
                        string function = UIFrameworkManager.LanguageManager.GetString("CMS_VfdOscilloscope");
                        //UIThread update!
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            UIFrameworkManager.ErrorListManager.AddItem(
                                PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListType.BuildOutput,
                                PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListItemType.Warning,
                                msg,
                                function,
                                DeviceName, string.Empty);
                            UIFrameworkManager.ErrorListManager.ShowLayout(
                                PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListType.BuildOutput);
                        }));
                    }

                }
                else
                {
                    //Initialize as default mntr after failing to upload mntr
                    MNTRDefaultItem defaultMNTRDItem = oscilloscopeInformation.MntrDefaultItem;
                    // On failure the list shrinks to the single default item, and every channel in
                    // DeviceChannels, not only the first ChannelNumber, is pointed at it.
                    mntrDefaultItems.Clear();

                    mntrDefaultItems.Add(defaultMNTRDItem);

                    foreach (var channel in ChannelGroup.DeviceChannels)
                    {
                        channel.SelectedMNTRDefaultItem = defaultMNTRDItem;
                    }
                    OnPropertyChanged("MNTRDefaultItems");
                    if (isShowDlg)
                    {
                        string msg = UIFrameworkManager.LanguageManager.GetString("BOP_UPLOAD_FAIL");
                        // A baud-rate mismatch in the last attempt replaces the generic
                        // upload-failure text with an adapter baud-setting message.
                        if (errorCode == MNTR_Library.ErrorState.BaudRateMisMatch)
                        {
                            msg = UIFrameworkManager.LanguageManager.GetString("CMS_MSG_SCOPE_AdapterBaudSettingWrong");
                        }

                        string id = UIFrameworkManager.LanguageManager.GetString("EPT_DialogBoxWarning");
                        PelreLin.DranoVel.UIFramework.Modules.MessageBox.MessageBoxService.Show(msg, id, "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Warning);
                    }
                    else
                    {
                        string msg = UIFrameworkManager.LanguageManager.GetString("BOP_UPLOAD_FAIL");
                        if (errorCode == MNTR_Library.ErrorState.BaudRateMisMatch)
                        {
                            msg = UIFrameworkManager.LanguageManager.GetString("CMS_MSG_SCOPE_AdapterBaudSettingWrong");
                        }
                        string function = UIFrameworkManager.LanguageManager.GetString("CMS_VfdOscilloscope");
                        //UIThread update!
                        Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            UIFrameworkManager.ErrorListManager.AddItem(
                                PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListType.BuildOutput,
                                PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListItemType.Warning,
                                msg,
                                function,
                                DeviceName, string.Empty);
                            UIFrameworkManager.ErrorListManager.ShowLayout(
                                PelreLin.DranoVel.UIFramework.Modules.ErrorList.ErrorListType.BuildOutput);
                        }));
                    }
                }
            });
            // commTask is the ContinueWith task, so this watcher waits for the rebuild and the
            // reporting too, giving up after 60000 ms and continuing anyway.
            Task.Run(() =>
            {
                Task.WaitAll(new[] { commTask }, 60000);

                // The display restarts only when the device is still online and no display task is
                // already running.
                if (IsOnline && displayTask.Status != TaskStatus.Running)
                {
                    // A fresh unset event is created instead of resetting the old one, so the
                    // event set before the upload stays set.
                    displayShutdownEvent = new ManualResetEvent(false);
                    // The new displayTask starts DisplayValue after a one-second delay, and the
                    // Running check at the top of the next upload looks at this task.
                    displayTask = Task.Delay(1000).ContinueWith((t) => // to displayTask
                    {
                        DisplayValue();

                    });

                }
            });
        }
    }
}
