/*
 * Stops oscilloscope capture, tears down the oscilloscope node, and serializes capture settings to
 * and from XML. Shutdown picks its stop path by mode. In test mode it aborts the data thread. In
 * MNTR mode it signals the display task, waits for it, then asks the drive to stop monitoring.
 * Otherwise it stops capture directly. Dispose calls Shutdown while its fields are still set,
 * stops the remaining threads, task and timer, then detaches event handlers and releases
 * references. OscilloscopeCaptureSetting and DriverOperation are small data holders used alongside
 * it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using System.Xml.Linq;
using System.ComponentModel;
using MNTR_Library;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.SignalIO;
using PelreLin.DranoVel.SignalIO.Oscilloscope;
using PelreLin.DranoVel.SignalIO.Sequence;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Vfd;
using PelreLin.DranoVel.Vfd.Product;
using PelreLin.DranoVel.Vfd.Function.Keypad;
using PelreLin.DranoVel.Vfd.Function.Parameter;
using PelreLin.DranoVel.Vfd.Function.Communication;

namespace PelreLin.DranoVel.Vfd.Function.Oscilloscope
{
    public partial class VfdOscilloscope : VfdNodeBase
    {
        private static int i = 0;

        private static readonly object lockObj = new object();

        /// <summary>
        /// Delegate shape for a keypad command that reports success as its return value and failure
        /// details through the out parameter.
        /// </summary>
        private delegate bool KeypadCommand(out KeypadErrInfo err);

        #region Method

        public void Shutdown()
        {
            // Cleared before the early returns, so the flag is reset even when nothing is being
            // stopped.
            isThreadStart = false;

            // An offline device outside test mode returns here without raising ScopeStoping or
            // ScopeStoped.
            if (!IsTestMode && !IsOnline) {
                return;
            }

            // When no capture is running, neither stop event is raised.
            if (!IsCapturing) {
                return;
            }

            //Raise ScopeStoping event
            ScopeStoping?.Invoke(this, null);

            // The test-mode branch only aborts the data thread; it does not call StopCapture or
            // raise ScopeStoped.
            if (IsTestMode) {
                if (getDataThread.IsAlive) {
                    getDataThread.Abort();
                }
            } else if (IsMNTR) {
                try {
                    // Signals the display task to finish, then waits up to 15 seconds. The error
                    // log entry is written whenever the task was running at the check, whether or
                    // not the wait finished in time.
                    displayShutdownEvent.Set();
                    if (displayTask.Status == TaskStatus.Running) {
                        Task.WaitAll(new Task[] { displayTask },15000);
                        LogService.Error("VfdOscilloscope.Shutdown()");
                    }

                    ErrorState err;
                    // StopCapture and ScopeStoped run only when the drive confirms the stop. On a
                    // false result or any exception, capture state is left unchanged and the
                    // exception is swallowed.
                    if (vfdCommunication.StopOscilloscopeMonitor(out err)) {
                        StopCapture();
                        //Raise ScopeStoped event
                        ScopeStoped?.Invoke(this, null);
                    }
                } catch (System.Exception) {
                }
                
            } else {
                StopCapture();

                // For the AFE3000 series, the keypad data source is also stopped after capture
                // stops.
                if (OscilloscopeInformation.Id == VfdSeriesIdCode.AFE3000) {
                    AFEKeypadData?.Stop();
                }

                //Raise ScopeStoped event
                ScopeStoped?.Invoke(this, null);
            }
        }

        #endregion

        #region ICorePlugin VirtualMethod Member

        protected override void Dispose(bool disposing)
        {
            // Makes repeated Dispose calls do nothing; the flag is set at the end in both the
            // disposing and finalizer paths.
            if (_isDisposed) {
                return;
            }
            if (disposing) {
                isThreadStart = false;
                // Shutdown runs first, while the threads and communication objects are still
                // referenced. SpinUntil with a condition that never becomes true always waits the
                // full 500 ms.
                if (IsCapturing) {
                    Shutdown();
                    SpinWait.SpinUntil(() => false, 500);
                }

                // The per-mode background worker is stopped here. The AFE3000 and status-thread
                // stop is repeated below, and the same Stop calls may run twice.
                if (IsMNTR) {
                    displayShutdownEvent.Set();
                } else if (OscilloscopeInformation.Id == VfdSeriesIdCode.AFE3000) {
                    AFEKeypadData?.Stop();
                } else if (statusThread != null && statusThread.IsAlive) {
                    statusThread.Stop();
                }

                // Both worker threads are null-checked because they may not exist for every mode.
                if (getDataThread != null && getDataThread.IsAlive) {
                    getDataThread.Abort();
                }

                if (captureThread != null && captureThread.IsAlive) {
                    captureThread.Stop();
                }

                if (OscilloscopeInformation.Id == VfdSeriesIdCode.AFE3000) {
                    AFEKeypadData?.Stop();
                } else if (statusThread != null && statusThread.IsAlive) {
                    statusThread.Stop();
                }

                //MNTR
                if (displayTask != null) {
                    displayShutdownEvent.Set();
                    if (displayTask.Status == TaskStatus.Running) {
                        // The display task gets up to 7 seconds here, compared with 15 in
                        // Shutdown.
                        Task.WaitAll(new Task[] { displayTask }, 7000);
                        LogService.Error("VfdOscilloscope.Dispose(bool disposing)");
                    }
                }

                if (decoratorTimer != null && decoratorTimer.Enabled) {
                    decoratorTimer.Stop();
                }

                // A second fixed 500 ms pause runs before the events are detached and the
                // references are dropped.
                SpinWait.SpinUntil(() => false, 500);

                // The node's own handlers are removed first. Then every scope event is nulled so
                // that external subscribers are released as well.
                ScopeStarted -= OnScopeStarted;
                ScopeStoped -= OnScopeStoped;
                OnRemoveToolNode -= On_OnRemoveToolNode;
                ScopeStarting = null;
                ScopeStarted = null;
                ScopeStoping = null;
                ScopeStoped = null;

                if (AFEKeypadData != null) {
                    AFEKeypadData = null;
                }

                if (oscilloscopeView != null) {
                    // The view model is reached through the view's DataContext and closed before
                    // the view is released.
                    VfdOscilloscopeViewModel oscilloscopeModel = oscilloscopeView.DataContext as VfdOscilloscopeViewModel;
                    if (oscilloscopeModel != null) {
                        oscilloscopeModel.Close();
                        oscilloscopeModel = null;
                    }
                    oscilloscopeView = null;
                }

                if (deviceSequences != null && deviceSequences.Count() > 0) {
                    // Sequences are disposed from last to first, and each slot is nulled before
                    // the list itself is dropped.
                    for (int index = deviceSequences.Count() - 1; index >= 0; index--) {
                        deviceSequences[index].Dispose();
                        deviceSequences[index] = null;
                    }
                    deviceSequences = null;
                }

                if (deviceDataXyOscilloscope != null) {
                    deviceDataXyOscilloscope.Dispose();
                    deviceDataXyOscilloscope = null;
                }

                if (channelGroup != null) {
                    channelGroup = null;
                }

                if (channelGroupManager != null) {
                    channelGroupManager = null;
                }

                if (oscilloscopeInformation != null) {
                    oscilloscopeInformation = null;
                }

                // Detaching these handlers removes the device resource's references back to this
                // node.
                if (DeviceResource != null) {
                    if (DeviceResource.Communication != null) {
                        DeviceResource.Communication.Connected -= OnConnected;
                        DeviceResource.Communication.Disconnecting -= OnDisconnecting;
                        DeviceResource.Communication.UnpredictedFailOccurred -= OnUnpredictedFailOccurred;
                    }

                    if (DeviceResource.ParameterUnit != null && DeviceResource.ParameterUnit is VfdParameterSettingBase) {
                        (DeviceResource.ParameterUnit as VfdParameterSettingBase).PropertyChanged -= new PropertyChangedEventHandler(ParameterSetting_PropertyChanged);
                    }
                }

                if (driverOperations != null) {
                    driverOperations = null;
                }
            }
            _isDisposed = true;
            // Base cleanup runs on every call that gets past the guard, including the finalizer
            // path.
            base.Dispose(disposing);
        }
        
        #endregion
    }

    /// <summary>
    /// Holds one capture configuration (sampling frequency, monitor duration and channel group) and
    /// round-trips it through XML.
    /// </summary>
    internal class OscilloscopeCaptureSetting
    {
        public const string XML_NODE_NAME = "CaptureSetting";
        public int SamplingFrequency { get; set; }
        public int MonitorSeconds { get; set; }
        public VfdChannelGroup ChannelGroup { get; set; }

        /// <summary>
        /// Writes two attributes onto the caller's element and adds a ChannelGroup child. For
        /// example, 1000 and 10 produce SamplingFrequency="1000" MonitorSeconds="10". ChannelGroup
        /// must be non-null, or the call throws.
        /// </summary>
        public void AppendXml(XElement source)
        {
            source.Add(new XAttribute("SamplingFrequency", this.SamplingFrequency));
            source.Add(new XAttribute("MonitorSeconds", this.MonitorSeconds));
            XElement channelGroup = new XElement("ChannelGroup");
            this.ChannelGroup.AppendXml(channelGroup);
            source.Add(channelGroup);
        }

        /// <summary>
        /// Reverses AppendXml. A missing attribute throws when .Value is read, and non-numeric text
        /// throws a FormatException from Convert.ToInt32.
        /// </summary>
        public static OscilloscopeCaptureSetting ParserXml(XElement source)
        {
            XAttribute samplingFrequency = source.Attribute("SamplingFrequency");
            XAttribute monitorSeconds = source.Attribute("MonitorSeconds");
            XElement channelGroup = source.Element("ChannelGroup");
            int tempsamplingFrequency = Convert.ToInt32(samplingFrequency.Value);
            int tempmonitorSeconds = Convert.ToInt32(monitorSeconds.Value);
            VfdChannelGroup group = VfdChannelGroup.ParseXml(channelGroup, false);
            return new OscilloscopeCaptureSetting() {
                SamplingFrequency = tempsamplingFrequency,
                MonitorSeconds = tempmonitorSeconds,
                ChannelGroup = group,

            };
        }
    }

    #region DriverOperation

    /// <summary>
    /// Wraps a single boolean status that is set at construction and can be changed later.
    /// </summary>
    public class DriverOperation
    {
        public bool Status { get; set; }

        public DriverOperation(bool status)
        {
            this.Status = status;
        }
    }

    #endregion
}
