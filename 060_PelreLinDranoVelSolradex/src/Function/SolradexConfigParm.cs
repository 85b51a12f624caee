/*
 * Adapts an IParameterItem for display and editing. It forwards the item's buffered and actual
 * value text and exposes the limits held by a SolradexParameter's Configure. It also builds a
 * localized Description from the item's Id and a language key. Changes on the item are re-raised
 * as BufferValue or ActualValue notifications, and language changes rebuild Description and Name.
 * After Dispose, Id, Name, BufferValue and ActualValue return empty text.
 */
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.Solradex.Function.Parameter;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.ComponentModel;
using System.Text;


namespace PelreLin.DranoVel.Solradex.Function
{
    public class SolradexConfigParm : NotifyPropertyChangedModel,IDisposable
    {
        private IParameterItem parm;
        private string description;

        /// <summary>
        /// Language-resource key for the description text. It stays empty when the one-argument
        /// constructor is used.
        /// </summary>
        private string key = "";

        public string Id
        {
            get
            {
                if (this.parm != null)
                    return this.parm.Id;

                return string.Empty;
            }
        }

        public string Name
        {
            get
            {
                if (this.parm != null)
                    return this.parm.Id + " " + this.parm.Description;

                return string.Empty;
            }
        }
        /// <summary>
        /// Only an SolradexParameter with a Configure supplies a limit; any other item gives 0. The
        /// limit goes through ToString and ConvertToDouble, so text containing an X is read as base
        /// 16.
        /// </summary>
        public double Maximum
        {
            get
            {
                double inputValue;

                var temp = this.parm as SolradexParameter;
                if (temp != null && temp.Configure != null)
                {
                    if (this.ConvertToDouble(temp.Configure.Maximum.ToString(), out inputValue))
                        return inputValue;
                }
                return 0;
            }
        }
        /// <summary>
        /// Takes the same path as Maximum: 0 unless the item is a SolradexParameter with a
        /// Configure.
        /// </summary>
        public double Minimum
        {
            get
            {
                double inputValue;

                var temp = this.parm as SolradexParameter;
                if (temp != null && temp.Configure != null)
                {
                    if (this.ConvertToDouble(temp.Configure.Minimum.ToString(), out inputValue))
                        return inputValue;
                }
                return 0;
            }
        }
        /// <summary>
        /// 32 values in descending order, from 2500 to 100. The array is static, so all instances
        /// share it.
        /// </summary>
        internal static int[] P249Array = new int[] {  2500,2250,2100,2000,1800,1600,1500,
                                                    1400,1300,1200,1100,1000,950,900,850,
                                                    800,750,700,650,600,550,500,450,400,
                                                    350,300,250,200,175,150,125,100};

		public string BufferValue
        {
            get
            {
                if (this.parm != null)
                    return this.parm.BufferValueText;
                return string.Empty;
            }
            // Writes and notifies only when the text differs, so assigning the current text does
            // nothing. After Dispose the setter is ignored.
            set
            {
                if (this.parm != null && this.parm.BufferValueText != value)
                {
                    this.parm.BufferValueText = value;
                    RaisePropertyChanged(() => this.BufferValue);
                }
            }
        }

        public string ActualValue
        {
            get
            {
                if (this.parm != null)
                    return this.parm.ValueText;
                return string.Empty;
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }   
        }

        internal IParameterItem Parameter
        {
            get { return parm; }
        }
        public bool IsBufferValueTextFormatErrorOrOutOfRange
        {
            get 
            {
                return parm.IsBufferValueTextFormatErrorOrOutOfRange; 
            }
        }

        public string BufferValueTextVerifyErrorMessage
        {
            get 
            { 
                return parm.BufferValueTextVerifyErrorMessage; 
            }
        }

        /// <summary>
        /// Leaves description null; Description stays null until a language change runs
        /// ResetDescription.
        /// </summary>
        public SolradexConfigParm(IParameterItem item)
        {
            this.parm = item;
            this.parm.PropertyChanged += this.Parm_PropertyChanged;

            // Registered through WeakEventHandler instead of a direct subscription, and Dispose
            // does not remove it. The handler can therefore still be called after Dispose, and
            // LanguageManager_LanguageChanged returns early in that case.
            WeakEventHandler.Register(UIFrameworkManager.LanguageManager, (source, eventHandler) => source.LanguageChanged += eventHandler, (source, eventHandler) => source.LanguageChanged -= eventHandler,
              this, (Listener, sender, eventArgs) => Listener.LanguageManager_LanguageChanged(sender, eventArgs));
        }

        /// <summary>
        /// Requires a non-null item. Description is built right away from key.
        /// </summary>
        public SolradexConfigParm(IParameterItem item, string key)
        {
            this.parm = item;
            this.key = key;
            this.parm.PropertyChanged += this.Parm_PropertyChanged;
            this.ResetDescription();
            
            WeakEventHandler.Register(UIFrameworkManager.LanguageManager, (source, eventHandler) => source.LanguageChanged += eventHandler, (source, eventHandler) => source.LanguageChanged -= eventHandler,
              this, (Listener, sender, eventArgs) => Listener.LanguageManager_LanguageChanged(sender, eventArgs));
        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// The disposing flag is not consulted, so the finalizer runs the same cleanup, including
        /// removing the item subscription.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposedValue)
            {
                if (this.parm != null)
                {
                    this.parm.PropertyChanged -= this.Parm_PropertyChanged;
                    parm = null;
                }

                this.description = null;
                this.key = null;

                this.disposedValue = true;
            }
        }

        ~SolradexConfigParm()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        private void ResetDescription()
        {
            // Example: for key CONFIG_RESONANCE_DEPTH with no translation, Description is the
            // item's Id, a space, then the key itself. When a translation exists, the translated
            // text replaces the key.
            string tmp = UIFrameworkManager.LanguageManager.GetString(key);
            if (string.IsNullOrEmpty(tmp))
                this.description = this.parm.Id + " " + key;
            else
                this.description = this.parm.Id + " " + tmp;

            RaisePropertyChanged(() => this.Description);
        }

        private void Parm_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Maps the item's property names onto this wrapper's names so that bindings on
            // BufferValue and ActualValue refresh. Other names are ignored.
            if (e.PropertyName == "BufferValueText")
            {
                RaisePropertyChanged(() => this.BufferValue);
            }
            else if (e.PropertyName == "ValueText")
            {
                RaisePropertyChanged(() => this.ActualValue);
            }
        }

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            if (this.disposedValue)
                return;
            this.ResetDescription();
            // Name is re-raised so that bindings re-read the item's Description through it.
            RaisePropertyChanged(() => this.Name);
        }

        /// <summary>
        /// Text containing an X in either case is parsed as base 16; other text is parsed as a
        /// culture-dependent double. For example, "0x1F" gives 31, and "12.5" gives 12.5 under a
        /// culture that uses a dot. The method returns true whenever it returns at all; null or
        /// unparsable text throws.
        /// </summary>
        public bool ConvertToDouble(string valueString, out double value)
        {
            bool result = false;
            value = 0;

            if ((valueString.ToUpper()).IndexOf('X') < 0)
            {
                value = Convert.ToDouble(valueString);
                result = true;
            }
            else
            {
                value = Convert.ToInt64(valueString, 16);
                result = true;
            }
            return result;
        }
    }
}
