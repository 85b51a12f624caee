// Stand-in for DevExpress Mvvm: a dialog button: its result id, caption and command.
using System.Windows.Input;

namespace DevExpress.Mvvm
{
    public class UICommand
    {
        public object Id { get; set; }
        public object Caption { get; set; }
        public ICommand Command { get; set; }
        public bool IsCancel { get; set; }
        public bool IsDefault { get; set; }
    }
}
