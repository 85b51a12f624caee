// Stand-in for DevExpress Xpf.Editors: a drop-down editor; a plain WPF combo box.
using System.Windows;
using System.Windows.Controls;

namespace DevExpress.Xpf.Editors
{
    public class ComboBoxEdit : ComboBox, IPopupContentOwner
    {
        /// <summary>Where the caret stands in the edited text.</summary>
        public int CaretIndex => (Template?.FindName("PART_EditableTextBox", this) as TextBox)?.CaretIndex ?? 0;

        public string DisplayMember
        {
            get { return DisplayMemberPath; }
            set { DisplayMemberPath = value; }
        }

        /// <summary>The text shown in the box.</summary>
        public string DisplayText => Text;

        /// <summary>The selected part of the editable box's text.</summary>
        public string SelectedText => (GetTemplateChild("PART_EditableTextBox") as TextBox)?.SelectedText ?? string.Empty;

        public bool IsPopupOpen
        {
            get { return IsDropDownOpen; }
            set { IsDropDownOpen = value; }
        }

        public System.Collections.ObjectModel.ObservableCollection<ButtonInfoBase> Buttons { get; } = new System.Collections.ObjectModel.ObservableCollection<ButtonInfoBase>();

        /// <summary>Whether the drop-down button shows (kept only: the stand-in's box keeps its look).</summary>
        public bool ShowEditorButtons { get; set; } = true;

        public bool IsTextEditable
        {
            get { return IsEditable; }
            set { IsEditable = value; }
        }

        /// <summary>The selected item, bound two-way.</summary>
        public static readonly DependencyProperty EditValueProperty =
            DependencyProperty.Register(nameof(EditValue), typeof(object), typeof(ComboBoxEdit),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => { var c = (ComboBoxEdit)d; c.SelectedItem = e.NewValue; c.EditValueChanged?.Invoke(c, new EditValueChangedEventArgs(e.OldValue, e.NewValue)); }));

        public object EditValue
        {
            get { return GetValue(EditValueProperty); }
            set { SetValue(EditValueProperty, value); }
        }

        public event RoutedEventHandler SelectedIndexChanged;

        public event EditValueChangedEventHandler EditValueChanged;

        public bool AllowNullInput { get; set; }

        public bool ValidateOnTextInput { get; set; }

        public event ValidationEventHandler Validate;

        /// <summary>The selected item (the stand-in has no value member).</summary>
        public object SelectedItemValue => SelectedItem;

        /// <summary>Closes the list without taking a value.</summary>
        public void CancelPopup()
        {
            IsDropDownOpen = false;
        }

        /// <summary>The length of the selected part of the editable box's text.</summary>
        public int SelectionLength => (GetTemplateChild("PART_EditableTextBox") as TextBox)?.SelectionLength ?? 0;

        /// <summary>The element that edits the text: the editable box, else the combo box itself.</summary>
        public UIElement EditCore => GetTemplateChild("PART_EditableTextBox") as UIElement ?? this;

        /// <summary>Selects the whole text of the editable box.</summary>
        public void SelectAll()
        {
            (GetTemplateChild("PART_EditableTextBox") as TextBox)?.SelectAll();
        }

        /// <summary>The content of the drop-down popup.</summary>
        FrameworkElement IPopupContentOwner.Child => (GetTemplateChild("PART_Popup") as System.Windows.Controls.Primitives.Popup)?.Child as FrameworkElement;

        /// <summary>Selects text of the editable box.</summary>
        public void Select(int start, int length)
        {
            (GetTemplateChild("PART_EditableTextBox") as TextBox)?.Select(start, length);
        }

        /// <summary>Raises Validate for the text; an accepted text stays.</summary>
        public bool DoValidate()
        {
            var args = new ValidationEventArgs(IsEditable ? (object)Text : SelectedItem);
            Validate?.Invoke(this, args);
            return args.IsValid;
        }

        /// <summary>Raised before the list drops down; Cancel keeps it closed.</summary>
        public event OpenPopupEventHandler PopupOpening;

        public event ClosePopupEventHandler PopupClosed;

        /// <summary>Opens the drop-down list.</summary>
        public void ShowPopup()
        {
            IsDropDownOpen = true;
        }

        public event CustomDisplayTextEventHandler CustomDisplayText;

        public event EditValueChangingEventHandler EditValueChanging;

        protected override void OnDropDownOpened(System.EventArgs e)
        {
            var args = new OpenPopupEventArgs();
            PopupOpening?.Invoke(this, args);
            if (args.Cancel) IsDropDownOpen = false;
            else
            {
                base.OnDropDownOpened(e);
                PopupOpened?.Invoke(this, new RoutedEventArgs());
            }
        }

        /// <summary>Raised after the list has dropped down.</summary>
        public event RoutedEventHandler PopupOpened;

        /// <summary>Raised as the list closes, before PopupClosed.</summary>
        public event ClosePopupEventHandler PopupClosing;

        protected override void OnDropDownClosed(System.EventArgs e)
        {
            PopupClosing?.Invoke(this, new ClosePopupEventArgs { EditValue = EditValue });
            base.OnDropDownClosed(e);
            PopupClosed?.Invoke(this, new ClosePopupEventArgs { EditValue = EditValue });
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            EditValue = SelectedItem;
            SelectedIndexChanged?.Invoke(this, new RoutedEventArgs());
        }
    }
}
