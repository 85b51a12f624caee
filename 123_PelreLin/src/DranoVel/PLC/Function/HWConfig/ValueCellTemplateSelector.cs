/*
 * Picks the editor template for a grid value cell: rows whose RegisterDataInfo type is BOOL get
 * the button-edit template, and every other case, including unrecognised items or any exception,
 * falls back to the text-edit template.
 */
using DevExpress.Xpf.Diagram;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Plc.Function.HWConfig
{
    class ValueCellTemplateSelector : DataTemplateSelector
    {
        public DataTemplate BoolValueCellTemplateButtonEdit { get; set; }
        public DataTemplate NonBoolValueCellTemplateTextEdit { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The text template is set first, so every early exit and the catch return it.
            DataTemplate selectedTemplate = NonBoolValueCellTemplateTextEdit;

            try
            {
                if (item != null)
                {
                    // Only DevExpress grid cell data carries a row here; any other item keeps the
                    // default.
                    var cellData = item as DevExpress.Xpf.Grid.EditGridCellData;

                    if (cellData != null && cellData.RowData != null)
                    {
                        var rowData = cellData.RowData;
                        var item_info = rowData.Row as RegisterDataInfo;
                        if (item_info != null)
                        {
                            // Upper-casing lets "bool" and "Bool" match as well; a null Type
                            // throws here, and the catch keeps the text template.
                            if (item_info.Type.ToUpper() == "BOOL")
                            {
                                selectedTemplate = BoolValueCellTemplateButtonEdit;
                            }
                            else
                            {
                                selectedTemplate = NonBoolValueCellTemplateTextEdit;
                            }
                        } 
                    }
                }
            }
            catch (Exception)
            {
            }

            return selectedTemplate;
        }
    }
}
