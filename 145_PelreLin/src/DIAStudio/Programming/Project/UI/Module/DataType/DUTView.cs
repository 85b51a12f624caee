using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DIAStudio.Programming.Checker.Dut;
using PelreLin.DIAStudio.Programming.Checker.KeyWord;
using PelreLin.DIAStudio.Tag;
using PelreLin.DIAStudio.Tag.Parser;
using PelreLin.DIAStudio.Tag.Type;

namespace PelreLin.DIAStudio.Programming.Project.UI.Module.DataType
{
    /// <summary>
    /// Interaction logic for DUTView.xaml
    /// </summary>
    public partial class DUTView : UserControl
    {
        public DUTView(Tag.DataType dut, ProgrammingProject project, IEnumerable<BaseType> baseTypeList, KeyWordManager keyWordManager, VarTypeParser varTypeParser, DutBuilder dutBuilder)
        {
            InitializeComponent();
            this.DataContext = new DUTViewModel(dut, project, baseTypeList, keyWordManager, varTypeParser, dutBuilder);
        }
    }
}
