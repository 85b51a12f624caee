/*
 * Keeps one GlobalVarWorkSheetHighlightRule per global variable worksheet, each paired with a
 * GlobalVarColorizer in the editor's line transformer list. Rules are created from the manager's
 * worksheet list at construction and on later additions, and each gets its own HighlightingRule
 * copied from the default. Adding a rule to Collection registers its colorizer and forwards the
 * rule's HighlightingRegexChanged to this object's event. Removing a rule removes its colorizers
 * and disposes it. Worksheets, rules and colorizers are matched by worksheet name.
 */
using PelreLin.DranoVel.Programming.Project.VariableWorkSheet;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using ICSharpCode.AvalonEdit.Highlighting;
using System.Collections.Generic;
using ICSharpCode.AvalonEdit.Rendering;
using System.Text.RegularExpressions;
using System.Windows.Media;
using PelreLin.DranoVel.Programming.Project.Instance;

namespace PelreLin.DranoVel.Programming.TextEditor.Colorizer
{
    public class GlobalVarWorkSheetHighlightRuleCollection: IDisposable
    {
        #region > Private Field <

        private ObservableCollection<GlobalVarWorkSheet> globalVarWorkSheets;
        /// <summary>
        /// The constructor overwrites this with its fontFamily argument.
        /// </summary>
        private FontFamily fontFamily = new FontFamily("Courier New");
        private LocalVarWorkSheet localVarWorkSheet;
        private bool disposed;

        #endregion


        #region > Event <

        public event Action HighlightingRegexChanged;

        #endregion


        #region > Constructor <

        /// <summary>
        /// The transformer list and default rule are stored as references, so colorizers added
        /// later go into the caller's list. The callback parameter shares the event's name and is
        /// subscribed to the event, so it receives every forwarded regex change.
        /// </summary>
        public GlobalVarWorkSheetHighlightRuleCollection(TextEditorVM vm, GlobalVarManager globalVarManager, LocalVarWorkSheet localVarWorkSheet, ref IList<IVisualLineTransformer> lineTransformers, 
            ref HighlightingRule defaultHighlightingRule,FontFamily fontFamily, Action HighlightingRegexChanged)
        {
            this.TextEditorVM = vm;
            this.globalVarWorkSheets = globalVarManager.GlobalVarWorkSheetList;
            this.localVarWorkSheet = localVarWorkSheet;
            this.LineTransformers = lineTransformers;
            this.DefaultHighlightingRule = defaultHighlightingRule;
            this.fontFamily = fontFamily;

            this.HighlightingRegexChanged += HighlightingRegexChanged;
            
            Initialized();
        }


        #endregion


        #region > Private Method <

        /// <summary>
        /// Collection's handler is attached before any rule is added, so the initial rules also get
        /// colorizers. If the worksheet list, the local worksheet or the default rule is null, no
        /// rule is created and later worksheet additions are not watched.
        /// </summary>
        private void Initialized()
        {
            this.Collection = new ObservableCollection<GlobalVarWorkSheetHighlightRule>();
            Collection.CollectionChanged += OnCollectionChanged;
            if (globalVarWorkSheets != null && localVarWorkSheet != null && DefaultHighlightingRule != null)
            {
                globalVarWorkSheets.CollectionChanged += GlobalVarWorkSheets_CollectionChanged;
                foreach (GlobalVarWorkSheet globalVarWorkSheet in globalVarWorkSheets)
                {
                    if (IsMonitorableGlobalVarWorkSheet(globalVarWorkSheet.Name))
                    {
                        HighlightingRule defaultHighlightingRule = CreateDefaultHighlightingRule();
                        Collection.Add(new GlobalVarWorkSheetHighlightRule(globalVarWorkSheet, localVarWorkSheet, defaultHighlightingRule));
                    }
                }
            }
        }

