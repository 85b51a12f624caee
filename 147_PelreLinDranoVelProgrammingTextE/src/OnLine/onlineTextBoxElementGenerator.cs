/*
 * Places live monitor boxes in an AvalonEdit view while online, one after each variable or literal
 * token that can be watched. A two-level cache, keyed by address and then by token start offset,
 * holds one display-settings wrapper per token; it is built from the token list in the constructor
 * or in UpdateFormatCache and reused each time lines are redrawn. AvalonEdit calls
 * GetFirstInterestedOffset first, which builds an OnlineTextBox or a read-only box and stores it
 * in a field. ConstructElement then wraps that stored box, so the two calls must stay paired in
 * that order. SetMonitorValue reads register values from the monitor adaptor and updates the
 * matching visible boxes on the UI dispatcher, and box actions are passed to the host through this
 * class's events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Document;
using ICSharpCode.AvalonEdit.Rendering;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DIAStudio.Programming.Address;
using PelreLin.DranoVel.Programming.Address.OnLine;
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Model;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using System.Windows.Threading;

namespace PelreLin.DranoVel.Programming.TextEditor.OnLine
{
    public class OnlineTextBoxElementGenerator : VisualLineElementGenerator
    {
        #region Field
        /// <summary>
        /// Used for enum, struct and function-block lookups; most uses go through "?." so a null
        /// project only turns those features off.
        /// </summary>
        private readonly ProgrammingProject project;
        /// <summary>
        /// May be null; without it no address counts as monitorable, so only integer-literal tokens
        /// get cache entries.
        /// </summary>
        private readonly AddressManager addressManager;
        /// <summary>
        /// Replaced by UpdateFormatCache. GetFirstInterestedOffset reads Count directly, so this
        /// must be set before the editor asks for offsets.
        /// </summary>
        private List<VarTokenAddressing> tokenList;
        private readonly Communication.MonitorAdaptor.MonitorAdaptor monitorAdaptor;

        private readonly UI.Utility.Module.ISetRegisterModel setRegisterModel;

        /// <summary>
        /// Address -&gt; (token start offset -&gt; wrapper). A null wrapper marks a token whose
        /// type gets no formats, for example an integer literal, which is later shown read-only.
        /// </summary>
        private Dictionary<string, Dictionary<int, MonitorEnumWrapper>> formatCache;
        private readonly ICSharpCode.AvalonEdit.TextEditor textEditor;
        /// <summary>
        /// Hand-off from GetFirstInterestedOffset to ConstructElement; null means the last match
        /// produced a read-only box instead.
        /// </summary>
        private OnlineTextBox onlineTextbox = null;
        /// <summary>
        /// Never changes; passed to every GetRegisterValue call.
        /// </summary>
        private readonly bool isIecDecimalPlace = true;
        /// <summary>
        /// These events only relay requests from individual boxes to the host, which does the real
        /// register access.
        /// </summary>
        internal event Action<UI.Utility.Module.ISetRegisterModel> SetRegisterModelEvent;
        internal event Action<WriteRegWrapper, string> SetWriteRegWrapperEvent;
        internal event Func<string, BaseType> GetBaseTypeWithVarNameEvent;
        internal event Action<string, string, DisplayFormat, DisplayBit, int> OnValueSettingEvent;
        internal event Action<string, bool> OnLockBooleanRegisterEvent;
        internal event Action<string> OnUnlockBooleanRegisterEvent;
        internal event Action OnUnlockAllBooleanRegistersEvent;
        internal event Action<string> OnRisingTriggerBooleanRegistersEvent;
        internal event Action<string> OnFallingTriggerBooleanRegistersEvent;
        internal event Action<string> OnBoolSetOnEvent;
        internal event Action<string> OnBoolSetOffEvent;
        private readonly Dictionary<int, bool> forceLockCache = new Dictionary<int, bool>();
        public Func<string, string> GetMultiLanguageString { get; set; }
        #endregion Field

        #region Properties
        /// <summary>
        /// 取得在目前線上模式可監視的Address元素集合
        /// </summary>
        public IEnumerable<string> VisibleList
        {
            get
            {
                // Integer-literal keys are cached only so the literal can be shown, so they are
                // left out of the monitored set.
                return formatCache.Keys.Where(x => !IsInteger(x));
            }
        }

        /// <summary>
        /// Builds the address list for communication polling. String-typed entries are expanded
        /// into one address per block of two characters, because a single register address cannot
        /// cover a whole string.
        /// </summary>
        internal IEnumerable<string> GetCommVisibleList(string DeviceType)
        {
            var visibleList = new List<string>();
            // Only addresses the address manager accepts as monitorable are used, so integer
            // literals drop out and a null manager yields an empty list.
            foreach (var addr in formatCache.Keys.Where(addr => addressManager?.IsMonitorableAddress(addr) == true))
            {
                if (formatCache.TryGetValue(addr, out var formatCacheItem) && formatCacheItem != null)
                {
                    // Collects the string-typed wrappers at any offset for this address; the same
                    // address can be used as a string at several places in the text.
                    var stringTypeEnumWrappers = formatCacheItem.Values.Where(x => x != null && x.VarBaseType is StringType).ToList();
                    if (stringTypeEnumWrappers.Any())
                    {
                        // Takes the longest declared length so that the blocks cover every use of
                        // the address.
                        var maxIStringTypeLength = 0;
                        foreach (var enumWrapper in stringTypeEnumWrappers)
                        {
                            if (maxIStringTypeLength < enumWrapper.StringTypeLength)
                                maxIStringTypeLength = enumWrapper.StringTypeLength;
                        }

                        // If the longest length is 0 or the address does not parse, nothing at all
                        // is added for this address, not even the plain address.
                        if (maxIStringTypeLength > 0 && addressManager.ValidateAddressFormat(addr, out Addressing currentAddressing))
                        {
                            // Rounds up to whole blocks: a length of 5 gives 5/2 = 2, and the
                            // remainder 1 raises it to 3 blocks.
                            var blockCount = maxIStringTypeLength / 2;
                            if (maxIStringTypeLength % 2 > 0) blockCount++;
                            for (var i = 0; i < blockCount; i++)
                            {
                                string currentAddr;
                                // On device types containing "QUAMEVIK", each block is a bit offset (0,
                                // 2, 4, ...) of the same register. Otherwise the register number
                                // goes up by one for each block.
                                if (DeviceType.Contains("QUAMEVIK"))
                                {
                                    // With Location "D" and Length "100", three blocks give
                                    // "%D100.0", "%D100.2" and "%D100.4".
                                    currentAddr = "%"+currentAddressing.Location + int.Parse(currentAddressing.Length) + "." + (i * 2);
                                }
                                else
                                {
                                    // With the same values this gives "D100", "D101" and "D102".
                                    currentAddr = currentAddressing.Location + (int.Parse(currentAddressing.Length) + i).ToString();
                                }

                                visibleList.Add(currentAddr.ToUpper());
                            }
                        }
                    }
                    else
                    {
                        // Non-string addresses are added unchanged and are not upper-cased, unlike
                        // the expanded string blocks.
                        visibleList.Add(addr);
                    }
                }
            }

            return visibleList;
        }

        /// <summary>
        /// 取得或設定小數點
        /// </summary>
        public int DecimalPlace
        {
            get
            {
                return this.decimalPlace;
            }
            set
            {
                if (this.decimalPlace != value)
                {
                    this.decimalPlace = value;
                }
            }
        }
        private int decimalPlace = 3;

        /// <summary>
        /// Set by mouse enter and leave on every box; the last event wins, so moving straight from
        /// one box to another can leave it false.
        /// </summary>
        public bool AnyTextboxHovered { get; private set; } = false;

        /// <summary>
        /// Boxes get a lambda that reads this property, so they see its current value instead of a
        /// copy taken when they were built.
        /// </summary>
        public bool CanFoldOut { get; set; } = true;

        public int FoldOutTextboxOffset
        {
            get
            {
                return this.foldOutTextboxOffset;
            }
        }
        /// <summary>
        /// -1 means no box is folded out; any other value is the start offset of the folded-out
        /// token.
        /// </summary>
        private int foldOutTextboxOffset = -1;

        private ReadOnlyTextBox readonlyTextbox = null;
        private double defaultFontSize = 0.0;
        /// <summary>
        /// Copied into each OnlineTextBox when it is built.
        /// </summary>
        private bool enableDIsplayFormatContextMenu = true;
        #endregion Properties

        #region Constructor
        /// <summary>
        /// <para>在OnLine Editor時取得需要顯示的Address所使用的Token集合。</para>
        /// <para>並產生需要的FormatCache，用以儲存且持有是否需要轉換監視器數值之
        ///       狀態及Address和Offset都有對應關係。</para>
        /// <para>激活產生需要的OnlineTextBox。設定對應資料到 OnlineTextBox上，放入
        ///       FormatCache中。</para>
        /// <para>關聯OnlineTextBox上每個必要物件的Delegate。</para>
        /// </summary>
        /// <param name="tokenList">Online模式時檢索出來的需要列在文字編輯器上的Monitor有意義的Token集合</param>
        public OnlineTextBoxElementGenerator(List<VarTokenAddressing> tokenList, Communication.MonitorAdaptor.MonitorAdaptor monitorAdaptor, ICSharpCode.AvalonEdit.TextEditor textEditor, double defaultFontSize
            , UI.Utility.Module.ISetRegisterModel model = null, ProgrammingProject project = null, AddressManager addressManager = null,
            Dictionary<int, Tuple<DisplayFormat, DisplayBit, List<DisplayFormat>>> offsetDisplayFormatDic = null)
        {
            // project and addressManager must be assigned before Init_FormatCache, which uses both
            // to choose and classify tokens.
            this.project = project;
            this.addressManager = addressManager;
            this.tokenList = tokenList;
            this.monitorAdaptor = monitorAdaptor;
            this.textEditor = textEditor;
            this.defaultFontSize = defaultFontSize;
            this.setRegisterModel = model;
            this.formatCache = new Dictionary<string, Dictionary<int, MonitorEnumWrapper>>();
            // Saved per-offset formats, if any, are applied at the end of cache construction.
            Init_FormatCache(tokenList, formatCache, offsetDisplayFormatDic);
        }
        #endregion Constructor

        /// <summary>
        /// Builds a new cache without a saved format dictionary, so earlier per-token format
        /// choices are dropped unless the caller runs ReloadDisplayFormat afterward. Boxes already
        /// built keep their old wrapper objects.
        /// </summary>
        public void UpdateFormatCache(List<VarTokenAddressing> tokenList)
        {
            this.tokenList = tokenList;
            formatCache = new Dictionary<string, Dictionary<int, MonitorEnumWrapper>>();
            Init_FormatCache(this.tokenList, formatCache);
        }

        #region Action

        /// <summary>
        /// Entry point for fresh data for one address. Only boxes on currently rendered lines are
        /// updated; others pick up values when they are built again.
        /// </summary>
        public void SetMonitorValue(string address)
        {
            UpdateTextBoxByName(address);
        }

        private void UpdateTextBoxByName(string address)
        {
            ActionTextboxByAddress((OnlineTextBox tb) => UpdateTextBoxValue(tb), address);
        }

        private void UpdateTextBoxValue(OnlineTextBox textbox)
        {
            // Slot 0 holds the text to show. Slot 1 holds a second reading, as binary BOOL, taken
            // only for XW and XD addresses.
            var outputStr = new string[2];
            var formatString = string.Empty;

            DisplayFormat displayFormat;
            // DEFAULT is resolved to the box's own default before reading, because the adaptor
            // needs a concrete format.
            if (textbox.DisplayFormat == DisplayFormat.DEFAULT)
            {
                displayFormat = textbox.DefaultDisplayFormat;
            }
            else
            {
                displayFormat = textbox.DisplayFormat;
            }

            // A radix prefix is added except for BOOL display; for example, a hex reading "1F" is
            // shown as "16#1F".
            if (textbox.DisplayBit != DisplayBit.BOOL)
            {
                if (displayFormat == DisplayFormat.Hexadecimal)
                {
                    formatString = "16#";
                }
                else if (displayFormat == DisplayFormat.Binary)
                {
                    formatString = "2#";
                }
            }

            // Non-string types pass length 0, and a string type with a null length also falls back
            // to 0.
            int? stringLength = 0;
            if (textbox.MonitorEnumWrapper.VarBaseType is StringType)
            {
                stringLength = (textbox.MonitorEnumWrapper.VarBaseType as StringType)?.Length;
            }

            outputStr[0] = formatString + monitorAdaptor.GetRegisterValue(textbox.VariableAddress, displayFormat
                , textbox.DisplayBit, decimalPlace, stringLength ?? 0, this.isIecDecimalPlace);
            // For XW and XD size units, the second binary BOOL reading later decides whether the
            // counter background shows as on.
            if (TryGetAddressing(textbox.VariableAddress, out Addressing addressing))
            {
                if (addressing.SizeUnit == SizeUnit.XW || addressing.SizeUnit == SizeUnit.XD)
                {
                    outputStr[1] = monitorAdaptor.GetRegisterValue(textbox.VariableAddress, DisplayFormat.Binary
                        , DisplayBit.BOOL, decimalPlace, isIecDecimalPlace);
                }
            }

            // The force status is read on the calling thread, before the dispatch, and is then
            // applied together with the text.
            var forceOn = TryGetForceStatus(textbox.VariableAddress);

            // If the host reports a derived type and the reading is a plain integer the project
            // maps to an enum name, the text becomes "name(value)", for example "STATE_B(2)". A
            // prefixed reading such as "16#02" fails int.TryParse and is left as it is.
            var baseTypeDut = GetBaseTypeWithVarNameEvent?.Invoke(textbox.MonitorEnumWrapper.TokenText);
            if (baseTypeDut is DerivedType)
            {
                var valueStr = outputStr[0];
                var state = string.Empty;
                if (int.TryParse(valueStr, out int value))
                {
                    if (project?.GetEnumDefined((baseTypeDut as DerivedType).Name, value, ref state) ?? false)
                    {
                        outputStr[0] = $"{state}({valueStr})";
                    }
                }
            }

            // A blank reading does not overwrite the box, except for strings, where an empty value
            // is a real value.
            if (textbox.MonitorEnumWrapper.VarBaseType is StringType || !string.IsNullOrWhiteSpace(outputStr[0]) || !string.IsNullOrWhiteSpace(outputStr[1]))
            {
                // Invoke is synchronous, so the caller waits until the box is updated on the UI
                // thread, where WPF properties must be set.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    UpdateTextBoxByValue(textbox, outputStr);
                    textbox.SetForceLock(forceOn);
                }));
            }
        }

        private void UpdateTextBoxByValue(OnlineTextBox textbox, string[] value)
        {
            // Writes the wrapper's default into the box, so after the first update the box no
            // longer reports DEFAULT.
            if (textbox.DisplayFormat == DisplayFormat.DEFAULT)
            {
                textbox.DisplayFormat = textbox.MonitorEnumWrapper.DefaultDisplayFormat;
            }

            // Text is upper-cased except in Binary or ASCII format or for INT variables, so ASCII
            // content keeps its case.
            var newValue = (textbox.DisplayFormat == DisplayFormat.Binary || textbox.DisplayFormat == DisplayFormat.ASCII || textbox.MonitorEnumWrapper?.VarBaseType?.ToString() == "INT") ? value[0] : value[0].ToUpper();

            var isBooleanStr = newValue;
            var isHCounterStr = value[1]?.ToUpper();


            // TRUE and FALSE are matched without regard to case and shown white on dark blue or on
            // black; any other text is styled as a counter or word value.
            if (isBooleanStr.EqualsIgnoreCase("TRUE") || isBooleanStr.EqualsIgnoreCase("FALSE"))
            {
                textbox.Foreground = Brushes.White;

                if (isBooleanStr.EqualsIgnoreCase("TRUE"))
                {
                    textbox.Background = Brushes.MidnightBlue;
                }
                else if (isBooleanStr.EqualsIgnoreCase("FALSE"))
                {
                    textbox.Background = Brushes.Black;
                }
            }
            else
            {
                textbox.Foreground = Brushes.Blue;
                textbox.Background = ColorPattern.CounterOff_BG;

                // Only the second reading, present for XW and XD addresses, can switch the
                // background to the counter-on color.
                if (isHCounterStr == "TRUE")
                {
                    textbox.Background = ColorPattern.CounterOn_BG;
                }
            }

            // The text is set after the colors, using the possibly upper-cased value.
            textbox.Text = $"{isBooleanStr}";
        }

        /// <summary>
        /// Reports whether the address appears in the adaptor's force table. It copies the table
        /// first, then checks for an exact, case-sensitive key match.
        /// </summary>
        protected bool TryGetForceStatus(string address)
        {
            var forceTable = new Dictionary<string, bool>(this.monitorAdaptor.GetForceTable());

            //* 強制的轉出需關閉T寄存器的冠詞狀態 *//
            if (address.StartsWith("DX") || address.StartsWith("DY") || address.StartsWith("ST"))
            {
                // Drops the first character for DX, DY and ST addresses, so "DX10" becomes "X10"
                // and "ST5" becomes "T5" before matching.
                address = address.Remove(0, 1);
            }

            if (forceTable.Any())
            {
                // Addresses that need it are converted from octal to decimal numbering so they
                // match the force table's keys; without an address manager the address is used as
                // it is.
                string forceAddress =
                    (addressManager != null) ? addressManager.ConvertRegisterOctToDecimalIfNeed(address) : address;
                if (forceTable.Where(obj => obj.Key.Equals(forceAddress)).Any())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Collapses any folded-out box and sends the host an empty writer (false, -1, 0, "") so it
        /// can clear its own write state.
        /// </summary>
        public void ResetAllFoldingIn()
        {
            this.foldOutTextboxOffset = -1;
            this.SetWriteRegWrapperEvent?.Invoke(new WriteRegWrapper(false, -1, 0, "", null), "");
        }

        /// <summary>
        /// Applies the action to OnlineTextBoxes on the rendered visual lines whose address matches
        /// exactly, or to all of them when the address is "". While the visual lines are invalid,
        /// for example during layout, nothing happens and nothing is queued.
        /// </summary>
        private void ActionTextboxByAddress(Action<OnlineTextBox> action, string address = "")
        {
            if (this.textEditor.TextArea.TextView.VisualLinesValid)
            {
                var visualLines = this.textEditor.TextArea.TextView.VisualLines;

                if (visualLines != null && visualLines.Any())
                {
                    OnlineTextBox currentTextbox;

                    foreach (VisualLine visualLine in visualLines)
                    {
                        foreach (VisualLineElement visualLineElement in visualLine.Elements)
                        {
                            if (visualLineElement is InlineObjectElement)
                            {
                                if ((visualLineElement as InlineObjectElement)?.Element is OnlineTextBox)
                                {
                                    currentTextbox = (visualLineElement as InlineObjectElement).Element as OnlineTextBox;
                                    if (currentTextbox?.VariableAddress == address || address == "")
                                    {
                                        action?.Invoke(currentTextbox);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }


        #endregion End Action

        #region Event

        /// <summary>
        /// Copies the box's new display settings into the cache entry at the box's offset so that a
        /// redrawn box keeps them. Only the first address group holding that offset is changed, and
        /// any fold-out is then collapsed.
        /// </summary>
        private void OnlineTextbox_DisplayFormatChanged(object sender, EventArgs e)
        {
            if (sender is OnlineTextBox)
            {
                var teBox = sender as OnlineTextBox;

                foreach (var addressGroup in this.formatCache.Values)
                {
                    if (addressGroup.ContainsKey(teBox.Offset))
                    {
                        addressGroup[teBox.Offset].SetDisplayFormat(
                            teBox.DisplayBit,
                            teBox.DisplayFormat,
                            teBox.DefaultDisplayFormat,
                            teBox.DisplayFormatSupportList
                            );
                        break;
                    }
                }

                ResetAllFoldingIn();
            }
        }

        /// <summary>
        /// Applies the sender's format to every visible box with the same address; a box that does
        /// not support it falls back to DEFAULT. The cache for that address is updated the same
        /// way, so boxes drawn later agree.
        /// </summary>
        private void OnlineTextbox_TagDisplayFormatChanged(object sender, EventArgs e)
        {
            if (sender is OnlineTextBox)
            {
                var textbox = sender as OnlineTextBox;
                ActionTextboxByAddress((OnlineTextBox tb) =>
                {
                    //* 檢查是否支援新格式 *//
                    tb.DisplayFormat = GetDisplayFormat(textbox.DisplayFormat, tb.DisplayFormatSupportList);
                }, textbox.VariableAddress);

                SetFormatCacheByName(textbox.DisplayFormat, textbox.VariableAddress);
            }
        }

        /// <summary>
        /// Same as the per-address case, but for every visible box and every cache entry in the
        /// view.
        /// </summary>
        private void OnlineTextbox_BlockDisplayFormatChanged(object sender, EventArgs e)
        {
            if (sender is OnlineTextBox)
            {
                var targetDisplayFormat = (sender as OnlineTextBox).DisplayFormat;
                ActionTextboxByAddress((OnlineTextBox tb) =>
                {
                    //* 檢查是否支援新格式 *//
                    tb.DisplayFormat = GetDisplayFormat(targetDisplayFormat, tb.DisplayFormatSupportList);
                });

                SetFormatCacheByName(targetDisplayFormat);
            }
        }

        /// <summary>
        /// Only boxes marked as able to switch size take the new size, support list and format; the
        /// cache entries for the address copy them from the sender's wrapper.
        /// </summary>
        private void OnlineTextbox_TagDisplayBitChanged(object sender, EventArgs e)
        {
            if (sender is OnlineTextBox)
            {
                var textbox = sender as OnlineTextBox;

                ActionTextboxByAddress((OnlineTextBox tb) =>
                {
                    if (tb.MonitorEnumWrapper.CanSwithDisplaySize)
                    {
                        tb.DisplayBit = textbox.DisplayBit;
                        tb.DisplayFormatSupportList = textbox.DisplayFormatSupportList;

                        //* 檢查是否支援新格式 *//
                        tb.DisplayFormat = GetDisplayFormat(textbox.DisplayFormat, tb.DisplayFormatSupportList);
                    }
                }, textbox.VariableAddress);

                SetFormatCacheByName(textbox.MonitorEnumWrapper, textbox.VariableAddress);
            }
        }

        /// <summary>
        /// Applies the same size switch to every switchable visible box and cache entry, not only
        /// to one address.
        /// </summary>
        private void OnlineTextbox_BlockDisplayBitChanged(object sender, EventArgs e)
        {
            if (sender is OnlineTextBox)
            {
                var textbox = sender as OnlineTextBox;

                ActionTextboxByAddress((OnlineTextBox tb) =>
                {
                    if (tb.MonitorEnumWrapper.CanSwithDisplaySize)
                    {
                        tb.DisplayBit = textbox.DisplayBit;
                        tb.DisplayFormatSupportList = textbox.DisplayFormatSupportList;

                        //* 檢查是否支援新格式 *//
                        tb.DisplayFormat = GetDisplayFormat(textbox.DisplayFormat, tb.DisplayFormatSupportList);
                    }
                });

                SetFormatCacheByName(textbox.MonitorEnumWrapper);
            }
        }

        /// <summary>
        /// Clears the lock flag on every cached wrapper; visible boxes are not redrawn here.
        /// </summary>
        private void OnlineTextbox_ReleaseAllForceLock()
        {
            foreach (var itm in this.formatCache.Values)
            {
                foreach (var SubItm in itm.Values.Where(SubItm => SubItm != null))
                {
                    SubItm.IsLocked = false;
                }
            }
        }

        private void Textbox_MouseEnter(object sender, MouseEventArgs e)
        {
            this.AnyTextboxHovered = true;
        }

        private void Textbox_MouseLeave(object sender, MouseEventArgs e)
        {
            this.AnyTextboxHovered = false;
        }
        #endregion

        #region helper function

        /// <summary>
        /// Linear search over all addresses for the first one that has an entry at this offset. It
        /// returns true even when the stored wrapper is null, which callers use to spot integer
        /// literals.
        /// </summary>
        private bool TryGetFormatCache(int offset, out MonitorEnumWrapper monitorEnumWrapper, out string address)
        {
            monitorEnumWrapper = null;
            address = string.Empty;

            foreach (var varItem in formatCache)
            {
                var varAddress = varItem.Key;

                if (varItem.Value.ContainsKey(offset))
                {
                    monitorEnumWrapper = varItem.Value[offset];
                    address = varAddress;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Swaps the cached wrapper for a deep copy and returns the copy. Because the cache keeps
        /// that same object, later cache-wide format changes also change the newest box built for
        /// this offset. It returns false when the address or offset is not cached, and then no box
        /// is built.
        /// </summary>
        private bool TryCreateNewMonitorEnumWrapperToFormatCache(string address, int offset, out MonitorEnumWrapper newMonitorEnumWrapper)
        {
            newMonitorEnumWrapper = null;


            if (this.formatCache.ContainsKey(address))
            {
                var formatCacheItem = this.formatCache[address];
                if (formatCacheItem.ContainsKey(offset))
                {
                    var monitorEnumWrapper = formatCacheItem[offset];

                    //* 避免多個Textbox共用相同記憶體位置的類別實例 *//
                    newMonitorEnumWrapper = MonitorEnumWrapper.DeepCopy(monitorEnumWrapper);

                    formatCacheItem.Remove(offset);
                    formatCacheItem.Add(offset, newMonitorEnumWrapper);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// An empty name updates every address; any other name must already be a key, because the
        /// indexer does not add missing keys.
        /// </summary>
        private void SetFormatCacheByName(DisplayFormat format, string varName = "")
        {
            if (this.formatCache != null)
            {
                if (varName == "")
                {
                    foreach (var formatCacheItem in this.formatCache.Values)
                    {
                        SetDisplayFormat(format, formatCacheItem);
                    }
                }
                else
                {
                    var formatCacheItem = this.formatCache[varName];
                    SetDisplayFormat(format, formatCacheItem);
                }
            }
        }

        private void SetFormatCacheByName(MonitorEnumWrapper monitorOption, string varName = "")
        {
            if (this.formatCache != null)
            {
                if (varName == "")
                {
                    foreach (var formatCacheItem in this.formatCache.Values)
                    {
                        SetDisplayOption(monitorOption, formatCacheItem);
                    }
                }
                else
                {
                    var formatCacheItem = this.formatCache[varName];
                    SetDisplayOption(monitorOption, formatCacheItem);
                }
            }
        }

        /// <summary>
        /// Goes over a snapshot of the offsets, sets each non-null wrapper to the format, or to
        /// DEFAULT if that wrapper does not support it.
        /// </summary>
        private void SetDisplayFormat(DisplayFormat format, Dictionary<int, MonitorEnumWrapper> formatCacheItem)
        {
            var formatCacheKeys = new List<int>(formatCacheItem.Keys);

            foreach (var offset in formatCacheKeys)
            {
                if (formatCacheItem.TryGetValue(offset, out MonitorEnumWrapper monitorEnumWrapper) && monitorEnumWrapper != null)
                {
                    monitorEnumWrapper.DisplayFormat = GetDisplayFormat(format, monitorEnumWrapper.DisplayFormatSupportList);
                }
            }
        }

        /// <summary>
        /// Copies size, format and support list only into wrappers marked as able to switch size;
        /// other wrappers keep their fixed settings.
        /// </summary>
        private void SetDisplayOption(MonitorEnumWrapper monitorEnumWrapper, Dictionary<int, MonitorEnumWrapper> formatCacheItem)
        {
            var formatCacheKeys = new List<int>(formatCacheItem.Keys);

            foreach (var offset in formatCacheKeys)
            {
                if (formatCacheItem.TryGetValue(offset, out MonitorEnumWrapper cacheEnumWrapper) && cacheEnumWrapper != null)
                {
                    if (cacheEnumWrapper.CanSwithDisplaySize)
                    {
                        cacheEnumWrapper.DisplayBit = monitorEnumWrapper.DisplayBit;
                        cacheEnumWrapper.DisplayFormat = monitorEnumWrapper.DisplayFormat;
                        cacheEnumWrapper.DisplayFormatSupportList = monitorEnumWrapper.DisplayFormatSupportList;
                    }
                }
            }
        }

        /// <summary>
        /// Groups tokens by address and creates one entry per token start offset. The kind of entry
        /// depends on the token's type: elementary, array element, enum type, or otherwise a null
        /// placeholder.
        /// </summary>
        private void Init_FormatCache(IEnumerable<VarTokenAddressing> tokenList,
            Dictionary<string, Dictionary<int, MonitorEnumWrapper>> formatCache,
            Dictionary<int, Tuple<DisplayFormat, DisplayBit, List<DisplayFormat>>> offsetDisplayFormatDic = null)
        {
            if (tokenList != null && formatCache != null)
            {
                foreach (VarTokenAddressing token in tokenList)
                {
                    var monitorToken = token.Address;
                    // A token is kept if it is monitorable or an integer literal such as "5" or
                    // "-12". Integer literals end up with a null wrapper, because every typed
                    // branch below excludes them.
                    if (addressManager?.IsMonitorableAddress(monitorToken) != true && IsInteger(monitorToken) == false) continue;

                    if (!formatCache.ContainsKey(monitorToken))
                    {
                        formatCache.Add(monitorToken, new Dictionary<int, MonitorEnumWrapper>());
                    }

                    if (formatCache.ContainsKey(monitorToken))
                    {
                        var offset = token.StToken.StartIndex;
                        // When several tokens share an address and offset, only the first one is
                        // kept.
                        if (!formatCache[monitorToken].ContainsKey(offset))
                        {
                            if (token.BaseType is ElementaryType && !IsInteger(monitorToken))
                            {
                                TryGenerateDisplayFormatAndAddToFormatCache(token);
                            }
                            else if (token.BaseType is ArrayType)
                            {
                                // The token's BaseType is overwritten with the element type, so
                                // later code treats the token as that element type. Arrays of
                                // other element types get no entry at all.
                                var realBaseType = (token.BaseType as ArrayType).BaseType;
                                if (realBaseType is ElementaryType)
                                {
                                    token.BaseType = realBaseType as ElementaryType;

                                    TryGenerateDisplayFormatAndAddToFormatCache(token);
                                }
                                if (realBaseType is DerivedType)
                                {
                                    if (project?.IsEnumDefined(realBaseType.ToString()) == true)
                                    {
                                        TryGenerateEnumDisplayFormatAndAddToFormatCache(token);
                                    }
                                }
                            }
                            else if (token.BaseType is DerivedType)
                            {
                                // An enum data type is displayed as UINT and the token's type is
                                // overwritten accordingly. Other user types get no entry, which
                                // sends them to the struct or function-block path in
                                // GetFirstInterestedOffset.
                                if (project?.TryGetDut((token.BaseType as DerivedType).Name, out DataType dataType) == true)
                                {
                                    if (dataType.BaseType is EnumType)
                                    {
                                        token.BaseType = new ElementaryType(ElementaryDataType.UINT);

                                        TryGenerateDisplayFormatAndAddToFormatCache(token);
                                    }
                                }
                            }
                            else
                            {
                                formatCache[monitorToken].Add(offset, null);
                            }
                        }
                    }
                }
                if(offsetDisplayFormatDic != null)
                {
                    this.ReloadDisplayFormat(offsetDisplayFormatDic);
                }
            }
        }

        /// <summary>
        /// Adds a wrapper only if the converter supplies both a default format and an online
        /// support list. The default format is stored as both the current and the default format,
        /// and the caller must have created the address bucket first.
        /// </summary>
        private bool TryGenerateDisplayFormatAndAddToFormatCache(VarTokenAddressing token)
        {
            if (token != null)
            {
                var offset = token.StToken.StartIndex;
                var monitorToken = token.Address;
                var elementaryType = token.BaseType as ElementaryType;

                if (elementaryType != null && offset > -1 && !IsInteger(monitorToken) &&
                    DisplayFormatConverter.TryGetDefaultDisplayFormat(token.BaseType as ElementaryType, out DisplayBit displayBit, out DisplayFormat displayFormat) &&
                    DisplayFormatConverter.TryGetDisplayFormatSupportList(token.BaseType as ElementaryType, out List<DisplayFormat> formatSuportList, DisplayScope.OnLineEditor))
                {
                    if (elementaryType.DataType == ElementaryDataType.TIME || elementaryType.DataType == ElementaryDataType.TOD)
                    {
                        // TIME and TOD values on high-speed counter addresses are read as DWORD
                        // instead of the converter's default size.
                        if (AddressUtility.IsHCounter(token.Address)) displayBit = DisplayBit.DWORD;
                    }

                    formatCache[monitorToken].Add(offset, new MonitorEnumWrapper(displayBit, displayFormat, displayFormat, formatSuportList,token.BaseType)
                    {
                        TokenText = token.StToken.Text,
                        CanSwithDisplaySize = token.CanSwithDisplaySize
                    });
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Enum tokens use the converter's fixed enum defaults, which do not depend on the type,
        /// instead of type-based formats.
        /// </summary>
        private bool TryGenerateEnumDisplayFormatAndAddToFormatCache(VarTokenAddressing token)
        {
            if (token != null)
            {
                var offset = token.StToken.StartIndex;
                var monitorToken = token.Address;

                if (offset > -1 && !IsInteger(monitorToken) &&
                    DisplayFormatConverter.TryGetEnumDefaultDisplayFormat(out DisplayBit displayBit, out DisplayFormat displayFormat) &&
                    DisplayFormatConverter.TryGetEnumDisplayFormatSupportList(out List<DisplayFormat> formatSuportList))
                {
                    formatCache[monitorToken].Add(offset, new MonitorEnumWrapper(displayBit, displayFormat, displayFormat, formatSuportList,token.BaseType)
                    {
                        TokenText = token.StToken.Text,
                        CanSwithDisplaySize = token.CanSwithDisplaySize
                    });
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Matches an optional minus sign followed only by digits: "-42" matches, "4.2" and "16#FF"
        /// do not.
        /// </summary>
        private bool IsInteger(string input)
        {
            var regex = @"^(-)?\d+$";
            return Regex.IsMatch(input, regex);
        }

        /// <summary>
        /// 從可支援清單中檢查指定模式是否存在
        /// </summary>
        /// <param name="format">顯示模式</param>
        /// <param name="formatSuportList">支援顯示模式清單</param>
        /// <returns>有無指定的顯示模式</returns>
        private DisplayFormat GetDisplayFormat(DisplayFormat format, List<DisplayFormat> formatSuportList)
        {
            DisplayFormat declaration = DisplayFormat.DEFAULT;

            if (formatSuportList != null)
            {
                if (DisplayFormatConverter.IsDisplayFormatExisted(format, formatSuportList))
                {
                    return format;
                }
                else
                {
                    return DisplayFormat.DEFAULT;
                }
            }

            return declaration;
        }

        /// <summary>
        /// A negative offset never counts as folded out, even though -1 is the "none" marker.
        /// </summary>
        public bool IsTextboxFoldOut(int startOffset)
        {
            return startOffset > -1 && startOffset == this.foldOutTextboxOffset;
        }

        public bool HasTextboxFoldOut()
        {
            return this.foldOutTextboxOffset > -1;
        }

        /// <summary>
        /// Clicking the folded-out box again collapses it; clicking another box moves the fold-out
        /// to that box.
        /// </summary>
        private void OnlineTextbox_FoldOutChagned(int clickedTextboxOffset)
        {
            if (clickedTextboxOffset == this.foldOutTextboxOffset)
            {
                this.foldOutTextboxOffset = -1;
            }
            else
            {
                this.foldOutTextboxOffset = clickedTextboxOffset;
            }
        }

        private void OnSetRegisterModel(UI.Utility.Module.ISetRegisterModel model)
        {
            SetRegisterModelEvent?.Invoke(model);
        }

        private void OnSetWriteRegWrapper(WriteRegWrapper writeRegWrapper, string monitorValue)
        {
            SetWriteRegWrapperEvent?.Invoke(writeRegWrapper, monitorValue);
        }

        /// <summary>
        /// These three checks upper-case the address first and report false when there is no
        /// address manager.
        /// </summary>
        private bool CanForceOnOff(string address)
        {
            string normalizedAddress = address.ToUpper();
            return addressManager != null && addressManager.CanAddressBeForceOnAndOff(normalizedAddress);
        }

        private bool CanTriggerOnOff(string address)
        {
            string normalizedAddress = address.ToUpper();
            return addressManager != null && addressManager.CanAddressBeTrigger(normalizedAddress);
        }

        private bool CanSetOnOff(string address)
        {
            string normalizedAddress = address.ToUpper();
            return addressManager != null && addressManager.CanAddressBeSetOnAndOff(normalizedAddress);
        }

        /// <summary>
        /// The address is normalized before it is parsed, so the raw text of the box address is not
        /// passed to the manager.
        /// </summary>
        private bool TryGetAddressing(string address, out Addressing addressing)
        {
            addressing = null;

            if (addressManager?.ValidateAddressFormat(NormalizeUtility.NormalizeIspAddress(address), out addressing) == true)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Applies saved settings by token offset to every cached wrapper at a matching offset. The
        /// format is always applied, but the support list is replaced only when the size changes,
        /// because the list depends on the size. Offsets are document positions, so saved settings
        /// line up only with tokens that start at the same offsets.
        /// </summary>
        public void ReloadDisplayFormat(Dictionary<int, Tuple<DisplayFormat, DisplayBit, List<DisplayFormat>>> offsetDisplayFormatDic)
        {
            int count = 0;
            if (this.formatCache?.Keys.Any() == true && offsetDisplayFormatDic != null)
            {
                if (offsetDisplayFormatDic.Keys.Any() == true)
                {
                    foreach (var item in this.formatCache.Keys)
                    {
                        Dictionary<int, MonitorEnumWrapper> formatCacheItem = this.formatCache[item];
                        // A null entry means no override was saved for this offset, so the cached
                        // wrapper stays as it is; a null wrapper is skipped as well.
                        if (formatCacheItem != null)
                        {
                            if (formatCacheItem.Keys.Any())
                            {
                                foreach (var offsetItem in formatCacheItem.Keys)
                                {
                                    if (offsetDisplayFormatDic.ContainsKey(offsetItem))
                                    {
                                        // A saved null tuple, or a null wrapper, leaves the entry
                                        // unchanged.
                                        if (offsetDisplayFormatDic[offsetItem] != null && formatCacheItem[offsetItem] != null)
                                        {
                                            if (formatCacheItem[offsetItem].DisplayFormat != offsetDisplayFormatDic[offsetItem].Item1)
                                            {
                                                formatCacheItem[offsetItem].DisplayFormat = offsetDisplayFormatDic[offsetItem].Item1;
                                            }

                                            if (formatCacheItem[offsetItem].DisplayBit != offsetDisplayFormatDic[offsetItem].Item2)
                                            {
                                                formatCacheItem[offsetItem].DisplayBit = offsetDisplayFormatDic[offsetItem].Item2;
                                                formatCacheItem[offsetItem].DisplayFormatSupportList = offsetDisplayFormatDic[offsetItem].Item3;
                                            }
                                        }

                                        count++;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Captures each token's format, size and support list by offset for a later
        /// ReloadDisplayFormat. It returns null when the cache is empty, stores null for offsets
        /// with null wrappers, and keeps the first address's entry when an offset repeats.
        /// </summary>
        public Dictionary<int, Tuple<DisplayFormat, DisplayBit, List<DisplayFormat>>> SaveOffsetDisplayFormatDic()
        {
            int count = 0;
            Dictionary<int, Tuple<DisplayFormat, DisplayBit, List<DisplayFormat>>> offsetDisplayFormatDic = null;
            if (this.formatCache?.Keys.Any() == true)
            {
                if (offsetDisplayFormatDic == null)
                {
                    offsetDisplayFormatDic = new Dictionary<int, Tuple<DisplayFormat, DisplayBit, List<DisplayFormat>>>();
                }

                foreach (var item in this.formatCache.Keys)
                {
                    Dictionary<int, MonitorEnumWrapper> formatCacheItem = this.formatCache[item];
                    if (formatCacheItem != null)
                    {
                        if (formatCacheItem.Keys.Any())
                        {
                            foreach (var offsetItem in formatCacheItem.Keys)
                            {
                                if (!offsetDisplayFormatDic.ContainsKey(offsetItem))
                                {
                                    offsetDisplayFormatDic[offsetItem] = formatCacheItem[offsetItem] != null ? Tuple.Create(formatCacheItem[offsetItem].DisplayFormat, formatCacheItem[offsetItem].DisplayBit, formatCacheItem[offsetItem].DisplayFormatSupportList) : null;
                                    count++;
                                }
                            }
                        }
                    }
                }
            }
            return offsetDisplayFormatDic;
        }
        #endregion Event

        #region ShortCut
        /// <summary>
        /// 設定紅藍色展開的元件值
        /// </summary>
        public bool TrySetBoolValueWithFoldOutTextBox(bool setValue)
        {
            if (HasTextboxFoldOut())
            {
                var currentVarTokenAddressing = this.tokenList?.FirstOrDefault(x => x.StToken.StartIndex == this.foldOutTextboxOffset);

                if ((currentVarTokenAddressing?.BaseType as ElementaryType) is ElementaryType baseType)
                {
                    if (baseType.DataType == ElementaryDataType.BOOL)
                    {

                        // bool.ToString yields "True" or "False", sent as a binary BOOL write with
                        // string length 0.
                        OnValueSettingEvent?.Invoke(currentVarTokenAddressing.Address, setValue.ToString(), DisplayFormat.Binary, DisplayBit.BOOL, 0);

                        return true;
                    }

                    if (this.foldOutTextboxOffset > -1)
                    {
                        //* 取出所有開關十六進位訊號 *//
                        if (this.formatCache != null && this.formatCache.Any())
                        {
                            // These prefixes select the switch-bit registers, such as timer and
                            // counter contacts, that accept a bool write even though their token
                            // is not typed BOOL.
                            var switchBitModels = this.formatCache.Keys.Where(x => x.StartsWith("T") || x.StartsWith("ST") || x.StartsWith("C") || x.StartsWith("HC"));

                            if (switchBitModels != null && switchBitModels.Any())
                            {
                                foreach (var switchModel in switchBitModels)
                                {
                                    if (this.formatCache.TryGetValue(switchModel, out Dictionary<int, MonitorEnumWrapper> offset2Model))
                                    {
                                        if (offset2Model.TryGetValue(this.foldOutTextboxOffset, out MonitorEnumWrapper enumWrapperModel))
                                        {
                                            OnValueSettingEvent?.Invoke(currentVarTokenAddressing.Address, setValue.ToString(), DisplayFormat.Binary, DisplayBit.BOOL, 0);
                                            return true;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }
        #endregion End ShortCut

        #region Override

        /// <summary>
        /// 取得目前可繪製Online Monitor Textbox的Offset。
        /// </summary>
        /// <param name="startOffset"></param>
        /// <returns></returns>
        public override int GetFirstInterestedOffset(int startOffset)
        {
            // Looks only at tokens on the line that contains startOffset. FirstOrDefault takes the
            // first match in list order, so the list is expected to be ordered by position.
            if (this.tokenList.Count > 0)
            {
                DocumentLine docLine = this.textEditor.Document.GetLineByOffset(startOffset);
                var startOfLine = docLine.Offset;
                var endOfLine = docLine.EndOffset;

                var token = this.tokenList.FirstOrDefault(x =>
                    x.StToken.StartIndex >= startOffset &&
                    x.StToken.StartIndex >= startOfLine &&
                    x.StToken.StartIndex <= endOfLine);

                if (token != null)
                {
                    int offset = token.StToken.StartIndex;

                    if (offset >= startOffset)
                    {
                        if (TryGetFormatCache(offset, out MonitorEnumWrapper monitorEnumWrapper, out string varAddress))
                        {
                            if (monitorEnumWrapper != null)
                            {
                                if (TryCreateNewMonitorEnumWrapperToFormatCache(varAddress, offset, out MonitorEnumWrapper monitorEnumWrapper2))
                                {
                                    // Force, trigger and set on/off are turned off for constants,
                                    // and constants also get a non-editable box.
                                    var force = CanForceOnOff(varAddress) && !token.IsConstantVariable;
                                    var trigger = CanTriggerOnOff(varAddress) && !token.IsConstantVariable;
                                    var boolOnOff = CanSetOnOff(varAddress) && !token.IsConstantVariable;

                                    var isEditableString = !token.IsConstantVariable;

                                    // The box starts with the wrapper's last known value, so a
                                    // line redrawn by scrolling does not show blank text until the
                                    // next update.
                                    onlineTextbox = new OnlineTextBox(this, textEditor, this.defaultFontSize, token.StToken.Text, varAddress, monitorEnumWrapper2,
                                        isEditableString,
                                        offset, force, trigger, boolOnOff, setRegisterModel,
                                        () => this.CanFoldOut)
                                    {
                                        EnableDIsplayFormatContextMenu = this.enableDIsplayFormatContextMenu,
                                        Text = monitorEnumWrapper2.PreviousMonitorValue
                                    };

                                    if (!token.IsConstantVariable)
                                    {
                                        // Lock, unlock and edge-trigger relays are wired only for
                                        // BOOL-sized boxes.
                                        if (monitorEnumWrapper2.DisplayBit == DisplayBit.BOOL)
                                        {
                                            onlineTextbox.OnLockBooleanRegisterEvent += (addr, status) =>
                                            {
                                                OnLockBooleanRegisterEvent?.Invoke(addr, status);
                                            };

                                            onlineTextbox.OnUnlockBooleanRegisterEvent += (addr) =>
                                            {
                                                OnUnlockBooleanRegisterEvent?.Invoke(addr);
                                            };

                                            onlineTextbox.OnUnlockAllBooleanRegistersEvent += () =>
                                            {
                                                // Locks are cleared in the cache before the host is
                                                // told, so boxes redrawn afterward start unlocked.
                                                OnlineTextbox_ReleaseAllForceLock();
                                                OnUnlockAllBooleanRegistersEvent?.Invoke();
                                            };

                                            onlineTextbox.OnRisingTriggerBooleanRegistersEvent += addr =>
                                            {
                                                OnRisingTriggerBooleanRegistersEvent?.Invoke(addr);
                                            };

                                            onlineTextbox.OnFallingTriggerBooleanRegistersEvent += addr =>
                                            {
                                                OnFallingTriggerBooleanRegistersEvent?.Invoke(addr);
                                            };
                                        }

                                        // Set on and set off are wired for BOOL boxes, and for
                                        // other sizes when the address manager allows them.
                                        if ((monitorEnumWrapper2.DisplayBit != DisplayBit.BOOL && boolOnOff) || monitorEnumWrapper2.DisplayBit == DisplayBit.BOOL)
                                        {
                                            onlineTextbox.OnBoolSetOnEvent += addr =>
                                            {
                                                OnBoolSetOnEvent?.Invoke(addr);
                                            };

                                            onlineTextbox.OnBoolSetOffEvent += addr =>
                                            {
                                                OnBoolSetOffEvent?.Invoke(addr);
                                            };
                                        }
                                    }

                                    if (monitorEnumWrapper2.CanSwithDisplaySize)
                                    {
                                        onlineTextbox.TagDisplayBitChanged += OnlineTextbox_TagDisplayBitChanged;
                                        onlineTextbox.BlockDisplayBitChanged += OnlineTextbox_BlockDisplayBitChanged;
                                    }

                                    onlineTextbox.OnValueSettingEvent += delegate (string addr, string value, DisplayFormat format, DisplayBit size, int stringLength)
                                    {
                                        this.OnValueSettingEvent?.Invoke(addr, value, format, size, stringLength);
                                    };



                                    // The offset is what DisplayFormatChanged and fold-out use to
                                    // find this box's cache entry.
                                    onlineTextbox.Offset = offset;
                                    onlineTextbox.DisplayFormatChagned += OnlineTextbox_DisplayFormatChanged;
                                    onlineTextbox.TagDisplayFormatChanged += OnlineTextbox_TagDisplayFormatChanged;
                                    onlineTextbox.BlockDisplayFormatChanged += OnlineTextbox_BlockDisplayFormatChanged;

                                    onlineTextbox.SetRegisterModelEvent += OnSetRegisterModel;

                                    onlineTextbox.SetWriteRegWrapperEvent += OnSetWriteRegWrapper;
                                    onlineTextbox.MouseEnter += Textbox_MouseEnter;
                                    onlineTextbox.MouseLeave += Textbox_MouseLeave;

                                    onlineTextbox.FoldOutChagned += OnlineTextbox_FoldOutChagned;

                                    // The box goes right after the token text, since
                                    // ConstructElement gets this returned offset and inserts a
                                    // zero-length element there.
                                    return offset + token.StToken.Text.Length;
                                }
                            }
                            else if (IsInteger(varAddress))
                            {
                                // An integer literal is shown read-only with its own text, after a
                                // space.
                                var displayString = varAddress;

                                readonlyTextbox = new ReadOnlyTextBox(textEditor, displayString, null, null)
                                {
                                    FontWeight = FontWeights.SemiBold,
                                    Prefix = " "
                                };

                                readonlyTextbox.MouseEnter += Textbox_MouseEnter;
                                readonlyTextbox.MouseLeave += Textbox_MouseLeave;
                                onlineTextbox = null;

                                return offset + token.StToken.Text.Length;
                            }
                        }
                        else
                        {
                            // When nothing is cached for this offset, varAddress is still empty,
                            // so struct and function-block tokens show only the " n/a" prefix.
                            if (this.project?.IsStructDefined(token.BaseType.ToString()) == true)
                            {
                                var displayString = varAddress;

                                readonlyTextbox = new ReadOnlyTextBox(textEditor, displayString, null, null)
                                {
                                    FontWeight = FontWeights.SemiBold,
                                    Prefix = " n/a"
                                };

                                readonlyTextbox.MouseEnter += Textbox_MouseEnter;
                                readonlyTextbox.MouseLeave += Textbox_MouseLeave;
                                onlineTextbox = null;

                                return offset + token.StToken.Text.Length;
                            }

                            if (this.project?.IsFbDerivedType(token.BaseType) == true)
                            {
                                var displayString = varAddress;

                                readonlyTextbox = new ReadOnlyTextBox(textEditor, displayString, null, null)
                                {
                                    FontWeight = FontWeights.SemiBold,
                                    Prefix = " n/a"
                                };

                                readonlyTextbox.MouseEnter += Textbox_MouseEnter;
                                readonlyTextbox.MouseLeave += Textbox_MouseLeave;
                                onlineTextbox = null;

                                return offset + token.StToken.Text.Length;
                            }
                        }
                    }

                    // No box was built for this token, for example an unhandled array element, so
                    // the search goes on from the next character, still limited to this line.
                    if (offset < endOfLine)
                    {
                        return GetFirstInterestedOffset(offset + 1);
                    }
                }
            }

            // -1 tells AvalonEdit this generator has nothing more to place from startOffset.
            return -1;
        }

        /// <summary>
        /// 設定OnlineTextBox基本資訊
        /// 並提供他需要的Delegate
        /// </summary>
        /// <param name="offset"></param>
        /// <returns></returns>
        public override VisualLineElement ConstructElement(int offset)
        {
            // Ignores the offset and wraps whichever box the last GetFirstInterestedOffset call
            // stored. The zero length inserts the box without hiding any document text.
            if (onlineTextbox == null)
            {
                return new InlineObjectElement(0, readonlyTextbox);
            }
            return new InlineObjectElement(0, onlineTextbox);
        }

        #endregion End Override
    }
}
