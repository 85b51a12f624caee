using System;
using System.Globalization;
using PelreLin.Component.Common.Utils;
using SolsaVel.Common.Interface.DeviceBase;

namespace PelreLin.Component.Motion.Axis.UI.ViewModel
{
    /// <summary>
    /// Text editor of a real-number axis parameter (velocity, acceleration, time).
    /// </summary>
    public class VM_GraphicTextEditor_ParamDouble : VM_GraphicTextEditDdfPara
    {
        public VM_GraphicTextEditor_ParamDouble(IDdfParameterValue paraItem) : base(paraItem)
        {
        }

        /// <summary>
        /// The value as a number; text that does not parse reads as 0.
        /// </summary>
        protected static double ToDouble(object value)
        {
            double.TryParse(Convert.ToString(value, CultureInfo.CurrentCulture), out double result);
            return result;
        }
    }

    /// <summary>
    /// Real-number parameter shown with as many decimals as the axis's Accuracy parameter gives.
    /// </summary>
    public class VM_GraphicTextEditor_ParaDoubleAccuracy : VM_GraphicTextEditor_ParamDouble
    {
        protected IDdfParameterValue Para_Accuracy;

        public VM_GraphicTextEditor_ParaDoubleAccuracy(IDdfParameterValue paraItem, IDdfParameterValue paraAccuracy) : base(paraItem)
        {
            Para_Accuracy = paraAccuracy;
            if (Para_Accuracy != null)
                Para_Accuracy.PropertyChanged += RefreshEditValue;
        }

        public override object EditValue
        {
            get { return ToDouble(base.EditValue).ToString(DecimalNumber.GetFormat(Accuracy(Para_Accuracy))); }
            set { base.EditValue = value; }
        }

        public override string EditMask => AccuracyMask(Accuracy(Para_Accuracy));

        /// <summary>
        /// The count of decimals the Accuracy parameter holds; without it, three.
        /// </summary>
        internal static int Accuracy(IDdfParameterValue paraAccuracy)
        {
            if (paraAccuracy == null || !int.TryParse(paraAccuracy.GetValue(), out int digits))
                return 3;
            return Math.Max(0, digits);
        }

        internal static string AccuracyMask(int digits)
        {
            string number = @"[-]?[0-9]+";
            return digits <= 0 ? number
                : number + "([" + CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + "][0-9]{1," + digits + "})?";
        }

        protected override void DisposeEvent()
        {
            if (Para_Accuracy != null)
                Para_Accuracy.PropertyChanged -= RefreshEditValue;
            base.DisposeEvent();
        }
    }

    /// <summary>
    /// The diameter editor, shown with the decimals of the axis's Accuracy parameter.
    /// </summary>
    public class VM_GraphicTextEditor_DiameterAccuracy : VM_GraphicTextEditor_Diameter
    {
        private readonly IDdfParameterValue _accuracy;

        public VM_GraphicTextEditor_DiameterAccuracy(IDdfParameterValue circumferenceOrPitch, IDdfParameterValue paraAccuracy) : base(circumferenceOrPitch)
        {
            _accuracy = paraAccuracy;
            if (_accuracy != null)
                _accuracy.PropertyChanged += RefreshEditValue;
        }

        public override object EditValue
        {
            get
            {
                double.TryParse(Convert.ToString(base.EditValue), out double diameter);
                return diameter.ToString(DecimalNumber.GetFormat(VM_GraphicTextEditor_ParaDoubleAccuracy.Accuracy(_accuracy)));
            }
            set { base.EditValue = value; }
        }

        public override string EditMask => VM_GraphicTextEditor_ParaDoubleAccuracy.AccuracyMask(VM_GraphicTextEditor_ParaDoubleAccuracy.Accuracy(_accuracy));

        protected override void DisposeEvent()
        {
            if (_accuracy != null)
                _accuracy.PropertyChanged -= RefreshEditValue;
            base.DisposeEvent();
        }
    }
}
