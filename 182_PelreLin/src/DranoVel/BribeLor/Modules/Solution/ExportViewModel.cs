using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Modules.General;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.BribeLor.Modules.Solution
{
    /// <summary>
    /// Export to a .export file: the project tree copied into nodes to be checked (checking a node
    /// checks its children), and the password that the file is encrypted with.
    /// </summary>
    public class ExportViewModel : ViewModelBase
    {
        public ExportViewModel(ITreeViewManager treeViewManager)
        {
            Nodes = new ObservableCollection<Node>(treeViewManager.TreeNodeItems.Select(Copy));
            ConfirmCommand = DelegateCommandFactory.Create(() => Confirmed?.Invoke(this, EventArgs.Empty), true);
            CancelCommand = DelegateCommandFactory.Create(() => Cancel?.Invoke(this, EventArgs.Empty), true);
        }

        public event EventHandler Confirmed;

        public event EventHandler Cancel;

        /// <summary>The roots of the project tree, in the tree view manager's order.</summary>
        public ObservableCollection<Node> Nodes { get; }

        public string Password { get; set; } = string.Empty;

        public ICommand ConfirmCommand { get; }

        public ICommand CancelCommand { get; }

        private static Node Copy(ITreeNodeItem item)
        {
            Node node = new Node { DisplayName = item.DisplayName, NodeId = item.ContentId, ItemType = item.GetType() };
            foreach (ITreeNodeItem child in item.Nodes)
            {
                node.AddChildren(Copy(child));
            }
            node.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Node.NodeIsChecked))
                {
                    foreach (Node child in node.ChildNodes)
                    {
                        child.NodeIsChecked = node.NodeIsChecked;
                    }
                }
            };
            return node;
        }
    }

    /// <summary>The export dialog: the tree of its view model, the password, OK and Cancel.</summary>
    public class ExportView : UserControl
    {
        public ExportView()
        {
            var password = new TextBox();
            password.SetBinding(TextBox.TextProperty, new Binding("Password"));
            var ok = new Button { Content = "OK" };
            ok.SetBinding(Button.CommandProperty, new Binding("ConfirmCommand"));
            var cancel = new Button { Content = "Cancel" };
            cancel.SetBinding(Button.CommandProperty, new Binding("CancelCommand"));
            var buttons = new StackPanel { Orientation = Orientation.Horizontal };
            buttons.Children.Add(password);
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            var root = new DockPanel();
            DockPanel.SetDock(buttons, Dock.Bottom);
            root.Children.Add(buttons);
            root.Children.Add(new ImportFileView());
            Content = root;
        }
    }
}
