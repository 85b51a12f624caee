/*
 * Applies a task XML section to a TaskManager whose tasks already exist, using each node's T_ID as
 * a zero-based index into TaskList. One pass sets each task's Active flag. A second pass attaches
 * program POUs, named by the child elements, to the task as POU instances. That pass looks POUs up
 * in pouManager, so those POUs must already be registered. When T_ID is past the end of the list,
 * the activation pass skips the node, and the instance pass places its POUs on task 10 and logs a
 * warning.
 */
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Modules.ErrorList;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Converter.ISP
{
    /// <summary>
    /// The class is exported under its own type, so MEF importers resolve it through the TaskParser
    /// contract.
    /// </summary>
    [Export(typeof(TaskParser))]
    public class TaskParser
    {
        public TaskParser() { }

        public void ParsingTasks(XElement tasksElement, TaskManager taskManager)
        {
            // Each child element describes one task.
            foreach (var node in tasksElement.Elements())
                ParsingTask(node, taskManager);
        }

        public void ParsingPOUInstances(XElement tasksElement, TaskManager taskManager, PouManager pouManager)
        {
            foreach (var node in tasksElement.Elements())
                ParsingPOUInstance(node, taskManager, pouManager);
        }

        private void ParsingTask(XElement taskNode, TaskManager taskManager)
        {
            int innerId = Convert.ToInt32(taskNode.Attribute("T_ID").Value);
            if (innerId < taskManager.TaskList.Count)
            {
                // Convert.ToBoolean accepts "True" or "False" in any case and throws on text such
                // as "1".
                taskManager.TaskList[innerId].Active = Convert.ToBoolean(taskNode.Attribute("T_ACT").Value);
            }
        }

        private void ParsingPOUInstance(XElement taskNode, TaskManager taskManager, PouManager pouManager)
        {
            int innerId = Convert.ToInt32(taskNode.Attribute("T_ID").Value);
            if (innerId < taskManager.TaskList.Count)
            {
                var targetTask = taskManager.TaskList[innerId];


                // The text of each child element is a program POU name, and names that pouManager
                // cannot find are skipped without any message.
                foreach (var node in taskNode.Elements())
                {
                    POU targetPOU;
                    if (pouManager.TryGetProgramPouByName(node.Value, out targetPOU))
                    {
                        var active = targetPOU.Active;
                        var newPouInstance = new PouInstance(targetPOU, targetTask);
                        targetTask.AddPOUInstance(new PouInstance(targetPOU, targetTask));
                        // The instance added last sits at index Count - 1, and it receives the
                        // POU's Active flag.
                        targetTask.POUInstances[targetTask.POUInstances.Count - 1].Active = active;
                        // SingleOrDefault throws if two unassigned entries wrap the same POU, and
                        // returns null when none does, in which case no entry is marked as
                        // assigned.
                        var assignedPou = taskManager.UnassignedPOUList.Where(x => x.POUBase == targetPOU).SingleOrDefault();
                        if (assignedPou != null)
                        {
                            assignedPou.IsAssigned = true;
                        }
                    }
                }
            }
            else
            {
                // For example, with 11 tasks a T_ID of 12 sends its POUs to TaskList[10].
                var targetTask = taskManager.TaskList[10];                
                foreach (var node in taskNode.Elements())
                {
                    POU targetPOU;
                    if (pouManager.TryGetProgramPouByName(node.Value, out targetPOU))
                    {
                        var active = targetPOU.Active;
                        var newPouInstance = new PouInstance(targetPOU, targetTask);
                        targetTask.AddPOUInstance(new PouInstance(targetPOU, targetTask));
                        targetTask.POUInstances[targetTask.POUInstances.Count - 1].Active = active;
                        var assignedPou = taskManager.UnassignedPOUList.Where(x => x.POUBase == targetPOU).SingleOrDefault();
                        if (assignedPou != null)
                        {
                            assignedPou.IsAssigned = true;
                        }
                        // One warning is added for each POU that is moved, not one for each task.
                        string errorMessage = targetPOU.Name + ": Due to the task number is not support in current version, " +
                            "migration process will automatically assign the POU to task number 10. " +
                            "Please confirm the task assignment.";
                        UIFrameworkManager.ErrorListManager.AddItem(ErrorListType.Build, ErrorListItemType.Warning, errorMessage, targetPOU.Name, string.Empty, string.Empty);
                    }
                }
            }
        }
    }
}
