/*
 * Places live value boxes after monitored variable names in an AvalonEdit text editor and keeps
 * them updated. A cache keyed by address, then by each token's document offset, holds each token's
 * display settings and is built from the token list. GetFirstInterestedOffset uses the cache to
 * pick the next token on a line and build its box, which ConstructElement then returns, so the two
 * must be called in that order. Monitor updates, format changes and folding resets find boxes by
 * walking the editor's current visual lines, and box events are forwarded through this class's own
 * events.
 */
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.UI.Utility.Module;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;
using ICSharpCode.AvalonEdit;
using ICSharpCode.AvalonEdit.Rendering;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using PelreLin.DranoVel.Communication.MonitorAdaptor;
using System.Windows.Media;
using ICSharpCode.AvalonEdit.Document;

namespace PelreLin.DranoVel.Programming.TextEditor.OnLine
{
	public class TextBoxElementGenerator : VisualLineElementGenerator, INotifyPropertyChanged
	{
		public event Action<ISetRegisterModel> SetRegisterViewEvent;
		public event Action<ISetRegisterModel> SetRegisterModelEvent;
		public event PropertyChangedEventHandler PropertyChanged;
		public event KeyEventHandler KeyDown;
		/// <summary>
		/// Relays a key event to every KeyDown subscriber; ConstructElement removes a replaced
		/// box's handler from this event.
		/// </summary>
		public void OnKeyDownEvent(object sender, KeyEventArgs e)
		{
			KeyDown?.Invoke(sender, e);
		}

		public event Func<string, BaseType> GetBaseTypeWithVarNameEvent;
		public event Action<string, string, DisplayFormat, DisplayBit> OnValueSettingEvent;

		public event Action<string, bool> OnLockBooleanRegisterEvent;
		public event Action<string> OnUnlockBooleanRegisterEvent;
		public event Action OnUnlockAllBooleanRegistersEvent;
		public event Action<string> OnRisingTriggerBooleanRegistersEvent;
		public event Action<string> OnFallingTriggerBooleanRegistersEvent;
		public event Action<string> OnBoolSetOnEvent;
		public event Action<string> OnBoolSetOffEvent;

		public Func<string, string> GetMultiLanguageString { get; set; }
		/// <summary>
		/// Cache keys are addresses; integer literals such as "-5" also get keys so they can show a
		/// read-only box, and are left out here.
		/// </summary>
		public IEnumerable<string> VisibleList => formatCache.Keys.Where(x => !IsInteger(x));

		private readonly Dictionary<int, bool> forceLockCache = new Dictionary<int, bool>();
		private bool canFoldOut = true;
		/// <summary>
		/// Passed to the monitor as the number of decimals for each value read; a change shows on a
		/// box's next update, not at once.
		/// </summary>
		public int DecimalPlace
		{
			get
			{
				return decimalPlace;
			}
			set
			{
				if (decimalPlace != value)
				{
					decimalPlace = value;
				}
			}
		}
		/// <summary>
		/// Each OnlineTextBox reads this through a lambda given at construction, so a change
		/// reaches boxes already built.
		/// </summary>
		public bool CanFoldOut
		{
			get
			{
				return canFoldOut;
			}
			set
			{
				canFoldOut = value;
			}
		}

		private readonly AddressManager addressManager;
		private readonly DutManager dutManager;
		private List<VarTokenAddressing> tokenList;
		private int decimalPlace = 3;
		private readonly MonitorAdaptor monitorAdaptor;
		private readonly ISetRegisterModel setRegisterModel;
		/// <summary>
		/// Maps an address to a dictionary from a token's start offset to its wrapper; a null
		/// wrapper marks a token that gets no editable box.
		/// </summary>
		private Dictionary<string, Dictionary<int, MonitorEnumWrapper>> formatCache;
		private readonly ICSharpCode.AvalonEdit.TextEditor textEditor;
		/// <summary>
		/// Set by GetFirstInterestedOffset and read by the next ConstructElement call; null means
		/// the read-only box is returned instead.
		/// </summary>
		private OnlineTextBox onlineTextbox;
		private double defaultFontSize;
		private ReadOnlyTextBox readonlyTextbox;

