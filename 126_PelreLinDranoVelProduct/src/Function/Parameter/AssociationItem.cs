namespace PelreLin.DranoVel.Product.Function.Parameter
{
    using System;
    using PelreLin.DranoVel.UIFramework.Mvvm;

    /// <summary>
    /// 關聯性所使用條件列表中的一項資訊。(例如：Drive的Device selection中的marble time等，就屬關聯性條件項目)
    /// </summary>
    public class AssociationItem: NotifyPropertyChangedModel , IAssociationItem, IDisposable
    {
        #region Member 

        private bool disposedValue;

        /// <summary>
        /// 取得或設定參考的COMBOX群組
        /// </summary>
        public string DstGroupNo
        {
            get;
            set;
        }

        /// <summary>
        /// 取得或設定參考的參數ID
        /// </summary>
        public string DstParamNo
        {
            get;
            set;
        }

        /// <summary>
        /// 取得或設定參考的參數Bit ID
        /// </summary>
        public string DstBitNo
        {
            get;
            set;
        }
        #endregion


        #region IDisposable Support

        /// <summary>
        /// 資源首碼
        /// </summary>
        /// <param name="disposing">指定是否要處理不調用corss應用程式模型的Managed 物件做處理</param>
        protected virtual void Dispose(bool disposing)
        {
            // Clears the three references once. Later calls, including the finalizer's, see
            // disposedValue and return. disposing is not read, so both paths clear the same way.
            if (!this.disposedValue)
            {
                this.DstBitNo = null;
                this.DstGroupNo = null;
                this.DstParamNo = null;

                this.disposedValue = true;
            }
        }

        /////// <summary>
        /////// 資源析構式，需要處理Unmanaged resources. 
        /////// </summary>
        ~AssociationItem()
        {
            // Still runs after Dispose(), where it then does nothing.
            this.Dispose(false);
        }

        /// <summary>
        /// 加入這個程式碼的目的在正確地實作可處置的模式. 
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            this.Dispose(true);
        }
        #endregion
    }
}
