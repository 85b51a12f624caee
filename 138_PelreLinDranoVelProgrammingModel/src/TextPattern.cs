using System;
using System.Globalization;
using System.Text;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.UIFramework;
using GraphicDefition = PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// Shared text settings and localized tooltip names for the editor's drawn text.
    /// </summary>
    public static class TextPattern
    {
        /// <summary>
        /// Returns the localized tooltip name for contacts, coils and function-block triggers.
        /// Every other object type gets an empty string.
        /// </summary>
        public static string GetBlockTipValueString(GraphicDefition.OBJECT_TYPE objType)
        {
            string str = string.Empty;
            switch (objType)
            {
                case GraphicDefition.OBJECT_TYPE.OT_CONTACT:
                    str = UIFrameworkManager.LanguageManager.GetString("PRG_Contact");
                    break;
                case GraphicDefition.OBJECT_TYPE.OT_COIL:
                    str = UIFrameworkManager.LanguageManager.GetString("PRG_Coil");
                    break;
                case GraphicDefition.OBJECT_TYPE.OT_FB_TRIGGER:
                    str = UIFrameworkManager.LanguageManager.GetString("PRG_FBTrigger");
                    break;
            }
            return str;
        }

        /// <summary>
        /// A fixed en-US culture keeps text formatting and measurement the same whatever the user's
        /// regional settings are.
        /// </summary>
        public static CultureInfo Culture = new CultureInfo("en-US");
        /// <summary>
        /// Font sizes are in WPF device-independent units, where 1 unit is 1/96 inch.
        /// </summary>
        public static double TextHeight = 12;
        public static double BlockTextHeight = 9;
        public static double CommentTextHeight = 9;
        public static double CommentTooltipTextHeight = 11;
        public static double StdTextHeight = 10;
        public static FontFamily FontFamily = new FontFamily("Arial");
        
    }

}
