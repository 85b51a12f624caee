/*
 * Drives a value setting popup paired with an ObjValueEditor placed below it. GetObjs hands both
 * elements to the caller, and SetValueContent fills the title, places and shows the editor, and
 * selects its text. Pressing Enter in the editor reaches OnValueChangedHandler, which raises this
 * popup's OnValueChangedEvent with the editor's text. SyncMonitorValueTitle formats a monitored
 * value through the decimal-place and display-string handlers. Folding in, or a click that leaves
 * the popup folded, hides both the popup and the editor.
 */
using System.Windows;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using System.Collections.Generic;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Model;
namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    public class ObjValueSetting : ObjValueSettingBase
    {
        public event ValueChangedHandler OnValueChangedEvent;
        public event GetNumberOfDecimalPlace OnGetNumberOfDecimalPlaceEvent;
        /// <summary>Formats the monitored value as the value's data type and display settings say.</summary>
        public event TryGetDisplayString OnGetDisplayStringEvent;
        public long NetworkID = 0;
        public Rect SettingArea;
        public string TagName = string.Empty;
        public string Address = string.Empty;
        public DisplayFormat DefaultDispFormat = DisplayFormat.DEFAULT;
        public DisplayBit DefaultDispSize = DisplayBit.Default;
        public DisplayFormat DispFormat = DisplayFormat.DEFAULT;
        public DisplayBit DispSize = DisplayBit.Default;
        public BaseType DataType = TypePattern.typeBoolean;
        public PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE ObjectType;
        public string ReferenceName = string.Empty;

        /// <summary>The popup is folded in (hidden setting area).</summary>
        public new bool isFoldingIn => base.isFoldingIn;

        public ObjEditorBase EditingValue
        {
            get
            {
                return editingValue;
            }
        }
        /// <summary>
        /// This is the same object that EditingValue returns. It is created with ID 0 and takes
        /// this popup's ID when SetValueContent shows it.
        /// </summary>
        public ObjValueEditor editingValue = new ObjValueEditor(0);
        
        public int ValueChangedEventCount
        {
            get
            {
                return OnValueChangedEvent == null ? 0 : OnValueChangedEvent.GetInvocationList().Length;
            }
        }
        
        public int GetNumberOfDecimalPlaceEventCount
        {
            get
            {
                return OnGetNumberOfDecimalPlaceEvent == null ? 0 : OnGetNumberOfDecimalPlaceEvent.GetInvocationList().Length;
            }
        }
        
        public ObjValueSetting()
            : base(0)
        {
            Visibility = Visibility.Hidden;

            editingValue.OnValueChangedEvent += OnValueChangedHandler;
        }

        public void OnValueChangedHandler(object sender, string value)
        {
            // Sends the editor's Text rather than the value argument it was given.
            OnValueChangedEvent(this, editingValue.Text);
        }

        public List<UIElement> GetObjs()
        {
            List<UIElement> objs = new List<UIElement>();
            objs.Add(this);
            objs.Add(editingValue);
            return objs;
        }

        public override void FoldingInSetting()
        {
            // Hides the editor first, then lets the base fold the popup itself.
            editingValue.Visibility = Visibility.Hidden;
            base.FoldingInSetting();
        }

        public void SetValueTitle(string currValue)
        {
            base.SetValueTitle(currValue);
        }

        public void SyncMonitorValueTitle(string currValue)
        {
            string value = currValue;
            int numberOfDecimalPlace = OnGetNumberOfDecimalPlaceEvent();

            // The formatted string is used only when a formatter is attached and returns true.
            // With no handler the comparison is false and the raw value is shown.
            // DefaultDispFormat and DefaultDispSize are passed by reference, so the formatter can
            // change them.
            if (OnGetDisplayStringEvent?.Invoke(currValue, DataType, ref DefaultDispFormat, ref DefaultDispSize, DispFormat, DispSize, numberOfDecimalPlace, ref value) == true)
            {
                base.SetValueTitle(value);
            }
            else
            {
                base.SetValueTitle(currValue);
            }
        }

        public void SetValueContent(string currValue, string lastEditValue)
        {
            SetValueTitle(currValue);
            EditingValue.Text = lastEditValue;
            // Worked case: a popup at X=100, Y=40, Width=60, Height=20 gives an editor at X=99,
            // Y=60, Width=62, which is one unit wider on each side and directly below.
            double valueDistance = 1;

            editingValue.ID = ID;
            editingValue.X = X - valueDistance;
            editingValue.Y = Y + Height;
            editingValue.Width = Width + valueDistance * 2;
            editingValue.Height = BlockSize.Instance().ACTIVE_EDITOR_SIZE.Height;

            editingValue.Visibility = Visibility.Visible;
            editingValue.Focus();
            // Selecting all after focusing lets typed input replace the last edited value.
            editingValue.SelectAll();
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);

            // Works like the boolean popup, except the separate editor element is hidden as well.
            if (isFoldingIn)
            {
                Visibility = Visibility.Hidden;
                editingValue.Visibility = Visibility.Hidden;
            }
        }
    }
    public delegate string FindHelpKeyHandler(string apiName);
}
