/*
 * Edits two device-level options, the data type inconsistency check and copying all array elements
 * in ST. The constructor copies both flags from the DeviceInfoObject into fields and decides once,
 * from the product series, which options are visible. It then creates the Default, Ok and Cancel
 * commands. Ok and Cancel only raise events, so subscribers decide what happens with the edited
 * flags. This class does not write the flags back to the device object.
 */
namespace PelreLin.DranoVel.Programming.UI.Utility.View
{
    using PelreLin.DranoVel.Programming.UI.Utility.Device;
    using PelreLin.DranoVel.UIFramework.Mvvm;
    using System;
    using System.Collections.Generic;
    using System.Windows.Input;

    public class ProgrammingRootNodePropertyViewModel : ViewModelBase
    {
        public event EventHandler Default;
        public event EventHandler Ok;
        public event EventHandler Cancel;

        private DeviceInfoObject deviceInfoObject;
        private bool enableDataTypeInconsistencyCheck;
        private bool enableDataTypeInconsistencyVisibility;
        private bool enableSTCopyAllArrayElements;
        private bool enableSTCopyAllArrayElementsVisibility;
        public ProgrammingRootNodePropertyViewModel(DeviceInfoObject deviceInfoObject)
        {
            this.deviceInfoObject = deviceInfoObject;
            this.enableDataTypeInconsistencyCheck = deviceInfoObject.EnableDataTypeInconsistencyCheck;
            this.enableSTCopyAllArrayElements = deviceInfoObject.EnableSTCopyAllArrayElements;
            // OnInitial must run after deviceInfoObject is assigned, because it reads the product
            // series and subseries from it.
            OnInitial();

            this.DefaultCommand = DelegateCommandFactory.Create(OnDefault);
            this.OkCommand = DelegateCommandFactory.Create(OnOk);
            this.CancelCommand = DelegateCommandFactory.Create(OnCancel);
        }

        #region [Properties]
        public bool EnableDataTypeInconsistencyCheck
        {
            get
            {
                return this.enableDataTypeInconsistencyCheck;
            }
            set
            {
                // Raises a change notification only on a real change, so setting the same value
                // again is silent.
                if (this.enableDataTypeInconsistencyCheck != value)
                {
                    this.enableDataTypeInconsistencyCheck = value;
                    RaisePropertyChanged("EnableDataTypeInconsistencyCheck");
                }
            }
        }

        /// <summary>
        /// Read-only and fixed by OnInitial at construction, with no change notification, so a view
        /// reads it once.
        /// </summary>
        public bool EnableDataTypeInconsistencyVisibility
        {
            get
            {
                return this.enableDataTypeInconsistencyVisibility;
            }
        }

        public bool EnableSTCopyAllArrayElements
        {
            get
            {
                return this.enableSTCopyAllArrayElements;
            }
            set
            {
                if (this.enableSTCopyAllArrayElements != value)
                {
                    this.enableSTCopyAllArrayElements = value;
                    RaisePropertyChanged("EnableSTCopyAllArrayElements");
                }
            }
        }

        public bool EnableSTCopyAllArrayElementsVisibility
        {
            get
            {
                return this.enableSTCopyAllArrayElementsVisibility;
            }
        }
        #endregion

        #region [Methods]
        private void OnInitial()
        {
            // Contains does an exact match against the fixed list. A series such as "AS200" is
            // shown, while a series that only resembles a list entry is not.
            if (new List<string> { "AS100", "AS200", "AS300", "DVP", "C2000 Family", "M300 Family", "V3000 Family" }.Contains(deviceInfoObject.ProductSeries))
            {
                this.enableDataTypeInconsistencyVisibility = true;
            }
            else if (deviceInfoObject.ProductSeries.Equals("Industry-specific") && deviceInfoObject.ProductSubseries.Equals("MPD/MP300"))
            {
                this.enableDataTypeInconsistencyVisibility = true;
            }
            else
            {
                this.enableDataTypeInconsistencyVisibility = false;
            }

            //AS only
            if (deviceInfoObject.ProductSeries.StartsWith("AS"))
            {
                this.enableSTCopyAllArrayElementsVisibility = true;
            }
            else
            {
                this.enableSTCopyAllArrayElementsVisibility = false;
            }
        }
        #endregion

        #region [Command]
        public ICommand DefaultCommand { get; }
        public ICommand OkCommand { get; }
        public ICommand CancelCommand { get; }

        /// <summary>
        /// Goes through the property setters rather than the fields, so a bound view is notified
        /// when either flag actually changes to false.
        /// </summary>
        private void OnDefault()
        {
            this.EnableDataTypeInconsistencyCheck = false;
            this.EnableSTCopyAllArrayElements = false;
        }

        private void OnOk()
        {
            this.Ok?.Invoke(this, EventArgs.Empty);
        }

        private void OnCancel()
        {
            this.Cancel?.Invoke(this, EventArgs.Empty);
        }
        #endregion
    }
}