		/// <summary>
		/// The cache is built here at once, so addressManager and dutManager, if given, must
		/// already be usable; without addressManager only integer-literal addresses enter the
		/// cache.
		/// </summary>
		public TextBoxElementGenerator(List<VarTokenAddressing> tokenList, MonitorAdaptor monitorAdaptor, ICSharpCode.AvalonEdit.TextEditor textEditor, double defaultFontSize, ISetRegisterModel model = null, DutManager dutManager = null, AddressManager addressManager = null)
		{
			this.dutManager = dutManager;
			this.addressManager = addressManager;
			this.tokenList = tokenList;
			this.monitorAdaptor = monitorAdaptor;
			this.textEditor = textEditor;
			this.defaultFontSize = defaultFontSize;
			this.setRegisterModel = model;
			this.formatCache = new Dictionary<string, Dictionary<int, MonitorEnumWrapper>>();
			Init_FormatCache(tokenList, formatCache);
		}

		/// <summary>
		/// Replaces the list and rebuilds the cache from scratch, so display formats chosen on
		/// earlier boxes are dropped.
		/// </summary>
		public void UpdateFormatCache(List<VarTokenAddressing> tokenList)
		{
			this.tokenList = tokenList;
			formatCache = new Dictionary<string, Dictionary<int, MonitorEnumWrapper>>();
			Init_FormatCache(this.tokenList, formatCache);
		}

		/// <summary>
		/// Refreshes every currently visible box bound to this address; boxes on lines that are not
		/// laid out are not touched.
		/// </summary>
		public void SetMonitorValue(string address)
		{
			UpdateTextBoxByName(address);
		}

		/// <summary>
		/// value[0] is the text to show; value[1] is only set for XW and XD addresses and is
		/// compared, upper-cased, with TRUE to pick the counter-on background.
		/// </summary>
		private void UpdateTextBoxByValue(OnlineTextBox textbox, string[] value)
		{
			var mainValueStr = value[0];
			var secondValueStr = value[1]?.ToUpper();

			// Boolean values get white text on dark blue for TRUE or on black for FALSE, case
			// ignored; anything else gets blue text on the counter colors.
			if (mainValueStr.EqualsIgnoreCase("TRUE") || mainValueStr.EqualsIgnoreCase("FALSE"))
			{
				textbox.Foreground = Brushes.White;
				if (mainValueStr.EqualsIgnoreCase("TRUE"))
				{
					textbox.Background = Brushes.MidnightBlue;
				}
				else if (mainValueStr.EqualsIgnoreCase("FALSE"))
				{
					textbox.Background = Brushes.Black;
				}
			}
			else
			{
				textbox.Foreground = Brushes.Blue;
				textbox.Background = ColorPattern.CounterOff_BG;
				if (secondValueStr == "TRUE")
				{
					textbox.Background = ColorPattern.CounterOn_BG;
				}
			}

			textbox.Text = mainValueStr;
		}

		private void UpdateTextBoxByName(string address)
		{
			ActionTextboxByAddress( (tb) => UpdateTextBoxValue(tb), address);
		}

