/*
 * Keeps one shared set-register value panel in step with the current layout document, and supplies
 * the display-format choices for each data type name. SetRegisterManager subscribes to the layout
 * collection, so each ISetRegisterable layout reports online changes and pane requests back to it.
 * When the current document changes, the manager moves its language, validation and write handlers
 * from the panel's model to the document's model, and shows the panel only while that document is
 * online. A pane request copies a register model into the panel's model and then recomputes the
 * selected format, display name, read-only state and data-size controls.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.UI.Utility.View;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Helpers;
using PelreLin.DranoVel.UIFramework.Modules.Layout;
using PelreLin.DranoVel.Handler;

namespace PelreLin.DranoVel.Programming.UI.Utility.Module
{
    /// <summary>
    /// Shared creation policy gives one manager instance per composition container, so the panel
    /// and its handler wiring are tracked in one place.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared), Export(typeof(SetRegisterManager))]
    public class SetRegisterManager: INotifyPropertyChanged
    {
        #region Field

        /// <summary>
        /// Read from the static UIFrameworkManager when the instance is created; OnDocumentChanged
        /// moves LanguageChanged subscriptions between models through it.
        /// </summary>
        private readonly ILanguageManager languageManager = UIFrameworkManager.LanguageManager;

        private ILayoutManager layoutManager;

        /// <summary>
        /// Backing field read by every handler below; OnDocumentChanged and OnSetRegisterPane
        /// dereference it directly, so they depend on it being assigned before they run.
        /// </summary>
        private SetRegisterValueViewModel setRegisterValueViewModel;

        #endregion

        #region Event

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Properity

        public SetRegisterValueViewModel SetRegisterValueViewModel
        {
            get { return setRegisterValueViewModel; }
            set
            {
                if (setRegisterValueViewModel != value)
                {
                    setRegisterValueViewModel = value;
                    // The document-change subscription is added here rather than in the
                    // constructor, so it starts only once a view model exists for
                    // OnDocumentChanged to update; each assignment of a different view model adds
                    // another subscription.
                    layoutManager.CurrentDocumentChanged += new WeakEventHandler<EventArgs>(LayoutManager_CurrentDocumentChanged).Handler;
                }
            }
        }
        #endregion

        #region ImportingConstructor

        [ImportingConstructor]
        public SetRegisterManager(ILayoutManager layoutManager)
        {
            this.layoutManager = layoutManager;

            // Subscribes only when Layouts is an ObservableCollection<ILayout>; layouts already
            // present at this point get no handlers, because only later additions pass through
            // OnLayoutsChanged.
            if (layoutManager?.Layouts is ObservableCollection<ILayout>)
            {
                (layoutManager.Layouts as ObservableCollection<ILayout>).CollectionChanged += OnLayoutsChanged;
            }
        }

        #endregion

        #region ILayoutManagerEvent

        private void LayoutManager_CurrentDocumentChanged(object sender, EventArgs e)
        {
            // Reads CurrentDocument at the time the event fires; the event arguments are not used.
            OnDocumentChanged(layoutManager.CurrentDocument);
        }

        /// <summary>
        /// For a document that is not ISetRegisterable nothing happens, so the panel keeps its
        /// previous model and visibility.
        /// </summary>
        private void OnDocumentChanged(ILayoutPanel document)
        {
            if (document is ISetRegisterable)
            {
                var docu = document as ISetRegisterable;

                SetRegisterWrappedModel oldModel = docu is ISetRegisterable ? docu.SetRegisterWrappedModel : null;
                // The model currently in the panel, which is the one still holding this manager's
                // handlers and must be detached first.
                SetRegisterWrappedModel model = setRegisterValueViewModel.Model;

                if (model != null)
                {
                    //remove language changed event listener
                    languageManager.LanguageChanged -= model.OnLanguageChanged;

                    model.ValidationTrigEvent -= RaiseValidationEvent;

                    // WriteRegister is detached only when TryGetInvocationListConfirmed returns
                    // true, and attached to the incoming model below only when it returns false.
                    if (model.TryGetInvocationListConfirmed())
                    {
                        model.Confirmed -= model.WriteRegister;
                    }
                }

                // The document's model gets the same three handlers before it becomes the panel's
                // model, so language changes, validation requests and confirmations reach it.
                if (oldModel != null)
                {
                    //add language changed event listener
                    languageManager.LanguageChanged += oldModel.OnLanguageChanged;

                    oldModel.ValidationTrigEvent += RaiseValidationEvent;

                    if (!oldModel.TryGetInvocationListConfirmed())
                    {
                        oldModel.Confirmed += oldModel.WriteRegister;
                    }
                }

                setRegisterValueViewModel.Model = oldModel;

                // Visibility follows the new document's online state; switching to an offline
                // document still loads its model but hides the panel.
                if (docu?.IsOnline == true)
                {
                    setRegisterValueViewModel.IsVisible = true;
                }
                else
                {
                    //unvisibled the panel
                    setRegisterValueViewModel.IsVisible = false;
                }
            }
        }

        private void OnLayoutsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A Reset notification carries neither NewItems nor OldItems, so it adds or removes no
            // subscriptions.
            if (e.NewItems != null && e.NewItems.Count > 0)
            {
                foreach (var item in e.NewItems)
                {
                    // Only ISetRegisterable layouts get the two handlers; other layouts are
                    // ignored, and removed ones are unsubscribed in the same way below.
                    if (item is ISetRegisterable)
                    {
                        (item as ISetRegisterable).IsOnlineChanged += OnIsOnlineChanged;
                        (item as ISetRegisterable).SetRegisterPaneEvent += OnSetRegisterPane;
                    }
                }
            }

            if (e.OldItems != null && e.OldItems.Count > 0)
            {
                foreach (ILayout layout in e.OldItems)
                {
                    if (layout is ISetRegisterable)
                    {
                        (layout as ISetRegisterable).IsOnlineChanged -= OnIsOnlineChanged;
                        (layout as ISetRegisterable).SetRegisterPaneEvent -= OnSetRegisterPane;
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes visibility from the current document, not from the sender, so an online
        /// change in any subscribed layout re-evaluates the front one; a current document that is
        /// not ISetRegisterable hides the panel here, unlike OnDocumentChanged, which leaves it
        /// unchanged.
        /// </summary>
        private void OnIsOnlineChanged(object sender, EventArgs e)
        {
            if (setRegisterValueViewModel != null)
            {
                if (layoutManager.CurrentDocument is ISetRegisterable)
                {
                    if ((layoutManager.CurrentDocument as ISetRegisterable).IsOnline)
                    {
                        setRegisterValueViewModel.IsVisible = true;
                    }
                    else
                    {
                        setRegisterValueViewModel.IsVisible = false;
                    }
                }
                else
                {
                    setRegisterValueViewModel.IsVisible = false;
                }
            }
        }

        /// <summary>
        /// Loads setRegModel into the panel's existing model; the steps run in this order because
        /// each later sync reads values an earlier step wrote.
        /// </summary>
        public void OnSetRegisterPane(ISetRegisterModel setRegModel)
        {
            // May rewrite setRegModel itself before it is copied, so the panel receives the
            // converted INT, WORD and Decimal values.
            TryTransferInvalidStringTypeToWord(setRegModel);

            SetRegisterWrappedModel model = setRegisterValueViewModel.Model;
            // The type is set on the wrapper as well as copied into its SetRegisterModel;
            // SyncDataSizeVisibility reads the wrapper's copy.
            model.VarBaseType = setRegModel.VarBaseType;

            // SetRegisterModel.Copy assigns DisplayFormat as given, so DEFAULT can arrive here and
            // is resolved by SyncDisplayFormatSelectedItem.
            model.SetRegisterModel.Copy(setRegModel);

            SetDisplayBitFormatSelectedItem(setRegModel);
            // Must run after the copy so it can replace a DEFAULT selection; for example,
            // DisplayFormat DEFAULT with DefaultDisplayFormat Hexadecimal selects Hexadecimal.
            SyncDisplayFormatSelectedItem();

            // A name that fails IsValidUserKeyinVarAddress is shown as the fixed text "N/A[AUTO]",
            // while RegisterName keeps the original name.
            if (!model.IsValidUserKeyinVarAddress(model.SetRegisterModel.RegisterName))
            {
                model.SetRegisterModel.RegisterDisplayName = "N/A[AUTO]";
            }
            else
            {
                model.SetRegisterModel.RegisterDisplayName = model.SetRegisterModel.RegisterName;
            }

            // Depends on DisplayBitSelectedItem, which SetDisplayBitFormatSelectedItem set above.
            SyncDisplayFormatReadOnly();
            SyncDataSizeVisibility();

            model?.ResetIsChecked_Bit_0_63(false);
        }

        /// <summary>
        /// Converts only a string type shorter than one character whose SymbolName equals
        /// RegisterName, and returns whether it did; for example, a length-0 StringType becomes INT
        /// with WORD display, Decimal format and an empty value. Null, non-string or mismatched
        /// input is left untouched and returns false.
        /// </summary>
        private bool TryTransferInvalidStringTypeToWord(ISetRegisterModel setRegModel)
        {
            if (setRegModel != null && setRegModel.VarBaseType is StringType
                && setRegModel.SymbolName.Equals(setRegModel.RegisterName) && (setRegModel.VarBaseType as StringType).Length < 1)
            {
                setRegModel.VarBaseType = new ElementaryType(ElementaryDataType.INT);
                setRegModel.DisplayBit = DisplayBit.WORD;
                // The chained assignment sets both DisplayFormat and DefaultDisplayFormat to
                // Decimal.
                setRegModel.DisplayFormat = setRegModel.DefaultDisplayFormat = DisplayFormat.Decimal;
                setRegModel.PresentValue = "";
                return true;
            }
            return false;
        }

        private void SetDisplayBitFormatSelectedItem(ISetRegisterModel setRegModel)
        {
            SetRegisterWrappedModel model = setRegisterValueViewModel.Model;

            model.DisplayFormatSelectedItem = setRegModel.DisplayFormat;
            model.DisplayBitSelectedItem = setRegModel.DisplayBit;
        }

        private void SyncDisplayFormatSelectedItem()
        {
            SetRegisterWrappedModel model = setRegisterValueViewModel.Model;

            // A DEFAULT format means the model's DefaultDisplayFormat is shown as the selection;
            // any other value is shown as is.
            if (model.SetRegisterModel.DisplayFormat == DisplayFormat.DEFAULT)
            {
                model.DisplayFormatSelectedItem = model.SetRegisterModel.DefaultDisplayFormat;
            }
            else
            {
                model.DisplayFormatSelectedItem = model.SetRegisterModel.DisplayFormat;
            }
        }

        private void SyncDisplayFormatReadOnly()
        {
            SetRegisterWrappedModel model = setRegisterValueViewModel.Model;

            // The format box is editable and visible only when the model offers at least one
            // format and the display bit is not NONE; otherwise it is read-only and hidden. The
            // cast expects DisplayBitSelectedItem to hold a DisplayBit.
            if (model.DisplayFormatList != null && model.DisplayFormatList.Any()
                && ((DisplayBit)model.DisplayBitSelectedItem) != DisplayBit.NONE)
            {
                model.DisplayFormatReadOnly = false;
                model.IsDisplayFormatVisible = true;
            }
            else
            {
                model.DisplayFormatReadOnly = true;
                model.IsDisplayFormatVisible = false;
            }
        }

        /// <summary>
        /// Shows the data-size box in place of the type only when the symbol is empty or equals the
        /// register name and the type text is exactly WORD or DWORD. For example, symbol and
        /// register both "R1" with WORD shows the data-size box; INT, or a different symbol, shows
        /// the type instead.
        /// </summary>
        private void SyncDataSizeVisibility()
        {
            SetRegisterWrappedModel model = setRegisterValueViewModel.Model;

            var varBaseTypeString = model.VarBaseType.ToString();

            var symbolName = model.SetRegisterModel.SymbolName;
            var registerName = model.SetRegisterModel.RegisterName;
            // Evaluated before the empty check below, so symbolName must be non-null here.
            bool isBaseDataType = symbolName.Equals(registerName);

            if (string.IsNullOrEmpty(symbolName) || isBaseDataType)
            {
                if (varBaseTypeString.Equals("WORD") || varBaseTypeString.Equals("DWORD"))
                {
                    model.DataSizeComboBoxVisibility = Visibility.Visible;
                    model.DataSizeComboBoxEnabled = true;
                    model.VarBaseTypeVisibility = Visibility.Collapsed;
                    model.VarBaseTypeVisible = false;
                    return;
                }
            }

            model.DataSizeComboBoxVisibility = Visibility.Collapsed;
            model.DataSizeComboBoxEnabled = false;
            model.VarBaseTypeVisibility = Visibility.Visible;
            model.VarBaseTypeVisible = true;
        }

        /// <summary>
        /// Forwards to the view model's RaiseValidationTrigEvent when one is set, and always
        /// returns true.
        /// </summary>
        private bool RaiseValidationEvent()
        {
            SetRegisterValueViewModel?.RaiseValidationTrigEvent();
            return true;
        }
        #endregion
    }


    public class DisplayFormatListFactory
    {
        /// <summary>
        /// Wraps each value in EnumToMultiLanguage in the same order; it never passes isStringType,
        /// so it never yields the string list.
        /// </summary>
        public static ObservableCollection<EnumToMultiLanguage<DisplayFormat>> GetMultiLangDisplayFormatList(string varBaseTypeString)
        {
            var multiLangList = new ObservableCollection<EnumToMultiLanguage<DisplayFormat>>();

            foreach (DisplayFormat df in GetDisplayFormatList(varBaseTypeString))
            {
                multiLangList.Add(new EnumToMultiLanguage<DisplayFormat>(df));
            }

            return multiLangList;
        }

        /// <summary>
        /// isStringType takes precedence over the name, and names are matched exactly and
        /// case-sensitively. DINT shares INT's list, UDINT shares UINT's, and any other name gets
        /// an empty list. Each call builds a new collection, so a caller can change it without
        /// affecting other callers.
        /// </summary>
        public static ObservableCollection<DisplayFormat> GetDisplayFormatList(string varBaseTypeString, bool isStringType = false)
        {
            if (isStringType)
            {
                return GetDisplayFormatList_STRING();
            }

            switch (varBaseTypeString)
            {
                case "BOOL":
                    return GetDisplayFormatList_BOOL();

                case "WORD":
                    return GetDisplayFormatList_WORD();

                case "INT":
                    return GetDisplayFormatList_INT();

                case "UINT":
                case "UDINT":
                    return GetDisplayFormatList_UINT();

                case "DWORD":
                    return GetDisplayFormatList_DWORD();

                case "DINT":
                    return GetDisplayFormatList_INT();

                case "REAL":
                    return GetDisplayFormatList_REAL();

                default:
                    return new ObservableCollection<DisplayFormat>();
            }
        }

        private static ObservableCollection<DisplayFormat> GetDisplayFormatList_BOOL()
        {
            // Each builder starts from every DisplayFormat value in declaration order and removes
            // the ones not offered, so any value not named in the removals stays in the list; BOOL
            // keeps Binary.
            var dispFormatList = new ObservableCollection<DisplayFormat>(Enum.GetValues(typeof(DisplayFormat)).Cast<DisplayFormat>().ToList());
            dispFormatList.Remove(DisplayFormat.DEFAULT);
            dispFormatList.Remove(DisplayFormat.Decimal);
            dispFormatList.Remove(DisplayFormat.UnsignDecimal);
            dispFormatList.Remove(DisplayFormat.Hexadecimal);
            dispFormatList.Remove(DisplayFormat.Float);
            dispFormatList.Remove(DisplayFormat.DoubleFloat);
            dispFormatList.Remove(DisplayFormat.ASCII);
            return dispFormatList;
        }

        private static ObservableCollection<DisplayFormat> GetDisplayFormatList_WORD()
        {
            // WORD keeps both decimal forms, Binary and Hexadecimal, and drops the float formats
            // and ASCII.
            var dispFormatList = new ObservableCollection<DisplayFormat>(Enum.GetValues(typeof(DisplayFormat)).Cast<DisplayFormat>().ToList());
            dispFormatList.Remove(DisplayFormat.DEFAULT);
            dispFormatList.Remove(DisplayFormat.Float);
            dispFormatList.Remove(DisplayFormat.DoubleFloat);
            dispFormatList.Remove(DisplayFormat.ASCII);
            return dispFormatList;
        }

        private static ObservableCollection<DisplayFormat> GetDisplayFormatList_INT()
        {
            var dispFormatList = new ObservableCollection<DisplayFormat>(Enum.GetValues(typeof(DisplayFormat)).Cast<DisplayFormat>().ToList());
            dispFormatList.Remove(DisplayFormat.DEFAULT);
            // INT differs from WORD only by dropping UnsignDecimal, so signed types offer Decimal
            // but not UnsignDecimal.
            dispFormatList.Remove(DisplayFormat.UnsignDecimal);
            dispFormatList.Remove(DisplayFormat.Float);
            dispFormatList.Remove(DisplayFormat.DoubleFloat);
            dispFormatList.Remove(DisplayFormat.ASCII);
            return dispFormatList;
        }

        private static ObservableCollection<DisplayFormat> GetDisplayFormatList_DWORD()
        {
            // DWORD is the widest integer list: it also keeps Float and DoubleFloat.
            var dispFormatList = new ObservableCollection<DisplayFormat>(Enum.GetValues(typeof(DisplayFormat)).Cast<DisplayFormat>().ToList());
            dispFormatList.Remove(DisplayFormat.DEFAULT);
            dispFormatList.Remove(DisplayFormat.ASCII);
            return dispFormatList;
        }

        private static ObservableCollection<DisplayFormat> GetDisplayFormatList_UINT()
        {
            var dispFormatList = new ObservableCollection<DisplayFormat>(Enum.GetValues(typeof(DisplayFormat)).Cast<DisplayFormat>().ToList());
            dispFormatList.Remove(DisplayFormat.DEFAULT);
            // UINT is the mirror of INT: it keeps UnsignDecimal and drops Decimal.
            dispFormatList.Remove(DisplayFormat.Decimal);
            dispFormatList.Remove(DisplayFormat.Float);
            dispFormatList.Remove(DisplayFormat.DoubleFloat);
            dispFormatList.Remove(DisplayFormat.ASCII);
            return dispFormatList;
        }

        private static ObservableCollection<DisplayFormat> GetDisplayFormatList_REAL()
        {
            // REAL keeps Float and DoubleFloat and drops every integer radix.
            var dispFormatList = new ObservableCollection<DisplayFormat>(Enum.GetValues(typeof(DisplayFormat)).Cast<DisplayFormat>().ToList());
            dispFormatList.Remove(DisplayFormat.DEFAULT);
            dispFormatList.Remove(DisplayFormat.Decimal);
            dispFormatList.Remove(DisplayFormat.UnsignDecimal);
            dispFormatList.Remove(DisplayFormat.Binary);
            dispFormatList.Remove(DisplayFormat.Hexadecimal);
            dispFormatList.Remove(DisplayFormat.ASCII);
            return dispFormatList;
        }

        private static ObservableCollection<DisplayFormat> GetDisplayFormatList_STRING()
        {
            // STRING keeps ASCII and drops every numeric format.
            var dispFormatList = new ObservableCollection<DisplayFormat>(Enum.GetValues(typeof(DisplayFormat)).Cast<DisplayFormat>().ToList());
            dispFormatList.Remove(DisplayFormat.DEFAULT);
            dispFormatList.Remove(DisplayFormat.Decimal);
            dispFormatList.Remove(DisplayFormat.UnsignDecimal);
            dispFormatList.Remove(DisplayFormat.Binary);
            dispFormatList.Remove(DisplayFormat.Hexadecimal);
            dispFormatList.Remove(DisplayFormat.Float);
            dispFormatList.Remove(DisplayFormat.DoubleFloat);
            return dispFormatList;
        }
    }
}
