/*
 * Models three indicator states of a module, run, error and match, as bindable properties that
 * route changes through the base class's Set helper. A new indicator starts with all three at
 * HIDE_ICON.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.Configuration.CommonModel.Hardware
{
    public class StatusIndicator : NotifyPropertyChanged
    {
        #region property
        /// <summary>
        /// Members are numbered from 0 in declaration order, so ERROR is the field default and
        /// inserting a member shifts the values of those after it.
        /// </summary>
        public enum STATUS_ERROR
        {
            ERROR,
            WARING,
            NORMAL,
            HIDE_ICON,
            // used by the PLC device (123)
            Flash,
        // used by the network topology designer (093)
        SOLID_RED, OFF, FLASHING_ONCE_RED, NO_RESPONSE
        }

        private STATUS_ERROR _statusError;
        public enum STATUS_MATCH
        {
            MISMATCH,
            NORMAL,
            HIDE_ICON,
        // used by the network topology designer (093)
        NO_CHECK
        }

        private STATUS_MATCH _statusMatch;
        public enum STATUS_RUN
        {
            RUN,
            STOP,
            HIDE_ICON,
            // used by the PLC device (123)
            Flash,
        // used by the network topology designer (093)
        OFF, FAST_FLASH, SOLID
        }

        private STATUS_RUN _statusRun;
        #endregion property

        public STATUS_RUN StatusRun
        {
            get
            {
                return this._statusRun;
            }
            set
            {
                // The name passed to Set is a plain string; keep it in step with the property name
                // when renaming.
                this.Set<STATUS_RUN>(ref this._statusRun, value, "StatusRun");
            }
        }

        public STATUS_ERROR StatusError
        {
            get
            {
                return this._statusError;
            }
            set
            {
                this.Set<STATUS_ERROR>(ref this._statusError, value, "StatusError");
            }
        }

        public STATUS_MATCH StatusMatch
        {
            get
            {
                return this._statusMatch;
            }
            set
            {
                this.Set<STATUS_MATCH>(ref this._statusMatch, value, "StatusMatch");
            }
        }

        /// <summary>
        /// Without these assignments every field would keep its zero value: ERROR, MISMATCH and
        /// RUN.
        /// </summary>
        public StatusIndicator()
        {
            StatusRun = STATUS_RUN.HIDE_ICON;
            StatusError = STATUS_ERROR.HIDE_ICON;
            StatusMatch = STATUS_MATCH.HIDE_ICON;
        }
    }
}
