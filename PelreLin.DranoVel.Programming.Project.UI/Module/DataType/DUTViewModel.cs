using System.Collections.Generic;
using System.Windows.Controls;
using PelreLin.DranoVel.Programming.Checker.Dut;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.TextEditor;
using PelreLin.DranoVel.Programming.UI.Utility.Layout;
using PelreLin.DranoVel.Tag.Parser;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.DataType
{
    /// <summary>
    /// Document tab of a data type: the type is edited as text in a DutTextViewModel editor
    /// (TextualEditor); ViewStatus tells whether the text or the table is shown.
    /// </summary>
    public class DUTViewModel : DeviceDocumentPanelViewModel
    {
        public DUTViewModel(Tag.DataType dut, ProgrammingProject project, IEnumerable<BaseType> baseTypeList, KeyWordManager keyWordManager, VarTypeParser varTypeParser, DutBuilder dutBuilder)
        {
            Dut = dut;
            var textViewModel = new DutTextViewModel(dut, baseTypeList, dutBuilder, project, keyWordManager);
            TextualEditor = new UserControl { DataContext = textViewModel, Content = textViewModel.TextEditorView };
            EditableObject = dut;
            ContentId = dut.GlobalId;
            DisplayName = dut.Name;
        }

        public Tag.DataType Dut { get; }

        /// <summary>The text editor of the type; its DataContext is the DutTextViewModel.</summary>
        public UserControl TextualEditor { get; }

        public ViewType ViewStatus
        {
            get { return GetProperty(() => ViewStatus); }
            set { SetProperty(() => ViewStatus, value); }
        }
    }
}
