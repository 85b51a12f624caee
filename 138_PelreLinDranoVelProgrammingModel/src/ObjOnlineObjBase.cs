/*
 * Base for online-mode diagram elements that show a monitored value bound to either a variable
 * name or an address. Lookups it cannot answer itself are delegated to subscribed events or to an
 * IMonitorEventObject: address by name, address and type by name, input validity, monitorability,
 * and monitor mode. OnSyncSymbolAndAddressHandler is the entry point: it normalizes the typed
 * text, fills Address and SymbolName, then lets SyncSymbolAndAddress resolve the name to a
 * monitorable address before redrawing. Setting DataType also resets DispFormat from the type
 * unless IsUserChange is set.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using PelreLin.DranoVel.Programming.Address.Usage;
using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Conversion;
using PelreLin.DranoVel.Programming.Utility.Function;
using PelreLin.DranoVel.Tag;
using PelreLin.DranoVel.Tag.Type;

namespace PelreLin.DranoVel.Programming.Model
{
    /// <summary>
    /// 線上模式所使用到的圖控件的抽象類別。
    /// </summary>
    public class ObjOnlineObjBase : ObjShapeBase
    {
        #region Fields
        /// <summary>
        /// 監視欄的模式(監視暫存器或監視變數名稱)。
        /// </summary>
        private MONITOR_TYPE_MODE monitorTypeMode = MONITOR_TYPE_MODE.Monitor_Null;

        /// <summary>
        /// 暫存器是否Lock。
        /// </summary>
        protected bool IsLockRegister = false;

        /// <summary>
        /// 選取變數最後的資料型態。
        /// </summary>
        protected BaseType dataType = null;

        /// <summary>
        /// 預設的顯示方式。
        /// </summary>
        protected DisplayBit defaultDispSize;

        /// <summary>
        /// 顯示方式。
        /// </summary>
        public DisplayBit DispSize;

        /// <summary>
        /// When true, later DataType changes stop overwriting DispFormat with the type's default
        /// format.
        /// </summary>
        public bool IsUserChange = false;

        /// <summary>
        /// 圖形的區域。
        /// </summary>
        Rect area;

        /// <summary>
        /// 合法的型態列表。
        /// </summary>
        List<BaseType> acceptVarTypeList;
        #endregion

        #region Properties
        /// <summary>
        /// 監視事件物件。
        /// </summary>
        public IMonitorEventObject EventObject { get; set; }

        /// <summary>
        /// 取得/設定元件的型態。
        /// </summary>
        public virtual PelreLin.DranoVel.Programming.Utility.GraphicDefition.OBJECT_TYPE OnlineObjectType { get; set; }

        /// <summary>
        /// 取得/設定預設的顯示方式。
        /// </summary>
        public virtual DisplayBit DefaultDispSize
        {
            get { return defaultDispSize; }
            set { if (defaultDispSize != value) { defaultDispSize = value; } }
        }

        /// <summary>
        /// When false, OnSyncSymbolAndAddressHandler and SyncSymbolAndAddress return at once,
        /// leaving Address, SymbolName and Text as they are.
        /// </summary>
        public bool IsVarOrAddr { get; set; } = true;

        /// <summary>
        /// 目前顯示在畫面上的文字內容。
        /// </summary>
        protected string text = String.Empty;

        /// <summary>
        /// 變數名稱。
        /// </summary>
        private string symbolName = String.Empty;

        /// <summary>
        /// 地址。
        /// </summary>
        private string address = String.Empty;

        /// <summary>
        /// 監視後所顯示的值。
        /// </summary>
        protected string monitorValue = String.Empty;

        /// <summary>
        /// 是否能顯示線上模式的前景色與邊框色。
        /// </summary>
        protected bool canShowOnlineStateColor = true;

        /// <summary>
        /// 預設的格式。
        /// </summary>
        protected DisplayFormat defaultDispFormat = DisplayFormat.Auto;

        /// <summary>
        /// 取得/設定預設的格式。
        /// </summary>
        public virtual DisplayFormat DefaultDispFormat
        {
            get { return defaultDispFormat; }
            set { if (defaultDispFormat != value) { defaultDispFormat = value; } }
        }

        /// <summary>
        /// 顯示方式。
        /// </summary>
        public DisplayFormat DispFormat { get; set; } = DisplayFormat.Auto;

        /// <summary>
        /// 取得或設定監視的文字。
        /// </summary>
        public virtual string Text
        {
            get { return text; }
            set { if (text != value) { text = value; } }
        }

        /// <summary>
        /// 取得圖區域。
        /// </summary>
        public Rect Area
        {
            get
            {
                // The same Rect field is refreshed from X, Y, Width and Height on every read. Rect
                // is a struct, so each caller receives a copy.
                area.X = X;
                area.Y = Y;
                area.Width = Width;
                area.Height = Height;
                return area;
            }
        }

        /// <summary>
        /// 取得或設定符號。
        /// </summary>
        public virtual string SymbolName
        {
            get { return symbolName; }
            set { if (symbolName != value) { symbolName = value; } }
        }

        /// <summary>
        /// 取得或設定地址。
        /// </summary>
        public virtual string Address
        {
            get { return address; }
            set { if (address != value) { address = value; } }
        }

        /// <summary>
        /// 合法的型態列表。
        /// </summary>
        public virtual List<BaseType> AcceptVarTypeList { get { return acceptVarTypeList; } }


        /// <summary>
        /// 取得或設定變數型態。
        /// </summary>
        public BaseType DataType
        {
            get { return dataType; }
            set
            {
                if (dataType != value)
                {
                    dataType = value;

                    // Only a non-null new type resets DispFormat; setting DataType to null keeps
                    // the current format.
                    if (!IsUserChange && dataType != null)
                    {
                        // 沒有手動切換元件，暫時以型態的型態為主
                        DispFormat = dataType.GetDefaultDisplayFormat();
                    }
                }
            }
        }

        /// <summary>
        /// 取得基本型態。
        /// </summary>
        public virtual ElementaryType ElemType => ((AcceptVarTypeList != null && AcceptVarTypeList.Count > 0) ? AcceptVarTypeList[0] as ElementaryType : null);

        /// <summary>
        /// 取得或設定監視後所顯示的值。
        /// </summary>
        public virtual string MonitorValue
        {
            get { return monitorValue; }
            set { if (monitorValue != value) { monitorValue = value; } }
        }

        /// <summary>
        /// 取得或設定監視的狀態。
        /// </summary>
        public virtual bool CanShowOnlineStateColor
        {
            get { return canShowOnlineStateColor; }
            set { if (canShowOnlineStateColor != value) { canShowOnlineStateColor = value; } }
        }


        /// <summary>
        /// 監視項目的監視模式。
        /// </summary>
        public MONITOR_TYPE_MODE MonitorTypeMode
        {
            get
            {
                // Monitor_Null serves as "not yet asked", so the mode is fetched on first read and
                // cached. If the source itself answers Monitor_Null, it is asked again on the next
                // read.
                if (this.monitorTypeMode == MONITOR_TYPE_MODE.Monitor_Null)
                {
                    this.monitorTypeMode = GetMonitorTypeMode();
                }

                return this.monitorTypeMode;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// 當要依變數名稱查表取得位置時觸發的事件。
        /// </summary>
        public event TryGetVarAddressInLocalAndGlobalScopeHandler OnTryGetVarAddressInLocalAndGlobalScopeEvent;

        /// <summary>
        /// 取得事件的處理程式的個數。
        /// </summary>
        public int TryGetVarAddressInLocalAndGlobalScopeEventCount
        {
            get
            {
                // Returns the number of attached handlers, or 0 when none are attached. The
                // sibling count properties below follow the same pattern.
                if (OnTryGetVarAddressInLocalAndGlobalScopeEvent == null)
                {
                    return 0;
                }
                else
                {
                    return OnTryGetVarAddressInLocalAndGlobalScopeEvent.GetInvocationList().Length;
                }
            }
        }

        /// <summary>
        /// 當要依變數名稱查表取得位置與型態時觸發的事件。
        /// </summary>
        public event TryGetVarAddressTypeInLocalAndGlobalScopeHandler OnTryGetVarAddressTypeInLocalAndGlobalScopeEvent;

        /// <summary>
        /// 取得事件的處理程式的個數。
        /// </summary>
        public int TryGetVarAddressTypeInLocalAndGlobalScopeEventCount
        {
            get
            {
                if (OnTryGetVarAddressTypeInLocalAndGlobalScopeEvent == null)
                {
                    return 0;
                }
                else
                {
                    return OnTryGetVarAddressTypeInLocalAndGlobalScopeEvent.GetInvocationList().Length;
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
        /// 當要取得目前監視的模式會觸發的事件。
        /// </summary>
        public event GetMonitorTypeModeHanlder OnGetMonitorTypeModeEvent;

        /// <summary>
        /// 取得事件的處理程式的個數。
        /// </summary>
        public int GetMonitorTypeModeEventCount
        {
            get
            {
                if (OnGetMonitorTypeModeEvent == null)
                {
                    return 0;
                }
                else
                {
                    return OnGetMonitorTypeModeEvent.GetInvocationList().Length;
                }
            }
        }

        /// <summary>
        /// 檢查變數型態是否合法的事件。
        /// </summary>
        public event IsMonitorableAddressHandler OnIsMonitorableAddressEvent;

        /// <summary>
        /// 取得事件的處理程式的個數。
        /// </summary>
        public int IsMonitorableAddressEventCount
        {
            get
            {
                if (OnIsMonitorableAddressEvent == null)
                {
                    return 0;
                }
                else
                {
                    return OnIsMonitorableAddressEvent.GetInvocationList().Length;
                }
            }
        }
        #endregion

        #region Events Handler
        public bool OnIsMonitorableAddressHandler(string addressString)
        {
            // When EventObject is set, it alone decides. Otherwise the event answers, and with
            // neither present the address counts as not monitorable.
            if (EventObject != null)
            {
                return EventObject.OnIsMonitorableAddressHandler(addressString);
            }
            else
            {
                return OnIsMonitorableAddressEvent == null ? false : OnIsMonitorableAddressEvent.Invoke(addressString);
            }
        }

        public bool OnIsMonitorableTypeHandler(BaseType type)
        {
            // Unlike the address check, this has no event fallback: without an EventObject, every
            // type is reported as not monitorable.
            return EventObject != null && EventObject.OnIsMonitorableTypeHandler(type);
        }

        /// <summary>
        /// 檢查是否為合法地址或變數名稱。
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public bool OnIsValidUserKeyinVarAddress(string text)
        {
            // Public entry to the private check, in which EventObject takes precedence over the
            // event.
            return OnIsValidUserKeyinVarAddressHandler(text);
        }

        /// <summary>
        /// 查詢變數名稱的RangeList。
        /// </summary>
        /// <param name="varName"></param>
        /// <param name="args"></param>
        /// <param name="rangeList"></param>
        /// <returns></returns>
        public bool TryGetRangeList(string varName, ScanUsageEventArgs args, out List<string> rangeList)
        {
            // Returns false with rangeList null for an empty name, an unresolved name, or a
            // resolved address and type for which the address manager has no range list.
            rangeList = null;
            if (varName == String.Empty)
            {
                return false;
            }

            // 是變數名稱的話，查詢ADDRESS_TYPE。
            string address = String.Empty;
            BaseType type = null;
            // Only the address-and-type event is asked here; EventObject plays no part in this
            // lookup.
            if (OnTryGetVarAddressTypeInLocalAndGlobalScopeHandler(varName, ref address, ref type))
            {
                if (args.AddressManager.TryGetRangeList(address, type, args, out rangeList))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region Constructor
        public ObjOnlineObjBase(long id)
        {
            ID = id;
        }

        ~ObjOnlineObjBase()
        {
            EventObject = null;
        }
        #endregion

        #region Methods
        public void OnSyncSymbolAndAddressHandler(ref string text)
        {
            // 檢查是否有Hook事件的客戶端存在、檢查是否該物件會進行解析動作(目前暫存器類別皆直接設定地址)。
            if ((OnIsMonitorableAddressEvent == null && EventObject == null) || IsVarOrAddr == false)
            {
                return;
            }

            // Text whose normalized form is valid is stored as that form, upper-cased. Otherwise
            // text that is valid as typed is stored upper-cased, and invalid text clears Address.
            if (TryGetNormalizeAddress(text, out string addr))
            {
                // 輸入文字是地址。
                Address = addr.ToUpper();
            }
            else
            {
                // 輸入文字是變數名稱。
                if (OnIsValidUserKeyinVarAddressHandler(text))
                {
                    Address = text.ToUpper();
                }
                else
                {
                    Address = String.Empty;
                }
            }
            // SymbolName always gets the raw text, even when that text was an address.
            // SyncSymbolAndAddress may then replace Address and Text if the name resolves.
            SymbolName = text;

            SyncSymbolAndAddress(SymbolName);

            // The redraw comes after all fields are updated.
            InvalidateVisual();
        }

        #region Hook调用方法

        /// <summary>
        /// 依變數名稱取得監視位置。
        /// </summary>
        /// <param name="varName"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        private bool OnTryGetVarAddressInLocalAndGlobalScopeHandler(string varName, ref string address)
        {
            // The event is asked first, and EventObject only when the event is absent or reports
            // failure.
            bool rtn = false;

            if (OnTryGetVarAddressInLocalAndGlobalScopeEvent != null)
            {
                rtn = OnTryGetVarAddressInLocalAndGlobalScopeEvent.Invoke(varName, ref address);
            }

            if (rtn == false && EventObject != null)
            {
                rtn = EventObject.OnTryGetVarAddressInLocalAndGlobalScopeHandler(varName, ref address);
            }

            return rtn;
        }

        /// <summary>
        /// 依變數名稱取得監視位置與資料型態。
        /// </summary>
        /// <param name="varName"></param>
        /// <param name="address"></param>
        /// <param name="dataType"></param>
        /// <returns></returns>
        private bool OnTryGetVarAddressTypeInLocalAndGlobalScopeHandler(string varName, ref string address, ref BaseType dataType)
        {
            // Returns false when nothing is subscribed, leaving address and dataType untouched.
            bool rtn = false;

            if (OnTryGetVarAddressTypeInLocalAndGlobalScopeEvent != null)
            {
                rtn = OnTryGetVarAddressTypeInLocalAndGlobalScopeEvent.Invoke(varName, ref address, ref dataType);
            }

            return rtn;
        }

        /// <summary>
        /// 用來判斷所輸入變數名稱或位址是否合法。
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        private bool OnIsValidUserKeyinVarAddressHandler(string text)
        {
            // EventObject takes precedence over the event; with neither present, every input is
            // invalid.
            if (EventObject != null)
            {
                return EventObject.OnIsValidUserKeyinVarAddressHandler(text);
            }
            else
            {
                return OnIsValidUserKeyinVarAddressEvent == null ? false : OnIsValidUserKeyinVarAddressEvent.Invoke(text);
            }
        }
        #endregion

        /// <summary>
        /// 依照輸入的文字來同步變數名稱與地址。
        /// </summary>
        /// <param name="symbolName"></param>
        protected virtual void SyncSymbolAndAddress(string symbolName)
        {
            // 檢測線上元件是否設定為變數或是地址的模式。
            if (symbolName == String.Empty || IsVarOrAddr == false)
            {
                return;
            }

            string address = String.Empty;
            // If the lookup fails nothing is changed, so the displayed text stays as typed.
            if (OnTryGetVarAddressInLocalAndGlobalScopeHandler(symbolName, ref address))
            {
                // 嘗試依變數名稱取得位置。
                if (OnIsMonitorableAddressHandler(address))
                {
                    // A monitorable address replaces both Address and Text. The element is made
                    // visible unless DataType is a DerivedType, in which case Visibility keeps its
                    // value.
                    Address = address;
                    Text = address;

                    if (!(DataType is PelreLin.DranoVel.Tag.Type.DerivedType))
                    {
                        Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    // For a resolved but unmonitorable address, the default address string is
                    // shown while SymbolName and Address keep their values.
                    Text = GraphicProgCommon.ADDRESS_DEFAULT_STR;
                    // 找不到的時候，還是要留原來的名稱。
                }
            }
        }

        /// <summary>
        /// 設定符號的藍色粗體與一般黑字。
        /// </summary>
        /// <param name="isLock"></param>
        public void SetLockState(bool isLock)
        {
            // Stores the lock flag, then requests a redraw so the new state is drawn.
            IsLockRegister = isLock;
            InvalidateVisual();
        }

        /// <summary>
        /// 檢查是否為upper/lower兩種地址格式可進行轉換，若有可進行轉換，則將結果存入normalizeAddr
        /// </summary>
        /// <param name="text"></param>
        /// <param name="normalizeAddr"></param>
        /// <returns></returns>
        public bool TryGetNormalizeAddress(string text, out string normalizeAddr)
        {
            // Normalizes first. If the normalized form passes the validity check, it is returned
            // with true; otherwise the original text is returned unchanged with false.
            var tempAddr = NormalizeUtility.NormalizeIspAddress(text);
            var isValidAddr = OnIsValidUserKeyinVarAddressHandler(tempAddr);          
            normalizeAddr = isValidAddr ? tempAddr : text;
            
            return isValidAddr;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// 取得目前監視的項目是監視變數名稱或是地址。
        /// </summary>
        private MONITOR_TYPE_MODE GetMonitorTypeMode()
        {
            // Address mode is the default when nobody subscribes to the mode event.
            MONITOR_TYPE_MODE monitorTypeMode = MONITOR_TYPE_MODE.Monitor_Address_Mode;

            if (OnGetMonitorTypeModeEvent != null)
            {
                monitorTypeMode = OnGetMonitorTypeModeEvent.Invoke();
            }

            return monitorTypeMode;
        }

        #endregion
    }
}
