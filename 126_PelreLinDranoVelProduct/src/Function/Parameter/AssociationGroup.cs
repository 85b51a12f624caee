namespace PelreLin.DranoVel.Product.Function.Parameter
{
    using System;
    using System.Collections.Generic;
    using PelreLin.DranoVel.Product.DescriptionFile;
    using PelreLin.DranoVel.UIFramework.Mvvm;

    /// <summary>
    /// 關聯性的參數資訊
    /// </summary>
    public class AssociationGroup : NotifyPropertyChangedModel, IAssociationGroup, IDisposable
    {
        #region Member

        private bool disposedValue;

        #endregion

        #region Property 

        /// <summary>
        /// 取得或設立參數1的ID
        /// </summary>
        public string SrcParamNo
        {
            get;
            set;
        }

        /// <summary>
        /// 取得或設立參數1的是否為Bit類型
        /// </summary>
        public string SrcBitNo
        {
            get;
            set;
        }

        /// <summary>
        /// 取得或設立參數1的檢查條件字串//VR supports two values that can produce an unbroken range.
        /// </summary>
        public string SrcValueText1
        {
            get;
            set;
        }

        /// <summary>
        /// 取得或設立參數2的檢查條件字串 // VR supports two values that can produce an unbroken range.
        /// </summary>
        public string SrcValueText2
        {
            get;
            set;
        }

        /// <summary>
        /// 取得或設立檢查條件為何 (比較檢查的使用可參考 IEC 61131-3. Low &lt; Used for Drive DI display rule etc.)
        /// </summary>
        public string DstValueText
        {
            get;
            set;
        }

        /// <summary>
        /// 取得或設立檢查條件為何 (比較檢查的使用可參考 IEC 61131-3. Low &lt; Used for Drive DI display rule etc.)
        /// </summary>
        public AssociationCondition Condition
        {
            get;
            set;
        }

        /// <summary>
        /// <para>設定關聯性時UI的呈現方式</para> 
        /// <para>例如： 馬達選擇時，顯示Listbox或Textbox數字輸入</para> 
        /// </summary>
        public AssociationControl Control
        {
            get;
            set;
        }

        /// <summary>
        /// <para>取得或設立COMBOX的分群資料</para> 
        /// <para>例如： 馬達選擇時，分屬50個群組</para> 
        /// </summary>
        public string ComboGrpNo
        {
            get;
            set;
        }

        /// <summary>
        /// 關聯性的條件項目成員列表
        /// The VALUE attribute is required if the RANGE attribute is not present.
        /// </summary>

        public List<IAssociationItem> AssociationItemsList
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
            // The guard makes a second call, or the finalizer after Dispose, do nothing. The
            // properties are cleared whether or not disposing is true, since that argument is
            // never read.
            if (!this.disposedValue)
            {
                this.SrcParamNo = null;
                this.SrcBitNo = null;
                this.SrcValueText1 = null;
                this.SrcValueText2 = null;
                this.DstValueText = null;
                this.AssociationItemsList = null;

                this.disposedValue = true;
            }
        }

        /////// <summary>
        /////// 資源析構式，需要處理Unmanaged resources. 
        /////// </summary>
        ~AssociationGroup()
        {
            // Runs Dispose(false). Dispose() leaves the object on the finalization queue, so this
            // still runs later and finds disposedValue already set.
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
