using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Address.OnLine;
using PelreLin.DranoVel.Programming.Utility.Conversion;

namespace PelreLin.DranoVel.Programming.TextEditor.OnLine
{
    /// <summary>
    /// The value box shown behind a monitored token while online. Its display state is the box's
    /// own MonitorEnumWrapper (the generator keeps that copy in its format cache); the context
    /// menu changes the format of this box, of every box of the same register (Tag) or of all
    /// boxes (Block), and offers the force, trigger and set on/off commands the generator allows.
    /// A click folds the box out: the register is offered for writing and to the set-register pane.
    /// </summary>
    public class OnlineTextBox : ReadOnlyTextBox
    {
        private readonly string tokenText;
        private readonly bool isEditableString;
        private readonly bool forceEnabled;
        private readonly bool triggerEnabled;
        private readonly bool setOnOffEnabled;
        private readonly ISetRegisterModel setRegisterModel;
        private readonly Func<bool> canFoldOut;
        private bool isFoldOut;

        public event Action<string, bool> OnLockBooleanRegisterEvent;
        public event Action<string> OnUnlockBooleanRegisterEvent;
        public event Action OnUnlockAllBooleanRegistersEvent;
        public event Action<string> OnRisingTriggerBooleanRegistersEvent;
        public event Action<string> OnFallingTriggerBooleanRegistersEvent;
        public event Action<string> OnBoolSetOnEvent;
        public event Action<string> OnBoolSetOffEvent;
        public event Action<string, string, DisplayFormat, DisplayBit, int> OnValueSettingEvent;
        public event EventHandler DisplayFormatChagned;
        public event EventHandler TagDisplayFormatChanged;
        public event EventHandler BlockDisplayFormatChanged;
        public event EventHandler TagDisplayBitChanged;
        public event EventHandler BlockDisplayBitChanged;
        public event Action<ISetRegisterModel> SetRegisterModelEvent;
        public event Action<ISetRegisterModel> SetRegisterViewEvent;
        public event Action<WriteRegWrapper, string> SetWriteRegWrapperEvent;
        public event Action<int> FoldOutChagned;

        public OnlineTextBox(OnlineTextBoxElementGenerator generator, ICSharpCode.AvalonEdit.TextEditor textEditor, double defaultFontSize,
            string tokenText, string variableAddress, MonitorEnumWrapper monitorEnumWrapper, bool isEditableString, int offset,
            bool forceEnabled, bool triggerEnabled, bool setOnOffEnabled, ISetRegisterModel setRegisterModel, Func<bool> canFoldOut)
            : base(textEditor, string.Empty)
        {
            this.tokenText = tokenText;
            this.VariableAddress = variableAddress;
            this.MonitorEnumWrapper = monitorEnumWrapper;
            this.isEditableString = isEditableString;
            this.Offset = offset;
            this.forceEnabled = forceEnabled;
            this.triggerEnabled = triggerEnabled;
            this.setOnOffEnabled = setOnOffEnabled;
            this.setRegisterModel = setRegisterModel;
            this.canFoldOut = canFoldOut;
            this.Width = Math.Max(defaultFontSize, 1) * 5;
            this.MinWidth = this.Width;
            this.ContextMenuOpening += (s, e) => this.ContextMenu = CreateContextMenu();
            this.ContextMenu = CreateContextMenu();
        }

        public string VariableAddress { get; }

        public MonitorEnumWrapper MonitorEnumWrapper { get; }

        public bool EnableDIsplayFormatContextMenu { get; set; } = true;

        public DisplayFormat DisplayFormat
        {
            get { return MonitorEnumWrapper.DisplayFormat; }
            set { MonitorEnumWrapper.DisplayFormat = value; InvalidateVisual(); }
        }

        public DisplayBit DisplayBit
        {
            get { return MonitorEnumWrapper.DisplayBit; }
            set { MonitorEnumWrapper.DisplayBit = value; }
        }

        public DisplayFormat DefaultDisplayFormat
        {
            get { return MonitorEnumWrapper.DefaultDisplayFormat; }
            set { MonitorEnumWrapper.DefaultDisplayFormat = value; }
        }

        public List<DisplayFormat> DisplayFormatSupportList
        {
            get { return MonitorEnumWrapper.DisplayFormatSupportList; }
            set { MonitorEnumWrapper.DisplayFormatSupportList = value; }
        }

        public void SetForceLock(bool forceOn)
        {
            MonitorEnumWrapper.IsForceOn = forceOn;
            InvalidateVisual();
        }

