namespace PelreLin.DranoVel.Plc.Function.Programming
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using PelreLin.DranoVel.Programming.Function;

    /// <summary>
    /// The warning page shown in a popup before a download (device not compiled, inconsistent program
    /// data). Its XAML is not in the tree: a plain page on the warning's view model (its DataContext):
    /// the question, the choices (compile and download, or download, as the view model shows them;
    /// upload; go online) as its RadioEnum, and confirm and cancel.
    /// </summary>
    public class DeviceWarningView : UserControl
    {
        public DeviceWarningView()
        {
            StackPanel panel = new StackPanel();
            TextBlock question = new TextBlock { TextWrapping = TextWrapping.Wrap };
            question.SetBinding(TextBlock.TextProperty, new Binding("Question"));
            panel.Children.Add(question);
            panel.Children.Add(NewChoice("Compile and download", DeviceNotCompileEnum.Goto_COMPILE, "IsCompileAndDownloadVisible"));
            panel.Children.Add(NewChoice("Download", DeviceNotCompileEnum.DOWNLOAD_MODE, "IsDownloadVisible"));
            panel.Children.Add(NewChoice("Upload", DeviceNotCompileEnum.UPDATE_MODE, null));
            panel.Children.Add(NewChoice("Go online", DeviceNotCompileEnum.GoOnLine, null));
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            foreach (string path in new[] { "ConfirmCommand", "CancelCommand" })
            {
                Button button = new Button { Content = path.Replace("Command", string.Empty) };
                button.SetBinding(Button.CommandProperty, new Binding(path));
                buttons.Children.Add(button);
            }
            panel.Children.Add(buttons);
            Content = panel;
        }

        private static RadioButton NewChoice(string text, DeviceNotCompileEnum choice, string visibilityPath)
        {
            RadioButton radio = new RadioButton { Content = text, GroupName = "DeviceWarningChoice" };
            radio.SetBinding(RadioButton.IsCheckedProperty, new Binding("RadioEnum") { Converter = ChoiceConverter.Instance, ConverterParameter = choice });
            if (visibilityPath != null)
            {
                radio.SetBinding(VisibilityProperty, new Binding(visibilityPath));
            }
            return radio;
        }

        /// <summary>A choice is checked while RadioEnum is its value; checking it sets RadioEnum to it.</summary>
        private class ChoiceConverter : IValueConverter
        {
            public static readonly ChoiceConverter Instance = new ChoiceConverter();

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return Equals(value, parameter);
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return Equals(value, true) ? parameter : Binding.DoNothing;
            }
        }
    }
}
