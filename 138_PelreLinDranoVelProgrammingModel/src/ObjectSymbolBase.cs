/*
 * A text element for a ladder symbol that keeps its label, bound variable and variable ID in step
 * with the project each time it is drawn. On a real-time render it raises the sync event, then
 * maps the text, read as an address, to a variable: an instance lookup first, a name lookup
 * otherwise. It then sets bold or normal weight from the symbol mode and colours the stroke by
 * whether the text is valid, known only globally, or unknown. Variable renames are mirrored by
 * VariablePropertyChangedHandler, which Dispose detaches, and numeric text with a decimal point or
 * comma is shown rounded.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Programming.Utility.GraphicDefition;
using PelreLin.DranoVel.Programming.Utility.Option;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 圖控件的Symbol的抽象類別。
    /// </summary>
    public class ObjectSymbolBase : ObjectTextBase, IRendering
    {
        #region Fields
        /// <summary>
        /// 確認是否已經和Variable同步完成。
        /// </summary>
        private bool isSyncVarAlready = false;

        #endregion

        #region Properties
        /// <summary>
        /// The numeric rounding in Text applies only while this is true.
        /// </summary>
        public bool IsVarOrAddr { get; set; } = true;

        /// <summary>
        /// 允許物件被放到圖控件上。
        /// </summary>
        public bool AllowDrop { get; set; }

        /// <summary>
        /// 變數的資訊。
        /// </summary>
        public Variable VarInstance { get; set; }

        /// <summary>
        /// 變數的ID。
        /// </summary>
        public long VarID { get; set; }

        /// <summary>
        /// 地址的資訊。
        /// </summary>
        public ObjAddressInfo AddressInfo { get; set; }


        /// <summary>
        /// 取得所有的文字。
        /// </summary>
        public string FullText
        {
            // Returns the stored text without the rounding that Text applies.
            get { return text; }
        }

        /// <summary>
        /// 文字
        /// </summary>
        public override string Text
        {
            get
            {
                // Only numeric text containing '.' or ',' is reformatted: it is parsed with the
                // IEC culture, rounded to DecimalPlace digits and printed with that many decimals.
                // Each such read also refreshes DecimalPlace from the handler. Example: with
                // DecimalPlace 2, a parsed value of 3.14159 is rounded to 3.14 and printed with
                // two decimals.
                string text2 = text;
                if (IsVarOrAddr == true && TextPattern.IsNumeric(text2))
                {
                    if (text2.Contains(".") || text2.Contains(","))
                    {
                        // An exception from parsing, from the place count or from formatting is
                        // swallowed, and the unformatted text is returned.
                        try
                        {
                            // 如果是數值，判斷是否有小數點
                            // 若有則取得小數點後的位數。
                            if (Double.TryParse(text2, System.Globalization.NumberStyles.Float, Conversion.IecCulture, out double val))
                            {
                                DecimalPlace = OnGetNumberOfDecimalPlaceHandler();
                                double dtest = Math.Round(val, DecimalPlace);
                                text2 = dtest.ToString("F" + DecimalPlace.ToString(), Conversion.IecCulture);
                            }
                        }
                        catch (Exception)
                        {
                            // 避免輸入無效的值，資料轉換失敗，導致崩潰。
                        }
                    }
                }

                return text2;
            }
            set
            {
                if (text != value)
                {
                    text = value;
                }
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// 當要設定Virtual/Real元件時觸發的事件。
        /// </summary>
        public event GetSymbolModeHandler OnGetSymbolModeEvent;

        /// <summary>
        /// 取得事件的處理程式的個數。
        /// </summary>
        public int GetSymbolModeEventCount
        {
            get
            {
                if (OnGetSymbolModeEvent == null)
                {
                    return 0;
                }
                else
                {
                    return OnGetSymbolModeEvent.GetInvocationList().Length;
                }
            }
        }

        /// <summary>
        /// 同步變數名稱與位置的事件。
        /// </summary>
        public event SyncSymbolAndAddressHandler OnSyncSymbolAndAddressEvent;

        /// <summary>
        /// 取得事件的處理程式的個數。
        /// </summary>
        public int SyncSymbolAndAddressEventCount
        {
            get
            {
                if (OnSyncSymbolAndAddressEvent == null)
                {
                    return 0;
                }
                else
                {
                    return OnSyncSymbolAndAddressEvent.GetInvocationList().Length;
                }
            }
        }

        /// <summary>
        /// 用來判斷所輸入變數名稱或位址是否合法的事件。
        /// </summary>
        public event IsValidUserKeyinVarAddressHandler OnIsValidUserKeyinVarAddressEvent;

        /// <summary>
        /// 取得事件的處理程式的個數。
        /// </summary>
        public int IsValidUserKeyinVarAddressEventCount
        {
            get
            {
                if (OnIsValidUserKeyinVarAddressEvent == null)
                {
                    return 0;
                }
                else
                {
                    return OnIsValidUserKeyinVarAddressEvent.GetInvocationList().Length;
                }
            }
        }

        /// <summary>
        /// 當嘗試從目前的Project中依地址取得Global Variable會觸發的事件。
        /// 1. 在Virtual POU中，為了能在Multiple Instance做線上監控，只能把全域變數地址轉換為變數名稱。
        /// </summary>
        public event TryGetVarInstanceInLocalAndGlobalByAddressHandler OnTryGetVarInstanceInLocalAndGlobalByAddressEvent;

        /// <summary>
        /// 取得事件的處理程式的個數。
        /// </summary>
        public int TryGetVarInstanceInLocalAndGlobalByAddressEventCount
        {
            get
            {
                if (OnTryGetVarInstanceInLocalAndGlobalByAddressEvent == null)
                {
                    return 0;
                }
                else
                {
                    return OnTryGetVarInstanceInLocalAndGlobalByAddressEvent.GetInvocationList().Length;
                }
            }
        }

        /// <summary>
        /// 沒有資料型態，依地址取得變數名稱。
        /// </summary>
        public event TryGetVarInLocalAndGlobalByAddressHandler OnTryGetVarInLocalAndGlobalByAddressEvent;

        /// <summary>
        /// 取得事件的處理程式的個數。
        /// </summary>
        public int TryGetVarInLocalAndGlobalByAddressEventCount
        {
            get
            {
                if (OnTryGetVarInLocalAndGlobalByAddressEvent == null)
                {
                    return 0;
                }
                else
                {
                    return OnTryGetVarInLocalAndGlobalByAddressEvent.GetInvocationList().Length;
                }
            }
        }

        /// <summary>
        /// 用變數名稱查詢變數instance。
        /// </summary>
        public event TryGetVarInLocalAndGlobalHandler OnTryGetVarInLocalAndGlobalEvent;

        /// <summary>
        /// 取得事件的處理程式的個數。
        /// </summary>
        public int TryGetVarInLocalAndGlobalEventCount
        {
            get
            {
                if (OnTryGetVarInLocalAndGlobalEvent == null)
                {
                    return 0;
                }
                else
                {
                    return OnTryGetVarInLocalAndGlobalEvent.GetInvocationList().Length;
                }
            }
        }

        /// <summary>
        /// 嘗試依據資料結構名稱(DUT名稱)取得其資料結構。
        /// </summary>
        public event TryGetDutHandler OnTryGetDutEvent;

        /// <summary>
        /// 取得事件的處理程式的個數。
        /// </summary>
        public int TryGetDutEventCount
        {
            get
            {
                if (OnTryGetDutEvent == null)
                {
                    return 0;
                }
                else
                {
                    return OnTryGetDutEvent.GetInvocationList().Length;
                }
            }
        }
        #endregion

        #region Constructor
        public ObjectSymbolBase(long ID, string text, bool isEnable)
            : base(null, ID, text, isEnable)
        {


        }

        ~ObjectSymbolBase()
        {

        }
        #endregion

        #region Methods

        /// <summary>
        /// 釋放資源。
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The guard makes repeated calls do nothing. The variable's PropertyChanged handler is
            // removed only on the disposing path, and only when isSyncVarAlready marks it as
            // attached.
            if (_isDisposed == true)
            {
                return;
            }

            if (disposing == true)
            {
                if (VarInstance != null && isSyncVarAlready == true)
                {
                    VarInstance.PropertyChanged -= VariablePropertyChangedHandler;
                    isSyncVarAlready = false;
                }
            }
            base.Dispose(disposing);
            _isDisposed = true;
        }

        /// <summary>
        /// variable改變時，做同步。
        /// </summary>
        /// <param name="newVariable"></param>
        public void SyncSymbolChangedEvent(Variable newVariable)
        {
            // A new non-null variable replaces VarInstance, and VarID is derived from its
            // GlobalId. A null variable clears VarInstance and gives VarID a fresh random value.
            if (VarInstance != newVariable)
            {
                if (newVariable != null)
                {
                    VarID = Utilities.GuidToLong(newVariable.GlobalId);
                    VarInstance = newVariable;
                }
                else
                {
                    VarID = Utilities.GuidToLong(Guid.NewGuid());
                    VarInstance = null;
                }
            }

            // This null case runs even when VarInstance was already null, so a new VarID is drawn
            // again and the sync event is raised with the current text, keeping the shown name.
            if (newVariable == null)
            {
                VarID = Utilities.GuidToLong(Guid.NewGuid());
                VarInstance = null;

                //symbol被刪除之後，會先變成null，但畫面上還是需要保留原來名稱
                if (OnSyncSymbolAndAddressEvent != null)
                {
                    OnSyncSymbolAndAddressEvent(ref text);
                }
            }
        }

        private void VariablePropertyChangedHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only Name changes are mirrored, and the comparison avoids a redraw when the text
            // already matches.
            if (e.PropertyName == nameof(Variable.Name))  //同步變數名稱
            {
                if (Text != VarInstance.Name)
                {
                    Text = VarInstance.Name;
                    InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// 檢查是否為合法地址或變數名稱。
        /// </summary>
        /// <param name="addressString"></param>
        /// <returns></returns>
        public bool OnIsValidUserKeyinVarAddressHandler(string addressString)
        {
            // With no subscriber, every input is reported invalid.
            bool isValid = false;

            if (OnIsValidUserKeyinVarAddressEvent != null)
            {
                isValid = OnIsValidUserKeyinVarAddressEvent(addressString);
            }

            return isValid;
        }

        /// <summary>
        /// 檢查是否為DUT變數，如是則取出其中的變數名稱(例如:MyDUT.var則取出var)
        /// </summary>
        /// <param name="varName">結構體變數名稱:MyDut.var</param>
        /// <returns>成員變數名稱：var</returns>
        private string CheckDutVariable(string varName)
        {
            // The name is rewritten only when the bound variable has a DerivedType whose DUT
            // resolves to a UnionType; otherwise the input comes back unchanged.
            var checkedVarString = varName;

            if (VarInstance != null && VarInstance.DataType is DerivedType)
            {
                DataType dut = null;
                OnTryGetDutEvent(VarInstance.DataType.ToString(), out dut);

                if (dut != null && dut.BaseType is UnionType)
                {
                    checkedVarString = (dut.BaseType as UnionType).GetVariableNameFromUnion(dut, AcceptVarTypeList, varName);
                }
            }

            return checkedVarString;
        }

        public override void RenderCanvas(DrawingContext drawingContext, bool isRealtimeSynchronization = true)
        {
            // A zero or negative size skips both the drawing and all synchronization.
            if (Width <= 0 || Height <= 0)
            {
                return;
            }

            // When isRealtimeSynchronization is false, every lookup below is skipped, and the
            // stroke falls to the last colour unless it is the disable brush.
            if (isRealtimeSynchronization && OnSyncSymbolAndAddressEvent != null)
            {
                // 同步symbol與Address。
                OnSyncSymbolAndAddressEvent(ref text);
            }


            // Text containing a dot skips the instance lookup, but it can still reach the name
            // lookup in the else branch.
            if (isRealtimeSynchronization && OnTryGetVarInstanceInLocalAndGlobalByAddressEvent != null && (text.Contains('.') == false))
            {
                // 取出變數名稱。嘗試依地址取得變數原件。
                Variable variable = null;
                if (OnTryGetVarInstanceInLocalAndGlobalByAddressEvent(text, ref variable) == true)
                {
                    //1.不管是否為ArrayType,先有VariableInstance
                    //2.先同步所有元件.同Variable 與 VarID。
                    SyncSymbolChangedEvent(variable);

                    string varName;
                    // For an array variable, the name returned by the by-address lookup is used;
                    // otherwise the variable's own name is used.
                    if (TryGetVarNameForArrayVariableAddress(variable, out varName))
                    {
                        text = varName;
                    }
                    else
                    {
                        text = variable.Name;
                    }

                    // VarInstance and VarID are set again after the sync call, so they match the
                    // variable that was found.
                    VarInstance = variable;
                    VarID = Utilities.GuidToLong(variable.GlobalId);

                    text = CheckDutVariable(text);
                }
            }
            else if (isRealtimeSynchronization && OnTryGetVarInLocalAndGlobalByAddressEvent != null)
            {
                string variableName = String.Empty;

                // Name-only fallback. The returned name becomes the text, and the instance is
                // fetched by that name. VarID changes only when an instance is found; otherwise it
                // keeps its old value while VarInstance becomes null.
                if (OnTryGetVarInLocalAndGlobalByAddressEvent(text, ref variableName) == true)
                {
                    text = variableName;
                    VarInstance = OnTryGetVarInLocalAndGlobalEvent(variableName);
                    if (VarInstance != null)
                    {
                        VarID = Utilities.GuidToLong(VarInstance.GlobalId);
                    }

                    text = CheckDutVariable(variableName);
                }
            }

            // Symbol mode draws the text demi-bold, and any other mode draws it at normal weight.
            if (isRealtimeSynchronization && OnGetSymbolModeEvent != null)
            {
                // 取得目前選擇的模式(Address或Symbol)
                if (OnGetSymbolModeEvent() == SYMBOL_MODE.SM_SYMBOL)
                {
                    this.FontWeight = FontWeights.DemiBold;
                }
                else
                {
                    this.FontWeight = FontWeights.Normal;
                }
            }

            // Comparing brush strings lets a disabled element keep its disabled stroke. Otherwise
            // valid text gets the enable brush, a name found globally but not locally gets one
            // colour, and anything else gets another.
            if (Stroke?.ToString() != DisableStrokeBrush().ToString())
            {
                if (isRealtimeSynchronization && OnIsValidUserKeyinVarAddressHandler(Text))
                {
                    // 變數Valid
                    Stroke = EnableStrokeBrush();
                }
                else
                {
                    if (isRealtimeSynchronization && OnTryGetVarInGlobalHandler(Text) != null && OnTryGetVarInLocalHandler(Text) == null)
                    {
                        Stroke = ColorPattern.ENUM_LD_COLOR._200H_63_133_255.ToMediaColorBrush();//尚未下載
                    }
                    else
                    {
                        Stroke = ColorPattern.ENUM_LD_COLOR._200H_255_78_0.ToMediaColorBrush();//不存在
                    }
                }
            }

            // Base drawing comes last, so it uses the text, font weight and stroke set above.
            base.RenderCanvas(drawingContext, isRealtimeSynchronization);
        }

        /// <summary>
        /// 如果是ArrayType，取得變數名稱。
        /// </summary>
        /// <param name="variable"></param>
        /// <param name="varName"></param>
        /// <returns></returns>
        private bool TryGetVarNameForArrayVariableAddress(Variable variable, out string varName)
        {
            // Succeeds only for a non-null ArrayType variable whose current text the by-address
            // name lookup resolves. varName stays null whenever it fails.
            varName = null;

            if (variable != null)
            {
                if (variable.DataType is ArrayType)
                {
                    if (OnTryGetVarInLocalAndGlobalByAddressEvent?.Invoke(text, ref varName) == true)
                    {
                        return true;
                    }
                }
            }

            return false;
        }
        #endregion
    }
}
