/*
 * Maps each fieldbus type to a fixed ARGB color string and converts between fieldbus types and WPF
 * brushes in both directions. The static constructor fills the dictionary with five entries and
 * creates the shared BrushConverter before any method can run. Both conversions parse the stored
 * strings with that converter, so each call produces a new brush object.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using PelreLin.DranoVel.ProjectFile.Latest;

namespace PelreLin.DranoVel.Configuration.CommonModel
{
    public static class FieldbusColorManager
    {
        /// <summary>
        /// Fieldbus && Mapped Color dictionary
        /// </summary>
        public static Dictionary<FieldbusType, string> FieldbusMappedColorDic { get; private set; }

        private static BrushConverter BrushConverter { get; set; }

        static FieldbusColorManager()
        {
            if (FieldbusMappedColorDic == null)
            {
                FieldbusMappedColorDic = new Dictionary<FieldbusType, string>();
                FieldbusMappedColorDic.Add(FieldbusType.CANopen, "#FF008800");
                FieldbusMappedColorDic.Add(FieldbusType.EtherNetIP, "#FFFF0000");
                FieldbusMappedColorDic.Add(FieldbusType.Modbus, "#FF0000FF");
                FieldbusMappedColorDic.Add(FieldbusType.ProfiBus, "#FFFF00FF");
                FieldbusMappedColorDic.Add(FieldbusType.Ethernet, "#FF00BFFF");
            }

            BrushConverter = new BrushConverter();
        }

        /// <summary>
        /// Get color from fieldbustype
        /// </summary>
        /// <param name="curFieldbus">fieldbus type</param>
        /// <returns>brush color</returns>
        public static Brush GetColorFromFieldbus(FieldbusType curFieldbus)
        {
            // A fieldbus type without an entry makes the indexer throw KeyNotFoundException.
            return (Brush)BrushConverter.ConvertFromString(FieldbusMappedColorDic[curFieldbus]);
        }

        /// <summary>
        /// Get fieldbustype from brush color
        /// </summary>
        /// <param name="brushPara">brush</param>
        /// <returns>fieldbus type</returns>
        public static FieldbusType GetFieldbusTypeFromColor(Brush brushPara)
        {
            FieldbusType? fieldbusType = null;
            SolidColorBrush brush = brushPara as SolidColorBrush;
            foreach (var fielBusColorItem in FieldbusMappedColorDic)
            {
                SolidColorBrush fielbusBrush = (SolidColorBrush)BrushConverter.ConvertFromString(fielBusColorItem.Value);
                // Only Color and Opacity are compared, and the first matching entry wins. A brush
                // that is not a SolidColorBrush leaves brush null, so this comparison throws. If
                // no entry matches, reading Value below throws InvalidOperationException.
                if (fielbusBrush.Color == brush.Color && fielbusBrush.Opacity == brush.Opacity)
                {
                    fieldbusType = fielBusColorItem.Key;
                    break;
                }
            }

            return fieldbusType.Value;
        }
    }
}
