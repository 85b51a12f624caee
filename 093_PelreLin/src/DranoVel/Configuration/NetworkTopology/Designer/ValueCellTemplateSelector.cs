using PelreLin.DranoVel.DevExpressExtension.Grid;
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
    internal class ValueCellTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets or sets the value cell template readonly text.
        /// </summary>
        /// <value>The value cell template readonly text.</value>
        public DataTemplate ValueCellTemplateTextReadonly { get; set; }

        /// <summary>
        /// Gets or sets the value cell template textedit.
        /// </summary>
        /// <value>The value cell template textedit.</value>
        public DataTemplate ValueCellTemplateTextEdit { get; set; }

        /// <summary>
        /// Gets or sets the value cell template IPAddress textedit.
        /// </summary>
        public DataTemplate ValueCellTemplateIPAddressTextEdit { get; set; }

        /// <summary>
        /// Gets or sets the value cell template ipconfigured type combobox edit.
        /// </summary>
        /// <value>The value cell template ipconfigured type combobox edit.</value>
        public DataTemplate ValueCellTemplateIPConfiguredTypeComboBoxEdit { get; set; }

        /// <summary>
        /// Gets or sets the cell data template DLRSupervisor mode combobox edit.
        /// </summary>
        /// <value>The cell data template DLRSupervisor mode combobox edit.</value>
        public DataTemplate ValueCellTemplateDLRSupervisorModeComboBoxEdit { get; set; }

        /// <summary>
        /// Gets or sets the value cell template rapid fault detected buttonedit.
        /// </summary>
        /// <value>The value cell template rapid fault detected buttonedit.</value>
        public DataTemplate ValueCellTemplateRapidFaultDetectedButtonEdit { get; set; }

        /// <summary>
        /// Gets or sets the value cell template fault detected buttonedit.
        /// </summary>
        /// <value>The value cell template fault detected buttonedit.</value>
        public DataTemplate ValueCellTemplateFaultDetectedButtonEdit { get; set; }

        /// <summary>
        /// Selects the template.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="container">The container.</param>
        /// <returns>DataTemplate.</returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // TextEdit is the default for null items, for rows that are not EIPParameterItem and
            // for unknown template types.
            var resultSelectedTemplate = ValueCellTemplateTextEdit;

            // Any exception is swallowed and the template chosen so far, TextEdit by default, is
            // returned.
            try
            {
                if (item != null)
                {
                    var cellData = item as EditGridCellData;

                    if (cellData != null && cellData.RowData != null)
                    {
                        var uRow = cellData.RowData.Row as EIPParameterItem;

                        if (uRow != null)
                        {
                            // Each SelectTemplateType maps to one template property. A property
                            // left unset in XAML returns null for its rows, so the cell shows no
                            // template instead of falling back to TextEdit.
                            if (uRow.SelectTemplateType == SelectTemplateType.TextReadonly)
                            {
                                resultSelectedTemplate = ValueCellTemplateTextReadonly;
                                return resultSelectedTemplate;
                            }
                            else if (uRow.SelectTemplateType == SelectTemplateType.TextEdit)
                            {
                                resultSelectedTemplate = ValueCellTemplateTextEdit;
                                return resultSelectedTemplate;
                            }
                            else if (uRow.SelectTemplateType == SelectTemplateType.IPAddressTextEdit)
                            {
                                resultSelectedTemplate = ValueCellTemplateIPAddressTextEdit;
                                return resultSelectedTemplate;
                            }
                            else if (uRow.SelectTemplateType == SelectTemplateType.IPConfiguredTypeComboBoxEdit)
                            {
                                resultSelectedTemplate = ValueCellTemplateIPConfiguredTypeComboBoxEdit;
                                return resultSelectedTemplate;
                            }
                            else if (uRow.SelectTemplateType == SelectTemplateType.DLRSupervisorModeComboBoxEdit)
                            {
                                resultSelectedTemplate = ValueCellTemplateDLRSupervisorModeComboBoxEdit;
                                return resultSelectedTemplate;
                            }
                            else if (uRow.SelectTemplateType == SelectTemplateType.RapidFaultDetectedButtonEdit)
                            {
                                resultSelectedTemplate = ValueCellTemplateRapidFaultDetectedButtonEdit;
                                return resultSelectedTemplate;
                            }
                            else if (uRow.SelectTemplateType == SelectTemplateType.FaultDetectedButtonEdit)
                            {
                                resultSelectedTemplate = ValueCellTemplateFaultDetectedButtonEdit;
                                return resultSelectedTemplate;
                            }
                            else
                            {
                                // Template types not listed above are edited as plain text.
                                resultSelectedTemplate = ValueCellTemplateTextEdit;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return resultSelectedTemplate;
        }
    }
}
