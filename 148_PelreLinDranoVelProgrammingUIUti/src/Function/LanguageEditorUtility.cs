/*
 * Decides whether a POU's editor may be monitored or debugged, based on the POU's type and on
 * whether the project's task manager reports the POU as compiled. It also tells library function
 * blocks apart from other POUs. IsEditorMonitorable and IsEditorDebugable both use the private
 * IsActivePou check for PROGRAM and Module POUs. Two further helpers prepare data for display: one
 * groups tasks into three priority bands, and the other builds index strings for arrays of one to
 * three dimensions. All methods are static and keep no state.
 */
using PelreLin.DranoVel.Programming.Project;
using PelreLin.DranoVel.Programming.Project.Type;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Tag.Type;
using System.Collections.Concurrent;

namespace PelreLin.DranoVel.Programming.UI.Utility.Function
{
    /// <summary>
    /// 语言编辑器实用工具类
    /// </summary>
    public class LanguageEditorUtility
    {
        /// <summary>
        /// 当前编辑器是否可监控
        /// </summary>
        /// <param name="project">当前工程</param>
        /// <param name="pou">当前编辑器的POU</param>
        /// <param name="isFbInstance">是否为FB实例</param>
        /// <returns></returns>
        public static bool IsEditorMonitorable(ProgrammingProject project, POU pou, bool isFbInstance, string sfcElementName = " ", string sfcElementType = " ")
        {
            // pou must be non-null because its PouType is read at once; a POU type other than
            // PROGRAM, FUNCTION_BLOCK or Module gives false.
            if (pou.PouType == PouType.PROGRAM)
            {
                return IsActivePou(project, pou.Name);
            }
            else if (pou.PouType == PouType.FUNCTION_BLOCK)
            {
                // For a function block only the caller's flag decides; the project is not
                // consulted.
                return isFbInstance;
            }
            else if (pou.PouType == PouType.Module)
            {
                return IsActivePou(project, pou.Name);
            }
            return false;
        }

        public static bool IsEditorDebugable(ProgrammingProject project, POU pou, string sfcElementName = " ", string sfcElementType = " ")
        {
            if (pou.PouType == PouType.PROGRAM)
            {
                return IsActivePou(project, pou.Name);
            }
            else if (pou.PouType == PouType.FUNCTION_BLOCK)
            {
                // Function blocks are debuggable in every case, whereas monitoring them needs the
                // instance flag.
                return true;
            }
            else if (pou.PouType == PouType.Module)
            {
                // A Module that no task compiles is still debuggable when the POU manager finds a
                // function block under the same name; the found POU itself is discarded.
                if (IsActivePou(project, pou.Name))
                {
                    return true;
                }
                else
                {
                    // 宏中是否有FB的实例
                    if (project.PouManager.TryGetFbPouByName(pou.Name, out var _))
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// True only for a non-null FUNCTION_BLOCK whose NameSpace is not null, empty or
        /// whitespace.
        /// </summary>
        public static bool IsLibFbPou(POU pou)
        {
            if (pou == null)
            {
                return false;
            }
            return pou.PouType == PouType.FUNCTION_BLOCK && !string.IsNullOrWhiteSpace(pou.NameSpace);
        }
        private static bool IsActivePou(ProgrammingProject project, string pouName)
        {
            var isActivePou = false;
            // A null project, a blank name or a missing TaskManager all yield false rather than an
            // exception.
            if (project != null)
            {
                if (!string.IsNullOrWhiteSpace(pouName))
                {
                    isActivePou = project?.TaskManager?.IsPouBeCompiled(pouName) ?? false;
                }
            }
            return isActivePou;
        }


        /// <summary>
        /// 获取排序(1.OB任务 2.周期任务 3.事件任务)后的任务列表
        /// </summary>
        /// <param name="taskList"></param>
        /// <returns></returns>
        public static ObservableCollection<IecTask> GetAsSortedTask(ObservableCollection<IecTask> taskList)
        {
            // A null or empty list is returned as the same instance; otherwise a new collection is
            // built.
            ObservableCollection<IecTask> newTaskList = taskList;
            if (taskList != null && taskList.Any())
            {
                List<IecTask> ObList = new List<IecTask>();
                List<IecTask> PeriodicTaskList = new List<IecTask>();
                List<IecTask> EventTaskList = new List<IecTask>();

                foreach (var item in taskList)
                {
                    // Priority is a string, so a task whose value does not parse as an int, or
                    // parses to 464 through 499, matches no band and is left out of the result.
                    if (int.TryParse(item.Priority, out var priority))
                    {
                        if (priority <= 431)
                        {
                            ObList.Add(item);
                        }
                        else if (priority >= 432 && priority <= 463)
                        {
                            PeriodicTaskList.Add(item);
                        }
                        else if (priority >= 500)
                        {
                            EventTaskList.Add(item);
                        }
                    }
                }

                // Concat keeps input order inside each band, so tasks are grouped rather than
                // sorted: priorities 500, 10, 440, 5 come out as 10, 5, 440, 500.
                newTaskList = new ObservableCollection<IecTask>(ObList.Concat(PeriodicTaskList).Concat(EventTaskList));
            }
            return newTaskList;
        }



        /// <summary>
        /// 获取数组的索引列表
        /// </summary>
        /// <param name="arrayType"></param>
        /// <returns></returns>
        public static IEnumerable<string> GetArrayIndexList(ArrayType arrayType)
        {
            // A null arrayType, or one with zero or more than three dimensions, returns an empty
            // list.
            var indexList = new List<string>();
            if (arrayType != null)
            {
                List<IEnumerable<string>> dimensionIndexList = new List<IEnumerable<string>>();
                foreach (var dimension in arrayType.DimensionList)
                {
                    dimensionIndexList.Add(dimension.GetIndexList());
                }

                if (dimensionIndexList.Count == 1)
                {
                    // With one dimension each index is simply wrapped in brackets, for example 3
                    // becomes [3].
                    indexList.AddRange(dimensionIndexList.FirstOrDefault().Select(x => $"[{x}]"));
                }
                else if (dimensionIndexList.Count == 2)
                {
                    // The last dimension varies fastest: if the first dimension yields 0 and 1 and
                    // the second yields 0 to 2, the result is [0,0], [0,1], [0,2], [1,0], [1,1],
                    // [1,2].
                    foreach (var rowItem in dimensionIndexList.ElementAt(0))
                    {
                        foreach (var colItem in dimensionIndexList.ElementAt(1))
                        {
                            indexList.Add($"[{rowItem},{colItem}]");
                        }
                    }
                }
                else if (dimensionIndexList.Count == 3)
                {
                    foreach (var rowItem in dimensionIndexList.ElementAt(0))
                    {
                        foreach (var colItem in dimensionIndexList.ElementAt(1))
                        {
                            foreach (var levelItem in dimensionIndexList.ElementAt(2))
                            {
                                indexList.Add($"[{rowItem},{colItem},{levelItem}]");
                            }
                        }
                    }
                }
            }
            return indexList;
        }
    }
}
