using DevExpress.Xpf.Core;
using DevExpress.Xpf.Editors;
using DevExpress.Xpf.Grid;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.DranoVel.Configuration.NetworkTopology.Designer
{
    /// <summary>
    /// Extends the selector and uses the properties to specify
    /// individual DataTemplates for rows and cells.
    /// </summary>
    public class GridCellTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets the cell data template textedit.
        /// </summary>
        /// <value>The cell data template textedit.</value>
        public DataTemplate ValueCellTemplateTextEdit { get; set; }

        /// <summary>
        /// Gets or sets the cell data template int textedit.
        /// </summary>
        /// <value>The cell data template int textedit.</value>
        public DataTemplate ValueCellTemplateIntTextEdit { get; set; }

        /// <summary>
        /// Gets or sets the cell data template string textedit. 
        /// </summary>
        public DataTemplate ValueCellTemplateTextStringEdit { get; set; }

        /// <summary>
        /// Gets or sets the cell data template combobox edit.
        /// </summary>
        /// <value>The cell data template combobox edit.</value>
        public DataTemplate ValueCellTemplateEnumComboBoxEdit { get; set; }

        /// <summary>
        /// Selects the template.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="container">The container.</param>
        /// <returns>DataTemplate.</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // TextEdit is the fallback for null items, for items that are not grid cell data and
            // for rows that are not DeviceParameter.
            var resultSelectedTemplate = ValueCellTemplateTextEdit;

            try
            {
                if (item != null)
                {
                    var cellData = item as EditGridCellData;

                    if (cellData != null && cellData.RowData != null)
                    {
                        var uRow = cellData.RowData.Row as DeviceParameter;

                        if (uRow != null)
                        {
                            if (uRow.TemplateType == ValueTemplateType.TextEdit)
                            {
                                resultSelectedTemplate = ValueCellTemplateTextEdit;
                                return resultSelectedTemplate;
                            }

                            if (uRow.TemplateType == ValueTemplateType.TextIntEdit)
                            {
                                resultSelectedTemplate = ValueCellTemplateIntTextEdit;
                                return resultSelectedTemplate;
                            }

                            if (uRow.TemplateType == ValueTemplateType.TextStringEdit)
                            {
                                resultSelectedTemplate = ValueCellTemplateTextStringEdit;
                                return resultSelectedTemplate;
                            }

                            // The view's XAML does not set this property, so ComboBoxEdit rows get
                            // a null template there.
                            if (uRow.TemplateType == ValueTemplateType.ComboBoxEdit)
                            {
                                resultSelectedTemplate = ValueCellTemplateEnumComboBoxEdit;
                                return resultSelectedTemplate;
                            }

                            // A known DeviceParameter with any other template type gets the
                            // integer editor, while non-DeviceParameter rows keep the plain
                            // TextEdit default.
                            resultSelectedTemplate = ValueCellTemplateIntTextEdit;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Rethrowing keeps the original stack, so the try/catch has no effect on behavior.
                throw;
            }

            return resultSelectedTemplate;
        }
    }
}
