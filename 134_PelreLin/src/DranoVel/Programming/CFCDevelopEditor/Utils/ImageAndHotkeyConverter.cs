/*
 * Converts key shortcuts and images between their WPF and Windows Forms forms, and supplies ribbon
 * button link controls that start drag-and-drop into the editor. Key conversion moves the Control,
 * Alt and Shift flags one by one and translates the main key through its Win32 virtual-key code;
 * image conversion round-trips through an in-memory PNG. CustomImageConverter and
 * CustomKeyConverter expose these helpers to data binding, picking the direction from the
 * requested target type. The two link controls wire preview mouse handlers when loaded, remove
 * them when unloaded, and start a copy drag when the pressed mouse moves within the editor's main
 * dock. PostBehavior validates a DevExpress editor once keyboard focus leaves it.
 */
using PelreLin.DranoVel.UIFramework.Commands;
using PelreLin.DranoVel.UIFramework.Helpers;
using System;
using System.Windows.Input;
using f = System.Windows.Forms;
using System.Drawing.Imaging;
using System.IO;
using w = System.Windows;
using wf = System.Windows.Forms;
using wm = System.Windows.Media;
using wmi = System.Windows.Media.Imaging;
using wc = System.Windows.Controls;
using System.Drawing;
using DevExpress.Xpf.Bars;
using DevExpress.Utils;
using System.Windows;
using DevExpress.Xpf.Diagram;

