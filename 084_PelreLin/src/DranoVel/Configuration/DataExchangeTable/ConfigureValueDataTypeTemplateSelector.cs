/*
 * Picks the editor template for a configuration-value cell in a DevExpress grid. When the item is
 * an EditGridCellData whose row is a Configure, the row's IsComboStyle flag decides between the
 * combo-box and the text-edit template. Other grid cells get the text-edit template, and anything
 * that is not a grid cell goes to the base selector.
 */
namespace PelreLin.DranoVel.Configuration.DataExchangeTable
{
    using System.Windows;
    using System.Windows.Controls;
    using PelreLin.DranoVel.Configuration.DataExchangeTable.EIP;
    using DevExpress.Xpf.Grid;

    /// <summary>
    /// DataTypeTemplateSelector
    /// </summary>
    public class ConfigureValueDataTypeTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// 取得或設定ConfigValue_文字方塊編輯控制項範本
        /// </summary>
        public DataTemplate ConfigValue_TextEditTemplate
        {
            get;
            set;
        }

        /// <summary>
        /// 取得或設定ConfigValue_組合方塊編輯控制項範本
        /// </summary>
        public DataTemplate ConfigValue_ComboxEditTemplate
        {
            get;
            set;
        }

        /// <summary>
        /// 選擇範本。
        /// </summary>
        /// <param name="item">範本載入的項目。</param>
        /// <param name="container">初始容器。</param>
        /// <returns>適用於指定項目的範本。</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Text editing is the fallback, so a grid cell whose row is not a Configure still gets
            // the text-edit template.
            var defaultTemplate = this.ConfigValue_TextEditTemplate;
            if (item is EditGridCellData)
            {
                var itemA = item as EditGridCellData;
                if (itemA?.RowData.Row is Configure)
                {
                    // Only an IsComboStyle of true selects the combo-box template; any other
                    // result keeps the text editor.
                    if ((itemA.RowData.Row as Configure)?.IsComboStyle == true)
                    {
                        defaultTemplate = this.ConfigValue_ComboxEditTemplate;
                    }
                    else
                    {
                        defaultTemplate = this.ConfigValue_TextEditTemplate;
                    }
                }

                return defaultTemplate;
            }

            return base.SelectTemplate(item, container);
        }
    }
}
