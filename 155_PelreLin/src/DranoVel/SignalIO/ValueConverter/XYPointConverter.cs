/*
 * Shows the cursor position as whole-number coordinates with a unit label. The offsets in
 * values[0] and values[1] are replaced by the series point nearest the cursor modifier's
 * CurrentPoint when a modifier group and a non-empty series are supplied. Both values are then
 * truncated to integers. A comma-separated setup string in values[2] decides the label: "(Pulse)"
 * when it has more than four fields, "(Pulse,Hz)" otherwise.
 */
using PelreLin.DIAStudio.SignalIO.Oscilloscope.XyViewSModifier;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.RenderableSeries;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace PelreLin.DranoVel.SignalIO.ValueConverter
{
    public class XYPointConverter : IMultiValueConverter
    {
        /// <summary>
        /// Linear scan for the smallest Euclidean distance to currentPoint. It keeps the first
        /// index on ties and needs a non-empty series of double values.
        /// </summary>
        private Point GetNearestPoint(IDataSeries DataSeries, Point currentPoint)
        {
            double tempDistance = -1;
            int TargetIndex = 0;
            for (int index = 0; index < DataSeries.XValues.Count; index++)
            {
                object x = DataSeries.XValues[index];
                object y = DataSeries.YValues[index];

                double tempValue = Math.Sqrt(Math.Pow(((double)x) - currentPoint.X, 2) + Math.Pow(((double)y) - currentPoint.Y, 2));

                if (tempDistance == -1)
                {
                    tempDistance = tempValue;
                    TargetIndex = index;
                }
                else
                {
                    if (tempDistance > tempValue)
                    {
                        tempDistance = tempValue;
                        TargetIndex = index;
                    }
                }
            }

            return new Point((double)DataSeries.XValues[TargetIndex], (double)DataSeries.YValues[TargetIndex]);
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] == DependencyProperty.UnsetValue ||
                values[1] == DependencyProperty.UnsetValue ||
                values[2] == DependencyProperty.UnsetValue)
            {
                // Any of the first three inputs still unset yields an empty string.
                return "";
            }

            double OffsetX = float.Parse(values[0].ToString());
            double OffsetY = float.Parse(values[1].ToString());


            // values[4] is read without a length check, so the binding must supply at least five
            // values.
            if (values[4] != null && values[4] is ModifierGroup)
            {
                // Expects the group's first child to be another ModifierGroup, whose first child
                // is the cursor modifier.
                XyViewSCursorModifier firstModifier = ((ModifierGroup)(((ModifierGroup)values[4]).ChildModifiers).First()).ChildModifiers.First() as XyViewSCursorModifier;

                var xAxisc = firstModifier.XAxis.GetCurrentCoordinateCalculator();
                var yAxisc = firstModifier.YAxis.GetCurrentCoordinateCalculator();

                //시리즈 가져오기
                if (values[3] != null && values[3] is IRenderableSeries && (values[3] as IRenderableSeries).DataSeries.XValues.Count > 0)
                {
                    var renderableSeries = values[3] as IRenderableSeries;
                    var dataSeries = renderableSeries.DataSeries;


                    Point nearestPoint = GetNearestPoint(dataSeries, firstModifier.CurrentPoint);

                    OffsetX = nearestPoint.X;
                    OffsetY = nearestPoint.Y;
                }
            }

            // The casts truncate toward zero: 12.9 becomes 12 and -3.7 becomes -3.
            int pp1 = (int)OffsetX;
            int pp2 = (int)OffsetY;

            string[] valueStrings = values[2].ToString().Split(',');

            // Fields 0 to 2 must parse, and a fourth field must exist, or these reads throw.
            int rounddigit = int.Parse(valueStrings[0].ToString());
            float yAxisGain = float.Parse(valueStrings[1].ToString());
            float xAxisDivide = float.Parse(valueStrings[2].ToString());

            // 미터단위
            // 정밀도, Gain, divide, 미터단위
            // 정밀도, Gain, divide, 미터단위, 정밀도, Gain, divide, 미터단위
            string MeterUnitY = valueStrings[3];

            int ValueIndex = 4;

            // Example: "2,1,1,V" has four fields and yields "(12,5)(Pulse,Hz)". "2,1,1,V,2,1,1,A"
            // has eight and yields "(12,5)(Pulse)".
            if (valueStrings.Count() > ValueIndex)
            {
                return String.Format("({0},{1})(Pulse)", pp1, pp2);
            }
            else
            {
                return String.Format("({0},{1})(Pulse,Hz)", pp1, pp2);
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Only one-way conversion is supported.
            return null;
        }
    }
}
