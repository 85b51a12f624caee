/*
 * Holds the shared palette for the programming editor as public static SolidColorBrush fields on
 * one static class, grouped by the canvas feature they paint: network and block state, online
 * value display, editors, candidates, search highlight, module and function block items, area
 * selection, hit arrows and monitored symbols. Each field is created once, when the class is first
 * used. The same brush instance is then handed to every caller, so changing a brush's Color
 * repaints every element that uses it, while reassigning a field only affects code that reads it
 * afterwards.
 */
using System;
using System.Globalization;
using System.Text;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.UIFramework;
using GraphicDefition = PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    public static class ColorPattern
    {
        /// <summary>
        /// None of these brushes is frozen, so each stays mutable and, in WPF, tied to the thread
        /// that first touched ColorPattern; using one on another thread throws.
        /// </summary>
        public static SolidColorBrush ActiveNetworkBackground = new SolidColorBrush(Colors.LightGray);
        public static SolidColorBrush ActiveToolTip = new SolidColorBrush(Colors.LightYellow);
        public static SolidColorBrush ActiveToolTipBorder = new SolidColorBrush(Colors.LightGray);
        
        //Block.
        public static SolidColorBrush ActiveBlock = new SolidColorBrush(Colors.LightYellow);
        /// <summary>
        /// Inactive states use Transparent rather than no brush, so the shape paints nothing yet,
        /// as a WPF background or fill, its area still takes mouse hits.
        /// </summary>
        public static SolidColorBrush InactiveBlock = new SolidColorBrush(Colors.Transparent);
        public static SolidColorBrush InactiveCoil = new SolidColorBrush(Colors.Transparent);

        public static SolidColorBrush ActiveText = new SolidColorBrush(Colors.Black);
        public static SolidColorBrush InactiveText = new SolidColorBrush(Colors.Gray);

        //Online Editor
        public static SolidColorBrush OnlineEditorBorder = new SolidColorBrush(Colors.DimGray);

        //Boolean, Value
        public static SolidColorBrush OnlineBooleanEditor = new SolidColorBrush(Colors.LightGray);
        public static SolidColorBrush OnlineActiveBoolean = new SolidColorBrush(Colors.White);
        public static SolidColorBrush OnlineActiveValue = new SolidColorBrush(Colors.Black);

        public static SolidColorBrush OnlineTrueState = new SolidColorBrush(Colors.Blue);
        public static SolidColorBrush OnlineFalseState = new SolidColorBrush(Colors.Black);        
        public static SolidColorBrush OnlineValueState = new SolidColorBrush(Colors.LightSkyBlue);

        //For block edit border
        public static SolidColorBrush ActiveEditor = new SolidColorBrush(Colors.LightYellow);
        public static SolidColorBrush InactiveState = new SolidColorBrush(Colors.Transparent);

        public static SolidColorBrush InactiveEditor = new SolidColorBrush(Colors.LightGray);
        /// <summary>
        /// Alpha 80 of 255 makes the hover overlay about 31% opaque dark gray, so the editor
        /// beneath still shows through.
        /// </summary>
        public static SolidColorBrush HoverEditor = new SolidColorBrush(Color.FromArgb(80, 64, 64, 64));        

        //for candidate
        public static SolidColorBrush ActiveShape = new SolidColorBrush(Colors.Transparent);

        //candidate for online
        public static SolidColorBrush OnlineStroke = new SolidColorBrush(Colors.Red);
        /// <summary>
        /// Online and candidate strokes switch between Red and Transparent, so hiding an outline is
        /// a brush swap that leaves the layout unchanged.
        /// </summary>
        public static SolidColorBrush OfflineStroke = new SolidColorBrush(Colors.Transparent);
        public static SolidColorBrush CandidateVisibleStroke = new SolidColorBrush(Colors.Red);
        public static SolidColorBrush CandidateStroke = new SolidColorBrush(Colors.Transparent);

        //Search Highlight
        public static SolidColorBrush OnlineState = new SolidColorBrush(Colors.LightGreen);
        public static SolidColorBrush OfflineState = new SolidColorBrush(Colors.Transparent);

        //for common network state
        public static SolidColorBrush ActiveBorder = new SolidColorBrush(Colors.Gray);
        public static SolidColorBrush InactiveBorder = new SolidColorBrush(Colors.Transparent);
        public static SolidColorBrush ActiveLine = new SolidColorBrush(Colors.Gray);


        // For module editor
        //expanded item color
        public static SolidColorBrush EnabledText = new SolidColorBrush(Colors.Black);
        public static SolidColorBrush DisabledText = new SolidColorBrush(Colors.DarkGreen);
        public static SolidColorBrush EnabledStroke = new SolidColorBrush(Colors.Black);
        public static SolidColorBrush DisabledStroke = new SolidColorBrush(Colors.DarkGreen);
        
        //Function block
        public static SolidColorBrush SelectedDisabledItem = new SolidColorBrush(Colors.DarkGray);
        public static SolidColorBrush UnSelectedDisabledItem = new SolidColorBrush(Colors.Gray);

        //edit array
        public static SolidColorBrush AreaSelectionBackground = new SolidColorBrush(Color.FromArgb(30, 0, 0, 255));
        public static SolidColorBrush AreaSelectionStrock = new SolidColorBrush(Colors.Transparent);
        
        //Hit Arrow
        public static SolidColorBrush HitArrowStrock = new SolidColorBrush(Colors.Black);
        public static SolidColorBrush HitArrowFillHighlight = new SolidColorBrush(Colors.Lime);
        public static SolidColorBrush HitArrowFill = new SolidColorBrush(Colors.LightSteelBlue);
       
        //Monitored symbol
        public static SolidColorBrush MonitoredStroke = new SolidColorBrush(Colors.Black);
        /// <summary>
        /// FromRgb sets alpha to 255, so this fill is fully opaque, unlike the ARGB brushes above.
        /// </summary>
        public static SolidColorBrush MonitoredFill = new SolidColorBrush(Color.FromRgb(195, 195, 195));
    }
}
