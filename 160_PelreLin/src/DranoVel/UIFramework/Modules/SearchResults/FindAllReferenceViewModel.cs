/*
 * View model for the find-all-references panel that reuses the search-results base with its own
 * display name, key and object name; its finalizer detaches the base's event handlers.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using PelreLin.DranoVel.UIFramework.Globalization;

namespace PelreLin.DranoVel.UIFramework.Modules.SearchResults
{
    public class FindAllReferenceViewModel : SearchResultsViewModel
    {
        public FindAllReferenceViewModel(ILanguageManager manager)
            : base(manager)
        {
            DisplayName = "Find All Reference";
            this.Key = "PRG_FindReference";
        }

        public override string ObjectName
        {
            get
            {
                return "FindAllReferencePanel";
            }
        }

        ~FindAllReferenceViewModel()
        {
            // A new delegate over the same instance and method equals the one subscribed, so -=
            // removes that subscription.
            this.ResultItems.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(this.ResultItems_CollectionChanged);
            this.languageManager.LanguageChanged -= new EventHandler(this.LanguageManager_LanguageChanged);
        }
    }
}
