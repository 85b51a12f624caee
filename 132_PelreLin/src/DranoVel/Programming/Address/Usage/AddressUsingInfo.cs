/*
 * View model for one place in a program where an address is used, shown as a tree through
 * ChildUsage. It builds readable text from the ProgramLocation and the range list, and it looks up
 * localized names through the language manager. LocationString and UsingObjectName are raised
 * again when the language changes. SelfRemove hands the item to whatever Delete callback the owner
 * set, which is how a CellUsingStatus drops it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections.ObjectModel;
using PelreLin.DranoVel.UIFramework;
using PelreLin.DranoVel.UIFramework.Mvvm;
using PelreLin.DranoVel.Handler;
using PelreLin.DranoVel.Tag.Type;
using PelreLin.DranoVel.Programming.Utility.Debug;
using PelreLin.DranoVel.Programming.Utility;
using PelreLin.DranoVel.Programming.Utility.Option;

namespace PelreLin.DranoVel.Programming.Address.Usage
{
    public class AddressUsingInfo : ViewModelBase
    {
        private ObservableCollection<AddressUsingInfo> childUsage = new ObservableCollection<AddressUsingInfo>(); 
        public ObservableCollection<AddressUsingInfo> ChildUsage
        {
            get { return childUsage; }
            set { childUsage = value; }
        }
        public List<string> RangeList { get; set; } = new List<string>(); 
        public int Line { get; set; }
        public string LocationString
        {
            get
            {
                return GetLocationString();
            }
            // The setters on this and on AllRangeString discard the value, and the text is rebuilt
            // on every read.
            set { }
        }
        public ProgramLocation Location { get; set; }
        public int InlineBlockIndex { get; set; }
        public int InlineLineNumber { get; set; }
        public Guid ParentGuid { get; set; }
        public string UsingObjectKey { get; set; }
        public Guid UsingItemGuid { get; set; }
        public Guid ObjBlockGuid { get; set; }
        public BaseType VariableDataType { get; set; }
        private string usingObjectName;
        public string UsingObjectName
        {
            get
            {
                // A non-empty key wins: the localized text for it is returned, and any name set
                // directly is ignored.
                if (!string.IsNullOrEmpty(UsingObjectKey))
                {
                    return UIFrameworkManager.LanguageManager.GetString(UsingObjectKey);
                }
                return usingObjectName;
            }
            set
            {
                usingObjectName = value;
                RaisePropertyChanged(() => UsingObjectName);
            }
        }
        public string AllRangeString
        {
            get
            {
                // Joins the ranges with ", " and adds no trailing separator, so ["D0~D9", "M5"]
                // gives "D0~D9, M5".
                string result = "";
                for (int i = 0; i < RangeList.Count(); i++)
                {
                    result += RangeList[i];
                    if (i != RangeList.Count() - 1)
                    {
                        result += ", ";
                    }
                }
                return result;
            }
            set { }
        }
        public Action<AddressUsingInfo> Delete { get; set; }
        public UsageCategory Category { get; set; }
        public AddressUsingInfo()
        {
            // Hooks LanguageChanged through WeakEventHandler so that
            // LanguageManager_LanguageChanged can refresh the localized properties.
            WeakEventHandler.Register
            (
                UIFrameworkManager.LanguageManager,
                (source, eventHandler) => source.LanguageChanged += eventHandler,
                (source, eventHandler) => source.LanguageChanged -= eventHandler,
                this,
                (Listener, sender, eventArgs) => Listener.LanguageManager_LanguageChanged(sender, eventArgs)
            );
        }
        public void SelfRemove()
        {
            Delete?.Invoke(this);
        }

        private string GetLocationString()
        {
            string result = "";
            // With no location the text is empty, and the inline block suffix is skipped as well.
            if (Location == null)
                return result;

            if (Location.SourceName != string.Empty)
                result += Location.SourceName;

            if (Location.MemberName != string.Empty)
            {
                if (result != string.Empty)
                    result += ", ";

                result += Location.MemberName;
            }

            // A separator follows the source or member text when either one exists, as in "Main, "
            // before the location part.
            if (result != string.Empty)
                result += ", ";

            // When MainLocation is -1, the localized coordinate word is put before the first "("
            // of DisplayString. DisplayString must contain one, because Insert at index -1 throws.
            if (Location.MainLocation == -1)
            {
                string coord = Location.DisplayString.Insert(Location.DisplayString.IndexOf("("), UIFrameworkManager.LanguageManager.GetString("MOT_Coordinate") + " ");
                result += coord;
            }
            else
            {
                if (!string.IsNullOrEmpty(Location.LocationShowingKey))
                {
                    result += UIFrameworkManager.LanguageManager.GetString(Location.LocationShowingKey) + " ";
                }

                // StartLocation 0 shows MainLocation plus one, 1 shows it as is, and other values
                // add no number. With SourceName "Main", no member, no showing key, MainLocation 4
                // and StartLocation 0, the text is "Main, 5".
                if (Location.StartLocation == 0)
                    result += (Location.MainLocation + 1).ToString();
                else if (Location.StartLocation == 1)
                    result += Location.MainLocation.ToString();
            }

            // The inline block part is added only for an index above zero, as ", <alias> 2, <line
            // word> 7".
            if (InlineBlockIndex > 0)
            {
                result += String.Format(", {0} {1}, {2} {3}", ProgrammingSettingOption.Instance().InlineBlockAlias, InlineBlockIndex, UIFrameworkManager.LanguageManager.GetString("BOP_Line"), InlineLineNumber);
            }

            return result;
        }

        private void LanguageManager_LanguageChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => LocationString);
            RaisePropertyChanged(() => UsingObjectName);
        }
    }
}
