/*
 * View model for one row of the error list: it holds where an error happened (source, member,
 * network, line, column, error item) and builds its display text on read. When a language manager
 * exists, Description is looked up through it on every read, and a language change raises a
 * property change for Description so bound views fetch the new text. Program joins namespace,
 * source and member, and Position composes network, line and error item text.
 */
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Globalization;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;

namespace PelreLin.DranoVel.Programming.Utility.Error
{
    /// <summary>
    /// ViewModelBase supplies RaisePropertyChanged, used by the Description setter and the language
    /// change handler.
    /// </summary>
    public class ErrorMessage : PelreLin.DranoVel.UIFramework.Mvvm.ViewModelBase, IErrorListItem, IDisposable
    {
        #region 語系管理員

        /// <summary>
        /// Assigned only when UIFrameworkManager.LanguageManager is non-null at construction; when
        /// it stays null, Description returns the stored text untranslated.
        /// </summary>
        private ILanguageManager langManager;

        #endregion 語系管理員

        #region 敘述標籤
        /// <summary>
        /// KEY值取得敘述內容
        /// </summary>
        private string descriptionKey = string.Empty;
        #endregion 敘述標籤

        #region 說述訊息

        /// <summary>
        /// 說述訊息
        /// </summary>
        private string description;

        #endregion 說述訊息

        #region 物件

        /// <summary>
        /// 物件
        /// </summary>
        private string source;

        /// <summary>
        /// 物件所屬的物件
        /// </summary>
        private string member;

        #endregion 物件

        #region 列

        /// <summary>
        /// 列
        /// </summary>
        private int? line;

        #endregion 列

        #region 行

        /// <summary>
        /// 行
        /// </summary>
        private int? column;

        #endregion 行

        #region 列

        /// <summary>
        /// 列
        /// </summary>
        private int? row;

        #endregion 列

        #region 雙擊行為

        /// <summary>
        /// 雙擊行為
        /// </summary>
        private System.Action onDoubleClick;

        #endregion 雙擊行為

        #region 種類

        /// <summary>
        /// 種類
        /// </summary>
        private ErrorListItemType itemType;

        /// <summary>
        /// 錯誤碼
        /// </summary>
        private string errorCode;

        /// <summary>
        /// 物件元素
        /// </summary>
        private string errorItem;

        /// <summary>
        /// 程式名稱
        /// </summary>
        private string program;

        /// <summary>
        /// 位置
        /// </summary>
        private string position;

        /// <summary>
        /// SourceType
        /// </summary>
        private SourceType sourceType;

        /// <summary>
        /// 編譯訊息來源
        /// </summary>
        private ErrorListType compilertype;

        /// <summary>
        /// Dispose
        /// </summary>
        private bool disposed;

        /// <summary>
        /// GroupIndex.
        /// </summary>
        private int groupIndex;
        #endregion 種類

        #region 建構與解構

        public ErrorMessage()
        {
            // The language manager is read once here; a manager that appears later is not picked
            // up by this instance.
            if (UIFrameworkManager.LanguageManager != null)
            {
                this.langManager = UIFrameworkManager.LanguageManager;
                // Subscribes through WeakEventHandler with add and remove delegates for
                // LanguageChanged and a callback that forwards to LangManager_LanguageChanged on
                // this instance.
                WeakEventHandler.Register<ILanguageManager, ErrorMessage>(
                    UIFrameworkManager.LanguageManager,
                    (source, eventHandler) => source.LanguageChanged += eventHandler,
                    (source, eventHandler) => source.LanguageChanged -= eventHandler,
                    this,
                    (Listener, sender, eventArgs) => Listener.LangManager_LanguageChanged(sender, eventArgs));
            }
        }

        /// <summary>
        /// 解構子
        /// </summary>
        ~ErrorMessage()
        {
            // Runs only if Dispose was not called, and passes false so the language manager is not
            // touched from the finalizer.
            this.Dispose(false);
        }

        #endregion 建構與解構

        #region 裝置索引

        /// <summary>
        /// 裝置索引
        /// </summary>
        public object DeviceId { get; set; }
        #endregion 裝置索引
        #region 說述訊息

        /// <summary>
        /// 說述訊息
        /// </summary>
        public string Description
        {
            get
            {
                if (langManager != null)
                {
                    // The stored description is tried as a resource key; if the lookup gives null
                    // or empty text, the stored string itself is shown, so plain messages still
                    // display.
                    var desc = langManager.GetString(description);
                    if (!string.IsNullOrEmpty(desc))
                    {
                        return desc;
                    }
                }

                return description;
            }

            set
            {
                description = value;
                // Raising the change lets bindings re-read and re-translate the new text.
                this.RaisePropertyChanged(nameof(this.Description));
            }
        }
        #endregion 說述訊息
        #region 種類

        /// <summary>
        /// 取得或設定種類
        /// </summary>
        public ErrorListItemType ItemType
        {
            get
            {
                return itemType;
            }

            set
            {
                itemType = value;
            }
        }
        #endregion 種類
        #region 雙擊行為

        /// <summary>
        /// 取得或設定雙擊行為
        /// </summary>
        public System.Action OnClick
        {
            get
            {
                return onDoubleClick;
            }

            set
            {
                onDoubleClick = value;
            }
        }
        #endregion 雙擊行為
        #region 命名空間

        /// <summary>
        /// 命名空間
        /// </summary>
        public string NameSpace { get; set; }
        #endregion 命名空間
        #region 程式名稱

