/*
 * Picks the cell template for a grid row's data-type column from the row's PlcDeviceChannel. When
 * the variable's type is editable, a combo template is chosen by its size unit; when it is not, a
 * plain text template is used.
 */
using System.Windows;
using System.Windows.Controls;

using DevExpress.Xpf.Grid;

namespace PelreLin.DranoVel.Plc.Function.Oscilloscope
{
    public class VariableDataTypeTemplateSelector : DataTemplateSelector
    {
        public DataTemplate comboxTemplate_X { get; set; }

        public DataTemplate comboxTemplate_W { get; set; }

        public DataTemplate comboxTemplate_XW { get; set; }

        public DataTemplate comboxTemplate_XD { get; set; }

        public DataTemplate textblockTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // The W template is the default. It stays in place for cells that are not
            // EditGridCellData, rows that are not PlcDeviceChannel, rows with no variable, and
            // size units other than the four listed.
            var content = comboxTemplate_W;

            if (item is EditGridCellData)
            {
                EditGridCellData rowItem = item as EditGridCellData;
                if (rowItem.RowData.Row is PlcDeviceChannel)
                {
                    PlcDeviceChannel row = rowItem.RowData.Row as PlcDeviceChannel;
                    if (row != null && row.VariableItem != null)
                    {
                        if (row.VariableItem.IsTypeEnabled)
                        {
                            // Matching is exact and case-sensitive: a SizeUnit of "XD" yields
                            // comboxTemplate_XD, while "xd" falls through to the W default.
                            switch (row.VariableItem.SizeUnit)
                            {
                                case "X":
                                    content = comboxTemplate_X;
                                    break;
                                case "W":
                                    content = comboxTemplate_W;
                                    break;
                                case "XW":
                                    content = comboxTemplate_XW;
                                    break;
                                case "XD":
                                    content = comboxTemplate_XD;
                                    break;
                            }
                        }
                        else
                        {
                            content = textblockTemplate;
                        }

                    }
                }
            }

            return content;
        }
    }
}
