/*
 * Picks the editor template for a DevExpress grid cell from the Type of the
 * TcTemperatureMonitorItem behind its row: an integer TextEdit or an enum ComboBoxEdit.
 * ATLampTemplateSelector returns its stop-lamp template for every item.
 */
using System;
using System.Windows;
using DevExpress.Xpf.Grid;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Tc.Function.Tool.TemperatureMonitor
{
    /// <summary>
    /// Enum "ValueTemplateType"為輸入型態
    /// </summary>
    public class GridCellTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Both templates are assigned by whoever creates the selector; if one is left unset,
        /// SelectTemplate returns null whenever that template is chosen.
        /// </summary>
        public DataTemplate ValueCellTemplateIntTextEdit { get; set; }
        public DataTemplate ValueCellTemplateEnumComboBoxEdit { get; set; }


        /// <summary>
        /// 依照Item.Type選擇View(整數輸入,Enum輸入...)
        /// </summary>
        /// <param name="item">object</param>
        /// <param name="container">DependencyObject</param>
        /// <returns>DataTemplate</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // This is the fallback when the item is not an EditGridCellData, has no RowData, or
            // its row is not a TcTemperatureMonitorItem; a null item also ends here.
            DataTemplate dataTemplate = ValueCellTemplateIntTextEdit;

            try
            {
                // The && chain stops at the first failed check, so RowData.Row is never read when
                // RowData is null.
                if (item is EditGridCellData &&
                ((EditGridCellData)item).RowData != null &&
                ((EditGridCellData)item).RowData.Row is TcTemperatureMonitorItem)
                {
                    TcTemperatureMonitorItem tcTemperatureMonitorItemData =
                        ((EditGridCellData)item).RowData.Row as TcTemperatureMonitorItem;
                    // Only ComboBoxEdit picks the enum template; TextIntEdit and every other Type
                    // value get the integer template.
                    switch (tcTemperatureMonitorItemData.Type)
                    {
                        // 整數輸入-TextEdit
                        case ValueTemplateType.TextIntEdit:
                            dataTemplate = ValueCellTemplateIntTextEdit;
                            break;
                        // ComboBoxEdit
                        case ValueTemplateType.ComboBoxEdit:
                            dataTemplate = ValueCellTemplateEnumComboBoxEdit;
                            break;

                        // 預設整數輸入-TextEdit
                        default:
                            dataTemplate = ValueCellTemplateIntTextEdit;
                            break;
                    }
                }
            }
            catch (Exception)
            {
                // The catch rethrows the same exception unchanged, so callers see it as if there
                // were no try block.
                throw;
            }

            return dataTemplate;
        }
    }

    public class ATLampTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ATStopLampTemplate { get; set; }
        public DataTemplate ATBlinkLampTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The item and container are not inspected, so every call returns ATStopLampTemplate.
            DataTemplate dataTemplate = ATStopLampTemplate;

            return dataTemplate;
        }
    }
}
