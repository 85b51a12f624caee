/*
 * Builds an IecTask from a PLCopen XML task element. The base reader's ReadTaskSetting creates the
 * task from the name and the TaskSetting child, and ReadPouInstance adds its instances. Optional
 * priority, detect mode and documentation are then copied onto the task. For Freewheeling and
 * Initial tasks it also removes one earlier task of the same type from the shared task manager's
 * list.
 */
namespace PelreLin.DranoVel.Quamevik.Function.Programming
{
    #region Using Directives
    using PelreLin.DranoVel.Programming.Project.BaseReader;
    using PelreLin.DranoVel.Programming.Project.Instance;
    using PelreLin.DranoVel.Programming.Utility.Xml;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    #endregion

    /// <summary>
    /// Provides a class to read QUAMEVIK TaskReader.
    /// </summary>
    public class QuamevikTaskReader : TaskReader
    {
        /// <summary>
        /// Held from the constructor; RemoveRepeatItem edits its TaskList, which is owned by the
        /// task manager rather than this reader.
        /// </summary>
        private TaskManager taskManager;



        /// <summary>
        /// QUAMEVIK TaskReader Constructs
        /// </summary>
        /// <param name="taskManager">The task manager.</param>
        public QuamevikTaskReader(TaskManager taskManager)
        {
            this.taskManager = taskManager;
        }

        /// <summary>
        /// Reads the task.
        /// </summary>
        /// <param name="taskNode">The task node.</param>
        /// <returns>task list.</returns>
        public override IecTask ReadTask(XElement taskNode)
        {
            // Name is required: XElement.Attribute returns null when the attribute is absent, so
            // reading .Value would throw.
            string taskName = taskNode.Attribute(PLCopenXMLTag.Name).Value;
            IecTask task = this.ReadTaskSetting(taskName, taskNode.Element(PLCopenXMLTag.TaskSetting));
            this.ReadPouInstance(task, taskNode);

            if (taskNode.Attribute(PLCopenXMLTag.Priority) != null)
            {
                task.Priority = taskNode.Attribute(PLCopenXMLTag.Priority).Value;
            }

            if (taskNode.Attribute(PLCopenXMLTag.Detect) != null)
            {
                DetectMode detect;
                // Enum.TryParse is case-sensitive in this overload; an unrecognized value leaves
                // Detect as ReadTaskSetting produced it.
                if (Enum.TryParse(taskNode.Attribute(PLCopenXMLTag.Detect).Value, out detect))
                {
                    task.Detect = detect;
                }
            }

            if (taskNode.Element(PLCopenXMLTag.Documentation) != null)
            {
                task.Comment = taskNode.Element(PLCopenXMLTag.Documentation).Value;
            }

            // Only these two modes touch the task list; tasks of any other type are returned
            // without changing it.
            if (task.Type == TaskMode.Freewheeling || task.Type == TaskMode.Initial)
            {
                this.RemoveRepeatItem(task.Type);
            }

            return task;
        }

        /// <summary>
        /// Removes the repeat item.
        /// </summary>
        /// <param name="selectType">Type of the select.</param>
        private void RemoveRepeatItem(TaskMode selectType)
        {
            IEnumerable<IecTask> findItem;
            // Lazy query over TaskList, evaluated once by Count and again by First.
            findItem = this.taskManager.TaskList.Where(stu => stu.Type == selectType);
            if (findItem.Count() > 0)
            {
                // Removes just the first match, so if the list held two earlier tasks of this
                // type, one of them remains.
                this.taskManager.TaskList.Remove(findItem.First());
            }
        }
    }
}
