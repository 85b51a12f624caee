namespace PelreLin.DranoVel.Product.Function.Parameter
{
    /// <summary>
    /// A user-defined group that can be edited; changes are reported through
    /// INotifyCollectionChanged so bound lists refresh.
    /// </summary>
    public interface IParameterCustomerGroup : IParameterGroup, System.Collections.Specialized.INotifyCollectionChanged, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// 用於指定 index 取出 參數的作法
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        IParameterItem GetParameterItem(int index);

        /// <summary>
        /// 新增參數進 Customer Group 的作法
        /// </summary>
        /// <param name="parameterItem"></param>
        void AddParameterItem(IParameterItem parameterItem);

        /// <summary>
        /// 插入參數進 Customer Group 的作法
        /// </summary>
        /// <param name="index"></param>
        /// <param name="parameterItem"></param>
        void InsertParameterItem(int index, IParameterItem parameterItem);

        /// <summary>
        /// 從指定的 index 位置刪除參數的作法
        /// </summary>
        /// <param name="index"></param>
        void RemoveParameterItemAt(int index);

        /// <summary>
        /// 刪除參數的作法
        /// </summary>
        /// <param name="parameterItem"></param>
        void RemoveParameterItem(IParameterItem parameterItem);
    }
}
