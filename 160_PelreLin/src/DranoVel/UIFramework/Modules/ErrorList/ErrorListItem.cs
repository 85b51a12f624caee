/*
 * A bindable error-list entry: each property is stored through ViewModelBase's
 * GetProperty/SetProperty so bindings get change notifications, and Description is translated on
 * every read through the language manager. The constructor subscribes to LanguageChanged, so a
 * language switch re-raises Description and bound views fetch the newly translated text. OnClick
 * holds the action a row double-click runs, and Dispose drops it.
 */
using System;
using PelreLin.DranoVel.IO;
using PelreLin.DranoVel.UIFramework.Mvvm;

namespace PelreLin.DranoVel.UIFramework.Modules.ErrorList
{
    public class ErrorListItem : ViewModelBase, IErrorListItem, IDisposable
    {
        /// <summary>
        /// 加工類型
        /// </summary>
        public ErrorListType CompilerType
        {
            get { return GetProperty(() => CompilerType); }
            set { SetProperty(() => CompilerType, value); }
        }

        /// <summary>
        /// 訊息內容
        /// </summary>
        public string Description
        {
            get
            {
                // The stored value is used as a lookup key; when GetString returns null or empty
                // the stored text is shown as is, so both keys and literal messages work.
                string result = GetProperty(() => Description);
                string lang = UIFrameworkManager.LanguageManager.GetString(result);
                if (!string.IsNullOrEmpty(lang)) {
                    result = lang;
                }
                return result;
            }
            set
            {
                SetProperty(() => Description, value);
            }
        }

        /// <summary>
        /// 發生位置
        /// </summary>
        public string Position
        {
            get { return GetProperty(() => Position); }
            set { SetProperty(() => Position, value); }
        }

        /// <summary>
        /// 錯誤代碼
        /// </summary>
        public string ErrorCode
        {
            get { return GetProperty(() => ErrorCode); }
            set { SetProperty(() => ErrorCode, value); }
        }

        /// <summary>
        /// 程序
        /// </summary>
        public string Program
        {
            get { return GetProperty(() => Program); }
            set { SetProperty(() => Program, value); }
        }

        /// <summary>
        /// 行數
        /// </summary>
        public int? Line
        {
            get { return GetProperty(() => Line); }
            set { SetProperty(() => Line, value); }
        }

        /// <summary>
        /// 列數
        /// </summary>
        public int? Column
        {
            get { return GetProperty(() => Column); }
            set { SetProperty(() => Column, value); }
        }

        /// <summary>
        /// 級數
        /// </summary>
        public int? Row
        {
            get { return GetProperty(() => Row); }
            set { SetProperty(() => Row, value); }
        }

        /// <summary>
        /// 訊息類型
        /// </summary>
        public ErrorListItemType ItemType
        {
            get { return GetProperty(() => ItemType); }
            set { SetProperty(() => ItemType, value); }
        }

        /// <summary>
        /// 訊息點擊方法
        /// </summary>
        public Action OnClick { get; set; }

        /// <summary>
        /// Shorthand for pre-compiler messages: (Error, "X", "E1") gives CompilerType PreCompiler,
        /// Description "X" and ErrorCode "E1", and leaves program, position, line, column, row and
        /// OnClick null.
        /// </summary>
        public ErrorListItem(ErrorListItemType itemType, string description, string errorCode = null) :
            this(ErrorListType.PreCompiler, itemType, description, null, null, errorCode, null, null, null)
        {}
        
        /// <summary>
        /// Every parameter is optional, so new ErrorListItem() yields a Compiler Info item with all
        /// text and position fields null.
        /// </summary>
        public ErrorListItem(ErrorListType compilerType = ErrorListType.Compiler, ErrorListItemType itemType = ErrorListItemType.Info, string description = null, string program = null, string position = null, string errorCode = null, int? line = null, int? column = null, int? row = null, Action onClick = null)
        {
            CompilerType = compilerType;
            ItemType = itemType;
            Description = description;
            Program = program;
            Position = position;
            ErrorCode = errorCode;
            Line = line;
            Column = column;
            Row = row;
            OnClick = onClick;

            // Without this subscription Description would keep its old-language text until
            // something else raised its change; it goes through WeakEventHandlerManager instead of
            // a direct += on LanguageChanged.
            UIFrameworkManager.WeakEventHandlerManager.AddEventHandler<EventArgs>(UIFrameworkManager.LanguageManager, nameof(UIFrameworkManager.LanguageManager.LanguageChanged), LangManager_LanguageChanged);
        }

        /// <summary>
        /// Raising the notification is enough, because the Description getter re-translates on each
        /// read.
        /// </summary>
        private void LangManager_LanguageChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => Description);
        }


        public void Dispose()
        {
            OnDispose();
        }

        /// <summary>
        /// Clearing OnClick releases the delegate and whatever object it captured; being virtual,
        /// subclasses can release more here.
        /// </summary>
        protected virtual void OnDispose()
        {
            if (OnClick != null)
            {
                OnClick = null;
            }
        }
    }
}
