/*
 * Holds a map from logic command names to their BaseType and hands out the names as a list. MEF
 * exports it as a shared part, so one container gives every importer the same instance. The name
 * list is built on the first GetLogicCommandNameList call and then cached.
 */
using PelreLin.DranoVel.Tag.Type;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace PelreLin.DranoVel.Programming.Library.Operator
{
    #region Class LogicCommandManager

    /// <summary>
    /// 邏輯命令管理
    /// </summary>
    [Export(typeof(LogicCommandManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LogicCommandManager
    {
        #region Members

        /// <summary>
        /// 邏輯命令名稱
        /// </summary>
        private List<string> logicCommandNames = null;
        #endregion

        #region Properties

        /// <summary>
        /// 邏輯命令對應類型
        /// </summary>
        public Dictionary<string, BaseType> LogicCmdToTypes { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public LogicCommandManager(Dictionary<string, BaseType> logicCmdToTypes=null)
        {
            // A null map is allowed and yields an empty name list.
            LogicCmdToTypes = logicCmdToTypes;
        }
        #endregion

        #region Method
        /// <summary>
        /// 取得邏輯命令清單
        /// </summary>
        /// <returns></returns>
        public List<string> GetLogicCommandNameList()
        {
            // The list is built only once. Later changes to LogicCmdToTypes, including setting it
            // after a first call made with a null map, do not show up in the returned list, which
            // is the cached list itself.
            if (logicCommandNames == null)
            {
                logicCommandNames = new List<string>();
                if (LogicCmdToTypes != null)
                {
                    foreach (var nameKVP in LogicCmdToTypes)
                    {
                        logicCommandNames.Add(nameKVP.Key.ToString());
                    }
                }
            }
            return logicCommandNames;
        }
        #endregion
    }
    #endregion
}
