namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    using PelreLin.DranoVel.UIFramework;
    using PelreLin.DranoVel.UIFramework.Globalization;
    using PelreLin.DranoVel.UIFramework.Modules.Bar;
    using System;

    /// <summary>
    /// SFC Canvas Style BarGroupItem
    /// </summary>
    /// <seealso cref="PelreLin.DranoVel.UIFramework.Modules.Bar.BarGroupItem" />
    /// <seealso cref="System.IDisposable" />
    public class SFCCanvasStyleBarAdapterItem : BarGroupItem, IDisposable
    {
        /// <summary>
        /// The canvas view model
        /// </summary>
        private ISFCCanvasViewModelBase canvasViewModel;
        /// <summary>
        /// The canvas style type
        /// </summary>
        private SFCCanvasStyleEnum canvasStyleType;

        #region IDisposable

        /// <summary>
        /// To detect redundant calls
        /// </summary>
        private bool disposedValue;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SFCCanvasStyleBarAdapterItem"/> class.
        /// </summary>
        /// <param name="canvasVM">The canvas view model.</param>
        /// <param name="type">The type.</param>
        /// <param name="groupindex">The groupindex.</param>
        public SFCCanvasStyleBarAdapterItem(ISFCCanvasViewModelBase canvasVM,SFCCanvasStyleEnum type, int groupindex = -1) : base(groupindex)
        {
            // The item keeps no check state of its own. IsSelected always reads and writes this
            // view model, so the toolbar check follows the view model.
            this.canvasViewModel = canvasVM;
            this.canvasStyleType = type;
            // 注册多语言
            if (UIFrameworkManager.LanguageManager != null && UIFrameworkManager.WeakEventHandlerManager != null)
            {
                // The LanguageChanged subscription is registered only when both framework managers
                // exist. Without them, the display name is refreshed only when Key is set.
                UIFrameworkManager.WeakEventHandlerManager.AddEventHandler<EventArgs>(UIFrameworkManager.LanguageManager, "LanguageChanged", this.LanguageManager_LanguageChanged);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is checked.
        /// </summary>
        /// <value><c>true</c> if this instance is checked; otherwise, <c>false</c>.</value>
        public override bool IsSelected
        {
            get
            {
                // The value is read from the view model on every get rather than cached. After
                // Dispose the view model is null, so this throws.
                return this.GetSelected();
            }

            set
            {
                this.SetSelected(value);
            }
        }

        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        /// <value>The key.</value>
        public override string Key
        {
            get
            {
                return base.Key;
            }
            set
            {
                base.Key = value;

                // The display name is resolved here and on language change, not in the
                // constructor. Until Key is set, DisplayName keeps the base value.
                this.ReloadDisplayName();
            }
        }

        /// <summary>
        /// Gets the selected.
        /// </summary>
        /// <returns><c>true</c> if the canvas style is shown.</returns>
        private bool GetSelected()
        {
            // Any style other than Grid or Page falls through to rulers. That includes enum values
            // added later. Keep this mapping in step with SetSelected.
            if (this.canvasStyleType == SFCCanvasStyleEnum.Grid)
                return this.canvasViewModel.IsShowGrid;
            else if (this.canvasStyleType == SFCCanvasStyleEnum.Page)
                return this.canvasViewModel.IsShowPageBreaks;
            else
                return this.canvasViewModel.IsShowRulers;
        }

        /// <summary>
        /// Sets the selected.
        /// </summary>
        /// <param name="state">if set to <c>true</c> [state].</param>
        private void SetSelected(bool state)
        {
            // This must use the same style-to-property mapping as GetSelected, or the check would
            // read a different setting than it writes.
            if (this.canvasStyleType == SFCCanvasStyleEnum.Grid)
                this.canvasViewModel.IsShowGrid = state;
            else if (this.canvasStyleType == SFCCanvasStyleEnum.Page)
                this.canvasViewModel.IsShowPageBreaks = state;
            else
                this.canvasViewModel.IsShowRulers = state;
        }
        /// <summary>
        /// Reloads the display name.
        /// </summary>
        private void ReloadDisplayName()
        {
            string displayName = null;

            // An empty Key skips the lookup entirely, so DisplayName stays as it was.
            if (!string.IsNullOrEmpty(this.Key))
            {
                ILanguageManager languageManager = UIFrameworkManager.LanguageManager;
                // Without a ResourceName the key is looked up on its own. Otherwise the lookup is
                // scoped to that resource.
                if (string.IsNullOrEmpty(this.ResourceName))
                {
                    displayName = languageManager.GetString(this.Key);
                }
                else
                {
                    displayName = languageManager.GetString(this.Key, this.ResourceName);
                }
            }

            // A null or empty lookup result leaves the previous DisplayName in place rather than
            // blanking the caption.
            if (!string.IsNullOrEmpty(displayName))
            {
                this.DisplayName = displayName;
            }
        }

        /// <summary>
        /// Handles the LanguageChanged event of the LanguageManager control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            this.ReloadDisplayName();
        }

        #region IDisposable Support


        /// <summary>
        /// Dispose()呼叫的實作
        /// </summary>
        /// <param name="disposing">如果應釋放受控資源則為 true，否則為 false。</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    this.canvasViewModel = null;
                }

                this.disposedValue = true;
            }
        }

        /// <summary>
        /// 解構函式。
        /// </summary>
        ~SFCCanvasStyleBarAdapterItem()
        {
            // 請勿變更這個程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 中。
            this.Dispose(false);
        }

        /// <summary>
        /// 由於新增此程式碼正確實作可處置的模式。
        /// </summary>
        /// <remarks>請勿變更這個程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 中。</remarks>
        public void Dispose()
        {
            // 請勿變更這個程式碼。請將清除程式碼放入上方的 Dispose(bool disposing) 中。
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
