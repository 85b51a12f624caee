using PelreLin.DranoVel.LCWizard.Interface;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;

namespace PelreLin.DranoVel.LCWizard.Function
{
    /// <summary>
    /// Parameters and tare controls for one channel. ChannelNo 0 is CH1 and 1 is CH2. Any other
    /// number makes the tare and zero commands send nothing and return false.
    /// </summary>
    public class ParamMeasurementItem : ViewModelBase, IParamMeasurementItem
    {
        /// <summary>
        /// The invariant-culture decimal point that ToString produces is swapped for the UI
        /// language's separator in SetDotPosition.
        /// </summary>
        private string Symbol_Dot = ".";

        /// <summary>
        /// Channel No. which used to distanguish which channel the paramterlist belongs to (Perhaps CH1 or CH2)
        /// </summary>
        public int ChannelNo { get; private set; }

        /// <summary>
        /// LCParameter List.
        /// </summary>
        public List<ILCParameterItem> Parameters { get; private set; }

        /// <summary>
        /// Whether the target function get measurement module is available.
        /// </summary>
        public bool IsMeasurementFuncNeeded { get; private set; }

        /// <summary>
        /// Tare Weight
        /// </summary>
        public string TareWeight
        {
            get => GetProperty(() => TareWeight);
            private set => SetProperty(() => TareWeight, value);
        }

        #region Event

        /// <summary>
        /// Substract Tare Event OnClick
        /// </summary>
        public Func<short, bool> SubstructTareEvent { get; set; }

        /// <summary>
        /// Clear tare weight event
        /// </summary>
        public Func<short, bool> ClearSubstructionTareEvent { get; set; }

        /// <summary>
        /// Zero Execution Event
        /// </summary>
        public Func<short, bool> ZeroExecutionEvent { get; set; }

        /// <summary>
        /// Substract Tare Weight.
        /// </summary>
        public Func<bool> OnSubstructTareBtnClick { get; set; }

        /// <summary>
        /// Clear Substruction Tare.
        /// </summary>
        public Func<bool> OnClearSubstructionTareBtnClick { get; set; }

        /// <summary>
        /// Zero Execution.
        /// </summary>
        public Func<bool> OnZeroBtnClick { get; set; }

        /// <summary>
        /// Tare Weight Need Refresh event.
        /// </summary>
        public Action TareWeightChanged { get; set; }

        #endregion

        private bool disposedValue;

        /// <summary>
        /// ParamMeasurementItem Constructor OF Channel-related param block
        /// </summary>
        /// <param name="chNo">Channel No. which used to distanguish which channel the paramterlist belongs to.</param>
        /// <param name="parameters">Lc parameter list for one channel</param>
        /// <param name="isMeasurementFuncAvilable">isMeasurementFuncAvilable</param>
        public ParamMeasurementItem(int chNo, List<ILCParameterItem> parameters, bool isMeasurementFuncAvilable = true)
        {
            ChannelNo = chNo;
            Parameters = parameters;
            IsMeasurementFuncNeeded = isMeasurementFuncAvilable;

            #region UICommand

            // The button delegates are wired to this item's own handlers. The command delegates
            // they call must be assigned by the owner before a click, or invoking them throws.
            OnSubstructTareBtnClick += SubstructTare;

            OnClearSubstructionTareBtnClick += ClearSubstructionTare;

            OnZeroBtnClick += ZeroExecution;

            #endregion

            // Tare weight shows the localised not-available text until a value arrives.
            string strNotAvailable = UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_LC_WIZARD_NOT_AVAILABLE");
            SetTareWeight(strNotAvailable);
        }

        /// <summary>
        /// Set tare weight by api
        /// </summary>
        /// <param name="weight">weight</param>
        public void SetTareWeight(string weight)
        {
            TareWeight = weight;
            TareWeightChanged?.Invoke();
        }


        /// <summary>
        /// Set Dot Position.
        /// </summary>
        /// <param name="dotpos"></param>
        public void SetDotPosition(int dotpos)
        {
            // TryParse uses the current culture. After the first call the text holds the UI
            // separator, so parsing it again relies on that culture accepting it. Otherwise the
            // value falls back to not-available.
            bool isParsed = float.TryParse(TareWeight, out float weightTemp);

            // Empty or non-numeric text, including the not-available string, is replaced with the
            // localised not-available text rather than being formatted.
            if (string.IsNullOrEmpty(TareWeight) || !isParsed)
            {
                TareWeight = UIFrameworkManager.LanguageManager.GetString("HWC_MODULE_LC_WIZARD_NOT_AVAILABLE");
            }
            else
            {
                // dotpos must be non-negative, since "F-1" is an invalid format string and
                // ToString throws.
                TareWeight = weightTemp.ToString("F" + dotpos).Replace(Symbol_Dot, UIFrameworkManager.LanguageManager.CurrentDecimalSeparator);
            }
            TareWeightChanged?.Invoke();
        }

        #region Set param Command


        /// <summary>
        /// Substract Tare
        /// </summary>
        public bool SubstructTare()
        {
            bool result = false;
            switch (ChannelNo)
            {
                case 0: // CH1
                    {
                        result = SubstructTareEvent((short)ASLCCommandType_Calibration.SubtractTareWeight_CH1);
                        break;
                    }
                case 1: // CH2
                    {
                        result = SubstructTareEvent((short)ASLCCommandType_Calibration.SubtractTareWeight_CH2);
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// ClearSubstructionTare
        /// </summary>
        public bool ClearSubstructionTare()
        {
            bool result = false;
            switch (ChannelNo)
            {
                case 0: // CH1
                    {
                        result = ClearSubstructionTareEvent((short)ASLCCommandType_Calibration.ClearSubtractTareWeight_CH1);
                        break;
                    }
                case 1: // CH2
                    {
                        result = ClearSubstructionTareEvent((short)ASLCCommandType_Calibration.ClearSubtractTareWeight_CH2);
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// Set to zero.
        /// </summary>
        public bool ZeroExecution()
        {
            bool result = false;
            switch (ChannelNo)
            {
                case 0: // CH1
                    {
                        result = ZeroExecutionEvent((short)ASLCCommandType_Calibration.SetToZero_CH1);
                        break;
                    }
                case 1: // CH2
                    {
                        result = ZeroExecutionEvent((short)ASLCCommandType_Calibration.SetToZero_CH2);
                        break;
                    }
            }
            return result;
        }
        #endregion

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Detach the self-handlers before nulling the delegates so the item no longer
                // holds references to its own methods.
                OnSubstructTareBtnClick -= SubstructTare;
                OnSubstructTareBtnClick = null;

                OnClearSubstructionTareBtnClick -= ClearSubstructionTare;
                OnClearSubstructionTareBtnClick = null;

                OnZeroBtnClick -= ZeroExecution;
                OnZeroBtnClick = null;

                ClearSubstructionTareEvent = null;
                ZeroExecutionEvent = null;
                TareWeightChanged = null;

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 不要更改此代码。请将清理代码放入“Dispose(bool disposing)”方法中
            Dispose(disposing: true);
        }
    }
}
