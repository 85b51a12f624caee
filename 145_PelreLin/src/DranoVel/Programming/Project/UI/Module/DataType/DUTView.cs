/*
 * Hosts the editor view for an existing data unit type by creating its DUTViewModel from the given
 * type, project, base types, keyword manager, parser and builder, and setting it as the
 * DataContext.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Programming.Checker.Dut;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.DataType
{
    /// <summary>
    /// Interaction logic for DUTView.xaml
    /// </summary>
    public partial class DUTView : UserControl
    {
        public DUTView(Tag.DataType dut, ProgrammingProject project, IEnumerable<BaseType> baseTypeList, KeyWordManager keyWordManager, VarTypeParser varTypeParser, DutBuilder dutBuilder)
        {
            InitializeComponent();
            // DataContext is assigned after InitializeComponent, so bindings declared in the
            // view's markup resolve against this view model.
            this.DataContext = new DUTViewModel(dut, project, baseTypeList, keyWordManager, varTypeParser, dutBuilder);
        }
    }
}
