// Stand-in for DevExpress Xpf.Editors: a text editor with buttons; the Up and Down keys press its spin buttons.
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace DevExpress.Xpf.Editors
{
    public class ButtonEdit : TextEdit
    {
        public ButtonEdit()
        {
            Spin += (sender, e) =>
            {
                foreach (var button in Buttons.OfType<SpinButtonInfo>())
                {
                    button.RaiseClick(this, e.IsSpinUp);
                    e.Handled = true;
                }
            };
        }

        public bool AllowDefaultButton { get; set; } = true;

        public ObservableCollection<ButtonInfoBase> Buttons { get; } = new ObservableCollection<ButtonInfoBase>();
    }

    public class ButtonInfoBase : DependencyObject
    {
    }

    public class ButtonInfo : ButtonInfoBase
    {
        public event RoutedEventHandler Click;

        /// <summary>Presses the button.</summary>
        public void RaiseClick(object sender)
        {
            Click?.Invoke(sender, new RoutedEventArgs());
        }
    }

    public class SpinButtonInfo : ButtonInfoBase
    {
        public event RoutedEventHandler SpinUpClick;
        public event RoutedEventHandler SpinDownClick;

        internal void RaiseClick(object sender, bool isSpinUp)
        {
            (isSpinUp ? SpinUpClick : SpinDownClick)?.Invoke(sender, new RoutedEventArgs());
        }
    }
}
