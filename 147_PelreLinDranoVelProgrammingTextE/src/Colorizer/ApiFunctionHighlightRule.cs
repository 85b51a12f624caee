using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using ICSharpCode.AvalonEdit.Highlighting;
using PelreLin.DranoVel.Programming.Library.Api;
using PelreLin.DranoVel.Programming.Library.Function;
using PelreLin.DranoVel.Programming.Project.Type;
using PelreLin.DranoVel.Programming.TextEditor.Function;
using PelreLin.DranoVel.Programming.Utility.EventArg;

namespace PelreLin.DranoVel.Programming.TextEditor.Colorizer
{
    /// <summary>
    /// Class ApiFunctionHighlightRule.
    /// Implements the <see cref="PelreLin.DranoVel.Programming.TextEditor.Colorizer.HighlightRuleBase" />
    /// Implements the <see cref="System.IDisposable" />
    /// </summary>
    /// <seealso cref="PelreLin.DranoVel.Programming.TextEditor.Colorizer.HighlightRuleBase" />
    /// <seealso cref="System.IDisposable" />
    public class ApiFunctionHighlightRule : HighlightRuleBase, IDisposable
    {
        /// <summary>
        /// The library function
        /// </summary>
        private readonly LibraryFunction libraryFunction;

        /// <summary>
        /// The pou manager
        /// </summary>
        private readonly PouManager pouManager;

        /// <summary>
        /// The function pou list
        /// </summary>
        private readonly ObservableCollection<POU> functionPouList;

        /// <summary>
        /// The st valid apis
        /// </summary>
        private List<string> stValidApis;

        /// <summary>
        /// The disposed
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApiFunctionHighlightRule" /> class.
        /// </summary>
        /// <param name="libraryFunction">The library function.</param>
        /// <param name="pouManager">The pou manager.</param>
        /// <param name="defaultHighlightingRule">The default highlighting rule.</param>
        /// <param name="isFB">If edit POU is FB</param>
        public ApiFunctionHighlightRule(LibraryFunction libraryFunction, PouManager pouManager, HighlightingRule defaultHighlightingRule, bool isFB = true)
        {
            this.libraryFunction = libraryFunction;
            this.pouManager = pouManager;
            this.functionPouList = pouManager?.GetFunctionPouList();
            HighlightingRule = defaultHighlightingRule;
            // This must be set before Initialized runs, because the API filter there reads it.
            this.isFB = isFB;
            this.Initialized();
        }

        /// <summary>
        /// If edit POU is FB
        /// </summary>
        private bool isFB = true;

        /// <summary>
        /// Initializeds this instance.
        /// </summary>
        private void Initialized()
        {
            bool isNeedToUpdateRegex = false;

            //Initial API keywords
            this.Keywords = new List<string>();
            // Shares the same list instance, so later edits to Keywords are seen by the rule too.
            // UpdateRegex still has to run before they take effect.
            this.HighlightingRule.Keywords = this.Keywords;
            // If libraryFunction, its manager or its list is null, the result is null rather than
            // empty, and the next check allows for that.
            this.stValidApis = this.libraryFunction?.ApiLibraryManager?.ApiList
                ?.Select(x => x.Name).Where(x => TextEditorUtility.IsValidSTApi(x, this.libraryFunction, this.isFB)).ToList();
            if (this.stValidApis?.Any() == true)
            {
                this.Keywords.AddRange(this.stValidApis);
                isNeedToUpdateRegex = true;
            }

            //Initial Function Pou keywords
            if (this.functionPouList != null)
            {
                // Subscribes to the list itself, so POUs added later get the name handler and a
                // keyword.
                this.functionPouList.CollectionChanged += this.FunctionPouList_CollectionChanged;
                foreach (POU pou in this.functionPouList)
                {
                    pou.PouNameChanged += this.OnFunctionPouNameChanged;

                    // Keeps Keywords free of duplicates. A POU that shares a name with an API or
                    // with another POU adds no second entry.
                    if (!this.Keywords.Contains(pou.Name))
                    {
                        this.Keywords.Add(pou.Name);
                        isNeedToUpdateRegex = true;
                    }
                }
            }

            // The regex is rebuilt only when a keyword was added. With no APIs and no function
            // POUs, UpdateRegex is never called here.
            if (isNeedToUpdateRegex)
            {
                this.UpdateRegex();
            }
        }

