using System.Windows.Controls;

namespace PelreLin.DranoVel.Product.Function.Parameter
{
    public interface IParameterView
    {
        /// <summary>
        /// 群組分類的 tree view
        /// </summary>
        TreeView ParameterTree { get; }

        /// <summary>
        /// 指定分類的參數列表
        /// </summary>
        ParameterTable ParameterTable { get; }

        /// <summary>
        /// 其他 Customer Group 形成的參數列表
        /// </summary>
        OtherParameterTable OtherParameterTable { get; }

        /// <summary>
        /// Shows or hides the loading overlay while a long load is running.
        /// </summary>
        void SetLoadingPanel(bool isShowLoadingPanel);
    }
}