namespace PelreLin.DranoVel.Programming.CFCDevelopEditor.Utils
{
    internal static class ImageAndHotkeyConverter
    {
        /// <summary>
        /// Returns Keys.None for a null gesture, or for a MultiKeyGesture in which no entry's first
        /// gesture has a real key. For a MultiKeyGesture, only the first entry whose own first
        /// gesture has a key is converted, and any later steps of the chord are dropped.
        /// </summary>
        internal static System.Windows.Forms.Keys KeyGestureToFormKeys(KeyGesture keyGesture)
        {
            KeyGesture convertedKeyGesture = null;
            System.Windows.Forms.Keys keys = System.Windows.Forms.Keys.None;

            if (keyGesture != null)
            {
                MultiKeyGesture multiKeyGesture = keyGesture as MultiKeyGesture;
                if (multiKeyGesture != null)
                {
                    foreach (var gesture in multiKeyGesture.KeyGestures)
                    {
                        var multikeyHotKey = ((MultiHotKey)gesture);
                        if (multikeyHotKey.KeyGestures[0].Key != Key.None)
                        {
                            convertedKeyGesture = multikeyHotKey.KeyGestures[0];
                            break;
                        }
                    }
                }
                else
                {
                    convertedKeyGesture = keyGesture;
                }
            }
           
            // Each WPF modifier present sets the matching Windows Forms modifier bit; the key
            // itself is added afterwards.
            if (convertedKeyGesture != null)
            {
                System.Windows.Forms.Keys formKeys = System.Windows.Forms.Keys.None;
                if ((convertedKeyGesture.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                {
                    formKeys |= System.Windows.Forms.Keys.Control;
                }
                if ((convertedKeyGesture.Modifiers & ModifierKeys.Alt) == ModifierKeys.Alt)
                {
                    formKeys |= System.Windows.Forms.Keys.Alt;
                }
                if ((convertedKeyGesture.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                {
                    formKeys |= System.Windows.Forms.Keys.Shift;
                }
                // KeyInterop yields the Win32 virtual-key code, which Windows Forms Keys uses for
                // its key-code part, so the cast lands on the matching value; Key.S, for example,
                // gives 0x53, which is Keys.S.
                System.Windows.Forms.Keys mainKeys = (System.Windows.Forms.Keys)KeyInterop.VirtualKeyFromKey(convertedKeyGesture.Key);
                // Modifiers sit in the high bits of Keys and key codes in the low bits, so OR-ing
                // combines them: Ctrl+Shift+S becomes Keys.Control | Keys.Shift | Keys.S.
                keys = formKeys | mainKeys;
            }
           
            return keys;
        }

        /// <summary>
        /// Reverse of KeyGestureToFormKeys: each modifier bit found is moved into ModifierKeys and
        /// cleared from formKeys, leaving only the key code for KeyInterop. Any exception during
        /// conversion makes the method return null instead of propagating.
        /// </summary>
        internal static KeyGesture FormKeysToKeyGesture(System.Windows.Forms.Keys formKeys)
        {
            try
            {
                ModifierKeys modifireKeys = ModifierKeys.None;
                if ((formKeys & System.Windows.Forms.Keys.Control) == System.Windows.Forms.Keys.Control)
                {
                    modifireKeys |= ModifierKeys.Control;
                    // The bit was just found set, so XOR clears it; left in place it would become
                    // part of the integer passed as a virtual-key code.
                    formKeys ^= System.Windows.Forms.Keys.Control;
                }
                if ((formKeys & System.Windows.Forms.Keys.Alt) == System.Windows.Forms.Keys.Alt)
                {
                    modifireKeys |= ModifierKeys.Alt;
                    formKeys ^= System.Windows.Forms.Keys.Alt;
                }
                if ((formKeys & System.Windows.Forms.Keys.Shift) == System.Windows.Forms.Keys.Shift)
                {
                    modifireKeys |= ModifierKeys.Shift;
                    formKeys ^= System.Windows.Forms.Keys.Shift;
                }
              
                // Example: Keys.Control | Keys.S leaves Keys.S (83) after stripping,
                // KeyFromVirtualKey(83) gives Key.S, and the helper receives Key.S with
                // ModifierKeys.Control.
                return KeyGestureHelper.GetKeyGesure(KeyInterop.KeyFromVirtualKey((int)formKeys),  modifireKeys, "");
            }
            catch
            {

            }
            return null;
        }


        /// <summary>
        /// Encodes the WPF source as a single-frame PNG in memory and decodes that with
        /// System.Drawing. Returns null for null input or on any failure, including a source that
        /// is not a BitmapSource, since that cast throws inside the try.
        /// </summary>
        internal static Image BitmapImageToBitmap(wm.ImageSource imageSource)
        {
            Image retVal = null;

            try
            {
                if (imageSource != null)
                {
                    using (MemoryStream outStream = new MemoryStream())
                    {
                        wmi.PngBitmapEncoder enc = new wmi.PngBitmapEncoder();
                        enc.Frames.Add(wmi.BitmapFrame.Create((wm.Imaging.BitmapSource)imageSource));
                        enc.Save(outStream);
                        outStream.Flush();
                        // Rewinding after saving is needed, otherwise Image.FromStream would start
                        // reading at the end of the stream.
                        outStream.Position = 0;
                        // Image.FromStream requires its stream to stay open for the life of the
                        // image, so a copy independent of this stream is returned.
                        using (Image streamImage = Image.FromStream(outStream))
                        {
                            // Both using blocks dispose the decoded image and the stream after
                            // this copy is built, so the caller owns only the returned Bitmap.
                            return new System.Drawing.Bitmap(streamImage);
                        }
                    }
                }
            }
            catch
            {
            }

            return retVal;
        }


        /// <summary>
        /// Saves the System.Drawing image as PNG into memory and loads it as a frozen WPF
        /// BitmapImage. There is no try/catch, so a null image or a failing save throws to the
        /// caller.
        /// </summary>
        internal static wm.ImageSource BitmapToBitmapImage(System.Drawing.Image image)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                image.Save(memory, ImageFormat.Png);
                memory.Position = 0;
                wmi.BitmapImage bitmapImage = new wmi.BitmapImage();
                bitmapImage.BeginInit();
                bitmapImage.StreamSource = memory;
                // OnLoad makes EndInit decode the whole stream at once, which is required because
                // the using block disposes the MemoryStream on return.
                bitmapImage.CacheOption = wmi.BitmapCacheOption.OnLoad;
                bitmapImage.EndInit();
                // Freezing makes the bitmap read-only and usable from threads other than the one
                // that created it.
                bitmapImage.Freeze();
                return bitmapImage;
            }
        }

        /// <summary>
        /// Loads the URI into a WPF BitmapImage and converts it through BitmapImageToBitmap; the
        /// control only carries the source. A malformed URI throws from the Uri constructor,
        /// outside any catch.
        /// </summary>
        internal static Image GetDrawingImageFromURI(string uri)
        {
            wc.Image image = new wc.Image()
            {
                Source = new wmi.BitmapImage(new Uri(uri))
            };
            return BitmapImageToBitmap(image.Source);
        }
    }

    /// <summary>
    /// Ribbon button link that lets a user drag a button tagged as a generic graphic onto the
    /// editor. Mouse handlers are attached on load only when the DataContext is a CFCEditViewModel,
    /// and removed on unload.
    /// </summary>
    internal class CustomBarButtonItemLinkControl : BarButtonItemLinkControl
    {
        private UIElement editorUI = null;
        /// <summary>
        /// Blocks re-entry while a drag is running; cleared on every left-button press and after
        /// each drag attempt.
        /// </summary>
        private bool IsDraggingAlready = false;

        public CustomBarButtonItemLinkControl(BarButtonItemLink link) : base(link)
        {
        }

        protected override void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            base.OnLoaded(sender, e);
            // Base loading runs first, then the drag handlers are wired.
            CustomBarButtonItemLinkControl_Loaded(sender, e);
        }

        protected override void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.PreviewMouseLeftButtonDown -= MouseDown_EventHandler;
            this.PreviewMouseMove -= MouseMove_EventHandler;
            base.OnUnloaded(sender, e);
        }

        private void CustomBarButtonItemLinkControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            //This Code is for Drag Drop of Items using Buttons in Ribbon bar.
            // Appropriate Event handlers are to be added.
            this.PreviewMouseLeftButtonDown -= MouseDown_EventHandler;
            // Removing before adding means a second Loaded without an Unloaded in between still
            // leaves one subscription per event; removing a handler that is not attached does
            // nothing.
            this.PreviewMouseMove -= MouseMove_EventHandler;

            FrameworkElement barButtonItemLinkControl = sender as FrameworkElement;

            CFCEditViewModel cfcEditorContainer = (sender as FrameworkElement)?.DataContext as CFCEditViewModel;

            // When the DataContext is not the editor view model, the method returns with both
            // handlers removed, so no drag can start from this control.
            if (barButtonItemLinkControl == null || cfcEditorContainer == null)
            {
                return;
            }
            // The editor's main dock is the area mouse positions are measured against when
            // deciding whether to start a drag.
            this.editorUI = cfcEditorContainer.CfcEditorView.MainDock;
            this.PreviewMouseLeftButtonDown += MouseDown_EventHandler;
            this.PreviewMouseMove += MouseMove_EventHandler;
        }

        private void MouseMove_EventHandler(object sender, System.Windows.Input.MouseEventArgs e)
        {
            //If already started then donot go ahead. 
            if (this.IsDraggingAlready)
            {
                return;
            }

            if (editorUI == null)
            {
                return;
            }

            // Only a move with the left button held counts; Handled is then set whether or not a
            // drag began, so later handlers of the routed event see it as handled.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                w.Point mousePos = e.GetPosition(editorUI);
                // Bounds are inclusive and floored: for a dock 800.6 wide, X from 0 through 800
                // qualifies. Positions are relative to the dock, so a negative or larger
                // coordinate means the pointer is outside it.
                if (mousePos.X >= 0 && mousePos.X <= Math.Floor(editorUI.RenderSize.Width) && mousePos.Y >= 0 && mousePos.Y <= Math.Floor(editorUI.RenderSize.Height))
                {
                    this.IsDraggingAlready = true;
                    var barButtonItemLinkControl = sender as CustomBarButtonItemLinkControl;
                    // Only buttons tagged ButtonCategory.GenericGraphic are dragged; for any other
                    // button the move is just marked handled.
                    if (barButtonItemLinkControl != null && barButtonItemLinkControl.ButtonItem.Tag is ButtonCategory &&
                        barButtonItemLinkControl.ButtonItem.Tag.Equals(ButtonCategory.GenericGraphic))
                    {
                        // The format name is the DragButtonFormat value's name and the payload is
                        // the ButtonItem itself; a drop target must read the same format string to
                        // get it.
                        DataObject dragData = new System.Windows.DataObject(DragButtonFormat.Format_Basic_Graphic.ToString(), barButtonItemLinkControl.ButtonItem);
                        // DoDragDrop blocks until the drop completes or is cancelled, which is why
                        // the flag is set before it and cleared after it.
                        DragDrop.DoDragDrop(barButtonItemLinkControl.ButtonItem, dragData, System.Windows.DragDropEffects.Copy);
                    }
                }

                this.IsDraggingAlready = false;
                e.Handled = true;
            }
        }

        private void MouseDown_EventHandler(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // A fresh press clears the flag so the next move may start a drag.
            this.IsDraggingAlready = false;
        }
    }

    /// <summary>
    /// Copy paste from <see cref="CustomBarButtonItemLinkControl"/> logic, this is for implementing in the combo box => Latch Item which is Split button here.
    /// </summary>
    internal class CustomBarSplitButtonItemLinkControl : BarSplitButtonItemLinkControl
    {
        private UIElement editorUI = null;
        private bool IsDraggingAlready = false;

        public CustomBarSplitButtonItemLinkControl(BarSplitButtonItemLink link) : base(link)
        {

        }

        protected override void OnLoaded(object sender, System.Windows.RoutedEventArgs e)
        {
            base.OnLoaded(sender, e);
            // Same wiring as CustomBarButtonItemLinkControl: base loading first, then the mouse
            // handlers are removed and re-added against the editor's main dock.
            CustomBarButtonItemLinkControl_Loaded(sender, e);
        }

        protected override void OnUnloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.PreviewMouseLeftButtonDown -= MouseDown_EventHandler;
            this.PreviewMouseMove -= MouseMove_EventHandler;
            base.OnUnloaded(sender, e);
        }

        private void CustomBarButtonItemLinkControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            //This Code is for Drag Drop of Items using Buttons in Ribbon bar.
            // Appropriate Event handlers are to be added.
            this.PreviewMouseLeftButtonDown -= MouseDown_EventHandler;
            this.PreviewMouseMove -= MouseMove_EventHandler;

            FrameworkElement barButtonItemLinkControl = sender as FrameworkElement;

            CFCEditViewModel cfcEditorContainer = (sender as FrameworkElement)?.DataContext as CFCEditViewModel;

            if (barButtonItemLinkControl == null || cfcEditorContainer == null)
            {
                return;
            }
            this.editorUI = cfcEditorContainer.CfcEditorView.MainDock;
            this.PreviewMouseLeftButtonDown += MouseDown_EventHandler;
            this.PreviewMouseMove += MouseMove_EventHandler;
        }

        private void MouseMove_EventHandler(object sender, System.Windows.Input.MouseEventArgs e)
        {
            //If already started then donot go ahead. 
            if (this.IsDraggingAlready)
            {
                return;
            }

            if (editorUI == null)
            {
                return;
            }

            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                // Bounds test is the same inclusive, floored check against the main dock as in the
                // plain button control.
                w.Point mousePos = e.GetPosition(editorUI);
                if (mousePos.X >= 0 && mousePos.X <= Math.Floor(editorUI.RenderSize.Width) && mousePos.Y >= 0 && mousePos.Y <= Math.Floor(editorUI.RenderSize.Height))
                {
                    this.IsDraggingAlready = true;
                    var barButtonItemLinkControl = sender as CustomBarSplitButtonItemLinkControl;

                    if (barButtonItemLinkControl != null)
                    {
                        /* If the popup of the combo box item is open, no drag is started. */
                        if (!barButtonItemLinkControl.IsPopupOpen)
                        {
                            // A ButtonItem that is not a BarSplitButtonItem yields null, and no
                            // drag starts.
                            var item = barButtonItemLinkControl.ButtonItem as BarSplitButtonItem;

                            if (item != null &&
                                item.Tag is ButtonCategory &&
                                item.Tag.Equals(ButtonCategory.GenericGraphic))
                            {
                                // Unlike the plain button control, the payload is marked
                                // Format_Command_Graphic, so a drop target can tell a split-button
                                // drag from a plain one.
                                DataObject dragData = new System.Windows.DataObject(DragButtonFormat.Format_Command_Graphic.ToString(), item);
                                DragDrop.DoDragDrop(item, dragData, System.Windows.DragDropEffects.Copy);
                            }
                        }
                    }
                }

                this.IsDraggingAlready = false;
                e.Handled = true;
            }
        }

        private void MouseDown_EventHandler(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.IsDraggingAlready = false;
        }
    }

    /// <summary>
    /// Binding converter between System.Drawing.Image and WPF ImageSource. The direction is chosen
    /// by targetType alone, so Convert and ConvertBack behave the same; any other target type, a
    /// mismatched value, or a failed conversion gives null.
    /// </summary>
    internal class CustomImageConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The target type is compared exactly, so a request for a subclass such as
            // BitmapSource falls through to null.
            if (targetType == typeof(wm.ImageSource))
            {
                Image sourceImage = value as Image;
                if (sourceImage != null)
                {
                    return ImageAndHotkeyConverter.BitmapToBitmapImage(sourceImage);
                }
            }
            else
                if (targetType == typeof(Image))
                {
                    wm.ImageSource imageBrush = value as wm.ImageSource;
                    if (imageBrush != null)
                    {
                        return ImageAndHotkeyConverter.BitmapImageToBitmap(imageBrush);
                    }
                }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType == typeof(Image))
            {
                wm.ImageSource imageSource = value as wm.ImageSource;
                if (imageSource != null)
                {
                    return ImageAndHotkeyConverter.BitmapImageToBitmap(imageSource);
                }
            }
            else if (targetType == typeof(wm.ImageSource))
            {
                Image sourceImage = value as Image;
                if (sourceImage != null)
                {
                    return ImageAndHotkeyConverter.BitmapToBitmapImage(sourceImage);
                }
            }

            return null;
        }

        #endregion
    }

    /// <summary>
    /// Binding converter between Windows Forms Keys and WPF KeyGesture, again picking the direction
    /// from targetType only, so Convert and ConvertBack behave the same; unmatched types or values
    /// give null.
    /// </summary>
    internal class CustomKeyConverter : System.Windows.Data.IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType == typeof(KeyGesture))
            {
                // Keys arrives boxed, so the is-check guards the unboxing cast; a null value or
                // one of another type returns null.
                if (value is System.Windows.Forms.Keys)
                {
                    System.Windows.Forms.Keys keys = (System.Windows.Forms.Keys)value;
                    return ImageAndHotkeyConverter.FormKeysToKeyGesture(keys);
                }
            }
            else
                if (targetType == typeof(System.Windows.Forms.Keys))
                {
                    KeyGesture keyGesture = value as KeyGesture;
                    if (keyGesture != null)
                    {
                        return ImageAndHotkeyConverter.KeyGestureToFormKeys(keyGesture);
                    }
                }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType == typeof(System.Windows.Forms.Keys))
            {
                KeyGesture keyGesture = value as KeyGesture;
                if (keyGesture != null)
                {
                    return ImageAndHotkeyConverter.KeyGestureToFormKeys(keyGesture);
                }
            }
            else if (targetType == typeof(KeyGesture))
            {
                if (value is System.Windows.Forms.Keys)
                {
                    System.Windows.Forms.Keys keys = (System.Windows.Forms.Keys)value;
                    return ImageAndHotkeyConverter.FormKeysToKeyGesture(keys);
                }
            }

            return null;
        }

        #endregion
    }

    /// <summary>
    /// Attaches to a DevExpress editor and calls DoValidate each time keyboard focus leaves the
    /// editor and all its children.
    /// </summary>
    public class PostBehavior : DevExpress.Mvvm.UI.Interactivity.Behavior<DevExpress.Xpf.Editors.BaseEdit>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            // Subscribing here and removing in OnDetaching keeps the behavior from handling focus
            // changes of an editor it is no longer attached to.
            AssociatedObject.IsKeyboardFocusWithinChanged += AssociatedObject_IsKeyboardFocusWithinChanged;
        }

        protected override void OnDetaching()
        {
            AssociatedObject.IsKeyboardFocusWithinChanged -= AssociatedObject_IsKeyboardFocusWithinChanged;
            base.OnDetaching();
        }

        private void AssociatedObject_IsKeyboardFocusWithinChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is boxed, so the is-check guards the cast; gaining focus does nothing, and
            // only a loss of focus triggers validation.
            if (e.NewValue is bool)
            {
                bool hasFocus = (bool)e.NewValue;
                if (!hasFocus)
                {
                    AssociatedObject.DoValidate();
                }
            }
        }
    }
}
