/*
 * Loads task definitions from a per-device XML file chosen by culture, turns each root child
 * element into an IecTask through the injected TaskReader, and adds them to a TaskManager.
 * LoadTaskFile has to run first, because it stores the directory and device name that
 * TryGetTaskFilePath uses to build every later path. Until a directory is stored, the
 * culture-based methods return false or do nothing. After loading, callers can do one of three
 * things: rewrite names, events and comments in place for another language, insert tasks whose
 * priority is missing, or check whether the loaded tasks match a given culture's file.
 */
using PelreLin.DranoVel.Programming.Project.Instance;
using PelreLin.DranoVel.Programming.Utility.Xml;
using PelreLin.DranoVel.UIFramework;
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

namespace PelreLin.DranoVel.Programming.Project.BaseReader
{
    /// <summary>
    /// NonShared gives each import its own instance, so the directory and device state below is
    /// never shared between consumers.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [Export(typeof(TaskFileReader))]
    public class TaskFileReader
    {
        private TaskReader taskReader;
        /// <summary>
        /// Set by LoadTaskFile; while null or empty, TryGetTaskFilePath returns false.
        /// </summary>
        private string fileDirectory;
        private string deviceName;

        [ImportingConstructor]
        public TaskFileReader(TaskReader taskReader)
        {
            this.taskReader = taskReader;
        }

        public void LoadTaskFile(TaskManager taskManager, string fileDirectory, string deviceName)
        {
            XDocument doc = null;
            this.fileDirectory = fileDirectory;

            // Both fields are stored before the load is tried, so later culture lookups still
            // target this device even if this load fails.
            try
            {
                this.deviceName = deviceName;
                // The first load always uses the English file, for example deviceName "D1" gives
                // D1\D1_TSK_ENG.xml under fileDirectory.
                doc = XDocument.Load(Path.Combine(fileDirectory, deviceName, deviceName + "_TSK_ENG.xml"));
            }
            catch (ArgumentNullException e)
            {
                // Only these three exception types are caught; each is logged to the console and
                // no tasks are added, while other load errors propagate.
                Console.WriteLine(e.Message);
                return;
            }
            catch (SecurityException e)
            {
                Console.WriteLine(e.Message);
                return;
            }
            catch (FileNotFoundException e)
            {
                Console.WriteLine(e.Message);
                return;
            }

            LoadTaskXML(taskManager, doc);
        }

        public void LoadTaskXML(TaskManager taskManager, XDocument doc)
        {
            // Each direct child of the root is one task, added in document order.
            foreach (XElement task in doc.Root.Elements())
            {
                taskManager.AddTask(taskReader.ReadTask(task));
            }
        }

        public void ReloadTaskXMLByCulture(TaskManager taskManager, CultureInfo cultureInfo)
        {
            // Does nothing before LoadTaskFile has stored a directory.
            if (!string.IsNullOrEmpty(fileDirectory) && TryGetTaskFilePath(cultureInfo, out var path))
            {
                ReloadTaskFile(taskManager, path);
            }
        }

        public virtual bool TryGetTaskXDocument(out XDocument result)
        {
            result = null;

            try
            {
                // Any exception from the path lookup or the load is swallowed and reported as
                // false.
                if (TryGetTaskFilePath(UIFrameworkManager.LanguageManager.CurrentCulture, out var path))
                {
                    result = XDocument.Load(path);
                    return true;
                }
            }
            catch
            {
                // do nothing
            }

            return false;
        }


        public bool TryGetTaskFilePath(CultureInfo cultureInfo, out string result)
        {
            result = null;
            if (!string.IsNullOrEmpty(fileDirectory))
            {
                // Exact culture-name match: "zh-TW" selects CHT, "zh-CN" selects CHS, and any
                // other name, such as "zh-HK" or "en-US", falls back to ENG. Returns true without
                // checking that the file exists.
                if (cultureInfo.Name == "zh-TW")
                {
                    result = Path.Combine(fileDirectory, deviceName, deviceName + "_TSK_CHT.xml");
                }
                else if (cultureInfo.Name == "zh-CN")
                {
                    result = Path.Combine(fileDirectory, deviceName, deviceName + "_TSK_CHS.xml");
                }
                else
                {
                    result = Path.Combine(fileDirectory, deviceName, deviceName + "_TSK_ENG.xml");
                }

                return true;
            }

            return false;
        }

