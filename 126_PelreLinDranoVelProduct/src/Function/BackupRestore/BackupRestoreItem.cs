/*
 * A tree node for a backup/restore selection list, whose tri-state IsSelected is kept consistent
 * in both directions. Setting a node's IsSelected makes its parent recount its children, which can
 * climb further up. A true or false value is also pushed down to every child, and each child's
 * change then spreads to its own children. A private flag on each child stops that push from
 * bouncing back to the parent. Failures in the selection logic are logged through the static error
 * writer rather than thrown.
 */
using PelreLin.DranoVel.Product.Device;
using PelreLin.DranoVel.UIFramework.Mvvm;
using System;
using System.Collections.Generic;
using System.Reflection;
using PelreLin.DranoVel.IO;
using System.Diagnostics;

namespace PelreLin.DranoVel.Product.Function.BackupRestore
{
    public class BackupRestoreItem:NotifyPropertyChangedModel,IDisposable
    {
        public const string ERROR_TITLE_NAME = "[BackupRestoreItem]";
        /// <summary>
        /// Set on a child only while its parent is copying its own value down, so the child's
        /// change handler skips asking the parent to recount.
        /// </summary>
        private bool isSetByParent;
        /// <summary>
        /// Three states: true, false, or null for a parent whose children are mixed; setting it
        /// runs OnIsSelectedChanged.
        /// </summary>
        public bool? IsSelected
        {
            get { return GetProperty(()=>this.IsSelected); }
            set { SetProperty(()=>this.IsSelected,value,OnIsSelectedChanged); }
        }
        public string Name
        {
            get { return GetProperty(() => this.Name); }
            set { SetProperty(() => this.Name, value); }
        }

        public ResultStatus ResultStatus
        {
            get { return GetProperty(() => this.ResultStatus); }
            set { SetProperty(() => this.ResultStatus, value); }
        }

        public string Description
        {
            get { return GetProperty(() => this.Description); }
            set { SetProperty(() => this.Description, value); }
        }

        public string RestoreFileName
        {
            get { return GetProperty(() => this.RestoreFileName); }
            set { SetProperty(() => this.RestoreFileName, value); }
        }
        /// <summary>
        /// Child nodes of this tree node; null entries are skipped by every loop here.
        /// </summary>
        public List<BackupRestoreItem> ChildItems { get; set; }
        public BackupRestoreItem ParentNode { get; set; }
        public IDevice Device { get; set; }

        public BackupRestoreItem()
        {

        }

        #region IDisposable Support
        private bool disposedValue = false;

        /// <summary>
        /// Clears properties and links, then disposes each child, so disposing a root tears down
        /// its whole subtree; disposedValue makes later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                this.Name = null;
                this.Description = null;
                this.Device = null;
                this.ParentNode = null;
                if (this.ChildItems != null && this.ChildItems.Count > 0)
                {
                    foreach (var node in this.ChildItems)
                    {
                        if (node != null)
                        {
                            node.Dispose();
                        }
                    }
                }
                this.ChildItems = null;
                this.disposedValue = true;
            }
        }

        ~BackupRestoreItem()
        {
            this.Dispose(false);
        }
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        private void OnIsSelectedChanged()
        {
            try
            {
                // Upward step: a change that came from the user, not from the parent's push, makes
                // the parent recompute its state from all of its children.
                if(this.ParentNode!=null && !this.isSetByParent)
                {
                    this.ParentNode.ChildIsSelectedCheck();
                }
                if (this.ChildItems != null && this.ChildItems.Count>0)
                {
                    // A null (mixed) value is not pushed down, so a parent becoming indeterminate
                    // keeps its children's individual choices.
                    if (this.IsSelected.HasValue)
                    {
                        foreach (var node in this.ChildItems)
                        {
                            if (node != null)
                            {
                                // The flag is raised around the assignment so the child does not
                                // call back into this node mid-loop, and lowered after it so later
                                // user changes on that child reach the parent again.
                                node.isSetByParent = true;
                                node.IsSelected = this.IsSelected;
                                node.isSetByParent = false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, ex: ex);
            }
        }

        /// <summary>
        /// Counts children selected as true and derives this node's value; assigning it re-enters
        /// OnIsSelectedChanged, which can make the grandparent recount in turn.
        /// </summary>
        private void ChildIsSelectedCheck()
        {
            try
            {
                if (this.ChildItems != null && this.ChildItems.Count > 0)
                {
                    int count = 0;
                    foreach (var node in this.ChildItems)
                    {
                        if (node != null)
                        {
                            if (node.IsSelected == true)
                            {
                                count++;
                            }
                        }
                    }
                    // All true gives true; none true and none null gives false; anything else
                    // gives null. Example with three children: true, true, false counts 2 and
                    // gives null; false, null, false counts 0 but has a null, so it also gives
                    // null.
                    if (count == this.ChildItems.Count)
                    {
                        this.IsSelected = true;
                    }
                    else if (count == 0 && !this.ChildItems.Exists(n => n != null && n.IsSelected == null))
                    {
                        this.IsSelected = false;
                    }
                    else
                    {
                        this.IsSelected = null;
                    }
                }
            }
            catch (Exception ex)
            {
                WriteErrorLogMessage(needWriteToLogFile: true, needWriteToDebug: true, ownTitle: ERROR_TITLE_NAME, ex: ex);
            }
        }

        public static void WriteErrorLogMessage(bool needWriteToLogFile, bool needWriteToDebug, string ownTitle = "", string otherMessage = "", Exception ex = null)
        {
            // Frame 1 is the method that called this one, so the logged text names the caller's
            // class and method rather than this helper.
            MethodBase method = new StackTrace().GetFrame(1).GetMethod();
            string accountMsg = ownTitle + method.ReflectedType.Name + "/" + method.Name + " " + otherMessage;  //for log query
            // Both branches write at Error level only when needWriteToLogFile is set; the
            // exception is attached when one is given.
            if (ex == null)
            {
                if (needWriteToLogFile)
                {
                    LogService.Error(accountMsg);
                }
            }
            else
            {
                if (needWriteToLogFile)
                {
                    LogService.Error(accountMsg, ex);
                }
            }
        }
    }
}