        /// <summary>
        /// Returns true for every name, so every worksheet gets a rule.
        /// </summary>
        private bool IsMonitorableGlobalVarWorkSheet(string workSheetName)
        {
            return true;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Without a transformer list, rules still join Collection but get neither a colorizer
            // nor regex forwarding.
            if (this.LineTransformers == null)
                return;

            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (GlobalVarWorkSheetHighlightRule item in e.NewItems)
                {
                    // 根據RuleSet產生Color
                    Color color;
                    // GetValueOrDefault yields default(Color) when the brush gives no color.
                    color = this.DefaultHighlightingRule.Color.Foreground.GetColor(null).GetValueOrDefault();
                    // FontStyle and FontWeight fall back to their default struct values when the
                    // default rule sets none.
                    this.LineTransformers.Add(new GlobalVarColorizer(this.TextEditorVM, item, new SolidColorBrush(color)) { FontFamily = this.fontFamily, FontStyle = this.DefaultHighlightingRule.Color.FontStyle ?? this.DefaultHighlightingRule.Color.FontStyle.GetValueOrDefault(), FontWeight = this.DefaultHighlightingRule.Color.FontWeight ?? this.DefaultHighlightingRule.Color.FontWeight.GetValueOrDefault() });

                    item.HighlightingRegexChanged += OnHighlightingRegexChanged;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (GlobalVarWorkSheetHighlightRule item in e.OldItems)
                {
                    // Colorizers are found by worksheet name, so every colorizer carrying that
                    // name is removed for this rule.
                    var transformers = LineTransformers.OfType<GlobalVarColorizer>().Where(x => x.GlobalVarWorkSheetName.Equals(item.GlobalVarWorkSheetName)).ToList();
                    foreach (var global in transformers)
                    {
                        item.HighlightingRegexChanged -= OnHighlightingRegexChanged;
                        this.LineTransformers.Remove(global);
                    }
                    // Disposing the rule detaches it from its worksheets' and variables' events.
                    item.Dispose();
                }
            }
        }

        private void OnHighlightingRegexChanged()
        {
            this.HighlightingRegexChanged?.Invoke();
        }

        /// <summary>
        /// On Add, a worksheet whose name already has a rule is skipped. On Remove, the first rule
        /// with that name is taken out of Collection, and OnCollectionChanged then drops its
        /// colorizer and disposes it. Other actions are not handled.
        /// </summary>
        private void GlobalVarWorkSheets_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (GlobalVarWorkSheet globalVarWorkSheet in e.NewItems.Cast<GlobalVarWorkSheet>())
                {
                    if (!Collection.Any(x => x.GlobalVarWorkSheetName.Equals(globalVarWorkSheet.Name)))
                    {
                        HighlightingRule defaultHighlightingRule = CreateDefaultHighlightingRule();
                        Collection.Add(new GlobalVarWorkSheetHighlightRule(globalVarWorkSheet, localVarWorkSheet, defaultHighlightingRule));
                    }
                }

            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (GlobalVarWorkSheet globalVarWorkSheet in e.OldItems.Cast<GlobalVarWorkSheet>())
                {
                    if (Collection.Any(x => x.GlobalVarWorkSheetName.Equals(globalVarWorkSheet.Name)))
                    {
                        GlobalVarWorkSheetHighlightRule targetHighlightRule =
                            Collection.FirstOrDefault(x => x.GlobalVarWorkSheetName.Equals(globalVarWorkSheet.Name));

                        this.Collection.Remove(targetHighlightRule);
                    }
                }
            }
        }

        // 根據RuleSet產生Rule
        private HighlightingRule CreateDefaultHighlightingRule()
        {
            // Returns null when there is no default rule. Otherwise the copy shares the default's
            // Color object and gets a new Regex of its own, built from an empty pattern with the
            // default's options.
            HighlightingRule result = null;

            if (this.DefaultHighlightingRule != null)
            {
                result = new HighlightingRule()
                {
                    Color = this.DefaultHighlightingRule.Color,
                    Regex = new Regex(string.Empty, this.DefaultHighlightingRule.Regex.Options),
                };
            }

            return result;
        }

        #endregion


        #region > Public Properties <

        public TextEditorVM TextEditorVM { get; private set; }
        public ObservableCollection<GlobalVarWorkSheetHighlightRule> Collection { get; private set; }
        public IList<IVisualLineTransformer> LineTransformers { get; private set; }
        public HighlightingRule DefaultHighlightingRule { get; private set; }

        #endregion


        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the explicit path detaches handlers and disposes the rules; the finalizer path just
        /// sets the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (this.disposed)
                return;

            if (disposing)
            {
                if (this.globalVarWorkSheets != null)
                    this.globalVarWorkSheets.CollectionChanged -= GlobalVarWorkSheets_CollectionChanged;

                // Each rule is disposed, so it releases its worksheet subscriptions, and its
                // forwarding to this object is also removed.
                foreach (GlobalVarWorkSheetHighlightRule item in this.Collection)
                {
                    item.Dispose();
                    item.HighlightingRegexChanged -= OnHighlightingRegexChanged;
                }
            }

            disposed = true;
        }

        ~GlobalVarWorkSheetHighlightRuleCollection()
        {
            Dispose(false);
        }

        #endregion
    }
}
