using System;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Programming.Checker.KeyWord;
using PelreLin.DranoVel.Programming.Checker.Tag;
using PelreLin.DranoVel.UIFramework;

namespace PelreLin.DranoVel.Programming.UI.Utility.Module.General
{
    /// <summary>
    /// Asks for the prefix of the variable names an editor generates: the prefix must itself be a
    /// valid variable name that is not a keyword.
    /// </summary>
    public class PrefixViewModel
    {
        public VarNameChecker VarNameChecker { get; set; }

        public KeyWordManager KeyWordManager { get; set; }

        public string Prefix { get; set; } = string.Empty;

        /// <summary>The reason the prefix is refused, or empty.</summary>
        public string ErrorMessage { get; private set; } = string.Empty;

        /// <summary>Raised with the prefix once it is accepted.</summary>
        public event Action<string> OkClick;

        public event EventHandler CancelClick;

        public bool IsValidPrefix(string prefix)
        {
            if (string.IsNullOrWhiteSpace(prefix))
            {
                ErrorMessage = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_NAME_EMPTY");
                return false;
            }
            if ((VarNameChecker != null && !VarNameChecker.IsValidVarName(prefix))
                || (KeyWordManager != null && !KeyWordManager.IsValidObjectName(prefix)))
            {
                ErrorMessage = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_NAME_INVALID");
                return false;
            }
            ErrorMessage = string.Empty;
            return true;
        }

        /// <summary>Accepts the prefix when it is valid; false leaves the dialog open.</summary>
        public bool Ok()
        {
            if (!IsValidPrefix(Prefix))
            {
                return false;
            }
            OkClick?.Invoke(Prefix);
            return true;
        }

        public void Cancel()
        {
            CancelClick?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>The prefix entry: a text box, the error text and OK / Cancel.</summary>
    public class PrefixView : UserControl
    {
        public PrefixView()
        {
            var vm = new PrefixViewModel();
            DataContext = vm;

            var text = new TextBox { MinWidth = 200, Margin = new Thickness(8) };
            var error = new TextBlock { Margin = new Thickness(8, 0, 8, 0) };
            var ok = new Button { Content = "OK", IsDefault = true, MinWidth = 75, Margin = new Thickness(4) };
            var cancel = new Button { Content = "Cancel", IsCancel = true, MinWidth = 75, Margin = new Thickness(4) };
            ok.Click += (s, e) =>
            {
                var current = DataContext as PrefixViewModel;
                current.Prefix = text.Text;
                if (!current.Ok())
                {
                    error.Text = current.ErrorMessage;
                }
            };
            cancel.Click += (s, e) => (DataContext as PrefixViewModel)?.Cancel();

            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            var panel = new StackPanel();
            panel.Children.Add(text);
            panel.Children.Add(error);
            panel.Children.Add(buttons);
            Content = panel;
        }
    }
}
