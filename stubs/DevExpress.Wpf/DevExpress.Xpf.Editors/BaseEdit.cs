// Stand-in for DevExpress Xpf.Editors: the base of the editors; an editor without rules accepts its text.
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class BaseEdit : TextBox
    {
        /// <summary>Turns the edit value into the text shown while the editor is not edited.</summary>
        public System.Windows.Data.IValueConverter DisplayTextConverter { get; set; }

        /// <summary>The routed form of the Validate event, for styles that set a handler.</summary>
        public static readonly System.Windows.RoutedEvent ValidateEvent =
            System.Windows.EventManager.RegisterRoutedEvent("Validate", System.Windows.RoutingStrategy.Direct, typeof(ValidationEventHandler), typeof(BaseEdit));

        public event ValidationEventHandler Validate
        {
            add { AddHandler(ValidateEvent, value); }
            remove { RemoveHandler(ValidateEvent, value); }
        }

        /// <summary>The edited value; a plain editor's value is its text.</summary>
        public virtual object EditValue
        {
            get { return Text; }
            set { Text = value?.ToString(); }
        }

        /// <summary>False while the owner sets the value itself; the editor then raises no Validate.</summary>
        public bool CausesValidation { get; set; } = true;

        public virtual bool DoValidate()
        {
            return true;
        }
    }
}
