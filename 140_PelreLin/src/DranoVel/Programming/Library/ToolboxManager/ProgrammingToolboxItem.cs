/*
 * Toolbox entry that wraps a ProgrammingApi and shows that API's name. It forwards the base item's
 * double-click and key-down events to assignable callbacks, passing a ToolItemEventArgs that
 * carries the API. Its description can be computed on each read from a tooltip function.
 */
using System;
using System.Windows.Input;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.UIFramework.Modules.ToolBox;

namespace PelreLin.DranoVel.Programming.Library.ToolboxManager
{
    public class ProgrammingToolboxItem : DranoVel.UIFramework.Modules.ToolBox.ToolBoxItem
    {
        /// <summary>
        /// Program API 資料，包含語系
        /// </summary>
        private ProgrammingApi apiData;

        private string _decription = "";

        /// <summary>
        /// When GetToolTipText is set, every read calls it with DisplayName and caches the result,
        /// so a value given through the setter is overwritten. Without it, the stored text is
        /// returned.
        /// </summary>
        public override string Description
        {
            get
            {
                if (this.GetToolTipText != null)
                {
                    _decription = GetToolTipText(this.DisplayName);
                    return _decription;
                }
                else
                {
                    return _decription;
                }
            }

            set { _decription = value; }
        }

        public Func<string, string> GetToolTipText { get; set; }

        /// <summary>
        /// 雙擊事件觸發
        /// </summary>
        public Action<object, ToolItemEventArgs> ClickEventTrigger;
        /// <summary>
        /// 按鍵按下觸發
        /// </summary>
        public Action<object, ToolItemEventArgs> KeydownEventTrigger;

        /// <summary>
        /// 與屬性關聯的API
        /// </summary>
        public ProgrammingApi APIData
        {
            get { return apiData; }
            // APIData must not be set to null, because the setter reads its Name at once to fill
            // DisplayContent.
            set
            {
                apiData = value;
                this.DisplayContent = apiData.Name;
            }
        }

        /// <summary>
        /// The events are subscribed once here, so the callback fields can be assigned or replaced
        /// later. While a callback field is null, its event is ignored.
        /// </summary>
        public ProgrammingToolboxItem()
        {
            this.DoubleClick += new Action(DoubleClickEvent);
            this.KeyDown += new Action<Key>(KeyDownEvent);
        }

        public void DoubleClickEvent()
        {
            if (ClickEventTrigger != null)
            {
                ClickEventTrigger(this, new ToolItemEventArgs(APIData));
            }
        }

        public void KeyDownEvent(Key k)
        {
            if (KeydownEventTrigger != null)
            {
                KeydownEventTrigger(this, new ToolItemEventArgs(APIData, k));
            }
        }
        // NodeType is no longer used
        public override object NodeType
        {
            get => typeof(ToolBoxItem);
            set { }
        }
    }
}