		/// <summary>
		/// Reads and formats the value on the calling thread, then applies colors, text and force
		/// state inside a synchronous dispatcher call.
		/// </summary>
		private void UpdateTextBoxValue(OnlineTextBox textbox)
		{
			var outputStr = new string[2];
			var prefix = string.Empty;

			DisplayFormat displayFormat;
			// A box format of None, for instance after an unsupported format was pushed to it,
			// falls back to the box's default format.
			if (textbox.DisplayFormat == DisplayFormat.None)
			{
				displayFormat = textbox.DefaultDisplayFormat;
			}
			else
			{
				displayFormat = textbox.DisplayFormat;
			}

			// The radix prefix is only added for boxes with a display bit size; for example
			// Hexadecimal on such a box gives "16#" plus the monitor's text.
			if (textbox.DisplayBit != DisplayBit.NA)
			{
				if (displayFormat == DisplayFormat.Hexadecimal)
				{
					prefix = "16#";
				}
				else if (displayFormat == DisplayFormat.Binary)
				{
					prefix = "2#";
				}
			}

			outputStr[0] = prefix + monitorAdaptor.GetRegisterValue(textbox.VariableAddress, displayFormat, textbox.DisplayBit, decimalPlace);

			if (TryGetAddressing(textbox.VariableAddress, out Addressing addressing))
			{
				// XW and XD addresses also read a binary value as a second string, which
				// UpdateTextBoxByValue uses for the background.
				if (addressing.SizeUnit == SizeUnit.XW || addressing.SizeUnit == SizeUnit.XD)
				{
					outputStr[1] = monitorAdaptor.GetRegisterValue(textbox.VariableAddress, DisplayFormat.Binary, DisplayBit.NA, decimalPlace);
				}
			}

			var forceOn = TryGetForceStatus(textbox.VariableAddress);
			var ty = GetBaseTypeWithVarNameEvent?.Invoke(textbox.MonitorEnumWrapper.TokenText);
			// For a derived type whose numeric value maps to an enum member, the text becomes the
			// member name with the number in brackets, so value 2 shows as NAME(2); non-numeric
			// text or unmapped values stay unchanged.
			if (ty is DerivedType dt)
			{
				var source = outputStr[0];
				var c = string.Empty;
				if (int.TryParse(source, out var b))
				{
					if (dutManager?.GetEnumDefined(dt.Name, b, ref c) ?? false)
					{
						outputStr[0] = $"{c}({source})";
					}
				}
			}
			Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
			{
				UpdateTextBoxByValue(textbox, outputStr);
				textbox.SetForceLock(forceOn);
			}));
		}

		protected bool TryGetForceStatus(string address)
		{
			// Works on a copy of the monitor's force table; the address counts as forced when any
			// key equals it exactly, case included, whatever the stored flag.
			var forceTable = new Dictionary<string, bool>(monitorAdaptor.GetForceTable());
			if (forceTable.Any() && forceTable.Where((obj) => { return obj.Key.Equals(address); }).Any())
			{
				return true;
			}
			return false;
		}

		public void ResetAllFoldingIn(object sender, EventArgs e)
		{
			ResetAllFoldingIn();
		}
		/// <summary>
		/// Runs on the UI thread and, with no address given, folds in every visible box.
		/// </summary>
		public void ResetAllFoldingIn() 
		{
			Application.Current.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
			{
				ActionTextboxByAddress((tb) =>
				{
					tb.SetFoldingIn(true);
				});
			}));
		}

		private void ActionTextboxByAddress(Action<OnlineTextBox> action, string address = "")
		{
			// Nothing runs while the text view's visual lines are invalid, so updates arriving
			// during a relayout are dropped.
			if (!textEditor.TextArea.TextView.VisualLinesValid)
				return;

			foreach (VisualLine line in textEditor.TextArea.TextView.VisualLines)
			{
				foreach (var view in line.Elements)
				{
					if (view is InlineObjectElement)
					{
						if ((view as InlineObjectElement)?.Element is OnlineTextBox)
						{
							var obj = (view as InlineObjectElement).Element as OnlineTextBox;
							// An empty address matches every box.
							if (obj.VariableAddress == address || address == "")
							{
								action?.Invoke(obj);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes the box's new format into the cache entry for its offset, so a box rebuilt later
		/// for that token starts with it; only the first address holding that offset is updated.
		/// </summary>
		private void OnLineTextBox_DisplayFormatChanged(object sender, EventArgs e)
		{
			if (sender is OnlineTextBox)
			{
				var textbox = sender as OnlineTextBox;

				foreach (var item in formatCache.Values)
				{
					if (item.ContainsKey(textbox.Offset))
					{
						item[textbox.Offset].SetDisplayFormat(textbox.DisplayBit, textbox.DisplayFormat, textbox.DefaultDisplayFormat);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Spreads the sender's format to every visible box with the same address and to that
		/// address's cache; a box that can't show the format gets None and so uses its default.
		/// </summary>
		private void OnLineTextBox_TagDisplayFormatChanged(object sender, EventArgs e)
		{
			if (sender is OnlineTextBox)
			{
				var textbox = sender as OnlineTextBox;
				ActionTextboxByAddress((tb) => tb.DisplayFormat = GetDisplayFormat(textbox.DisplayFormat, tb.DisplayFormatSupportList), textbox.VariableAddress);
				SetFormatCacheByName(textbox.DisplayFormat, textbox.VariableAddress);
			}
		}

		/// <summary>
		/// Same as the tag version, but applies to all visible boxes and all cache entries.
		/// </summary>
		private void OnLineTextBox_BlockDisplayFormatChanged(object sender, EventArgs e)
		{
			if (sender is OnlineTextBox)
			{
				var textbox = sender as OnlineTextBox;
				ActionTextboxByAddress((tb)=> tb.DisplayFormat = GetDisplayFormat(textbox.DisplayFormat, tb.DisplayFormatSupportList));
				SetFormatCacheByName(textbox.DisplayFormat);
			}
		}

		/// <summary>
		/// Clears the lock flag on every cached wrapper; null entries are skipped.
		/// </summary>
		private void OnLineTextBox_ReleaseAllForceLock()
		{
			foreach (var monitorCacheDic in formatCache.Values)
			{
				foreach (MonitorEnumWrapper item in monitorCacheDic.Values)
				{
					if (item != null)
					{
						item.IsLocked = false;
					}
				}
			}
		}

		/// <summary>
		/// Returns the first address whose inner map holds the offset, in dictionary enumeration
		/// order.
		/// </summary>
		private bool TryGetFormatCache(int offset, out MonitorEnumWrapper monitorEnumWrapper, out string address)
		{
			monitorEnumWrapper = null;
			address = string.Empty;
			foreach (var item in formatCache)
			{
				var varName = item.Key;
				if (item.Value.ContainsKey(offset))
				{
					monitorEnumWrapper = item.Value[offset];
					address = varName;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// The cache entry is replaced by a deep copy, and that same copy is handed to the new box,
		/// so box and cache share it from then on while an earlier box for the token keeps the old
		/// instance.
		/// </summary>
		private bool TryCreateNewMonitorEnumWrapperToFormatCache(string address, int offset, out MonitorEnumWrapper newMonitorEnumWrapper)
		{
			newMonitorEnumWrapper = null;
			if (formatCache.ContainsKey(address))
			{
				var innerCache = formatCache[address];
				if (innerCache.ContainsKey(offset))
				{
					// 利用DeepCopy特性 一份存backup 一份丟給onlinetextbox改用
					var item = innerCache[offset];
					newMonitorEnumWrapper = MonitorEnumWrapper.DeepCopy(item);
					innerCache.Remove(offset);
					innerCache.Add(offset, newMonitorEnumWrapper);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A named address must be a cache key, since the indexer throws KeyNotFoundException
		/// otherwise.
		/// </summary>
		private void SetFormatCacheByName(DisplayFormat format, string varName = "")
		{
			if (formatCache != null)
			{
				// varName不指定，表示要全部改設定
				if (varName == "")
				{
					foreach (var outerItem in formatCache.Values)
					{
						SetDisplayFormat(format, outerItem);
					}
				}
				else
				{
					var innerCache = formatCache[varName];
					SetDisplayFormat(format, innerCache);
				}
			}
		}

		private void SetDisplayFormat(DisplayFormat format, Dictionary<int, MonitorEnumWrapper> formatCacheItem)
		{
			// Loops over a copy of the keys; null wrappers are skipped, and formats not in a
			// wrapper's support list become None.
			foreach (var offset in new List<int>(formatCacheItem.Keys))
			{
				if (formatCacheItem.TryGetValue(offset, out MonitorEnumWrapper monitorEnumWrapper))
				{
					if (monitorEnumWrapper != null)
					{
						monitorEnumWrapper.DisplayFormat = GetDisplayFormat(format, monitorEnumWrapper.DisplayFormatSupportList);
					}
				}
			}
		}

		/// <summary>
		/// Only addresses the address manager calls monitorable, and integer literals, enter the
		/// cache; an offset already present for an address is not added again, so a repeated token
		/// keeps the first entry.
		/// </summary>
		private void Init_FormatCache(IEnumerable<VarTokenAddressing> tokenList, Dictionary<string, Dictionary<int, MonitorEnumWrapper>> formatCache)
		{
			if (tokenList != null && formatCache != null)
			{
				foreach (var token in tokenList)
				{
					var address = token.Address;
					if ((addressManager?.IsMonitorableAddress(address) ?? false) || IsInteger(address))
					{
						if (!formatCache.ContainsKey(address))
						{
							formatCache.Add(address, new Dictionary<int, MonitorEnumWrapper>());
						}

						if (formatCache.ContainsKey(address))
						{
							var offset = token.StToken.StartIndex;

							if (!formatCache[address].ContainsKey(offset))
							{
								// Integer-literal addresses skip this branch and, unless typed as
								// array or derived, reach the null entry below, which HasValueBox
								// still accepts as a read-only box.
								if (token.BaseType is ElementaryType && !IsInteger(address))
								{
									TryGenerateDisplayFormatAndAddToFormatCache(token);
								}
								else if (token.BaseType is ArrayType)
								{
									// Array and enum tokens are rewritten in place, to the element
									// type or to Word, so later readers of the token list see the
									// new type.
									var baseType = (token.BaseType as ArrayType).BaseType;
									if (baseType is ElementaryType)
									{
										// 把type挖掉
										token.BaseType = baseType as ElementaryType;
										TryGenerateDisplayFormatAndAddToFormatCache(token);
									}
								}
								else if(token.BaseType is DerivedType)
								{
									if(dutManager != null)
									{
										DataType dut = default(DataType);
										if(dutManager.TryGetDut((token.BaseType as DerivedType).Name, ref dut))
										{
											// Non-enum DUTs, unknown DUTs and a missing dutManager
											// leave the offset without an entry, so the token gets
											// no box.
											if(dut.BaseType is EnumType)
											{
												token.BaseType = new ElementaryType(ElementaryDataType.Word);
												TryGenerateDisplayFormatAndAddToFormatCache(token);
											}
										}
									}
								}
								else
								{
									// A null wrapper keeps the offset known to the cache without
									// giving it an editable box.
									formatCache[address].Add(offset, null);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Writes to the formatCache field, which is the same dictionary Init_FormatCache receives
		/// from both callers. The caller must have created the address key and checked that the
		/// offset is free, since Add throws on a duplicate. The default format is stored as both
		/// current and default format.
		/// </summary>
		private bool TryGenerateDisplayFormatAndAddToFormatCache(VarTokenAddressing token)
		{
			if (token != null)
			{
				var offset = token.StToken.StartIndex;
				var address = token.Address;
				if (token.BaseType is ElementaryType && offset > -1 && !IsInteger(address))
				{
					DisplayBit size = default(DisplayBit);
					DisplayFormat format = default(DisplayFormat);
					if(DisplayFormatConverter.TryGetDefaultDisplayFormat(token.BaseType as ElementaryType, ref size, ref format) && 
						DisplayFormatConverter.TryGetDisplayFormatSupportList(token.BaseType as ElementaryType, out var formatSupportList))
					{
						formatCache[address].Add(offset, new MonitorEnumWrapper(size, format, format, formatSupportList, token.BaseType, false)
						{
							TokenText = token.StToken.Text,
							CanSwithDisplaySize = token.CanSwithDisplaySize
						});
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Matches an optional minus followed by digits only: "-12" and "7" match, "+3" and "1.5"
		/// don't.
		/// </summary>
		private bool IsInteger(string input)
		{
			string pattern = @"^(-)?\d+$";
			return Regex.IsMatch(input, pattern);
		}

		private bool HasValueBox(int offset)
		{
			// True for an offset with a wrapper, which gets an online box, or for an
			// integer-literal address, which gets a read-only box.
			return TryGetFormatCache(offset, out MonitorEnumWrapper wrapper, out string address) && (wrapper != null || IsInteger(address));
		}

		/// <summary>
		/// Returns the format if the list supports it, otherwise None; a null list also gives None.
		/// </summary>
		private DisplayFormat GetDisplayFormat(DisplayFormat format, List<DisplayFormat> formatSuportList)
		{
			var undefined = DisplayFormat.None;
			if (formatSuportList != null)
			{
				if (DisplayFormatConverter.IsDisplayFormatExisted(format, formatSuportList))
				{
					return format;
				}
				else
				{
					return DisplayFormat.None;
				}
			}
			return undefined;
		}

		/// <summary>
		/// AvalonEdit asks this for the next offset at or after startOffset where an element goes;
		/// -1 means none.
		/// </summary>
		public override int GetFirstInterestedOffset(int startOffset)
		{
			if (tokenList.Count > 0)
			{
				DocumentLine line = textEditor.Document.GetLineByOffset(startOffset);
				int relativePos = line.Offset;
				int lineEnd = line.EndOffset;

				// Takes the first token in list order that starts at or after startOffset, lies
				// within the current line and gets a box.
				var foundCorrespondingToken = tokenList
					.Where((x) => x.StToken.StartIndex >= startOffset && (x.StToken.StartIndex >= relativePos && !(x.StToken.StartIndex > lineEnd)) && HasValueBox(x.StToken.StartIndex))
					.FirstOrDefault();

				if (foundCorrespondingToken != null)
				{
					var offset = foundCorrespondingToken.StToken.StartIndex;
					// relativePos為當前行的起始index
					if (offset >= startOffset && TryGetFormatCache(offset, out MonitorEnumWrapper monitorEnumWrapper, out string address))
					{
						// A wrapper means a monitored variable and an editable box; a null wrapper
						// with an integer address means a literal and a read-only box.
						if(monitorEnumWrapper != null)
						{
							if (TryCreateNewMonitorEnumWrapperToFormatCache(address, offset, out MonitorEnumWrapper newMonitorEnumWrapper))
							{
								var forceEnbaled = GetForceEnabled(address);
								var setOnoffEnabled = CanSetOnOff(address);

								// The box gets its force and set on/off abilities from the address
								// manager and reads CanFoldOut through a lambda.
								onlineTextbox = new OnlineTextBox(this, textEditor, defaultFontSize, foundCorrespondingToken.StToken.Text, address, newMonitorEnumWrapper, forceEnbaled, setOnoffEnabled, setRegisterModel, () => { return CanFoldOut; });
								
								// Lock, unlock and trigger events are only wired for boxes without
								// a display bit size; set on/off events are only wired for boxes
								// with one whose address allows it.
								if (newMonitorEnumWrapper.DisplayBit == DisplayBit.NA)
								{
									onlineTextbox.OnLockBooleanRegisterEvent += (addr, status) =>
									{
										OnLockBooleanRegisterEvent?.Invoke(addr, status);
									};
									onlineTextbox.OnUnlockBooleanRegisterEvent += (addr) =>
									{
										OnUnlockBooleanRegisterEvent?.Invoke(addr);
									};
									// Unlocking all also clears the lock flag in every cached
									// wrapper before forwarding.
									onlineTextbox.OnUnlockAllBooleanRegistersEvent += () =>
									{
										OnLineTextBox_ReleaseAllForceLock();
										OnUnlockAllBooleanRegistersEvent?.Invoke();
									};
									onlineTextbox.OnRisingTriggerBooleanRegistersEvent += (addr) =>
									{
										OnRisingTriggerBooleanRegistersEvent?.Invoke(addr);
									};
									onlineTextbox.OnFallingTriggerBooleanRegistersEvent += (addr) =>
									{
										OnFallingTriggerBooleanRegistersEvent?.Invoke(addr);
									};
								}
								if (newMonitorEnumWrapper.DisplayBit != DisplayBit.NA && setOnoffEnabled)
								{
									onlineTextbox.OnBoolSetOnEvent += (addr) =>
									{
										OnBoolSetOnEvent?.Invoke(addr);
									};
									onlineTextbox.OnBoolSetOffEvent += (addr) =>
									{
										OnBoolSetOffEvent?.Invoke(addr);
									};
								}
								// The fifth argument from the box is dropped when forwarding.
								onlineTextbox.OnValueSettingEvent += (addr, value, format, size, stringLength) =>
								{
									OnValueSettingEvent?.Invoke(addr,value, format, size);
								};
								// Offset ties the box to its cache entry for later format changes
								// and for ConstructElement's lookup.
								onlineTextbox.Offset = offset;
								onlineTextbox.DisplayFormatChagned += OnLineTextBox_DisplayFormatChanged;
								onlineTextbox.TagDisplayFormatChanged += OnLineTextBox_TagDisplayFormatChanged;
								onlineTextbox.BlockDisplayFormatChanged += OnLineTextBox_BlockDisplayFormatChanged;
								onlineTextbox.SetRegisterViewEvent += (model) =>
								{
									SetRegisterViewEvent.Invoke(model);
								};
								onlineTextbox.SetRegisterModelEvent += (model) =>
								{
									SetRegisterModelEvent.Invoke(model);
								};

								// The returned offset is the token's end, so the zero-length box
								// appears right after the name: a token "Cnt" at 40 gives 43.
								return (offset + foundCorrespondingToken.StToken.Text.Length);
							}
						}
						else if (IsInteger(address))
						{
							var text = address;
							// A literal shows as itself, semibold with a leading space;
							// onlineTextbox is cleared so that ConstructElement returns this box.
							readonlyTextbox = new ReadOnlyTextBox(textEditor, text)
							{
								FontWeight = FontWeights.SemiBold,
								Prefix = " "
							};
							onlineTextbox = null;
							return (offset + foundCorrespondingToken.StToken.Text.Length);
						}
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// False when there is no address manager; the address is upper-cased first.
		/// </summary>
		private bool GetForceEnabled(string address)
		{
			var addr = address.ToUpper();
			var forceEnabled = (addressManager != null && addressManager.CanAddressBeForceOnAndOff(addr));
			return forceEnabled;
		}
		/// <summary>
		/// Needs the address manager's approval and an address that has a dot or starts with T, C
		/// or HC: "M0.1" or "C3" can qualify, "D100" never does.
		/// </summary>
		private bool CanSetOnOff(string address)
		{
			var addr = address.ToUpper();
			var forceEnabled = (addressManager != null && addressManager.CanAddressBeSetOnAndOff(addr));
			var bitType = false;
			var isContvar = false;
			var isHighSpeedContvar = false;
			if (addr.Contains("."))
			{
				bitType = true;
			}
			else if (addr.StartsWith("T"))
			{
				isContvar = true;
			}
			else if (addr.StartsWith("C"))
			{
				isContvar = true;
			}
			else if (addr.StartsWith("HC"))
			{
				isHighSpeedContvar = true;
			}
			return forceEnabled && (bitType || isContvar || isHighSpeedContvar);
		}

		/// <summary>
		/// False when there is no address manager or the format is rejected; addressing is then
		/// null.
		/// </summary>
		private bool TryGetAddressing(string address, out Addressing addressing)
		{
			addressing = null;
			if (addressManager?.ValidateAddressFormat(address, out addressing) ?? false)
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Uses the box prepared by the last GetFirstInterestedOffset call and wraps it with zero
		/// document length, so no text is replaced.
		/// </summary>
		public override VisualLineElement ConstructElement(int offset)
		{
			if (onlineTextbox == null)
			{
				return new InlineObjectElement(0, readonlyTextbox);
			}

			// offset是visual line最後輸入的位置
			// visualLine是當前行(0-based)
			// element是由上而下遍歷所有vLine上的element
			// init textbox是我們要挿入的onlinetextbox
			var line = textEditor.Document.GetLineByOffset(offset);
			var visualLine = textEditor.TextArea.TextView.GetVisualLine(line.LineNumber);

			// If the line already holds an OnlineTextBox at the same offset, its key handler is
			// removed from KeyDown before the new box is returned; with no visual line, nothing is
			// removed.
			var curTextbox = visualLine?.Elements?.OfType<OnlineTextBox>()?.FirstOrDefault((x) => { return x.Offset == onlineTextbox.Offset; });
			if(curTextbox != null)
			{
				this.KeyDown -= curTextbox.OnlineTextBox_KeyDown;
			}
			return new InlineObjectElement(0, onlineTextbox);
		}
	}
}