        public async Task<bool> CheckTaskCultureSynced(TaskManager taskManager, CultureInfo cultureInfo)
        {
            try
            {
                if (TryGetTaskFilePath(cultureInfo, out var path))
                {
                    var settings = new XmlReaderSettings() { Async = true };
                    using (XmlReader reader = XmlReader.Create(path, settings))
                    {
                        // Scans forward for Task elements with attributes. Elements whose priority
                        // differs from the manager's first task are skipped. The first one with
                        // equal priority decides: the same name returns true, a different name
                        // stops the scan with false. For example, a first task with priority "1"
                        // named "Main" against priority="1" name="Principal" gives false. Any read
                        // error also yields false.
                        while (await reader.ReadAsync())
                        {
                            if (reader.NodeType == XmlNodeType.Element && reader.Name == PLCopenXMLTag.Task && reader.HasAttributes)
                            {
                                var firstTask = taskManager.TaskList.FirstOrDefault();
                                if (firstTask?.Priority == reader.GetAttribute(PLCopenXMLTag.Priority))
                                {
                                    if (firstTask?.Name == reader.GetAttribute(PLCopenXMLTag.Name))
                                    {
                                        return true;
                                    }

                                    break;
                                }
                            }
                        }

                    }
                }
            }
            catch
            {
                // do nothing
            }

            return false;
        }

        private void ReloadTaskFile(TaskManager taskManager, string filePath)
        {
            XDocument doc = null;

            try
            {
                // Same error handling as LoadTaskFile: these three failures are only logged and
                // the manager is left unchanged.
                doc = XDocument.Load(filePath);
            }
            catch (ArgumentNullException e)
            {
                Console.WriteLine(e.Message);
                return;
            }
            catch (SecurityException e)
            {
                Console.WriteLine(e.Message);
                return;
            }
            catch (FileNotFoundException e)
            {
                Console.WriteLine(e.Message);
                return;
            }

            ReloadTaskXML(taskManager, doc);
        }

        public void SyncWithTaskXML(TaskManager taskManager)
        {
            // Reads the current UI culture's file. A task is inserted at its file index i when its
            // priority is not the empty string and no existing task has it. For example, file
            // priorities "1","2","3" against existing "1","3" insert task "2" at index 1.
            if (TryGetTaskXDocument(out var doc))
            {
                var taskNodeList = doc.Root.Elements().ToList();
                for (int i = 0; i < taskNodeList.Count; i++)
                {
                    var tempTask = taskReader.ReadTask(taskNodeList[i]);
                    if(tempTask.Priority != "" && !taskManager.TaskList.Any(t => t.Priority == tempTask.Priority))
                    {
                        taskManager.InsertTask(i, tempTask);
                    }
                }
            }
        }

        /// <summary>
        /// Pairs tasks with file elements by index, so the file needs at least as many task
        /// elements as the manager holds; extra elements are ignored.
        /// </summary>
        private void ReloadTaskXML(TaskManager taskManager, XDocument doc)
        {
            var taskNodeList = doc.Root.Elements().ToList();
            for (int i = 0; i < taskManager.TaskList.Count; ++i)
            {
                // The full task is parsed, but only Name, TaskEvent and Comment are copied;
                // priority, settings and POU instances of the existing task are kept.
                IecTask task = taskReader.ReadTask(taskNodeList[i]);
                taskManager.TaskList[i].Name = task.Name;
                taskManager.TaskList[i].TaskEvent = task.TaskEvent;
                taskManager.TaskList[i].Comment = task.Comment;
            }
        }
    }
}
