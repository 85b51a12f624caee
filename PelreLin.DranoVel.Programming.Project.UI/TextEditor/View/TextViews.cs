using System.Windows.Controls;

namespace PelreLin.DranoVel.Programming.TextEditor.View
{
    /// <summary>Instruction list editor: the text editor of its ILViewModel.</summary>
    public class ILView : UserControl
    {
        public ILView()
        {
            var vm = new ILViewModel();
            DataContext = vm;
            Content = vm.TextEditorView;
        }
    }

    /// <summary>LUA editor: the text editor of its LUAViewModel.</summary>
    public class LUAView : UserControl
    {
        public LUAView()
        {
            var vm = new LUAViewModel();
            DataContext = vm;
            Content = vm.TextEditorView;
        }
    }

    /// <summary>MSM editor: the text editor of its MSMViewModel.</summary>
    public class MSMView : UserControl
    {
        public MSMView()
        {
            var vm = new MSMViewModel();
            DataContext = vm;
            Content = vm.TextEditorView;
        }
    }
}
