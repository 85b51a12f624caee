/*
 * Holds the editable state of one instruction parameter (a pin) for a wizard and keeps it
 * consistent as the input type changes. Properties go through the base class's
 * GetProperty/SetProperty, so changes raise notifications. Setting InputType recomputes nibble and
 * value bounds and resets Value to "0", so callers that set a type and a value must set the type
 * first. TrySetKnX parses text such as "K4M100" into type, nibble and value, and TryGetKnXString
 * turns them back into text for a search scope. Value bounds come from the shared AddressManager's
 * dictionary when it has an entry for the type's location.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelreLin.DranoVel.Programming.Address;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.IntelliSense.Module;
using ICSharpCode.AvalonEdit.CodeCompletion;
using PelreLin.DranoVel.Programming.UI.Utility;

namespace PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard
{
    /// <summary>
    /// The constructor order matters: Name must be set before SupportTypes, and the final
    /// UpdateBounds call must come after Bit32 is set.
    /// </summary>
    public class PinInfo : NotifyPropertyChangedModel
    {
        /// <summary>
        /// May be null; UpdateValueBounds then returns early and leaves the value bounds and
        /// RangeCollection as they were.
        /// </summary>
        private AddressManager addressManager;

        public string Name { get; set; }

        /// <summary>
        /// Chooses the width used by UpdateBounds: nibble upper bound 8 or 4, and K/H value range
        /// Int32 or Int16. It is only read there, so changing it later has no effect until
        /// InputType is set again.
        /// </summary>
        public bool Bit32 { get; set; }

        public PinInputType InputType
        {
            get
            {
                return this.GetProperty(() => InputType);
            }
            set
            {
                this.SetProperty(() => InputType, value, this.PinInputTypeChanged);
            }
        }
        private void PinInputTypeChanged()
        {
            UpdateBounds();
            // Runs after the bounds are updated, so any value chosen for the old type is replaced;
            // a caller must assign Value after assigning InputType, as TrySetKnX does.
            Value = "0";
        }

        /// <summary>
        /// True for exactly the four Kn types, the same ones for which UpdateNibbleBounds gives a
        /// real range instead of -1.
        /// </summary>
        public bool HasNibble
        {
            get
            {
                return InputType == PinInputType.KnM ||
                    InputType == PinInputType.KnS ||
                    InputType == PinInputType.KnX ||
                    InputType == PinInputType.KnY;
            }
        }

        /// <summary>
        /// Set to -1 by UpdateNibbleBounds for non-Kn types and to 1 for Kn types. Setting it
        /// directly does not check it against NibbleLowerBound and NibbleUpperBound.
        /// </summary>
        public int Nibble
        {
            get
            {
                return this.GetProperty(() => Nibble);
            }
            set
            {
                this.SetProperty(() => Nibble, value);
            }
        }

        public int NibbleUpperBound
        {
            get
            {
                return this.GetProperty(() => NibbleUpperBound);
            }
            set
            {
                this.SetProperty(() => NibbleUpperBound, value);
            }
        }

        public int NibbleLowerBound
        {
            get
            {
                return this.GetProperty(() => NibbleLowerBound);
            }
            set
            {
                this.SetProperty(() => NibbleLowerBound, value);
            }
        }

        public string Value
        {
            get
            {
                return this.GetProperty(() => Value);
            }
            set
            {
                this.SetProperty(() => Value, value);
            }
        }

        public int ValueUpperBound
        {
            get
            {
                return this.GetProperty(() => ValueUpperBound);
            }
            set
            {
                this.SetProperty(() => ValueUpperBound, value);
            }
        }

        public int ValueLowerBound
        {
            get
            {
                return this.GetProperty(() => ValueLowerBound);
            }
            set
            {
                this.SetProperty(() => ValueLowerBound, value);
            }
        }

        /// <summary>
        /// Set only when UpdateValueBounds finds the type's location in the address dictionary.
        /// Otherwise it stays null or keeps the list from an earlier type.
        /// </summary>
        public List<PelreLin.DranoVel.Programming.Address.Range> RangeCollection { get; private set; }

        public string Comment
        {
            get
            {
                return this.GetProperty(() => Comment);
            }
            set
            {
                this.SetProperty(() => Comment, value);
            }
        }

        public List<PinInputType> SupportTypes
        {
            get
            {
                return this.GetProperty(() => SupportTypes);
            }
            set
            {
                this.SetProperty(() => SupportTypes, value, this.UpdateSupportTypeTable);
            }
        }

        private void UpdateSupportTypeTable()
        {
            // Built from Name and SupportTypes as they are at this moment, so Name must already be
            // set. Changing Name later does not rebuild the table.
            this.SupportTypeTable = new PelreLin.DranoVel.Programming.LibraryUI.InstructionWizard.SupportTypeTable(this.Name, this.SupportTypes);
        }


        public SupportTypeTable SupportTypeTable
        {
            get
            {
                return this.GetProperty(() => this.SupportTypeTable);
            }
            set
            {
                this.SetProperty(() => this.SupportTypeTable, value);
            }
        }

        public VarScope VarClass
        {
            get
            {
                return this.GetProperty(() => VarClass);
            }
            set
            {
                this.SetProperty(() => VarClass, value);
            }
        }

        public BaseType VarType
        {
            get
            {
                return this.GetProperty(() => VarType);
            }
            set
            {
                this.SetProperty(() => VarType, value);
            }
        }

        public ISearchLogic<ICompletionData> SearchLogic
        {
            get
            {
                return this.GetProperty(() => SearchLogic);
            }
            set
            {
                this.SetProperty(() => SearchLogic, value);
            }
        }

        public IEnumerable<BaseType> BaseTypes
        {
            get
            {
                return this.GetProperty(() => BaseTypes);
            }
            set
            {
                this.SetProperty(() => BaseTypes, value);
            }
        }

        /// <summary>
        /// 初始化一个参数的数据
        /// </summary>
        /// <param name="name">参数名</param>
        /// <param name="type">参数类型</param>
        /// <param name="supportTypes">参数支持的类型</param>
        /// <param name="isBit32">是否支持32bit</param>
        /// <param name="comment">参数备注</param>
        public PinInfo(AddressManager addressManager, string name, PinInputType type, List<PinInputType> supportTypes, bool isBit32, BaseType varType, IEnumerable<BaseType> baseTypes, string comment = "", VarScope varClass = VarScope.VAR)
        {
            // Stored first because assigning InputType below runs UpdateBounds, which reads this
            // manager.
            this.addressManager = addressManager;

            Name = name;
            // This setter already runs UpdateBounds while Bit32 still holds its default false, and
            // it sets Value to "0". InitValues and the final UpdateBounds then replace both.
            InputType = type;
            SupportTypes = supportTypes;
            Bit32 = isBit32;
            VarType = varType;
            BaseTypes = baseTypes;
            this.Comment = comment;
            this.VarClass = varClass;

            // Replaces the "0" left by the InputType setter. The value is "0" only when
            // SupportTypes is non-empty and VarType is null; otherwise it is an empty string.
            this.InitValues();
            // Recomputes the bounds now that Bit32 is set, so a 32-bit Kn pin gets a nibble upper
            // bound of 8, not 4.
            UpdateBounds();
        }

        /// <summary>
        /// 初始化值
        /// </summary>
        private void InitValues()
        {
            // For wizard pin property unit test
            if (null != SupportTypes && SupportTypes.Any() && null == VarType)
            {
                this.Value = "0";
            }
            else
            {
                this.Value = "";
            }
        }

        /// <summary>
        /// 設定KnX參數
        /// </summary>
        /// <param name="param"></param>
        /// <param name="n_symbol"></param>
        /// <returns> 是否為合法的KnX參數</returns>
        public bool TrySetKnX(string param, string n_symbol = " ")
        {
            // Only text that starts with an upper-case "K" is accepted. The default n_symbol is a
            // space, which counts as whitespace and so selects the plain constant branch.
            if (!string.IsNullOrWhiteSpace(param) &&
                param.StartsWith("K"))
            {
                int tempInt;
                // 單格KX、KH
                if (string.IsNullOrWhiteSpace(n_symbol))
                {
                    // For "K123" this parses "123", and for "K-5" it parses "-5". Text with
                    // non-digits after the K, such as "K1A", fails and the method returns false.
                    if (int.TryParse(param.Substring(1), out tempInt))
                    {
                        // InputType is assigned first because its setter resets Value and Nibble.
                        // The assignments after it are the ones that remain.
                        this.InputType = PinInputType.K;
                        this.Value = param.Substring(1);
                        this.Nibble = -1;
                        return true;
                    }
                }
                else // KnX、組合位元
                {
                    if (param.Contains(n_symbol))
                    {
                        PinInputType convert_type;
                        // Builds the enum name from the symbol, for example "M" gives "KnM". It
                        // only succeeds if that enum member exists and is listed in SupportTypes.
                        if (System.Enum.TryParse("Kn" + n_symbol, out convert_type) &&
                            this.SupportTypes.Contains(convert_type))
                        {
                            int tempNibble;
                            int indexOfNSymbol = param.IndexOf(n_symbol);
                            // Trace of "K4M100" with symbol "M": IndexOf gives 2, Substring(1, 1)
                            // is "4" for the nibble, and Substring(3) is "100" for the value.
                            // IndexOf uses the first occurrence of the symbol.
                            if (int.TryParse(param.Substring(1, indexOfNSymbol - 1), out tempNibble) &&
                                int.TryParse(param.Substring(indexOfNSymbol + 1), out tempInt))
                            {
                                // Stores the original digit text rather than the parsed number, so
                                // "K4M007" keeps "007".
                                string value = param.Substring(indexOfNSymbol + 1);

                                this.InputType = convert_type;
                                this.Nibble = tempNibble;
                                this.Value = value;
                                return true;
                            }
                        }
                    }
                }
            }
            // Every property assignment happens just before a true return, so a false result
            // leaves the pin unchanged.
            return false;
        }

        /// <summary>
        /// 是否可以取得PinInfo當前對應的KnX字串
        /// </summary>
        /// <returns></returns>
        public bool TryGetKnXString(SearchScope scope, out string output)
        {
            // The output stays empty whenever the method returns false.
            output = string.Empty;
            if (SearchScope.API == scope)
            {
                // KnX位元組合
                if (InputType == PinInputType.KnX ||
                    InputType == PinInputType.KnY ||
                    InputType == PinInputType.KnM ||
                    InputType == PinInputType.KnS)
                {
                    string type = InputType.ToString();
                    // Takes the last character of the enum name, so KnY gives "Y".
                    string position = InputType.ToString().Substring(type.Count() - 1, 1); // 取出開頭"K"後面的資料
                    // For KnM with Nibble 4 and Value "100" the result is "K4M100", the same form
                    // TrySetKnX parses.
                    output = "K" + Nibble.ToString() + position + Value;
                    return true;
                }
                //  單格KX、AH暫不處理 (WORKITEM:4605)
                else if (InputType == PinInputType.K)
                {
                    output = Value;
                    return true;
                }
                else if (InputType == PinInputType.H)
                {
                    // A Value of "1f" becomes "16#1F".
                    output = "16#" + Value.ToUpper();
                    return true;
                }
                else if (InputType == PinInputType.R)
                {
                    output = Value;
                    return true;
                }
                else
                {
                    // Any other device type gets its enum name as a prefix, so D with Value "10"
                    // gives "D10".
                    output = InputType.ToString() + Value;
                    return true;
                }               
            }
            else if (SearchScope.FB == scope || SearchScope.FC == scope || SearchScope.Library == scope)
            {
                // In these scopes the pin holds a variable name rather than an address, so Value
                // is returned as is.
                output = Value;
                return true;
            }

            // Reached only for scopes not listed above.
            return false;
        }

        /// <summary>
        /// 是否可以取得PinInputType
        /// </summary>
        /// <returns></returns>
        public static bool TryGetPinInputType(string address, out PinInputType type)
        {
            // K is what the caller receives only for blank input; otherwise Enum.TryParse
            // overwrites it. The match is case-sensitive because no ignoreCase argument is passed.
            type = PinInputType.K;
            if (string.IsNullOrWhiteSpace(address) ||
                !Enum.TryParse(address, out type))
            {
                return false;
            }

            return true;
        }

        public static bool TryGetSupportTypes(List<string> addressList, out List<PinInputType> types)
        {
            // Entries that do not parse are dropped, and duplicates are kept in the order given.
            types = new List<PinInputType>();
            PinInputType type;
            foreach (var address in addressList)
            {
                if (TryGetPinInputType(address, out type))
                {
                    types.Add(type);
                }
            }
            // Returns true even when no entry parsed and the list is empty, so callers must check
            // the list itself.
            return true;
        }

        #region Private methods
        /// <summary>
        /// 更新上下限、提示字串
        /// </summary>
        private void UpdateBounds()
        {
            // Both steps read InputType and Bit32. The nibble step always assigns, while the value
            // step may leave earlier bounds in place.
            UpdateNibbleBounds();
            UpdateValueBounds();
        }

        /// <summary>
        /// 更新Nibble上下限
        /// </summary>
        private void UpdateNibbleBounds()
        {
            if (InputType == PinInputType.KnX ||
                InputType == PinInputType.KnY ||
                InputType == PinInputType.KnM ||
                InputType == PinInputType.KnS)
            {
                // A Kn pin starts at the lowest nibble count, 1. The upper bound is 8 for a 32-bit
                // pin and 4 otherwise.
                this.Nibble = NibbleLowerBound = 1;

                if (Bit32)
                {
                    NibbleUpperBound = 8;
                }
                else
                {
                    NibbleUpperBound = 4;
                }
            }
            else
            {
                // For non-Kn pins, -1 in all three properties means there is no nibble.
                this.Nibble = NibbleUpperBound = NibbleLowerBound = -1;
            }
        }

        /// <summary>
        /// 更新數值上下限
        /// </summary>
        private void UpdateValueBounds()
        {
            // Without a manager or dictionary, nothing below runs, including the K/H defaults.
            var dictionary = addressManager?.AddressDictionary;
            if (null == dictionary)
            {
                return;
            }

            string location = string.Empty;
            // Kn types map to the same location as their base device, so KnM gets the M range.
            if (TryGetLocation(InputType, out location) &&
                dictionary.ContainsKey(location))
            {
                RangeCollection = dictionary[location].GetRangeCollection;

                // An empty range list leaves the previous value bounds unchanged.
                if (RangeCollection.Any())
                {
                    // Takes the lower bound of the first range and the upper bound of the last, so
                    // ranges 0..99 and 200..299 give 0..299. Any gap between ranges is not
                    // reflected.
                    ValueLowerBound = RangeCollection.FirstOrDefault().LowerBound;
                    ValueUpperBound = RangeCollection.LastOrDefault().UpperBound;
                }
            }
            else if (InputType == PinInputType.K ||
                InputType == PinInputType.H)
            {
                // K and H only reach here when there is no location entry. Any other type without
                // an entry, such as R, keeps its earlier bounds.
                if (Bit32)
                {
                    ValueLowerBound = Int32.MinValue;
                    ValueUpperBound = Int32.MaxValue;
                }
                else
                {
                    ValueLowerBound = Int16.MinValue;
                    ValueUpperBound = Int16.MaxValue;
                }
            }
        }

        /// <summary>
        /// 查詢PinInputType對應輸入值儲存位置(暫不處理KnX、R)
        /// </summary>
        /// <param name="inputType"></param>
        /// <returns></returns>
        private bool TryGetLocation(PinInputType inputType, out string location)
        {
            // Each Kn type falls through to the case for its base letter, so both return the same
            // location key.
            location = string.Empty;
            switch (inputType)
            {
                case PinInputType.P:
                    location = "P";
                    break;
                case PinInputType.I:
                    location = "I";
                    break;
                case PinInputType.N:
                    location = "N";
                    break;
                case PinInputType.KnX:
                case PinInputType.X:
                    location = "X";
                    break;
                case PinInputType.KnY:
                case PinInputType.Y:
                    location = "Y";
                    break;
                case PinInputType.KnM:
                case PinInputType.M:
                    location = "M";
                    break;
                case PinInputType.KnS:
                case PinInputType.S:
                    location = "S";
                    break;
                case PinInputType.T:
                    location = "T";
                    break;
                case PinInputType.C:
                    location = "C";
                    break;
                case PinInputType.D:
                    location = "D";
                    break;
                case PinInputType.E:
                    location = "E";
                    break;
                case PinInputType.F:
                    location = "F";
                    break;
                default:
                    // KnX格數超過4的參數無法取得上下限(因為沒有對應的上下限資訊), location = ""
                    // K、H、R都沒有對應的上下限資訊, location = ""
                    return false;
            }

            return true;
        }
        #endregion

        #region ICloneable
        /// <summary>
        /// 建立一個新的PinInfo，內容與這個PinInfo相同
        /// </summary>
        /// <returns></returns>
        public PinInfo DeepCopy()
        {
            // The copy shares the address manager and the same SupportTypes and BaseTypes
            // instances. Nibble and Value are set after construction so that they replace the
            // values the constructor chose.
            return new PinInfo(this.addressManager, this.Name, this.InputType, this.SupportTypes, this.Bit32, this.VarType, this.BaseTypes, this.Comment, this.VarClass)
            {
                Nibble = this.Nibble,
                Value = this.Value,
            };
        }
        #endregion

        /// <summary>
        /// 參數Pin的字串表示
        /// 3.5.8 (WORKITEM:6963) 指令參數曾經會發生拖曳錯誤的問題
        /// 原因是外部在呼叫FromList時先呼叫ToString再判別
        /// 作為PinInfo聰明的方式是讓外部知道PinInfo的變數名稱就好
        /// 這個功能常使用在參數未選擇時，呈現一個Hint讓用戶知道此處可放入一個變數
        /// 例如IN(...)指令可能需要使用者自行決定要宣告幾個參數以使用，是類似這樣使用的情況
        /// 外部使用限制條件:
        /// 禁止使用ToString尾隨取出PinInfo的Value
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns only Name, which is null if the pin was built with a null name.
            return Name;
        }
    }
}
