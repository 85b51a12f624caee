/*
 * Defines the shape of each wizard tree node: its child nodes, names, comment, tooltip and the
 * ApiInfo it stands for, which the tree view binds to and selects.
 */
namespace PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard
{
    using System.Collections.ObjectModel;

    public interface IInstructionWizardTreeNode
    {
        ObservableCollection<IInstructionWizardTreeNode> Children { get; set; }
        string Name { get; }
        string DisplayName { get; set; }
        string Comment { get; set; }
        string ToolTip { get; }
        ApiInfo ApiInfo { get; }
    }
}
