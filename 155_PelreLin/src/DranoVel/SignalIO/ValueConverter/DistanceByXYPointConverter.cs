/*
 * Turns two offsets plus chart context into a coordinate label. values[0] and values[1] are the
 * offsets; values[2] is a comma-separated setup string; values[3] is a series; values[4] is a
 * modifier group. If a cursor modifier and a non-empty series are present, the offsets are
 * replaced by the series point nearest the cursor's CurrentPoint. The two coordinates are then
 * truncated to integers and scaled by gain/divide pairs from the setup string. They are formatted
 * to the requested number of decimals, with digits beyond it cut rather than rounded, and returned
 * as "(x,y)(unit,unit2)".
 */
using PelreLin.DranoVel.IO;
using PelreLin.DIAStudio.SignalIO.Oscilloscope.XyViewSModifier;
using SciChart.Charting.ChartModifiers;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.RenderableSeries;
using System;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Data;

namespace PelreLin.DranoVel.SignalIO.ValueConverter
{
    /// <summary>
    /// PX 값을 XY Value 값으로 변환
    /// </summary>
    public class DistanceByXYPointConverter : IMultiValueConverter
    {
        /// <summary>
        /// 지정된 소숫점 자리 이하 숫자 값 버림
        /// </summary>
        /// <param name="number"></param>
        /// <param name="decimalPlaces"></param>
        /// <returns></returns>
        private string RoundDown(double number, int decimalPlaces)
        {
            // Works on the text form of the number and keeps the first decimalPlaces fractional
            // digits, padding with zeros. 3.14159 with 2 gives "3.14"; 2.5 with 3 gives "2.500".
            // Callers pass only values with a fractional part, so a '.' is expected in the string.
            string[] splitNumber = number.ToString().Split('.');

            char[] pt = splitNumber[1].ToCharArray();

            splitNumber[1] = "";

            for (int i = 0; i < decimalPlaces; i++)
            {
                splitNumber[1] += i < pt.Length ? pt[i].ToString() : "0";
            }

            return string.Join(".", splitNumber);
        }

