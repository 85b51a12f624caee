/*
 * Represents one search hit in program code, adding to FindResultInfo the program location, view
 * manager type, element type, type name and block name of the hit. The extension method compares
 * two hits by the last parenthesized number pair in their inherited TargetPosition text, so a list
 * of hits can be sorted by that pair.
 */
using PelreLin.DranoVel.UIFramework.Modules.SearchResults;
using System;using System.Collections.Generic;
using System.Linq;
using System.Text;using System.Text.RegularExpressions;

namespace PelreLin.DranoVel.Programming.Utility.Debug
{
    /// <summary>
    ///尋找結果訊息
    /// </summary>
    public class ProgrammingFindResultInfo : FindResultInfo
    {
        #region PROPERTIES
        public ProgrammingViewManagerType ProgrammingViewManagerType { get; set; }

        public ProgramLocation ProgramLocation { get; set; }

        public ElementType ElementType { get; set; }

        public String TypeName { get; set; }

        public string BlockName { get; set; }
        #endregion

        #region Construct
        public ProgrammingFindResultInfo(ProgramLocation programLocation, string position, string content, object toolTip) :
            base(position, content, toolTip, null)
        {
            // This constructor passes no double-click action to the base.
            this.ProgramLocation = programLocation;
        }

        public ProgrammingFindResultInfo(string position, string content, object toolTip, Action doubleClick) :
           base(position, content, toolTip, doubleClick)
        {
        }

        /// <summary>
        /// A hit whose whole text is its content, with no separate position; the caller sets
        /// ProgramLocation.
        /// </summary>
        public ProgrammingFindResultInfo(string content) :
           base(string.Empty, content, null, null)
        {
        }
        #endregion
    }
    public static class ProgrammingFindResultInfoExtensions
    {
        public static int SortFindReplaceInfoByLocation(this ProgrammingFindResultInfo item1, ProgrammingFindResultInfo item2)
        {
            // Either position blank gives 0, so such a hit compares equal to everything.
            if (string.IsNullOrWhiteSpace(item1.TargetPosition) || string.IsNullOrWhiteSpace(item2.TargetPosition))
            {
                return 0;
            }

            int item1Position1 = -1;
            int item1Position2 = -1;
            int item2Position1 = -1;
            int item2Position2 = -1;

            // LastIndexOf picks the last parenthesized group; for "Net 2 (12, 3)" the text between
            // is "12, 3", giving 12 and 3.
            int idx1 = item1.TargetPosition.LastIndexOf("(");
            int idx2 = item1.TargetPosition.LastIndexOf(")");

            string strPosition = "";

            // If item1 has no "(" before its last ")", the method skips straight to 0 without
            // looking at item2.
            if (idx1 < idx2)
            {
                strPosition = item1.TargetPosition.Substring(idx1 + 1, idx2 - idx1 - 1).Trim();

                if (strPosition.Contains(","))
                {
                    string[] strPositions = strPosition.Split(',');

                    // Only exactly two parts are parsed; otherwise both numbers stay -1. A part
                    // that is not an integer becomes 0, because int.TryParse writes 0 on failure.
                    if (strPositions != null && strPositions.Length == 2)
                    {
                        int.TryParse(strPositions[0], out item1Position1);
                        int.TryParse(strPositions[1], out item1Position2);
                    }
                }

                idx1 = item2.TargetPosition.LastIndexOf("(");
                idx2 = item2.TargetPosition.LastIndexOf(")");
                // An item2 without a usable pair keeps -1 for both numbers, so it sorts before any
                // item1 whose numbers are 0 or more.
                strPosition = idx1 < idx2 ? item2.TargetPosition.Substring(idx1 + 1, idx2 - idx1 - 1).Trim() : "";

                if (strPosition.Contains(","))
                {
                    string[] strPositions = strPosition.Split(',');

                    if (strPositions != null && strPositions.Length == 2)
                    {
                        int.TryParse(strPositions[0], out item2Position1);
                        int.TryParse(strPositions[1], out item2Position2);
                    }
                }

                // The second number is the primary key and the first breaks ties: (5, 2) comes
                // before (1, 3), and (1, 3) before (4, 3).
                if (item1Position2 < item2Position2)
                {
                    return -1;
                }

                if (item1Position2 == item2Position2)
                {
                    if (item1Position1 < item2Position1)
                    {
                        return -1;
                    }
                    else if (item1Position1 == item2Position1)
                    {
                        return 0;
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    return 1;
                }
            }

            return 0;
        }
    }
}
