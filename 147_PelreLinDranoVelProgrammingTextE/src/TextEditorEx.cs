/*
 * An AvalonEdit text editor with a bindable EnableDiffmark flag that adds or removes a
 * DiffmarkMargin among the text area's left margins. Setting the flag true builds the margin,
 * inserts it and gives it its background. Setting it false removes the first DiffmarkMargin found.
 */
using ICSharpCode.AvalonEdit;
using System.Windows;
using System.Windows.Media;

namespace PelreLin.DranoVel.Programming.TextEditor
{
    public class TextEditorEx : ICSharpCode.AvalonEdit.TextEditor
    {

        /// <summary>
        /// Defaults to false. WPF calls the change callback only when the value actually changes,
        /// so setting true twice does not add a second margin.
        /// </summary>
        public static readonly DependencyProperty EnableDiffmarkProperty =
            DependencyProperty.Register("EnableDiffmark", typeof(bool), typeof(ICSharpCode.AvalonEdit.TextEditor),
                     new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnEnableDiffmarkChanged)));

        public bool EnableDiffmark
        {
            get { return (bool)GetValue(EnableDiffmarkProperty); }
            set { this.SetValue(EnableDiffmarkProperty, value); }
        }

        private static void OnEnableDiffmarkChanged(DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            var leftMargins = ((ICSharpCode.AvalonEdit.TextEditor)d).TextArea.LeftMargins;

            if ((bool)e.NewValue)
            {
                DiffmarkMargin diffmarkMargin = new DiffmarkMargin();
                diffmarkMargin.MinWidth = 18;
                // Inserting at index 1 places the mark margin just after the first existing
                // margin; with no margins present it is inserted at index 0.
                leftMargins.Insert(leftMargins.Count > 0 ? 1 : 0, diffmarkMargin);
                // DiffmarkMargin.OnRender fills itself with this Background value, so this is the
                // color behind its marks.
                diffmarkMargin.SetValue(BackgroundProperty, new BrushConverter().ConvertFromString("#FFE3EBF9"));
            }
            else
            {
                // Stops after the first DiffmarkMargin it finds, so only one is removed per change
                // to false.
                for (int i = 0; i < leftMargins.Count; i++)
                {
                    if (leftMargins[i] is DiffmarkMargin)
                    {
                        leftMargins.RemoveAt(i);
                        break;
                    }
                }
            }
        }
    }
}
