/*
 * Wraps three helpers, one for device-address checks, one for address conversion and one for
 * hardware-configuration queries, and exposes their callbacks as events so an application can
 * supply the answers. Each event passes straight through: adding or removing a handler changes the
 * matching helper's own event, so the handler is stored on the helper. The helpers are created
 * once in the constructor and are not replaced here. Handlers added through this wrapper therefore
 * stay with the instances that the properties return.
 */
using PelreLin.Component.Motion.Axis.Model.AppFuncObjects;
using PelreLin.Plc.WJ.Motion.Axis.Model.AppImpObj;
using System;

namespace PelreLin.Plc.WJ.Motion.Axis.Model
{
    public class AxisAppImpFuncObjectWJ : PelreLin.Component.Motion.Axis.Model.AxisAppImpFuncObject
    {
        #region 應用端使用導出類別變數

        AppFuncDeviceAddressHelper devAddressHelper;

        AddressConverter addressConverter;

        AppImpHWConfigHelper hwConfigHelper;
        #endregion

        #region Constructor / Destructor

        /// <summary>
        /// Creates the helpers before any event accessor can run, since every accessor dereferences
        /// these fields.
        /// </summary>
        public AxisAppImpFuncObjectWJ()
        {
            devAddressHelper = new AppFuncDeviceAddressHelper();
            addressConverter = new AddressConverter();
            hwConfigHelper = new AppImpHWConfigHelper();
        }

        #endregion

        #region 應用端使用導出類別事件
        /// <summary>
        /// These events are Func-typed and return a value; when several handlers are attached, a
        /// plain invocation yields only the last handler's result.
        /// </summary>
        public event Func<string, bool> IsDeviceValidEvent
        {
            add { this.devAddressHelper.IsDeviceValidEvt += value; }
            remove { this.devAddressHelper.IsDeviceValidEvt -= value; }
        }

        public event Func<string, string[]> GetDeviceRangeEvent
        {
            add { this.devAddressHelper.GetDeviceRangeEvt += value; }
            remove { this.devAddressHelper.GetDeviceRangeEvt -= value; }
        }

        /// <summary>
        /// Takes two strings and returns one string, while the reverse conversion below takes a
        /// single string.
        /// </summary>
        public event Func<string, string, string> LAddrToIQMDeviceEvent
        {
            add { this.addressConverter.LAddrToIQMDeviceEvt += value; }
            remove { this.addressConverter.LAddrToIQMDeviceEvt -= value; }
        }

        public event Func<string, string> IQMDeviceToLAddrEvent
        {
            add { this.addressConverter.IQMDeviceToLAddrEvt += value; }
            remove { this.addressConverter.IQMDeviceToLAddrEvt -= value; }
        }

        /// <summary>
        /// Encoder 1 and encoder 2 each have their own resolution and magnification callbacks, kept
        /// as separate events on the hardware helper.
        /// </summary>
        public event Func<int> GetIncrementalEncoder1_ResolutionEvent
        {
            add { this.hwConfigHelper.GetIncrementalEncoder1_ResolutionEvt += value; }
            remove { this.hwConfigHelper.GetIncrementalEncoder1_ResolutionEvt -= value; }
        }

        public event Func<int> GetIncrementalEncoder2_ResolutionEvent
        {
            add { this.hwConfigHelper.GetIncrementalEncoder2_ResolutionEvt += value; }
            remove { this.hwConfigHelper.GetIncrementalEncoder2_ResolutionEvt -= value; }
        }

        public event Func<int> GetIncrementalEncoder1_IntegrationFrequenceMagnificationEvent
        {
            add { this.hwConfigHelper.GetIncrementalEncoder1_IntegrationFrequenceMagnificationEvt += value; }
            remove { this.hwConfigHelper.GetIncrementalEncoder1_IntegrationFrequenceMagnificationEvt -= value; }
        }

        public event Func<int> GetIncrementalEncoder2_IntegrationFrequenceMagnificationEvent
        {
            add { this.hwConfigHelper.GetIncrementalEncoder2_IntegrationFrequenceMagnificationEvt += value; }
            remove { this.hwConfigHelper.GetIncrementalEncoder2_IntegrationFrequenceMagnificationEvt -= value; }
        }

        public event Func<int> GetAbsoluteEncoderOneTurnSettingEvent
        {
            add { this.hwConfigHelper.GetAbsoluteEncoderOneTurnSettingEvt += value; }
            remove { this.hwConfigHelper.GetAbsoluteEncoderOneTurnSettingEvt -= value; }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Returns the same instance the events forward to, so code holding it sees every handler
        /// added through this wrapper.
        /// </summary>
        public AppFuncDeviceAddressHelper AppImpDeviceAddressHelperObj { get { return this.devAddressHelper; } }

        public AddressConverter AppImpAddressConverterObj { get { return this.addressConverter; } }

        public AppImpHWConfigHelper AppImpHwConfigHelper { get { return this.hwConfigHelper; } }
        #endregion

    }
}
