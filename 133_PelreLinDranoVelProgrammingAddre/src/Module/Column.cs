/*
 * Describes one grid column: field name, width, cell binding and header text. The address usage
 * grid view model fills these in.
 */
using System.Windows.Data;

namespace PelreLin.DranoVel.Programming.Address.View.Module
{
    public class Column
    {
        public string FieldName { get; set; }

        public object Width { get; set; }

        public BindingBase Binding { get; set; }

        public string Header { get; set; }
    }
}
