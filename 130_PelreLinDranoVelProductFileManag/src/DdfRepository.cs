/*
 * Keeps the registered DDF devices as two views built from the same category list read from the
 * device store: a Category collection and a DDFDeviceInfo tree in DeviceInfos.
 * GetDeviceRepositoryFromDb rebuilds both and raises DeviceInfosChanged afterwards. CategoryList
 * calls it by itself whenever its list is missing or empty.
 */
using PelreLin.DranoVel.Product.DescriptionFile;
using PelreLin.DranoVel.Product.DescriptionFile.Models;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PelreLin.DranoVel.Product.FileManager
{
    /// <summary>
    /// Ddf設備存儲庫
    /// </summary>
    public class DdfRepository : ViewModelBase, IDeviceRepository
    {
        #region ========== 屬性 ==========

        public IDeviceInfo DeviceInfos
        {
            get { return this.GetProperty(() => this.DeviceInfos); }
            private set { this.SetProperty(() => this.DeviceInfos, value); }
        }
        #endregion

        #region ========== 事件 ==========

        public event Action DeviceInfosChanged;
        #endregion

        #region ========== 變數宣告 ==========

        ObservableCollection<Category> _categoryList;

        /// <summary>
        /// 業面切換時保有資訊
        /// </summary>
        public ObservableCollection<Category> CategoryList
        {
            get
            {
                // An empty store leaves the list empty, so every read of CategoryList queries the
                // store again.
                if(this._categoryList == null || this._categoryList.Count == 0)
                {
                    this.GetDeviceRepositoryFromDb();
                }
                return this._categoryList;
            }
        }

        #endregion

        #region ========== Methods ==========

        #region ----- 公開 -----

        public void GetDeviceRepositoryFromDb()
        {
            ObservableCollection<Category> cateList = new ObservableCollection<Category>();

            // Categories are regrouped from the full device list on each call.
            List<ProdCateModel> categories = DdfManager.GetProdCates(DdfManager.GetDevices().ToList()).ToList();

            foreach (var c in categories)
            {
                Category cate = new Category(c);
                cateList.Add(cate);
            }

            this._categoryList = cateList;
            this.DeviceInfos = new DDFDeviceInfo(categories);

            // Raised only after both views are replaced, so handlers see the new list and tree
            // together.
            this.DeviceInfosChanged?.Invoke();
        }
        #endregion


        #endregion
    }
}
