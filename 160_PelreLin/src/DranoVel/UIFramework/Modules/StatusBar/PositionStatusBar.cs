/*
 * Shows a row and column position by rebuilding DisplayName whenever Row, Column or IsCoordinate
 * is set, or when ReloadDisplayName is called; the text is either a coordinate pair or a localized
 * row and column phrase.
 */
using PelreLin.DranoVel.UIFramework.Globalization;
using System.ComponentModel;
using System.Text;

namespace PelreLin.DranoVel.UIFramework.Modules.StatusBar
{
    /// <summary>
    /// 行列显示项
    /// </summary>
    public class PositionStatusBar : StatusBarItem
    {

        #region 属性

        /// <summary>
        /// 是否以坐标形式显示
        /// </summary>
        public bool IsCoordinate
        {
            get { return GetProperty(() => IsCoordinate); }
            // Each setter stores the value and then regenerates the text, so setting Row and then
            // Column rebuilds DisplayName twice.
            set { SetProperty(() => IsCoordinate, value); ChangeText(); }
        }

        /// <summary>
        /// 行数
        /// </summary>
        public int Row
        {
            get { return GetProperty(() => Row); }
            set { SetProperty(() => Row, value); ChangeText(); }
        }

        /// <summary>
        /// 列数
        /// </summary>
        public int Column
        {
            get { return GetProperty(() => Column); }
            set { SetProperty(() => Column, value); ChangeText(); }
        }

        #endregion 属性

        /// <summary>
        /// 构造函数
        /// </summary>
        public PositionStatusBar()
        {
            // This assignment already runs ChangeText, so an ILanguageManager must be resolvable
            // through the IoC container when the item is constructed.
            this.IsCoordinate = false;
        }

        protected override void ReloadDisplayName()
        {
            ChangeText();
        }
        /// <summary>
        /// 改变表示内容
        /// </summary>
        private void ChangeText()
        {
            ILanguageManager LanguageManager = Caliburn.Micro.IoC.Get<ILanguageManager>();
            if (this.IsCoordinate)
            {
                // Row 3 and Column 7 give ( 3, 7 ) here; the else branch gives 3, the EPT_ROW
                // string, a comma, then 7 and the EPT_COLUMN string.
                this.DisplayName = "( " + Row.ToString() + ", " + Column.ToString() + " )";
            }
            else
            {
                this.DisplayName = Row.ToString() + " " + LanguageManager.GetString("EPT_ROW") + ", " + Column.ToString() + " " + LanguageManager.GetString("EPT_COLUMN");
            }
        }
    }
}
