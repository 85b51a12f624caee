/*
 * Picks the editing template for a grid's set-value cell. Monitor rows whose type is an enum get
 * the combo-box editor, and every other row gets the text editor.
 */
namespace PelreLin.DranoVel.Programming.Modules.Document
{
    using System.Windows;
    using System.Windows.Controls;

    using PelreLin.DranoVel.Programming.Monitor.Model;

    using DevExpress.Xpf.Grid;

    public class SetValueDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate SetValueComboBoxEditTemplate { get; set; }

        public DataTemplate SetValueTextEditTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The item is taken to be a DevExpress EditGridCellData, whose RowData.Row holds the
            // bound row object.
            var comboCell = item as EditGridCellData;

            if (comboCell.RowData.Row is MonitorItem)
            {
                return
                    (comboCell.RowData.Row as MonitorItem).IsEnumType
                        ?
                        SetValueComboBoxEditTemplate
                        :
                        SetValueTextEditTemplate;
            }
            else
            {
                // Rows that are not MonitorItem instances fall back to free text entry.
                return
                    SetValueTextEditTemplate;
            }
        }
    }
}