        public void SetFoldingIn(bool foldIn)
        {
            isFoldOut = !foldIn;
        }

        /// <summary>Enter on a folded-out box writes the value prepared in its wrapper.</summary>
        public void OnlineTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (isFoldOut && isEditableString && e.Key == Key.Enter && !string.IsNullOrEmpty(MonitorEnumWrapper.ValueSetting))
            {
                int stringLength = (MonitorEnumWrapper.VarBaseType as Tag.Type.StringType)?.Length ?? 0;
                OnValueSettingEvent?.Invoke(VariableAddress, MonitorEnumWrapper.ValueSetting, DisplayFormat, DisplayBit, stringLength);
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (canFoldOut?.Invoke() != true)
            {
                return;
            }

            isFoldOut = !isFoldOut;
            FoldOutChagned?.Invoke(Offset);
            SetWriteRegWrapperEvent?.Invoke(new WriteRegWrapper(isFoldOut, isFoldOut ? Offset : -1, tokenText?.Length ?? 0, VariableAddress, MonitorEnumWrapper), Text);
            if (setRegisterModel != null)
            {
                setRegisterModel.RegisterName = VariableAddress;
                setRegisterModel.SymbolName = tokenText;
                setRegisterModel.DisplayBit = DisplayBit;
                setRegisterModel.DisplayFormat = DisplayFormat;
                setRegisterModel.DefaultDisplayFormat = DefaultDisplayFormat;
                setRegisterModel.VarBaseType = MonitorEnumWrapper.VarBaseType;
                setRegisterModel.PresentValue = Text;
                SetRegisterModelEvent?.Invoke(setRegisterModel);
                SetRegisterViewEvent?.Invoke(setRegisterModel);
            }
        }

        private ContextMenu CreateContextMenu()
        {
            var menu = new ContextMenu();
            if (EnableDIsplayFormatContextMenu && DisplayFormatSupportList != null)
            {
                menu.Items.Add(FormatMenu("Element", () => DisplayFormatChagned?.Invoke(this, EventArgs.Empty)));
                menu.Items.Add(FormatMenu("Tag", () => TagDisplayFormatChanged?.Invoke(this, EventArgs.Empty)));
                menu.Items.Add(FormatMenu("Block", () => BlockDisplayFormatChanged?.Invoke(this, EventArgs.Empty)));
            }

            if (MonitorEnumWrapper.CanSwithDisplaySize)
            {
                menu.Items.Add(Item(DisplayBit == DisplayBit.WORD ? "Show DWORD" : "Show WORD", () =>
                {
                    DisplayBit = DisplayBit == DisplayBit.WORD ? DisplayBit.DWORD : DisplayBit.WORD;
                    TagDisplayBitChanged?.Invoke(this, EventArgs.Empty);
                }));
            }

            if (forceEnabled)
            {
                menu.Items.Add(Item("Force ON", () => OnLockBooleanRegisterEvent?.Invoke(VariableAddress, true)));
                menu.Items.Add(Item("Force OFF", () => OnLockBooleanRegisterEvent?.Invoke(VariableAddress, false)));
                menu.Items.Add(Item("Unlock", () => OnUnlockBooleanRegisterEvent?.Invoke(VariableAddress)));
                menu.Items.Add(Item("Unlock all", () => OnUnlockAllBooleanRegistersEvent?.Invoke()));
            }

            if (triggerEnabled)
            {
                menu.Items.Add(Item("Rising trigger", () => OnRisingTriggerBooleanRegistersEvent?.Invoke(VariableAddress)));
                menu.Items.Add(Item("Falling trigger", () => OnFallingTriggerBooleanRegistersEvent?.Invoke(VariableAddress)));
            }

            if (setOnOffEnabled)
            {
                menu.Items.Add(Item("Set ON", () => OnBoolSetOnEvent?.Invoke(VariableAddress)));
                menu.Items.Add(Item("Set OFF", () => OnBoolSetOffEvent?.Invoke(VariableAddress)));
            }

            return menu;
        }

        private MenuItem FormatMenu(string scope, Action changed)
        {
            var scopeItem = new MenuItem { Header = scope };
            foreach (DisplayFormat format in DisplayFormatSupportList)
            {
                var format1 = format;
                scopeItem.Items.Add(Item(format.ToString(), () =>
                {
                    DisplayFormat = format1;
                    changed();
                }));
            }

            return scopeItem;
        }

        private static MenuItem Item(string header, Action click)
        {
            var item = new MenuItem { Header = header };
            item.Click += (s, e) => click();
            return item;
        }
    }
}
