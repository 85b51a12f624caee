/*
 * Keeps an editable view model for one action in sync with the action's graph object, which is
 * read at construction and written back as Name, Qualifiers and Time change. A Reference change
 * made on the graph object is copied back into Name through a PropertyChanged subscription, and
 * the comparisons on both sides stop the two from feeding each other. Name validation runs through
 * the IDataErrorInfo indexer, which asks NameValidEvent subscribers to classify the name. Focus,
 * position lookup and name commits are passed to outside handlers through events. Dispose detaches
 * from the graph object, after which members that read it directly will throw.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using PelreLin.DranoVel.Programming.GraphicLangModel.Definition;
using PelreLin.DranoVel.Programming.Project.GraphObject.Element;
using PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor;
using PelreLin.DranoVel.Programming.Utility.EventArg;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Undo;
using PelreLin.DranoVel.Programming.Utility.Xml;

namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    using PelreLin.DranoVel.Undo.UndoableAction;
    using System.Text;

    /// <summary>
    /// Action包含Action参数
    /// </summary>
    public class ActionAdapterItem : ViewModelBase, ISFCCommon, IDataErrorInfo, IDisposable
    {
        #region CheckAddSymbolEvent
        /// <summary>
        /// Raised only by OnActionNameChanged, which counts the change as accepted only when a
        /// handler returns true.
        /// </summary>
        public event SFCCheckSymboNamelHandler CheckAddSymbolEvent;
        #endregion

        #region GetNewSymbolNameEvent
        /// <summary>
        /// 自动获取符号名时触发
        /// </summary>
        public event EventHandler<SFCGetNewSymbolNameEventArgs> GetNewSymbolNameEvent;

        #endregion

        #region OpenProgrammingEditor
        /// <summary>
        /// 打开3种编译公式编辑界面事件
        /// </summary>
        public event Action<string, System.Type> OpenProgrammingEditor;

        /// <summary>
        /// Raised by ModelSetFocus with this item, the search text and the go-to-position flag.
        /// </summary>
        public event Action<ISFCCommon, string, bool> ModelSetFoucsEvent;

        public event Action<ISFCCommon> ModelSetLostFocusEvent;

        /// <summary>
        /// Subscribers fill in the position object that GetPosition creates, then GetPosition reads
        /// the result back.
        /// </summary>
        public event Action<ActionItemUIPosition> GetUIPositionEvent;

        /// <summary>
        /// Raised by OnValid; subscribers classify the name by setting flags and error text on the
        /// arguments.
        /// </summary>
        public event Action<SFCItemNameValidEventArgs> NameValidEvent;

        /// <summary>
        /// Raised by UpdateItemName with the caller's clear flag.
        /// </summary>
        public event Action<bool> UpdateItemNameEvent;
        #endregion

        #region Private Variable
        private ActionQualifier qualifiers;
        private string actionName;
        private int? time;
        /// <summary>
        /// The wrapped graph object: every constructor sets it, and only Dispose sets it back to
        /// null.
        /// </summary>
        private ActionGraphObject ActionObj;
        /// <summary>
        /// The name before the most recent change; SetName passes it to the undo action as the old
        /// value.
        /// </summary>
        private string oldName;
        public string UpdateName = string.Empty;
        #endregion

        #region public Variable
        public object ParentObject { get; set; }

        /// <summary>
        /// Action的限定符，具体见Action的数据模型：ACTIONS参数
        /// </summary>
        public ActionQualifier Qualifiers
        {
            get { return qualifiers; }
            set
            {
                // The backing field is set first, so OnUpdateQualifiers copies the new value into
                // the graph object.
                SetProperty(ref qualifiers, value);
                OnUpdateQualifiers();
            }
        }

        /// <summary>
        /// Action的时间参数
        /// </summary>
        public int? Time
        {
            get { return time; }
            set
            {
                // OnUpdateDuration writes Time.ToString(), so a null Time is stored as an empty
                // string, and the constructor skips parsing an empty Duration; for example, 500
                // round-trips as "500".
                SetProperty(ref time, value);
                OnUpdateDuration();
            }
        }

        /// <summary>
        /// 动作名字
        /// </summary>
        public string Name
        {
            get { return actionName; }
            set
            {
                SetProperty(ref actionName, value);

                //一致性:action的Action名字和model的Action名字
                if (ActionObj != null)
                {
                    // The comparison stops a loop: writing Reference raises
                    // ActionObj_PropertyChanged, which finds Reference already equal to Name and
                    // does nothing.
                    if (ActionObj.Reference != this.Name)
                    {
                        ActionObj.Reference = Name;
                    }
                }
            }
        }

        public string OldName => oldName;

        public bool IsShowForceImage { get; set; }

        public Guid ID
        {
            get
            {
                // Reads the graph object directly, so this throws once Dispose has cleared it.
                return ActionObj.GlobalId;
            }

            protected set
            {
                ActionObj.GlobalId = value;
            }
        }

        /// <summary>
        /// Action颜色
        /// </summary>
        public SFCDisplayColor DisplayColor
        {
            get
            {
                // Uses the base class's property store, and OnChangedDisplayColor runs on set so
                // that ActionRunningColor is re-evaluated.
                return GetProperty(() => DisplayColor);
            }
            set
            {
                this.SetProperty(() => DisplayColor, value, OnChangedDisplayColor);
            }
        }

        /// <summary>
        /// Undo/Redo管理器
        /// </summary>
        public UndoableActionManager undoActionManager
        {
            get { return GetProperty(() => undoActionManager); }
            set { SetProperty(() => undoActionManager, value); }
        }


        public Action<ISFCCommon,string> RegisterNameChangedEvent { get; set; }
        public bool IsNoAddAction { get; set; }
        #endregion

        #region ISFCCommon接口
        public ItemType SFCItemType => ItemType.Action;

        public IXMLObject GraphObject
        {
            get
            {
                return ActionObj;
            }
        }

        public bool IsRunningItem
        {
            get
            {
                return GetProperty(() => IsRunningItem);
            }
            set
            {
                this.SetProperty(() => IsRunningItem, value, OnChangeRunningItemColor);
            }
        }

        /// <summary>
        /// 步骤颜色
        /// </summary>
        public Brush ActionRunningColor
        {
            get
            {
                // With a display color, running picks RunBrush and otherwise TransparentBrush;
                // without one, only a read-only running item gets LightGray, and every other case
                // is Transparent.
                if (DisplayColor != null)
                {
                    if (IsRunningItem)
                        return DisplayColor.RunBrush;
                    else
                        return DisplayColor.TransparentBrush;
                }
                else
                {
                    if (IsReadOnly)
                    {
                        if (IsRunningItem)
                            return Brushes.LightGray;
                        else
                            return Brushes.Transparent;
                    }
                    else
                        return Brushes.Transparent;
                }

            }
        }
        public bool IsHitIntelliSense { get; set; }

        #endregion

        #region Add Action
        public string NullText { get => nullText; set => SetProperty(ref nullText, value, "NullText"); }
        string nullText = "???";
        public Brush NullTextForeground { get; set; } = Brushes.Black;

        public bool IsValid
        {
            get
            {
                // Reflects the error left by the last indexer call, not a fresh validation.
                return string.IsNullOrEmpty(error);
            }
        }

        /// <summary>
        /// Action不可编辑
        /// </summary>
        public bool IsReadOnly { get; set; }

        public bool IsHideAddAction { get => isHideAddAction; set => SetProperty(ref isHideAddAction, value, "IsHideAddAction"); }
        bool isHideAddAction = true;
        #endregion



        #region IDataErrorInfo
        private string error = string.Empty;

        public string Error => error;

        public string this[string columnName]
        {
            get
            {
                // Each query clears the stored error, and only the "Name" column is validated, so
                // a query for any other column also clears an earlier Name error.
                error = string.Empty;

                if (columnName == "Name")
                {
                    error = OnValid();
                    // A result equal to the text of CheckResult.Success counts as no error.
                    if (error == CheckResult.Success.ToString())
                    {
                        error = string.Empty;
                    }
                }

                // Raised on every query, because error may have changed whichever column was asked
                // for.
                this.RaisePropertyChanged(() => IsValid);

                return error;
            }
        }

        #endregion

        #region  构造函数
        /// <summary>
        /// The chained constructor runs first and creates a fresh graph object, so the Name setter
        /// below writes actionName into its Reference.
        /// </summary>
        public ActionAdapterItem(string actionName) : this((ActionGraphObject)null)
        {
            this.Name = actionName;
            oldName = actionName;
            ActionObj.Reference = actionName;
        }

        /// <summary>
        /// 根据ActionGraphObject构造ActionAP
        /// </summary>
        /// <param name="graphObject">ActionGraphObject</param>
        public ActionAdapterItem(ActionGraphObject graphObject = null)
        {
            // Qualifier and Duration go into the backing fields rather than the property setters,
            // so reading the model does not write the same values straight back.
            if (graphObject != null)
            {
                ActionObj = graphObject;

                this.qualifiers = ActionObj.Qualifier;
                if (!string.IsNullOrEmpty(ActionObj.Duration))
                {
                    // Convert.ToInt32 throws FormatException for a Duration that is not an integer
                    // string.
                    time = Convert.ToInt32(ActionObj.Duration);
                }
                this.Name = ActionObj.Reference;
                oldName = this.Name;
            }
            else
            {
                ActionObj = new ActionGraphObject(0);
                // Qualifiers still holds its default value here, and that value is copied into the
                // new graph object.
                ActionObj.Qualifier = this.Qualifiers;
            }

            // The subscription is made last so that setting Name above does not trigger the
            // handler; Dispose removes it.
            ActionObj.PropertyChanged += ActionObj_PropertyChanged;
        }

        private void ActionObj_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a non-empty Reference is copied back, so clearing Reference on the model leaves
            // Name as it was.
            if (e.PropertyName == "Reference" && !string.IsNullOrEmpty(ActionObj.Reference))
            {
                if (this.Name != ActionObj.Reference)
                {
                    // The current name is saved before the overwrite, so OldName holds the name
                    // used before the model changed it.
                    oldName = Name;

                    Name = ActionObj.Reference;
                }
            }
        }

        #endregion


        public void OnChangeRunningItemColor()
        {
            this.RaisePropertyChanged("ActionRunningColor");
        }

        /// <summary>
        /// 更新名字：将view的名字更新到Model
        /// 名字的验证
        /// 在TextBox控件的onlostfocus中调用
        /// </summary>
        public void UpdateItemName(bool clear)
        {
            UpdateItemNameEvent?.Invoke(clear);
        }

        public void SetName(string name, bool IsDrop = false)
        {
            // With an undo manager, the rename goes to the manager as an undoable action carrying
            // OldName and the new name; without one, the backing field is set directly, bypassing
            // the Name setter, so Reference is not updated here.
            if (undoActionManager != null)
            {
                undoActionManager.RecordAction(new SFCSetActionNameUndoableAction(this, OldName, name));
            }
            else
            {
                SetProperty(ref actionName, name, "Name");
            }
            // Runs after either branch, so the next SetName treats the current name as the old
            // one.
            oldName = Name;
            RaisePropertyChanged("UpdateName");
        }

        /// <summary>
        /// AddAction Duration 绑定Edit的Model
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void VarName_PropertyChanged(object sender, NameChangedEventArgs e)
        {
            // Only a differing name is applied, through the Name setter so Reference follows, and
            // OldName is set to the same value.
            if (e.NewItem != Name)
            {
                this.Name = e.NewItem;
                oldName = Name;
            }
        }


        /// <summary>
        /// Edit获取焦点
        /// </summary>
        /// <param name="searchText"></param>
        public void ModelSetFocus(string searchText = null, bool IsGotoPosition = false)
        {
            ModelSetFoucsEvent?.Invoke(this, searchText, IsGotoPosition);
        }
        /// <summary>
        /// Edit失去焦点
        /// </summary>
        public void ModelSetLostFocus()
        {
            ModelSetLostFocusEvent?.Invoke(this);
        }

        /// <summary>
        /// 获取Action所在的位置信息
        /// </summary>
        /// <returns></returns>
        public System.Windows.Point GetPosition()
        {
            // When no handler is attached, the position is whatever the fresh object was created
            // with.
            ActionItemUIPosition UIPos = new ActionItemUIPosition(this);
            GetUIPositionEvent?.Invoke(UIPos);
            return UIPos.Position;
        }

        /// <summary>
        /// 验证：验证Action的Action区域
        /// </summary>
        /// <returns></returns>
        private string OnValid()
        {
            string result = string.Empty;
            // Read-only items and items with no NameValidEvent subscriber always validate with an
            // empty result.
            if (IsReadOnly)
            {
                return result;
            }
            if (NameValidEvent != null)
            {
                SFCItemNameValidEventArgs args = new SFCItemNameValidEventArgs(Name);
                NameValidEvent(args);

                // Handler error text is reported unless the name is flagged as an action variable;
                // in that case, or when there is no text, the flag check below still applies. For
                // example, empty ErrorContent with IsNotKeyWord false gives the localized
                // violation message.
                if (!string.IsNullOrEmpty(args.ErrorContent) && !args.IsActionVar)
                {
                    result = args.ErrorContent;
                }
                //需求：Action的Action要排除关键字
                else if (!args.IsNotKeyWord || args.IsAddress || args.IsTrueOrFalse || args.IsBooleanAddress)
                {
                    result = UIFrameworkManager.LanguageManager.GetString("PRG_VAR_SPECIAL_CHARACTERS_VIOLATION");
                }
            }
            return result;
        }

        /// <summary>
        /// 变量名字改变后Edit更改行为
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        private bool OnActionNameChanged(string oldName, string newName)
        {
            // The null-conditional call yields null when there is no subscriber, and that compares
            // unequal to true.
            bool? result = CheckAddSymbolEvent?.Invoke(this, new CheckAddSymbolEventArgs(oldName, newName, this));
            return result == true;
        }

        private void OnUpdateQualifiers()
        {
            // The null check covers calls made after Dispose has cleared the graph object.
            if ((ActionObj != null))
            {
                ActionObj.Qualifier = this.Qualifiers;
            }
        }

        private void OnUpdateDuration()
        {
            if ((ActionObj != null))
            {
                // Nullable ToString gives an empty string for a null Time.
                ActionObj.Duration = this.Time.ToString();
            }
        }

        private void OnChangedDisplayColor()
        {
            this.RaisePropertyChanged("ActionRunningColor");
        }

        #region IDisposable Support
        /// <summary>
        /// Makes Dispose idempotent; only the first call with disposing true detaches and releases
        /// the graph object.
        /// </summary>
        private bool disposedValue = false; // 要检测冗余调用

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    if (ActionObj != null)
                    {
                        // Unsubscribing before clearing the reference stops the graph object from
                        // keeping this view model alive through its handler.
                        ActionObj.PropertyChanged -= ActionObj_PropertyChanged;
                        ActionObj = null;
                    }
                }

                disposedValue = true;
            }
        }

        // 添加此代码以正确实现可处置模式。
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        public void ModelSetFocusToEdit(ISFCCommon item = null)
        {
        }
    }
}
