using System.Windows.Controls;
using System.Windows.Data;

namespace PelreLin.DranoVel.Security.UI.Views
{
    /// <summary>A security tab: its panels (the view models of the given properties) over the description of what the pointer is on.</summary>
    public abstract class SecurityTabView : UserControl
    {
        protected SecurityTabView(params string[] panelPaths)
        {
            var panel = new StackPanel();
            foreach (string path in panelPaths)
            {
                var content = new ContentControl();
                content.SetBinding(ContentProperty, new Binding(path));
                panel.Children.Add(content);
            }
            var description = new TextBlock { TextWrapping = System.Windows.TextWrapping.Wrap };
            description.SetBinding(TextBlock.TextProperty, new Binding("Description"));
            panel.Children.Add(description);
            Content = panel;
        }
    }

    public class IdSecurityView : SecurityTabView
    {
        public IdSecurityView() : base("ProgramIdVM", "PlcIdVM")
        {
        }
    }

    public class PasswordSecurityView : SecurityTabView
    {
        public PasswordSecurityView() : base("PlcPasswordVM", "PlcProgramPasswordVM")
        {
        }
    }

    public class SubroutinePasswordSecurityView : SecurityTabView
    {
        public SubroutinePasswordSecurityView() : base("SubroutinePasswordVM")
        {
        }
    }

    public class ProgramUploadDisableView : SecurityTabView
    {
        public ProgramUploadDisableView() : base()
        {
        }
    }
}
