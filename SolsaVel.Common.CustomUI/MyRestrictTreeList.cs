using System;
using DevExpress.XtraTreeList;
using SolsaVel.Define.Enum;

namespace SolsaVel.Common.CustomUI
{
    /// <summary>
    /// The tree list of the configurator; the program tells it the theme it paints in.
    /// </summary>
    public class MyRestrictTreeList : TreeList
    {
        public static Func<EnvironmentSettingThemeStyle> GetThemeStyle { get; set; }

        /// <summary>Fits a column to its texts, then keeps that width; a list without that column yet
        /// (resized before its data source gives it columns) is left as it is.</summary>
        public void ColumnBestFitAndFixedWidth(int columnIndex)
        {
            if (columnIndex >= Columns.Count)
                return;
            var column = Columns[columnIndex];
            column.BestFit();
            column.OptionsColumn.FixedWidth = true;
        }
    }
}
