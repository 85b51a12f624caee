using PelreLin.DranoVel.Product.Function.Parameter;
using PelreLin.DranoVel.UIFramework.Modules;
using PelreLin.DranoVel.UIFramework.Modules.TreeView;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Quamevik.Function.HWConfig.Parameter
{
    /// <summary>
    /// Interface of parameter setting.
    /// </summary>
    public interface IQuamevikParameterSetting : IParametersUnit, INotifyPropertyChanged
    {
        #region Interface for UI

        /// <summary>
        /// Get view for ddf parameter setting screen, it can be retreived only once.
        /// </summary>
        FrameworkElement GetView();

        #endregion Interface for UI

        #region Properties

        /// <summary>
        /// Get Device name.
        /// </summary>
        string DeviceName { get; }

        /// <summary>
        /// Get parameter groups.
        /// </summary>
        IParameterGroup[] Groups { get; }

        /// <summary>
        /// Get customer parameter group collection.
        /// </summary>
        Dictionary<string, ParameterCustomerGroup> CustomerParameterGroup { get; }

        /// <summary>
        /// Parameter group which had been selected by view binding with the property if it's changed.
        /// </summary>
        SelectedParameterGroup SelectedParameterGroup { get; }

        #endregion

        #region Method

        /// <summary>
        /// Returns a sorted list of group Ids.
        /// </summary>
        /// <returns>Return sorted list of group ids.</returns>
        List<string> GetGroupIdList();

        /// <summary>
        /// Returns a sorted list of parameter Ids by group Id of ParameterItem defined in DDF file.
        /// </summary>
        /// <param name="groupId">Group Id of parameter items to retrieve</param>
        /// <returns>Returns a sorted list of parameter Ids.</returns>
        List<string> GetParametersIdbyGroupId(string groupId);

        /// <summary>
        /// Returns to find parameter of ParameterItem by Address.
        /// </summary>
        /// <param name="parameterId">To find a collection of parameters from a set of parameters of DDF file.</param>
        /// <returns>Returns the parameter of ParameterItem.</returns>
        IParameterItem GetParameter(int parameterId);

        /// <summary>
        /// Returns to find parameter of ParameterItem by Address.
        /// </summary>
        /// <param name="address">To find a collection of parameters from a set of parameters of DDF file.</param>
        /// <returns>Returns the parameter of ParameterItem.</returns>
        IParameterItem GetParameterByAddress(int address);

        /// <summary>
        /// Returns to lookup a parameter value of ParameterItem.
        /// </summary>
        /// <param name="groupNum">Group of parameter.</param>
        /// <param name="itemNum">Item of parameter.</param>
        /// <param name="parameterValueText">Return value.</param>
        /// <returns>Returns true if is successful, otherwise false.</returns>
        bool GetValueText(int groupNum, int itemNum, out string parameterValueText);

        /// <summary>
        /// Returns to lookup a parameter value of ParameterItem.
        /// </summary>
        /// <param name="groupNum">Group of parameter.</param>
        /// <param name="itemNum">Item of parameter.</param>
        /// <param name="parameterValue">Return value.</param>
        /// <returns>Returns true if is successful, otherwise false.</returns>
        bool GetValue(int groupNum, int itemNum, out double parameterValue);


        /// <summary>
        /// Returns to lookup a parameter value of ParameterItem.
        /// </summary>
        /// <param name="parameter">Parameter item.</param>
        /// <param name="isShowResultMessage">Show result message.</param>
        /// <returns>Returns true if is successful, otherwise false.</returns>
        bool GetValue(ref IParameterItem parameter,bool isShowResultMessage = true);
       
        /// <summary>
        /// Returns to change parameter value of ParameterItem.
        /// </summary>
        /// <param name="groupNum">Group of parameter.</param>
        /// <param name="itemNum">Item of parameter.</param>
        /// <param name="parameterValueText">Change value.</param>
        /// <param name="isSelectedParameter">Input change two values. 
        /// The part for selection parameter.</param>
        /// <returns>Returns true if is successful, otherwise false.</returns>
        bool SetValue(int groupNum, int itemNum, string parameterValueText, bool isSelectedParameter = false, bool isShowResaultMessage = true);
       
        /// <summary>
        /// Returns to change parameter value of ParameterItem.
        /// </summary>
        /// <param name="parameter">Change parameter item.</param>
        /// <returns>Returns true if is successful, otherwise false.</returns>
        bool SetValue(ref IParameterItem parameter, bool isShowResultMessage = true);
       
        /// <summary>
        /// Add parameter node to tree panel.
        /// </summary>
        /// <param name="sourceNode">Tree node content.</param>
        void AppendTreeNode(ITreeNodeItem sourceNode);

        /// <summary>
        /// Append the parameter setting information to element.
        /// </summary>
        /// <param name="source">Save the setting element.</param>
        void Module_AppendXml(XElement source);

        /// <summary>
        /// This function will parser all of values (including Group, Item, and value).
        /// </summary>
        /// <param name="source">Save all of setting elements.</param>
        void Module_ParserXml(XElement source);

        #endregion Method
    }
}
