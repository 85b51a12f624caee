using PelreLin.DranoVel.Product.DDF;
using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System;
using System.Windows;

namespace PelreLin.DranoVel.Tc.Function.Parameter
{
    /// <summary>
    /// Parameter table for a device, looked up by id or by Modbus address.
    /// </summary>
    public interface ITcParameterSetting : IDisposable
    {
        /// <summary>
        /// Gives the WPF view that displays the parameter table.
        /// </summary>
        FrameworkElement GetView();

        /// <summary>
        /// Get the specific parameter by parameterId.
        /// Returns null if not exists.
        /// </summary>
        IParameterItem GetParameter(int parameterId);

        /// <summary>
        /// Get the specific parameter by address.
        /// Returns null if not exists.
        /// </summary>
        IParameterItem GetParameterByAddress(int address);

        /// <summary>
        /// 用於查詢小數點的參數
        /// </summary>
        IParameterItem GetDotNumberParameter();

        /// <summary>
        /// When function is loading, then call this method to append into tree view.
        /// </summary>
        void AppendTreeNode(ITreeNodeItem sourceNode);
    }
}
