using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.GraphicLangModel;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// Inline text of a block (an ST expression inside a ladder network).
    /// </summary>
    public class ObjInlineText : ObjectTextBase
    {
        /// <summary>
        /// Where the cursor of the inline editor stands: the text offset, the selected length and
        /// the line.
        /// </summary>
        public int ActiveTextOffset { get; set; }
        public int ActiveTextLength { get; set; }
        public int ActiveLineNumber { get; set; }

        /// <summary>
        /// The display format, size and allowed formats of the values shown at each text offset
        /// while monitoring.
        /// </summary>
        public Dictionary<int, Tuple<PelreLin.DranoVel.Programming.Utility.Conversion.DisplayFormat, PelreLin.DranoVel.Programming.Utility.Conversion.DisplayBit, List<PelreLin.DranoVel.Programming.Utility.Conversion.DisplayFormat>>> OffsetDisplayFormatDic { get; set; }

        public ObjInlineText(Dictionary<int, System.Drawing.Color> colors, long id, string text, bool isEnable)
            : base(colors, id, text, isEnable)
        {
        }
    }
}