        private Point GetNearestPoint(IDataSeries DataSeries, Point currentPoint)
        {
            // -1 marks "no distance yet", so the first point always becomes the initial candidate.
            double tempDistance = -1;
            int TargetIndex = 0;
            for (int index = 0; index < DataSeries.XValues.Count; index++)
            {
                object x = DataSeries.XValues[index];
                object y = DataSeries.YValues[index];

                // The distance is Euclidean, in the series' own values. The unboxing casts require
                // the series to hold double X and Y values.
                double tempValue = Math.Sqrt(Math.Pow(((double)x) - currentPoint.X, 2) + Math.Pow(((double)y) - currentPoint.Y, 2));

                if (tempDistance == -1)
                {
                    tempDistance = tempValue;
                    TargetIndex = index;
                }
                else
                {
                    // The comparison is strict, so on a tie the earliest index wins.
                    if (tempDistance > tempValue)
                    {
                        tempDistance = tempValue;
                        TargetIndex = index;
                    }
                }
            }

            // The series must be non-empty here; the caller checks its X count first.
            return new Point((double)DataSeries.XValues[TargetIndex], (double)DataSeries.YValues[TargetIndex]);
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any of the first three inputs still unset yields an empty string.
            if (values[0] == DependencyProperty.UnsetValue ||
                values[1] == DependencyProperty.UnsetValue ||
                values[2] == DependencyProperty.UnsetValue)
            {
                return "";
            }

            // The offsets are parsed as float and widened, so they carry float precision.
            double OffsetX = float.Parse(values[0].ToString());
            double OffsetY = float.Parse(values[1].ToString());

            if (values != null && values.Length >= 5)
            {
                if (values[4] != null && values[4] is ModifierGroup)
                {
                    // Expects the group's first child to be another ModifierGroup, whose first
                    // child is the cursor modifier that supplies CurrentPoint.
                    XyViewSCursorModifier firstModifier = ((ModifierGroup)(((ModifierGroup)values[4]).ChildModifiers).First()).ChildModifiers.First() as XyViewSCursorModifier;

                    var xAxisc = firstModifier.XAxis.GetCurrentCoordinateCalculator();
                    var yAxisc = firstModifier.YAxis.GetCurrentCoordinateCalculator();

                    //시리즈 가져오기
                    if (values[3] != null && values[3] is IRenderableSeries && ((IRenderableSeries)values[3]).DataSeries.XValues.Count > 0)
                    {
                        var renderableSeries = values[3] as IRenderableSeries;
                        var dataSeries = renderableSeries.DataSeries;


                        Point nearestPoint = GetNearestPoint(dataSeries, firstModifier.CurrentPoint);

                        OffsetX = nearestPoint.X;
                        // Only Y is truncated here; X is truncated a few lines later, so both end
                        // up whole numbers.
                        OffsetY = (int)nearestPoint.Y;
                    }
                }

                int pointX = (int)OffsetX;
                int pointY = (int)OffsetY;

                string[] valueStrings = values[2].ToString().Split(',');

                // Field 0 is the number of decimals. It is parsed before the length check, outside
                // the try.
                int rounddigit = int.Parse(valueStrings[0].ToString());

                // At least five fields are needed, so the count test further down always passes,
                // and field 6 is read. With five or six fields, that read throws, and the catch
                // returns null.
                if (valueStrings.Length < 5)
                {
                    return null;
                }

                try
                {
                    //Y축 미터단위
                    string MeterUnitY = valueStrings[3];

                    int ValueIndex = 4;

                    // Y축 Gain
                    float yAxisGain = 1;
                    // float.TryParse writes 0 to its out argument on failure, so a bad field
                    // yields 0, not the initial 1. The log call runs on success.
                    if (float.TryParse(valueStrings[1].ToString(), out yAxisGain))
                    {
                        LogService.Error("**************************** gan " + valueStrings[1]);
                    }

                    // Y축 Divide
                    float yAxisDivide = 1;
                    if (float.TryParse(valueStrings[2].ToString(), out yAxisDivide))
                    {
                        LogService.Error("**************************** div " + valueStrings[2]);
                    }

                    if (valueStrings.Count() > ValueIndex)
                    {
                        // X축 미터단위
                        string MeterUnitY2 = valueStrings[6];

                        //X축 Gain
                        float xAxisGain = 1f;
                        float xAxisGain2 = 1f;

                        if (float.TryParse(valueStrings[4].ToString(), out xAxisGain))
                        {
                            LogService.Error("**************************** gan1 " + valueStrings[4]);
                        }
                        if (float.TryParse(valueStrings[5].ToString(), out xAxisGain2))
                        {
                            LogService.Error("**************************** div1 " + valueStrings[5]);
                        }

                        string resultX; //플로트 값으로 나왔을 때 문자형식만큼 뒤에 0붙여줌.
                        string resultY;
                        // A whole result is padded with "F" formatting, so 4 with two decimals
                        // gives "4.00". Other results are cut by RoundDown.
                        if (((pointX * yAxisGain / yAxisDivide) % 1) == 0)
                        {
                            float num1 = (pointX * yAxisGain / yAxisDivide);
                            resultX = num1.ToString("F" + rounddigit.ToString());

                        }
                        else
                            resultX = RoundDown((double)(decimal)((pointX * yAxisGain / yAxisDivide)), rounddigit);


                        // The second gain/divide pair scales the Y coordinate, and its unit (field
                        // 6) is listed second.
                        if (((pointY * xAxisGain / xAxisGain2) % 1) == 0)
                        {
                            float num2 = (pointY * xAxisGain / xAxisGain2);
                            resultY = num2.ToString("F" + rounddigit.ToString());
                        }

                        else
                            resultY = RoundDown((double)(decimal)((pointY * xAxisGain / xAxisGain2)), rounddigit);

                        return "(" + resultX + "," + resultY + ")" + "(" + MeterUnitY + "," + MeterUnitY2 + ")";
                    }
                    else
                    {
                        if (((pointX * yAxisGain / yAxisDivide) % 1) == 0)
                        {
                            return "(" + (pointX * yAxisGain / yAxisDivide).ToString("F" + rounddigit.ToString()) + ")" + "(" + MeterUnitY + ")";
                        }
                        else
                        {
                            string result = RoundDown(((pointX * yAxisGain / yAxisDivide)), rounddigit);
                            return "(" + result + ")" + "(" + MeterUnitY + ")"; ;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure inside the try is logged as a frame trace, and the binding gets
                    // null.
                    LogService.Error(GetAllFootprints(ex));
                    return null;
                }
            }
            else
            {
                return null;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            // Only one-way conversion is supported.
            return null;
        }

        public string GetAllFootprints(Exception x)
        {
            // Frames without a line number are skipped, which leaves only frames with file and
            // line information. They are joined in order with "  -->  ".
            var st = new System.Diagnostics.StackTrace(x, true);
            var frames = st.GetFrames();
            var traceString = new StringBuilder();

            foreach (var frame in frames)
            {
                if (frame.GetFileLineNumber() < 1)
                    continue;

                traceString.Append("File: " + frame.GetFileName());
                traceString.Append(", Method:" + frame.GetMethod().Name);
                traceString.Append(", LineNumber: " + frame.GetFileLineNumber().ToString());
                traceString.Append("  -->  ");
            }

            return traceString.ToString();
        }
    }
}
