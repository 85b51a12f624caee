/*
 * Wraps one SolradexConfigParm as a bindable view model, adding a combobox-support flag, a list of
 * combobox strings and a 2D-control flag. Changing Enable2DControl also raises change notification
 * for CanSettingOn2DControl, which allows or blocks ordinary setting based on the parameter Id.
 * Disposal drops the parameter and list references once.
 */
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Linq.Expressions;

namespace PelreLin.DranoVel.Solradex.Function.Tuning
{
    public class SolradexGainParm : ViewModelBase, IDisposable
    {
        private SolradexConfigParm parm;
        private bool isSupportCombobox;
        private bool enable2DControl;
        public SolradexConfigParm ConfigParm { get { return parm; } }
        public bool IsSupportCombobox { get { return isSupportCombobox; } internal set { SetProperty(ref isSupportCombobox, value, () => IsSupportCombobox); } }

        public SolradexCollection<string> ComboboxList { get { return comboboxList; } }

        public bool Enable2DControl
        {
            get { return enable2DControl; }
            internal set
            {
                SetProperty(ref enable2DControl, value, () => Enable2DControl);
                // CanSettingOn2DControl has no backing field and is computed from Enable2DControl,
                // so this extra notification is what makes bound views re-read it.
                RaisePropertyChanged(nameof(CanSettingOn2DControl));
            }
        }
        /// <summary>
        /// 用於需要Enable2DControl開闢狀態下帶出的參數p2.089,p2.026進行一般設定
        /// </summary>
        public bool CanSettingOn2DControl
        {
            get
            {
                // P2.089 is settable only while Enable2DControl is true and P2.026 only while it
                // is false; every other Id is always settable.
                if (parm.Id == "P2.089" && !Enable2DControl)
                    return false;
                if (parm.Id == "P2.026" && Enable2DControl)
                    return false;
                return true;
            }
        }
        private bool canSettingOn2DControl = true;

        private SolradexCollection<string> comboboxList = new SolradexCollection<string>();

        public SolradexGainParm(SolradexConfigParm parm)
        {
            this.parm = parm;
        }

        ~SolradexGainParm() { Dispose(false); }
        private bool disposedValue;
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // After disposal, ConfigParm and ComboboxList return null, and disposedValue makes
                // repeated calls do nothing.
                parm = null;
                comboboxList = null;
                disposedValue = true;
            }
        }
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
