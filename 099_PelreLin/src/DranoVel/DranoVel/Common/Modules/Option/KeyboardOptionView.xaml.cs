/*
 * Records a keyboard shortcut, or a sequence of shortcuts, typed into a text box on the keyboard
 * options page. TextBox_PreviewKeyDown filters each key press into a gesture and passes it to
 * UpdateKeyGesture. UpdateKeyGesture appends the gesture to the pending MultiHotKey until its
 * Quantity is reached, then starts a new sequence. Every step shows the result in shortcutTextBox
 * and stores it in the box's Tag. Changing the selected command or the combobox selection discards
 * whatever was being captured.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using System.Windows.Controls;

namespace PelreLin.DranoVel.DranoVel.Common.Modules.Option
{
    public partial class KeyboardOptionView : UserControl
    {
        public KeyboardOptionView()
        {
            InitializeComponent();

            // Both selectors share one handler, so switching command or combobox entry clears any
            // partly typed sequence.
            commandListView.SelectionChanged += SelectionChanged;
            ShowShortcutcombobox.SelectionChanged += SelectionChanged;
        }

        /// <summary>
        /// The sequence captured so far; null when nothing has been captured since the last reset.
        /// </summary>
        MultiHotKey tempHotKey;

        private void TextBox_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // Marking every key handled stops the text box from inserting the typed character,
                // so its text only ever shows the formatted shortcut.
                e.Handled = true;
                // While Alt is held, WPF reports Key.System and puts the real key in SystemKey.
                var key = e.Key == System.Windows.Input.Key.System ? e.SystemKey : e.Key;

                // Backspace clears the capture and then falls through: with no modifier held,
                // nothing else matches it, but Ctrl+Backspace starts a new sequence beginning with
                // Ctrl+Back.
                if (key == System.Windows.Input.Key.Back)
                {
                    shortcutTextBox.Text = "";
                    shortcutTextBox.Tag = null;
                    tempHotKey = null;
                }
                // A modifier pressed on its own is not a shortcut yet, so it is ignored until a
                // non-modifier key arrives.
                if (key == System.Windows.Input.Key.LeftShift
                    || key == System.Windows.Input.Key.RightShift
                    || key == System.Windows.Input.Key.LeftCtrl
                    || key == System.Windows.Input.Key.RightCtrl
                    || key == System.Windows.Input.Key.LeftAlt
                    || key == System.Windows.Input.Key.RightAlt
                    || key == System.Windows.Input.Key.LWin
                    || key == System.Windows.Input.Key.RWin)
                {
                    return;
                }
                else if (System.Windows.Input.Keyboard.Modifiers != System.Windows.Input.ModifierKeys.None)
                {
                    // Only Control, Shift and Alt are copied, so a held Windows key is dropped
                    // from the gesture.
                    System.Windows.Input.ModifierKeys modifierKeys = System.Windows.Input.ModifierKeys.None;
                    if ((System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Control) != 0)
                    {
                        modifierKeys |= System.Windows.Input.ModifierKeys.Control;
                    }

                    if ((System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Shift) != 0)
                    {
                        modifierKeys |= System.Windows.Input.ModifierKeys.Shift;
                    }
                    if ((System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Alt) != 0)
                    {
                        modifierKeys |= System.Windows.Input.ModifierKeys.Alt;
                    }

                    UpdateKeyGesture(key, modifierKeys);
                }
                else if ((key >= System.Windows.Input.Key.F1 && key <= System.Windows.Input.Key.F24)
                    || key == System.Windows.Input.Key.Escape)
                {
                    // Without modifiers, only F1–F24 and Escape are accepted; plain letters,
                    // digits and other keys are ignored.
                    UpdateKeyGesture(key, System.Windows.Input.ModifierKeys.None);
                }
            }
            catch(System.Exception)
            {
                // Any exception, such as KeyGesture rejecting an unsupported key and modifier
                // pair, leaves the text and pending sequence as they were.
                return;
            }
        }

        private void UpdateKeyGesture(System.Windows.Input.Key key, System.Windows.Input.ModifierKeys modifier)
        {
            var keyGestrue = new System.Windows.Input.KeyGesture(key, modifier);

            if (tempHotKey == null)
            {
                tempHotKey = new MultiHotKey(new System.Windows.Input.KeyGesture[] { keyGestrue });
            }
            else if (tempHotKey.KeyGestures.Count >= tempHotKey.Quantity)
            {
                // A full sequence is not extended: with Quantity 2, Ctrl+K then Ctrl+C gives
                // [Ctrl+K, Ctrl+C], and a third press restarts with just that gesture.
                tempHotKey = new MultiHotKey(new System.Windows.Input.KeyGesture[] { keyGestrue });
            }
            else
            {
                // A new MultiHotKey is built from a copied list rather than changing the existing
                // one.
                var hotkey = new System.Collections.Generic.List<System.Windows.Input.KeyGesture>(tempHotKey.KeyGestures);
                hotkey.Add(keyGestrue);

                tempHotKey = new MultiHotKey(hotkey);
            }

            shortcutTextBox.Text = tempHotKey.GetDisplayStringForCulture(System.Globalization.CultureInfo.InvariantCulture);
            // The Tag keeps the MultiHotKey object itself for whatever reads the captured
            // shortcut, while Text keeps only its invariant-culture display form.
            shortcutTextBox.Tag = tempHotKey;
        }

        private void SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            tempHotKey = null;
            shortcutTextBox.Text = "";
            shortcutTextBox.Tag = null;
        }
    }
}
