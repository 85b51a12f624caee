/*
 * Holds the wizard's shared state in one object. The constructor fixes module info, the parameter
 * dictionary and the communication layer, which are then read-only. Groups, calibration,
 * measurement and monitor objects are plain settable properties. Setting IsOnline notifies
 * listeners only on a real change, and SyncParametersBufferValue walks a second dictionary in step
 * with the held one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.DranoVel.LCWizard.Interface
{
    public class LCWizardResource : ILCWizardResource
    {
        private ILCModuleInfo lcModuleInfo;
        private Dictionary<int, List<ILCParameterItem>> allLCParameterDicts;
        private ILCCommunication lcCommunication;

        public Action<bool> OnlineStatusChangedEvent { get; set; }
        public bool IsControllerConnected { get; set; }
       
        private bool isOnline;
        public bool IsOnline
        {
            get
            {
                return this.isOnline;
            }
            set
            {
                // Assigning the current value again raises no event, e.g. setting true while
                // already true does nothing.
                if (this.isOnline != value)
                {
                    this.isOnline = value;
                    this.OnlineStatusChangedEvent?.Invoke(value);
                }
            }
        }

        #region ILCWizardResource Implement
        public ILCModuleInfo LCModuleInfo
        {
            get
            {
                return this.lcModuleInfo;
            }
        }
        public Dictionary<int, List<ILCParameterItem>> AllLCParameterDicts
        {
            get
            {
                return this.allLCParameterDicts;
            }
        }
        public List<ILCParameterGroup> AllLCParameterGroups { get; set; }
        /// <summary>
        /// These three members are not on ILCWizardResource, so callers reach them only through
        /// this concrete type.
        /// </summary>
        public List<ICalibrationChannel> CalibrationChannelList { get; set; }
        public List<IParamMeasurementItem> ParamMeasurementItemList { get; set; }
        public IMonitorItem MonitorItem { get; set; }
        #endregion

        #region ILCWizardResource Implement
        public ILCCommunication LCCommunication
        {
            get
            {
                return this.lcCommunication;
            }
        }
        #endregion

        /// <summary>
        /// A null dictionary is accepted here and later makes SyncParametersBufferValue return
        /// without changes.
        /// </summary>
        public LCWizardResource(ILCModuleInfo lcModuleInfo,
                                Dictionary<int, List<ILCParameterItem>> allLCParameterDicts,
                                ILCCommunication lcCommunication)
        {
            this.lcModuleInfo = lcModuleInfo;
            this.allLCParameterDicts = allLCParameterDicts;
            this.lcCommunication = lcCommunication;
        }

        public void SyncParametersBufferValue(Dictionary<int, List<ILCParameterItem>> lcParameterDicts)
        {
            // A null on either side makes the lifted comparison false, so nothing is copied; an
            // empty held dictionary also copies nothing.
            if (this.allLCParameterDicts?.Count > 0 &&
                this.allLCParameterDicts?.Count == lcParameterDicts?.Count)
            {
                // Keys are read as 0 to Count-1, e.g. Count 2 reads keys 0 and 1. The inner loop
                // follows the held list, so the incoming list at each key must be at least as
                // long.
                for (var channelIdx = 0; channelIdx < this.allLCParameterDicts.Count; channelIdx++)
                {
                    for (var paramIdx = 0; paramIdx < this.allLCParameterDicts[channelIdx].Count; paramIdx++)
                    {
                        // An item is refreshed when its buffer text or description differs; a new
                        // description alone still copies every field below.
                        if (allLCParameterDicts[channelIdx][paramIdx].BufferValueText != lcParameterDicts[channelIdx][paramIdx].BufferValueText ||
                            allLCParameterDicts[channelIdx][paramIdx].Description != lcParameterDicts[channelIdx][paramIdx].Description)
                        {
                            // Setter methods are used because description, default, limits and
                            // combobox items are read-only on the interface.
                            allLCParameterDicts[channelIdx][paramIdx].BufferValueText = lcParameterDicts[channelIdx][paramIdx].BufferValueText;
                            allLCParameterDicts[channelIdx][paramIdx].SetParamDescription(lcParameterDicts[channelIdx][paramIdx].Description);
                            allLCParameterDicts[channelIdx][paramIdx].SetDefultValueText(lcParameterDicts[channelIdx][paramIdx].DefaultValueText);
                            allLCParameterDicts[channelIdx][paramIdx].SetMinValueText(lcParameterDicts[channelIdx][paramIdx].MinimumText);
                            allLCParameterDicts[channelIdx][paramIdx].SetMaxValueText(lcParameterDicts[channelIdx][paramIdx].MaximumText);
                            allLCParameterDicts[channelIdx][paramIdx].SetComboItemsDescription(lcParameterDicts[channelIdx][paramIdx].ComboboxItem);
                        }
                    }
                }
            }
        }
    }
}
