/*
 * Backs a register-setting dialog by wrapping one ISetRegisterModel and exposing its display
 * width, display format, value-range text and per-bit checkboxes as bindable properties. Changing
 * the selected display bit enables the matching 16-bit checkbox groups, clears the higher bits and
 * rebuilds the format list; changing the format writes it back to the wrapped model. Toggling any
 * of the 64 bit checkboxes flips one bit of a shared long accumulator, which is then written to
 * the model's PresentValue as a 16#-prefixed hex string. Writing a value to a register goes
 * through a WriteRegValueAdaptor, and address checks go through two delegates injected at
 * construction. Cancel, reset and confirm are passed on to subscribers as events.
 */
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Localization;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.UI.Utility.Module;

namespace PelreLin.DranoVel.Programming.UI.Utility.Module
{
    /// <summary>
    /// View model for one register-setting session: bindable state is stored through the base class
    /// GetProperty/SetProperty, while presentLongValue and the two selected-item fields are plain
    /// fields kept in step by the handlers below.
    /// </summary>
    public class SetRegisterWrappedModel:
        NotifyPropertyChangedModel
    {        
        /// <summary>
        /// Injected once in the constructor and never replaced; WriteRegister does nothing while it
        /// is null.
        /// </summary>
        private readonly WriteRegValueAdaptor writeRegValueAdaptor;
        /// <summary>
        /// Captured once from GetHashCode in the constructor, so it stays fixed for the life of the
        /// instance even if later state changes.
        /// </summary>
        public string HashCode { get; private set; }
        public string Name { get; set; } = string.Empty;
        /// <summary>
        /// Read-only view of the adaptor given to the constructor, for callers that need to write
        /// through the same adaptor.
        /// </summary>
        public WriteRegValueAdaptor WriteRegValueAdaptor
        {
            get
            {
                return writeRegValueAdaptor;
            }
        }
        /// <summary>
        /// Separate from SetRegisterModel.VarBaseType: StringTypeLength and WriteRegister read this
        /// one, while OnDisplayBitChanged reads the model's.
        /// </summary>
        public BaseType VarBaseType
        {
            get => GetProperty(() => VarBaseType);
            set => SetProperty(() => VarBaseType, value);
        }
        /// <summary>
        /// Returns the declared length only when VarBaseType is a StringType, and 0 for any other
        /// type or for null, because the `is` test fails on null.
        /// </summary>
        public int StringTypeLength
        {
            get
            {
                if (VarBaseType is StringType)
                {
                    return ((StringType)VarBaseType).Length;
                }
                return 0;
            }
        }
        /// <summary>
        /// Filled in the constructor with every DisplayBit value except BOOL, BYTE and LWORD.
        /// </summary>
        public ObservableCollection<DisplayBit> DisplayBitList
        {
            get => GetProperty(() => DisplayBitList);
            set => SetProperty(() => DisplayBitList, value);
        }
        /// <summary>
        /// Null until a display bit is chosen while the model has a base type; rebuilt by
        /// OnDisplayBitChanged and OnChagneDisplayFormatList from DisplayFormatListFactory.
        /// </summary>
        public ObservableCollection<DisplayFormat> DisplayFormatList
        {
            get => GetProperty(() => DisplayFormatList);
            set => SetProperty(() => DisplayFormatList, value);
        }        
        public Visibility DataSizeComboBoxVisibility
        {
            get => GetProperty(() => DataSizeComboBoxVisibility);
            set => SetProperty(() => DataSizeComboBoxVisibility, value);
        }
        public Boolean DataSizeComboBoxEnabled
        {
            get => GetProperty(() => DataSizeComboBoxEnabled);
            set => SetProperty(() => DataSizeComboBoxEnabled, value);
        }
        public Visibility VarBaseTypeVisibility
        {
            get => GetProperty(() => VarBaseTypeVisibility);
            set => SetProperty(() => VarBaseTypeVisibility, value);
        }
        public Boolean VarBaseTypeVisible
        {
            get => GetProperty(() => VarBaseTypeVisible);
            set => SetProperty(() => VarBaseTypeVisible, value);
        }
        /// <summary>
        /// Injected check on an address typed by the user; IsValidUserKeyinAddress treats a null
        /// delegate as invalid.
        /// </summary>
        public Predicate<string> IsValidUserKeyinVarAddress
        {
            get => GetProperty(() => IsValidUserKeyinVarAddress);
            set => SetProperty(() => IsValidUserKeyinVarAddress, value);
        }
        /// <summary>
        /// Injected parser that validates an address string and outputs the parsed Addressing;
        /// IsValidAddress discards the output and keeps only the result.
        /// </summary>
        public OneOutDelegate<string, Addressing> ValidateAddressFormat
        {
            get => GetProperty(() => ValidateAddressFormat);
            set => SetProperty(() => ValidateAddressFormat, value);
        }
        public bool CanConfirmed
        {
            get => GetProperty(() => CanConfirmed);
            set => SetProperty(() => CanConfirmed, value);
        }
        /// <summary>
        /// The wrapped model that every handler reads and writes; it must be non-null before
        /// DisplayBitSelectedItem is first set, because OnDisplayBitChanged dereferences it without
        /// a check.
        /// </summary>
        public ISetRegisterModel SetRegisterModel
        {
            get => GetProperty(() => SetRegisterModel);
            set => SetProperty(() => SetRegisterModel, value);
        }
        /// <summary>
        /// Three-line range summary (decimal, hex, binary) built by OnChagneOperationDescription.
        /// </summary>
        public string OperationDescription
        {
            get => GetProperty(() => OperationDescription);
            set => SetProperty(() => OperationDescription, value);
        }
        /// <summary>
        /// When true, a display bit change also rewrites the model's PresentValue from the bit
        /// accumulator.
        /// </summary>
        public bool IsBinaryPaneShown
        {
            get => GetProperty(() => IsBinaryPaneShown);
            set => SetProperty(() => IsBinaryPaneShown, value);
        }
        /// <summary>
        /// Stored as object so the view can bind any selection; only a DisplayBit value makes
        /// OnDisplayBitChanged act.
        /// </summary>
        public object DisplayBitSelectedItem
        {
            get => displayBitSelectedItem;
            set
            {
                // The field is assigned before OnDisplayBitChanged runs because that handler reads
                // the new selection back through the getter.
                displayBitSelectedItem = value;
                // The handler runs before the change notification, so bound views are notified
                // after the panels, bit accumulator and format list have already been updated. The
                // notification is raised on every assignment, even when the value is unchanged.
                OnDisplayBitChanged();
                RaisePropertyChanged(() => DisplayBitSelectedItem);
            }
        }
        /// <summary>
        /// Like DisplayBitSelectedItem, the setter has no equality check, so assigning the same
        /// format again still calls OnDisplayFormatChanged and raises the notification.
        /// </summary>
        public object DisplayFormatSelectedItem
        {
            get => displayFormatSelectedItem;
            set
            {
                displayFormatSelectedItem = value;
                // Writes the format into the model only when the new value is a DisplayFormat;
                // assigning null leaves the model's format unchanged.
                OnDisplayFormatChanged();
                RaisePropertyChanged(() => DisplayFormatSelectedItem);
            }
        }
        public bool DisplayFormatReadOnly
        {
            get => GetProperty(() => DisplayFormatReadOnly);
            set => SetProperty(() => DisplayFormatReadOnly, value);
        }
        public bool IsDisplayFormatVisible
        {
            get => GetProperty(() => IsDisplayFormatVisible);
            set => SetProperty(() => IsDisplayFormatVisible, value);
        }

        /// <summary>
        /// Created lazily on first read and has no setter, so every caller shares the same
        /// collection instance; OnCanceled empties it.
        /// </summary>
        public ObservableCollection<ISetRegisterModel> HistoryItemsSource
        {
            get => historyItemsSource ?? (historyItemsSource = new ObservableCollection<ISetRegisterModel>());
        }
        public ISetRegisterModel HistorySelectedItem
        {
            get => GetProperty(() => HistorySelectedItem);
            set => SetProperty(() => HistorySelectedItem, value);
        }        
        /// <summary>
        /// Bits 0-15 have no clearing callback; OnDisplayBitChanged always enables this group.
        /// </summary>
        public bool StackPanel_Bit_0_15_Enabled
        {
            get => GetProperty(() => StackPanel_Bit_0_15_Enabled);
            set => SetProperty(() => StackPanel_Bit_0_15_Enabled, value);
        }
        /// <summary>
        /// The callback passed to SetProperty clears bits 16-31 of presentLongValue; it leaves the
        /// IsCheckedBit16-31 properties as they are.
        /// </summary>
        public bool StackPanel_Bit_16_31_Enabled
        {
            get => GetProperty(() => StackPanel_Bit_16_31_Enabled);
            set => SetProperty(() => StackPanel_Bit_16_31_Enabled, value,
                () =>
                { ClearBits(ref presentLongValue, 16, 16); }
            );
        }
        /// <summary>
        /// Clears bits 32-47 of the accumulator through the SetProperty callback, using the same
        /// pattern as the 16-31 group.
        /// </summary>
        public bool StackPanel_Bit_32_47_Enabled
        {
            get => GetProperty(() => StackPanel_Bit_32_47_Enabled);
            set => SetProperty(() => StackPanel_Bit_32_47_Enabled, value,
                () =>
                { ClearBits(ref presentLongValue, 32, 16); }
            );
        }
        /// <summary>
        /// Clears bits 48-63 of the accumulator through the SetProperty callback.
        /// </summary>
        public bool StackPanel_Bit_48_63_Enabled
        {
            get => GetProperty(() => StackPanel_Bit_48_63_Enabled);
            set => SetProperty(() => StackPanel_Bit_48_63_Enabled, value,
                () =>
                { ClearBits(ref presentLongValue, 48, 16); }
            );
        }
        /// <summary>
        /// Each IsCheckedBitN property has the same shape: its SetProperty callback calls
        /// OnPresentValueChanged(N), which XORs bit N and does not read the new bool, so the
        /// accumulator tracks the checkbox only through these toggles.
        /// </summary>
        public bool IsCheckedBit0
        {
            get => GetProperty(() => IsCheckedBit0);
            set => SetProperty(() => IsCheckedBit0, value,
                () =>
                { OnPresentValueChanged(0); }
            );
        }
        public bool IsCheckedBit1
        {
            get => GetProperty(() => IsCheckedBit1);
            set => SetProperty(() => IsCheckedBit1, value,
                () =>
                { OnPresentValueChanged(1); }
            );
        }
        public bool IsCheckedBit2
        {
            get => GetProperty(() => IsCheckedBit2);
            set => SetProperty(() => IsCheckedBit2, value,
                () =>
                { OnPresentValueChanged(2); }
            );
        }
        public bool IsCheckedBit3
        {
            get => GetProperty(() => IsCheckedBit3);
            set => SetProperty(() => IsCheckedBit3, value,
                () =>
                { OnPresentValueChanged(3); }
            );
        }
        public bool IsCheckedBit4
        {
            get => GetProperty(() => IsCheckedBit4);
            set => SetProperty(() => IsCheckedBit4, value,
                () =>
                { OnPresentValueChanged(4); }
            );
        }
        public bool IsCheckedBit5
        {
            get => GetProperty(() => IsCheckedBit5);
            set => SetProperty(() => IsCheckedBit5, value,
                () =>
                { OnPresentValueChanged(5); }
            );
        }
        public bool IsCheckedBit6
        {
            get => GetProperty(() => IsCheckedBit6);
            set => SetProperty(() => IsCheckedBit6, value,
                () =>
                { OnPresentValueChanged(6); }
            );
        }
        public bool IsCheckedBit7
        {
            get => GetProperty(() => IsCheckedBit7);
            set => SetProperty(() => IsCheckedBit7, value,
                () =>
                { OnPresentValueChanged(7); }
            );
        }
        public bool IsCheckedBit8
        {
            get => GetProperty(() => IsCheckedBit8);
            set => SetProperty(() => IsCheckedBit8, value,
                () =>
                { OnPresentValueChanged(8); }
            );
        }
        public bool IsCheckedBit9
        {
            get => GetProperty(() => IsCheckedBit9);
            set => SetProperty(() => IsCheckedBit9, value,
                () =>
                { OnPresentValueChanged(9); }
            );
        }
        public bool IsCheckedBit10
        {
            get => GetProperty(() => IsCheckedBit10);
            set => SetProperty(() => IsCheckedBit10, value,
                () =>
                { OnPresentValueChanged(10); }
            );
        }
        public bool IsCheckedBit11
        {
            get => GetProperty(() => IsCheckedBit11);
            set => SetProperty(() => IsCheckedBit11, value,
                () =>
                { OnPresentValueChanged(11); }
            );
        }
        public bool IsCheckedBit12
        {
            get => GetProperty(() => IsCheckedBit12);
            set => SetProperty(() => IsCheckedBit12, value,
                () =>
                { OnPresentValueChanged(12); }
            );
        }
        public bool IsCheckedBit13
        {
            get => GetProperty(() => IsCheckedBit13);
            set => SetProperty(() => IsCheckedBit13, value,
                () =>
                { OnPresentValueChanged(13); }
            );
        }
        public bool IsCheckedBit14
        {
            get => GetProperty(() => IsCheckedBit14);
            set => SetProperty(() => IsCheckedBit14, value,
                () =>
                { OnPresentValueChanged(14); }
            );
        }
        public bool IsCheckedBit15
        {
            get => GetProperty(() => IsCheckedBit15);
            set => SetProperty(() => IsCheckedBit15, value,
                () =>
                { OnPresentValueChanged(15); }
            );
        }
        /// <summary>
        /// Bits 16-31 belong to the second panel, enabled for DWORD and LWORD; OnDisplayBitChanged
        /// resets them when WORD is chosen.
        /// </summary>
        public bool IsCheckedBit16
        {
            get => GetProperty(() => IsCheckedBit16);
            set => SetProperty(() => IsCheckedBit16, value,
                () =>
                { OnPresentValueChanged(16); }
            );
        }
        public bool IsCheckedBit17
        {
            get => GetProperty(() => IsCheckedBit17);
            set => SetProperty(() => IsCheckedBit17, value,
                () =>
                { OnPresentValueChanged(17); }
            );
        }
        public bool IsCheckedBit18
        {
            get => GetProperty(() => IsCheckedBit18);
            set => SetProperty(() => IsCheckedBit18, value,
                () =>
                { OnPresentValueChanged(18); }
            );
        }
        public bool IsCheckedBit19
        {
            get => GetProperty(() => IsCheckedBit19);
            set => SetProperty(() => IsCheckedBit19, value,
                () =>
                { OnPresentValueChanged(19); }
            );
        }
        public bool IsCheckedBit20
        {
            get => GetProperty(() => IsCheckedBit20);
            set => SetProperty(() => IsCheckedBit20, value,
                () =>
                { OnPresentValueChanged(20); }
            );
        }
        public bool IsCheckedBit21
        {
            get => GetProperty(() => IsCheckedBit21);
            set => SetProperty(() => IsCheckedBit21, value,
                () =>
                { OnPresentValueChanged(21); }
            );
        }
        public bool IsCheckedBit22
        {
            get => GetProperty(() => IsCheckedBit22);
            set => SetProperty(() => IsCheckedBit22, value,
                () =>
                { OnPresentValueChanged(22); }
            );
        }
        public bool IsCheckedBit23
        {
            get => GetProperty(() => IsCheckedBit23);
            set => SetProperty(() => IsCheckedBit23, value,
                () =>
                { OnPresentValueChanged(23); }
            );
        }
        public bool IsCheckedBit24
        {
            get => GetProperty(() => IsCheckedBit24);
            set => SetProperty(() => IsCheckedBit24, value,
                () =>
                { OnPresentValueChanged(24); }
            );
        }
        public bool IsCheckedBit25
        {
            get => GetProperty(() => IsCheckedBit25);
            set => SetProperty(() => IsCheckedBit25, value,
                () =>
                { OnPresentValueChanged(25); }
            );
        }
        public bool IsCheckedBit26
        {
            get => GetProperty(() => IsCheckedBit26);
            set => SetProperty(() => IsCheckedBit26, value,
                () =>
                { OnPresentValueChanged(26); }
            );
        }
        public bool IsCheckedBit27
        {
            get => GetProperty(() => IsCheckedBit27);
            set => SetProperty(() => IsCheckedBit27, value,
                () =>
                { OnPresentValueChanged(27); }
            );
        }
        public bool IsCheckedBit28
        {
            get => GetProperty(() => IsCheckedBit28);
            set => SetProperty(() => IsCheckedBit28, value,
                () =>
                { OnPresentValueChanged(28); }
            );
        }
        public bool IsCheckedBit29
        {
            get => GetProperty(() => IsCheckedBit29);
            set => SetProperty(() => IsCheckedBit29, value,
                () =>
                { OnPresentValueChanged(29); }
            );
        }
        public bool IsCheckedBit30
        {
            get => GetProperty(() => IsCheckedBit30);
            set => SetProperty(() => IsCheckedBit30, value,
                () =>
                { OnPresentValueChanged(30); }
            );
        }
        public bool IsCheckedBit31
        {
            get => GetProperty(() => IsCheckedBit31);
            set => SetProperty(() => IsCheckedBit31, value,
                () =>
                { OnPresentValueChanged(31); }
            );
        }
        /// <summary>
        /// Bits 32-63 are reset together by ResetIsChecked_Bit_32_63 whenever WORD or DWORD is
        /// chosen.
        /// </summary>
        public bool IsCheckedBit32
        {
            get => GetProperty(() => IsCheckedBit32);
            set => SetProperty(() => IsCheckedBit32, value,
                () =>
                { OnPresentValueChanged(32); }
            );
        }
        public bool IsCheckedBit33
        {
            get => GetProperty(() => IsCheckedBit33);
            set => SetProperty(() => IsCheckedBit33, value,
                () =>
                { OnPresentValueChanged(33); }
            );
        }
        public bool IsCheckedBit34
        {
            get => GetProperty(() => IsCheckedBit34);
            set => SetProperty(() => IsCheckedBit34, value,
                () =>
                { OnPresentValueChanged(34); }
            );
        }
        public bool IsCheckedBit35
        {
            get => GetProperty(() => IsCheckedBit35);
            set => SetProperty(() => IsCheckedBit35, value,
                () =>
                { OnPresentValueChanged(35); }
            );
        }
        public bool IsCheckedBit36
        {
            get => GetProperty(() => IsCheckedBit36);
            set => SetProperty(() => IsCheckedBit36, value,
                () =>
                { OnPresentValueChanged(36); }
            );
        }
        public bool IsCheckedBit37
        {
            get => GetProperty(() => IsCheckedBit37);
            set => SetProperty(() => IsCheckedBit37, value,
                () =>
                { OnPresentValueChanged(37); }
            );
        }
        public bool IsCheckedBit38
        {
            get => GetProperty(() => IsCheckedBit38);
            set => SetProperty(() => IsCheckedBit38, value,
                () =>
                { OnPresentValueChanged(38); }
            );
        }
        public bool IsCheckedBit39
        {
            get => GetProperty(() => IsCheckedBit39);
            set => SetProperty(() => IsCheckedBit39, value,
                () =>
                { OnPresentValueChanged(39); }
            );
        }
        public bool IsCheckedBit40
        {
            get => GetProperty(() => IsCheckedBit40);
            set => SetProperty(() => IsCheckedBit40, value,
                () =>
                { OnPresentValueChanged(40); }
            );
        }
        public bool IsCheckedBit41
        {
            get => GetProperty(() => IsCheckedBit41);
            set => SetProperty(() => IsCheckedBit41, value,
                () =>
                { OnPresentValueChanged(41); }
            );
        }
        public bool IsCheckedBit42
        {
            get => GetProperty(() => IsCheckedBit42);
            set => SetProperty(() => IsCheckedBit42, value,
                () =>
                { OnPresentValueChanged(42); }
            );
        }
        public bool IsCheckedBit43
        {
            get => GetProperty(() => IsCheckedBit43);
            set => SetProperty(() => IsCheckedBit43, value,
                () =>
                { OnPresentValueChanged(43); }
            );
        }
        public bool IsCheckedBit44
        {
            get => GetProperty(() => IsCheckedBit44);
            set => SetProperty(() => IsCheckedBit44, value,
                () =>
                { OnPresentValueChanged(44); }
            );
        }
        public bool IsCheckedBit45
        {
            get => GetProperty(() => IsCheckedBit45);
            set => SetProperty(() => IsCheckedBit45, value,
                () =>
                { OnPresentValueChanged(45); }
            );
        }
        public bool IsCheckedBit46
        {
            get => GetProperty(() => IsCheckedBit46);
            set => SetProperty(() => IsCheckedBit46, value,
                () =>
                { OnPresentValueChanged(46); }
            );
        }
        public bool IsCheckedBit47
        {
            get => GetProperty(() => IsCheckedBit47);
            set => SetProperty(() => IsCheckedBit47, value,
                () =>
                { OnPresentValueChanged(47); }
            );
        }
        /// <summary>
        /// Last group, bits 48-63, enabled only when DisplayBit is LWORD.
        /// </summary>
        public bool IsCheckedBit48
        {
            get => GetProperty(() => IsCheckedBit48);
            set => SetProperty(() => IsCheckedBit48, value,
                () =>
                { OnPresentValueChanged(48); }
            );
        }
        public bool IsCheckedBit49
        {
            get => GetProperty(() => IsCheckedBit49);
            set => SetProperty(() => IsCheckedBit49, value,
                () =>
                { OnPresentValueChanged(49); }
            );
        }
        public bool IsCheckedBit50
        {
            get => GetProperty(() => IsCheckedBit50);
            set => SetProperty(() => IsCheckedBit50, value,
                () =>
                { OnPresentValueChanged(50); }
            );
        }
        public bool IsCheckedBit51
        {
            get => GetProperty(() => IsCheckedBit51);
            set => SetProperty(() => IsCheckedBit51, value,
                () =>
                { OnPresentValueChanged(51); }
            );
        }
        public bool IsCheckedBit52
        {
            get => GetProperty(() => IsCheckedBit52);
            set => SetProperty(() => IsCheckedBit52, value,
                () =>
                { OnPresentValueChanged(52); }
            );
        }
        public bool IsCheckedBit53
        {
            get => GetProperty(() => IsCheckedBit53);
            set => SetProperty(() => IsCheckedBit53, value,
                () =>
                { OnPresentValueChanged(53); }
            );
        }
        public bool IsCheckedBit54
        {
            get => GetProperty(() => IsCheckedBit54);
            set => SetProperty(() => IsCheckedBit54, value,
                () =>
                { OnPresentValueChanged(54); }
            );
        }
        public bool IsCheckedBit55
        {
            get => GetProperty(() => IsCheckedBit55);
            set => SetProperty(() => IsCheckedBit55, value,
                () =>
                { OnPresentValueChanged(55); }
            );
        }
        public bool IsCheckedBit56
        {
            get => GetProperty(() => IsCheckedBit56);
            set => SetProperty(() => IsCheckedBit56, value,
                () =>
                { OnPresentValueChanged(56); }
            );
        }
        public bool IsCheckedBit57
        {
            get => GetProperty(() => IsCheckedBit57);
            set => SetProperty(() => IsCheckedBit57, value,
                () =>
                { OnPresentValueChanged(57); }
            );
        }
        public bool IsCheckedBit58
        {
            get => GetProperty(() => IsCheckedBit58);
            set => SetProperty(() => IsCheckedBit58, value,
                () =>
                { OnPresentValueChanged(58); }
            );
        }
        public bool IsCheckedBit59
        {
            get => GetProperty(() => IsCheckedBit59);
            set => SetProperty(() => IsCheckedBit59, value,
                () =>
                { OnPresentValueChanged(59); }
            );
        }
        public bool IsCheckedBit60
        {
            get => GetProperty(() => IsCheckedBit60);
            set => SetProperty(() => IsCheckedBit60, value,
                () =>
                { OnPresentValueChanged(60); }
            );
        }
        public bool IsCheckedBit61
        {
            get => GetProperty(() => IsCheckedBit61);
            set => SetProperty(() => IsCheckedBit61, value,
                () =>
                { OnPresentValueChanged(61); }
            );
        }
        public bool IsCheckedBit62
        {
            get => GetProperty(() => IsCheckedBit62);
            set => SetProperty(() => IsCheckedBit62, value,
                () =>
                { OnPresentValueChanged(62); }
            );
        }
        public bool IsCheckedBit63
        {
            get => GetProperty(() => IsCheckedBit63);
            set => SetProperty(() => IsCheckedBit63, value,
                () =>
                { OnPresentValueChanged(63); }
            );
        }

        /// <summary>
        /// Backing fields for the two selected-item properties, written directly instead of through
        /// SetProperty so that their setters can run handlers first.
        /// </summary>
        private object displayBitSelectedItem;
        private object displayFormatSelectedItem;
        /// <summary>
        /// Passed to every conversion and register write in this class, and never changed within
        /// it.
        /// </summary>
        private bool isIecDecimalPlace = true;
        /// <summary>
        /// Taken from UIFrameworkManager when the instance is created and used to look up the range
        /// labels for OperationDescription.
        /// </summary>
        private readonly ILanguageManager languageManager = UIFrameworkManager.LanguageManager;
        /// <summary>
        /// While false, OnPresentValueChanged() skips rebuilding PresentValue;
        /// ResetIsChecked_Bit_0_63 lowers it for one reset and then restores it to true.
        /// </summary>
        private bool canPresentValueChanged = true; 

        /// <summary>
        /// Raised by OnCanceled after the history has been cleared.
        /// </summary>
        public event EventHandler Canceled;
        public event EventHandler Reseted;
        /// <summary>
        /// Carries the confirmed model to subscribers; TryGetInvocationListConfirmed reports
        /// whether anyone is listening.
        /// </summary>
        public event Action<ISetRegisterModel> Confirmed;
        /// <summary>
        /// Invoked after every display bit or display format change so the owner can revalidate;
        /// any value it returns is discarded here.
        /// </summary>
        public event Func<bool> ValidationTrigEvent;

        /// <summary>
        /// The order matters: SetRegisterModel must be set before DisplayBitSelectedItem, because
        /// that setter runs OnDisplayBitChanged against the model.
        /// </summary>
        public SetRegisterWrappedModel(ISetRegisterModel model, Predicate<string> isValidUserKeyinVarAddress,
                                        OneOutDelegate<string, Addressing> validateAddressFormat,
                                        WriteRegValueAdaptor writeRegValueAdaptor)
        {
            // Turns the object hash into a string key, fixed for this instance.
            HashCode = this.GetHashCode().ToString();
            this.writeRegValueAdaptor = writeRegValueAdaptor;
            SetRegisterModel = model;
            IsValidUserKeyinVarAddress = isValidUserKeyinVarAddress;
            ValidateAddressFormat = validateAddressFormat;

            // The model's width is set directly, then the selected item is set to the same value
            // so that OnDisplayBitChanged runs its panel and format logic once.
            SetRegisterModel.DisplayBit = default(DisplayBit);
            // The setter runs OnDisplayBitChanged, which enables or disables the bit panels, may
            // build a format list and invokes ValidationTrigEvent while the constructor is still
            // running.
            DisplayBitSelectedItem = default(DisplayBit);

            // Hexadecimal is the starting format; setting the selected item then runs
            // OnDisplayFormatChanged, which writes the same value back to the model.
            SetRegisterModel.DisplayFormat = DisplayFormat.Hexadecimal;
            DisplayFormatSelectedItem = DisplayFormat.Hexadecimal;

            IsBinaryPaneShown = false;            
            DisplayFormatReadOnly = false;
            DataSizeComboBoxVisibility = Visibility.Collapsed;
            DataSizeComboBoxEnabled = false;
            VarBaseTypeVisibility = Visibility.Visible;
            VarBaseTypeVisible = true;

            // Discards any format list OnDisplayBitChanged built during construction; a list
            // appears again on the next display bit change or language change.
            DisplayFormatList = null;
            // Starts from every value of the DisplayBit enum, and the following Remove calls take
            // out the ones the dialog does not offer.
            DisplayBitList = new ObservableCollection<DisplayBit>(Enum.GetValues(typeof(DisplayBit)).Cast<DisplayBit>().ToList());
            // Remove returns false without throwing if the value is absent, so these three calls
            // cannot fail on a smaller enum.
            DisplayBitList.Remove(DisplayBit.BOOL);
            DisplayBitList.Remove(DisplayBit.BYTE);
            DisplayBitList.Remove(DisplayBit.LWORD);
        }
        /// <summary>
        /// Has the EventHandler shape so it can be subscribed to a language change notification; it
        /// rebuilds the localized range text and then the format list.
        /// </summary>
        public void OnLanguageChanged(object sender, EventArgs e)
        {
            OnChagneOperationDescription();
            OnChagneDisplayFormatList();
        }
        /// <summary>
        /// Rebuilds the format list for the current display bit while keeping the user's current
        /// format selection.
        /// </summary>
        private void OnChagneDisplayFormatList()
        {
            // The selection is saved before the list is replaced, because a new list bound to the
            // view may not keep the old selection.
            var perDisplayFormat = DisplayFormatSelectedItem;
            // Radian stays available only when it is the current selection: with Radian chosen the
            // factory is asked for a list including it (true), otherwise for the list without it
            // (false).
            if (perDisplayFormat is DisplayFormat display && display == DisplayFormat.Radian)
            {
                DisplayFormatList = DisplayFormatListFactory.GetDisplayFormatList(DisplayBitSelectedItem?.ToString(), true);
            }
            else
            {
                DisplayFormatList = DisplayFormatListFactory.GetDisplayFormatList(DisplayBitSelectedItem?.ToString(), false);
            }
            // Reassigning the saved value runs OnDisplayFormatChanged again and raises the
            // notification so the view selects it in the new list; a saved null leaves the model's
            // format alone.
            DisplayFormatSelectedItem = perDisplayFormat;
        }
        /// <summary>
        /// The history is cleared before subscribers run, so handlers of Canceled see an empty
        /// HistoryItemsSource.
        /// </summary>
        public void OnCanceled(EventArgs e)
        {
            HistoryItemsSource.Clear();
            Canceled?.Invoke(this, e);
        }
        /// <summary>
        /// The checkboxes are reset first with the present-value update left on, so subscribers to
        /// Reseted see the PresentValue produced by the reset.
        /// </summary>
        public void OnReseted(EventArgs e)
        {
            ResetIsChecked_Bit_0_63();
            Reseted?.Invoke(this, e);
        }
        /// <summary>
        /// Only passes the model on; it does not write the register or touch the history.
        /// </summary>
        public void OnConfirmed(ISetRegisterModel model)
        {
            Confirmed?.Invoke(model);
        }

        /// <summary>
        /// Accumulator for the 64 bit checkboxes: each checkbox toggle XORs one bit, ClearBits
        /// zeroes ranges, and OnPresentValueChanged() formats it into PresentValue.
        /// </summary>
        private long presentLongValue = 0;
        /// <summary>
        /// Backing field for HistoryItemsSource, created on first read.
        /// </summary>
        private ObservableCollection<ISetRegisterModel> historyItemsSource;

        /// <summary>
        /// Runs on every DisplayBitSelectedItem assignment; it does nothing unless the new
        /// selection is a DisplayBit, so null or a foreign object leaves all state alone.
        /// </summary>
        private void OnDisplayBitChanged()
        {
            if (DisplayBitSelectedItem is DisplayBit displayBit)
            {
                SetRegisterModel.DisplayBit = displayBit;
                // The switch reads the value just written to the model, so it matches displayBit.
                switch (SetRegisterModel.DisplayBit)
                {
                    // The default label shares the WORD branch, so any width other than DWORD or
                    // LWORD (for example BOOL or BYTE) is treated as 16 bits.
                    default:
                    case DisplayBit.WORD:
                        StackPanel_Bit_0_15_Enabled = true;
                        StackPanel_Bit_16_31_Enabled = false;
                        StackPanel_Bit_32_47_Enabled = false;
                        StackPanel_Bit_48_63_Enabled = false;

                        // Clears bits 16-63 of the accumulator in one call; the two resets that
                        // follow uncheck the boxes above bit 15.
                        ClearBits(ref presentLongValue, 16, 48);
                        ResetIsChecked_Bit_16_31();
                        ResetIsChecked_Bit_32_63();
                        break;
                    // DWORD keeps bits 0-31 and drops the upper 32.
                    case DisplayBit.DWORD:
                        StackPanel_Bit_0_15_Enabled = true;
                        StackPanel_Bit_16_31_Enabled = true;
                        StackPanel_Bit_32_47_Enabled = false;
                        StackPanel_Bit_48_63_Enabled = false;

                        // Clears bits 32-63 of the accumulator; bits 0-31 and their checkboxes are
                        // kept.
                        ClearBits(ref presentLongValue, 32, 32);
                        ResetIsChecked_Bit_32_63();
                        break;
                    // LWORD enables all four panels and clears nothing, so any bits set earlier
                    // remain.
                    case DisplayBit.LWORD:
                        StackPanel_Bit_0_15_Enabled = true;
                        StackPanel_Bit_16_31_Enabled = true;
                        StackPanel_Bit_32_47_Enabled = true;
                        StackPanel_Bit_48_63_Enabled = true;
                        break;
                }

                // The format list and default format come from the model's base type; with no base
                // type the list and selection are both cleared.
                if (SetRegisterModel.VarBaseType != null)
                {
                    // An empty selection is filled from the model first so the Radian test below
                    // has a value to compare.
                    if (DisplayFormatSelectedItem == null)
                    {
                        DisplayFormatSelectedItem = SetRegisterModel.DisplayFormat;
                    }
                    //  設定Display Format可選List
                    if (DisplayFormatSelectedItem != null && (DisplayFormat)DisplayFormatSelectedItem == DisplayFormat.Radian)
                    {
                        // Lists that include Radian are requested only while Radian is already
                        // selected, so switching width does not drop that choice.
                        DisplayFormatList = DisplayFormatListFactory.GetDisplayFormatList(displayBitSelectedItem.ToString(), true);
                    }
                    else if (displayBitSelectedItem != null)
                    {
                        DisplayFormatList = DisplayFormatListFactory.GetDisplayFormatList(displayBitSelectedItem.ToString(), false);
                    }
                    else
                    {
                        DisplayFormatList = DisplayFormatListFactory.GetDisplayFormatList(SetRegisterModel.VarBaseType.ToString(), false);
                    }
                    //  設定Display Format預設值
                    if (SetRegisterModel.VarBaseType.ToString() != "REAL")
                    {
                        // For every base type except REAL, the model's own format is reused when
                        // it has one; otherwise the first entry of the freshly built list is
                        // chosen.
                        if (SetRegisterModel?.DisplayFormat == null)
                        {
                            DisplayFormatSelectedItem = DisplayFormatList.FirstOrDefault();
                        }
                        else
                        {
                            DisplayFormatSelectedItem = SetRegisterModel?.DisplayFormat;
                        }
                    }
                    else
                    {
                        // REAL falls back to GeneralFloating when the model has no format.
                        DisplayFormatSelectedItem = SetRegisterModel?.DisplayFormat ?? DisplayFormat.GeneralFloating;
                    }
                }
                else
                {
                    // Setting the selection to null does not reach the model, because
                    // OnDisplayFormatChanged acts only on DisplayFormat values.
                    DisplayFormatList = null;
                    DisplayFormatSelectedItem = null;
                }

                // PresentValue is rewritten from the accumulator only while the binary pane is
                // shown, so a width change with the pane hidden leaves the typed value as it is.
                if (IsBinaryPaneShown)
                {
                    //  更新目前值
                    OnPresentValueChanged();
                }

                // Runs last, after width, panels and format are settled.
                ValidationTrigEvent?.Invoke();
            }
        }
        /// <summary>
        /// Writes the chosen format into the model and triggers revalidation; null or a
        /// non-DisplayFormat object is ignored.
        /// </summary>
        private void OnDisplayFormatChanged()
        {
            if (DisplayFormatSelectedItem is DisplayFormat displayFormat)
            {
                SetRegisterModel.DisplayFormat = displayFormat;
                ValidationTrigEvent?.Invoke();
            }
        }

        //  目前值轉換為二進制的數值
        private void OnPresentValueChanged(int bitNum)
        {
            // XOR toggles bit bitNum; for example, with the accumulator at 0, checking bit 0 and
            // then bit 4 gives 0x11 (17), and unchecking bit 4 returns it to 1. This runs even
            // while canPresentValueChanged is false.
            presentLongValue ^= (1L << bitNum);
            //  更新目前值
            OnPresentValueChanged();
        }
        /// <summary>
        /// Formats the accumulator into the model's PresentValue according to the model's current
        /// width.
        /// </summary>
        private void OnPresentValueChanged()
        {
            // ResetIsChecked_Bit_0_63(false) lowers this flag so that the string is not rebuilt
            // once per checkbox during a bulk reset.
            if (canPresentValueChanged)
            {
                // A new builder is created on each call, so the 16# prefix appears once.
                StringBuilder pvStrBuilder = new StringBuilder("16#");  //  使用hex顯示Present Value
                switch (SetRegisterModel.DisplayBit)
                {
                    case DisplayBit.WORD:
                        // The Int16 cast keeps only the low 16 bits, so for an accumulator of 17
                        // the result is 16# followed by ToHexString's output for 17.
                        SetRegisterModel.PresentValue = pvStrBuilder.Append(RadixConversionExtension.ToHexString((Int16)presentLongValue))
                                                                                     .ToString();
                        break;
                    // The Int32 cast keeps the low 32 bits of the accumulator.
                    case DisplayBit.DWORD:
                        SetRegisterModel.PresentValue = pvStrBuilder.Append(RadixConversionExtension.ToHexString((Int32)presentLongValue))
                                                                                     .ToString();
                        break;
                    // LWORD formats the whole 64-bit accumulator; a width that matches none of the
                    // three cases leaves PresentValue unchanged.
                    case DisplayBit.LWORD:
                        SetRegisterModel.PresentValue = pvStrBuilder.Append(RadixConversionExtension.ToHexString(presentLongValue))
                                                                                     .ToString();
                        break;
                }
            }
        }

        //  清除特定的 Bit
        private void ClearBits(ref long longValue, int startIndex, int bitSize)
        {
            // Out-of-range requests are ignored: bitSize must be positive, startIndex non-negative
            // and the range must end at or below bit 64, so ClearBits(ref v, 60, 8) does nothing.
            if (bitSize > 0 && startIndex >= 0 && startIndex + bitSize <= 64)
            {
                //  建立遮罩值
                long mask = 0;
                // Builds a run of bitSize low one-bits; for bitSize 16 the mask is 0xFFFF.
                for (int i = 0; i < bitSize; ++i)
                {
                    mask |= (1 << i);
                }
                // Moves the run up to startIndex; for startIndex 32 and bitSize 16 the mask
                // becomes 0xFFFF shifted left 32, covering bits 32-47.
                mask <<= startIndex;

                //  清除指定的位
                longValue &= ~mask;
            }
        }

        // 重設 Bit 0 - 63
        public void ResetIsChecked_Bit_0_63(bool canPresentValueChanged = true)
        {
            // The flag is stored in a field because the checkbox callbacks reach
            // OnPresentValueChanged() through SetProperty and have no other way to receive it.
            this.canPresentValueChanged = canPresentValueChanged;

            ResetIsChecked_Bit_0_15();
            ResetIsChecked_Bit_16_31();
            ResetIsChecked_Bit_32_63();

            // Restored unconditionally, so later single checkbox toggles update PresentValue
            // again.
            this.canPresentValueChanged = true;
        }
        // 重設 Bit 0 - 15
        private void ResetIsChecked_Bit_0_15()
        {
            // Each assignment goes through the property setter, so any callback SetProperty runs
            // for it reaches OnPresentValueChanged with that bit index.
            IsCheckedBit0 = false;
            IsCheckedBit1 = false;
            IsCheckedBit2 = false;
            IsCheckedBit3 = false;
            IsCheckedBit4 = false;
            IsCheckedBit5 = false;
            IsCheckedBit6 = false;
            IsCheckedBit7 = false;
            IsCheckedBit8 = false;
            IsCheckedBit9 = false;
            IsCheckedBit10 = false;
            IsCheckedBit11 = false;
            IsCheckedBit12 = false;
            IsCheckedBit13 = false;
            IsCheckedBit14 = false;
            IsCheckedBit15 = false;
        }
        // 重設 Bit 16 - 31
        private void ResetIsChecked_Bit_16_31()
        {
            // Called by the full reset and by OnDisplayBitChanged when WORD is chosen.
            IsCheckedBit16 = false;
            IsCheckedBit17 = false;
            IsCheckedBit18 = false;
            IsCheckedBit19 = false;
            IsCheckedBit20 = false;
            IsCheckedBit21 = false;
            IsCheckedBit22 = false;
            IsCheckedBit23 = false;
            IsCheckedBit24 = false;
            IsCheckedBit25 = false;
            IsCheckedBit26 = false;
            IsCheckedBit27 = false;
            IsCheckedBit28 = false;
            IsCheckedBit29 = false;
            IsCheckedBit30 = false;
            IsCheckedBit31 = false;
        }
        // 重設 Bit 32 - 63
        private void ResetIsChecked_Bit_32_63()
        {
            // Called by the full reset and by OnDisplayBitChanged for both WORD and DWORD.
            IsCheckedBit32 = false;
            IsCheckedBit33 = false;
            IsCheckedBit34 = false;
            IsCheckedBit35 = false;
            IsCheckedBit36 = false;
            IsCheckedBit37 = false;
            IsCheckedBit38 = false;
            IsCheckedBit39 = false;
            IsCheckedBit40 = false;
            IsCheckedBit41 = false;
            IsCheckedBit42 = false;
            IsCheckedBit43 = false;
            IsCheckedBit44 = false;
            IsCheckedBit45 = false;
            IsCheckedBit46 = false;
            IsCheckedBit47 = false;
            IsCheckedBit48 = false;
            IsCheckedBit49 = false;
            IsCheckedBit50 = false;
            IsCheckedBit51 = false;
            IsCheckedBit52 = false;
            IsCheckedBit53 = false;
            IsCheckedBit54 = false;
            IsCheckedBit55 = false;
            IsCheckedBit56 = false;
            IsCheckedBit57 = false;
            IsCheckedBit58 = false;
            IsCheckedBit59 = false;
            IsCheckedBit60 = false;
            IsCheckedBit61 = false;
            IsCheckedBit62 = false;
            IsCheckedBit63 = false;
        }

        /// <summary>
        /// Builds OperationDescription from the model's DisplayBit and DisplayFormat: Decimal shows
        /// the signed range of the width and any other format shows the unsigned range, each given
        /// in decimal, hex and binary.
        /// </summary>
        private void OnChagneOperationDescription()
        {
            StringBuilder usageBuilder = new StringBuilder();
            string usageMininumValue, usageMaximumValue;
            string usageBinaryMininumValue ;
            string usageBinaryMaximumValue ;
            string usageHexMininumValue;
            string usageHexMaximumValue;
            // The default label shares the WORD branch, as in OnDisplayBitChanged, so an unlisted
            // width gets the 16-bit ranges.
            switch (SetRegisterModel.DisplayBit)
            {
                default:
                case DisplayBit.WORD:
                    // The explicit Int16 casts choose the 16-bit overloads of ToBinaryString and
                    // ToHexString, so the text covers exactly 16 bits; for Decimal the decimal
                    // line reads -32768 ~ 32767.
                    if (SetRegisterModel.DisplayFormat == DisplayFormat.Decimal)
                    {
                        usageMininumValue = ((Int16)(-32768)).ToString();
                        usageMaximumValue = ((Int16)(32767)).ToString();
                        usageBinaryMininumValue = RadixConversionExtension.ToBinaryString((Int16)(-32768));
                        usageBinaryMaximumValue = RadixConversionExtension.ToBinaryString((Int16)(32767));
                        usageHexMininumValue = RadixConversionExtension.ToHexString((Int16)(-32768));
                        usageHexMaximumValue = RadixConversionExtension.ToHexString((Int16)(32767));
                    }
                    else
                    {
                        // Any format other than Decimal shows the unsigned 16-bit range, so the
                        // decimal line reads 0 ~ 65535.
                        usageMininumValue = ((UInt16)0).ToString();
                        usageMaximumValue = (( UInt16)(65535)).ToString();
                        usageBinaryMininumValue = RadixConversionExtension.ToBinaryString((UInt16)0);
                        usageBinaryMaximumValue = RadixConversionExtension.ToBinaryString((UInt16)65535);
                        usageHexMininumValue = RadixConversionExtension.ToHexString((UInt16)0);
                        usageHexMaximumValue = RadixConversionExtension.ToHexString((UInt16)65535);
                    }
                    break;
                case DisplayBit.DWORD:
                    // DWORD uses the Int32 limits for Decimal and the UInt32 limits for every
                    // other format.
                    if (SetRegisterModel.DisplayFormat == DisplayFormat.Decimal)
                    {
                        usageMininumValue = Int32.MinValue.ToString();
                        usageMaximumValue = Int32.MaxValue.ToString();
                        usageBinaryMininumValue = RadixConversionExtension.ToBinaryString(Int32.MinValue);
                        usageBinaryMaximumValue = RadixConversionExtension.ToBinaryString(Int32.MaxValue);
                        usageHexMininumValue = RadixConversionExtension.ToHexString(Int32.MinValue);
                        usageHexMaximumValue = RadixConversionExtension.ToHexString(Int32.MaxValue);
                    }
                    else
                    {
                        usageMininumValue = UInt32.MinValue.ToString();
                        usageMaximumValue = UInt32.MaxValue.ToString();
                        usageBinaryMininumValue = RadixConversionExtension.ToBinaryString(UInt32.MinValue);
                        usageBinaryMaximumValue = RadixConversionExtension.ToBinaryString(UInt32.MaxValue);
                        usageHexMininumValue = RadixConversionExtension.ToHexString(UInt32.MinValue);
                        usageHexMaximumValue = RadixConversionExtension.ToHexString(UInt32.MaxValue);
                    }
                    break;
                case DisplayBit.LWORD:
                    // LWORD uses the Int64 limits for Decimal and the UInt64 limits for every
                    // other format.
                    if (SetRegisterModel.DisplayFormat == DisplayFormat.Decimal)
                    {
                        usageMininumValue = Int64.MinValue.ToString();
                        usageMaximumValue = Int64.MaxValue.ToString();
                        usageBinaryMininumValue = RadixConversionExtension.ToBinaryString(Int64.MinValue);
                        usageBinaryMaximumValue = RadixConversionExtension.ToBinaryString(Int64.MaxValue);
                        usageHexMininumValue = RadixConversionExtension.ToHexString(Int64.MinValue);
                        usageHexMaximumValue = RadixConversionExtension.ToHexString(Int64.MaxValue);
                    }
                    else
                    {
                        usageMininumValue = UInt64.MinValue.ToString();
                        usageMaximumValue = UInt64.MaxValue.ToString();
                        usageBinaryMininumValue = RadixConversionExtension.ToBinaryString(UInt64.MinValue);
                        usageBinaryMaximumValue = RadixConversionExtension.ToBinaryString(UInt64.MaxValue);
                        usageHexMininumValue = RadixConversionExtension.ToHexString(UInt64.MinValue);
                        usageHexMaximumValue = RadixConversionExtension.ToHexString(UInt64.MaxValue);
                    }
                    break;
            }

            // The labels are fetched from the language manager on each call, which is why
            // OnLanguageChanged rebuilds this text.
            var binary = languageManager.GetString("PRG_SG_Binary");
            var decimalValue = languageManager.GetString("PRG_SG_Decimal");
            var hexadeimal = languageManager.GetString("PRG_SG_Hexadeimal");
            
            usageBuilder.Append(decimalValue);
            // Each line is the label, then min ~ max; the hex line adds a 16# prefix and the
            // binary line a 2# prefix, in IEC literal style.
            usageBuilder.Append(" " + usageMininumValue + " ~ " + usageMaximumValue + "\n");
            usageBuilder.Append(hexadeimal);
            usageBuilder.Append(" 16#" + usageHexMininumValue + " ~ 16#" + usageHexMaximumValue + "\n");
            usageBuilder.Append(binary);
            usageBuilder.Append(" 2#" + usageBinaryMininumValue + " ~ 2#" + usageBinaryMaximumValue);
            OperationDescription = usageBuilder.ToString();
        }

        /// <summary>
        /// Returns false when no ValidateAddressFormat delegate was supplied; otherwise it returns
        /// the delegate's verdict and drops the parsed Addressing.
        /// </summary>
        internal bool IsValidAddress(string addressString)
        {
            bool isValid = false;
            if(ValidateAddressFormat != null)
            {
                isValid = ValidateAddressFormat(addressString, out _);
            }
            return isValid;
        }
        /// <summary>
        /// Returns false when no IsValidUserKeyinVarAddress delegate was supplied; otherwise it
        /// returns the delegate's verdict.
        /// </summary>
        internal bool IsValidUserKeyinAddress(string addressString)
        {
            bool isUserKeyinAddrValid = false;
            if (IsValidUserKeyinVarAddress != null)
            {
                isUserKeyinAddrValid = IsValidUserKeyinVarAddress(addressString);
            }
            return isUserKeyinAddrValid;
        }

        /// <summary>
        /// Sends the model's PresentValue to the register named by RegisterName, using the model's
        /// format and width; nothing happens when the adaptor or the model is null.
        /// </summary>
        public void WriteRegister(ISetRegisterModel model)
        {
            if (writeRegValueAdaptor != null && model != null)
            {
                // The type test is on the model passed in, but the length comes from this
                // wrapper's own VarBaseType through StringTypeLength.
                if (model.VarBaseType is StringType)
                { 
                    // Passes 0 in the position before the length argument, and StringTypeLength as
                    // the length for string registers.
                    writeRegValueAdaptor.TrySetRegisterValue_WithPrefix(model.RegisterName, model.PresentValue
                    , model.DisplayFormat, model.DisplayBit, 0, StringTypeLength, isIecDecimalPlace);
                }
                else
                {
                    // Non-string registers pass 0 for the length argument.
                    writeRegValueAdaptor.TrySetRegisterValue_WithPrefix(model.RegisterName, model.PresentValue
                    , model.DisplayFormat, model.DisplayBit, 0, 0, isIecDecimalPlace);
                }
            }
        }

        /// <summary>
        /// Converts the model's PresentValue from its current DisplayFormat to newFormat, first
        /// working out a digit count for the floating formats and afterwards trimming trailing
        /// zeros from the converted text.
        /// </summary>
        private void UpdateSetValueByDisplayFormat(ISetRegisterModel model, DisplayFormat newFormat)
        {
            // The separator depends on the current culture, so all splitting below uses it rather
            // than a fixed '.'.
            var decimalSeparator = UIFrameworkManager.LanguageManager.CurrentDecimalSeparator;
            // An empty or null PresentValue is left unchanged and no conversion is attempted.
            if (!string.IsNullOrEmpty(model.PresentValue))
            {
                string presentValueToNewFormat;
                var count = 0;
                
                // For GeneralFloating, count is the number of digits after the decimal separator
                // in the current value.
                if (newFormat == DisplayFormat.GeneralFloating)
                {
                    if (model.PresentValue.Contains("E+") && model.PresentValue.Contains(decimalSeparator))
                    {
                        // The length argument is IndexOf("E+") - 2, which assumes a one-character
                        // integer part: for "9.999999999999999E+24" the substring starts at index
                        // 2 with length 15, giving 15 fraction digits.
                        count = model.PresentValue.Substring(model.PresentValue.IndexOf(decimalSeparator) + 1,
                            model.PresentValue.IndexOf("E+") - 2).Length;
                    }
                    else if (model.PresentValue.Contains(decimalSeparator))
                        count = model.PresentValue.Substring(model.PresentValue.IndexOf(decimalSeparator) + 1).Length;
                }
                else if (newFormat == DisplayFormat.ScientificFloating)
                {
                    // For ScientificFloating, count starts as the number of fraction digits,
                    // measured the same way as for GeneralFloating.
                    if (model.PresentValue.Contains("E+") && model.PresentValue.Contains(decimalSeparator)) // 9.999999999999999E+24
                    {
                        count = model.PresentValue.Substring(model.PresentValue.IndexOf(decimalSeparator) + 1,
                            model.PresentValue.IndexOf("E+") - 2).Length;
                    }
                    else if (model.PresentValue.Contains(decimalSeparator))
                        count = model.PresentValue.Substring(model.PresentValue.IndexOf(decimalSeparator) + 1).Length;
                    // Integer digits are added next, because scientific notation moves them behind
                    // the separator.
                    var realPresentValue = model.PresentValue;
                    if (realPresentValue.Contains(decimalSeparator))
                    {
                        // The integer part is taken as the text before the separator.
                        realPresentValue = model.PresentValue.Substring(0, model.PresentValue.IndexOf(decimalSeparator));
                        // For "-123.45" the integer part is 123, giving 3 digits, so count becomes
                        // 2 fraction digits plus 3 - 1 = 4. Math.Abs keeps the minus sign out of
                        // the digit count.
                        var totalCount = Math.Abs(int.Parse(realPresentValue)).ToString().Length;
                        count += totalCount - 1;
                    }else if(!realPresentValue.Contains("E+"))
                    {
                        var totalCount = Math.Abs(int.Parse(realPresentValue)).ToString().Length;
                        count += totalCount - 1;
                    }
                    
                }

                // The digit count is passed to the conversion together with the bit size derived
                // from DisplayBit; on failure the model keeps its old PresentValue.
                if (Conversion.TryStringConvertByFormat(model.PresentValue, model.DisplayFormat, newFormat,
                    Conversion.SizeConverter(model.DisplayBit), out presentValueToNewFormat, count, isIecDecimalPlace))
                {
                    // Only the two floating formats are post-processed; integer-style formats are
                    // stored exactly as the conversion produced them.
                    if (newFormat == DisplayFormat.ScientificFloating || newFormat == DisplayFormat.GeneralFloating)
                    {
                        // For a mantissa with an exponent, trailing zeros in the fraction are
                        // removed and the exponent is appended again: "1.2300E+05" becomes
                        // "1.23E+05", and "1.0000E+05" becomes "1E+05" once the bare separator is
                        // trimmed.
                        if (presentValueToNewFormat.Contains("E+") && presentValueToNewFormat.Contains(decimalSeparator))
                        {
                            string scientificNotation = presentValueToNewFormat.Substring(presentValueToNewFormat.IndexOf("E+"));
                            // toRemove is the fraction plus the exponent, so cutting its length
                            // off the end leaves the integer part and the separator.
                            string toRemove = presentValueToNewFormat.Substring(presentValueToNewFormat.IndexOf(decimalSeparator) + 1,
                                    presentValueToNewFormat.IndexOf("E+") - 2) + presentValueToNewFormat.Substring(presentValueToNewFormat.IndexOf("E+"));
                            string formatNumber = presentValueToNewFormat.Substring(presentValueToNewFormat.IndexOf(decimalSeparator) + 1,
                                                    presentValueToNewFormat.IndexOf("E+") - 2).TrimEnd('0');
                            // TrimEnd uses only the first character of the separator, which
                            // removes a separator left with no digits after it.
                            presentValueToNewFormat = (presentValueToNewFormat.Substring(0,
                                            presentValueToNewFormat.Length - toRemove.Length) + formatNumber)
                                                .TrimEnd(decimalSeparator.First()) + scientificNotation.ToString();
                        }
                        else if (presentValueToNewFormat.Contains(decimalSeparator))
                        {
                            // Without an exponent only the fraction is trimmed: "2.500" becomes
                            // "2.5" and "3.000" becomes "3".
                            string toRemove = presentValueToNewFormat.Substring(presentValueToNewFormat.IndexOf(decimalSeparator) + 1);
                            string formatNumber = presentValueToNewFormat.Substring(presentValueToNewFormat.IndexOf(decimalSeparator) + 1)
                                                    .TrimEnd('0').TrimEnd(decimalSeparator.First());
                            // The final TrimEnd drops a separator left dangling when every
                            // fraction digit was zero.
                            presentValueToNewFormat = (presentValueToNewFormat.Substring(0, presentValueToNewFormat.Length - toRemove.Length) + formatNumber)
                                .TrimEnd(decimalSeparator.First());
                        }
                    }
                    // Written back only after a successful conversion.
                    model.PresentValue = presentValueToNewFormat;
                }
            }
        }
        /// <summary>
        /// True when at least one handler is subscribed to Confirmed, so a caller can check whether
        /// confirming would reach anyone.
        /// </summary>
        public bool TryGetInvocationListConfirmed()
        {
            return Confirmed != null;
        }

        /// <summary>
        /// Delegate shape for a check that returns success and outputs a parsed value;
        /// ValidateAddressFormat uses it with string input and Addressing output.
        /// </summary>
        public delegate bool OneOutDelegate<T1, T2>(T1 a, out T2 b);
    }
}
