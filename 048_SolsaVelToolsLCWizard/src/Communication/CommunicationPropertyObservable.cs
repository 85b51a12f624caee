/*
 * Polls an AS02LC-A module on a background task and exposes the latest readings as properties with
 * change notifications for the UI. StartGetModuleStatusDetect reads each channel's decimal-point
 * setting once. It then loops, reading channel output, the light-signal status word and tare
 * weights, and formats each float with that many decimals. StopGetModuleStatusDetect only requests
 * cancellation. The loop owns the teardown: when it ends, it resets every property, closes the
 * data communication and clears the decimal-point list. A later start waits for the previous task
 * before reading again.
 */
namespace SolsaVel.Tools.LCWizard.Communication
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading;
    using System.Threading.Tasks;
    using SolsaVel.Common.Utility;
    using SolsaVel.Tools.LCWizard.Common;
    using SolsaVel.Tools.LCWizard.View.MainUI;

    /// <summary>
    /// Provides properties for the communication with a LC device
    /// </summary>
    internal class CommunicationPropertyObservable : PropertyObservable
    {
        /// <summary>
        /// Pause in milliseconds after each of the three reads in a cycle, so one cycle lasts at
        /// least 300 ms plus the read times.
        /// </summary>
        private static readonly int THREAD_SLEEP = 100;
        /// <summary>
        /// Cast to As02lcDataCommunication for every read; its CloseCommunication is called when
        /// the polling loop ends.
        /// </summary>
        private DataCommunication _dataCommunication;
        /// <summary>
        /// Volatile because Start and Stop replace or cancel it from the caller's thread.
        /// </summary>
        private volatile CancellationTokenSource _cancelGetModuleOutput;
        /// <summary>
        /// The last polling task. A new start chains onto it, so a new loop does not begin until
        /// the old one has finished its teardown.
        /// </summary>
        private Task _getModuleOutputTask;
        /// <summary>
        /// Decimal places per channel index. It is filled once per run and cleared at the run's
        /// end; an index it lacks falls back to 1.
        /// </summary>
        private List<int> _channelDecimalPointFormat;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommunicationPropertyObservable"/> class.
        /// </summary>
        /// <param name="dataCommunication">The instance of DataCommunication.</param>
        public CommunicationPropertyObservable(DataCommunication dataCommunication)
        {
            // Only the AS02LC-A is handled. Both lists must exist before ResetPropertyValues,
            // which clears them and adds one null slot per channel; any other module id throws
            // instead.
            if (MainForm.ModuleId == SupportModule.AS02LC_A)
            {
                this.ChannelValueList = new List<string>();
                this.TareWeightValueList = new List<string>();
                this.ResetPropertyValues();
            }
            else
            {
                throw new NotSupportedException();
            }

            this._dataCommunication = dataCommunication;
            this._channelDecimalPointFormat = new List<int>();
        }

        /// <summary>
        /// Gets channel values displayed in UI
        /// </summary>
        public List<string> ChannelValueList { get; private set; }

        /// <summary>
        /// Gets tare weight displayed in UI
        /// </summary>
        public List<string> TareWeightValueList { get; private set; }

        /// <summary>
        /// Gets module status displayed in UI
        /// </summary>
        public ushort? ModuleStatus { get; private set; }

        /// <summary>
        /// Gets a value indicating whether has connection with the device.
        /// </summary>
        public bool IsConnected { get; private set; }

        /// <summary>
        /// Gets exception error message displayed in UI
        /// </summary>
        public string ConnectExceptionErrorMessage { get; private set; }

        /// <summary>
        ///  Start read value asynchronously
        /// </summary>
        public void StartGetModuleStatusDetect()
        {
            // A source that exists and is not cancelled means a loop is running, so a second start
            // is ignored. After Stop, or after the loop cancels itself on a read failure, a new
            // loop is started.
            if (this._cancelGetModuleOutput != null)
            {
                if (!this._cancelGetModuleOutput.Token.IsCancellationRequested)
                {
                   return; // Reading value was already started
                }
            }

            // The loop checks this captured source rather than the field, so it still observes the
            // cancellation meant for it after a later start replaces the field.
            CancellationTokenSource cancelSource = new CancellationTokenSource();
            this._cancelGetModuleOutput = cancelSource;
            Task previousTask = this._getModuleOutputTask;

            this._getModuleOutputTask = Task.Run(() =>
            {
                if (previousTask != null)
                {
                    // Waiting on an empty continuation blocks until the old loop has finished its
                    // teardown, and does not rethrow if that task faulted.
                    previousTask.ContinueWith(t => { }).Wait();
                }

                // Clears any message left by the failure that ended the previous run.
                // Notifications in this task are raised from the pool thread running it.
                this.ConnectExceptionErrorMessage = string.Empty;
                this.OnPropertyChanged("ConnectExceptionErrorMessage");

                if (MainForm.ModuleId == SupportModule.AS02LC_A)
                {
                    MyResult firstChannel = (this._dataCommunication as As02lcDataCommunication).GetModuleParameterSettingCommandDecimalPoint(DataSource.ParameterSettingChannel1, out List<ushort> currentValues1);
                    MyResult secondChannel = (this._dataCommunication as As02lcDataCommunication).GetModuleParameterSettingCommandDecimalPoint(DataSource.ParameterSettingChannel2, out List<ushort> currentValues2);
                    // The first value of each channel's setting is the decimal-point count. If
                    // either read fails, both channels fall back to 1 decimal, so indexes 0 and 1
                    // still line up.
                    if (firstChannel.Result && secondChannel.Result)
                    {
                        this._channelDecimalPointFormat.Add(currentValues1[0]);
                        this._channelDecimalPointFormat.Add(currentValues2[0]);
                    }
                    else
                    {
                        for (int i = 0; i < 2; i++)
                        {
                            this._channelDecimalPointFormat.Add(1);
                        }
                    }
                }

                // Runs until StopGetModuleStatusDetect cancels, or until a failed output read
                // cancels the source itself.
                while (!cancelSource.Token.IsCancellationRequested)
                {
                    if (MainForm.ModuleId == SupportModule.AS02LC_A)
                    {
                        MyResult channelOutputResult = (this._dataCommunication as As02lcDataCommunication).GetModuleStatus(As02LcModuleStatus.ChannelOutput, out List<object> channelOutput);
                        if (!channelOutputResult.Result) // Clear detected data and give user the message and reason
                        {   // Set the exception error message, and notify the UI to display the message
                            this.ConnectExceptionErrorMessage = channelOutputResult.ErrorMessage;
                            this.OnPropertyChanged("ConnectExceptionErrorMessage");

                            // Cancelling its own source lets the next StartGetModuleStatusDetect
                            // start a fresh loop instead of returning early.
                            cancelSource.Cancel();
                            break;
                        }

                        for (int i = 0; i < channelOutput.Count; i++)
                        {
                            // Each element must be a boxed float, and the count must not exceed
                            // the two slots. With 3 decimals, 12.3456 becomes "12.346".
                            this.ChannelValueList[i] = ((float)channelOutput[i]).ToString(this.GetNumberFormat(i), CultureInfo.InvariantCulture);
                        }

                        // Connected is reported only after a successful output read.
                        this.IsConnected = true;
                        this.OnPropertyChanged("ChannelValueList");
                        this.OnPropertyChanged("IsConnected");

                        Thread.Sleep(THREAD_SLEEP);

                        MyResult moduleStatusResult = (this._dataCommunication as As02lcDataCommunication).GetModuleStatus(As02LcModuleStatus.LightSignal, out List<object> output);
                        if (!moduleStatusResult.Result)
                        {
                            this.ModuleStatus = null;
                        }
                        else
                        {
                            // Only the first element is used, and it must be a boxed ushort; a
                            // failed read shows no status (null).
                            this.ModuleStatus = (ushort)output[0];
                        }

                        this.OnPropertyChanged("ModuleStatus");

                        Thread.Sleep(THREAD_SLEEP);

                        // Get tara offset weight
                        MyResult tareWeightResult = (this._dataCommunication as As02lcDataCommunication).GetModuleStatus(As02LcModuleStatus.ChannelTareWeight, out List<object> TareWeightValues);
                        // On failure the previous tare values stay, yet the notification below is
                        // still raised.
                        if (tareWeightResult.Result)
                        {
                            for (int i = 0; i < TareWeightValues.Count; i++)
                            {
                                this.TareWeightValueList[i] = ((float)TareWeightValues[i]).ToString(this.GetNumberFormat(i), CultureInfo.InvariantCulture);
                            }
                        }

                        this.OnPropertyChanged("TareWeightValueList");
                    }
                    else
                    {
                        throw new NotSupportedException();
                    }

                    Thread.Sleep(THREAD_SLEEP);
                }

                // Teardown runs here after the loop, whichever way it ended. Clearing the
                // decimal-point list makes the next run read the settings again.
                this.ResetPropertyValues();
                this._dataCommunication.CloseCommunication();
                this._channelDecimalPointFormat.Clear();
            });
        }

        /// <summary>
        /// Stop read value asynchronously
        /// </summary>
        public void StopGetModuleStatusDetect()
        {
            // Only requests cancellation and returns at once. The loop notices it at its next
            // check, after finishing the current cycle, and then resets, closes and clears on its
            // own thread.
            if (this._cancelGetModuleOutput != null)
            {
                this._cancelGetModuleOutput.Cancel();
            }
        }

        /// <summary>
        /// Reset all of properties value
        /// </summary>
        private void ResetPropertyValues()
        {
            // Called from the constructor and at the end of each run. Each list is rebuilt with
            // one null slot per channel (2 for AS02LC), which the polling loop then writes by
            // index.
            if (MainForm.ModuleId == SupportModule.AS02LC_A)
            {
                this.ChannelValueList.Clear();
                for (int i = 0; i < (int)ChannelQuantity.AS02LC; i++)
                {
                    this.ChannelValueList.Add(null);
                }

                this.ModuleStatus = null;
                this.ConnectExceptionErrorMessage = string.Empty;
                this.IsConnected = false;

                this.TareWeightValueList.Clear();
                for (int i = 0; i < (int)ChannelQuantity.AS02LC; i++)
                {
                    this.TareWeightValueList.Add(null);
                }
            }
            else
            {
                throw new NotSupportedException();
            }

            // The four notifications are raised only after all values have been reset.
            this.OnPropertyChanged("TareWeightValueList");
            this.OnPropertyChanged("ChannelValueList");
            this.OnPropertyChanged("ModuleStatus");
            this.OnPropertyChanged("IsConnected");
        }

        /// <summary>
        /// Gets the value format
        /// </summary>
        /// <param name="channel">Platform number</param>
        /// <returns>The index of format</returns>
        private string GetNumberFormat(int channel)
        {
            // A channel without a stored setting, such as before the first run has read them, uses
            // 1 decimal place.
            if (this._channelDecimalPointFormat.Count > channel)
            {
                return this.FormatCreator(this._channelDecimalPointFormat[channel]);
            }

            return this.FormatCreator(1); // the format
        }

        /// <summary>
        /// Convert decimal points to format
        /// </summary>
        /// <param name="points">decimal points</param>
        /// <returns>The format</returns>
        private string FormatCreator(int points)
        {
            // Builds "0." plus one "0" per decimal place; points 2 gives "0.00", so 5.5 formats as
            // "5.50".
            string format = "0.";

            for (int i = 0; i < points; i++)
            {
                format += "0";
            }

            return format;
        }
    }
}
