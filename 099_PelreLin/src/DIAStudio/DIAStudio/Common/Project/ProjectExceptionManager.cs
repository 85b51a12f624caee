/*
 * Collects exceptions raised while opening a project, grouped by a source string. Callers can test
 * whether any were recorded, build a readable message, write them to the log and clear them with
 * Reset. A sticky flag records whether any caller asked for detailed display. The MEF attributes
 * export one shared instance per container, so every importer sees the same collection.
 */
using PelreLin.DranoVel.IO;
using PelreLin.DIAStudio.Interface;
using PelreLin.DIAStudio.IO;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace PelreLin.DIAStudio.DIAStudio.Common.Project
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [Export(typeof(IProjectExceptionManager))]
    public class ProjectExceptionManager : IProjectExceptionManager
    {
        /// <summary>
        /// Maps each source string to its exceptions in the order they were added; keys are never
        /// null or empty.
        /// </summary>
        private Dictionary<string, List<Exception>> items;

        private bool bIsShowDetailException;

        public bool HasOpenProjectException
        {
            get
            {
                return this.items.Count > 0;
            }
        }
        public ProjectExceptionManager()
        {
            this.items = new Dictionary<string, List<Exception>>();
        }

        public string GetDetailExceptionMsg()
        {
            string errorMsg = "";
            foreach (KeyValuePair<string, List<Exception>> pair in this.items)
            {
                foreach (Exception item in pair.Value)
                {
                    // Each exception becomes one line of the form "source message"; for example,
                    // source "a.xml" with message "bad tag" gives "a.xml bad tag".
                    errorMsg += pair.Key + " " + item.Message;
                    errorMsg += "\n";
                }
            }
            return errorMsg;
        }

        public bool IsShowDetailException()
        {
            return this.bIsShowDetailException;
        }

        public void AddException(string source, Exception e, bool bIsShowDetailException = false)
        {
            // The flag is only ever raised here; a later call with false does not clear it, and
            // only Reset does.
            if (bIsShowDetailException)
            {
                this.bIsShowDetailException = true;
            }
            // A null or empty source means the exception is dropped without being recorded.
            if (!string.IsNullOrEmpty(source))
            {
                List<Exception> list = null;
                if (!this.items.ContainsKey(source))
                {
                    list = new List<Exception>();
                    list.Add(e);
                    this.items.Add(source, list);
                    return;
                }

                if (this.items.TryGetValue(source, out list))
                {
                    list.Add(e);
                    this.items[source] = list;
                }
            }
        }

        /// <summary>
        /// 將例外錯誤資訊寫入LOG。
        /// </summary>
        public void SaveExceptionToLog()
        {
            foreach (KeyValuePair<string, List<Exception>> pair in this.items)
            {
                foreach (Exception item in pair.Value)
                {
                    LogService.Error(pair.Key + " " + item.Message, item);
                }
            }
        }

        public void Reset()
        {
            this.items.Clear();
            this.bIsShowDetailException = false;
        }
    }
}
