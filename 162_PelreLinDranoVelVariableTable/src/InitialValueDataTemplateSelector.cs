/*
 * Chooses the grid cell editor template for an initial value. Enum-derived types and the BOOL
 * elementary type get a combo box, and every other type gets a text editor.
 */
namespace PelreLin.DranoVel.VariableTable
{
    using PelreLin.DranoVel.Tag.Type;
    using DevExpress.Xpf.Grid;
    using System.Windows;
    using System.Windows.Controls;

    public class InitialValueDataTemplateSelector : DataTemplateSelector
    {
        public DataTemplate InitialEnumValueComboBoxEditTemplate
        {
            get;set;
        }

        public DataTemplate InitialBoolValueComboBoxEditTemplate
        {
            get; set;
        }

        public DataTemplate InitialValueTextEditTemplate
        {
            get; set;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var editGridCellData = item as EditGridCellData;
            if (editGridCellData.RowData.Row is VariableModel)
            {
                VariableModel variable = editGridCellData.RowData.Row as VariableModel;
                // Derived types are resolved through ReturnDataType. Only a resolved type whose
                // base is EnumType gets the enum combo box; every other derived type falls through
                // to the text template at the end.
                if (variable.Variable.DataType is DerivedType)
                {
                    var dataType = variable.ReturnDataType(variable.Variable.DataType as DerivedType);
                    if (dataType != null && dataType.BaseType is EnumType)
                    {
                        return this.InitialEnumValueComboBoxEditTemplate;
                    }
                }
                else
                {
                    // A non-derived type gets the bool combo box only when it is the BOOL
                    // elementary type. Arrays and other elementary types use the text editor.
                    if (variable.Variable.DataType is ElementaryType && (variable.Variable.DataType as ElementaryType).DataType == ElementaryDataType.BOOL)
                    {
                        return this.InitialBoolValueComboBoxEditTemplate;
                    }
                    else
                    {
                        return this.InitialValueTextEditTemplate;
                    }
                }
            }

            return this.InitialValueTextEditTemplate;
        }
    }
}
