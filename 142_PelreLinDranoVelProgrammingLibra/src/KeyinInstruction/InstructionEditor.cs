/*
 * A DevExpress text editor that turns the Up, Down, Page Up and Page Down keys into four
 * parameterless events, so an IntelliSense list can be driven while focus stays in the text. The
 * key override raises the matching event and marks the key handled, so the caret does not move.
 * The view that hosts the editor later calls Dispose, which drops every subscriber. The count
 * properties report how many handlers each event holds.
 */
using System;
using System.Windows.Input;
using DevExpress.Xpf.Editors;

namespace PelreLin.DranoVel.Programming.LibraryUI.KeyinInstruction
{
    /// <summary>輸入指令Input瀏覽器</summary>
    public class InstructionEditor : TextEdit
    {

        /// <summary>截取<see cref="Key.Down"/>事件 (往「下」切換IntelliSense選項)</summary>
        public event Action OnMoveToNextIntelliSenseItemEvent;

        /// <summary>不建議Tag 使用此屬性, 此屬性保留讓UIT畫面做測試檢核時使用</summary>
        public int MoveToNextIntelliSenseItemCount => this.OnMoveToNextIntelliSenseItemEvent?.GetInvocationList().Length ?? 0;

        /// <summary>截取<see cref="Key.Up"/>事件 (往「上」切換IntelliSense選項)</summary>
        public event Action OnMoveToPreviousIntelliSenseItemEvent;

        /// <summary>不建議Tag 使用此屬性, 此屬性保留讓UIT畫面做測試檢核時使用</summary>
        public int MoveToPreviousIntelliSenseItemCount => this.OnMoveToPreviousIntelliSenseItemEvent?.GetInvocationList().Length ?? 0;

        /// <summary>截取<see cref="Key.PageUp"/>事件 (使IntelliSense往「上」移動1頁)</summary>
        public event Action OnPageUpIntelliSenseEvent;

        /// <summary>不建議Tag 使用此屬性, 此屬性保留讓UIT畫面做測試檢核時使用</summary>
        public int PageUpIntelliSenseCount => this.OnPageUpIntelliSenseEvent?.GetInvocationList().Length ?? 0;

        /// <summary>截取<see cref="Key.PageDown"/>事件 (使IntelliSense往「下」移動1頁)</summary>
        public event Action OnPageDownIntelliSenseEvent;

        /// <summary>不建議Tag 使用此屬性, 此屬性保留讓UIT畫面做測試檢核時使用</summary>
        public int PageDownIntelliSenseCount => this.OnPageDownIntelliSenseEvent?.GetInvocationList().Length ?? 0;


        /// <summary>Constructor </summary>
        public InstructionEditor()
        {
        }

        /// <summary>Dispose</summary>
        public void Dispose()
        {
            // Setting each event to null detaches all of its handlers at once, so every count
            // property drops to 0 and the editor no longer keeps subscribers alive.
            this.OnMoveToNextIntelliSenseItemEvent = null;
            this.OnMoveToPreviousIntelliSenseItemEvent = null;
            this.OnPageUpIntelliSenseEvent = null;
            this.OnPageDownIntelliSenseEvent = null;
        }

        /// <summary>指令欄位按下Enter鍵</summary>
        public void EnterKeyEvent(KeyEventArgs e)
        {
        }

        /// <summary>button PreviewKeyUp</summary>
        /// <param name="e">e</param>
        protected override void OnPreviewKeyUp(KeyEventArgs e)
        {
            base.OnPreviewKeyUp(e);
        }

        /// <summary>button PreviewKeyDown</summary>
        /// <param name="e">e</param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            // A matched key is marked handled even when the event has no subscribers, so it never
            // moves the caret. Handlers that skip handled events, such as the hosting view's, do
            // not see it.
            if (e.Key == Key.Down)
            {
                this.OnMoveToNextIntelliSenseItemEvent?.Invoke();
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Up)
            {
                this.OnMoveToPreviousIntelliSenseItemEvent?.Invoke();
                e.Handled = true;
                return;
            }

            // Key.Prior is the same enum value as Key.PageUp, and Key.Next below is the same as
            // Key.PageDown.
            if (e.Key == Key.Prior)
            {
                this.OnPageUpIntelliSenseEvent?.Invoke();
                e.Handled = true;
                return;
            }

            if (e.Key == Key.Next)
            {
                this.OnPageDownIntelliSenseEvent?.Invoke();
                e.Handled = true;
                return;
            }
        }
    }
}