        /// <summary>
        /// Determines whether [is valid st api] [the specified library function].
        /// </summary>
        /// <param name="apiName"></param>
        /// <param name="libraryFunction"></param>
        /// <param name="isFb"></param>
        /// <returns><c>true</c> if [is valid st api] [the specified library function]; otherwise, <c>false</c>.</returns>
        private bool IsValidSTApi(string apiName, LibraryFunction libraryFunction, bool isFb = true)
        {
            if (libraryFunction?.ApiCategoryManager?.IsStValidApi(apiName) == true && (libraryFunction?.ApiCategoryManager?.IsFbOnlyApi(apiName) != true || isFb))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// handle FunctionPou list change
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FunctionPouList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            bool isNeedToUpdateRegex = false;
            // Only Add and Remove are handled. Replace, Move and Reset change neither the keywords
            // nor the name subscriptions.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (POU pou in e.NewItems)
                {
                    pou.PouNameChanged += this.OnFunctionPouNameChanged;

                    if (!this.Keywords.Contains(pou.Name))
                    {
                        this.Keywords.Add(pou.Name);
                        isNeedToUpdateRegex = true;
                    }
                }
            }
            else if(e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (POU pou in e.OldItems)
                {
                    // Unhooks the removed POU so its later renames no longer change these
                    // keywords.
                    pou.PouNameChanged -= this.OnFunctionPouNameChanged;

                    if (this.Keywords.Contains(pou.Name))
                    {
                        this.Keywords.Remove(pou.Name);
                        isNeedToUpdateRegex = true;
                    }
                }
            }

            if (isNeedToUpdateRegex)
            {
                this.UpdateRegex();
            }
        }

        /// <summary>
        /// Called when [function POU name changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="NameChangedEventArgs"/> instance containing the event data.</param>
        private void OnFunctionPouNameChanged(object sender, NameChangedEventArgs e)
        {
            bool isNeedToUpdateRegex = false;
            // A rename removes the old name and adds the new one. If the new name is already
            // present, it still appears only once.
            if (this.Keywords.Contains(e.OldItem))
            {
                this.Keywords.Remove(e.OldItem);
                isNeedToUpdateRegex = true;
            }

            if (!this.Keywords.Contains(e.NewItem))
            {
                this.Keywords.Add(e.NewItem);
                isNeedToUpdateRegex = true;
            }

            if (isNeedToUpdateRegex)
            {
                this.UpdateRegex();
            }
        }

        /// <summary>
        /// Returns a <see cref="System.String" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="System.String" /> that represents this instance.</returns>
        public override string ToString()
        {
            // With no POU list this yields "Functions : " with nothing after it.
            return "Functions : " + string.Join(", ", this.functionPouList?.Select(x => x.Name) ?? Enumerable.Empty<string>());
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            // Cleanup is done, so the finalizer need not run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">设为 <see langword="true" />，则释放托管资源和非托管资源；设为 <see langword="false" />，则仅释放非托管资源。</param>
        protected virtual void Dispose(bool disposing)
        {
            // Later calls after the first one do nothing.
            if (this.disposed)
            {
                return;
            }

            // The finalizer passes false and skips this block, because the POUs and the list are
            // managed objects.
            if (disposing)
            {
                // release managed resource
                if (this.functionPouList != null)
                {
                    this.functionPouList.CollectionChanged -= this.FunctionPouList_CollectionChanged;

                    // Unhooks only the POUs still in the list. The keywords themselves are left
                    // unchanged.
                    foreach (POU pou in this.functionPouList)
                    {
                        pou.PouNameChanged -= this.OnFunctionPouNameChanged;
                    }
                }
            }

            this.disposed = true;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="ApiFunctionHighlightRule"/> class.
        /// </summary>
        ~ApiFunctionHighlightRule()
        {
            this.Dispose(false);
        }
    }
}
