namespace PelreLin.DranoVel.Programming.Project.UI.Module.GraphEditor
{
    using PelreLin.DranoVel.UIFramework.Modules.Bar;
    using System;

    /// <summary>
    /// SFC Canvas check item BarGroupItem
    /// </summary>
    /// <seealso cref="BarGroupItem" />
    /// <seealso cref="System.IDisposable" />
    public class SFCCanvasCheckItemBarAdapterItem : BarGroupItem, IDisposable
    {
        /// <summary>
        /// The get select function
        /// </summary>
        private Func<bool> getSelectFunc;
        /// <summary>
        /// The set select function
        /// </summary>
        private Action<bool> setSelectFunc;

        #region IDisposable

        /// <summary>
        /// To detect redundant calls
        /// </summary>
        private bool disposedValue;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="SFCCanvasCheckItemBarAdapterItem"/> class.
        /// </summary>
        /// <param name="getSelectFunc">The get select function.</param>
        /// <param name="setSelectFunc">The set select function.</param>
        public SFCCanvasCheckItemBarAdapterItem(Func<bool> getSelectFunc,Action<bool> setSelectFunc) : base(-1)
        {
            // Either callback may be null. IsSelected then reads false or ignores the write
            // instead of throwing.
            this.getSelectFunc = getSelectFunc;
            this.setSelectFunc = setSelectFunc;
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is selected.
        /// </summary>
        /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
        public override bool IsSelected
        {
            get
            {
                // A missing getter, including after Dispose, reports unchecked.
                return this.getSelectFunc?.Invoke() ?? false;
            }

            set
            {
                // With no setter the value is dropped, so the next get can still return the old
                // state.
                this.setSelectFunc?.Invoke(value);
            }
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
                    // Once these are cleared, IsSelected reads false and ignores writes rather
                    // than throwing.
                    this.getSelectFunc = null;
                    this.setSelectFunc = null;
                }

                this.disposedValue = true;
            }
        }

        /// <summary>
        /// 解構函式。
        /// </summary>
        ~SFCCanvasCheckItemBarAdapterItem()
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
