/*
 * Wraps one notch filter's parameters for binding. The frequency, depth and optional width
 * parameters are each exposed through a SolradexConfigParm. IsManual mirrors one bit of a shared
 * auto-resonance setting parameter; Index chooses the bit. The bit is re-read whenever that shared
 * parameter reports a BufferValueText change. Dispose releases the three wrappers and unhooks the
 * shared parameter.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Linq;
using PelreLin.DranoVel.Product.Function.Communication;
using PelreLin.DranoVel.Solradex.Function.Parameter;
using PelreLin.DranoVel.Product.Function;
using System.ComponentModel;

namespace PelreLin.DranoVel.Solradex.Function
{
    public class NotchFilterItem : NotifyPropertyChangedModel,IDisposable
    {
        /// <summary>
        /// Selects this item's bit in AutoResonanceSettingParm and is set only by the constructor.
        /// </summary>
        public int Index
        {
            get { return GetProperty(() => Index); }
            private set { SetProperty(() => Index, value); }
        }

        public SolradexConfigParm Frequency { get; private set; }
        public SolradexConfigParm Depth { get; private set; }
        public SolradexConfigParm Width { get; private set; }

        public bool IsManual
        {
            get { return GetProperty(() => IsManual); }
            set { SetProperty(() => IsManual, value); }
        }

        /// <summary>
        /// Starts false and can only be set from inside the assembly. While it is false, IsManual
        /// is forced to false and ChangeParmFromIsManual writes nothing.
        /// </summary>
        public bool IsSupportManual
        {
            get { return GetProperty(() => IsSupportManual); }
            internal set { SetProperty(() => IsSupportManual, value); }
        }

        public bool IsSupportWidth
        {
            get { return GetProperty(() => IsSupportWidth); }
            internal set { SetProperty(() => IsSupportWidth, value); }
        }

        internal SolradexParameter AutoResonanceSettingParm { get; private set; }
        internal SolradexParameter FrequencyParm{ get; private set; }
        internal SolradexParameter DepthParm { get; private set; }
        internal SolradexParameter WidthParm { get; private set; }

        /// <summary>
        /// autoResonanceSetting, frequency and depth must be non-null, because each is subscribed
        /// to at once. width may be null.
        /// </summary>
        public NotchFilterItem(int index, SolradexParameter autoResonanceSetting, SolradexParameter frequency, SolradexParameter depth, SolradexParameter width)
        {
            this.Index = index;

            AutoResonanceSettingParm = autoResonanceSetting;

            this.FrequencyParm = frequency;
            this.DepthParm = depth;
            this.WidthParm = width;

            this.AutoResonanceSettingParm.PropertyChanged += AutoResonanceSetting_PropertyChanged;

            // Runs while IsSupportManual is still false, so IsManual starts false whatever the bit
            // holds. The bit is read again on the next BufferValueText change.
            this.ChangeIsManualFromParm();

            this.Frequency = new SolradexConfigParm(frequency, "CONFIG_RESONANCE_FREQUENCY");
            this.Depth = new SolradexConfigParm(depth, "CONFIG_RESONANCE_DEPTH");
            // A null width leaves both Width and WidthParm null, which Dispose allows for.
            if (width != null)
                this.Width = new SolradexConfigParm(width, "CONFIG_RESONANCE_WIDTH");
        }
        #region IDisposable Support
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (this.Frequency != null)
                {
                    this.Frequency.Dispose();
                    this.Frequency = null; ;
                }

                if (this.Depth != null)
                {
                    this.Depth.Dispose();
                    this.Depth = null;
                }

                if (this.Width != null)
                {
                    this.Width.Dispose();
                    this.Width = null;
                }

                // Removing the handler stops the shared parameter's event from keeping this item
                // reachable.
                if (this.AutoResonanceSettingParm != null)
                {
                    this.AutoResonanceSettingParm.PropertyChanged -= AutoResonanceSetting_PropertyChanged;
                    this.AutoResonanceSettingParm = null;
                }

                this.FrequencyParm = null;
                this.DepthParm= null;
                this.WidthParm = null;

                this.disposedValue = true;
            }
        }

        ~NotchFilterItem()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        private void ChangeIsManualFromParm()
        {
            if (this.IsSupportManual)
            {
                // Example: Index 0 tests mask 0x10, and Index 2 tests 0x10 << 2 = 0x40. A set bit
                // under the mask gives a positive result, which makes IsManual true.
                var temp = AutoResonanceSettingParm.BufferValue & (0x10 << this.Index);

                this.IsManual = temp > 0 ? true : false;
            }
            else
            {
                this.IsManual = false;
            }
        }

        private void ChangeParmFromIsManual()
        {
            if (this.IsSupportManual)
            {
                if (this.AutoResonanceSettingParm != null)
                    AutoResonanceSettingParm.BufferValue = AutoResonanceSettingParm.BufferValue | (0x10 << this.Index);
            }
        }

        private void AutoResonanceSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only buffered-text changes are followed; every other property name on the shared
            // parameter is ignored.
            if (e.PropertyName == "BufferValueText")
            {
                this.ChangeIsManualFromParm();
            }
        }
    }
}
