/*
 * Keeps the calibration steps of one channel in step with its parameter list and passes button
 * presses on to callbacks set by the owner. The first parameter's BufferValueText is read as a
 * count of calibration times. At construction, and whenever that text changes to a valid integer,
 * the step list is cleared and rebuilt, and CalibrationStepNumberChanged reports the result. Each
 * step's next button runs ExecuteInfoCalibration, which turns the step order into a
 * channel-specific number for TriggerChannelStepCalibrationEvent. Dispose unhooks the handlers and
 * disposes the steps.
 */
using PelreLin.DranoVel.LCWizard.Interface;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.LCWizard.Function
{
    public class CalibrationChannel : NotifyPropertyChangedModel, ICalibrationChannel
    {
        public int ChannelNo { get; private set; }

        /// <summary>
        /// Index 0 holds the count of calibration times, and indexes 1 onward are handed to the
        /// steps as their weight parameters.
        /// </summary>
        public List<ILCParameterItem> Parameters { get; private set; }

        /// <summary>
        /// Refilled in place by ResetCalibrationTimes, so the same list instance is kept until
        /// Dispose sets it to null.
        /// </summary>
        public List<ICalibrationProcessItem> CalibrationSteps { get; private set; }

        public bool IsCalibrationActive { get; set; }

        public Action<List<ICalibrationProcessItem>> CalibrationStepNumberChanged { get; set; }

        public Func<bool> StartCalibrationButtonClickEvent { get; set; }

        public Func<bool> FinishCalibrationButtonClickEvent { get; set; }

        public Func<short, bool> StartCalibrationEvent { get; set; }

        public Func<short, bool> FinishCalibrationEvent { get; set; }

        public Func<short, bool> TriggerChannelStepCalibrationEvent { get; set; }

        public CalibrationChannel(int chNo, List<ILCParameterItem> parameters)
        {
            ChannelNo = chNo;
            Parameters = parameters;
            CalibrationSteps = new List<ICalibrationProcessItem>();
            // Requires a non-empty parameters list. Only the first item is watched, so edits to
            // other parameters never rebuild the steps.
            this.Parameters.FirstOrDefault().PropertyChanged += CalibrationChannelItem_PropertyChanged;

            // Adding to an unset Func property stores the handler, so these buttons forward to
            // StartCalibrationEvent and FinishCalibrationEvent.
            this.StartCalibrationButtonClickEvent += StartCalibrationButtonClicked;
            this.FinishCalibrationButtonClickEvent += FinishCalibrationButtonClicked;

            int times = 0;
            // If the text is not an integer, no steps are built and CalibrationSteps stays empty.
            if (int.TryParse(this.Parameters.FirstOrDefault().BufferValueText, out times))
            {
                this.ResetCalibrationTimes(times);
            }
        }

        #region Function

        private void CalibrationChannelItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ILCParameterItem.BufferValueText))
            {
                ILCParameterItem param = sender as ILCParameterItem;
                int temp = 0;
                // A failed parse leaves the existing steps untouched.
                if (int.TryParse(param.BufferValueText, out temp))
                {
                    this.ResetCalibrationTimes(temp);
                }
            }
        }

        /// <summary>
        /// Builds times + 1 steps, where steps 0 to times-1 take Parameters[1] to Parameters[times]
        /// and the last step gets no weight parameter. For times = 3, orders 0, 1 and 2 get
        /// Parameters[1..3] and order 3 gets null. Parameters must hold at least times + 1 items,
        /// and a negative count leaves the list empty.
        /// </summary>
        private void ResetCalibrationTimes(int times)
        {
            // Old step callbacks are detached first, so discarded steps no longer reach this
            // channel.
            this.ClearRegisterEvent();

            for (int i = 0; i <= times; i++)
            {
                ICalibrationProcessItem newItem;
                if (i < times)
                {
                    newItem = new CalibrationProcessItem(Parameters[i + 1], i, times);
                }
                else
                {
                    newItem = new CalibrationProcessItem(null, i, times);
                }
                newItem.ViewNextBtnOnClick += this.ExecuteInfoCalibration;
                this.CalibrationSteps.Add(newItem);
            }

            // Subscribers get the same list instance every time, already refilled.
            this.CalibrationStepNumberChanged?.Invoke(CalibrationSteps);
        }

        private void ClearRegisterEvent()
        {
            if (this.CalibrationSteps?.Count() > 0)
            {
                foreach (var item in this.CalibrationSteps)
                {
                    item.ViewNextBtnOnClick -= this.ExecuteInfoCalibration;
                    item.ViewNextBtnOnClick = null;
                }
                this.CalibrationSteps?.Clear();
            }
        }

        /// <summary>
        /// Channel 0 sends 1 + order and channel 1 sends 21 + order, so order 2 on channel 1 sends
        /// 23. Any other channel number returns false without calling the trigger; otherwise the
        /// trigger must already be set.
        /// </summary>
        private bool ExecuteInfoCalibration(ICalibrationProcessItem calProcessItem)
        {
            bool calResult = false;
            switch (this.ChannelNo)
            {
                case 0:
                    calResult = TriggerChannelStepCalibrationEvent((short)(1 + (short)calProcessItem.CalibrationOrder));
                    break;
                case 1:
                    calResult = TriggerChannelStepCalibrationEvent((short)(21 + (short)calProcessItem.CalibrationOrder));
                    break;
                default:
                    break;
            }
            return calResult;
        }

        private bool StartCalibrationButtonClicked()
        {
            return StartCalibrationEvent(98);
        }

        private bool FinishCalibrationButtonClicked()
        {
            return FinishCalibrationEvent(99);
        }

        #endregion Function

        #region IDisposable Support

        private bool disposedValue = false;

        /// <summary>
        /// The body runs once and does not read the disposing flag. Steps are disposed before the
        /// list is dropped, which releases their callbacks.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                StartCalibrationButtonClickEvent -= StartCalibrationButtonClicked;
                StartCalibrationButtonClickEvent = null;

                this.FinishCalibrationButtonClickEvent -= FinishCalibrationButtonClicked;
                FinishCalibrationButtonClickEvent = null;

                if (this.Parameters?.FirstOrDefault() != null)
                {
                    this.Parameters.FirstOrDefault().PropertyChanged -= this.CalibrationChannelItem_PropertyChanged;
                }

                this.CalibrationStepNumberChanged = null;
                this.StartCalibrationButtonClickEvent = null;
                this.FinishCalibrationButtonClickEvent = null;
                this.StartCalibrationEvent = null;
                this.FinishCalibrationEvent = null;
                this.TriggerChannelStepCalibrationEvent = null;

                if (this.CalibrationSteps != null)
                {
                    foreach (var item in this.CalibrationSteps)
                    {
                        item.Dispose();
                    }
                    this.CalibrationSteps?.Clear();
                    this.CalibrationSteps = null;
                }

                if (this.Parameters != null)
                {
                    this.Parameters = null;
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion IDisposable Support
    }
}
