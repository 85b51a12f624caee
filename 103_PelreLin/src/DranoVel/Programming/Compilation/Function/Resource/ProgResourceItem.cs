/*
 * Holds one resource usage entry (name, used, total, unit) for binding in a view, and turns those
 * numbers into display text. Usage and Tooltip both depend on IsCompiled: until it is set true
 * they show placeholder text instead of the measured figures. Setters raise change notifications
 * for their own property and for the derived strings that read them, so a bound view refreshes the
 * combined text too.
 */
using PelreLin.DranoVel.ExtensionMethod;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Programming.Compilation.Function.Resource
{
    public class ProgResourceItem : ViewModelBase
    {
        /// <summary>
        /// isCompiled is not set here, so a new item starts as not compiled and shows the
        /// placeholder Usage and the localized not-compiled tooltip.
        /// </summary>
        public ProgResourceItem(string name, long used, long total, string unit)
        {
            this.name = name;
            this.total = total;
            this.used = used;
            this.unit = unit;
        }

        public string Tooltip
        {
            get
            {
                if (isCompiled)
                {
                    return this.Percent;
                }
                else
                {
                    return UIFrameworkManager.LanguageManager.GetString("PRG_Compile_NotCompiled");
                }
            }
        }

        #region Public Data Member
        public bool IsCompiled
        {
            get
            {
                return isCompiled;
            }
            set
            {
                // Unlike the other setters, this one raises notifications only on an actual
                // change, and it also re-announces Usage and Tooltip because both branch on this
                // flag.
                if (isCompiled != value)
                {
                    isCompiled = value;
                    base.RaisePropertyChanged("IsCompiled");
                    base.RaisePropertyChanged("Usage");
                    base.RaisePropertyChanged("Tooltip");
                }
            }
        }

        #region Unit

        public string Unit
        {
            get
            {
                return unit;
            }
            set
            {
                unit = value;
                base.RaisePropertyChanged("Unit");
                base.RaisePropertyChanged("Usage");
            }
        }

        #endregion

        #region Percent
        public string Percent
        {
            get
            {
                // Truncates toward zero: used 999 of total 1000 gives 99.9, so 99%.
                long percentValue = (long)(this.used / (double)this.total * 100);
                // A nonzero usage that truncates to 0 is reported as 1% so it does not look empty;
                // used 1 of 1000 gives 0.1, shown as 1%.
                if (percentValue == 0 && this.used != 0)
                {
                    percentValue = 1;
                }
                return percentValue + "%";
            }
        }
        
        public double PercentValue
        {
            get
            {
                // Unlike Percent, this keeps the fraction and has no 1% floor.
                return this.Used / (double)this.total * 100;
            }
        }
        #endregion

        #region Usage
        public string Usage
        {
            get
            {
                if (isCompiled)
                {
                    return LongExtension.ToStringAndAddCommaToDigit(this.Used) + " / "
                        + LongExtension.ToStringAndAddCommaToDigit(this.Total) + " " + unit + " (" + this.Percent + ")";
                }
                else
                {
                    // Before compiling, the used figure is replaced by dashes and the percent is
                    // fixed at 0%, while the total and unit still show.
                    return "--- / " + LongExtension.ToStringAndAddCommaToDigit(this.Total) + " " + unit + " (0%)";
                }
            }
        }
        #endregion

        #region Name
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                base.RaisePropertyChanged("Name");
            }
        }
        #endregion

        #region Total
        public long Total
        {
            get
            {
                return total;
            }
            set
            {
                total = value;
                base.RaisePropertyChanged("Total");
                base.RaisePropertyChanged("Usage");
            }
        }
        #endregion

        #region Used
        public long Used
        {
            get
            {
                return used;
            }
            set
            {
                used = value;
                base.RaisePropertyChanged("Used");
                base.RaisePropertyChanged("Usage");
            }
        }
        #endregion

        #endregion

        #region Private Data Member
        private string name;
        private long total;
        private long used;
        private string unit;
        private bool isCompiled;
        #endregion
    }
}
