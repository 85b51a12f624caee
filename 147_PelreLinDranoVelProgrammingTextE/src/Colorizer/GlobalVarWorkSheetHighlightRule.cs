/*
 * Maintains the keyword list for highlighting the variable names of one global variable worksheet,
 * leaving out any name that the local worksheet also defines. At construction it subscribes to
 * both worksheets' property changes, to their variable collections and to each variable's rename
 * event. It then fills the keywords by adding the global names and removing any name that also
 * exists locally. Each later add, remove or rename adjusts the list by the same rule, and
 * UpdateRegex is called only when the list actually changed. Dispose detaches every one of these
 * handlers, so the worksheets and variables stop holding references to this rule.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using PelreLin.DranoVel.Tag;
using ICSharpCode.AvalonEdit.Highlighting;
using System.Windows;
using System.Windows.Controls;
using PelreLin.DranoVel.Programming.Utility.EventArg;

namespace PelreLin.DranoVel.Programming.TextEditor.Colorizer
{
    public class GlobalVarWorkSheetHighlightRule : HighlightRuleBase, IDisposable
    {
        #region > Constructor <

        /// <summary>
        /// Either worksheet may be null, and that side is then skipped everywhere.
        /// defaultHighlightingRule is dereferenced in Initialized without a check, so it must not
        /// be null.
        /// </summary>
        public GlobalVarWorkSheetHighlightRule(GlobalVarWorkSheet globalVarWorkSheet, LocalVarWorkSheet localVarWorkSheet, HighlightingRule defaultHighlightingRule)
        {
            this.globalVarWorkSheet = globalVarWorkSheet;
            this.localVarWorkSheet = localVarWorkSheet;
            this.HighlightingRule = defaultHighlightingRule;
            Initialized();
        }

        #endregion


        #region > Private Field <

        private readonly GlobalVarWorkSheet globalVarWorkSheet;
        private readonly LocalVarWorkSheet localVarWorkSheet;
        /// <summary>
        /// Set once Dispose has run, so a second call does not detach the handlers again.
        /// </summary>
        private bool disposed;

        #endregion


        #region > Public Properties <

        /// <summary>
        /// Copied from the worksheet and refreshed when its Name changes. The owning collection
        /// matches rules and colorizers by this value.
        /// </summary>
        public string GlobalVarWorkSheetName { get; private set; }
        public string LocalVarWorkSheetName { get; private set; }

        #endregion


        #region > Private Method <

        /// <summary>
        /// Global names are added first and local names are removed afterwards, so a name present
        /// in both sheets is excluded. For example, global {Speed, Gain} with local {Speed} leaves
        /// the keywords as {Gain}. Local variables also get a rename handler here, so later local
        /// renames keep this rule in step.
        /// </summary>
        private void Initialized()
        {
            bool hasWordsChanged = false;

            // 防止NULL，LIST永遠不會NULL
            this.Keywords = new List<string>();
            this.HighlightingRule.Keywords = Keywords;

            if (this.globalVarWorkSheet != null)
            {
                this.GlobalVarWorkSheetName = this.globalVarWorkSheet.Name;
                this.globalVarWorkSheet.PropertyChanged += GlobalVarWorkSheet_PropertyChanged;

                this.globalVarWorkSheet.VariableWorkSheet.CollectionChanged += GlobalVarWorkSheet_CollectionChanged;
                foreach (Variable item in this.globalVarWorkSheet.VariableWorkSheet)
                {
                    item.VariableNameChanged += OnGlobalVariableNameChanged;

                    // The Contains check keeps each name in the list only once, even if the sheet
                    // holds duplicate names.
                    if (!Keywords.Contains(item.Name))
                    {
                        Keywords.Add(item.Name);
                        hasWordsChanged = true;
                    }
                }
            }

            if (this.localVarWorkSheet != null)
            {
                this.LocalVarWorkSheetName = this.localVarWorkSheet.Name;
                this.localVarWorkSheet.PropertyChanged += LocalVarWorkSheet_PropertyChanged;

                this.localVarWorkSheet.VariableWorkSheet.CollectionChanged += LoalVarWorkSheet_CollectionChanged;
                foreach (Variable item in this.localVarWorkSheet.VariableWorkSheet)
                {
                    item.VariableNameChanged += OnLocalVariableNameChanged;

                    // Only names that a global variable contributed can be present, so this
                    // removes exactly the names the local sheet redefines.
                    if (Keywords.Contains(item.Name))
                    {
                        Keywords.Remove(item.Name);
                        hasWordsChanged = true;
                    }
                }

            }

            if (hasWordsChanged)
                this.UpdateRegex();
        }

        /// <summary>
        /// nameof yields "Name", so only a change to the worksheet's Name property refreshes the
        /// cached name.
        /// </summary>
        private void GlobalVarWorkSheet_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PelreLin.DranoVel.Programming.Project.VariableWorkSheet.GlobalVarWorkSheet.Name))
                this.GlobalVarWorkSheetName = this.globalVarWorkSheet.Name;
        }

        private void LocalVarWorkSheet_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(PelreLin.DranoVel.Programming.Project.VariableWorkSheet.LocalVarWorkSheet.Name))
                this.LocalVarWorkSheetName = this.localVarWorkSheet.Name;
        }

        /// <summary>
        /// Each new global variable is hooked for renames. Its name joins the keywords only if it
        /// is not already listed and no local variable has the same name, compared ignoring case.
        /// Removed variables are unhooked and their name is dropped. Actions other than Add and
        /// Remove leave the keywords unchanged.
        /// </summary>
        private void GlobalVarWorkSheet_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            bool hasWordsChanged = false;

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (Variable item in e.NewItems)
                {
                    item.VariableNameChanged += OnGlobalVariableNameChanged;

                    //global vars 可能跟 local vars 是同名Variable(使用者故意設定 重新定義名稱)
                    //例如 Setupdata.pulsevoltage 管理變數中的Name，在local vars存在這個名稱

                    if (!Keywords.Contains(item.Name))
                    {
                        // 加入keyword前，check是否也存在於local vars
                        if (localVarWorkSheet == null ||
                            localVarWorkSheet.VariableWorkSheet?.Any(x => x.Name.Equals(item.Name, StringComparison.InvariantCultureIgnoreCase)) != true)
                        {
                            Keywords.Add(item.Name);
                            hasWordsChanged = true;
                        }
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (Variable item in e.OldItems)
                {
                    // The variable is unhooked before its name is dropped, so a rename on an
                    // object that has left the sheet no longer reaches this rule.
                    item.VariableNameChanged -= OnGlobalVariableNameChanged;

                    if (Keywords.Contains(item.Name))
                    {
                        Keywords.Remove(item.Name);
                        hasWordsChanged = true;
                    }
                }
            }

            if (hasWordsChanged)
                this.UpdateRegex();
        }

        /// <summary>
        /// A local variable hides a global one, so adding local "Speed" removes "Speed" from the
        /// keywords. Removing it restores "Speed" only if some global variable still has exactly
        /// that name (compared case-sensitively) and it is not listed yet.
        /// </summary>
        private void LoalVarWorkSheet_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            bool hasWordsChanged = false;

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (Variable item in e.NewItems)
                {
                    item.VariableNameChanged += OnLocalVariableNameChanged;

                    if (Keywords.Contains(item.Name))
                    {
                        Keywords.Remove(item.Name);
                        hasWordsChanged = true;
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (Variable item in e.OldItems)
                {
                    item.VariableNameChanged -= OnLocalVariableNameChanged;

                    // local vars 移除這個Variable，需再重新確認global vars有無此Name Variable，須加入到keywords。
                    if (globalVarWorkSheet != null &&
                        globalVarWorkSheet.VariableWorkSheet.Any(x => x.Name.Equals(item.Name)) &&
                        !Keywords.Contains(item.Name))
                    {
                        Keywords.Add(item.Name);
                        hasWordsChanged = true;
                    }
                }
            }

            if (hasWordsChanged)
                this.UpdateRegex();
        }

        /// <summary>
        /// A global rename swaps the old name for the new one. For example, renaming "Gain" to
        /// "Gain2" removes "Gain" and adds "Gain2". The new name is added without consulting the
        /// local worksheet.
        /// </summary>
        private void OnGlobalVariableNameChanged(object sender, NameChangedEventArgs e)
        {
            bool hasWordsChanged = false;

            if (Keywords.Contains(e.OldItem))
            {
                Keywords.Remove(e.OldItem);
                hasWordsChanged = true;
            }

            if (!Keywords.Contains(e.NewItem))
            {
                Keywords.Add(e.NewItem);
                hasWordsChanged = true;
            }

            if (hasWordsChanged)
                this.UpdateRegex();
        }

        /// <summary>
        /// A local rename reverses the hiding. For example, renaming local "Speed" to "Rate"
        /// re-adds "Speed" if a global variable still carries that name, and removes "Rate" if it
        /// was a keyword.
        /// </summary>
        private void OnLocalVariableNameChanged(object sender, NameChangedEventArgs e)
        {
            bool hasWordsChanged = false;

            if (globalVarWorkSheet != null &&
                globalVarWorkSheet.VariableWorkSheet.Any(x => x.Name.Equals(e.OldItem)) &&
                !Keywords.Contains(e.OldItem))
            {
                Keywords.Add(e.OldItem);
                hasWordsChanged = true;
            }

            if (Keywords.Contains(e.NewItem))
            {
                Keywords.Remove(e.NewItem);
                hasWordsChanged = true;
            }

            if (hasWordsChanged)
                this.UpdateRegex();
        }
        #endregion


        #region > Override <

        /// <summary>
        /// Produces, for example, "GlobalVarSheet: Setup, LocalVarSheet: Main". A side whose
        /// worksheet was null shows nothing after its colon.
        /// </summary>
        public override string ToString()
        {
            return $"GlobalVarSheet: {GlobalVarWorkSheetName}, LocalVarSheet: {LocalVarWorkSheetName}";
        }

        #endregion


        #region > IDisposable Support <

        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running after an explicit dispose.
            GC.SuppressFinalize(this);

        }

        /// <summary>
        /// Handlers are detached only on the explicit path. The finalizer path only sets the flag,
        /// because other managed objects may already have been finalized by then. The per-variable
        /// handlers are removed from the variables currently in each sheet, since variables that
        /// left a sheet were already unhooked in the collection handlers.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
                return;

            if (disposing)
            {
                if (globalVarWorkSheet != null)
                {
                    globalVarWorkSheet.PropertyChanged -= GlobalVarWorkSheet_PropertyChanged;
                    globalVarWorkSheet.VariableWorkSheet.CollectionChanged -= GlobalVarWorkSheet_CollectionChanged;
                    foreach (Variable item in this.globalVarWorkSheet.VariableWorkSheet)
                    {
                        item.VariableNameChanged -= OnGlobalVariableNameChanged;
                    }
                }

                if (localVarWorkSheet != null)
                {
                    localVarWorkSheet.PropertyChanged -= LocalVarWorkSheet_PropertyChanged;
                    localVarWorkSheet.VariableWorkSheet.CollectionChanged -= LoalVarWorkSheet_CollectionChanged;
                    foreach (Variable item in this.localVarWorkSheet.VariableWorkSheet)
                    {
                        item.VariableNameChanged -= OnLocalVariableNameChanged;
                    }
                }
            }

            disposed = true;
        }

        ~GlobalVarWorkSheetHighlightRule()
        {
            Dispose(false);
        }
        #endregion
    }
}
