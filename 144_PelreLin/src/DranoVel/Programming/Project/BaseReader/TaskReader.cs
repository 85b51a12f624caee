/*
 * Turns one task XML element into an IecTask. Settings such as type, flags, interval, event and
 * watchdog come from the TaskSetting child. Program POU instances come from POUInstance children,
 * resolved by name through PouManager. Priority, detect mode and documentation come from the task
 * element itself. A missing required attribute or element surfaces as a NullReferenceException,
 * and malformed numbers or booleans throw a FormatException from Convert.
 */
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.Utility.ExtensionMethod;
using PelreLin.DranoVel.Programming.Utility.Xml;
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.BaseReader
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(TaskReader))]
    public class TaskReader
    {
        public TaskReader() { }

        /// <summary>
        /// Has to be assigned before ReadTask reads a task that lists POU instances; it is used
        /// only to look up program POUs by name.
        /// </summary>
        public PouManager PouManager { get; set; }

        public virtual IecTask ReadTask(XElement taskNode)
        {
            // The Name attribute and the TaskSetting element are required; the settings are read
            // before POU instances so the instances attach to the finished task.
            string name = taskNode.Attribute(PLCopenXMLTag.Name).Value;
            IecTask taskElement = ReadTaskSetting(name, taskNode.Element(PLCopenXMLTag.TaskSetting));

            ReadPouInstance(taskElement, taskNode);

            if (taskNode.Attribute(PLCopenXMLTag.Priority) != null)
            {
                taskElement.Priority = taskNode.Attribute(PLCopenXMLTag.Priority).Value;
            }

            // An unparsable Detect value leaves the task's default in place; Enum.TryParse is
            // case-sensitive here and also accepts numeric strings.
            if (taskNode.Attribute(PLCopenXMLTag.Detect) != null && Enum.TryParse<DetectMode>(taskNode.Attribute(PLCopenXMLTag.Detect).Value, out var mode))
            {
                taskElement.Detect = mode;
            }

            if (taskNode.Element(PLCopenXMLTag.Documentation) != null)
            {
                // XElement.Value concatenates all descendant text of the Documentation element.
                taskElement.Comment = taskNode.Element(PLCopenXMLTag.Documentation).Value;
            }

            return taskElement;
        }

        private POU GetProgramPou(string name)
        {
            // Returns the first program POU for which EqualsIgnoreCase with the name holds, or
            // null when none does, and the instance is then built with a null POU.
            foreach (POU pou in PouManager.GetProgramPouList())
            {
                if (pou.Name.EqualsIgnoreCase(name))
                {
                    return pou;
                }
            }

            return null;
        }

        protected void ReadPouInstance(IecTask task, XElement taskNode)
        {
            foreach (XElement pouInstanceNode in taskNode.Elements(PLCopenXMLTag.POUInstance))
            {
                string pouName = pouInstanceNode.Attribute(PLCopenXMLTag.Name).Value;
                var pouInstance = new PouInstance(GetProgramPou(pouName), task);
                // The Active value set by the PouInstance constructor is saved and written back
                // onto the last entry of POUInstances after AddPOUInstance, so any change
                // AddPOUInstance makes to Active does not persist there.
                bool tempActive = pouInstance.Active;
                task.AddPOUInstance(pouInstance);
                task.POUInstances[task.POUInstances.Count - 1].Active = tempActive;
            }
        }

        protected IecTask ReadTaskSetting(string name, XElement taskSettingNode)
        {
            // The Type attribute is required; if it does not parse, mode keeps the zero value of
            // TaskMode.
            Enum.TryParse(taskSettingNode.Attribute(PLCopenXMLTag.Type).Value, out TaskMode mode);
            var task = new IecTask(name, mode);

            if (taskSettingNode.Attribute(PLCopenXMLTag.Active) != null)
            {
                // Convert.ToBoolean accepts only "True"/"False" in any case, so a value like "1"
                // throws FormatException; the same holds for the next two flags.
                task.Active = Convert.ToBoolean(taskSettingNode.Attribute(PLCopenXMLTag.Active).Value);
            }

            if (taskSettingNode.Attribute(PLCopenXMLTag.Redundant) != null)
            {
                task.Redundant = Convert.ToBoolean(taskSettingNode.Attribute(PLCopenXMLTag.Redundant).Value);
            }

            if (taskSettingNode.Attribute(PLCopenXMLTag.IoRefresh) != null)
            {
                task.IoRefresh = Convert.ToBoolean(taskSettingNode.Attribute(PLCopenXMLTag.IoRefresh).Value);
            }

            if (taskSettingNode.Element(PLCopenXMLTag.Interval) != null)
            {
                task.Interval = ReadInterval(taskSettingNode.Element(PLCopenXMLTag.Interval));
            }

            if (taskSettingNode.Element(PLCopenXMLTag.Event) != null)
            {
                task.TaskEvent = ReadEvent(taskSettingNode.Element(PLCopenXMLTag.Event));
            }

            if (taskSettingNode.Element(PLCopenXMLTag.WatchDog) != null)
            {
                task.WatchDog = ReadWatchDog(taskSettingNode.Element(PLCopenXMLTag.WatchDog));
            }

            return task;
        }

        /// <summary>
        /// All five attributes are required. Numbers are read with the invariant culture, as
        /// Interval writes them.
        /// </summary>
        private Interval ReadInterval(XElement intervalNode)
        {
            // DefaultValue is an integer parsed with the current culture, so "10.0" throws, while
            // Time "0.5" reads as 0.5 whatever the UI culture.
            var result = new Interval
            {
                Time = Convert.ToDouble(intervalNode.Attribute(PLCopenXMLTag.Time).Value, CultureInfo.InvariantCulture),
                TimeUnit = intervalNode.Attribute(PLCopenXMLTag.TimeUnit).Value,
                DefaultValue = Convert.ToInt32(intervalNode.Attribute(PLCopenXMLTag.DefaultValue).Value),
                RangeLower = Convert.ToDouble(intervalNode.Attribute(PLCopenXMLTag.Lower).Value, CultureInfo.InvariantCulture),
                RangeUpper = Convert.ToDouble(intervalNode.Attribute(PLCopenXMLTag.Upper).Value, CultureInfo.InvariantCulture)
            };

            return result;
        }

        private TaskEvent ReadEvent(XElement eventNode)
        {
            // Name is optional and becomes null when absent, but the Single attribute is required.
            TaskEvent result = new TaskEvent()
            {
                Name = eventNode.Attribute(PLCopenXMLTag.Name)?.Value,
                Single = eventNode.Attribute(PLCopenXMLTag.Single).Value
            };
            return result;
        }

        private WatchDog ReadWatchDog(XElement watchDogElement)
        {
            // All six attributes are required. Unlike Interval, the range bounds are integers, so
            // a lower bound of "0.5" throws FormatException.
            WatchDog result = new WatchDog
            {
                Enable = Convert.ToBoolean(watchDogElement.Attribute(PLCopenXMLTag.Enable).Value),
                Time = Convert.ToDouble(watchDogElement.Attribute(PLCopenXMLTag.Time).Value, CultureInfo.InvariantCulture),
                TimeUnit = watchDogElement.Attribute(PLCopenXMLTag.TimeUnit).Value,
                DefaultValue = Convert.ToInt32(watchDogElement.Attribute(PLCopenXMLTag.DefaultValue).Value),
                RangeLower = Convert.ToInt32(watchDogElement.Attribute(PLCopenXMLTag.Lower).Value),
                RangeUpper = Convert.ToInt32(watchDogElement.Attribute(PLCopenXMLTag.Upper).Value)
            };

            return result;
        }
    }
}
