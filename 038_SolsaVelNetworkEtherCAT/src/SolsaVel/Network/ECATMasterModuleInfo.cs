namespace SolsaVel.Network
{
    using System;
    using System.ComponentModel;
    using SolsaVel.Common.Utility;
    using SolsaVel.Network.DeviceBase;
    using SolsaVel.Network.Interface;

    /// <summary>
    /// The ECAT master module info.
    /// This class implements the <see cref="SolsaVel.Common.Utility.PropertyObservable" />
    /// This class implements the <see cref="SolsaVel.Network.Interface.IECATMasterModuleInfo" />
    /// This class implements the <see cref="System.ComponentModel.INotifyPropertyChanged" />
    /// </summary>
    /// <seealso cref="SolsaVel.Common.Utility.PropertyObservable" />
    /// <seealso cref="SolsaVel.Network.Interface.IECATMasterModuleInfo" />
    /// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
    public class ECATMasterModuleInfo : PropertyObservable, IECATMasterModuleInfo
    {
        #region Fields

        /// <summary>
        /// The referenced module.
        /// </summary>
        private ModuleBase _moduleBase;

        #endregion

        #region Constructors and finalizers

        /// <summary>
        /// Initializes a new instance of the <see cref="ECATMasterModuleInfo"/> class.
        /// </summary>
        /// <param name="moduleBase">The reference.</param>
        public ECATMasterModuleInfo(ModuleBase moduleBase)
        {
            // The module may be null or lack a configuration, as the setter accepts, so the
            // subscription below is guarded by the same check.
            _moduleBase = moduleBase;

            // Subscribing here pairs with the unsubscribe in the ModuleBase setter; that setter
            // only detaches while a hardware configuration is present.
            if (this.HasHardwareConfiguration)
            {
                this._moduleBase.FieldBus.HardwareConfiguration.PropertyChanged += HardwareConfiguration_PropertyChanged;
            }
        }

        #endregion


        #region Events

        /// <summary>
        /// Occurs when [on master module changed].
        /// </summary>
        public event EventHandler OnMasterModuleChanged;

        #endregion

        #region Properties and indexers

        /// <summary>
        /// Gets or sets the reference.
        /// </summary>
        /// <value>
        /// The reference.
        /// </value>
        public ModuleBase ModuleBase
        {
            get
            {
                return this._moduleBase;
            }

            set
            {
                // Reassigning the same module returns early, so handlers are not attached twice
                // and no change event is raised.
                if (this.ModuleBase == value)
                {
                    return;
                }

                // The old configuration must be detached before the field changes, otherwise the
                // old instance keeps raising events into this object.
                if (this.HasHardwareConfiguration)
                {
                    this._moduleBase.FieldBus.HardwareConfiguration.PropertyChanged -= this.HardwareConfiguration_PropertyChanged;
                }

                this._moduleBase = value;
                // The new module may be null or lack a configuration, so attaching is guarded by
                // the same check.
                if (this.HasHardwareConfiguration)
                {
                    this._moduleBase.FieldBus.HardwareConfiguration.PropertyChanged += this.HardwareConfiguration_PropertyChanged;
                }

                // Listeners are notified on every real change, including removal to null.
                this.ReferencedModuleChanged();
            }
        }

        /// <summary>
        /// Gets the Device product code.
        /// </summary>
        public string ProdCode
        {
            // This and the other configuration-backed getters throw when no module or
            // configuration is set; check HasHardwareConfiguration first.
            get { return this._moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Basic.Device.ProdCode; }
        }

        /// <summary>
        /// Gets the firmware version.
        /// </summary>
        public string FWVer
        {
            get { return this._moduleBase.FieldBus.HardwareConfiguration.DdfInfo.Basic.FWVer; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has master module.
        /// </summary>
        /// <value><c>true</c> if this instance has master module; otherwise, <c>false</c>.</value>
        public bool IsMasterModuleExist
        {
            get { return this._moduleBase != null; }
        }

        /// <summary>
        /// Gets the device type.
        /// </summary>
        /// <value>The device type.</value>
        public Type DeviceType
        {
            get { return this._moduleBase.FieldBus.HardwareConfiguration.GetType(); }
        }

        /// <summary>
        ///   判斷目前是否擁有 Config 資料
        /// </summary>
        public bool HasHardwareConfiguration
        {
            // Null-conditional chain, so this is false rather than throwing when the module or
            // field bus is missing.
            get { return this._moduleBase?.FieldBus?.HardwareConfiguration != null; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is main module.
        /// </summary>
        /// <value><c>true</c> if this instance is main module; otherwise, <c>false</c>.</value>
        public bool IsMainModule
        {
            get { return this._moduleBase != null && this._moduleBase.IsMainModule; }
        }

        /// <summary>
        /// Gets the module unique identifier.
        /// </summary>
        /// <value>The module unique identifier.</value>
        public Guid ModuleId
        {
            // Returns Guid.Empty when no module is set, so callers cannot tell "no module" from a
            // module with an empty Id.
            get { return this._moduleBase?.Id ?? new Guid(); }
        }

        /// <summary>
        /// Gets the device name of the master module.
        /// </summary>
        /// <value>The device name.</value>
        public string DeviceName
        {
            get
            {
                if (this.HasHardwareConfiguration)
                {
                    return this._moduleBase.FieldBus.HardwareConfiguration.ProductInfo.Name;
                }
                // An empty name stands for a missing configuration and never throws.
                return string.Empty;
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Removes the master module.
        /// </summary>
        /// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
        public bool RemoveMasterModule()
        {
            // Goes through the setter so the configuration handler is detached and
            // OnMasterModuleChanged fires.
            this.ModuleBase = null;
            return true;
        }

        /// <summary>
        /// Sets the master module.
        /// </summary>
        /// <param name="moduleBase">The reference.</param>
        /// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
        public bool SetMasterModule(object moduleBase)
        {
            // Any object that is not a ModuleBase, including null, is rejected with false and
            // leaves the current module unchanged.
            var module = moduleBase as ModuleBase;
            if (module != null)
            {
                return this.SetReferenceModule(module);
            }

            return false;
        }


        /// <summary>
        /// Sets the specified reference.
        /// </summary>
        /// <param name="moduleBase">The reference.</param>
        /// <returns><c>true</c> if success, <c>false</c> otherwise.</returns>
        public bool SetReferenceModule(ModuleBase moduleBase)
        {
            this.ModuleBase = moduleBase;

            return true;
        }
        #endregion

        #region Protected Methods



        /// <summary>
        /// Referenced the module changed.
        /// </summary>
        protected void ReferencedModuleChanged()
        {
            this.OnMasterModuleChanged?.Invoke(this, EventArgs.Empty);
        }


        #endregion

        #region Private Methods

        /// <summary>
        /// Handles the PropertyChanged event of the hardware configuration.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void HardwareConfiguration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a DDF version change on the configuration counts as a module change; other
            // property notifications are ignored.
            if (sender is HardwareConfiguration && e.PropertyName == "CurrentDdfVersion")
            {
                this.ReferencedModuleChanged();
            }
        }

        #endregion
    }
}