        /// <summary>
        /// 程式名稱
        /// </summary>
        public string Program
        {
            get
            {
                // Rebuilt on every read: NameSpace "NS", source "Main" and member "Act" give
                // "NS.Main.Act"; with no namespace and no member, just "Main".
                if(!string.IsNullOrEmpty(NameSpace))
                {
                    program = $@"{NameSpace}.{this.source}";
                }
                else
                {
                    program = this.source;
                }

                if (!string.IsNullOrEmpty(this.member))
                {
                    program = program + $@".{this.member}";
                }

                return program;
            }

            set
            {
                program = value;
            }
        }
        #endregion 程式名稱
        #region 錯誤碼

        /// <summary>
        /// 錯誤碼
        /// </summary>
        public string ErrorCode
        {
            get
            {
                return errorCode;
            }

            set
            {
                errorCode = value;
            }
        }
        #endregion 錯誤碼
        #region Inline Block
        /// <summary>
        /// Used by Position only when Net is set.
        /// </summary>
        public string InlineBlockPosition { get; set; }
        #endregion

        #region 位置

        /// <summary>
        /// 取得或設定位置
        /// </summary>
        public string Position
        {
            get
            {
                if (this.Net >= 0)
                {
                    string networkDesc = "Network " + (this.Net + 1);
                    if (!string.IsNullOrEmpty(this.InlineBlockPosition))
                    {
                        networkDesc += $".{InlineBlockPosition}{(this.Line >= 0 ? $" Line {this.Line}" : string.Empty)}";
                    }
                    this.position = networkDesc;
                }
                else if (line >= 0 &&
                    this.SourceType != SourceType.GlobalVar &&
                    this.SourceType != SourceType.LocalVar)
                {
                    this.position = "Line " + line;
                }

                if (!string.IsNullOrEmpty(errorItem))
                {
                    if (!string.IsNullOrEmpty(position))
                    {
                        if (!position.Contains(errorItem))
                        {
                            this.position += ", ";
                            this.position += errorItem;
                        }
                    }
                    else
                    {
                        this.position = errorItem;
                    }
                }

                return position;
            }

            set
            {
                position = value;
            }
        }
        #endregion 位置

        #region 編譯資訊來源

        /// <summary>
        /// 取得或設定編譯資訊來源
        /// </summary>
        public ErrorListType CompilerType
        {
            get
            {
                return compilertype;
            }

            set
            {
                compilertype = value;
            }
        }
        #endregion 編譯資訊來源

        #region 行

        /// <summary>
        /// 取得或設定行
        /// </summary>
        public int? Column
        {
            get
            {
                return column;
            }

            set
            {
                column = value;
            }
        }
        #endregion 行

        #region 列

        /// <summary>
        /// 取得或設定列
        /// </summary>
        public int? Row
        {
            get
            {
                return row;
            }

            set
            {
                row = value;
            }
        }

        #endregion 列

        #region 列

        /// <summary>
        /// 取得或設定列
        /// </summary>
        public int? Line
        {
            get
            {
                return line;
            }

            set
            {
                line = value;
            }
        }

        #endregion 列

        #region 字元索引 & 長度

        /// <summary>
        /// 字元索引
        /// </summary>
        public int? Offset { get; set; }

        /// <summary>
        /// 長度
        /// </summary>
        public int? Length { get; set; }

        #endregion 字元索引

        #region 物件

        /// <summary>
        /// 取得或設定物件
        /// </summary>
        public string Source
        {
            get
            {
                return source;
            }

            set
            {
                source = value;
            }
        }

        /// <summary>
        /// 取得或設定物件所屬名稱
        /// </summary>
        public string Member
        {
            get
            {
                return member;
            }

            set
            {
                member = value;
            }
        }

        /// <summary>
        /// 取得或設定Debug元素
        /// </summary>
        public string ErrorItem
        {
            get
            {
                return errorItem;
            }

            set
            {
                errorItem = value;
            }
        }

        #endregion 物件

        #region 階層/網路
        /// <summary>
        /// 取得或設定網路
        /// </summary>
        public int? Net { get; set; }
        #endregion 階層/網路

        /// <summary>
        /// Position leaves out line text when this is GlobalVar or LocalVar.
        /// </summary>
        public SourceType SourceType
        {
            get
            {
                return sourceType;
            }

            set
            {
                sourceType = value;
            }
        }

        /// <summary>
        /// 取得或設定Global屬性
        /// </summary>
        public Guid Guid { get; set; }

        /// <summary>
        /// 所屬的錯誤訊息的群組號碼
        /// </summary>
        public int GroupIndex
        {
            get
            {
                return groupIndex;
            }

            set
            {
                groupIndex = value;
            }
        }

        #region 語系訊息參數
        /// <summary>
        /// 儲存給在地化語系使用的動態訊息內容
        /// </summary>
        System.Collections.Generic.List<string> errorMsgArgv = new System.Collections.Generic.List<string>();

        /// <summary>
        /// 儲存給在地化語系使用的動態內容
        /// </summary>
        public System.Collections.Generic.List<string> ErrorMsgArgv
        {
            // The list is created with the instance and only its reference is exposed, so callers
            // fill it in place.
            get
            {
                return errorMsgArgv;
            }
        }
        #endregion

        /// <summary>
        /// 語言變更
        /// </summary>
        private void LangManager_LanguageChanged(object sender, EventArgs e)
        {
            // Raised with no value change so that bindings call the Description getter again and
            // get text in the new language.
            this.RaisePropertyChanged(nameof(this.Description));
        }

        public void Dispose()
        {
            this.Dispose(true);
            // After an explicit Dispose the finalizer is suppressed, so Dispose(false) does not
            // run later.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only an explicit Dispose passes true and reaches the -= on the language manager; the
            // finalizer path leaves the manager alone.
            if (disposing && this.langManager != null)
            {
                this.langManager.LanguageChanged -= LangManager_LanguageChanged;
            }
        }
    }
}
